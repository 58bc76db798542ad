/*
 * Draws one row of the achievement list and handles its buttons. Setup stores an AchieveInfo in
 * _info and fills in the title, the explanation and the reward icons. It then shows either the
 * progress bar or the completed state with its reward and clear stages. UpdateProgress later
 * refreshes only the bar, the count label and the reward stage. OnClickGetReward and OnClickGoTo
 * read the stored _info, so they do nothing useful until Setup has run with valid data. Start
 * points the slot's drag camera at the list's scroll camera, so dragging a slot scrolls the list.
 */
using UnityEngine;

public partial class AchievementUISlot : MonoBehaviour
{
    /// <summary>
    /// Values are cast from _info.Data.JumpType. kQuestSpecified is fixed at 1 and every later
    /// member counts up from it, so inserting or reordering members changes which data value
    /// selects which destination.
    /// </summary>
    public enum SlotJumpType
    {
        kUnknown = -1,
            kMax = 0,
            //경험의길
            kQuestSpecified = 1,        //퀘스트로 점프
            kQuestSpecifiedElite,       //특정 엘리트 퀘스트로 점프
            kQuestLatest,       //가장 최신 퀘스트로 이동
            kQuestLatestElite,  //가장 최신 엘리트 퀘스트로 이동

            //도전
            kChallege,

            //결투
            kPvpTeam,
            //결투
            kPvpArena,

            //성 타운원전
            kTownPveLatest,
            //성 타운연전
            kTownBattle,

            //영웅
            kHeroManagement,

            //성 타운
            kCastleInfo,
            kTownGateMain,
            kTownGate1,
            kTownGate2,
            kTownGate3,
            kSmith,
            kLeather,
            kMine,
            kElixir,
            kAttribute,
            kFriend,
            kGuild,
            kMaze,
            kItemIven,

            //홍보관
            kMolong,

            kHeroEquip,
    }

    /// <summary>
    /// Values are used as indexes into _stages, so they must match the order of that array.
    /// </summary>
    public enum StageType
    {
        kUnknown = -1,
            kProcess = 0,
            kReward = 1,
            kClear = 2,
    }

    public AchieveInfo _info;

    /// <summary>
    /// Multiplier applied to each item reward count. Setup recomputes it for every drawn item, so
    /// no value carries over between items.
    /// </summary>
    int itemAchieveCounts = 1;

    void Start()
    {
        // Sets the fixed labels first. Setup may overwrite the reward button label afterwards.
        Localization();

        if( AchievementUI.Instance != null && AchievementUI.Instance._scrollCamera != null
            && _dragCamera != null)
        {
            // Only wired when both the list singleton and its scroll camera exist. Otherwise
            // dragging this slot does not scroll the list.
            _dragCamera.draggableCamera = AchievementUI.Instance._scrollCamera;
        }
    }

    private void Localization()
    {
        // 진행그래프 라벨은 동적으로 출력됩니다.
        _lblGoto.text = InGameMessageTable.GetPropertyFromLanguage("Achievement_Go");
        // Default reward button text. Setup replaces it with the done text when the reward is not
        // claimable.
        _lblBtnReward.text = InGameMessageTable.GetPropertyFromLanguage ("_lblAchieveSlotReward");
        Label_AchieveSlotItem_Title.text = InGameMessageTable.GetPropertyFromLanguage("Quest_Reward");
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// A null info or null Data leaves the slot untouched and keeps any previous _info. Every
    /// section below guards or reads info.Data, so it relies on this check.
    /// </summary>
    public void Setup(AchieveInfo info)
    {
        if( info != null && info.Data != null )
        {
            _info = info;

            //201계정 레벨 제한.
            if(info.Data.AccountLevel > UserInfo.Instance.UserInfoData.accountInfo.level)
            {
                // Locked when the achievement's AccountLevel is above the user's account level.
                // The label shows the required level and the go-to button component is disabled.
                // The else branch restores both, so setting up the slot again for a lower
                // requirement does not leave it locked.
                _lockLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AchievementLevelLimite")
                    , info.Data.AccountLevel);

                _lockLevel.gameObject.SetActive(true);
                _btnGoTo.enabled = false;
            }
            else
            {
                _lockLevel.gameObject.SetActive(false);
                _btnGoTo.enabled = true;
            }


            if(_lblTitle != null)
            {
                _lblTitle.text = info.Data.Title;
            }
            else
            {
                Debug.Log("Please Check AchievementUI_Slot title");
            }

            if(_lblExplain != null)
            {
                // Data.Text is a format string. {0} receives ConditionCount with group separators,
                // so 10000 is shown as "10,000" under a culture that groups with commas.
                _lblExplain.text = string.Format(info.Data.Text, info.Data.ConditionCount.ToString("N0"));
            }
            else
            {
                Debug.Log("Please Check AchievementUI_Slot explain");
            }

            if(_imgRewardItem != null)
            {
                // Clear First
                for(int i = 0; i < _imgRewardItem.Length; ++i)
                {
                    // Every icon and count is blanked before drawing, so reward positions with no
                    // data stay empty instead of showing an earlier achievement's rewards.
                    _imgRewardItem[i].spriteName = string.Empty;
                    _lblRewardItem[i].text = string.Empty;

                    _IconEdge[i + (info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(false);

                }

                //획득한 계정 경험치 png 교체
                if(info.Data.AccountEXP > 0)
                {
                    // Account experience always takes position 0, using _atlIcon1 and
                    // RewardIcon_1. Its presence pushes every item reward one position to the
                    // right.
                    _imgRewardItem[0].atlas = AchievementUI.Instance._atlIcon1;
                    _imgRewardItem[0].spriteName = info.Data.RewardIcon_1;
                    _lblRewardItem[0].text = info.Data.AccountEXP.ToString();
                }

                // Following By Info
                for(int i = 0 ; i < info.Data.ItemID.Length ; ++i)
                {
                    // Only entries with a positive ItemCount are drawn. The display position is i
                    // plus one when AccountEXP is nonzero. For example, with AccountEXP 50,
                    // ItemID[0] lands in position 1.
                    if(info.Data.ItemCount[i] > 0)
                    {
                        ItemTableData itemData = ItemTable.GetProperty(info.Data.ItemID[i]);

                        // Hero fragments show the icon of the hero whose id is OptionPoint[0]. The
                        // edge sprite comes from that hero's Colour, passed through
                        // GetGradeSpriteName.
                        if(itemData.ItemType == ItemTypeEnum.kHeroFragment)
                        {
                            _imgRewardItem[i + (info.Data.AccountEXP == 0 ? 0 : 1)].atlas = LinkObjects.Instance.HeroAtlas;
                            _imgRewardItem[i + (info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = HeroTable.GetProperty(
                                itemData.OptionPoint[0]).IconID;

                            _IconEdge[i + (info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(true);
                            _IconEdge[i + (info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = GetGradeSpriteName(HeroTable.GetProperty(
                                itemData.OptionPoint[0]).Colour);
                        }
                        else
                        {
                            // The item's Atlas field picks the atlas: 0 uses _atlIcon1 and any
                            // other value uses _atlIcon2. The edge uses the item table's own grade
                            // sprite.
                            _imgRewardItem[i + (info.Data.AccountEXP == 0 ? 0 : 1)].atlas = (
                                itemData.Atlas == 0 ? AchievementUI.Instance._atlIcon1
                                    : AchievementUI.Instance._atlIcon2
                            );
                            _imgRewardItem[i + (info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = 
                                ItemTable.GetProperty(info.Data.ItemID[i]).IconID;

                            _IconEdge[i + (info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(true);
                            _IconEdge[i + (info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = 
                                ItemTable.GetProperty(info.Data.ItemID[i]).GetGradeSpriteName(false);
                        }

                        // When LevelType is 1, the shown count is ItemCount times the
                        // AchievementRate for the user's current account level. For example,
                        // ItemCount 3 with rate 2 shows "6". Any other LevelType shows the raw
                        // count.
                        if(info.Data.LevelType == 1)
                        {
                            itemAchieveCounts = AccountLevelTable.GetAccountLevelTableDataFromLevel(UserInfo.Instance.UserInfoData.accountInfo.level).AchievementRate;
                        }
                        else
                        {
                            itemAchieveCounts = 1;
                        }

                        // label count
                        _lblRewardItem[i + (info.Data.AccountEXP == 0 ? 0 : 1)].text = (info.Data.ItemCount[i] * itemAchieveCounts).ToString();
                    }
                }
            }
            else
            {
                Debug.Log("Please Check AchievementUI_Slot RewardIcons");
            }

            // Completed branch, taken when count has reached ConditionCount. A ConditionCount of 0
            // always lands here. The go-to button is disabled, and it is also hidden unless
            // MissionType is 2. The progress bar is hidden.
            if(info.Data.ConditionCount <= info.count)
            {
                if(_btnGoTo)
                {
                    _btnGoTo.isEnabled = false;

                    if(info.Data.MissionType != 2)
                    {
                        _btnGoTo.gameObject.SetActive(false);
                    }
                }

                if(_objBar != null && _objBar.activeSelf == true)
                {
                    _objBar.gameObject.SetActive(false);
                }

                // When reward is true, the reward stage is lit without the clear stage and the
                // claim button is enabled. Otherwise both stages are shown and the button is
                // disabled with the done text.
                if(info.reward == true)
                {
                    _stages[(int)StageType.kReward].gameObject.SetActive(true);
                    _stages[(int)StageType.kClear].gameObject.SetActive(false);

                    _btnReward.isEnabled = true;
                    _txtAchiveCount.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
                    _lblBtnReward.text = InGameMessageTable.GetPropertyFromLanguage ("_lblAchieveSlotReward");
                }
                else
                {

                    _stages[(int)StageType.kReward].gameObject.SetActive(true);
                    _stages[(int)StageType.kClear].gameObject.SetActive(true);

                    _btnReward.isEnabled = false;
                    _txtAchiveCount.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCountComplete");
                    _lblBtnReward.text = InGameMessageTable.GetPropertyFromLanguage ("_lblAchieveSlotRewardDone");
                }
            }
            else
            {
                // In-progress branch. Go-to is enabled only when isJump is 1. It is re-shown
                // unless MissionType is 2, because an earlier completed setup of this slot may
                // have hidden it.
                if(_btnGoTo)
                {
                    if(info.Data.isJump == 1 )
                    {
                        _btnGoTo.isEnabled = true;

                        if(info.Data.MissionType != 2)
                        {
                            _btnGoTo.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        _btnGoTo.isEnabled = false;
                    }
                }

                _btnReward.isEnabled = false;

                // Both stage overlays are turned off and the bar is turned back on, undoing any
                // completed state left from an earlier Setup call.
                _stages[(int)StageType.kReward].gameObject.SetActive(false);
                _stages[(int)StageType.kClear].gameObject.SetActive(false);

                if(_objBar != null && _objBar.activeSelf == false)
                {
                    _objBar.gameObject.SetActive(true);
                }

                // 보상 수령 가능 여부 표시
                if(_imgAchiveBar != null)
                {
                    // ConditionCount is cast to float so the division is not integer division.
                    // This branch only runs when count is below ConditionCount. For example, 30 of
                    // 120 gives a fill of 0.25.
                    float fillValue = info.count / ((float)info.Data.ConditionCount);

                    _imgAchiveBar.fillAmount = fillValue;
                }

                if(_lblBarCount != null)
                {
                    // For example, a count of 1234 against 5000 reads "1,234 / 5,000".
                    _lblBarCount.text = string.Format("{0} / {1}", info.count.ToString("N0"), info.Data.ConditionCount.ToString("N0"));
                }

                // 진행 중임을 표시해줄 라벨.
                _txtAchiveCount.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotCount");
            }
        }
    }
    /// <summary>
    /// Maps a hero Colour value to a GlobalTableData key: 1→0, 2→1, 3→2, 4→5, and 5 or any other
    /// value→3. For example, 4 looks up "ItemEnchantLine5". Returns that row's StringNote, or an
    /// empty string when the row or its note is missing.
    /// </summary>
    public string GetGradeSpriteName(int _quality)
    {
        string iconString = string.Empty;

        int _value;
        switch (_quality)
        {
            case 1: _value = 0; break;
            case 2: _value = 1; break;
            case 3: _value = 2; break;
            case 4: _value = 5; break;
            case 5: _value = 3; break;
            default: _value = 3; break;
        }

        GlobalTableData property = Table<GlobalTableData>.GetProperty("ItemEnchantLine" + _value);

        if (property != null && !string.IsNullOrEmpty(property.StringNote))
        {
            iconString = property.StringNote;
        }

        return iconString;
    }
    /// <summary>
    /// Only sends the claim request by achievement id. The slot's look is not changed here.
    /// </summary>
    public void OnClickGetReward()
    {
        if(AchieveStorage.Instance != null && _info != null)
        {
            AchieveStorage.Instance.Send_C2S_Achieve_Reward(_info.id);
        }
    }

    /// <summary>
    /// The achievement window is hidden before the switch, so even jump types with no navigation,
    /// such as kUnknown and kMax, close it.
    /// </summary>
    public void OnClickGoTo()
    {
        if(_info != null && AchievementUI.Instance != null)
        {
            Debug.Log("SlotJumpType = " + (SlotJumpType)_info.Data.JumpType);

            AchievementUI.Instance.Hide();

            int maxQuestIndex = 0;

            switch((SlotJumpType)_info.Data.JumpType)
            {
                case SlotJumpType.kUnknown:
                case SlotJumpType.kMax:
                    break;
                case SlotJumpType.kQuestSpecified:  //경험의길
                    // The target quest is clamped to one past the last cleared common quest. For
                    // example, with adv_clear_index 14 and ConditionDetail 20, quest 15 opens.
                    if(_info.Data.ConditionDetail > (UserInfo.Instance.UserInfoData.adv_clear_index + 1))
                    {
                        ShowQuestReadyUI(UserInfo.Instance.UserInfoData.adv_clear_index + 1, false);
                    }
                    else
                    {
                        ShowQuestReadyUI(_info.Data.ConditionDetail, false);
                    }
                    break;
                case SlotJumpType.kQuestSpecifiedElite:     //특정 엘리트 퀘스트로 점프
                    // The elite target is clamped to the quest after eliteClearIndex, as given by
                    // QuestListTable. The quest opens only if CheckGotoElite accepts it.
                    maxQuestIndex = QuestListTable.GetNextQuestID(UserInfo.Instance.UserInfoData.eliteClearIndex);
                    if(_info.Data.ConditionDetail > maxQuestIndex )
                    {
                        if(QuestLobbyUI.Instance.CheckGotoElite(maxQuestIndex))
                            ShowQuestReadyUI(maxQuestIndex, true);
                    }
                    else
                    {
                        if(QuestLobbyUI.Instance.CheckGotoElite(_info.Data.ConditionDetail ))
                            ShowQuestReadyUI(_info.Data.ConditionDetail , true);
                    }
                    break;
                case SlotJumpType.kQuestLatest:     //가장 최신 퀘스트로 이동
                    ShowQuestReadyUI(UserInfo.Instance.UserInfoData.adv_clear_index + 1, false);
                    break;
                case SlotJumpType.kQuestLatestElite:    //가장 최신 엘리트 퀘스트로 이동
                    // Jumps straight to the next elite quest after the cleared one, subject to the
                    // same CheckGotoElite gate.
                    maxQuestIndex = QuestListTable.GetNextQuestID(UserInfo.Instance.UserInfoData.eliteClearIndex);
                    if(QuestLobbyUI.Instance.CheckGotoElite(maxQuestIndex))
                        ShowQuestReadyUI(maxQuestIndex, true);
                    break;

                case SlotJumpType.kChallege:        //도전
                    TownLobbyUI.Instance.OnClickFasterChallengeBut();
                    break;

                case SlotJumpType.kPvpTeam:     //결투 - 왕전쟁
                    // The town lobby is hidden before the duel mode screen is shown and its knight
                    // duel entry is triggered.
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.Show();
                    PvpModeUI.Instance.OnClickKnightDuel();
                    break;

                case SlotJumpType.kPvpArena:    //결투 - 소규모 전투
                    TownLobbyUI.Instance.OnClickFreeBattleBut();
                    break;

                case SlotJumpType.kTownPveLatest:   //성 타운원전
                    // Opens the town battle lobby first, then picks its PVE or PVP mode on the
                    // next line.
                    TownLobbyUI.Instance.OnTownBattleLobbyClick();
                    TownBattleModeUI.Instance.OnTownBattlePVEClick();
                    break;

                case SlotJumpType.kTownBattle:      //성 타운연전
                    TownLobbyUI.Instance.OnTownBattleLobbyClick();
                    TownBattleModeUI.Instance.OnTownBattlePVPClick();
                    break;

                case SlotJumpType.kHeroManagement:  //영웅관리
                    TownLobbyUI.Instance.OnClickHeroManagement();
                    break;

                case SlotJumpType.kCastleInfo:  //성 타운
                    // Each town jump opens the first town object of the mapped type. The gate
                    // jumps map one step along: kTownGateMain opens kGate1, kTownGate1 opens
                    // kGate2, and so on up to kGate4.
                    ShowTownUI(TownObjectTypeEnum.kCastle);
                    break;
                case SlotJumpType.kTownGateMain:
                    ShowTownUI(TownObjectTypeEnum.kGate1);
                    break;
                case SlotJumpType.kTownGate1:
                    ShowTownUI(TownObjectTypeEnum.kGate2);
                    break;
                case SlotJumpType.kTownGate2:
                    ShowTownUI(TownObjectTypeEnum.kGate3);
                    break;
                case SlotJumpType.kTownGate3:
                    ShowTownUI(TownObjectTypeEnum.kGate4);
                    break;
                case SlotJumpType.kSmith:   //성 대장간
                    ShowTownUI(TownObjectTypeEnum.kForge);
                    break;
                case SlotJumpType.kLeather:
                    ShowTownUI(TownObjectTypeEnum.kSkin);
                    break;
                case SlotJumpType.kMine:
                    ShowTownUI(TownObjectTypeEnum.kMine);
                    break;
                case SlotJumpType.kElixir:
                    ShowTownUI(TownObjectTypeEnum.kMagic);
                    break;
                case SlotJumpType.kAttribute:   // 특성
                    ShowTownUI(TownObjectTypeEnum.kTree);
                    break;

                case SlotJumpType.kFriend:  //친구
                    TownLobbyUI.Instance.OnFriendButtonClick();
                    break;
                case SlotJumpType.kGuild:   //길드
                    TownLobbyUI.Instance.OnGuildButtonClick();
                    break;
                case SlotJumpType.kMaze:    // Maze
                    break;
                case SlotJumpType.kItemIven:    // 아이템 인벤토리
                    TownLobbyUI.Instance.OnItemInvenButtonClick();
                    break;
                case SlotJumpType.kMolong:  //홍보관
                    TownLobbyUI.Instance.OnHelpLongButtonClick();
                    break;
                
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Refuses any quest more than one past the relevant cleared index and shows a not-open
    /// message. For example, with eliteClearIndex 7, elite quest 9 is refused because 8 &lt; 9.
    /// </summary>
    void ShowQuestReadyUI(int qid, bool isElite)
    {
        // 레벨 검사
        if(isElite == true)
        {
            if(UserInfo.Instance.UserInfoData.eliteClearIndex + 1 < qid)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
                return;
            }
        }
        else
        {
            if(UserInfo.Instance.UserInfoData.adv_clear_index + 1 < qid)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
                return;
            }
        }

        // A qid with no QuestTableData row only logs an error, after the level check has already
        // passed.
        if(Table<QuestTableData>.GetProperty(qid) != null)
        {
            // Elite
            if(isElite == true)
            {
                // Sets the manager's quest type and the lobby's last index before switching type
                // and moving to the level, so the lobby lands on qid.
                QuestManager.Instance.questType = QuestType.Elite;
                QuestLobbyUI.Instance.SetLastEliteIndex(qid);
                QuestLobbyUI.Instance.ChangeQuestType(QuestType.Common);
                // Go
                QuestLobbyUI.Instance.GotoEliteLevel(null);
            }
            // Common
            else
            {
                // Common path: the same sequence as the elite path, using the common index and
                // GotoCommonLevel.
                QuestManager.Instance.questType = QuestType.Common;
                QuestLobbyUI.Instance.SetLastCommonIndex(qid);
                QuestLobbyUI.Instance.ChangeQuestType(QuestType.Elite);
                
                // Go
                QuestLobbyUI.Instance.GotoCommonLevel(null);
            }

            // Adventure Button click
            TownLobbyUI.Instance.OnAdventureLobbyClick();

            // (qid - 1) % 10 gives a position from 0 to 9. For example, qid 23 gives 2.
            QuestStageButton.ShowQuestReady((qid - 1 ) % 10);
        }
        else
        {
            NativeDebug.LogError("Wrong Quest ID");
        }
    }

    /// <summary>
    /// Scans the town's objects in order and opens the UI for the first one whose table type
    /// matches. If none matches, nothing opens.
    /// </summary>
    void ShowTownUI(TownObjectTypeEnum _objType)
    {
        TownObjectInfo[] allInfos = TownInfo.Instance.TownInfoData.town_objects;

        for(int i = 0, count = allInfos.Length; i < count; ++i)
        {
            if(allInfos[i].tableData.TownObjectType == _objType)
            {
                TownObject.Instance.ShowTownUI(allInfos[i].uid);
                break;
            }
        }
    }

    /// <summary>
    /// A lighter refresh than Setup: it never touches the buttons, the reward icons or the clear
    /// stage. _stages[1] is the kReward stage. It is turned off first and lit again only once count
    /// reaches ConditionCount, so the call gives the same result however often it runs.
    /// </summary>
    public void UpdateProgress(AchieveInfo info)
    {
        // 리스트에서 진행중인 합적에 대해서 진행 상황을 갱신해준다.

        // Reward Empty Light off
        if(_stages[1].gameObject.activeSelf)
        {
            _stages[1].gameObject.SetActive(false);
        }

        // 보상 획득 전.
        if(info.count < info.Data.ConditionCount)
        {
            // 보상 수령 가능 여부 표시
            if(_imgAchiveBar != null)
            {
                // Same float fill as in Setup. For example, 99 of 100 gives 0.99. The bar keeps
                // its last fill once the condition is reached.
                float fillValue = info.count / ((float)info.Data.ConditionCount);

                _imgAchiveBar.fillAmount = fillValue;
            }

            if(_lblBarCount != null)
            {
                // 099 / 100
                _lblBarCount.text = string.Format("{0} / {1}", info.count.ToString("N0"), info.Data.ConditionCount.ToString("N0"));
            }
        }
        // 보상 획득 후.
        else
        {
            // Reward Empty Light
            _stages[1].gameObject.SetActive(true);

            // The count label is refreshed in both branches, so it can read, for example, "120 /
            // 100" after overshooting.
            if(_lblBarCount != null)
            {
                // 099 / 100
                _lblBarCount.text = string.Format("{0} / {1}", info.count.ToString("N0"), info.Data.ConditionCount.ToString("N0"));
            }
        }
    }
}
