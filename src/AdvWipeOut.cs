using System.Collections;
using UnityEngine;

/// <summary>
/// Sweep (wipe-out) panel of the stage-ready screen: clears a stage already won once, one or ten
/// times, without a battle (Adv_WipeOut). The reward
/// cards of a sweep are drawn by AdvQuestClear through AdvQuestUI.ShowQuestWipOutResult.
/// </summary>
public class AdvWipeOut : MonoBehaviour
{
	public static AdvWipeOut Instance;

	/// <summary>
	/// The ten-times sweep button; elite stages hide it.
	/// </summary>
	public GameObject wipeOutTen;
	public UILabel _label_WipeOutTicket;
	public UILabel _label_WipeOutRemain;

	/// <summary>
	/// Runs of the sweep in progress, 1 or 10; AdvQuestClear puts it back to 1 after the pick.
	/// </summary>
	public int _wipeOutTime = 1;

	public S2C_WipeOut wipeOutRec;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		PacketManager.Instance.AddPacket(PacketType.Adv_WipeOut, new EventHandler(Recv_S2C_WipeOut));
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Elite runs left today on the current stage; a stage never cleared has the whole daily limit.
	/// </summary>
	public int CurWipeOutTimeRemain
	{
		get
		{
			QuestInfo questInfo = null;
			if (UserInfo.Instance.UserInfoData.questInfos != null)
			{
				questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(QuestManager.Instance.CurCurQuestID);
			}
			if (questInfo == null)
			{
				return Table<GlobalTableData>.GetProperty("EliteTime_UpperLimit").Note;
			}
			return questInfo.wipeOutTimes;
		}
	}

	/// <summary>
	/// Refreshes the ticket count and the runs left; called again after tickets are bought.
	/// </summary>
	public void OnEnable()
	{
		if (ItemInven.Instance == null || UserInfo.Instance == null || UserInfo.Instance.UserInfoData == null || QuestManager.Instance == null)
		{
			return;
		}
		if (_label_WipeOutTicket != null)
		{
			_label_WipeOutTicket.text = ItemInven.Instance.GetWipeOutTicket().ToString();
		}
		if (_label_WipeOutRemain != null)
		{
			_label_WipeOutRemain.text = string.Format("{0}/{1}", CurWipeOutTimeRemain, Table<GlobalTableData>.GetProperty("EliteTime_UpperLimit").Note);
		}
	}

	public void OnClickWipeOut()
	{
		WipeOut(1);
	}

	public void OnClickWipeOutTen()
	{
		WipeOut(10);
	}

	/// <summary>
	/// A sweep needs a ticket per run and the keys of as many runs; an elite sweep also needs the
	/// runs left today.
	/// </summary>
	void WipeOut(int times)
	{
		bool isElite = QuestManager.Instance.questType == QuestType.Elite;
		HeroUIValidation.Type ticket = times == 1 ? HeroUIValidation.Type.AdvWipeOutTicket : HeroUIValidation.Type.AdvWipeOutTenTicket;
		HeroUIValidation.Type point;
		if (isElite)
		{
			point = times == 1 ? HeroUIValidation.Type.KStartAdvElite : HeroUIValidation.Type.kAdvEliteWipeOutTenTicket;
		}
		else
		{
			point = times == 1 ? HeroUIValidation.Type.AdvWipeOutPoint : HeroUIValidation.Type.AdvWipeOutTenPoint;
		}

		if (!HeroUIValidation.Instance.CheckPayment(ticket))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("WipeOutKeyNotEnough"));
			return;
		}
		if (!HeroUIValidation.Instance.CheckPayment(point))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
			return;
		}
		if (isElite && CurWipeOutTimeRemain < times)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughAdventureTime"));
			return;
		}

		QuestManager.Instance.IsGuildTrialMode = false;
		Send_C2S_WipeOut(QuestManager.Instance.CurCurQuestID, times);
	}

	/// <summary>
	/// Guild trial sweep. The caller names the trial on QuestManager right after this call, so
	/// the request goes out at the end of the frame.
	/// </summary>
	public void Send_Guild_TrialWipeOut()
	{
		StartCoroutine(SendGuildTrialWipeOut());
	}

	IEnumerator SendGuildTrialWipeOut()
	{
		yield return new WaitForEndOfFrame();
		if (QuestManager.Instance._curQuestTableData != null)
		{
			Send_C2S_WipeOut(QuestManager.Instance._curQuestTableData.ID, 1);
		}
	}

	void Send_C2S_WipeOut(int questID, int times)
	{
		_wipeOutTime = times;

		C2S_WipeOut wipeOut = new C2S_WipeOut();
		wipeOut.questID = questID;
		wipeOut.teamNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber + 1;
		wipeOut.wipeOutTimes = times;

		CPacket packet = new CPacket();
		packet.AddBsonPacket(wipeOut, PacketType.Adv_WipeOut);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	/// <summary>
	/// On success the party gets the exp, the elite runs are counted down and the reward cards are
	/// shown; any other result shows its code.
	/// </summary>
	void Recv_S2C_WipeOut(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		wipeOutRec = packet.GetBsonPacket<S2C_WipeOut>();

		if (wipeOutRec.result != 0)
		{
			_wipeOutTime = 1;
			MessageBoxUI.Instance.PushMessageBox("error code :" + wipeOutRec.result);
			return;
		}

		UserInfo.Instance.UserInfoData.adv_play_point = wipeOutRec.advPlayPoint;

		if (QuestManager.Instance.IsGuildTrialMode)
		{
			GuildTrialInfo.Instance.Send_C2S_Guild_Trial_Info();
		}
		else
		{
			QuestManager.Instance.SetCurQuestTableDataWipeOut();
			if (QuestManager.Instance.questType == QuestType.Elite)
			{
				QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(QuestManager.Instance.CurCurQuestID);
				if (questInfo != null)
				{
					QuestManager.Instance.SyncQuestInfo(Mathf.Max(0, questInfo.wipeOutTimes - _wipeOutTime));
				}
			}
		}

		PlayerManager.Instance.CreateWipeOutPlayerParty();
		PlayerManager.Instance.AddWipeOutExp(wipeOutRec.getExp, UserInfo.Instance.UserInfoData.accountInfo.level);
		// The result screen shows a won stage with the sweep's exp and gold.
		QuestManager.Instance._bQuestClear = true;
		QuestManager.Instance._getExp = wipeOutRec.getExp;
		QuestManager.Instance._getGold = wipeOutRec.getGold;

		int count = wipeOutRec.wipeOutReward == null ? 0 : wipeOutRec.wipeOutReward.Length;
		int[] itemID = new int[count];
		int[] itemCount = new int[count];
		string[] itemType = new string[count];
		for (int i = 0; i < count; i++)
		{
			itemID[i] = wipeOutRec.wipeOutReward[i].itemID;
			itemCount[i] = wipeOutRec.wipeOutReward[i].itemCount;
			itemType[i] = wipeOutRec.wipeOutReward[i].itemType;
		}

		if (AdvQuestUI.Instance == null)
		{
			GameObject advQuestUI = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
			advQuestUI.GetComponent<AdvQuestUI>().AddPacket();
		}
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kAdvQuest;

		HeroUIManager.Instance.Hide();
		TopInfoUI.Instance.Hide();
		AdvQuestUI.Instance.ShowQuestWipOutResult(itemID, itemCount, itemType);

		UserInfo.Instance.SendUserInfo(false);
	}
}
