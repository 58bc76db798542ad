/*
 * Fills the account panel (nickname, level, exp bar, plunder rank, VIP label) and sends the server
 * checks that control entry to team battle, arena and town battle. Each Send method posts a
 * request packet. Its Recv counterpart reads the reply and either opens the mode (result 1) or
 * shows a message with the required level. Level-up detection runs across several calls:
 * SetAdvBeforeLevel and SetAdvAfterLevel record the level, CheckAccountLevelUp compares the two
 * and sets _isAccountLevelUp, and AccountLevelUpUI resets all three. ViewAccountLevelUpPopup
 * queues the popup and sends role info to the platform layer as JSON.
 */
using LitJson;
using UnityEngine;

public class AccountUI : MonoBehaviour
{
	public static AccountUI Instance;
	
	/// <summary>
	/// Captured once in Awake; SetAcountData compares this saved value, not the live level, with
	/// the maximum level.
	/// </summary>
	private int accountlevel;
	public UISlider _acountExp; 
	public UILabel _userNickName; 
	public UILabel _accountLavel; 
	public UISprite _heroIcon;
	public UISprite _accountIcon;
	
	public UILabel _textNextLevelExp; 
	public UILabel _textExp; 
	public UILabel _textExpUi; 
	public S2C_CheckTeamBattleJoin _teamBattleJoin;
	public S2C_CheckArenaJoin _arenaJoin;
	public S2C_CheckTownBattleJoin _townBattleJoin;
	public AccountLevelTableData accountData;

	/// <summary>
	/// Zero means no before level has been recorded yet, and CheckAccountLevelUp ignores a rise
	/// from 0.
	/// </summary>
	public int _advBeforeLevel = 0;
	public int _advAfterLevel = 0;
	public bool _isAccountLevelUp = false;

	public UILabel _txtAccountToolTip;
	public UILabel _txtAccountVipLabel;
	
	public UILabel _txtPlunderLevelName;
	public UILabel _txtPlunderScore;
	
	
	private float expGage= 0.0f;
	private float exp= 0.0f;
	private float nextLevelExp= 0.0f;
	private GameObject _objPlund;
		
	void Awake() {
		if(Instance)
		{
			Destroy(gameObject);
			return;
		}
			
		Instance = this;

		accountlevel = UserInfo.Instance.UserInfoData.accountInfo.level;
	}
	
	void Start()
	{		
		_txtAccountToolTip.text = InGameMessageTable.GetPropertyFromLanguage("_txtTownLobbyAccount_ToolTip");
	}

	public void SetAcountData()
	{
		// grade_table_id picks the plunder grade row. If that row or _accountIcon is missing, the
		// plunder fields keep their old values and only a log line is written.
		PvPGradeTableData plunderTable = Table<PvPGradeTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id);
		
		
		if (_accountIcon != null && plunderTable != null)
		{
			_accountIcon.spriteName = plunderTable.PlunderIcon;
			_txtPlunderLevelName.text = plunderTable.Name3;
			_txtPlunderScore.text = InGameMessageTable.GetPropertyFromLanguage("Ranking_TownBattlePoint") + "：" +  TownInfo.Instance.TownBattleInfoData.score;

			// The UIButton's normalSprite must match as well, or NGUI's button state changes would
			// put the previous sprite back.
			_accountIcon.GetComponent<UIButton>().normalSprite  = plunderTable.PlunderIcon;
		}
		else
		{
			Debug.Log("_accountIcon Null!!");		
		}
		
		// Below the maximum level, both exp numbers are shown. At exactly the maximum, only the
		// exp label stays, moved to (-498, 213) and showing max-level text. Above the maximum,
		// none of these labels change.
		if(accountlevel < Table<GlobalTableData>.GetProperty("MaxAccountLevel").Note)
		{
			_textExp.gameObject.SetActive(true);
			_textNextLevelExp.gameObject.SetActive(true);
			_textExpUi.gameObject.SetActive(true);
		
			_textExp.text = UserInfo.Instance.UserInfoData.accountInfo.exp.ToString();
			_textNextLevelExp.text = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp.ToString();
		}
        else if(accountlevel == Table<GlobalTableData>.GetProperty("MaxAccountLevel").Note)
		{
			_textExp.gameObject.SetActive(true);
			_textNextLevelExp.gameObject.SetActive(false);
			_textExpUi.gameObject.SetActive(false);
			
			_textExp.transform.localPosition = new Vector3(-498f, 213f, 0f);
			
			_textExp.text = InGameMessageTable.GetPropertyFromLanguage("MakeLevelMax");
		}
		 
		 
			
		exp = UserInfo.Instance.UserInfoData.accountInfo.exp;
		nextLevelExp = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp;
		// Float division gives a slider fill from 0 to 1; for example, 300 / 1200 = 0.25. A
		// nextLevelExp of 0 produces infinity or NaN instead of throwing.
		expGage = exp / nextLevelExp;
		_acountExp.value = expGage;
		_userNickName.text = UserInfo.Instance.UserInfoData.nickname;
		_accountLavel.text = UserInfo.Instance.UserInfoData.accountInfo.level.ToString();

		// bool.Parse accepts only "true" or "false" in any letter case; any other StringNote
		// throws a FormatException.
		if( !bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote) ) // appstore 인지 아닌지 체크해서 구독권이나 vip 표시여부 결정
		{
			int vipGrade = UserInfo.Instance.GetVipGrade();
			var vipTable = VipTable.GetPropertyFromGrade(vipGrade);

			_txtAccountVipLabel.text = vipTable.Name;
		}
		else
		{
			// Hides the label's parent, so the whole VIP group disappears.
			_txtAccountVipLabel.gameObject.transform.parent.gameObject.SetActive(false);
		}


		// Every refresh ends with the tooltip hidden.
		OnReleaseAccountToolTip();
	}

	/// <summary>
	/// The request has no fields of its own; RecvCheckTeamBattleJoin handles its reply.
	/// </summary>
	public void SendCheckTeamBattleJoin() 
	{
		CPacket packet = new CPacket();
		C2S_CheckTeamBattleJoin data = new C2S_CheckTeamBattleJoin();
		packet.AddBsonPacket(data, PacketType.Account_Check_TeamBattle);
		ClientSocket.Instance.SendPacket(packet);
	}

	public void RecvCheckTeamBattleJoin(CPacket packet)
	{
		if(packet != null)
		{
			_teamBattleJoin = packet.GetBsonPacket<S2C_CheckTeamBattleJoin>();
			// Result 1 hides the lobby and opens PVP mode. Any other value shows the limitLevel
			// from the reply, which is kept in _teamBattleJoin.
			if(_teamBattleJoin.result == 1)
			{
				TownLobbyUI.Instance.Hide();
				PvpModeUI.Instance.Show();
				PvpModeUI.Instance.SetOrlPos();
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptLimitAccountLevel"), _teamBattleJoin.limitLevel ));
			}
		}
		else {
			Debug.Log("Empty Receive Packet");
		}
	}
	
	public void SendCheckArenaJoin() 
	{
		CPacket packet = new CPacket();
		C2S_CheckArenaJoin data = new C2S_CheckArenaJoin();
		packet.AddBsonPacket(data, PacketType.Account_Check_Arena);
		ClientSocket.Instance.SendPacket(packet);
	}
	
	public void RecvCheckArenaJoin(CPacket packet)
	{
		if(packet != null)
		{
			// Result 1 enters the arena through PvpModeUI; any other value reports the required
			// level.
			_arenaJoin = packet.GetBsonPacket<S2C_CheckArenaJoin>();
			if(_arenaJoin.result == 1)
			{
				PvpModeUI.Instance.InPvpArenaClick();
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), _arenaJoin.limitLevel ));
			}
		}
		else {
			Debug.Log("Empty Receive Packet");
		}
	}
	
	public void SendCheckTownBattleJoin() 
	{
		CPacket packet = new CPacket();
		C2S_CheckTownBattleJoin data = new C2S_CheckTownBattleJoin();
		packet.AddBsonPacket(data, PacketType.Account_Check_TownBattle);
		ClientSocket.Instance.SendPacket(packet);
	}
	
	public void RecvCheckTownBattleJoin(CPacket packet)
	{
		if(packet != null)
		{
			_townBattleJoin = packet.GetBsonPacket<S2C_CheckTownBattleJoin>();
			if(_townBattleJoin.result == 1)
			{
				// On success, this requests town battle info next instead of opening a screen
				// directly.
				TownInfo.Instance.Send_C2S_Town_Battle_Info();
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), _townBattleJoin.limitLevel ));
			}
		}
		else {
			Debug.Log("Empty Receive Packet");
		}
	}

	public void CheckAccountLevelUp()
	{
		Debug.Log ("Before : " + _advBeforeLevel);
		Debug.Log ("After : " + _advAfterLevel);

		// For example, before 12 and after 13 sets the flag, but before 0 (never recorded) and
		// after 13 does not. This method only sets the flag; AccountLevelUpUI clears it.
		if (_advAfterLevel > _advBeforeLevel && _advBeforeLevel != 0)
		{
			_isAccountLevelUp = true;
		}

		Debug.Log ("isLevelUp : " + _isAccountLevelUp);
	}

	public void SetAdvBeforeLevel()
	{
		_advBeforeLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
	}

	public void SetAdvAfterLevel()
	{
		_advAfterLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
	}

	public void ViewAccountLevelUpPopup()
	{
		MessageBoxUI.Instance.PushMessageBoxForAccount();


		// Writes the new level into the local role info and refreshes it before the report below
		// is built.
		RoleInfoManager.Instance ().localServer.leve = UserInfo.Instance.UserInfoData.accountInfo.level;
		RoleInfoManager.Instance().RefreshRoleInfo(RoleInfoManager.Instance().localServer);
				string partyName = string.Empty;
		// partyName stays empty when the player has no guild.
		if (SociatyInfo.Instance.GuildInfo != null &&
		    SociatyInfo.Instance.GuildInfo.Guild != null) {
			partyName = SociatyInfo.Instance.GuildInfo.Guild.Name;
				}
		string rId  = "";
		// Channel ids of 42 and above take roleId from the user data field; lower ids use the
		// platform account.
		if (PlatformContext.Instance.ChannelId >= 42)
		{
			rId = UserInfo.Instance.UserInfoData.kakaoid;
		}
		else
		{
			rId = PlatformContext.Instance.Account;
		}
				// Serialized with LitJson under the key "levelup"; balance carries the gem count.
				RoleInfo tempInfo = new RoleInfo {
						key = "levelup",
						roleId = rId,
						roleName = UserInfo.Instance.UserInfoData.nickname,
						roleLevel = UserInfo.Instance.UserInfoData.accountInfo.level,
						zoneId = ServerManagerUI.instance.ServerItemInfo.serverID, 
						zoneName = ServerManagerUI.instance.ServerItemInfo.name,// server_name, 
						balance = UserInfo.Instance.UserInfoData.gem, // get gem
						vip = UserInfo.Instance.GetVipGrade(),  
						partyName = partyName, 
						roleCTime = UserInfo.Instance.UserInfoData.accountInfo.creattime,
				};
		PlatformContext.Instance.SetGameInfo (JsonMapper.ToJson(tempInfo));
	}


	/// <summary>
	/// Press shows the tooltip and release hides it; the activeSelf checks skip SetActive calls
	/// that would change nothing.
	/// </summary>
	public void OnPressAccountToolTip()
	{
		if (_txtAccountToolTip != null && !_txtAccountToolTip.gameObject.activeSelf){
			_txtAccountToolTip.gameObject.SetActive(true);
		}
	}
	
	public void OnReleaseAccountToolTip()
	{
		if (_txtAccountToolTip != null && _txtAccountToolTip.gameObject.activeSelf){
			_txtAccountToolTip.gameObject.SetActive(false);
		}
	}

	public void OnClickShowPlunderInfo()
	{

	}
	
	
}
