using UnityEngine;

/// <summary>
/// Knight duel screen: the player's duel info and the rank list, with the record and the reward
/// list opened from the info panel. It stays active for the whole duel, battles included, since
/// the hero hit points and the reward list read knight mode from it.
/// </summary>
public class KnightDuelUI : MonoBehaviour
{
	public static KnightDuelUI Instance;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the info panel and the rank list at the player's grade; called when the duel info
	/// arrives.
	/// </summary>
	public void Show()
	{
		if (PvpModeUI.Instance != null)
		{
			PvpModeUI.Instance.Hide();
		}
		if (TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
		{
			TownLobbyUI.Instance.Hide();
		}
		if (KnightDuelRecordUI.Instance != null)
		{
			KnightDuelRecordUI.Instance.Hide();
		}
		if (PvpTeamRewardList.Instance != null && PvpTeamRewardList.Instance.gameObject.activeSelf)
		{
			PvpTeamRewardList.Instance.Hide();
		}

		gameObject.SetActive(true);
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kKnightDuelUI);

		KnightDuelsInfoUI.Instance.Show();
		KnightDuelsInfoUI.Instance.SetUp();
		KnightDuelRankUI.Instance.Show();
		KnightDuelRankUI.Instance.OnTab(PvpTeamManager.Instance.KnightDuel_Info.cur_rank);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnClickRecord()
	{
		KnightDuelsInfoUI.Instance.Hide();
		KnightDuelRankUI.Instance.Hide();
		TopInfoUI.Instance.Hide();
		KnightDuelRecordUI.Instance.ShowKnight();
		KnightDuelRecordUI.Instance.OnClickAttackGroup();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kKnightDuelRecord);
	}

	/// <summary>
	/// The knight rewards come from PvPRankRewardTable, so the list is built without a request.
	/// </summary>
	public void OnClickRewardList()
	{
		PvpTeamRewardList.Instance.ShowForKnight();
		PvpTeamRewardList.Instance.SwitchKnightState(PvpTeamRewardList.RewardState.ALL);
	}
}
