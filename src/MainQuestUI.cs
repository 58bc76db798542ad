/*
 * Shows one achievement of the Continue mission type in three labels and routes a click on it
 * either to a reward request or to the screen where it can be worked on. UpdateContinueAchieve
 * filters AchieveStorage's list, sorts it with AchieveSort and hands the first entry to Setup.
 * Setup stores that entry in _info and points the text label's UIButtonMessage at OnClickComplete
 * or OnClickGoTo. OnClickGoTo reads _info.Data.JumpType and opens a quest, town, PvP or menu
 * screen. The two click handlers rely on Setup having run first.
 */
using UnityEngine;

public class MainQuestUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Any later instance destroys its own GameObject, so this
    /// keeps pointing at the first one.
    /// </summary>
    public static MainQuestUI Instance;

    public UILabel lbl_title;
    public UILabel lbl_text;
    public UILabel lbl_complete;

    /// <summary>
    /// Scratch list rebuilt on every UpdateContinueAchieve call. It is cleared first so entries
    /// from an earlier call are not kept.
    /// </summary>
    private System.Collections.Generic.List<AchieveInfo> continueInfoList = new System.Collections.Generic.List<AchieveInfo>();
    /// <summary>
    /// The achievement currently shown, read by both click handlers. It stays null until Setup
    /// runs, and the handlers do nothing while it is null.
    /// </summary>
    public AchieveInfo _info;

    /// <summary>
    /// Starts true and is set to false only after a reward request is sent. Nothing in this class
    /// reads it.
    /// </summary>
    public bool Bislimited = true;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void Awake()
    {
        // Uses the Unity object bool conversion, which is false for a missing or destroyed
        // instance.
        if (Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    public void UpdateContinueAchieve()
    {
        continueInfoList.Clear();

        for (var i = 0; i < AchieveStorage.Instance.InfoList.Count; i++)
        {
            if (AchieveStorage.Instance.InfoList[i].Data.MissionType == (byte)EAchieveType.Continue)
            {
                continueInfoList.Add(AchieveStorage.Instance.InfoList[i]);
            }
        }

        continueInfoList.Sort((x, y) => AchieveSort(x, y));

        // With no Continue achievements the labels and _info keep whatever the previous Setup
        // left.
        if (continueInfoList.Count == 0)
            return;

        // The first entry after sorting is the one AchieveSort ranks highest.
        Instance.Setup(continueInfoList[0]);
    }

    public void Setup(AchieveInfo info)
    {
        _info = info;

        if (lbl_title != null)
            lbl_title.text = info.Data.Title;
        if (lbl_text != null)
        {
            // Data.Text is a format string whose {0} receives ConditionCount in N0 form. For
            // example, 12000 becomes "12,000" under a culture that uses commas. The second line
            // wraps the result in NGUI underline markup.
            lbl_text.text = string.Format(info.Data.Text, info.Data.ConditionCount.ToString("N0"));
            lbl_text.text = string.Format("[u]{0}[/u]", lbl_text.text);
        }

        // This branch expects lbl_text to carry a UIButtonMessage and lbl_complete to be assigned.
        // The null checks above do not cover them.
        if (info.reward == true)
        {
            // UIButtonMessage calls the method named in functionName on click, so this line
            // decides which handler below the label triggers.
            lbl_text.GetComponent<UIButtonMessage>().functionName = "OnClickComplete";
            lbl_complete.text = InGameMessageTable.GetPropertyFromLanguage("TaskOver");
            lbl_complete.color = new Color32(78, 216, 78, 255);
        }
        else
        {
            lbl_text.GetComponent<UIButtonMessage>().functionName = "OnClickGoTo";
            lbl_complete.text = InGameMessageTable.GetPropertyFromLanguage("TaskNotOver");
            lbl_complete.color = new Color32(216, 78, 78, 255);
        }
    }

    public void OnClickComplete()
    {
        if (AchieveStorage.Instance != null && _info != null)
        {
            // Only sends the request. _info and the labels are left unchanged here.
            AchieveStorage.Instance.Send_C2S_Achieve_Reward(_info.id);
            Bislimited = false;
        }
    }

    public void OnClickGoTo()
    {
        if (_info != null)
        {
            Debug.Log("AchievementUISlot.SlotJumpType = " + (AchievementUISlot.SlotJumpType)_info.Data.JumpType);

            int nextNormalQID = 0;

            switch ((AchievementUISlot.SlotJumpType)_info.Data.JumpType)
            {
                case AchievementUISlot.SlotJumpType.kQuestSpecified:

                    // Caps the target at the next normal quest the player can enter. With
                    // adv_clear_index 14, a ConditionDetail of 20 opens quest 15, and a
                    // ConditionDetail of 10 opens quest 10.
                    if (_info.Data.ConditionDetail > UserInfo.Instance.UserInfoData.adv_clear_index + 1)            // go to next quest id
                    {
                        ShowQuestReadyUI(UserInfo.Instance.UserInfoData.adv_clear_index + 1, false);
                    }
                    else
                    {
                        ShowQuestReadyUI(_info.Data.ConditionDetail, false);
                    }

                    break;

                case AchievementUISlot.SlotJumpType.kQuestSpecifiedElite:

                    // Same capping for elite quests, using the id that QuestListTable returns
                    // after eliteClearIndex. When CheckGotoElite refuses, the click does nothing.
                    nextNormalQID = QuestListTable.GetNextQuestID(UserInfo.Instance.UserInfoData.eliteClearIndex);
                    if (_info.Data.ConditionDetail > nextNormalQID)
                    {
                        if (QuestLobbyUI.Instance.CheckGotoElite(nextNormalQID))
                        {
                            ShowQuestReadyUI(nextNormalQID, true);
                        }
                    }
                    else
                    {
                        if (QuestLobbyUI.Instance.CheckGotoElite(_info.Data.ConditionDetail))
                        {
                            ShowQuestReadyUI(_info.Data.ConditionDetail, true);
                        }
                    }

                    break;

                case AchievementUISlot.SlotJumpType.kQuestLatest:

                    // Always opens the quest right after the last cleared normal one.
                    ShowQuestReadyUI(UserInfo.Instance.UserInfoData.adv_clear_index + 1, false);              

                    break;

                case AchievementUISlot.SlotJumpType.kQuestLatestElite:

                    nextNormalQID = QuestListTable.GetNextQuestID(UserInfo.Instance.UserInfoData.eliteClearIndex);
                    if (QuestLobbyUI.Instance.CheckGotoElite(nextNormalQID))
                    {
                        ShowQuestReadyUI(nextNormalQID, true);
                    }

                    break;

                case AchievementUISlot.SlotJumpType.kChallege:

                    TownLobbyUI.Instance.OnClickFasterChallengeBut();

                    break;

                case AchievementUISlot.SlotJumpType.kPvpTeam:

                    // The town lobby is hidden and the PvP mode screen shown before the knight
                    // duel option is chosen inside it.
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.Show();
                    PvpModeUI.Instance.OnClickKnightDuel();

                    break;

                case AchievementUISlot.SlotJumpType.kPvpArena:

                    TownLobbyUI.Instance.OnClickFreeBattleBut();

                    break;

                case AchievementUISlot.SlotJumpType.kTownPveLatest:

                    // The town battle lobby is opened first, then the PVE or PVP mode is picked
                    // inside it.
                    TownLobbyUI.Instance.OnTownBattleLobbyClick();
                    TownBattleModeUI.Instance.OnTownBattlePVEClick();

                    break;

                case AchievementUISlot.SlotJumpType.kTownBattle:

                    TownLobbyUI.Instance.OnTownBattleLobbyClick();
                    TownBattleModeUI.Instance.OnTownBattlePVPClick();

                    break;

                case AchievementUISlot.SlotJumpType.kHeroManagement:

                    TownLobbyUI.Instance.OnClickHeroManagement();

                    break;
                case AchievementUISlot.SlotJumpType.kCastleInfo:

                    // These cases map each jump type to one town object type and open the first
                    // building of that type.
                    ShowTownUI(TownObjectTypeEnum.kCastle);

                    break;

                case AchievementUISlot.SlotJumpType.kTownGateMain:

                    // The gate cases are offset by one: kTownGateMain opens kGate1, kTownGate1
                    // opens kGate2, and so on up to kTownGate3 opening kGate4.
                    ShowTownUI(TownObjectTypeEnum.kGate1);

                    break;
                case AchievementUISlot.SlotJumpType.kTownGate1:

                    ShowTownUI(TownObjectTypeEnum.kGate2);

                    break;
                case AchievementUISlot.SlotJumpType.kTownGate2:

                    ShowTownUI(TownObjectTypeEnum.kGate3);

                    break;
                case AchievementUISlot.SlotJumpType.kTownGate3:

                    ShowTownUI(TownObjectTypeEnum.kGate4);

                    break;

                case AchievementUISlot.SlotJumpType.kSmith:

                    ShowTownUI(TownObjectTypeEnum.kForge);

                    break;

                case AchievementUISlot.SlotJumpType.kLeather:

                    ShowTownUI(TownObjectTypeEnum.kSkin);

                    break;
                case AchievementUISlot.SlotJumpType.kMine:

                    ShowTownUI(TownObjectTypeEnum.kMine);

                    break;
                case AchievementUISlot.SlotJumpType.kElixir:

                    ShowTownUI(TownObjectTypeEnum.kMagic);

                    break;
                case AchievementUISlot.SlotJumpType.kAttribute:

                    ShowTownUI(TownObjectTypeEnum.kTree);

                    break;

                case AchievementUISlot.SlotJumpType.kFriend:      // 친구
                    TownLobbyUI.Instance.OnFriendButtonClick();
                    break;

                case AchievementUISlot.SlotJumpType.kGuild:      // 길드
                    TownLobbyUI.Instance.OnGuildButtonClick();
                    break;

                // kMaze has no action, so a click does nothing.
                case AchievementUISlot.SlotJumpType.kMaze:      // 미로

                    break;

                case AchievementUISlot.SlotJumpType.kItemIven:      // 아이템
                    TownLobbyUI.Instance.OnItemInvenButtonClick();
                    break;

                case AchievementUISlot.SlotJumpType.kMolong:
                    TownLobbyUI.Instance.OnHelpLongButtonClick();
                    break;

                case AchievementUISlot.SlotJumpType.kHeroEquip:
                    // The hero UI is shown first, then the equip list is told which list to use
                    // next.
                    HeroUIManager.Instance.Show(HeroUIConst.ContentType.kTownEquip);
                    HeroUIEquipList.Instance._equipListNextState = HeroUIEquipList.ConsumeList;

                    break;
            }
        }
    }

    /// <summary>
    /// Scans the town's objects in array order and opens the first one whose table type matches.
    /// When none match, nothing happens.
    /// </summary>
    void ShowTownUI(TownObjectTypeEnum _objType)
    {
        TownObjectInfo[] objInfoList = TownInfo.Instance.TownInfoData.town_objects;
        for (var i = 0; i < objInfoList.Length; i++)
        {
            if (objInfoList[i].tableData.TownObjectType == _objType)
            {
                TownObject.Instance.ShowTownUI(objInfoList[i].uid);
                break;
            }
        }
    }

    /// <summary>
    /// Refuses any quest more than one step past the cleared index. With eliteClearIndex 4, qid 6
    /// shows the not-open message (5 &lt; 6), while qid 5 goes through.
    /// </summary>
    void ShowQuestReadyUI(int qid, bool isElite)
    {
        // go to quest ready
        if (isElite)
        {
            if (UserInfo.Instance.UserInfoData.eliteClearIndex + 1 < qid)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
                return;
            }
        }
        else
        {
            if (UserInfo.Instance.UserInfoData.adv_clear_index + 1 < qid)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
                return;
            }
        }
        
        // When the quest row exists, this sets the manager's quest type and the lobby's last
        // index, calls ChangeQuestType and the Goto*Level method, opens the adventure lobby, and
        // then opens the ready popup for stage (qid - 1) % 10. For example, qid 23 gives 2.
        if (Table<QuestTableData>.GetProperty(qid) != null)
        {
            if (isElite)
            {
                // set flag
                QuestManager.Instance.questType = QuestType.Elite;

                // set index
                QuestLobbyUI.Instance.SetLastEliteIndex(qid);

                QuestLobbyUI.Instance.ChangeQuestType(QuestType.Common);

                QuestLobbyUI.Instance.GotoEliteLevel(null);
            }
            else
            { 
                QuestManager.Instance.questType = QuestType.Common;

                // set index
                QuestLobbyUI.Instance.SetLastCommonIndex(qid);

                QuestLobbyUI.Instance.ChangeQuestType(QuestType.Elite);
                
                QuestLobbyUI.Instance.GotoCommonLevel(null);
            }
            
            // show adv lobby
            TownLobbyUI.Instance.OnAdventureLobbyClick();

            // show quest ready ui
            QuestStageButton.ShowQuestReady(((qid - 1) % 10));
        }
        else
        {
            // A qid with no quest table row only logs, with no message box.
            NativeDebug.LogError("Wrong Quest ID");
        }
    }

    /// <summary>
    /// The resulting order is: finished achievements whose reward flag is set, then unfinished
    /// ones, then finished ones without the flag. Inside each group, lower TaskRank comes first. If
    /// either side or its Data is null, this returns 1.
    /// </summary>
    private int AchieveSort(AchieveInfo src, AchieveInfo dest)
    {
        if (null != src && null != src.Data && null != dest && null != dest.Data)
        {

            // Reached means count has caught up with ConditionCount. For example, a count of 5
            // against 5 counts as reached.
            var isSrcCountReached = (src.count >= src.Data.ConditionCount);
            var isDestCountReached = (dest.count >= dest.Data.ConditionCount);

            if (isSrcCountReached && !isDestCountReached)
            {
                // 사용자가 보상 가능 상태가 아닌 업적들보다 위로 정렬합니다.
                return src.reward ? -1 : 1;
            }
            else if (isSrcCountReached && isDestCountReached)
            {
                if (src.reward && !dest.reward)
                {
                    return -1;
                }
                else if (!src.reward && dest.reward)
                {
                    return 1;
                }
                else if (src.Data.TaskRank < dest.Data.TaskRank)
                {
                    // When src has the higher TaskRank, control falls through to the final return
                    // 1.
                    return -1;
                }
                else if (src.Data.TaskRank == dest.Data.TaskRank)
                {
                    return 0;
                }
            }
            else if (!isSrcCountReached && !isDestCountReached)
            {
                if (src.Data.TaskRank < dest.Data.TaskRank)
                {
                    return -1;
                }
                else if (src.Data.TaskRank == dest.Data.TaskRank)
                {
                    return 0;
                }
            }
            else if (!isSrcCountReached && isDestCountReached)
            {
                // Mirror of the src-reached case above, so a finished achievement with its reward
                // flag set still ranks above an unfinished one.
                return dest.reward ? 1 : -1;
            }
        }

        return 1;
    }
}
