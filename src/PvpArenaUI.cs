/*
 * Lobby-level controller for the arena screen. ChangeState records the state and, for lobby and
 * play, toggles which arena panels are visible, while end and result only show this screen. The
 * button handlers check play points before opening hero selection, request the previous season
 * reward according to its status code, open the reward list, and request a rank page around the
 * player's rank.
 */
using UnityEngine;

public class PvpArenaUI : MonoBehaviour
{

	public static PvpArenaUI Instance;

	public enum PvpArenaUIState
	{
		kPvpArenaLobby = 0,
		kPvpArenaPlay = 1,
		kPvpArenaEnd = 2,
		kPvpArenaResult = 3,
	}

	private PvpArenaUIState _state;

	public bool _isUpdate;
	public S2C_PvpArenaRewardList _rewardList;

	void Awake()
	{
		// Only the first instance registers and hides itself; a later copy is left as it is.
		if (Instance == null)
		{
			Instance = this;
			this.Hide();
		}
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();

	}
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// The lobby state hides the mode screen and sets the top bar to the arena state before showing
	/// the info and rank panels.
	/// </summary>
	public void ChangeState(PvpArenaUIState state)
	{
		_state = state;

		switch (_state)
		{
			case (PvpArenaUIState.kPvpArenaLobby):
				{
					this.Show();
					PvpModeUI.Instance.Hide();
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPvpArena);

					PvpArenaInfoUI.Instance.Show();
					PvpArenaRankUI.Instance.Show();
					PvpArenaBattleUI.Instance.Hide();

					break;
				}
			case (PvpArenaUIState.kPvpArenaPlay):
				{
					this.Show();

					PvpArenaInfoUI.Instance.Hide();
					PvpArenaRankUI.Instance.Hide();
					PvpArenaBattleUI.Instance.Show();

					break;
				}
			case (PvpArenaUIState.kPvpArenaEnd):
				{
					this.Show();

					break;
				}
			case (PvpArenaUIState.kPvpArenaResult):
				{
					this.Show();

					break;
				}
		}
	}

	public void OnPvpArenaStartClick()
	{
		// With zero or fewer play points, a purchase prompt opens with BuyKey on UserInfo's object
		// as its callback, and hero selection is not opened.
		if (PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point <= 0)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"), UserInfo.Instance.gameObject, "BuyKey",
				InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
			return;
		}
		else
		{
			if (HeroUIManager.Instance != null)
			{
				// 입장 전에 펫, 유물 적용정보를 같이 불러 온다.
				HeroUIManager.Instance.Show(HeroUIConst.ContentType.kPvpArena);
			}
		}
	}

	public void OnPvpArenaGetRewardClick()
	{
		getMyReward();
	}

	private void getMyReward()
	{
		// The reward button state is disabled before the status is checked, even when the info is
		// null or the reward was already taken.
		PvpArenaInfoUI.Instance.DisableRewardState();
		if (PvpArenaManager.Instance._pvpArenaInfo != null)
		{
			Debug.Log("preseason reward : " + PvpArenaManager.Instance._pvpArenaInfo.pre_season_reward);
			switch (PvpArenaManager.Instance._pvpArenaInfo.pre_season_reward)
			{
				case (0): //리워드 받지 않음
					{
						PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Get_Reward();
						break;
					}
				case (1): //리워드 받음
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
						break;
					}
				case (2): //리워드 정보 없음
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpTeamPreSeasonNoData"));
						break;
					}
				default:
					{
						MessageBoxUI.Instance.PushMessageBox("ErrCode : " + PvpArenaManager.Instance._pvpArenaInfo.pre_season_reward);
						break;
					}
			}
		}
		else
		{
			Debug.Log("_pvpArenaInfo data null");
		}
	}

	/// <summary>
	/// 버튼 - PvpArenaRewardListUI 타이틀 오픈
	/// </summary>
	public void OnPvpArenaRewardClick()
	{
		// The request is sent before the list panel is shown.
		PvpArenaManager.Instance.Send_C2S_Pvp_Arena_reward_List(PvpArenaRewardList.RewardState.ALL);

		if (PvpArenaRewardList.Instance != null)
		{
			PvpArenaRewardList.Instance.Show();
		}
		else
		{
			Debug.Log("PvpTeamRewardList NoData!!");
		}
	}

	/// <summary>
	/// 버튼 - PvpArenaRankListUI 타이틀 오픈
	/// </summary>
	public void OnPvpArenaShowMyRankClick()
	{
		// The rank defaults to 1 when the rank panel is in neither the ALL nor the GROUP state.
		// The page starts two places above the player, so rank 10 requests from 8. Ranks below 3
		// are sent unchanged.
		int currentRank = 1;

		if (PvpArenaRankUI.Instance._state == PvpArenaRankUI.RANKSTATE.ALL)
		{
			currentRank = PvpArenaManager.Instance._pvpArenaInfo.cur_season_rank;
		}
		else if (PvpArenaRankUI.Instance._state == PvpArenaRankUI.RANKSTATE.GROUP)
		{
			currentRank = PvpArenaManager.Instance._pvpArenaInfo.cur_season_group;
		}

		if (currentRank < 3)
		{
			PvpArenaRankUI.Instance.PvpArenaRankList_Send(currentRank, PvpArenaRankUI.Instance.kMaxRankSlot);
		}
		else
		{
			PvpArenaRankUI.Instance.PvpArenaRankList_Send((currentRank - 2), PvpArenaRankUI.Instance.kMaxRankSlot);
		}
	}

	public PvpArenaUIState GetArenaState()
	{
		return _state;
	}
}
