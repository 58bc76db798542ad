/*
 * Runs the quest lobby screen for the Common and Elite quest kinds. Quest IDs are built as a kind
 * prefix (10000 or 20000) plus chapter times 10 plus a one-based stage number, so 10023 is chapter
 * 2, stage 3. OnEnable reads the cleared indices, Start turns them into the next playable index
 * for each kind, and Show, GotoCommonLevel and GotoEliteLevel then choose the chapter, background
 * and star total from curQuestType. NextAdvPlay, PrevAdvPlayShow and AdvReplay go through level
 * and unlock checks before setting the current quest in QuestManager and opening the hero
 * adventure UI.
 */
using UnityEngine;

public class QuestLobbyUI : MonoBehaviour {

    public static QuestLobbyUI Instance;
  
#region Panel and label's var

    public QuestStagePanel _questStagePanel;

    public GameObject _shardPanel;

    public GameObject achieveSign;

    public UILabel commonLabel;

    public UILabel eliteLabel;

    public UILabel chapterLable;

    public GameObject backGround;

    public GameObject shard;

    public UILabel questTypeLabel;

    int lastPlayIndex;   // 最后可攻击的index 

    /// <summary>
    /// Copy of lastPlayIndex that both SetLast*Index methods refresh every time they run.
    /// </summary>
    public int saveClearIndex;

    /// <summary>
    /// Highest cleared quest ID of each kind, read in OnEnable and used by Start.
    /// </summary>
    int commonClearIndex, eliteClearIndex;

    /// <summary>
    /// Quest kind the lobby is showing. SetQuestStage, PrepareAdv and the Goto methods branch on
    /// it, so it must be set before they run.
    /// </summary>
    QuestType curQuestType = QuestType.Common;

    /// <summary>
    /// Background child transforms, cached on the first SwitchUI call and reused after that.
    /// </summary>
    Transform[] bgItems;

    public UIButton CommonBtn;

    public UIButton EliteBtn;

    public TweenScale _Tween;

    public GameObject ChapterWin;

    /// <summary>
    /// Chapter window built once by InstanceChapterUI. While it is null, the chapter click and
    /// achieve-sign check do nothing.
    /// </summary>
    GameObject initChapter;

    /// <summary>
    /// -1 means no index has been set yet. ClearAllIndex resets it to this value.
    /// </summary>
    private int lastCommonIndex = -1;

    private int lastEliteIndex = -1;

    public UILabel titalStars;
    #endregion

    #region 属性
    public int LastPlayIndex 
    {
        get { return lastPlayIndex; }
    }


    public int LastCommonIndex
    {
        get { return lastCommonIndex; }
    }

    public int LastEliteIndex
    {
        get { return lastEliteIndex; }
    }
    #endregion

    // instance
    void Awake()
    {
        // Keeps the first lobby as the singleton and destroys any later copy, so Instance always
        // points to one live object.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // 获取2个不同类型关卡最新的通关index
    void OnEnable()
    {
        commonClearIndex = UserInfo.Instance.UserInfoData.adv_clear_index;

        eliteClearIndex = UserInfo.Instance.UserInfoData.eliteClearIndex;
    }

    void Start()
    {
        // Elite is set first and Common second because each call overwrites lastPlayIndex and
        // saveClearIndex. This order leaves both holding the Common value. Start runs after the
        // first OnEnable, so the clear indices are already loaded here.
        SetLastEliteIndex(eliteClearIndex + 1);

        SetLastCommonIndex(commonClearIndex + 1);

        if (commonLabel != null)
            commonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Common_Level");

        if (eliteLabel != null)
            eliteLabel.text = InGameMessageTable.GetPropertyFromLanguage("Elite_Level");

        if (chapterLable != null)
            chapterLable.text = InGameMessageTable.GetPropertyFromLanguage("ChapterDekaron");

        if (questTypeLabel != null)
            questTypeLabel.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_QuestMode");
    }

    // 显示
    public void Show()
    {
        NGUITools.SetActive(gameObject, true);

        // Attribute is not a mode this lobby shows, so the lobby's own current kind is put back
        // into QuestManager before the switch below.
        if (QuestManager.Instance.questType == QuestType.Attribute)
        {
            QuestManager.Instance.questType = curQuestType;
        }

         // 根据关卡类型设置显示的关卡和进度对应的UI部分  
        switch (QuestManager.Instance.questType)
        {
            case QuestType.Common:
                SetQuestStage(lastCommonIndex);
                CommonBtn.GetComponent<UIToggle>().value = true;
                break;

            case QuestType.Elite:
                SetQuestStage(lastEliteIndex);
                EliteBtn.GetComponent<UIToggle>().value = true;
                break;    
        }

        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying)
        {
            // 开启任务引导
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kQuestLobby, gameObject);
        }

        if (QuestStagePanel.Instance != null)
        {
            AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
        }
        // The chapter window must exist before OnCheckAcieveSign, which does nothing while
        // initChapter is null.
        InstanceChapterUI();

        SetStars();
        OnCheckAcieveSign();




    }

    public void SetStars()
    {
        titalStars.text = CulcateTitalStar().ToString();
    }

    public void SetAchieveSign(bool trigger)
    {
       if (achieveSign != null)
       {
          achieveSign.GetComponent<UISprite>().enabled = trigger;
       }
       else
       {
           NativeDebug.LogError("achieveSign is null");
       }
    }
       // 返回当前章节总星数
    public int CulcateTitalStar()
    {
        int questId;
        int totalStar = 0;
        int questType = SwitchStageLevel(QuestManager.Instance.questType);
        // The chapter ID is kind prefix times 10000 plus the panel's zero-based stage index plus
        // one. For example, Elite with _stageIdx 2 gives 20003.
        questId = questType * 10000 + QuestStagePanel.Instance._stageIdx + 1;
        ChapterDekaronTableData charpTab = ChapterDekaronTable.GetPropertyFromChapterID(questId);
        // Adds up the stars of every quest in the chapter's ID range. Quests with no QuestInfo,
        // which have never been played, add nothing.
        for (int i = charpTab.StartQuestID; i <= charpTab.LastQuestID; i++)
        {
            QuestInfo info = UserInfo.Instance.UserInfoData.GetQuestInfo(i);
            if (info != null)
            {
                totalStar = totalStar + info.starLevels;
            }
        }
        return totalStar;
    }
    //根据QuestType转换传到后边  CharpID的前5位
    private int SwitchStageLevel(QuestType type)
    {
        // Gives the chapter ID prefix: 1 for Common, and 1 for Elite's 2 fallback case too, so any
        // other kind is counted as Common.
        int questtype;
        switch (type)
        {
            case QuestType.Common:
                questtype = 1;
                break;
            case QuestType.Elite:
                questtype = 2;
                break;
            default:
                questtype = 1;
                break;
        }
        return questtype;
    }
    // 清空index信息
    public void ClearAllIndex()
    {
        // Sets all three indices back to -1. SetStageWithTpye then falls back to the clear index
        // because lastIndex is -1.
        lastCommonIndex = -1;

        lastEliteIndex = -1;

        lastPlayIndex = -1;
    }

    // 显示并攻击下一关
    public void NextAdvPlayShow()
    {
        gameObject.SetActive(true);
        NextAdvPlay();
    }

    // 显示并攻击上一关
    public void PrevAdvPlayShow()
    {
        gameObject.SetActive(true);
        // The previous quest ID takes the same level and unlock checks as a forward move. For
        // example, lastPlayIndex 10023 asks for 10022.
        int prevId = lastPlayIndex - 1;
        CheckLevlLimit(prevId);
    }

    // 隐藏
    public void Hide()
    {
        NGUITools.SetActive(gameObject, false);
        // The shard panel is hidden together with the lobby so it does not stay open on its own.
        if (_shardPanel.gameObject.activeSelf)
        {
            _shardPanel.gameObject.SetActive(false);
        }
    }

    // 设置最新未通关的普通关卡index
    public void SetLastCommonIndex(int index)
    {
        // If the next ID exists in the quest table, it becomes the playable index. If not, the
        // player has reached the end, so the index stays on the last quest, index minus 1. For
        // example, after clearing 10015 the call gets 10016, and if no 10016 row exists all three
        // fields become 10015.
        if (Table<QuestTableData>.GetProperty(index) != null)
        {
            lastPlayIndex = index;

            lastCommonIndex = index;

            saveClearIndex = lastPlayIndex;
        }
        else
        {
            lastPlayIndex = index - 1;

            lastCommonIndex = index - 1;

            saveClearIndex = lastPlayIndex;
        }
    }

    // 设置最新未通关的精英关卡index
    public void SetLastEliteIndex(int index)
    {
        // Same rule as SetLastCommonIndex but for Elite IDs. Only lastEliteIndex and the shared
        // fields change.
        if (Table<QuestTableData>.GetProperty(index) != null)
        {
            lastPlayIndex = index;

            lastEliteIndex = index;

            saveClearIndex = lastPlayIndex;
        }
        else
        {
            lastPlayIndex = index - 1;

            lastEliteIndex = lastPlayIndex;

            saveClearIndex = lastPlayIndex;
        }
    }
    #region

    // 选择关卡界面
    private void SetQuestStage(int lastIndex)
    {
        // Branches on curQuestType, not on the argument. The argument only decides the target
        // chapter and where the background scrolls to.
        switch (curQuestType)
        {
            case QuestType.Common:
                SetStageWithTpye(lastCommonIndex, lastIndex, 10000, (int)curQuestType);
                shard.gameObject.SetActive(true);
                break;

            case QuestType.Elite:
                SetStageWithTpye(lastEliteIndex, lastIndex, 20000, (int)curQuestType);
                shard.gameObject.SetActive(false);
                break;
        }
        // Moves the background straight to the chosen index with no tween.
        _questStagePanel.MoveBGImmediate(lastIndex);
    }

    // 显示不同类型关卡的ui
    private void SetStageWithTpye(int clearIndx, int lastIndex, int questID, int questType)
    {
        // Count is the number of quests in the chapter of the clear index. The first branch opens
        // the chapter of lastIndex when that quest exists and is not past the end of that chapter.
        // For example, with clearIndx 10015, count 10 and questID 10000, a lastIndex up to 10016
        // opens chapter (10016-10000-1)/10 = 1. Otherwise the chapter of clearIndx is opened.
        int count = QuestListTable.GetQuestCountFromQuestId(clearIndx);
        if (clearIndx + (10 - count + 1) >= lastIndex && Table<QuestTableData>.GetProperty(lastIndex) != null && lastIndex != -1)
            _questStagePanel.SetStage((lastIndex - questID - 1) / 10, questType);
        else
            _questStagePanel.SetStage((clearIndx - questID - 1) / 10, questType);
    }

    // 重新攻击当前关卡
    public void AdvReplay()
    {
        // Drops any chosen friend helper and selected card before the retry, so the replay starts
        // with no selection.
        if (AdvFriendListUI.Instance._friendHeroInfo != null)
        {
            AdvFriendListUI.Instance.SetWithFriend(string.Empty);
        }
        if (HeroUIStateAdv.Instance != null)
        {
            HeroUIStateAdv.Instance.selectNoCard();
        }
        // Turns the playing ID into a zero-based stage slot. For example, 10023 gives 10022 % 10 =
        // 2.
        int index = (lastPlayIndex - 1) % 10;
        QuestManager.Instance.SetCurQuestID(QuestStagePanel.Instance.GetStageIdx(), index);
        QuestStagePanel.Instance.StartAdventure();
    }

    // 下一关攻击
    public void NextAdvPlay()
    {

        // AdvQuestUI supplies the ID after the one just played. It goes through the same checks as
        // any other attack request.
        int currId = AdvQuestUI.Instance.NextId;
        CheckLevlLimit(currId);
    }
    #endregion

    // 章节攻击的相关界面
    public void OnClickChaperBut()
    {
        if (initChapter != null)
        {
            initChapter.GetComponent<InitChapter>().InitChapterUi();

            initChapter.GetComponent<ChapterBut>().OpenChapter();
        }
    }

    // 实例化章节相关的界面
    void InstanceChapterUI()
    {
        if (initChapter == null)
        {
            // Built once and placed as a sibling of the lobby under the same parent. It starts
            // inactive until OnClickChaperBut opens it.
            initChapter = Instantiate(ChapterWin) as GameObject;

            initChapter.transform.parent = transform.parent;

            initChapter.transform.localScale = Vector3.one;

            initChapter.name = "ChapterWin";

            initChapter.SetActive(false);
        }
    }

    // 根据是否领过章节奖励信息显示或者隐藏达成标志
    public void OnCheckAcieveSign()
    {
        if (initChapter != null) 
            initChapter.GetComponent<InitChapter>().Send_adv_clear_rewardrecord();
    }

    /**********************界面跳转、攻击相关的代码**********************/

    // 根据等级限制检查关卡
    private void CheckLevlLimit(int questID)
    {
        // There are three outcomes. If the level is too low, the player is sent back to the
        // current quest. If the panel is in its normal state, the chosen quest opens. If the ID is
        // not in the table, the player falls back to the current quest. When the panel is not in
        // its normal state, nothing happens.
        QuestTableData property = Table<QuestTableData>.GetProperty(questID);
        
        if (property != null)
        {
            if (property.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LevelLimit"));
                SetQuestStage(lastPlayIndex);
                PrepareAdv(lastPlayIndex);
            }
            else if (HeroUIStateAdv.Instance != null && QuestStagePanel.Instance._state == QuestStagePanel.QuestStageState.NORMAL)
            {
                // Splits the ID into a chapter and a zero-based stage slot. For example, 10023
                // gives chapter 23/10 = 2 and slot 3-1 = 2. A tenth stage such as 10030 gives slot
                // -1, so it is corrected to chapter 2, slot 9.
                int stageIndex = (questID % 1000) / 10;
                int stageNum = (questID % 100) % 10 - 1;
                if (stageNum == -1)
                {
                    stageIndex--;
                    stageNum = 9;
                }
                // 精英关卡需先通关对应的普通关卡
                if (QuestManager.Instance.questType == QuestType.Elite)
                {
                    //QuestId 换成真实的QuestID
                    int trueQuestId = 10001 + stageIndex * 10 + stageNum;
                    // The same slot as a Common ID must not be above the cleared Common index. For
                    // example, Elite chapter 1, slot 3 needs 10014 to be cleared.
                    if (trueQuestId > UserInfo.Instance.UserInfoData.adv_clear_index)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MustCommonLevelUnLock"));
                        return;
                    }
                }
                // The chapter view is updated before QuestManager gets the quest, so the hero UI
                // opens on the matching stage.
                SetQuestStage(questID);
                QuestManager.Instance.SetCurQuestID(stageIndex, stageNum);
                QuestManager.Instance.SetCurQuestInfo();
                HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdv);
                HeroUIStateAdv.Instance.OnClickQuestButton(stageNum);
            }
        }
        else
        {
            // 没查到条件, 改成进行中的情况
            SetQuestStage(lastPlayIndex);
            // Falls back to the current quest so the player still reaches the adventure screen
            // with a valid target.
            PrepareAdv(lastPlayIndex);
            NativeDebug.LogError("qustId is not exist!");
        }
    }

    // 准备攻击的数据
    private void PrepareAdv(int questID)
    {               
        // The quest is stored first, so the adventure UI shown next reads the right target.
        QuestManager.Instance.CurCurQuestID = questID;   //设置准备攻击的数据  

        if (HeroUIManager.Instance != null)
        {          
            HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdv);  //界面跳转    
        }

        if (HeroUIStateAdv.Instance != null)                                    
        {
            switch (curQuestType)                                            
            {
                case QuestType.Common:
                    // Selects the zero-based slot of the latest Common quest. For example, 10023
                    // gives 22 % 10 = 2.
                    HeroUIStateAdv.Instance.OnClickQuestButton((lastCommonIndex - 10001) % 10);
                    break;

                case QuestType.Elite:
                    // The same slot formula, based on the first Elite ID.
                    HeroUIStateAdv.Instance.OnClickQuestButton((lastEliteIndex - 20001) % 10);
                    break;
            }
        }
    }

    // 跳转非精英关卡
    public void GotoCommonLevel(GameObject go)
    {
        // Does nothing if Common is already showing, so the UI is not rebuilt. The type fields are
        // set before SwitchUI and SetQuestStage because both read curQuestType.
        if (curQuestType == QuestType.Common)
        {
            return;
        }
        QuestManager.Instance.questType = QuestType.Common;
        lastPlayIndex = lastCommonIndex;
        curQuestType = QuestType.Common;
        SwitchUI(QuestType.Common);
        SetQuestStage(lastCommonIndex);
        SetStars();
        OnCheckAcieveSign();
    }

    // 跳转精英关卡
    public void GotoEliteLevel(GameObject go)
    {
        // The unlock level comes from the EliteOpenLevel global row. When the player is below it,
        // the Elite toggle is disabled and the mode does not change.
        int RequireLevel = Table<GlobalTableData>.GetProperty("EliteOpenLevel").Note;
        if (UserInfo.Instance.UserInfoData.accountInfo.level < RequireLevel)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EliteLevel_Account_Unlock"), RequireLevel));
            EliteBtn.GetComponent<UIToggle>().enabled = false;
            return;
        }
        else
            EliteBtn.GetComponent<UIToggle>().enabled = true;

        // Returns after the level check, so the toggle's enabled state is refreshed even when
        // Elite is already showing.
        if (curQuestType == QuestType.Elite)
        {
            return;
        }
        QuestManager.Instance.questType = QuestType.Elite;
        lastPlayIndex = lastEliteIndex;
        curQuestType = QuestType.Elite;
        SwitchUI(QuestType.Elite);
        SetQuestStage(lastEliteIndex);
        SetStars();
        OnCheckAcieveSign();
    }
  
   // 设置当前关卡类型
    public void ChangeQuestType(QuestType questtype)
    {
        curQuestType = questtype;
    }

    /**********************界面跳转、攻击相关的代码**********************/

    //根据不同类型的关卡,改变背景
    void SwitchUI(QuestType mode)
    {
        //先找背景子物体
        if (backGround != null)
        {
            // The background children are looked up only once. An index with no child named "BG_"
            // plus that number stays null and is skipped below.
            if (bgItems == null || bgItems.Length <= 0)
            {
                bgItems = new Transform[backGround.transform.childCount];
                for (int i = 0; i < backGround.transform.childCount; i++)
                {
                    bgItems[i] = backGround.transform.FindChild(string.Format("BG_" + i));
                }
            }

        }
        switch (mode)
        {
            case QuestType.Common:
                if (bgItems != null)
                {
                    for (int i = 0; i < bgItems.Length; i++)
                    {
                        if (bgItems[i] != null)
                        {
                            // Each slot's sprite comes from the quest list row for that background
                            // index and mode. The Elite branch repeats this step and changes only
                            // the mode label.
                            string backGround = QuestListTable.GetDataFromIdAndType(i, mode.GetHashCode()).BackGround;
                            bgItems[i].GetComponent<UISprite>().spriteName = backGround;
                        }
                    }
                }
                if (questTypeLabel != null)
                    questTypeLabel.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_QuestMode");
                break;
            case QuestType.Elite:
                if (bgItems != null)
                {
                    for (int i = 0; i < bgItems.Length; i++)
                    {
                        if (bgItems[i] != null)
                        {
                            string backGround = QuestListTable.GetDataFromIdAndType(i, mode.GetHashCode()).BackGround;
                            bgItems[i].GetComponent<UISprite>().spriteName = backGround;
                        }
                    }
                }
                if (questTypeLabel != null)
                    questTypeLabel.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_EliteMode");
                break;
        }
    }

    //判断能否进入当前精英关卡,返回bool值
    public bool CheckGotoElite(int QuestId)
    {
        //判断等级是否达到开放等级
        if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("EliteOpenLevel").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EliteLevel_Account_Unlock"), Table<GlobalTableData>.GetProperty("EliteOpenLevel").Note));
            return false;
        }
        // 检查前一关卡是否完成
        int preQuestId = QuestListTable.GetPrevQuestID(QuestId);
        QuestInfo info = UserInfo.Instance.UserInfoData.GetQuestInfo(preQuestId);
        if (info == null && QuestId != 20001)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
            return false;
        }
        // 检查星星数量
        int step = (QuestId % 20000 - 1) / 10;
        int index = QuestId % 20000;
        int commonQuestId = (step) * 10 + 10000 + 1; // 起始id
        int questCount = QuestListTable.GetQuestCountFromQuestId(commonQuestId);
        int stars = 0;
        // Adds up the stars of the chapter's Common quests. Quests that were never played add
        // nothing.
        for (int i = 0; i < questCount; i++)
        {
            if (UserInfo.Instance.UserInfoData.GetQuestInfo(commonQuestId + i) != null)
            stars += UserInfo.Instance.UserInfoData.GetQuestInfo(commonQuestId + i).starLevels;
        }
        // The star total is compared with ten times QuestId % 20000.
        if (stars < (10 * index))
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EliteOpenStar_Error"), 10 * (index + 1)));
            return false;
        }
        return true;
    }
}
