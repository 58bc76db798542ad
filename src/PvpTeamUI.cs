/*
 * Coordinates the team-PvP screens through a single registered instance. ChangeState stores a
 * PvpTeamUIState, then shows or hides this object and the sibling panels (info, rank, result,
 * battle, reward lists, resource battle) for that state. Button handlers forward to
 * PvpTeamManager, HeroUIManager and PvpTeamRankUI to start a match, claim the previous season
 * reward, open the reward list and move the rank list to the player's own rank. The object
 * deactivates itself in Awake and stays hidden until Show or ChangeState activates it.
 */
using UnityEngine;
public class PvpTeamUI : MonoBehaviour {

    public static PvpTeamUI Instance;

    /// <summary>
    /// The knight and guild-war states and kHeroDuel have no case in ChangeState, so setting them
    /// only records the value.
    /// </summary>
    public enum PvpTeamUIState
    {
        kPvpTeamLobby,
        kPvpResLobby,
        kPvpTeamPlay,
        kPvpTeamResourcesPlay,
        kPvpTeamResourcesReady,
        kPvpTeamResourcesResult,
        kPvpTeamEnd,
        kPvpTeamResult,
        kKnightPlay,
        kKnightResult,
        kKnightEnd,
        kGuildWarPlay,
        kGuildWarEnd,
        kGuildWarResult,
        kHeroDuel
    }

    public PvpTeamUIState _state = PvpTeamUIState.kPvpTeamLobby;

    void Awake()
    {
        // Only the first instance registers and deactivates itself; a later copy leaves Instance
        // unchanged and stays active.
        if (Instance == null)
        {
            Instance = this;
            gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on every activation, so this screen's tutorial step starts each time it is shown while
    /// a tutorial is in progress.
    /// </summary>
    void OnEnable()
    {
        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kPvpTeamUI, gameObject);
        }
    }

    public PvpTeamUIState State
    {
        get { return _state; }
    }

    public void OnPvpTeamStartClick()
    {
        if (HeroUIManager.Instance != null)
        {
            HeroUIManager.Instance.Show(HeroUIConst.ContentType.kPvpTeam);
        }
    }

    /// <summary>
    /// pre_season_reward is a server status: 0 sends the claim request, 1 and 2 show the
    /// already-claimed and no-data messages, and any other value is shown raw as an error code.
    /// </summary>
    public void OnPvpTeamGetRewardClick()
    {        
        if (PvpTeamManager.Instance._pvpTeamInfo != null)
        {
            switch (PvpTeamManager.Instance._pvpTeamInfo.pre_season_reward)
            {
                case 0:
                    PvpTeamManager.Instance.SendPvpTeamPreSeasonInfo();
                    break;
                case 1:                
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));                    
                    break;
                case 2:                
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpTeamPreSeasonNoData"));                    
                    break;
                default:
                    MessageBoxUI.Instance.PushMessageBox("ErrCode : " + PvpTeamManager.Instance._pvpTeamInfo.pre_season_reward);
                    break;
            }
        }
        else
        {
            Debug.Log("_pvpteamInfo data null");
        }
    }

    /// <summary>
    /// The list request is sent before the panel is shown, and it is sent even when
    /// PvpTeamRewardList.Instance is null.
    /// </summary>
    public void OnPvpTeamRewardClick()
    {
        PvpTeamManager.Instance.Send_C2S_Pvp_Team_reward_List(PvpTeamRewardList.RewardState.ALL);
        if (PvpTeamRewardList.Instance != null)
        {
            PvpTeamRewardList.Instance.Show();
        }
        else
        {
            Debug.Log("PvpTeamRewardList NoData!!");
        }
    }

    public void OnPvpTeamShowMyRankClick()
    {
        // Stays 1 when the rank panel is in neither ALL nor MINE, so the list then starts from the
        // top.
        int my_rank = 1;

        //상위 랭크
        if (PvpTeamRankUI.Instance._state == PvpTeamRankUI.RANKSTATE.ALL)
        {            
            my_rank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;
        }
        //하위 랭크
        else if (PvpTeamRankUI.Instance._state == PvpTeamRankUI.RANKSTATE.MINE)
        {            
            my_rank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;
        }

        // Starts the list two places above the player so neighbours above are shown; ranks 1 and 2
        // start at their own rank, which keeps the start at 1 or more. For example, rank 10 sends
        // 8 and rank 2 sends 2.
        if (my_rank < 3)
        {
            PvpTeamRankUI.Instance.PvpTeamRankList_Send(my_rank, PvpTeamRankUI.Instance.kMaxRankSlot);
        }
        else
        {
            PvpTeamRankUI.Instance.PvpTeamRankList_Send(my_rank - 2, PvpTeamRankUI.Instance.kMaxRankSlot);
        }        
    }

    /// <summary>
    /// The state is stored first, so State returns the new value even for states with no case
    /// below.
    /// </summary>
    public void ChangeState(PvpTeamUIState state)
    {
        _state = state;


        
        switch (_state)
        {
            case PvpTeamUIState.kPvpTeamLobby:
                Show();
                PvpTeamInfoUI.Instance.Show();
                PvpTeamRankUI.Instance.Show();
                PvpTeamResultUI.Instance.Hide();
                PvpTeamBattleUI.Instance.Hide();
                break;
            // Hands off to PvpModeUI's resource tab and does not activate this object.
            case PvpTeamUIState.kPvpResLobby:
                PvpModeUI.Instance.Show();
                PvpModeUI.Instance.OnPvpTeamResourcesClick();
                break;
            // Shows this object and the resource battle UI and hides each team panel that has an
            // instance; the null checks let this run when a panel is absent.
            case PvpTeamUIState.kPvpTeamResourcesReady:
                Show();

                BattleResourcesMannger.Instance.Show();

                if (PvpTeamInfoUI.Instance != null)
                {
                    PvpTeamInfoUI.Instance.Hide();
                }
                if (PvpTeamRankUI.Instance != null)
                {
                    PvpTeamRankUI.Instance.Hide();
                }
                if (PvpTeamResultUI.Instance != null)
                {
                    PvpTeamResultUI.Instance.Hide();
                }
                if (PvpTeamBattleUI.Instance != null)
                {
                    PvpTeamBattleUI.Instance.Hide();
                }
                if (PvpTeamRewardList.Instance != null)
                {
                    PvpTeamRewardList.Instance.Hide();
                }
                if (PvpTeamMyReward.Instance != null)
                {
                    PvpTeamMyReward.Instance.Hide();
                }
                break;
            // Play states hide the lobby panels but neither show nor hide this object.
            case PvpTeamUIState.kPvpTeamPlay:                                
                if (PvpTeamRankUI.Instance != null)
                {
                    PvpTeamRankUI.Instance.Hide();
                }
                if (PvpTeamInfoUI.Instance != null)
                {
                    PvpTeamInfoUI.Instance.Hide();
                }
                if (PvpTeamResultUI.Instance != null)
                {
                    PvpTeamResultUI.Instance.Hide();
                }
                break;
            case PvpTeamUIState.kPvpTeamResourcesPlay:
                if (PvpTeamRankUI.Instance != null)
                {
                    PvpTeamRankUI.Instance.Hide();
                }
                if (PvpTeamInfoUI.Instance != null)
                {
                    PvpTeamInfoUI.Instance.Hide();
                }
                if (PvpTeamResultUI.Instance != null)
                {
                    PvpTeamResultUI.Instance.Hide();
                }
                break;
            case PvpTeamUIState.kPvpTeamEnd:
                Show();
                break;
            // A friendly match (IsFriendPK) shows the attack result instead of the ranked result;
            // the resource case below does the same, using ShowRes as its ranked view.
            case PvpTeamUIState.kPvpTeamResult:
                Show();                
                PvpTeamInfoUI.Instance.Hide();

                if (PvpTeamManager.Instance.IsFriendPK)
                {
                    PvpTeamResultUI.Instance.ShowAttackResult();                    
                }
                else
                {                 
                    PvpTeamResultUI.Instance.Show();
                }
                break;
            case PvpTeamUIState.kPvpTeamResourcesResult:
                Show();
                PvpTeamInfoUI.Instance.Hide();
                
                if (PvpTeamManager.Instance.IsFriendPK)
                {
                    PvpTeamResultUI.Instance.ShowAttackResult();
                }
                else
                {                    
                    PvpTeamResultUI.Instance.ShowRes();
                }
                break;
        }
    }
}
