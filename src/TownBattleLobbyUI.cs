/*
 * Runs the town battle lobby screen. Awake registers one handler for both rank packet types.
 * OnEnable clears the chosen target, opens the info and defence panels, and fills the
 * stored-resource and gold labels. The battle entry methods record a target in the public fields
 * and then go through OnTownBattleReady, which opens hero selection only while play points remain.
 */
using UnityEngine;

public class TownBattleLobbyUI : MonoBehaviour
{
	public static TownBattleLobbyUI Instance;

	public UILabel[] _label_Save_Materiel;
	public GameObject RuleDetail;
    public GameObject TownBattleUserinfoCamera;

	public string _town_battle_daily_target_uid = string.Empty;
	public string _town_battle_daily_target_nickname = string.Empty;

	public TownBattleHistoryInfo _historyInfo;

	S2C_Town_Battle_RankList _rankListData = new S2C_Town_Battle_RankList();
	S2C_Town_Battle_GroupRankList _groupRankListData = new S2C_Town_Battle_GroupRankList();
	
	void Awake()
	{
		// Only the first instance registers packet handlers and deactivates itself; OnEnable then
		// runs each time the object is activated later.
		if( Instance == null )
		{
			Instance = this;
			
			if(transform.Find("TownBattleRankUI").gameObject != null )
				this.transform.Find( "TownBattleRankUI" ).GetComponent<TownBattleRankUI>().GetInstance();

			PacketManager.Instance.AddPacket(PacketType.Town_Battle_Rank_All, TownBattleRankList_Recv);
			PacketManager.Instance.AddPacket(PacketType.Town_Battle_Rank_Group, TownBattleRankList_Recv);
			
			this.gameObject.SetActive( false );
			RuleDetail.SetActive (false);
		}
	}
	/// <summary>
	/// Both rank packet types arrive here, so the packet class is chosen from UI state. The
	/// fight-rank top state wins and always parses a full rank list; otherwise the rank panel's ALL
	/// or GROUP state decides. Any other state drops the packet.
	/// </summary>
	void TownBattleRankList_Recv(CPacket packet)
	{
		// The wait indicator is hidden before any parsing, whichever branch follows.
		ConnectUI.Instance.Hide();

		if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kFightRankUI)
		{
			//랭킹 받아온 부분 풀 랭킹 , 결투 랭킹 나누어 줌
			_rankListData = packet.GetBsonPacket<S2C_Town_Battle_RankList>();
			
			if(FightRankUI.Instance)
				FightRankUI.Instance.GetRankListRecv(_rankListData.town_battle_rank_list);

			return;
		}

		if( TownBattleRankUI.Instance._state == TownBattleRankUI.RANKSTATE.ALL )
		{
			_rankListData = packet.GetBsonPacket<S2C_Town_Battle_RankList>();

			TownBattleRankUI.Instance.TownBattleRankList_Recv( _rankListData, null );
		}
		else if( TownBattleRankUI.Instance._state == TownBattleRankUI.RANKSTATE.GROUP )
		{
			_groupRankListData = packet.GetBsonPacket<S2C_Town_Battle_GroupRankList>();

			TownBattleRankUI.Instance.TownBattleRankList_Recv( null, _groupRankListData );
		}
	}
	
	void OnEnable()
	{
		// Clearing the target fields on every enable keeps an earlier revenge or daily target from
		// carrying over into a plain battle.
		_town_battle_daily_target_uid = string.Empty;
		_town_battle_daily_target_nickname = string.Empty;
		_historyInfo = null;

		TownLobbyUI.Instance.TownLobbyUIObjectHide();
		// 결투장
		
		if( TownBattleInfoUI.Instance )
			TownBattleInfoUI.Instance.Show();

		if( TownBattleDefenceListUI.Instance )
			TownBattleDefenceListUI.Instance.Show();

		// Each object type's numeric value minus one selects its label slot, and types without a
		// town object keep their old text; slot 5 holds the gold amount.
		for( TownObjectTypeEnum i = TownObjectTypeEnum.kTree; (int)i < 6; ++i )
		{
			TownObjectInfo townObjectInfo = TownInfo.Instance.GetTownObjectFromType( i );
			if( townObjectInfo != null )
			{
				_label_Save_Materiel[(int)i-1].text = string.Format( "{0}/{1}", townObjectInfo.save_point.ToString("#,##0"), townObjectInfo.tableData.MaxKeep );
			}
		}
		
		// 소지금 골드
		_label_Save_Materiel[5].text = string.Format( "{0}", UserInfo.Instance.UserInfoData.gold.ToString("#,##0")  );
		
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState( TopInfoUI.TopInfoUIState.kTownBattleLobby );
		
		TownLobbyUI.Instance.TownLobbyUIObjectHide();
		
		// A pending daily-list request takes precedence; the tutorial starts only when that flag
		// is not set.
		if( TownBattleDailyListUI.Instance && TownBattleDailyListUI.Instance._isStartHide == true )
		{
			TownDailyBattleClick();
		}
		
		// tutorial
		else if( ( TutorialUI.Instance != null ) && ( TutorialUI.Instance.IsTutorial() == true ) )
		{
			TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kTownBattleLobbyUI, this.gameObject );
		}
	}

	public void Show()
	{
		this.gameObject.SetActive( true );
		TownLobbyUI.Instance.Hide();
		TopInfoUI.Instance.ChangeState( TopInfoUI.TopInfoUIState.kTownBattleLobby );
		TownLobbyUI.Instance.TownLobbyUIObjectHide();
	}

	public void Hide()
	{
		TopInfoUI.Instance.ChangeState( TopInfoUI.TopInfoUIState.kTownBattleMode );

		if( TownBattleDefenceListUI.Instance )
			TownBattleDefenceListUI.Instance.Hide();

		this.gameObject.SetActive( false );
	}

	public void OnTownBattleReadyClick()
	{
		OnTownBattleReady(HeroUIConst.ContentType.kTownBattle);
	}

	public void OnTownBattleReady( HeroUIConst.ContentType townBattleType )
	{
		// With no play points, the purchase prompt is shown instead of the hero screen, and
		// UserInfo's object and the name BuyKey are passed to the message box.
		if( TownInfo.Instance.TownBattleInfoData.town_battle_play_point > 0 )
		{
			if( HeroUIManager.Instance != null )
			{
				HeroUIManager.Instance.Show( townBattleType );
			}
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"), UserInfo.Instance.gameObject, "BuyKey" , InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy") );
		}
	}

	public void SelectRevenge( TownBattleHistoryInfo historyInfo )
	{
		_historyInfo = historyInfo;

		OnTownBattleReady( HeroUIConst.ContentType.kTownBattleRevenge );
	}

	public void TownDailyBattleStart( string uid, string nickname )
	{
		_town_battle_daily_target_uid = uid;
		_town_battle_daily_target_nickname = nickname;
		
		OnTownBattleReady( HeroUIConst.ContentType.kTownBattleDaily );
	}

	///////////////////
	// Daily
	public void TownDailyBattleClick()
	{
		// Sends an empty daily-list request and waits for the reply through SendPacketWaitRequest.
		CPacket packet = new CPacket();

		C2S_Town_Daily_Battle_List tdb = new C2S_Town_Daily_Battle_List();
		packet.AddBsonPacket(tdb, PacketType.Town_Daily_Battle_List);
		
		ClientSocket.Instance.SendPacketWaitRequest( packet );
	}


	/// <summary>
	/// Hides the user info camera while the reward view is open; CloseRuleDetail turns it back on.
	/// </summary>
	public void On_RuleDetail()
    {
		TownbattleReward.Instance.ShowAllAward();
        TownBattleUserinfoCamera.SetActive(false);
    }
    public void CloseRuleDetail()
    {
        TownBattleUserinfoCamera.SetActive(true);
    }
}
