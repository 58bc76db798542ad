/// <summary>
/// Game language kept in PlayerPrefs "HKLanguage", where 0 means none chosen yet. The values are
/// the CountryTable ids of the rows that support a language, so GameOptionsUI can read a language
/// as a CountryTypeEnum.
/// </summary>
public enum LanguageEnum
{
	kKorean = 1,
	kEnglish,
	kChinese,
	kJapanese
}
