/*
 * Runs the quest-failure popup: Show plays the "appear" animation with the OK button hidden, and
 * Update reveals the button once that animation stops. Clicking OK hides the popup, reports the
 * failure in the way the current battle type needs, and then stops all characters.
 */
using UnityEngine;

public class AdvQuestFail : MonoBehaviour 
{

    public static AdvQuestFail Instance;

    public UIButton _okButton;
    public UILabel _okButtonStaticLabel;

    public Animation _ani;

    void Awake()
    {
        // Only the first instance registers and hides itself; any later instance leaves Instance
        // unchanged.
        if(Instance == null)
        {
            Instance = this;
            gameObject.SetActive(false);
        }
    }

	void Start() 
    {
        _okButtonStaticLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");
	}
	
	void Update() 
    {
        // Polled every frame; once "appear" has finished, the OK button is shown a single time.
        if(_ani != null && !_ani.IsPlaying("appear") && _okButton.gameObject.activeSelf == false)
            _okButton.gameObject.SetActive(true);
	}

    public void StopAnim()
    {
        _ani.Stop();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The button is hidden before the animation starts, so Update can only reveal it after
        // "appear" ends.
        _okButton.gameObject.SetActive(false);
        _ani.Play("appear");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnOkButtonClick()
    {
        Hide();

        if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            ChallengeBattleManager.Instance.SendChallengeFail();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            TrialBattleManager.Instance.SendChallengeFail();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
        {
            UserInfo.Instance.SendUserInfo(false);
            /* Network 통신 임시방편 */
            TownInfo.Instance.LoadTownWithGuildQuestUI();
           
            AdvQuestUI.Instance.Hide();

            BattleManager.Instance.EndBattle();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            UserInfo.Instance.SendUserInfo(false);

            /* Network 통신 임시방편 */
			WorldBossBattleManager.Instance.SendChallengeFail();           
            TownInfo.Instance.LoadTownWithWorldBossUI();

            AdvQuestUI.Instance.Hide();
        }
        else
        {
            // Normal adventure stages and guild trials send different fail packets.
            if (!QuestManager.Instance.IsGuildTrialMode)
            {
                // 패배페이지로 가지않게 skip, 맵에 보여지는 UI인터렉션 제거
                AdvQuestResultUI.Instance.skipFromBtn = true;
                AdvQuestUI.Instance.HideButtonBack();
                // 모험스테이지 실패 패킷 던짐
                QuestManager.Instance.SendAdvQuestFail();
            }
            else
            {
                QuestManager.Instance.SendGuildTrialFail();
            }
        }
        // Runs after every branch, so characters stop whichever battle type failed.
        CharacterManager.Instance.SetAllStop();
    }
}
