/*
 * Shows the player's knight duel status (grade, average HP, stay time and ticket cost) and handles
 * restoring HP and claiming rank rewards. Awake registers the response handlers and Start fills
 * the fixed captions. SetUp reads the shared PvpTeamManager.Instance.KnightDuel_Info to fill in
 * the values. Click handlers check the data locally, then open message boxes that call methods on
 * this gameObject by name when confirmed. The server's replies come back through the Recv methods,
 * which either reopen or refresh the duel UI or show an error tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class KnightDuelsInfoUI : MonoBehaviour {
	/// <summary>
	/// Only the first Awake sets this, so a later copy of the panel does not replace the existing
	/// one.
	/// </summary>
	public static KnightDuelsInfoUI Instance;

	public UILabel StaticLblTopic;
	public UILabel StaticLblGrade;
	public UILabel StaticLblHpRate;
	public UILabel StaticLblSeconds;
	public UILabel StaticLblKnightTicket;
	public UILabel StaticLblSupplyHp;
	public UILabel StaticLblGetReward;
	public UILabel StaticLblBttleRecord;
	public UILabel StaticLblRewardList;

	public UILabel LblGrade;
	public UILabel LblHpRate;
	public UILabel LblSeconds;
	public UILabel LblKnightTicket;

	public UILabel LblTooltip;
	public UILabel _txt_ToolTip;
	public GameObject obj_ToolTip;
	public UISprite SpriteGrade;

	private S2C_KnightDuel_Info _infoData;
	/// <summary>
	/// Holds the most recent HP restore reply and is overwritten on each response.
	/// </summary>
	private S2C_KnightDuel_HpUp _hpUpData;
	public GameObject newSign;

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
		// The handlers are registered in Awake, before Start, so replies are routed here as soon
		// as the object wakes.
		PacketManager.Instance.AddPacket(PacketType.knight_add, this.Recv_S2C_KnightDuel_HpUp);
		PacketManager.Instance.AddPacket(PacketType.knight_reward, this.Recv_S2C_KnightDuel_Reward);
	}

	void Start()
	{
		this.Init ();
	}



	void Init()
	{
		this.StaticLblBttleRecord.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamMyRank");
		this.StaticLblGetReward.text = InGameMessageTable.GetPropertyFromLanguage("Knight_GetReward");
		this.StaticLblGrade.text = InGameMessageTable.GetPropertyFromLanguage("Knight_Grade");
		this.StaticLblHpRate.text = InGameMessageTable.GetPropertyFromLanguage("Knight_HP");
		this.StaticLblKnightTicket.text = InGameMessageTable.GetPropertyFromLanguage("Knight_ Scroll");
		this.StaticLblRewardList.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamReward");
		this.StaticLblSeconds.text = InGameMessageTable.GetPropertyFromLanguage("Knight_ Duration");
		this.StaticLblSupplyHp.text = InGameMessageTable.GetPropertyFromLanguage("Knight_ RestoreHP");
		this.StaticLblTopic.text = InGameMessageTable.GetPropertyFromLanguage("PlayerInfo");
		this._txt_ToolTip.text = InGameMessageTable.GetPropertyFromLanguage("Invitation_Tips4");
		this.LblTooltip.text = InGameMessageTable.GetPropertyFromLanguage("Knight_Rule");
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		// The SEA layout writes fixed positions, so calling Show again gives the same result.
		if (ClientSocket.Instance.IsSEA)
		{
			this.ResetSEALabel();
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void SetUp()
	{
		// Each hps entry is taken as a damage percentage, and the displayed rate is 100 minus the
		// average. For example, hps {20, 40} gives 60 / 2 = 30, so 70 is shown. The integer
		// division drops any fraction.
		int sum_hp = 0;
		foreach (int hp in PvpTeamManager.Instance.KnightDuel_Info.hps)
		{
			sum_hp += hp;
		}
		int sum_rate = 100 - sum_hp / PvpTeamManager.Instance.KnightDuel_Info.hps.Length;
		this.LblHpRate.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_HpMessage"), sum_rate);
		this.LblSeconds.text = GameUtil.GetTimeString(PvpTeamManager.Instance.KnightDuel_Info.stay_seconds);
		// The ticket cost is shown negated, so a note value of 3 displays as "-3".
		int _temp = GlobalTable.GetNote("KnightNeedKeyNum");
		_temp = -_temp;
		string KnightNeedKey = _temp.ToString ();
		this.LblKnightTicket.text = KnightNeedKey;
		// A rank of 0 or less means no grade. Otherwise the grade row id is rank + 1000, so rank 2
		// reads row 1002.
		if (PvpTeamManager.Instance.KnightDuel_Info.cur_rank > 0)
		{
			this.LblGrade.text = Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance.KnightDuel_Info.cur_rank + 1000).Name4;
			this.SpriteGrade.spriteName = Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance.KnightDuel_Info.cur_rank + 1000).KnightIcon;
		}
		else
		{
			this.LblGrade.text = InGameMessageTable.GetPropertyFromLanguage("NoGrade");
			this.SpriteGrade.spriteName = string.Empty;
		}
	}

	#region [UIEvent]

	public void OnClickRecord()
	{
		KnightDuelUI.Instance.OnClickRecord();
	}

	public void OnClickRewardList()
	{
		KnightDuelUI.Instance.OnClickRewardList();
	}

	public void OnClickSupplyHp()
	{
		// 검사 통과 못하는 경우 2가지.
		// 1. 회복할 수 없는 상태.
		// 2. 구슬갯 수 부족.

		int sum_hp = 0;
		// This counts entries with positive damage. If the info is null the count stays 0, and the
		// early return below stops the loop after it from reading the missing info.
		if (PvpTeamManager.Instance.KnightDuel_Info != null)
		{
			for (int i = 0; i < PvpTeamManager.Instance.KnightDuel_Info.hps.Length; i++)
			{
				if (PvpTeamManager.Instance.KnightDuel_Info.hps[i] > 0)
				{
					sum_hp++;
				}
			}
		}

		if (sum_hp == 0)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip4"));
			return;
		}

		int needZem = 0;
		int sum_hps = 0;
		foreach (int hp in PvpTeamManager.Instance.KnightDuel_Info.hps)
		{
			sum_hps += hp;
		}
		// The cost rounds up to a whole gem; e.g. 150 total damage at 3 gems per 100 points gives
		// 4.5, so 5.
		needZem = Mathf.CeilToInt(sum_hps * GlobalTable.GetNote("Knight_HPJewel") / 100f);
		// The total is reused as the average damage, so the confirm text shows the current HP rate
		// (100 minus the average) alongside the gem cost.
		sum_hps = sum_hps / PvpTeamManager.Instance.KnightDuel_Info.hps.Length;
		// When gems fall short, confirming calls BuyGem by name, which opens the jewel purchase.
		if (needZem > UserInfo.Instance.UserInfoData.gem) {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
			                                     this.gameObject, "BuyGem",
			                                     InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK"),
			                                     this.gameObject, string.Empty,
			                                     InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxCancle"));
			return;
		}

		// Confirming calls Send_C2S_KnightDuel_HpUp by its name string, so renaming that method
		// breaks this prompt.
		MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip6"), 100-sum_hps, needZem),
		                                     this.gameObject, "Send_C2S_KnightDuel_HpUp",
		                                     InGameMessageTable.GetPropertyFromLanguage("GuessConfirm"),
		                                     this.gameObject, string.Empty,
		                                     InGameMessageTable.GetPropertyFromLanguage("GuessCancel"));
	}

	public void OnClickTip()
	{
		MessageBoxUI.Instance.PushMessageBoxForKnightTip(InGameMessageTable.GetPropertyFromLanguage("Knight_Rule"));
	}

	private void BuyGem()
	{
		TopInfoUI.Instance.OnJewelButtonClick();
	}

	void Send_C2S_KnightDuel_HpUp()
	{
		CPacket packet = new CPacket();
		C2S_KnightDuel_HpUp send_data = new C2S_KnightDuel_HpUp();
		packet.AddBsonPacket<C2S_KnightDuel_HpUp>(send_data, PacketType.knight_add);

		ClientSocket.Instance.SendPacketWaitRequest( packet );
	}

	public void OnClickGetReward()
	{
		if (PvpTeamManager.Instance.KnightDuel_Info.cur_rank > 0)
		{
			// An info refresh is requested before the preview is built, but the preview itself
			// uses the info already held locally.
			PvpTeamManager.Instance.Send_C2S_KnightDuel_Info(true);
			// The reward row id is 4000 + rank.
			PvPRankRewardTableData reward_table = Table<PvPRankRewardTableData>.GetProperty(4000 + PvpTeamManager.Instance.KnightDuel_Info.cur_rank);
			int[] itemId = new int[3];
			int[] itemCount = new int[3];
			List<ItemTableData> _rankReward = new List<ItemTableData>();
			List<int> _rankCount = new List<int>();
			// itemId and itemCount are filled in parallel, one slot for each reward entry in the
			// table row.
			for (int i = 0; i < reward_table.RewardItems.Length; i++)
			{
				itemId[i] = reward_table.RewardItems[i];
				itemCount[i] = reward_table.RewardNums[i];
				if (itemId[i] != 0)
				{
					_rankReward.Add(ItemTable.GetProperty(itemId[i]));
					// The count is the per-interval amount times the number of whole intervals
					// stayed. For example, 5 per 600 seconds with 1500 seconds stayed gives 1500 /
					// 600 = 2 intervals, so 10.
					_rankCount.Add(itemCount[i] * (PvpTeamManager.Instance.KnightDuel_Info.stay_seconds / reward_table.RewardItemTime[i]));
				}
			}
			// Entries with item id 0 are skipped, so this message appears when every reward id in
			// the row is 0.
			if (_rankReward.Count <= 0 || _rankCount.Count <= 0)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoEnoughTimeGetReward"));
				return;
			}
			// Confirming calls Send_C2S_KnightDuel_Reward by its name string.
			MessageBoxUI.Instance.PushMessageBoxDisplayItems(string.Empty, this.gameObject, "Send_C2S_KnightDuel_Reward", InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpMode_HelpConfirm"), _rankReward, _rankCount, null, null);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoGradeReward"));
		}
	}
	#endregion

	#region [RecvPacket]

	// 가사활 체력 회복
	void Recv_S2C_KnightDuel_HpUp(CPacket packet)
	{
		_hpUpData = packet.GetBsonPacket<S2C_KnightDuel_HpUp>();

		if (_hpUpData != null) 
		{
			// Result 0 reopens the duel UI to show the restored HP. Result 1 reports too few beads
			// and result 2 reports nothing to restore. Any other value is ignored.
			switch (_hpUpData.result) {
			case 0:
				// 체력 회복 완료
				PvpTeamManager.Instance.ShowKnightDuelUI();
				break;
			case 1:
				// 구슬 부족
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip5"));
				break;
			case 2:
				// 회복할 체력이 없음.
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip4"));
				break;
			}
		}

	}

	void Send_C2S_KnightDuel_Reward()
	{
		CPacket packet = new CPacket();
		C2S_KnightDuel_Reward send_data = new C2S_KnightDuel_Reward();
		packet.AddBsonPacket<C2S_KnightDuel_Reward>(send_data, PacketType.knight_reward);
		// The reward request uses plain SendPacket, unlike the HP request, which uses
		// SendPacketWaitRequest.
		ClientSocket.Instance.SendPacket(packet);
	}

	// 보상 획득.
	void Recv_S2C_KnightDuel_Reward(CPacket packet)
	{
		S2C_KnightDuel_Reward recv_data = packet.GetBsonPacket<S2C_KnightDuel_Reward>();

		if (recv_data != null)
		{
			int result = recv_data.result;
			// On success, fresh duel info is requested. A nonzero result shows nothing.
			if (result == 0)
			{
				PvpTeamManager.Instance.Send_C2S_KnightDuel_Info(true);
			}
		}
	}
	#endregion

	// Label 위치 수정
	private void ResetSEALabel()
	{
		// The inline rule label is hidden in favour of the separate tooltip object. Captions move
		// to x -191 and values to x 197, in four rows 45 units apart from y 190 down to y 55.
		this.LblTooltip.gameObject.SetActive(false);
		this.obj_ToolTip.gameObject.SetActive(true);
		
		this.StaticLblGrade.gameObject.transform.localPosition = new Vector3(-191, 190, 0);
		this.StaticLblSeconds.gameObject.transform.localPosition = new Vector3(-191, 145, 0);
		this.StaticLblKnightTicket.gameObject.transform.localPosition = new Vector3(-191, 100, 0);
		this.StaticLblHpRate.gameObject.transform.localPosition = new Vector3(-191, 55, 0);
		
		this.LblGrade.gameObject.transform.localPosition = new Vector3(197, 190, 0);
		this.LblSeconds.gameObject.transform.localPosition = new Vector3(197, 145, 0);
		this.LblKnightTicket.gameObject.transform.localPosition = new Vector3(197, 100, 0);
		this.LblHpRate.gameObject.transform.localPosition = new Vector3(197, 55, 0);
	}
}
