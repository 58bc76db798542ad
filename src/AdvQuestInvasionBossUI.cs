/*
 * Shows the invasion-boss warning popup with localized texts and hides it when OK is clicked.
 */
using UnityEngine;

public class AdvQuestInvasionBossUI : MonoBehaviour {
    public static AdvQuestInvasionBossUI Instance;


    public UILabel _label_WarningMessage;
    public UILabel _lable_OkBtn;

    public ParticleSystem particle;
    public Animation bossAnimation;
    public GameObject boss1;
    public GameObject boss2;
    public GameObject subTitle;

    private bool isShow = false;

    void Start () {
	    
	}
	
	void Update () {
        if(isShow)
        {
        }
	}

    void Awake()
    {
        // Each Awake overwrites Instance, so the last one to wake wins; OnDestroy clears it again.
        Instance = this;
        gameObject.SetActive(false);
        _label_WarningMessage.text = InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_EffectNotice");
        _lable_OkBtn.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Show()
    {
        isShow = true;

        gameObject.SetActive(true);
        subTitle.SetActive(false);

        // Show always starts with boss1 and its "longAni2" animation, while boss2 and the subtitle
        // stay hidden.
        boss1.SetActive(true);
        bossAnimation.Play("longAni2");

        boss2.SetActive(false);
    }

    public void Hide()
    {
        isShow = false;
        gameObject.SetActive(false);
    }

    public void OnClickOkBtn()
    {
        Hide();
    }
}
