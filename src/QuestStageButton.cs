/*
 * Controls one stage slot in the quest chapter panel. _idx is its zero-based position, and the
 * chapter comes from QuestStagePanel. A click goes through Elite unlock flags and then
 * ShowQuestReady, which checks the level and Common clearance before opening the adventure UI.
 * Show and Hide set visibility for the current chapter, and SetUp shows the reward icon of an
 * Elite stage.
 */
using UnityEngine;

public class QuestStageButton : MonoBehaviour {
  
    public static QuestStageButton Instance;
    private ItemTableData _data;
    public UIButton _button;

    #region var
    public UILabel _stageNumberLabel;

    public UISprite _stageSprite;

    public int _idx;

    public QuestStagePanel _parentPanel = null;

    public UISprite _clearSprite;

    public UISprite _curStepSprite;

    public UISprite _closeSprite;
 
    public GameObject startLevel;

    public GameObject _clearRewardButton;

    // 物品图标  
    public UISprite ItemIcon;

    public UISprite HeroIcon;

    public UISprite HeroEdge;

    public static int stage;

    /// <summary>
    /// Both flags are set by other code. They only block clicks in Elite mode.
    /// </summary>
    public bool isStarEnough = false;            
    public bool isLastStageOver = false;       
    #endregion

    #region function

    public void OnQuestButtonClick()
    {
        // The Elite gates run only in Elite mode. In Common mode, every click goes straight to
        // ShowQuestReady.
        if (QuestManager.Instance.questType == QuestType.Elite)
        {
            // 判断星星数量是否足够
            if (!isStarEnough)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EliteOpenStar_Error"), 10 * (_idx + 1)));
                return;
            }
            // 判断上一关卡是否已通关
            if (!isLastStageOver)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format("{0}", InGameMessageTable.GetPropertyFromLanguage("EliteOpenStar_Error1")));
                return;
            }
        }
        ShowQuestReady(_idx);
    }

    public static void ShowQuestReady(int index)
    {
        // Works only when the adventure hero UI exists and the stage panel is in its normal state.
        // Otherwise the click does nothing.
        if (HeroUIStateAdv.Instance != null && QuestStagePanel.Instance._state == QuestStagePanel.QuestStageState.NORMAL)
        {
            QuestManager.Instance.SetCurQuestID(QuestStagePanel.Instance.GetStageIdx(), index);
            HeroUIStateAdv.Instance.SetAdvIdx( index);
            int questID = QuestManager.Instance.CurCurQuestID;
            QuestTableData property = Table<QuestTableData>.GetProperty(questID);
            // The level limit applies only outside Elite mode. Elite mode uses the Common
            // clearance check below.
            if (property != null && property.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level && QuestManager.Instance.questType != QuestType.Elite)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), property.LevelLimit));
                return;
            }
            else if(QuestManager.Instance.questType == QuestType.Elite)
            {
                // The same slot as a Common ID. For example, chapter 1, index 3 gives 10014, which
                // must not be above the cleared index.
                int id = QuestStagePanel.Instance.GetStageIdx() * 10 + 10001 + index;
                if (id > UserInfo.Instance.UserInfoData.adv_clear_index)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MustCommonLevelUnLock"));
                    return;
                }
            }  
            QuestManager.Instance.SetCurQuestInfo();
            HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdv);
            HeroUIStateAdv.Instance.SetAdvIdx(index);
        }
    }
    #endregion

    //function
    void Awake()
    {
        // The star level object is required under the button. Finding it would throw if the child
        // were missing, and it starts hidden.
        startLevel = transform.FindChild("StarLevel").gameObject;

        startLevel.SetActive(false);
    }
    //when _curPanelIdx != _parentPanel._curIdx call this function
    public void Hide()
    {
        UIButton btn = GetComponent<UIButton>();
        if (btn)
        {
            btn.isEnabled = false;
        }
        gameObject.SetActive(false);
        _stageNumberLabel.gameObject.SetActive(false);
    }

    //when _curPanelIdx == _parentPanel._curIdx call this function
    public void Show()
    {
        gameObject.SetActive(true);
        _stageNumberLabel.gameObject.SetActive(true);
        int stageIndex = QuestStagePanel.Instance.GetStageIdx();
        // Hides the stage number of slots beyond the next playable one. For example, with 10015
        // cleared in chapter 1, slots 0 to 5 keep their number and slots 6 to 9 lose it.
        if (_idx + stageIndex * 10 > UserInfo.Instance.UserInfoData.adv_clear_index  - 10000  )
        {
            _stageNumberLabel.gameObject.SetActive(false);
        }

        // The fifth and tenth slots show treasure box sprites on their reward buttons.
        if (_idx == 4)
        {
            _clearRewardButton.GetComponent<UISprite>().spriteName = "TreasureBox_02";
        }
        if (_idx == 9)
        {
            _clearRewardButton.GetComponent<UISprite>().spriteName = "TreasureBox_03";
        }
        
    }

    public void SetUp(int stageNumber)
    {
        int QuestID = 0;
        // Only Elite mode gives a quest ID. For example, stage 2 with _idx 4 gives 20025. Any
        // other mode leaves 0, which hides the icon.
        switch (QuestManager.Instance.questType)
        {
            case QuestType.Elite:
                QuestID = stageNumber * 10 + 20000 + _idx + 1;
                break;
            case QuestType.Unknow:
                break;
            default:
                break;
        }
        if (QuestID == 0)
        {
            ItemIcon.gameObject.SetActive(false);
            return;
        }
        AdventureRewardTableData advrewardData = Table<AdventureRewardTableData>.GetProperty(QuestID);
        _data = null;
        _data = ItemTable.GetProperty(advrewardData.RewardIcon1);
        ItemIcon.gameObject.SetActive(true);
        // A hero fragment shows the hero's own icon and grade frame, taken from the first
        // OptionPoint entry. Any other item uses the item atlas chosen by AtlasType.
        if (_data.ItemType == ItemTypeEnum.kHeroFragment)
        {
            HeroIcon.atlas = LinkObjects.Instance.HeroAtlas;
            HeroIcon.spriteName = HeroTable.GetProperty(_data.OptionPoint[0]).IconID;
            HeroEdge.spriteName = HeroTable.GetProperty(_data.OptionPoint[0]).GetGradeSpriteName();
        }
        else
        {
            HeroIcon.atlas = _data.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            HeroEdge.spriteName = _data.GetGradeSpriteName(false);
            HeroIcon.spriteName = _data.IconID;
        }
        
    }


    // 显示最后通关可获得的物品
    public void OnClearRewardPress()
    { 
        // Shows the reward while the button is held down. The release handler below hides it
        // again.
        QuestLobbyUI.Instance._questStagePanel.ShowClearReward(_idx);
    }

    // 关闭显示
    public void OnClearRewardRelease()
    {
        QuestLobbyUI.Instance._questStagePanel.HideClearReward();
    }


    // 检查能否进入关卡
    private bool CheckLevelLimit(int questID)
    {
        bool isCanOpen = false;

        QuestTableData property = Table<QuestTableData>.GetProperty(questID);

        if (property != null)
        {
            if (property.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AccountLevelLimit"));
                isCanOpen = true;
            }
        }
        else
        {
            NativeDebug.LogError("qustId is not exist!");
            isCanOpen = true;       
        }
        return isCanOpen;
    }
}
