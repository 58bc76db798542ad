/*
 * Keeps the player's language in PlayerPrefs under HKLanguage and turns it into per-language
 * folder names. GetLanguage picks a language from the system language on first use and saves it;
 * ChangeLanguage overwrites the saved value and restarts the game; the three path methods each
 * call GetLanguage and map its result to a folder.
 */
using UnityEngine;

public class LanguageManager
{
	public static LanguageEnum GetLanguage()
    {
        // A stored 0, or no key at all, means no choice has been saved yet, so the system language
        // is used instead.
        int nType = PlayerPrefs.GetInt("HKLanguage", 0);
        LanguageEnum language = LanguageEnum.kEnglish;

        if(0 == nType)
        {
            // Only Korean, English, Chinese and Japanese are recognised; any other system language
            // falls back to English.
            switch(Application.systemLanguage)
            {
                case SystemLanguage.Korean:
                    language = LanguageEnum.kKorean;
                    break;
                case SystemLanguage.English:
                    language = LanguageEnum.kEnglish;
                    break;
                case SystemLanguage.Chinese:
                    language = LanguageEnum.kChinese;
                    break;
                case SystemLanguage.Japanese:
                    language = LanguageEnum.kJapanese;
                    break;
                default:
                    language = LanguageEnum.kEnglish;
                    break;
            }
            // nType takes the detected value so the return below reports it, and the saved value
            // is what later calls read.
            nType = (int)language;
            PlayerPrefs.SetInt("HKLanguage", (int)language);
            PlayerPrefs.Save();
        }
        return (LanguageEnum)nType;
    }

    /// <summary>
    /// Saves any int as given; a value outside the four mapped languages makes the path methods
    /// return an empty string. The restart runs only when PlatformHelper.Instance exists.
    /// </summary>
    public static void ChangeLanguage(int lang)
    {
        //保存语言
        PlayerPrefs.SetInt("HKLanguage", lang);
        PlayerPrefs.Save();
        //重启游戏
        if(null != PlatformHelper.Instance)
            PlatformHelper.Instance.ReStartGame();
    }
    //获取语言目录下的XML路径
    public static string GetXmlPath()
    {
        LanguageEnum language = GetLanguage();
        switch(language)
        {
            case LanguageEnum.kKorean:
                return "Resources/XML/Korean/";
            case LanguageEnum.kEnglish:
                return "Resources/XML/English/";
            case LanguageEnum.kChinese:
                return "Resources/XML/Chinese/";
            case LanguageEnum.kJapanese:
                return "Resources/XML/Japanese/";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 获取文本表路径;
    /// </summary>
    public static string GetTextTablePath()
    {
        LanguageEnum language = GetLanguage();
        switch(language)
        {
            case LanguageEnum.kKorean:
                return "Resources/DataTable/Game/Korean/";
            case LanguageEnum.kEnglish:
                return "Resources/DataTable/Game/English/";
            case LanguageEnum.kChinese:
                return "Resources/DataTable/Game/Chinese/";
            case LanguageEnum.kJapanese:
                return "Resources/DataTable/Game/Japanese/";
            default:
                return string.Empty;
        }
    }
    /// <summary>
    /// 获取CDN目录
    /// </summary>
    /// <returns></returns>
    public static string GetCdnFolder()
    {
        LanguageEnum language = GetLanguage();
        switch(language)
        {
            case LanguageEnum.kKorean:
                return "korean";
            case LanguageEnum.kEnglish:
                return "english";
            case LanguageEnum.kChinese:
                return "chinese";
            case LanguageEnum.kJapanese:
                return "japanese";
            default:
                return string.Empty;
        }
    }

   
}
