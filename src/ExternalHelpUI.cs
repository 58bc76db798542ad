/*
 * Panel that sends the player to an external website. Awake keeps one static Instance, destroys
 * any later copy and starts hidden. Start swaps the title and go labels for message-table text.
 * Show and Hide toggle the panel and its go button together and do the opposite to the party
 * leader's hero model in the scene: the model is hidden while the panel is open and re-enabled,
 * with its animation replayed, when it closes. Because Awake calls Hide, the hero lookup through
 * HeroInven and HeroTable already runs at load time.
 */
using UnityEngine;

public class ExternalHelpUI : MonoBehaviour {

	public static ExternalHelpUI Instance;
    
    public UILabel _label_title;
    public UILabel _label_url;
    public UILabel _label_go;
    public UIButton _button_go;
    public string _str_website_url;


    /// <summary>
    /// Cached after the first scene search that finds it; later ShieldHero calls reuse it without
    /// searching again.
    /// </summary>
    GameObject hero;

	void Awake() {
		if (Instance) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		Hide();
	}

    void Start()
    {
        Localization();
    }

    void ReplaceTextWithTranslation(UILabel widget, string content)
    {
        string translated = string.Empty;
        translated = InGameMessageTable.GetPropertyFromLanguage(content);
        // A null or empty lookup keeps the label text that is already there.
        if(!string.IsNullOrEmpty(translated))
            widget.text = translated;
    }

    void Localization()
    {
        ReplaceTextWithTranslation(_label_title, "Title");
        ReplaceTextWithTranslation(_label_go, "go");
    }

    void Update()
    {
    }
	
	public void Show()
	{
		gameObject.SetActive(true);
        _button_go.gameObject.SetActive(true);

        ShieldHero(false);
	}
	
	public void Hide()
	{
        _button_go.gameObject.SetActive(false);
        gameObject.SetActive(false);

        ShieldHero(true);
	}

    #region 响应UI事件
    public void OnGoButtonClicked()
    {
        Application.OpenURL(_str_website_url);
    }
    #endregion
    void ShieldHero(bool shiel)
    {
        // Reads the first hero id of the currently selected party.
        int HeroId = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber][0];
        HeroInfo heroinfo = HeroInven.Instance.GetHeroInfo(HeroId);
        int nTableID = heroinfo.hero_table_id;
        HeroTableData data = HeroTable.GetProperty(nTableID);
        if (hero == null) 
            hero = GameObject.Find(data.DataCode + "(Clone)");
        if (hero != null)
        {
            hero.SetActive(shiel);
            if(shiel)
                hero.GetComponent<Animation>().Play();
        }
    }
}
