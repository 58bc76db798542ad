/*
 * Fills one row of the event list from an ActiveEventInfo and sends the player to the matching
 * mode when its button is pressed. SetInfo stores the event id, writes the title, subtitle, end
 * time and daily active window, then picks the row image. The private type property turns the
 * stored id into an EventSkipType, and both SetupSprite and OnClickGotoBtn branch on that value.
 * Several modes first compare the account level with a global table value and show the required
 * level in a message box when the account is too low.
 */
using UnityEngine;

public class EventSlotUI : MonoBehaviour
{
    public UILabel _label_Title;
    public UILabel _label_DetailText;
    public UILabel _label_StartTime;
    public UILabel _label_EndTime;
    public UILabel _label_ActiveTime;
    public UILabel _label_Goto;
    public UISprite sprite;

    /// <summary>
    /// Set by SetInfo. Until then it is zero, which maps to kNone.
    /// </summary>
    private int id;
    /// <summary>
    /// Several ids share one kind: 705, 712 and 713 all map to town battle, and 702 and 710 both
    /// map to adventure. Any unlisted id gives kNone, which leaves the sprite unchanged and makes
    /// the button do nothing.
    /// </summary>
    private EventSkipType type
    {
        get
        {
            switch (id)
            {
                case 703:
                    return EventSkipType.kWorldBoss;
                case 704:
                    return EventSkipType.kPvpArena;
                case 705:
                case 712:
                case 713:
                    return EventSkipType.kTownBattle;
                case 706:
                    return EventSkipType.kGhostTrain;
                case 707:
                    return EventSkipType.kChanllenge;
                case 708:
                    return EventSkipType.kMagicTrail;
                case 709:
                    return EventSkipType.kTownLobby;
                case 702:
                case 710:
                    return EventSkipType.kAdventure;
                case 711:
                    return EventSkipType.kInvasionBoss;
                case 777:
                    return EventSkipType.kDraw;
                default:
                    return EventSkipType.kNone;
            }
        }
    }

    void Start()
    {
        _label_Goto.text = InGameMessageTable.GetPropertyFromLanguage("ActivityEveryGo");
    }

    public void SetInfo( ActiveEventInfo info)
    {
        id = info.id;
        _label_Title.text = info.title;
        _label_DetailText.text = info.sub_title;

        // Only the end time is shown; the start time label is hidden.
        _label_StartTime.gameObject.SetActive(false);
        _label_EndTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Event_EndTime"), GameUtil.GetTimeString(info.end_time_seconds));

        // A boost-rate entry whose table id equals this event's id supplies a daily window. For
        // example, start_hour 12 and end_hour 14 are formatted into the ActivityEveryDayTips text.
        // Without such an entry the event is labelled as lasting all day.
        BoostRate boostRate = System.Array.Find(UserInfo.Instance._eventList.boost_rate, rsh => rsh.table_id == info.id);
        if( boostRate != null)
        {
            _label_ActiveTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ActivityEveryDayTips"), boostRate.start_hour, boostRate.end_hour);
        }
        else
        {
            _label_ActiveTime.text = InGameMessageTable.GetPropertyFromLanguage("ActivityAllDay");
        }

        SetupSprite();
    }

    /// <summary>
    /// Each kind reads its image name from the StringNote of one global table entry. kNone, or an
    /// empty note, keeps the sprite's current name, so a reused row can show the image of the
    /// previous event set on it.
    /// </summary>
    private void SetupSprite()
    {
        string spritename = string.Empty;
        switch (type)
        {
            case EventSkipType.kWorldBoss:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_WorldBoss").StringNote;
                break;
            case EventSkipType.kPvpArena:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Scuffle").StringNote;
                break;
            case EventSkipType.kTownBattle:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Starcraft").StringNote;
                break;
            case EventSkipType.kChanllenge:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Dekaron").StringNote;
                break;
            case EventSkipType.kMagicTrail:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Maze").StringNote;
                break;
	        case EventSkipType.kGhostTrain:
		        spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Ghost").StringNote;
		        break;
	        case EventSkipType.kTownLobby:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Resources").StringNote;
                break;
            case EventSkipType.kAdventure:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Adventure").StringNote;
                break;
            case EventSkipType.kInvasionBoss:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_InvasionBoss").StringNote;
	            break;
            case EventSkipType.kDraw:
                spritename = Table<GlobalTableData>.GetProperty("Show_Activity_Draw").StringNote;
                break;
	        default:
                break;
        }

        if (!string.IsNullOrEmpty(spritename))
        {
            this.sprite.spriteName = spritename;
        }
    }


    /// <summary>
    /// Level-gated kinds stay on the event list when the account is too low and only show a message
    /// quoting the required value. For example, with a required level of 30, a level 29 account
    /// gets the message and nothing is opened. Otherwise the event list, and usually the lobby, are
    /// hidden before the mode opens.
    /// </summary>
    public void OnClickGotoBtn()
    {
        switch (type)
        {
            case EventSkipType.kWorldBoss:
                // world boss
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("WorldBossLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("WorldBossLevel").Note));
                }
                else
                {
                    EventUI.Instance.Hide();
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.OnClickWorldBossUI();
                }
                break;
            case EventSkipType.kPvpArena:
                // pvp arena
                int level = UserInfo.Instance.UserInfoData.accountInfo.level;
                AccountLevelTableData accountData = AccountLevelTable.GetAccountLevelTableDataFromLevel(UserInfo.Instance.UserInfoData.accountInfo.level);
                if (accountData.PvpArena == 1)
                {
                    for (int i = UserInfo.Instance.UserInfoData.accountInfo.level + 1; i < Table<AccountLevelTableData>.TableList.Count; ++i)
                    {
                        if (AccountLevelTable.GetAccountLevelTableDataFromLevel(i).PvpArena == 0)
                        {
                            level = i;
                            break;
                        }
                    }
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note));
                }
                else
                {
                    EventUI.Instance.Hide();
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.OnPvpArenaClick();
                }
                break;
            case EventSkipType.kTownBattle:
                // arena
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note));
                }
                else
                {
                    EventUI.Instance.Hide();
                    // Town battle is opened through the lobby itself, so the lobby is not hidden
                    // here.
                    TownLobbyUI.Instance.OnTownBattleLobbyPvpClick();
                }
                break;
            case EventSkipType.kChanllenge:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("ChellangeOpenLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("ChellangeOpenLevel").Note));
                }
                else
                {
                    EventUI.Instance.Hide();
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.OnChallengeEnterClick();
                }
                break;
            case EventSkipType.kMagicTrail:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note));
                }
                else
                {
                    EventUI.Instance.Hide();
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.OnClickMagic();
                }
                break;
	        case EventSkipType.kGhostTrain:
		        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetNote("GhostTrainOpenLevel"))
		        {
			        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("GhostTrainOpenLevel").Note));
		        }
		        else
		        {
			        EventUI.Instance.Hide();
			        TownLobbyUI.Instance.Hide();
			        PvpModeUI.Instance.OnClickGhostTrain();
		        }
		        break;
	        case EventSkipType.kTownLobby:
                // Only the event list closes, leaving whatever is beneath it on screen.
                EventUI.Instance.Hide();
                break;
            case EventSkipType.kAdventure:
                EventUI.Instance.Hide();
                TownLobbyUI.Instance.OnAdventureLobbyClick();
                break;
            case EventSkipType.kInvasionBoss:
                // If TownInfo lists at least one invasion boss, the boss panel opens. Otherwise
                // the player is sent to the adventure lobby.
                if(TownInfo.Instance._InvasionBossInfo.bossinfo.Length >0)
                {
                    EventUI.Instance.Hide();
                    TownLobbyUI.Instance.Hide();
                    InvasionBossUI.Instance.Show();
                }
                else
                {
                    EventUI.Instance.Hide();
                    TownLobbyUI.Instance.OnAdventureLobbyClick();
                }
                break;
            case EventSkipType.kDraw:
                EventUI.Instance.Hide();
                TownLobbyUI.Instance.OnClickDrawButton();
                break;
            default:
                break;
        }
    }
}
