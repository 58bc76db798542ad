/*
 * Drives one stage button on the guild trial map. SetStageInfo loads the quest row once, places
 * the button at the row's icon position and builds a "stage-step" label. OnRefreshInfo then shows
 * the lock or cleared marker from guild level, trial progress and the per-trial count. A click
 * rechecks the same locks, plus account level and, for elite quests, adventure progress, then
 * records the current quest, hides the trial screens and opens the hero UI for the chosen trial.
 */
using UnityEngine;

public class GuildTrialStageButton : MonoBehaviour 
{

	public UIButton _button;
	public UILabel _stageNumberLabel;
    public UISprite _stageSprite;
    public int _idx;


    public UISprite _clearSprite;
    public UISprite _curStepSprite;
    public UISprite _closeSprite;

    public GameObject startLevel;
    public GameObject _clearRewardButton;
    private QuestTableData m_Data;


    public void OnQuestButtonClick()
	{
        if (HeroUIStateGuildTrial.Instance != null)
		{

            if (IsLevelLimit())
            {
                // Locked by guild level; the message shows the level the guild needs.
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildTrainLock"), m_Data.GuildLevelLimit));
            }
            else if (this.IsQuestLimit())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainLock2"));
            }
            else
            {
                QuestManager.Instance.SetCurQuestID(QuestStagePanel.Instance.GetStageIdx(), _idx);
                var curQuestId = QuestManager.Instance.CurCurQuestID;
                var questData = Table<QuestTableData>.GetProperty(curQuestId);
                if (questData != null && questData.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), questData.LevelLimit));
                    return;
                }

                // The required clear index is stage*10 + 10001 + button index, e.g. stage 1,
                // button 2 needs an adv_clear_index of at least 10013.
                if (QuestManager.Instance.questType == QuestType.Elite &&
                    (QuestStagePanel.Instance.GetStageIdx() * 10 + 10001 + _idx) > UserInfo.Instance.UserInfoData.adv_clear_index)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MustCommonLevelUnLock"));
                    return;
                }

                QuestManager.Instance.SetCurQuestInfo();

                GuildTrialUI.Instance.Hide();
                GuildUIWithJoin.Instance.HideJoinObj();
                // The trial id is stored here before the hero UI opens;
                // HeroUIStateGuildTrial.Setup reads it to load the reward, quest and monster data.
                GuildTrialInfo.Instance.CurTrialID = m_Data.ID;
                HeroUIStateGuildTrial.Instance.SetTrialID(m_Data.ID);
                HeroUIManager.Instance.Show(HeroUIConst.ContentType.kGuildTrail);
            }
		}
	}

    public void Hide()
    {
        var uiButton = this.GetComponent<UIButton>();
        if (uiButton)
        {
            uiButton.isEnabled = false;
        }

        this.gameObject.SetActive(false);
        this._stageNumberLabel.gameObject.SetActive(false);
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        this._stageNumberLabel.gameObject.SetActive(true);

        int stageIdx_0 = QuestStagePanel.Instance.GetStageIdx();
        // The number label is hidden for buttons past adventure progress, e.g. stage 0, button 3
        // and adv_clear_index 10002 give 3 > 2.
        if (_idx + stageIdx_0 * 10 > UserInfo.Instance.UserInfoData.adv_clear_index - 10000)
        {
            this._stageNumberLabel.gameObject.SetActive(false);
        }
    }
    public void OnClearRewardPress()
    {
        QuestLobbyUI.Instance._questStagePanel.ShowClearReward(this._idx);
    }
    public void OnClearRewardRelease()
    {
        QuestLobbyUI.Instance._questStagePanel.HideClearReward();
    }

    public void SetStageInfo(int questid)
    {
        // Once data is loaded, later calls only refresh the markers and ignore questid, so
        // position and label are set on the first call only.
        if (m_Data != null)
        {
            OnRefreshInfo();
            return;
        }

        m_Data = Table<QuestTableData>.GetProperty(questid);
        if (m_Data == null)
        {
            NativeDebug.LogError("stage data is error");
            return;
        }

        this.transform.localPosition = new Vector3(m_Data.IconX, m_Data.IconY, 0f);
        OnRefreshInfo();

        // The tens digit gives the stage and the last digit the step, with 0 meaning step 10 of
        // the previous stage: 70001 shows "1-1" and 70010 shows "1-10".
        int questStageView = questid / 10 % 10 + 1;
        int questView = questid % 10;
        if (questView == 0)
        {
            questStageView--;
            questView = 10;
        }
        _stageNumberLabel.text = string.Format("{0}-{1}", questStageView, questView);
    }

    void OnRefreshInfo()
    {
        if (m_Data == null)
        {
            return;
        }


        if (this.IsLevelLimit() || this.IsQuestLimit())
        {
            this._closeSprite.gameObject.SetActive(true);
        }
        else
        {
            this._closeSprite.gameObject.SetActive(false);
        }


        // The cleared marker shows only when the count for this trial is exactly 2.
        this._clearSprite.gameObject.SetActive(GuildTrialInfo.Instance.GetTimesById(m_Data.ID) == 2);
    }

    bool IsLevelLimit()
    {
        if (m_Data.GuildLevelLimit > SociatyInfo.Instance.GuildInfo.Guild.Level)
        {
            return true;
        }
        return false;
    }

    bool IsQuestLimit()
    {

        // With no trial recorded yet, only 70001 is open; otherwise a trial opens once the one
        // before it is recorded, e.g. LastTrialIdx 70003 opens 70004 but not 70005.
        if (GuildTrialInfo.Instance.LastTrialIdx==0 && m_Data.ID ==70001)
        {
            return false;
        }


        if (GuildTrialInfo.Instance.LastTrialIdx >= m_Data.ID - 1 )
        {
            return false;
        }


        return true;

    }

}
