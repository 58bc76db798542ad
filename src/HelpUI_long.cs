/*
 * Shows a singleton tabbed help window: three tabs, each listing three question-and-answer pairs
 * read from the localized message table. Each tab button calls Setup with its enum value, which
 * rebuilds all three pairs from numbered keys; Start localizes the title and tab labels, then
 * fills the first tab.
 */
using UnityEngine;

public class HelpUI_long : MonoBehaviour {
    /// <summary>
    /// Tab values double as the Setup index, so kFight 0, kResource 1 and kProp 2 map to question
    /// numbers 1-3, 4-6 and 7-9.
    /// </summary>
    public enum HelpTagType {kUnknown = -1, kFight, kResource, kProp, }

    public static HelpUI_long Instance = null;
    
    public UILabel _txtHelpTitle = null;

    /// <summary>
    /// These arrays are indexed 0 to 2 by tab or row, so each needs at least three labels.
    /// </summary>
    public UILabel[] _txtHelpTags = null;
    public UILabel[] _txtHelpSubTitles = null;
    public UILabel[] _txtHelpDetails = null;

    public HelpTagType _tagType = HelpTagType.kUnknown;

    private void Awake() {
        if (Instance != null) {
            GameObject.Destroy(this.gameObject);
            return;
        }

        Instance = this;

        this.Hide();
    }

    private void Start() {
        Localization();

        Setup(0);
    }

    private void Localization() {
        string strValue = string.Empty;

        strValue = InGameMessageTable.GetPropertyFromLanguage("DragonHelp");
        if (!string.IsNullOrEmpty(strValue)) _txtHelpTitle.text = strValue;

        strValue = InGameMessageTable.GetPropertyFromLanguage("DragonHelp_TitileFight");
        if (!string.IsNullOrEmpty(strValue)) _txtHelpTags[0].text = strValue;

        strValue = InGameMessageTable.GetPropertyFromLanguage("DragonHelp_TitileResources");
        if (!string.IsNullOrEmpty(strValue)) _txtHelpTags[1].text = strValue;

        strValue = InGameMessageTable.GetPropertyFromLanguage("DragonHelp_TitileProp");
        if (!string.IsNullOrEmpty(strValue)) _txtHelpTags[2].text = strValue;
    }

    public void Show() {
        this.gameObject.SetActive(true);
    }

    public void Hide() {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Question n = tagIndex*3 + row + 1; for example, tab 1 row 2 reads DragonHelp_Text6_Q. Answer
    /// lines A1, A2 and so on are joined with newlines up to the first missing key, so a missing A1
    /// leaves the answer empty. A missing question leaves the previous subtitle in place.
    /// </summary>
    public void Setup(int tagIndex) {
        string key = string.Empty;
        string helpTag = string.Empty;

        int line = 0;

        _tagType = (HelpTagType) tagIndex;

        for (int detailsIdx = 0; detailsIdx < 3; ++detailsIdx) {
            key = string.Format("DragonHelp_Text{0}_Q", tagIndex * 3 + detailsIdx + 1);
            helpTag = InGameMessageTable.GetPropertyFromLanguage(key);
            if (!string.IsNullOrEmpty(helpTag)) _txtHelpSubTitles[detailsIdx].text = helpTag;

            key = string.Empty;
            helpTag = string.Empty;
            line = 1;

            do
            {
                helpTag = InGameMessageTable.GetPropertyFromLanguage(string.Format("DragonHelp_Text{0}_A{1}", tagIndex * 3 + detailsIdx + 1, line));

                if (!string.IsNullOrEmpty(helpTag)) {
                    // key is reused here to build up the answer text.
                    key = key + (line > 1 ? "\n" : string.Empty) + helpTag;
                }

                ++line;
            } while (!string.IsNullOrEmpty(helpTag));

            _txtHelpDetails[detailsIdx].text = key;
        }
    }

    public void OnClickTag1() {
        Setup((int)HelpTagType.kFight);
    }

    public void OnClickTag2() {
        Setup((int)HelpTagType.kResource);
    }

    public void OnClickTag3() {
        Setup((int)HelpTagType.kProp);
    }

    public void OnClickClose() {
        this.Hide();
    }
}
