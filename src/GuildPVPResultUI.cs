/*
 * Shows a guild PvP win or loss banner, plays its "appear" animation, and reveals the OK button
 * only once that clip has stopped. Pressing OK hides the panel, restores the quest UI, sends user
 * info and loads the town. Show must run before Update does anything, because Show hides the
 * button and starts the clip that Update polls.
 */
using UnityEngine;

public class GuildPVPResultUI : MonoBehaviour {

    public UISprite SpriteResult;
    public UIButton _okButton;
    public UILabel _okButtonStaticLabel;
    public Animation _ani;

    void Awake()
    {
        gameObject.SetActive(false);
    }

    private const string c_NameWinSprite = "success";
    private const string c_NameFailSprite = "result_lose";

    void Start()
    {
        _okButtonStaticLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");
    }

    private void Update()
    {
        // Runs every frame while the panel is active. The button comes back on the first frame the
        // clip is not playing, including when StopAnim halts the clip early.
        if (_ani != null && !_ani.IsPlaying("appear") && !_okButton.gameObject.activeSelf)
        {
            _okButton.gameObject.SetActive(true);
        }
    }

    public void StopAnim()
    {
        _ani.Stop();
    }

    public void Show(bool iswin)
    {
        gameObject.SetActive(true);
        _okButton.gameObject.SetActive(false);
        SpriteResult.spriteName = iswin ? c_NameWinSprite : c_NameFailSprite;
        _ani.Play("appear");
        AdvQuestUI.Instance.StopShowTime();
        NativeDebug.LogError("guild pvp result show ");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnOkButtonClick()
    {
        GoBack();
    }

    void GoBack()
    {
        Hide();
        AdvQuestUI.Instance.ShowAllHide();
        UserInfo.Instance.SendUserInfo(false);
        TownInfo.Instance.LoadTownWithGuildPVPUI();
    }
}
