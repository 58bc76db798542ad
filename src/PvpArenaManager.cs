/*
 * Runs the client side of the PvP arena. Awake registers packet handlers; lobby requests go
 * through ClientSocket and battle traffic goes through ArenaSocket. Matchmaking is a state machine
 * in PvpCheckRoomState: random matching goes ApplyStart, then a CheckRoom/Extend polling
 * coroutine, then Ready. A direct challenge goes Someone, Apply, Response, then Use, and both
 * paths reach Ready. After Ready, a User_Info reply loads the scene and PvpArenaSceneLoadComplete
 * requests the battle Start. During play, coroutines stream the local party's position and idle
 * state and count down the match time. Incoming Move, ChangeTarget, SetDamage and UseSkill packets
 * drive the locally spawned copies of other users' heroes. Robot mode builds the opponent from a
 * cached packet and skips most battle sends.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One scene-wide component reached through Instance. Battle handlers tell the local player from
/// remote users by comparing packet uids with _pvpArenaReady.user_uid, so most of them need a Ready
/// reply first, or the fabricated one from StartRobotState.
/// </summary>
public class PvpArenaManager : MonoBehaviour {
	// data
	const float ARENA_ATTACK_DISTANCE = 15.0f;
	private const int kBadPlayerUID = -1;
	
	/// <summary>
	/// Set by the first Awake that finds it empty and reset to null in OnDestroy. Methods such as
	/// BeforePlayCountDown and the robot-mode code read state back through it.
	/// </summary>
	public static PvpArenaManager Instance;
	
	/// <summary>
	/// The last reply of each kind is cached in these public fields, so UI classes can read it
	/// after the handler has returned. Each Recv handler overwrites only its own field.
	/// </summary>
	public S2C_PAInfo _pvpArenaInfo;
	public S2C_PAAllUserHeroInfo _pvpArenaAllUserHeroInfo;
	public S2C_PAJoin _pvpArenaJoin;
	/// <summary>
	/// Holds the local player's battle identity. Its user_uid is filled from the Ready reply, or
	/// set to 0 by StartRobotState. SetDamage, Move, UseSkill and similar sends read it without a
	/// null check.
	/// </summary>
	public S2C_Pvp_Arena_Battle_Ready _pvpArenaReady;
	public S2C_PAStart _pvpArenaStart;
	/// <summary>
	/// The last User_Other packet. In robot mode, PvpArenaSceneLoadComplete spawns the opponent
	/// from it instead of asking the server.
	/// </summary>
	public S2C_PAOtherUserInfoHeroInfo otherUserHeroInfo;
	public S2C_PvpArenaRewardList _rewardList;
	public S2C_PvpArenaPreSeasonInfo _pvpArenaPreSeasonInfo;
	/// <summary>
	/// Kept after a paid rebirth request, so PlayerCashRespon can place the player in the same
	/// start_zone_index that was sent to the server.
	/// </summary>
	public C2S_PAImmedietUserRespone immedietResponse;
	public S2C_PAUserDead deadPacket;
	public S2C_PABattleScore scorePacket;
	public S2C_Pvp_Arena_Battle_ApplyStart applyStartPacket;
	public S2C_Pvp_Arena_Battle_CheckRoom checkRoomPacket;
	public S2C_Pvp_Arena_Battle_CancelRoom cancelRoomPacket;
	public S2C_Pvp_Arena_Battle_Response responseSomeonePacket;
	public S2C_Pvp_Arena_Battle_Apply applyPacket;
	public S2C_Pvp_Arena_Battle_Someone battleSomeonePacket;
	public S2C_Pvp_Arena_Battle_Use useSomeonePacket;
	public S2C_Pvp_Arena_Battle_Extend extendPacket;

	/// <summary>
	/// Has two meanings for Recv_S2C_Pvp_Arena_Battle_User_Info. When false, the next reply loads
	/// the arena scene. When true, replies only spawn users who are missing locally. The Join and
	/// Use sends clear it; Start, StartRobotState and the first User_Info reply set it.
	/// </summary>
	public bool _isPvpArenaStart = false;
	
	/// <summary>
	/// Per-user records keyed by user_uid. CreateOtherUserInfo adds them, Battle_Out removes them,
	/// and they hold the spawned HeroCharacter array that respawn and score updates use.
	/// </summary>
	public Dictionary<int, PAUserHeroInfo> _pvpArenaUserInfo = new Dictionary<int, PAUserHeroInfo>();
	public Dictionary<float, int> _pvpArenaDistance = new Dictionary<float, int>();

	/// <summary>
	/// Camera orbit values read by LateUpdate: _cameraY is the pitch, _cameraX is the yaw, and
	/// _cameraZoom is the back offset along the rotated view.
	/// </summary>
	public float _cameraX = 0.0f;
	public float _cameraY = 20.0f;
	public float _cameraZoom = -15.0f;
	public bool _isUpdate = false;
	public GameObject _mainCameraObj;

	/// <summary>
	/// Zoom captured in Awake. PvpArenaSceneLoadComplete restores it, so each match starts from the
	/// same framing.
	/// </summary>
	private float _defaultCamera;
	
	private GameObject _moveTargetEffect;
	
	/// <summary>
	/// Seconds left in the match, counted down against real time by PlayTimeCountDown.
	/// </summary>
	private SecureFloat _playStartTime = new SecureFloat();
	
	/// <summary>
	/// Zoom captured in Awake and restored by StopPlayerDeadCoroutine.
	/// </summary>
	private float saveCameraZoom;
	
	// data for check pvp arena room
	private float pvpCheckRoomStartTime = 0;
	private float pvpExtendStartTime = 0;
	/// <summary>
	/// Seconds until a matched room is abandoned. It is set from the CheckRoom or Extend reply, and
	/// waitPlayerTime lowers it by one per call.
	/// </summary>
	private float pvpWaitPlayerTime = 0;
	/// <summary>
	/// Seconds left for this client to answer an incoming challenge, counted down by
	/// CalculateAcceptTime.
	/// </summary>
	private float pvpAcceptPlayerTime = 0;
	/// <summary>
	/// Seconds left for the challenged user to answer, counted down by CalculateWaitAcceptTime on
	/// the challenger's side.
	/// </summary>
	private float pvpWaitAcceptTime = 0;
    /// <summary>
    /// Current matchmaking state. Each change here is followed by
    /// HeroUIStatePvpArena.ChangePvpArenaState, so the hero screen redraws its buttons and timers.
    /// </summary>
    public PvpCheckInfoState PvpCheckRoomState;
	/// <summary>
	/// Battle server address taken from the Response reply. Recv_S2C_Pvp_Arena_Battle_Use connects
	/// to it, so Response must arrive before Use.
	/// </summary>
	public string ChallengeIp;
	public int ChallengePort;
	public string AttackName;
	/// <summary>
	/// AttackUid is the challenger's uid. It goes back in the Response packet and becomes apply_uid
	/// in the FriendConnect ApplyStart. BeAttackedUid is the challenge target, stored from the
	/// Someone reply and used as target_uid in the AskerConnect ApplyStart.
	/// </summary>
	public string AttackUid;
	public string BeAttackedUid;

	/// <summary>
	/// Gate for the Ask_Pvp_CheckRoom loop. Once it is false, the coroutine exits at its next
	/// 5-second tick instead of polling again.
	/// </summary>
	private bool isSendCheckRoom = false;
	/// <summary>
	/// True only on the random-matching path. The Ready packet forwards it, so the server can tell
	/// a matched room from a direct challenge.
	/// </summary>
	private bool isAuto = false;
	
	/// <summary>
	/// Pool of start-position indices still free for spawning enemies. It is filled with every zone
	/// but the local one on scene load, and refilled with all zones when it runs dry.
	/// </summary>
	public List<int> randomList = new List<int>();
	
	public List<Character> SummonHeroList = new List<Character>();
	
	/// <summary>
	/// Set when the local player dies and cleared by the Start send and by both respawn paths.
	/// While it is set, Send_C2S_Pvp_Arena_Battle_Out does nothing.
	/// </summary>
	public bool _isDead;
	
	// set pvp rule
	private bool b_IsRobotMode = false;
	/// <summary>
	/// Robot-match tallies. Recv ApplyStart resets the backing fields directly, while
	/// StartRobotState resets them through the properties.
	/// </summary>
	private int m_KillCountRobotMode = 0;
	private int m_DeathCountRobotMode = 0;
	
	
	/// <summary>
	/// Progress of AutoCreateEnemySummon through the robot's summon list, and how many of those
	/// summons are counted as alive.
	/// </summary>
	private int m_LastEnemySummonIdx = 0;
	private int m_LiveEnemySummonCount = 0;
	
	/// <summary>
	/// The setter clamps at zero. Assigning -1 or -5 stores 0, so a decrement after a miscount
	/// cannot drive the count negative.
	/// </summary>
	public int LiveEnemySummonCount
	{
		get
		{
			return m_LiveEnemySummonCount;
		}
		set
		{
			if(value <= 0)
			{
				m_LiveEnemySummonCount = 0;
			}
			else
			{
				m_LiveEnemySummonCount = value;
			}
		}
	}
	
	public int KillCountRobotMode
	{
		get
		{
			return m_KillCountRobotMode;
		}
		set
		{
			m_KillCountRobotMode = value;
			if(value >= 3)
			{
			}
		}
	}
	
	/// <summary>
	/// Every assignment of 3 or more ends the robot match as a loss through
	/// Send_Pvp_Arena_Battle_enemybot_end(false). StartRobotState assigns 0 here, so resetting
	/// never triggers the send.
	/// </summary>
	public int DeathCountRobotMode
	{
		get
		{
			return m_DeathCountRobotMode;
		}
		set
		{
			m_DeathCountRobotMode = value;
			if(value >= 3)
			{
				Send_Pvp_Arena_Battle_enemybot_end(false);
			}
		}
	}
	
	public bool IsRobotMode
	{
		get
		{
			return b_IsRobotMode;
		}
	}
	
    /// <summary>
    /// All handlers must be registered before the first request is sent, because replies are routed
    /// only through PacketManager. The SummonHero packet type is routed to
    /// Recv_C2S_Pvp_Arena_Battle_Summon, and that method name does not follow the Recv_S2C pattern.
    /// Both zoom snapshots are taken here from the serialized inspector value.
    /// </summary>
    void Awake()
    {	
        if (Instance == null)
        {
			Instance = this;
		}
		PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Info, new EventHandler(Recv_S2C_Pvp_Arena_Info));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Join, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Join));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Ready, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Ready));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_User_Info, new EventHandler(Recv_S2C_Pvp_Arena_Battle_User_Info));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Start, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Start));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_User_Other, new EventHandler(Recv_S2C_Pvp_Arena_Battle_User_Other));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Move, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Move));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_ChangeTarget, new EventHandler(Recv_S2C_Pvp_Arena_Battle_ChangeTarget));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_SetDamage, new EventHandler(Recv_S2C_Pvp_Arena_Battle_SetDamage));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_UseSkill, new EventHandler(Recv_S2C_Pvp_Arena_Battle_UseSkill));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_ChangeHero, new EventHandler(Recv_S2C_Pvp_Arena_Battle_ChangeHero));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Out, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Out));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_KillCount, new EventHandler(Recv_S2C_Pvp_Arena_Battle_KillCount));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_UserRebirth, new EventHandler(Recv_S2C_Pvp_Arena_Battle_UserRebirth));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_End, new EventHandler(Recv_S2C_Pvp_Arena_Battle_End));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_UserDead, new EventHandler(Recv_S2C_Pvp_Arena_Battle_UserDead));	
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_ChangeIdle, new EventHandler(Recv_S2C_Pvp_Arena_Battle_ChangeIdle));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_SummonHero, new EventHandler(Recv_C2S_Pvp_Arena_Battle_Summon));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_UseGemSummon, new EventHandler(Recv_S2C_Pvp_Arena_Battle_UseGemSummon));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_CreateBuff, new EventHandler(Recv_S2C_Pvp_Arena_Battle_CreateBuff));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_UserCashRebirth, new EventHandler(Recv_S2C_Pvp_Arena_Battle_UserCashRebirth));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_reward_List,new EventHandler(Recv_S2C_Pvp_Arena_reward_List));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_PreInfo, new EventHandler(Recv_S2C_Pvp_Arena_PreInfo));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Reward_Check, new EventHandler(Recv_S2C_Pvp_Arena_Reward_Check));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_GetBuff, new EventHandler(Recv_S2C_Pvp_Arena_Battle_GetBuff));
		PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Score, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Score));
		PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_GetEventGatherItem, new EventHandler(Recv_S2C_Pvp_Arena_GetEventGatherItem));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_EndTime, new EventHandler(Recv_S2C_Pvp_Arena_Battle_EndTime));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_ApplyStart, new EventHandler(Recv_S2C_Pvp_Arena_Battle_ApplyStart));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_CheckRoom, new EventHandler(Recv_S2C_Pvp_Arena_Battle_CheckRoom));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_CancelRoom, new EventHandler(Recv_S2C_Pvp_Arena_Battle_CancelRoom));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Apply, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Apply));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Response, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Response));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Someone, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Someone));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Use, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Use));
        PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Extend, new EventHandler(Recv_S2C_Pvp_Arena_Battle_Extend));
		
		PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Battle_Enemybot_End, new EventHandler(Recv_Pvp_Arena_Battle_enemybot_end));
		_defaultCamera = _cameraZoom;
		saveCameraZoom = _cameraZoom;
	
		isPlayKilltip = false;
	}

    void OnDestroy()
    {
        Instance = null;
    }
	
	/// <summary>
	/// Each getter reads a row from the global table on every access. Callers such as the
	/// countdowns treat the Note value as a whole number of seconds or a count.
	/// </summary>
	public int GetMaXSummonHeroCount
	{
		get
		{
			GlobalTableData data = Table<GlobalTableData>.GetProperty("PlunderMaxPeople");
			return data.Note;
		}
	}
	
	public int GetAcceptPlayerLeftTime
	{
		get
		{
			GlobalTableData data = Table<GlobalTableData>.GetProperty("PvpArenaAcceptPlayerLeftTime");
			return data.Note;
		}
	}
	
	// Time to keep sending packets ..
	public int GetExtendTime
	{
		get
		{
			// Ask_Pvp_CheckRoom compares this with elapsed real seconds to decide when to send
			// Extend while still in the CheckingRoom state.
			GlobalTableData data = Table<GlobalTableData>.GetProperty("PvpArenaAcceptPlayerExtend");
			return data.Note;
		}
	}
	
	// Total standby time
	public int GetRangeTime
	{
		get
		{
			// Upper limit in seconds, measured from pvpCheckRoomStartTime, for polling CheckRoom
			// before matching is declared failed.
			GlobalTableData data = Table<GlobalTableData>.GetProperty("PlunderMatchWait_Time");
			return data.Note;
		}
	}
	
	#region PvpArena grade
	public PvPGradeTableData PvpGrade
	{
		get
		{
			// No grade before the player's arena standing has come (the transcript boss's result screen asks at its start).
			if (_pvpArenaInfo == null) return null;
			// Finds the first grade row whose point band contains the current season points. Both
			// ends are inclusive because of the negated "Max < point" test. For example, 1200
			// points matches a row with ScuffleMinPoint 1000 and ScuffleMaxPoint 1200. Array.Find
			// returns null when no row fits.
			return Array.Find<PvPGradeTableData>(Table<PvPGradeTableData>.DataList, 
		                                     delegate(PvPGradeTableData rsh)
		                                     {
													return rsh.ScuffleMinPoint <= PvpArenaManager.Instance._pvpArenaInfo.cur_season_point && ! (rsh.ScuffleMaxPoint < PvpArenaManager.Instance._pvpArenaInfo.cur_season_point);
		                                     });
		}
	}
	#endregion
	
	/// <summary>
	/// Opening the arena screen is reply-driven: this only requests info, and
	/// Recv_S2C_Pvp_Arena_Info decides which screen to show.
	/// </summary>
	public void ShowPvpArenaUI()
	{		
		Send_C2S_Pvp_Arena_Info();
	}
	
	public void Send_C2S_Pvp_Arena_Info()
	{		
		C2S_PAInfo arenaInfo = new C2S_PAInfo();
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(arenaInfo, PacketType.Pvp_Arena_Info);
		// SendPacketWaitRequest is paired with ConnectUI.Instance.Hide in the reply handler, which
		// clears the waiting overlay.
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}
	
	/// <summary>
	/// Routes the same info reply by context, and the first matching case returns. The fight-rank
	/// screen only gets a refresh of rank and points. A visible login screen ignores the reply. An
	/// open shop only updates the info panel. Any other context switches to the lobby.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Info(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpArenaInfo = packet.GetBsonPacket<S2C_PAInfo>();

		// 대전일때 처리
		if(TopInfoUI.Instance && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kFightRankUI)
		{
			if(FightRankUI.Instance)
			{
				// Only the rank label is refreshed here; the lobby is not opened while the
				// fight-rank screen is showing.
				FightRankUI.Instance.RefreshMyRankInfo(_pvpArenaInfo.cur_season_rank, _pvpArenaInfo.cur_season_point);
			}
			return;
		}
		
		// 로그인 대기중일때는 다른 처리를 함.
		if(LoginMain.Instance && LoginMain.Instance.gameObject.activeInHierarchy) return;
		
		if(ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
		{
			if(PvpArenaInfoUI.Instance != null)
			{
				PvpArenaInfoUI.Instance.UpdateInfo();
			}
			return;
		}

		// 대전아레나 화면으로
		PvpArenaUI.Instance.ChangeState(PvpArenaUI.PvpArenaUIState.kPvpArenaLobby);
		PvpArenaMyReward.Instance.Hide();
		PvpArenaRewardList.Instance.Hide();
		TopInfoUI.Instance.Show();
	}
	
	
	public void Send_C2S_Pvp_Arena_Battle_Join()
	{
		int[] portionIds = null;
		if(HeroUIStatePvpArena.Instance != null)
		{
			// Drops empty potion slots before sending. For example, a selection of [3, 0, 7] sends
			// [3, 7]. portion_uids stays null when the hero screen does not exist.
			portionIds = Array.FindAll(HeroUIStatePvpArena.Instance.GetSelectPortion(), delegate(int portion) { return portion != 0; });
		}
		
		// Cleared so that the User_Info reply after Ready loads the scene instead of treating the
		// match as already running.
		_isPvpArenaStart = false;
		C2S_PAJoin join = new C2S_PAJoin();
		join.portion_uids = portionIds;
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(join, PacketType.Pvp_Arena_Battle_Join);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}

	/// <summary>
	/// Reply to the random-queue Join. Success connects the arena socket to the server and port
	/// given in the reply. The other results only show a message. In every case, a visible result
	/// screen is then hidden.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_Join(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpArenaJoin = packet.GetBsonPacket<S2C_PAJoin>();

		switch((PAJoinResult) _pvpArenaJoin.PAJoinResult)
		{
		case PAJoinResult.kSuccess:
				if(HeroUIStatePvpArena.Instance != null)
				{
					// 배틀서버에 접속 후 일정범위내의 가디어 UID를 수집
					_pvpArenaUserInfo.Clear();
					ArenaSocket.Instance.ConnectArenaServer(_pvpArenaJoin.pvp_server, _pvpArenaJoin.pvp_port);
					ConnectUI.Instance.Show();
				}
				break;
		case PAJoinResult.kInFriendPlayTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_InWar"));
				break;
		case PAJoinResult.kNotEnoughPlayPoint:
			// A visible result screen means this Join was a restart. That message box calls
			// PlayPointNotEnoughPlayPointGoBack by name on this gameObject to leave the arena.
			// From the lobby, the box offers BuyKey instead.
			if(PvpArenaResultUI.Instance.gameObject.activeInHierarchy)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage( "PvpArenaRestartNotEnoughPlayPoint" ), gameObject, "PlayPointNotEnoughPlayPointGoBack" );
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"), gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
			}
				break;
		case PAJoinResult.kNotRightTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderNot_Open"));
				break;
		default:
				MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", _pvpArenaJoin.PAJoinResult.ToString()));
				break;
		}
		
		if (PvpArenaResultUI.Instance.gameObject.activeInHierarchy) {
			PvpArenaResultUI.Instance.Hide();
		}
    }
	/// <summary>
	/// Sends ApplyStart according to the current state. Ready starts auto matching and moves to
	/// CheckingRoom. AskerConnect sends as the challenger, with self as apply_uid and BeAttackedUid
	/// as target_uid. FriendConnect sends as the invited user, with AttackUid as apply_uid and self
	/// as target_uid. Both direct paths then wait in Waitting. In any other state no packet is
	/// sent, but ConnectUI is still shown.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_ApplyStart()
	{
		ConnectUI.Instance.Show();
		Debug.Log("Apply Start : " + PvpCheckRoomState);

		if(PvpCheckRoomState == PvpCheckInfoState.Ready) {
			isAuto = true;
			PvpCheckRoomState = PvpCheckInfoState.CheckingRoom;
			HeroUIStatePvpArena.Instance.ChangePvpArenaState();
			C2S_Pvp_Arena_Battle_ApplyStart start = new C2S_Pvp_Arena_Battle_ApplyStart();
			start.uid = ClientSocket.Instance._loginResult.userID;
			start.isAuto = true;

			CPacket msg = new CPacket();
			msg.AddBsonPacket(start, PacketType.Pvp_Arena_Battle_ApplyStart);
			ArenaSocket.Instance.SendPacket(msg);

		} else if(PvpCheckRoomState == PvpCheckInfoState.AskerConnect) {
			isAuto = false;
			C2S_Pvp_Arena_Battle_ApplyStart start = new C2S_Pvp_Arena_Battle_ApplyStart();
			start.uid = ClientSocket.Instance._loginResult.userID;
			start.apply_uid = ClientSocket.Instance._loginResult.userID;
			start.target_uid = BeAttackedUid;
			start.isAuto = false;
			CPacket msg = new CPacket();
			msg.AddBsonPacket(start, PacketType.Pvp_Arena_Battle_ApplyStart);
			ArenaSocket.Instance.SendPacket(msg);

			PvpCheckRoomState = PvpCheckInfoState.Waitting;
			HeroUIStatePvpArena.Instance.ChangePvpArenaState();
		} else if(PvpCheckRoomState == PvpCheckInfoState.FriendConnect) {
			isAuto = false;
			C2S_Pvp_Arena_Battle_ApplyStart start = new C2S_Pvp_Arena_Battle_ApplyStart();
			start.uid = ClientSocket.Instance._loginResult.userID;
			start.apply_uid = AttackUid;
			start.target_uid = ClientSocket.Instance._loginResult.userID;
			start.isAuto = false;
			CPacket msg = new CPacket();
			msg.AddBsonPacket(start, PacketType.Pvp_Arena_Battle_ApplyStart);
			ArenaSocket.Instance.SendPacket(msg);

			PvpCheckRoomState = PvpCheckInfoState.Waitting;
			HeroUIStatePvpArena.Instance.ChangePvpArenaState();
		}
		AccountUI.Instance.SetAdvBeforeLevel();
	}
	/// <summary>
	/// Reply to ApplyStart. The robot tallies are cleared first, so a previous match's kills and
	/// deaths cannot leak into this one. A success with isBot enters robot mode at once. A success
	/// that is not ready starts polling. A success that is ready sends Ready immediately. Any
	/// failure returns to Ready.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_ApplyStart(CPacket packet)
	{
		ConnectUI.Instance.Hide();

		if(ChattingUI.Instance.gameObject.activeSelf) {
			ChattingUI.Instance.OnClickExit();
		}

		applyStartPacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_ApplyStart>();
		
		#region set pvp rule
		b_IsRobotMode = false;
		m_KillCountRobotMode = 0;
		m_DeathCountRobotMode = 0;
		#endregion
		
		switch((PAJoinResult)applyStartPacket.result) {
		case PAJoinResult.kSuccess:
			if(applyStartPacket.isBot){
				b_IsRobotMode = applyStartPacket.isBot;
				// The poller is stopped by name, since robot mode never needs room checks.
				// HeroInven is then refreshed for the local party.
				StopCoroutine("Ask_Pvp_CheckRoom");				
				isSendCheckRoom = false;
                PvpCheckRoomState = PvpCheckInfoState.EnterRoom;						
				StartRobotState();
				HeroInven.Instance.Send_C2S_Hero_Inven(true);
			}
			else
			{
				if(applyStartPacket.is_ready == false) {
					// Marks the start of the GetRangeTime window. The coroutine is stopped by name
					// before being restarted, so repeated ApplyStart replies never leave two
					// pollers sending CheckRoom.
					pvpCheckRoomStartTime = Time.realtimeSinceStartup;
					isSendCheckRoom = true;
					StopCoroutine("Ask_Pvp_CheckRoom");
					StartCoroutine("Ask_Pvp_CheckRoom");
				} else {
					PvpCheckRoomState = PvpCheckInfoState.EnterRoom;
					HeroUIStatePvpArena.Instance.ChangePvpArenaState();
					
					isSendCheckRoom = false;
					StopCoroutine("Ask_Pvp_CheckRoom");
					
					Debug.Log("Ready State : " + PvpCheckRoomState);
				
					Send_C2S_Pvp_Arena_Battle_Ready();
				}
			}
			break;
		case PAJoinResult.kNotEnoughPlayPoint:
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"));
				setStateReady();
			}	
			break;
		default:
				setStateReady();
			break;
		}
	}
	
	/// <summary>
	/// Sent by the poller every 5 seconds. The ConnectUI overlay stays up until the CheckRoom reply
	/// hides it.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_CheckRoom()
	{
		ConnectUI.Instance.Show();
		C2S_Pvp_Arena_Battle_CheckRoom checkRoom = new C2S_Pvp_Arena_Battle_CheckRoom();
		checkRoom.uid = ClientSocket.Instance._loginResult.userID;
				
		CPacket msg = new CPacket();
		msg.AddBsonPacket(checkRoom, PacketType.Pvp_Arena_Battle_CheckRoom);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	/// <summary>
	/// Acts only when the room reports is_ready. apply == 0 means matching failed. Otherwise the
	/// client enters the room and starts the per-second wait countdown from end_time_seconds. A
	/// success that is not ready changes nothing, so polling continues.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_CheckRoom(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		checkRoomPacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_CheckRoom>();
		PAJoinResult result = (PAJoinResult)checkRoomPacket.result;
		
		switch(result) {
			case PAJoinResult.kSuccess:
				// is ready
				if(checkRoomPacket.is_ready == true) {
					
					isSendCheckRoom = false;
					
					if(checkRoomPacket.apply == 0) {
						setStateReady();
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingFailTip"));
						StopCoroutine("Ask_Pvp_CheckRoom");
						return;
					} else {
						PvpCheckRoomState = PvpCheckInfoState.EnterRoom;
						HeroUIStatePvpArena.Instance.ChangePvpArenaState();
					
						pvpWaitPlayerTime = checkRoomPacket.end_time_seconds;
					
						if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIPvpArena)
						{
							Debug.Log("Ready from CheckRoom!!!");
							// Send_C2S_Pvp_Arena_Battle_Ready cancels the countdown timers, and
							// InvokeRepeating then starts waitPlayerTime again. That timer runs
							// until the Ready reply's setStateReady cancels it, or until it
							// expires.
							Send_C2S_Pvp_Arena_Battle_Ready(); // only respon this user
						}
						else MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingSucceedTip"));
						InvokeRepeating("waitPlayerTime", 0, 1);
						StopCoroutine("Ask_Pvp_CheckRoom");
					}
				}
			break;
			
			default:
				MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", checkRoomPacket.result.ToString()));
				setStateReady();
			break;
		}
		
		if (PvpArenaResultUI.Instance.gameObject.activeInHierarchy) {
			PvpArenaResultUI.Instance.Hide();
		}
	}
	
	/// <summary>
	/// Called once per second, with the first call at delay 0. For example, with end_time_seconds
	/// 10 the value reaches 0 after about 9 seconds. Expiry shows the overtime tip, resets the
	/// state and closes the arena socket.
	/// </summary>
	private void waitPlayerTime() {
		pvpWaitPlayerTime--;
		
		if(pvpWaitPlayerTime <= 0) {
			CancelInvoke("waitPlayerTime");
			
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingOverTimeTip"));
			isSendCheckRoom = false;
			setStateReady();
			StopCoroutine(Ask_Pvp_CheckRoom());
			ArenaSocket.Instance.CloseSocket();
		}
	}
	
	/// <summary>
	/// Full teardown of a pending match: the room wait timer, the polling flag, the UI state and
	/// the arena socket. The robot-mode exit and the robot-end reply also call it.
	/// </summary>
	public void CancelAutoWait() {
		CancelInvoke("waitPlayerTime");
		isSendCheckRoom = false;
		setStateReady();
		StopCoroutine(Ask_Pvp_CheckRoom());
		ArenaSocket.Instance.CloseSocket();
	}
	
	public void Send_C2S_Pvp_Arena_Battle_Extend()
	{
		C2S_Pvp_Arena_Battle_Extend extend = new C2S_Pvp_Arena_Battle_Extend();
		CPacket msg = new CPacket();
		// Reads apply_useruid from the ApplyStart reply, so this works only after that reply has
		// been cached.
		extend.apply_useruid = applyStartPacket.apply_useruid;
		msg.AddBsonPacket(extend, PacketType.Pvp_Arena_Battle_Extend);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	
	/// <summary>
	/// Reply to Extend. When the server gives a bot, robot mode starts at once if the hero screen
	/// is open. Otherwise the client waits ArenaMatchingWaitTime seconds through waitPlayerTime. A
	/// ready non-bot room sends Ready. Failure codes are ignored, and the poller continues until
	/// its range limit.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_Extend(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		extendPacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_Extend>();
		PAJoinResult result = (PAJoinResult)extendPacket.result;
		
		switch(result) {
			case PAJoinResult.kSuccess:
				// is ready
				if(extendPacket.isBot==true){
					b_IsRobotMode = extendPacket.isBot;
					StopCoroutine("Ask_Pvp_CheckRoom");	
					isSendCheckRoom = false;
                    PvpCheckRoomState = PvpCheckInfoState.EnterRoom;		
		    		HeroUIStatePvpArena.Instance.ChangePvpArenaState();
                    pvpWaitPlayerTime = Table<GlobalTableData>.GetProperty("ArenaMatchingWaitTime").Note;
				
					if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIPvpArena)
					{
						Debug.Log("Ready from CheckRoom!!!");
						StartRobotState();	
						// The robot match starts right away, so there is nothing left to wait for
						// and the counter is zeroed.
						pvpWaitPlayerTime = 0;
					}
					else
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingSucceedTip"));
						InvokeRepeating("waitPlayerTime", 0, 1);			
					}
				}
				else
				{
					if(extendPacket.is_ready == true) {
						isSendCheckRoom = false;
                    	PvpCheckRoomState = PvpCheckInfoState.EnterRoom;
					
						HeroUIStatePvpArena.Instance.ChangePvpArenaState();
					
						StopCoroutine("Ask_Pvp_CheckRoom");
					
						Debug.Log("Ready from Extend!!!");
						Send_C2S_Pvp_Arena_Battle_Ready();
					}
				}
			break;
		}
	}

	/// <summary>
	/// Challenge timeout: shows the overtime tip, resets the state and closes the arena socket.
	/// </summary>
	public void CancelChallengeSomeone() {
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingOverTimeTip"));
		setStateReady();
		isSendCheckRoom = false;
		StopCoroutine(Ask_Pvp_CheckRoom());
		ArenaSocket.Instance.CloseSocket();
	}

	public void Send_C2S_Pvp_Arena_Battle_CancelRoom()
	{
		C2S_Pvp_Arena_Battle_CancelRoom Room = new C2S_Pvp_Arena_Battle_CancelRoom();		
		// Needs the Ready reply's user_uid, so the room can be cancelled only after Ready.
		Room.user_id = _pvpArenaReady.user_uid;
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(Room, PacketType.Pvp_Arena_Battle_CancelRoom);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}
	
	/// <summary>
	/// Success needs no action. Any other result only shows the raw error code.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_CancelRoom(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		cancelRoomPacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_CancelRoom>();
		PAJoinResult result = (PAJoinResult)cancelRoomPacket.result;
		
		switch(result) {
		case PAJoinResult.kSuccess:
			
			break;
		default:
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", cancelRoomPacket.result.ToString()));
			break;
		}
	}
	
// challenge dude request
	public void Send_C2S_Pvp_Arena_Battle_Someone(string name)
	{
		// Challenging one's own nickname is silently skipped. The wait-for-answer countdown starts
		// before the request leaves, so the challenger gives up after GetAcceptPlayerLeftTime
		// seconds even without a reply.
		if(name!=UserInfo.Instance.UserInfoData.nickname)
		{
			playerResponseWaitAccept();
			C2S_Pvp_Arena_Battle_Someone someone = new C2S_Pvp_Arena_Battle_Someone();		
			someone.target_name = name;
		
			CPacket msg = new CPacket();
			msg.AddBsonPacket(someone, PacketType.Pvp_Arena_Battle_Someone);
			ClientSocket.Instance.SendPacketWaitRequest(msg);
		}
	}

	/// <summary>
	/// Reply to a challenge request. BeAttackedUid is stored even on failure. Any non-zero result
	/// first resets to Ready, which also cancels the countdown started by playerResponseWaitAccept,
	/// and then picks a message. Success moves to WaitAccept.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_Someone(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		battleSomeonePacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_Someone>();
		
		BeAttackedUid = battleSomeonePacket.target_uid;
		
		if(battleSomeonePacket.result != 0) setStateReady();

		switch((BattleSomeoneResult)battleSomeonePacket.result) {
		case BattleSomeoneResult.kSuccess:
				PvpCheckRoomState = PvpCheckInfoState.WaitAccept;
				HeroUIStatePvpArena.Instance.ChangePvpArenaState();
				break;
			
			case BattleSomeoneResult.kNotExist:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_ErrorRoleId"));
				break;
			
			case BattleSomeoneResult.kNotOnLine:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_NotOnline"));
				break;
			
			case BattleSomeoneResult.kSearchTimeRange:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_Searchontime"));
				break;
			
			case BattleSomeoneResult.kInPlayTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_InWar"));
				break;
			
			case BattleSomeoneResult.kNotEnoughPoint:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"));
				break;
			
			case BattleSomeoneResult.kNotCorrectTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderNot_Open"));
				break;
			
			case BattleSomeoneResult.kRefuseTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_RepeatInvitation"));
				break;
			
			case BattleSomeoneResult.kNotOpen:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_NoUnlock"));
				break;
			
			case BattleSomeoneResult.kTimeLimit:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_Limits"));
				break;
			
			default:
				Debug.Log("Error. Code : {0}" + battleSomeonePacket.result.ToString());
				break;
		}
	}
	
	/// <summary>
	/// Incoming challenge. The challenger's name and uid are stored first, because the Response
	/// packet needs AttackUid.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_Apply(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		applyPacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_Apply>();
		
		AttackName = applyPacket.apply_nickname;
		AttackUid = applyPacket.apply_uid;

		// The refusal also resets the state to Ready, and the return comes before any countdown
		// starts.
		if(PlayerManager.Instance._bBattleStart) { // 전투중일 때 강제 취소.
			playerResponseRefuse();
		
			return;
		}
		
		// The accept and refuse buttons call playerResponseAccept and playerResponseRefuse by name
		// on this gameObject, so those private methods must keep their names.
		MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("Scuffle_InviteSuccess"), AttackName),
			gameObject,
			"playerResponseAccept",
			InGameMessageTable.GetPropertyFromLanguage("Scuffle_Accept"),
			gameObject,
			"playerResponseRefuse",
			InGameMessageTable.GetPropertyFromLanguage("Scuffle_Refuse")
			);
		
		// Other countdowns are cancelled first, so only the accept countdown runs while the box is
		// open.
		cancelAllCountTimer();
		pvpAcceptPlayerTime = GetAcceptPlayerLeftTime;
		InvokeRepeating("CalculateAcceptTime", 0, 1);

		HeroUIStatePvpArena.Instance.AcceptTimeBegin();
	}
	
	private void playerResponseAccept() {
		// Response code 0 accepts and 1 refuses. The same values are sent by playerResponseRefuse.
		Send_C2S_Pvp_Arena_Battle_Response(0);
		PvpCheckRoomState = PvpCheckInfoState.AccepteInvite;
	}
	
	private void playerResponseRefuse() {
		Send_C2S_Pvp_Arena_Battle_Response(1);
		setStateReady();
	}
	
	/// <summary>
	/// Runs each second from the moment the box opens. With 10 seconds, it expires about 9 seconds
	/// later. It then hides the message box so that a late accept cannot be sent, and closes the
	/// arena socket.
	/// </summary>
	private void CalculateAcceptTime() {
		pvpAcceptPlayerTime--;
		if(pvpAcceptPlayerTime <= 0) {
			CancelInvoke("CalculateAcceptTime");
			
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingOverTimeTip"));
			setStateReady();
			
			MessageBoxUI.Instance.Hide();
			ArenaSocket.Instance.CloseSocket();
		}
	}
	
	/// <summary>
	/// Challenger-side timer, started from Send_C2S_Pvp_Arena_Battle_Someone. A failed Someone
	/// reply cancels it, and setStateReady does so too.
	/// </summary>
	private void playerResponseWaitAccept() {
		cancelAllCountTimer();
		pvpWaitAcceptTime = GetAcceptPlayerLeftTime;
		InvokeRepeating("CalculateWaitAcceptTime", 0, 1);
		HeroUIStatePvpArena.Instance.AcceptTimeBegin();
	}
	
	private void CalculateWaitAcceptTime() {
		pvpWaitAcceptTime--;
		if(pvpWaitAcceptTime <= 0) {
			CancelInvoke("CalculateWaitAcceptTime");
			
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingOverTimeTip"));
			setStateReady();
			
			ArenaSocket.Instance.CloseSocket();
		}
	}
	
	// 사용자의 응답
	public void Send_C2S_Pvp_Arena_Battle_Response(int response)
	{
		// AttackUid must have been set by Recv_S2C_Pvp_Arena_Battle_Apply, so this is sent only in
		// answer to an incoming challenge.
		C2S_Pvp_Arena_Battle_Response resp = new C2S_Pvp_Arena_Battle_Response();		
		resp.apply_uid = AttackUid;
		resp.response = response;
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(resp, PacketType.Pvp_Arena_Battle_Response);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}
	
	/// <summary>
	/// Both sides of a challenge receive this reply. The battle address is stored before any
	/// checks. A client already back in Ready ignores the reply. When userid is not the local user,
	/// this client moves to FriendConnect. When it is the local user, the result code picks between
	/// AskerConnect and a message.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_Response(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		responseSomeonePacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_Response>();
		
		ChallengeIp = responseSomeonePacket.pvp_ip;
		ChallengePort = responseSomeonePacket.pvp_port;
		
		if(PvpCheckRoomState == PvpCheckInfoState.Ready) {
			setStateReady();
			return;
		}

		// The reset happens before the uid check. A reply whose userid is another user's still
		// moves to FriendConnect after this reset.
		if(responseSomeonePacket.result != 0) setStateReady();
		if(responseSomeonePacket.userid != ClientSocket.Instance._loginResult.userID) {
			PvpCheckRoomState = PvpCheckInfoState.FriendConnect;
			HeroUIStatePvpArena.Instance.ChangePvpArenaState();
			return;
		}

		switch((ResponseResult)responseSomeonePacket.result) {
		case ResponseResult.kSuccess:
			PvpCheckRoomState = PvpCheckInfoState.AskerConnect;
			HeroUIStatePvpArena.Instance.ChangePvpArenaState();
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_AcceptInvitationg"));
			break;
			
		case ResponseResult.kRefuse:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_RefuseInvite"));
			break;
			
		case ResponseResult.kNotOnline:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_NotOnline"));
			break;
		
		case ResponseResult.kNotEnoughPoint:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"));
			break;

		case ResponseResult.kNoPlayRecord:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_ErrorRoleId"));
			break;
		
		default:
			Debug.Log("Error. Code : " + responseSomeonePacket.result.ToString()); 
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_InWar"));
			break;
		}
	}
	
	/// <summary>
	/// Central reset used by every failure and timeout path. It returns to Ready, cancels all three
	/// countdown timers and the UI countdown, and lowers the polling flag. A running
	/// Ask_Pvp_CheckRoom sees the flag at its next tick and exits.
	/// </summary>
	public void setStateReady() {
		PvpCheckRoomState = PvpCheckInfoState.Ready;
		HeroUIStatePvpArena.Instance.ChangePvpArenaState();
		cancelAllCountTimer();
		isSendCheckRoom = false;
	}
	
	public void Send_C2S_Pvp_Arena_Battle_Use()
	{
		// Same potion filtering as the Join send, but for a direct-challenge match.
		// Recv_S2C_Pvp_Arena_Battle_Use then connects to the stored ChallengeIp and ChallengePort.
		int[] portionIds = null;
		if(HeroUIStatePvpArena.Instance != null)
		{
			portionIds = Array.FindAll(HeroUIStatePvpArena.Instance.GetSelectPortion(), delegate(int portion) { return portion != 0; });
		}
		
		_isPvpArenaStart = false;
		C2S_Pvp_Arena_Battle_Use join = new C2S_Pvp_Arena_Battle_Use();
		join.portion_uids = portionIds;
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(join, PacketType.Pvp_Arena_Battle_Use);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}

	/// <summary>
	/// Unlike Join, whose reply carries the server address, this reply connects to the address
	/// saved from the earlier Response.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_Use(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		useSomeonePacket = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_Use>();

		switch((PAJoinResult)useSomeonePacket.result)
		{
		case PAJoinResult.kSuccess:
				if(HeroUIStatePvpArena.Instance != null)
				{
					_pvpArenaUserInfo.Clear();
					ArenaSocket.Instance.ConnectArenaServer(ChallengeIp, ChallengePort);
					ConnectUI.Instance.Show();
				}
				break;
		case PAJoinResult.kNotEnoughPlayPoint:
				if(PvpArenaResultUI.Instance.gameObject.activeInHierarchy)
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArenaRestartNotEnoughPlayPoint"), gameObject, "PlayPointNotEnoughPlayPointGoBack");
				}
				else
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valuePvpArenaNeedKey"), gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
				}
				break;
		case PAJoinResult.kNotRightTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderNot_Open"));
				break;
		default:
				MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", useSomeonePacket.result.ToString()));
				break;
		}
		
		if (PvpArenaResultUI.Instance.gameObject.activeInHierarchy) {
			PvpArenaResultUI.Instance.Hide();
		}
    }
	
	/// <summary>
	/// Polls every 5 seconds while isSendCheckRoom is set. Within GetRangeTime seconds it sends
	/// CheckRoom, and in CheckingRoom it also sends Extend once every GetExtendTime seconds. For
	/// example, with a range of 60 and an extend time of 20, CheckRoom goes out at 5 through 55
	/// seconds and Extend at 20 and 40. At 60 seconds matching fails.
	/// </summary>
	IEnumerator Ask_Pvp_CheckRoom() {
		float extendTime = Time.realtimeSinceStartup;
		
		while(true) {
			yield return new WaitForSeconds(5.0f);
			
			if(isSendCheckRoom) {
				if(Time.realtimeSinceStartup - pvpCheckRoomStartTime < GetRangeTime) {
					Send_C2S_Pvp_Arena_Battle_CheckRoom();
				
					if(PvpCheckRoomState == PvpCheckInfoState.CheckingRoom
					&& Time.realtimeSinceStartup - extendTime >= GetExtendTime) {
						extendTime = Time.realtimeSinceStartup;
						Send_C2S_Pvp_Arena_Battle_Extend();
					}
				} else {
					isSendCheckRoom = false;
					setStateReady();
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpArena_MatchingFailTip"));
					
					ArenaSocket.Instance.CloseSocket();
					StopCoroutine(Ask_Pvp_CheckRoom());
					yield break;
				}
			} else {
				// In robot mode the Ready reset is skipped, because the room state has already
				// moved to EnterRoom.
				if(!b_IsRobotMode){ 
					setStateReady();
				}
				yield break;
			}
		}
	}

	
	/// <summary>
	/// Restarts the announcement loop by name, so calling it again never runs two announcement
	/// loops.
	/// </summary>
	public void StartTimeInfo()
	{
		StopCoroutine("Notify_Pvp_Arena_Msg");
		StartCoroutine( "Notify_Pvp_Arena_Msg" );
	}

	/// <summary>
	/// Checks once a minute. At the first check inside a battle window, it queues the start
	/// announcement once and stops itself.
	/// </summary>
	private IEnumerator Notify_Pvp_Arena_Msg()
	{
		while(true)
		{
			yield return new WaitForSeconds( 60.0f );
			if( IsPvpBattleTime() )
			{
				RollSubtitlesManager.Instance.EnqueueTitles( InGameMessageTable.GetPropertyFromLanguage( "PvpArena_StartAnnouncement" ) );
				StopCoroutine("Notify_Pvp_Arena_Msg");
			}
		}
	}

	/// <summary>
	/// Each table string is split at its midpoint: the first half is the start, one separator
	/// character is skipped, and the next half is the end. For example, "12:00-13:00" has length
	/// 11, so the start is "12:00" and the end is Substring(6, 5), "13:00". Time-only strings parse
	/// onto the current date. The check uses server time and is inclusive at both ends. Each call
	/// also sets the lobby flag IsPvpAndBossTime.
	/// </summary>
	public bool IsPvpBattleTime()
	{
		TownLobbyUI.Instance.IsPvpAndBossTime = true;
		DateTime now = DateTime.Now;		
		string times = Table<GlobalTableData>.GetProperty("PlunderProceed_Time1").StringNote;
		string starttime = times.Substring( 0, times.Length / 2 );
		string endtime = times.Substring( times.Length / 2 + 1, times.Length / 2 );
		DateTime firstStart = DateTime.Parse( starttime );
		DateTime firstEnd = DateTime.Parse( endtime );

		string times2 = Table<GlobalTableData>.GetProperty("PlunderProceed_Time2").StringNote;
		string startendtime = times2.Substring( 0, times2.Length / 2 );
		string EndTime = times2.Substring( times2.Length / 2 + 1, times2.Length / 2 );
		DateTime secondStart = DateTime.Parse( startendtime );
		DateTime secondEnd = DateTime.Parse( EndTime );

		DateTime serverTime = GameUtil.GetServerTime();

		now = serverTime;
		

		return 	(now >= firstStart && now <= firstEnd) || (now >= secondStart && now <= secondEnd);
	}

	/// <summary>
	/// Message-box callback for a restart without enough points. It leaves the result screen,
	/// returns to town, refreshes arena info and closes the arena socket.
	/// </summary>
	void PlayPointNotEnoughPlayPointGoBack()
	{
		PvpArenaResponUI.Instance.gameObject.SetActive( false );
		Instance.StopPlayerDeadCoroutine();
		Instance.Send_C2S_Pvp_Arena_Info();
		PlayerManager.Instance.ClearHero();
		TownInfo.Instance.LoadTownWithPvpArenaPlay();
		ArenaSocket.Instance.CloseSocket();
		PvpArenaBattleUI.Instance.Hide();
	}
	
	#region Pvp Arena Packet
	/// <summary>
	/// The overlay is hidden and then shown again, so a fresh wait starts for this request. Most
	/// calls go out during battle to rebuild missing users.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_User_Info()
	{
		ConnectUI.Instance.Hide();
		C2S_PAAllUserHeroInfo user_info = new C2S_PAAllUserHeroInfo();
		CPacket msg = new CPacket();
		msg.AddBsonPacket(user_info, PacketType.Pvp_Arena_Battle_User_Info);
		ArenaSocket.Instance.SendPacket(msg);
		ConnectUI.Instance.Show();
	}
	
	/// <summary>
	/// Two-phase reply handler. The first reply after Ready sets _isPvpArenaStart, hides the hero
	/// screen, clears characters and loads the "Scuffle" scene. PvpArenaSceneLoadComplete then asks
	/// again. Later replies spawn every listed user who has no local character yet.
	/// </summary>
	public void Recv_S2C_Pvp_Arena_Battle_User_Info(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpArenaAllUserHeroInfo = packet.GetBsonPacket<S2C_PAAllUserHeroInfo>();
		
		PvpArenaRankUI.Instance.Hide();
		
		if(_isPvpArenaStart)
		{			
			for(int i = 0; i < _pvpArenaAllUserHeroInfo.user_info_list.Length; i++)
			{
				// The local user is skipped. A user counts as present if any character carries
				// that uid, so the user is not recreated.
				if(_pvpArenaReady.user_uid != _pvpArenaAllUserHeroInfo.user_info_list[i].user_uid)
				{
					Character _pvpCharacter = CharacterManager.Instance.GetPvpCharacter(_pvpArenaAllUserHeroInfo.user_info_list[i].user_uid);
					
					if(_pvpCharacter == null)
					{
						CreateOtherUserInfo(_pvpArenaAllUserHeroInfo.user_info_list[i]);
					}
				}
			}
			PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
		}
		else
		{
			_isPvpArenaStart = true;
			HeroUIStatePvpArena.Instance.HideAfterPacket();
			CharacterManager.Instance.ClearCharacter();
			LoadingUI.Instance.LoadSecene("Scuffle", LoadingUI.LoadingUIState.kPvpArena, String.Empty);
		}
				
		if(HeroUIManager.Instance != null && HeroUIStatePvpArena.Instance != null)
		{
			HeroUIStatePvpArena.Instance.Hide();
			HeroUIManager.Instance.Hide();
		}
	}
	
	/// <summary>
	/// Builds the battle scene after loading. It swaps the scene camera for the BattleMainCamera
	/// prefab but keeps its background colour. It spawns the local party at the server-given zone,
	/// fills randomList with the remaining zones, and then spawns opponents. In robot mode they
	/// come from the cached packet; otherwise User_Info and Start are requested.
	/// </summary>
	public void PvpArenaSceneLoadComplete()
	{			
		SummonHeroList.Clear();
		
		// set initilize camera zoom
		_cameraZoom = _defaultCamera;
		
		GlobalTable.PreloadEffect();
		
		
		_mainCameraObj = Camera.main.gameObject;
		Color defaultCameraColor = Camera.main.backgroundColor;
		Destroy(_mainCameraObj);
		
		GameObject camera = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		
		_mainCameraObj = (GameObject) Instantiate(camera, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
		
		Camera.main.backgroundColor = defaultCameraColor;
		
		BattleManager.Instance.StartBattle(BattleTypeEnum.kPvpArena);
		
		GameObject moveTarget = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
		_moveTargetEffect = (GameObject) Instantiate(moveTarget);
		_moveTargetEffect.SetActive(false);
		
		// randomList must be rebuilt after this call and before any CreateOtherUserInfo, so that
		// enemies never share the local start zone.
		PlayerManager.Instance.CreatePvpArenaPlayerParty(_pvpArenaReady.start_zone_index); // start position
		randomList.Clear();
		
		PvpArenaBattleUI.Instance.isFirstShow = true;
		
		// For example, with 8 start positions and start_zone_index 2, randomList becomes [0, 1, 3,
		// 4, 5, 6, 7].
		for(int i = 0; i < PvpArenaPositionInfo.Instance.StartPosition.Length; i++) // random list
		{
			if(i != _pvpArenaReady.start_zone_index) randomList.Add(i);
		}
		
		if(PvpArenaBattleUI.Instance != null)
		{
			PvpArenaBattleUI.Instance.InitScore();
			PvpArenaBattleUI.Instance.ResetCountDownPanel();
			
			PvpArenaBattleUI.Instance._label_Last_Time.gameObject.SetActive(false);
		}
		
		
		
		if(b_IsRobotMode && otherUserHeroInfo != null)
		{
			for(int i=0; i<otherUserHeroInfo.user_infos.Length; i++)
			{
				CreateOtherUserInfo(otherUserHeroInfo.user_infos[i]);
			}
			PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
		
		}
		else
		{
			Send_C2S_Pvp_Arena_Battle_User_Info();
			Send_C2S_Pvp_Arena_Battle_Start();
		}
		
		if(GuildUIWithJoin.Instance != null && GuildUIWithJoin.Instance.gameObject.activeInHierarchy) GuildUIWithJoin.Instance.Hide();
		if(MessageBoxUI.Instance != null && MessageBoxUI.Instance.gameObject.activeInHierarchy) MessageBoxUI.Instance.Hide();
	}
	
	public void Send_C2S_Pvp_Arena_Battle_Ready()
	{
		// Cancels the room-wait and accept countdowns before entering the room, so their expiry
		// handlers do not close the arena socket mid-join.
		cancelAllCountTimer();
		
		ConnectUI.Instance.Show();
		C2S_Pvp_Arena_Battle_Ready ready = new C2S_Pvp_Arena_Battle_Ready();
		ready.uid = ClientSocket.Instance._loginResult.userID;
		ready.isAuto = isAuto;
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(ready, PacketType.Pvp_Arena_Battle_Ready);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	/// <summary>
	/// CancelInvoke matches by method name, so renaming waitPlayerTime, CalculateWaitAcceptTime or
	/// CalculateAcceptTime would leave their timers running.
	/// </summary>
	private void cancelAllCountTimer() {
		CancelInvoke("waitPlayerTime");
		CancelInvoke("CalculateWaitAcceptTime");
		CancelInvoke("CalculateAcceptTime");
		HeroUIStatePvpArena.Instance.CancelCountDown();
	}
	
	/// <summary>
	/// On result 0, the reply becomes the local battle identity, and a User_Info request follows,
	/// which loads the scene. The state returns to Ready on both outcomes, which also stops the
	/// room timers.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_Ready(CPacket packet)
	{
		if(packet != null)
		{
			ConnectUI.Instance.Hide();
			_pvpArenaReady = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_Ready>();
			
			if(_pvpArenaReady.result == 0)
			{
				ConnectUI.Instance.Show();
				Send_C2S_Pvp_Arena_Battle_User_Info();
				setStateReady();
			}
			else
			{
				setStateReady();
				MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", _pvpArenaReady.result));
			}
		}
	}
	
	/// <summary>
	/// Announces the local party. It sends three HeroPosInfo entries taken from the selected party:
	/// each has its own HP, but all share the position of the play character. The party array is
	/// kept in m_HeroUID for later Move packets, so this must run before SendPvpCharacterInfo
	/// streams moves.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_Start()
	{
		C2S_PAStart start = new C2S_PAStart();
		start.user_uid = _pvpArenaReady.user_uid;
		
		start.heroposinfo= new HeroPosInfo[3];
		
		int partyNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
		int[] party = HeroInven.Instance.HeroInvenData.party[partyNum];
		m_HeroUID = party;
		for(int i=0; i<3; i++)
		{
			start.heroposinfo[i] = new HeroPosInfo();								
			start.heroposinfo[i].hp = (int)PlayerManager.Instance.GetHeorWithHeroUID(party[i])._hp;
			start.heroposinfo[i].x = PlayerManager.Instance.GetPlayCharacter().transform.localPosition.x;
			start.heroposinfo[i].y = PlayerManager.Instance.GetPlayCharacter().transform.localPosition.y;
			start.heroposinfo[i].z = PlayerManager.Instance.GetPlayCharacter().transform.localPosition.z;
			start.heroposinfo[i].herouid = party[i];
		}
		start.play_hero_index = party[0];
		
		CPacket msg = new CPacket();
		msg.AddBsonPacket(start, PacketType.Pvp_Arena_Battle_Start);
		ArenaSocket.Instance.SendPacket(msg);
		ConnectUI.Instance.Show();
		_isDead = false;
	}
	
	/// <summary>
	/// StopAllCoroutines clears anything left over, including the matchmaking poller. Then the
	/// one-shot user check, the match countdown and the position streaming start. ChangeHero with
	/// index 0 and isRebirth true announces the active hero, and a buff pickup is spawned when the
	/// server sends one.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_Start(CPacket packet)
	{
		if(packet != null)
		{
			ConnectUI.Instance.Hide();
			_pvpArenaStart = packet.GetBsonPacket<S2C_PAStart>();
			_isPvpArenaStart = true;
			StopAllCoroutines();
			StartCoroutine("CheckUserInfo");
			StartCoroutine("PlayTimeCountDown", _pvpArenaStart.end_time_seconds);
			StartCoroutine("SendPvpCharacterInfo");
			if(PlayerManager.Instance.GetPlayCharacter()!=null)
			{
				Send_C2S_Pvp_Arena_Battle_ChangeHero(0, (int)PlayerManager.Instance.GetPlayCharacter()._hp, PlayerManager.Instance.GetPlayCharacter().transform.localPosition, true);
			}
			
			Debug.Log(" ==================== buffId : "+_pvpArenaStart.buffId);
			
			if(_pvpArenaStart.buffId != 0) PvpArenaBattleUI.Instance.SetCreateBuff(_pvpArenaStart.buffId);
		}
		else
		{
			Debug.Log("PAStart Packet Data err");
		}
	}
	
	/// <summary>
	/// One retry: if no user list has arrived one second after Start, the list is requested again.
	/// </summary>
	private IEnumerator CheckUserInfo()
	{
		yield return new WaitForSeconds(1.0f);
		
		if(_pvpArenaAllUserHeroInfo.user_info_list.Length == 0)
		{
			Send_C2S_Pvp_Arena_Battle_User_Info();
		}
	}
	
	/// <summary>
	/// Streams the local party every 0.5 seconds while a play character exists and the battle runs.
	/// Each tick takes one of three cases. An active path sends Move. A changed destination sends
	/// Move and waits an extra 0.2 seconds. Otherwise skipCount is raised, and after 7 quiet ticks
	/// (about 3.5 seconds) a Move is sent anyway as a heartbeat. An idle hero also reports
	/// ChangeIdle, which is throttled separately.
	/// </summary>
	private IEnumerator SendPvpCharacterInfo()
	{
		int skipCount = 0;
		while(PlayerManager.Instance.GetPlayCharacter() && _isPvpArenaStart)
		{
			
			if(PlayerManager.Instance.GetPlayCharacter() && !PlayerManager.Instance.GetPlayCharacter().IsDead)
			{
				if(PlayerManager.Instance.GetPlayCharacter().NavAgent.hasPath)
				{
					pos = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
					Send_C2S_Pvp_Arena_Battle_Move();
				}
				else if(pos != PlayerManager.Instance.GetPlayCharacter().NavAgent.destination) {
					pos = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
					
					Send_C2S_Pvp_Arena_Battle_Move();
					yield return new WaitForSeconds(0.2f);
				}
				else {
					skipCount++;
					
					if(skipCount > 6) {
						pos = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
						
						Send_C2S_Pvp_Arena_Battle_Move();
						skipCount = 0;
					}
				}
				
				if(PlayerManager.Instance.GetPlayCharacter() != null
				&& PlayerManager.Instance.GetPlayCharacter()._currentState != null 
				&& PlayerManager.Instance.GetPlayCharacter()._currentState.StateType == CharacterStateType.eIdle)
				{
					Send_C2S_Pvp_Arena_Battle_ChangeIdle(((HeroCharacter)PlayerManager.Instance.GetPlayCharacter())._heroInfo.uid);
				}
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	/// <summary>
	/// Last destination reported in a Move packet. The streaming coroutine compares against it to
	/// detect a changed destination.
	/// </summary>
	private Vector3 pos = Vector3.zero;
	/// <summary>
	/// Reads m_HeroUID, which Send_C2S_Pvp_Arena_Battle_Start sets. Unlike Start, each of the three
	/// heroes reports its own position.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_Move()
	{
		CPacket msg = new CPacket();
		C2S_PAMove move = new C2S_PAMove();
		

		move.heroposinfo= new PvpHeroPos[3];
		
		for(int i=0; i<3; i++)
		{
			move.heroposinfo[i] = new PvpHeroPos();							
			move.heroposinfo[i].x = PlayerManager.Instance.GetHeorWithHeroUID(m_HeroUID[i]).transform.localPosition.x;
			move.heroposinfo[i].y = PlayerManager.Instance.GetHeorWithHeroUID(m_HeroUID[i]).transform.localPosition.y;
			move.heroposinfo[i].z = PlayerManager.Instance.GetHeorWithHeroUID(m_HeroUID[i]).transform.localPosition.z;
			move.heroposinfo[i].herouid = m_HeroUID[i];
		}
		move.user_uid = _pvpArenaReady.user_uid;		
		
		msg.AddBsonPacket(move, PacketType.Pvp_Arena_Battle_Move);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	public void Send_C2S_Pvp_Arena_Battle_SetDamage(int targetUID, int damage, bool playHitAnimation, bool is_summon, bool is_friendhero, int friendheroid, bool target_isfriendhero, int target_friendheroid, int attackerherouid, int targetherouid)
	{
		CPacket msg = new CPacket();
		C2S_PASetDamage setDamage = new C2S_PASetDamage();		
		
		// The attacker is always the local user. Remote damage comes back through
		// Recv_S2C_Pvp_Arena_Battle_SetDamage.
		setDamage.attacker_uid = _pvpArenaReady.user_uid; // attack single..
		setDamage.attacker_herouid = attackerherouid;
		setDamage.damage = damage;
		setDamage.target_herouid = targetherouid;
		setDamage.target_uid = targetUID; // target single..
		setDamage.is_summon = is_summon;
		setDamage.is_friendhero = is_friendhero;
		setDamage.friendheroid = friendheroid;
		setDamage.target_isfriendhero = target_isfriendhero;
		setDamage.target_friendheroid = target_friendheroid;
		
		msg.AddBsonPacket(setDamage, PacketType.Pvp_Arena_Battle_SetDamage );
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	public void Send_C2S_Pvp_Arena_Battle_UseSkill(int skill, int attackerherouid=0)
	{		
		// Robot opponents are simulated locally, so the skill packet is not sent.
		if(b_IsRobotMode == true){
			return;
		}
		CPacket msg = new CPacket();
		C2S_PAUseSkill useSkill = new C2S_PAUseSkill();		
		useSkill.attacker_uid = _pvpArenaReady.user_uid;
		
		useSkill.attacker_herouid = attackerherouid;
		useSkill.skill_number = skill;
				
		// Both target ids come from the play character's current target, and each is -1 when there
		// is none.
		useSkill.target_uid = GetPlayerTargetUID();
		useSkill.target_herouid = GetPlayerTargetHeroUID();
		
		msg.AddBsonPacket(useSkill, PacketType.Pvp_Arena_Battle_UseSkill);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	/// <summary>
	/// heroIndex is a slot in the selected party: 0 sends party[0]'s uid as play_hero_index. The
	/// local record, when present, is updated to match, and the rank list is redrawn.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_ChangeHero(int heroIndex, int heroHP, Vector3 pos, bool isRebirth)
	{
		if(b_IsRobotMode == true){
			return;
		}
		
		CPacket msg = new CPacket();
		C2S_PAChangeHero changeHero = new C2S_PAChangeHero();		
		changeHero.user_uid = _pvpArenaReady.user_uid;
		
		int partyNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
		int[] party = HeroInven.Instance.HeroInvenData.party[partyNum];
		
		
		changeHero.play_hero_index = party[heroIndex];
		changeHero.max_hp = heroHP;
		
		changeHero.x = pos.x;
		changeHero.y = pos.y;
		changeHero.z = pos.z;
		
		changeHero.isRebirth = isRebirth;
		
		msg.AddBsonPacket(changeHero, PacketType.Pvp_Arena_Battle_ChangeHero);
		ArenaSocket.Instance.SendPacket(msg);

		PAUserHeroInfo UserHeroInfo = null;
		if(_pvpArenaUserInfo.TryGetValue(_pvpArenaReady.user_uid, out UserHeroInfo)) {
			UserHeroInfo.play_hero_index = party[heroIndex];
		}
		
		PvpArenaBattleUI.Instance.UpdateBattleRankList();
	}
	
	/// <summary>
	/// Returns -1 when there is no play character or no current target.
	/// </summary>
	public int GetPlayerTargetHeroUID()
	{
		if(PlayerManager.Instance.GetPlayCharacter()!=null)
		{
			HeroCharacter hero = (HeroCharacter)PlayerManager.Instance.GetPlayCharacter()._target;
			
			if(hero != null)
			{
				// attacking a single user
				return hero.PvpArenaUID;
			}
		}
		
		return -1;
	}
	
	public int GetPlayerTargetUID()
	{
		int target_Uid = -1;
		if(PlayerManager.Instance.GetPlayCharacter()!=null)
		{
			Character target = PlayerManager.Instance.GetPlayCharacter()._target;

			if(target != null) {
				target_Uid = target._pvpUID;
			}
		}
		
		return target_Uid;
	}
	
	/// <summary>
	/// Throttle state for ChangeTarget. A repeat of the same target uid within 0.5 seconds is
	/// dropped. For example, target 5 sent at 10.0 seconds is dropped again at 10.3 and sent at
	/// 10.6. A different target is sent immediately.
	/// </summary>
	int send_target = -1;
	float lastSendChangeTarget = 0;
	public void Send_C2S_Pvp_Arena_Battle_ChangeTarget()
	{
		if(b_IsRobotMode == true){
			return;
		}
		
		int target_Uid = GetPlayerTargetUID();
		int target_HeroUid = GetPlayerTargetHeroUID();
		int userHeroUid = ((HeroCharacter)PlayerManager.Instance.GetPlayCharacter())._heroInfo.uid;
		if(send_target == target_Uid
		&& Time.realtimeSinceStartup - lastSendChangeTarget < 0.5f) {
			return;
		}
		lastSendChangeTarget = Time.realtimeSinceStartup;

		if(PlayerManager.Instance.GetPlayCharacter() != null
		&& !PlayerManager.Instance.GetPlayCharacter().IsDead
		&& target_Uid == -1){
			send_target = target_Uid;
			
			CPacket msg = new CPacket();
			C2S_PAChangeTarget changeTarget = new C2S_PAChangeTarget();		
			changeTarget.user_uid = _pvpArenaReady.user_uid;
			changeTarget.target_user_uid = target_Uid;
			changeTarget.target_user_herouid = target_HeroUid;
			changeTarget.user_herouid = userHeroUid;
			
			msg.AddBsonPacket(changeTarget, PacketType.Pvp_Arena_Battle_ChangeTarget);
			ArenaSocket.Instance.SendPacket(msg);
		} else {
			send_target = target_Uid;
			
			CPacket msg = new CPacket();
			C2S_PAChangeTarget changeTarget = new C2S_PAChangeTarget();		
			changeTarget.user_uid = _pvpArenaReady.user_uid;
			changeTarget.target_user_uid = target_Uid;
			changeTarget.target_user_herouid = target_HeroUid;
			changeTarget.user_herouid = userHeroUid;
			
			msg.AddBsonPacket(changeTarget, PacketType.Pvp_Arena_Battle_ChangeTarget);
			ArenaSocket.Instance.SendPacket(msg);
		}
	}
#endregion
	
	/// <summary>
	/// Runs only during a PvP arena battle. A left click raycasts from the mouse. A hit on a
	/// non-character point moves there and shows the marker. A hit on an enemy character makes it
	/// the target and attacks. Clicks are ignored while the play character is in skill, dead, stun,
	/// knockback or move-back.
	/// </summary>
	void LateUpdate()
	{
		
		if(BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena) {
			return;
		}

		if(BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena && Main.Instance.onLeftButtonDown)
		{
			Character character = PlayerManager.Instance.GetPlayCharacter();
			
			if(character == null)
			{
				return;
			}
			
			if( character._currentState.StateType != CharacterStateType.eSkill
				&& character._currentState.StateType != CharacterStateType.eDead
				&& character._currentState.StateType != CharacterStateType.eStun
				&& character._currentState.StateType != CharacterStateType.eKnockBack
				&& character._currentState.StateType != CharacterStateType.eMoveBack
			) {
				RaycastHit hit;
				
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				Physics.Raycast(ray, out hit);
				
				if(hit.collider == null)
				{
					return;
				}
				
				Character characterOpponent = hit.collider.GetComponent<Character>();
				
				// A hit exactly at the world origin is treated as no hit.
				if(hit.point != Vector3.zero)
				{
					if(characterOpponent == null)
					{
						PlayerManager.Instance.GetPlayCharacter().MoveToPoint(hit.point);						
						PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);	
						PlayerManager.Instance.GetPlayCharacter()._target = null;
						
						if(_moveTargetEffect)
						{
							_moveTargetEffect.SetActive(true);
							_moveTargetEffect.transform.position = hit.point;
						}
	
					}
					else
					{
						if(characterOpponent._isEnemy == true){
							PlayerManager.Instance.GetPlayCharacter()._target = characterOpponent;
							PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eAttack);
						}

					}
				}
			}
		}
		
		// The move marker stays for half a second after the mouse is released.
		if(!Main.Instance.onLeftButtonDown && Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime > 0.5f && _moveTargetEffect)
		{
			_moveTargetEffect.SetActive(false);
		}
		
		if(PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			// Orbit camera. With the defaults (pitch 20, yaw 0, zoom -15), the offset (0, -0.5,
			// -15) is rotated 20 degrees downward and added to the player position, and the camera
			// is then raised one unit.
			Quaternion rotation = Quaternion.Euler(_cameraY, _cameraX, 0);
		
			Vector3 position = rotation * new Vector3(0, -0.5f, _cameraZoom) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
			position.y += 1;
			
			_mainCameraObj.transform.rotation = rotation;
			_mainCameraObj.transform.position = position;
		}

		// Any character whose HP has reached 0 but whose state is not dead is forced into the dead
		// state with its target cleared. This way a missed death packet cannot leave a zero-HP
		// fighter active.
		for(int i=0; i < CharacterManager.Instance.GetCharacters().Count; i++)
		{
			if((int)CharacterManager.Instance.GetCharacters()[i]._hp <= 0 
				&& CharacterManager.Instance.GetCharacters()[i]._currentState != null
				&& CharacterManager.Instance.GetCharacters()[i]._currentState.StateType != CharacterStateType.eDead 
				&& CharacterManager.Instance.GetCharacters()[i] !=  null)
			{
				CharacterManager.Instance.GetCharacters()[i]._target = null;
				CharacterManager.Instance.GetCharacters()[i].ChangeState(CharacterStateType.eDead);
			}
		}
	}
	
	private void CheckOhterUserDistance(Character otherUserCharacter, int userId)
	{
	}

	private void CheckAllUserDistance()
	{
		for(int i = 0; i < PvpArenaBattleUI.Instance.arenaList.Count; i++)
		{
			if(PvpArenaBattleUI.Instance.arenaList[i].user_uid != _pvpArenaReady.user_uid)
			{
				Character otherUserCharacter = CharacterManager.Instance.GetPvpCharacter(PvpArenaBattleUI.Instance.arenaList[i].user_uid);
				
				CheckOhterUserDistance(otherUserCharacter, PvpArenaBattleUI.Instance.arenaList[i].user_uid);
			}
		}
	}
	
	/// <summary>
	/// Spawns a remote user's whole party. An existing record for the uid is removed first, so the
	/// new one replaces it. Heroes and summons are combined into one table list for the fetter
	/// calculation. A start position is taken from randomList and removed, and the pool is refilled
	/// with all zones when empty. One HeroCharacter per hero is spawned there before the record is
	/// stored.
	/// </summary>
	private void CreateOtherUserInfo(PAUserHeroInfo otherInfo)
	{
		// Without a Ready reply there is no local uid to compare against, so nothing is spawned.
		if(_pvpArenaReady == null) {
			return;
		}

		int i;
		PAUserHeroInfo UserHeroInfo = otherInfo;
		
		if(_pvpArenaUserInfo.ContainsKey(UserHeroInfo.user_uid))
		{
			_pvpArenaUserInfo.Remove(UserHeroInfo.user_uid);
		}
	
		int count = UserHeroInfo.hero.Length;
		
		UserHeroInfo.heroCharacter = new HeroCharacter[count];
		
		HeroTableData[] SetDatas = new HeroTableData[count + otherInfo.SummonHero.Length];
		for(i=0; i<SetDatas.Length; i++){
			if(i<count){
				SetDatas[i] = HeroTable.GetProperty(UserHeroInfo.hero[i].hero_table_id);
			}else{
				SetDatas[i] = HeroTable.GetProperty(UserHeroInfo.SummonHero[i-count].hero_table_id);
			}
		}
		
		int index = 0;
		GameObject parentObject = null;
	
		// The chosen index is removed from the pool, so two users cannot draw the same zone until
		// the pool is refilled.
		if(randomList != null && randomList.Count > 0) {
			index = UnityEngine.Random.Range(0, randomList.Count - 1);
			parentObject = PvpArenaPositionInfo.Instance.StartPosition[randomList[index]];
			randomList.Remove(randomList[index]);
		} else if(randomList.Count == 0) {
			for(i=0; i<PvpArenaPositionInfo.Instance.StartPosition.Length; i++) // random list
			{
				randomList.Add(i);
			}

			index = UnityEngine.Random.Range(0, randomList.Count - 1);
			parentObject = PvpArenaPositionInfo.Instance.StartPosition[randomList[index]];
			randomList.Remove(randomList[index]);
		}
		
		UserHeroInfo.StartPosIndex = index;
		
		for(i = 0; i < count ; i++)
		{
			int heroID = UserHeroInfo.hero[i].hero_table_id;
			
			// created other user!!
			string DataPath = ResourceManager.CharacterPath();
			HeroTableData data = HeroTable.GetProperty(heroID);
			
			if(data != null)
			{
				string PathName = DataPath + data.DataCode;
				
				GameObject heroObject = ResourceManager.Instance.RetrieveObject<GameObject>(PathName);
				
				if(heroObject != null)
				{
					heroObject = (GameObject) Instantiate(heroObject, parentObject.gameObject.transform.localPosition, new Quaternion(0, 0, 0, 0));
				
					UserHeroInfo.heroCharacter[i] = heroObject.AddComponent<HeroCharacter>();

					UserHeroInfo.heroCharacter[i]._isEnemy = true;
					
					UserHeroInfo.heroCharacter[i].attackPoint = UserHeroInfo.attackPoint;
					UserHeroInfo.heroCharacter[i].defencePoint = UserHeroInfo.defencePoint;
					UserHeroInfo.heroCharacter[i].hpPoint = UserHeroInfo.hp;
					
					UserHeroInfo.heroCharacter[i].GuildHpLevel = UserHeroInfo.GuildHpLevel;
					UserHeroInfo.heroCharacter[i].GuildDefenceLevel = UserHeroInfo.GuildDefenceLevel;
					UserHeroInfo.heroCharacter[i].GuildAttackLevel = UserHeroInfo.GuildAttackLevel;
					// The fetter rates depend on the user's whole hero and summon lineup, not only
					// this hero. They are written both to the spawned character and back into the
					// packet's hero entry.
					int[] FetterValues = HeroInven.Instance.GetOtherHeroFetterRate(data, SetDatas);
					UserHeroInfo.heroCharacter[i].FetterAtkRate = UserHeroInfo.hero[i].FetterAtkRate = FetterValues[0];
					UserHeroInfo.heroCharacter[i].FetterDefRate = UserHeroInfo.hero[i].FetterDefRate = FetterValues[1];
					UserHeroInfo.heroCharacter[i].FetterHpRate = UserHeroInfo.hero[i].FetterHpRate = FetterValues[2];
					
					int ItemId = 0;
					if(UserHeroInfo.hero[i].attributeInfo != null) ItemId = UserHeroInfo.hero[i].attributeInfo.item_table_id;
					
					UserHeroInfo.heroCharacter[i].SetHeroData(data, UserHeroInfo.hero[i].level, 
					                                          UserHeroInfo.hero[i].enchant, UserHeroInfo.hero[i].breakLevel, 
					                                          UserHeroInfo.hero[i].weaponInfo,
						                                          UserHeroInfo.hero[i].armorInfo,
						                                          UserHeroInfo.hero[i].accessoryInfo,
						                                          UserHeroInfo.hero[i].shieldInfo,
						                                          UserHeroInfo.hero[i].helmetInfo,
						                                          UserHeroInfo.hero[i].shoesInfo,
						                                          UserHeroInfo.hero[i].necklaceInfo,
						                                          UserHeroInfo.hero[i].ringInfo,
						                                          UserHeroInfo.hero[i].braceletInfo,
						                                          ItemId,
						                                          UserHeroInfo.hero[i].skill_list,
											UserHeroInfo.hero[i].attributeInfo,
											UserHeroInfo.hero[i].SpecializeData);
					
					// In a real match, HP comes from the server's heroposinfo. Robot heroes keep
					// the HP that SetHeroData computed.
					if(b_IsRobotMode != true)
					{
						UserHeroInfo.heroCharacter[i]._hp = UserHeroInfo.heroposinfo[i].hp;
						UserHeroInfo.heroCharacter[i]._maxHp = UserHeroInfo.heroposinfo[i].hp;
					}
					UserHeroInfo.heroCharacter[i]._pvpUID = UserHeroInfo.user_uid;
					UserHeroInfo.heroCharacter[i]._pvpMode = true;
					UserHeroInfo.heroCharacter[i].CharacterNickname(UserHeroInfo.nick_name);
					UserHeroInfo.heroCharacter[i].PvpArenaUID = UserHeroInfo.hero[i].uid;
					
					// Robot heroes fight alone with auto skills. In a real match, only the first
					// slot waits for packets, while the later slots act on their own.
					if(b_IsRobotMode)
					{
						UserHeroInfo.heroCharacter[i]._bAuto = true;
						UserHeroInfo.heroCharacter[i].SetAutoSkill(true);
					}
					else if(i != 0)
					{
						UserHeroInfo.heroCharacter[i]._bAuto = true;
					}
					
					CharacterManager.Instance.AddCharacter(UserHeroInfo.heroCharacter[i]);
					
					if(i == 0)
					{
						if((int)UserHeroInfo.heroCharacter[i]._hp <= 0)
						{
							UserHeroInfo.heroCharacter[i].ChangeState(CharacterStateType.eHide);
							UserHeroInfo.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
						}
						else
						{
							UserHeroInfo.heroCharacter[i].ChangeState(CharacterStateType.eHide);
							UserHeroInfo.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
						}
					}
					else
					{
						// A later slot defaults to Idle when the slot before it is already dead.
						// Otherwise it is hidden like the first slot.
						if((int)UserHeroInfo.heroCharacter[i-1]._hp <= 0)
						{
							UserHeroInfo.heroCharacter[i].SetDefaultState(CharacterStateType.eIdle);
						}
						else
						{
							UserHeroInfo.heroCharacter[i].ChangeState(CharacterStateType.eHide);
							UserHeroInfo.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
						}
					}
				}
				else
				{
					NativeDebug.LogError("Character Prefab Not Found Path : " + PathName);
				}
			}
			else
			{
				NativeDebug.LogError("pvp HeroCharacter Data Not Found : " + heroID);
			}
		}
		
		if(_pvpArenaUserInfo.ContainsKey(UserHeroInfo.user_uid))
		{
			NativeDebug.LogError("이미 있는 캐릭터");
		}
		else
		{
			// Add
			_pvpArenaUserInfo.Add(UserHeroInfo.user_uid, UserHeroInfo);
		}
	}
	
	/// <summary>
	/// Another user joined. The packet is cached even when nothing is spawned, because robot mode
	/// reads it later. The local user and robot mode are skipped, and the battle slots are redrawn
	/// in every case.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_User_Other(CPacket packet)
	{
		otherUserHeroInfo = packet.GetBsonPacket<S2C_PAOtherUserInfoHeroInfo>();
		
		if(_pvpArenaReady != null 
		   && otherUserHeroInfo.user_info.user_uid != _pvpArenaReady.user_uid
		   && b_IsRobotMode != true)
		{
			if(PvpArenaBattleUI.Instance != null) PvpArenaBattleUI.Instance.ShowJoinOtherUserId();
			for(int i = 0; i < otherUserHeroInfo.user_infos.Length; i++)
			{
				CreateOtherUserInfo(otherUserHeroInfo.user_infos[i]);
			}
		}
		
		PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
	}

	/// <summary>
	/// Sent at most once per 0.5 seconds (lastIdleSendTime), and never before Ready or in robot
	/// mode.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_ChangeIdle(int herouid)
	{
		if(_pvpArenaReady != null
		&& b_IsRobotMode != true
		&& Time.realtimeSinceStartup - lastIdleSendTime > 0.5f) {
			lastIdleSendTime = Time.realtimeSinceStartup;

			CPacket msg = new CPacket();
			C2S_Pvp_Arena_Battle_ChangeIdle changeIdle = new C2S_Pvp_Arena_Battle_ChangeIdle();
			changeIdle.user_uid = _pvpArenaReady.user_uid;
			changeIdle.user_herouid = herouid;
				
			msg.AddBsonPacket(changeIdle, PacketType.Pvp_Arena_Battle_ChangeIdle);
			ArenaSocket.Instance.SendPacket(msg);
		}
	}

	float lastIdleSendTime = 0;

	/// <summary>
	/// Moves a remote hero to idle and drops its target. Heroes already idle, casting a skill or
	/// dead are left alone, so a skill animation is not cut off.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_ChangeIdle(CPacket packet) {
		S2C_Pvp_Arena_Battle_ChangeIdle idle = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_ChangeIdle>();

		if(_pvpArenaReady != null 
		   && CharacterManager.Instance != null
		   && idle.user_uid != _pvpArenaReady.user_uid) {
			Character pvpCharacter = CharacterManager.Instance.GetPvpCharacter(idle.user_uid, idle.user_herouid);
			if(pvpCharacter != null
			&& pvpCharacter._currentState != null
			&& pvpCharacter._currentState.StateType != CharacterStateType.eIdle
			&& pvpCharacter._currentState.StateType != CharacterStateType.eSkill
			&& !pvpCharacter.IsDead) {
				pvpCharacter._target = null;
				pvpCharacter.ChangeState(CharacterStateType.eIdle);
			}
		}
	}
	
	/// <summary>
	/// Each of the three hero entries is handled separately. A missing hero triggers a full
	/// User_Info request, up to three per packet. A hero is moved unless it is dead, showing,
	/// hidden or casting. Afterwards the rank row of the moving user flashes through the
	/// ViewPacketIcon coroutine.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_Move(CPacket packet)
	{
		if(_isPvpArenaStart)
		{
			S2C_PAMove move = packet.GetBsonPacket<S2C_PAMove>();
			
			if(move.user_uid != _pvpArenaReady.user_uid)
			{
				Character pvpCharacter = null;
				for(int i=0; i<3; i++)
				{
					pvpCharacter = CharacterManager.Instance.GetPvpCharacter(move.user_uid, move.heroposinfo[i].herouid);
					if(pvpCharacter == null)
					{
						Send_C2S_Pvp_Arena_Battle_User_Info();
					}
					if(pvpCharacter != null && pvpCharacter._currentState
					&& pvpCharacter._currentState.StateType != CharacterStateType.eDead
					&& pvpCharacter._currentState.StateType != CharacterStateType.eShow
					&& pvpCharacter._currentState.StateType != CharacterStateType.eHide
					&& pvpCharacter._currentState.StateType != CharacterStateType.eSkill)
					{
						Vector3 position = new Vector3(move.heroposinfo[i].x, move.heroposinfo[i].y, move.heroposinfo[i].z);
						pvpCharacter.MoveToPoint(position);
						CheckOhterUserDistance(pvpCharacter, move.user_uid);
					}
				}
				for(int i=0; i<PvpArenaBattleUI.Instance._arenaBattleRankList.Length; i++){
					if(move.user_uid == PvpArenaBattleUI.Instance._arenaBattleRankList[i]._userUID){
						StartCoroutine("ViewPacketIcon",i);
					}
				}	
			}
		}
	}
	
	/// <summary>
	/// An empty target sends the remote hero to idle. A known target makes it attack, unless it is
	/// dead or casting. An unknown acting user triggers a User_Info refresh while the battle runs.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_ChangeTarget(CPacket packet) {
		S2C_PAChangeTarget pacTarget = packet.GetBsonPacket<S2C_PAChangeTarget>();
		
		if(_pvpArenaReady != null
		&& pacTarget != null
		&& pacTarget.user_uid != _pvpArenaReady.user_uid
		&& CharacterManager.Instance != null) {
			
			Character character = CharacterManager.Instance.GetPvpCharacter(pacTarget.user_uid, pacTarget.user_herouid);
			Character characterTarget = CharacterManager.Instance.GetPvpCharacter(pacTarget.target_user_uid, pacTarget.target_user_herouid);

			if(character != null) {
				if(characterTarget == null) {
					if(character._currentState != null
					&& character._currentState.StateType != CharacterStateType.eIdle
					&& character._currentState.StateType != CharacterStateType.eDead
					&& character._currentState.StateType != CharacterStateType.eSkill) {
						character._target = null;
						character.ChangeState(CharacterStateType.eIdle);
					}
				} else {
					if(character._currentState != null
					&& character._currentState.StateType != CharacterStateType.eDead
					&& character._currentState.StateType != CharacterStateType.eSkill) {
						character._target = characterTarget;
						character.ChangeState(CharacterStateType.eAttack);
					}
				}
			} else {
				if(_isPvpArenaStart) {
					Send_C2S_Pvp_Arena_Battle_User_Info();
				}
			}
		}
	}
	
	/// <summary>
	/// Resolves the target and attacker; friend heroes are looked up by their friend hero id.
	/// Missing regular characters trigger a User_Info refresh. A remote, non-summon attacker is
	/// turned toward the target, so its animation matches. Damage is then applied unless the target
	/// is dead, showing or hidden.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_SetDamage(CPacket packet)
	{
		if(_isPvpArenaStart)
		{
			S2C_PASetDamage setDamage = packet.GetBsonPacket<S2C_PASetDamage>();
			
				Character pvpCharacter = null;
				Character attackCharacter = null;
				if(setDamage.target_isfriendhero)
				{
					pvpCharacter = CharacterManager.Instance.GetPvpFriendHeroCharacter(setDamage.target_uid, setDamage.target_friendheroid);
				}
				else
				{
					pvpCharacter = CharacterManager.Instance.GetPvpCharacter(setDamage.target_uid, setDamage.target_herouid);
				}
				if(setDamage.is_friendhero)
				{
					attackCharacter = CharacterManager.Instance.GetPvpFriendHeroCharacter(setDamage.attacker_uid, setDamage.friendheroid);
				}
				else
				{
					attackCharacter = CharacterManager.Instance.GetPvpCharacter(setDamage.attacker_uid, setDamage.attacker_herouid);
				}
				
				if(!setDamage.is_summon && !setDamage.is_friendhero)
				{
					if(pvpCharacter == null || attackCharacter == null)
					{
						Send_C2S_Pvp_Arena_Battle_User_Info();
					}
				}
				
				if(attackCharacter != null && pvpCharacter != null && !setDamage.is_summon && setDamage.attacker_uid != _pvpArenaReady.user_uid)
				{
					attackCharacter._target = pvpCharacter;
					if(attackCharacter._currentState!=null && attackCharacter._currentState.StateType != CharacterStateType.eAttack && attackCharacter._currentState.StateType != CharacterStateType.eSkill) attackCharacter.ChangeState(CharacterStateType.eAttack);
				}

				bool isStunPacket = false;
				if(pvpCharacter
				&& pvpCharacter._currentState != null 
				&& pvpCharacter._currentState.StateType != CharacterStateType.eDead
				&& pvpCharacter._currentState.StateType != CharacterStateType.eShow
				&& pvpCharacter._currentState.StateType != CharacterStateType.eHide)
				{
					// Positive damage is skipped when local HP is already below the server's
					// target_hp, so a late packet cannot raise HP. For example, with local HP 80
					// and target_hp 100 the packet is skipped. With local HP 120, SetPvpDamage
					// sets the hero to 100.
					if(setDamage.damage > 0 && (int)pvpCharacter._hp < setDamage.target_hp) {
						return;
					} else {
						pvpCharacter.SetPvpDamage(attackCharacter, setDamage.damage, setDamage.target_hp, isStunPacket);
					}
				}
		}
	}
	
	/// <summary>
	/// Replays a remote hero's skill. Number 5 is checked first and runs the accessory skill.
	/// Numbers from 1 up to the skill count use the auto-skill path. Number 0 enters the skill
	/// state directly with animation "skill{AnimationNumber}", so AnimationNumber 2 plays "skill2".
	/// Out-of-range numbers are ignored, and an unknown caster triggers a User_Info refresh.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_UseSkill(CPacket packet)
	{
		S2C_PAUseSkill useSkill = packet.GetBsonPacket<S2C_PAUseSkill>();
		
		if(useSkill.attacker_uid != _pvpArenaReady.user_uid)
		{
			Character pvpCharacter = CharacterManager.Instance.GetPvpCharacter(useSkill.attacker_uid, useSkill.attacker_herouid);
			
			if(pvpCharacter) 
			{
				
				int useSkillNum = useSkill.skill_number;
				
				// 아미렛 액세러리 처리.
				if(useSkillNum == 5)
				{
					#region AccessorySkill
					pvpCharacter.UseAccessorySkill();
					#endregion
				}
				else if(useSkillNum < pvpCharacter._skillProperty.Count && useSkillNum >= 0) // in range skills.
				{
					Character targetCharacter = CharacterManager.Instance.GetPvpCharacter(useSkill.target_uid, useSkill.target_herouid);
					if(targetCharacter != null)
					{
						pvpCharacter._target = targetCharacter;
					}
					
					if(useSkillNum > 0)
					{
						pvpCharacter.HeroAutoSkillUse(useSkillNum);
					}
					else
					{
						pvpCharacter.ChangeState(CharacterStateType.eSkill);
						CharacterSkillState skillState = (CharacterSkillState) pvpCharacter._currentState;
						skillState._skill = pvpCharacter._skillProperty[useSkillNum];
						
						string aniName = string.Format("skill{0}", skillState._skill.AnimationNumber);
						skillState.SetSkillAni(aniName, useSkillNum);
					}
				}
			} else {
				if(_isPvpArenaStart) {
					Send_C2S_Pvp_Arena_Battle_User_Info();
				}
			}
		}
	}
	
	private void ChangeHero(int user_uid, int heroIdx, int heroHp, Vector3 pos)
	{

	}
	
	void Recv_S2C_Pvp_Arena_Battle_ChangeHero(CPacket packet)
	{
	}
	
	/// <summary>
	/// Leaves the battle locally; no packet is sent. It works only while a battle runs and the
	/// player is alive. In robot mode it also tears down matchmaking and closes the arena socket.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_Out( )
	{
		if(_isPvpArenaStart && !_isDead)
		{
			_isPvpArenaStart = false;
			if(b_IsRobotMode){CancelAutoWait();}
			BattleStartUI.Instance.Hide();
			BattleManager.Instance.EndBattle();
		}
	}
	
	/// <summary>
	/// Removes a departed user. Characters with that uid are removed one lookup at a time until
	/// none remain, the stored hero objects are destroyed, the record is dropped and the rank list
	/// is redrawn.
	/// </summary>
	void Recv_S2C_Pvp_Arena_Battle_Out(CPacket packet)
	{
		if(BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
		{
			S2C_PAOut outUser = packet.GetBsonPacket<S2C_PAOut>();
			
			if(outUser.user_uid != _pvpArenaReady.user_uid)
			{
				Character pvpCharacter = CharacterManager.Instance.GetPvpCharacter(outUser.user_uid);
				
				while(pvpCharacter != null)
				{
					if(pvpCharacter)
					{
						CharacterManager.Instance.RemoveCharacter(pvpCharacter);
					
						pvpCharacter = CharacterManager.Instance.GetPvpCharacter(outUser.user_uid);
					}
				}
				
				PAUserHeroInfo userInfo = null;
				_pvpArenaUserInfo.TryGetValue(outUser.user_uid, out userInfo);
				
				if(userInfo != null)
				{
					for(int i = 0; i < userInfo.heroCharacter.Length; i++)
					{
						if(userInfo.heroCharacter[i] != null)
						{
							Destroy(userInfo.heroCharacter[i].gameObject);
						}
					}
				}
				
				_pvpArenaUserInfo.Remove(outUser.user_uid);
				
				PvpArenaBattleUI.Instance.UpdateBattleRankList();
				
			}
		}
	}
	
	/// <summary>
	/// Counts down against real time, every 0.5 seconds, and clamps at 0. At 20 seconds or less it
	/// calls Send_C2S_Pvp_Arena_Battle_EndTime on each tick. At 3 seconds or less it shows the
	/// truncated number, so 2.7 shows "2". The coroutine ends once 0 is reached.
	/// </summary>
	private IEnumerator PlayTimeCountDown(int endTime)
	{
		_playStartTime = (SecureFloat)endTime;
		
		Debug.Log("arena time : " + endTime);
		
		PvpArenaBattleUI.Instance.UpdatePlayTime((int)_playStartTime);
		float lastUpdateTime = Time.realtimeSinceStartup;
		
		while((int)_playStartTime >= 0)
		{
			_playStartTime = (SecureFloat)((float)_playStartTime - (Time.realtimeSinceStartup - lastUpdateTime));
			if((int)_playStartTime < 0) _playStartTime = (SecureFloat)0;
			lastUpdateTime = Time.realtimeSinceStartup;
			
			PvpArenaBattleUI.Instance.UpdatePlayTime((int)_playStartTime);
			
			if((int)_playStartTime <= 20)
			{
				Send_C2S_Pvp_Arena_Battle_EndTime();
				
				if((int)_playStartTime <= 3 && PvpArenaBattleUI.Instance._label_Last_Time != null)
				{
					PvpArenaBattleUI.Instance._label_Last_Time.text = ((int)_playStartTime).ToString();
					PvpArenaBattleUI.Instance._label_Last_Time.gameObject.SetActive(true);
				}
			}
			if((int)_playStartTime <= 0)
			{
				yield break;
			}
			
			yield return new WaitForSeconds(0.5f);
		}
	}

	void Recv_S2C_Pvp_Arena_Battle_KillCount(CPacket packet)
	{
		// Stores the server's kill count on the user's record when one exists. The kill display is
		// updated either way.
		S2C_PAKillCountInfo killCount = packet.GetBsonPacket<S2C_PAKillCountInfo>();
		
		PAUserHeroInfo UserHeroInfo = null;
		if(_pvpArenaUserInfo.TryGetValue(killCount.user_uid, out UserHeroInfo)) {
			UserHeroInfo.killCount = killCount.kill_count;
		}
		
		PvpArenaBattleUI.Instance.UpdateKillCount();
	}


	// real dead..
	public void PlayerDead() {
		// Kept in a flag so Battle_Out is refused until a respawn clears it.
		_isDead = true;
		
		StartCoroutine("ShowWaitRespon");
	}

	
	/// <summary>
	/// Forces the dead state if the play character has not reached it yet, then opens the respawn
	/// screen. It finishes in the same frame.
	/// </summary>
	IEnumerator ShowWaitRespon()
	{
		_isDead = true;
		
		if(PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter()._currentState != null && PlayerManager.Instance.GetPlayCharacter()._currentState.StateType != CharacterStateType.eDead)
		{
			PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eDead);
		}
		
		PvpArenaResponUI.Instance.Show();
		yield break;
	}
	
	/// <summary>
	/// Undoes death-screen effects by restoring the Awake zoom and normal time scale, and stops the
	/// respawn coroutine.
	/// </summary>
	public void StopPlayerDeadCoroutine()
	{
		_cameraZoom = saveCameraZoom;
		Time.timeScale = 1.0f;
		StopCoroutine("ShowWaitRespon");
	}
	
	/// <summary>
	/// Respawns after a paid rebirth, in the zone already sent in immedietResponse, so client and
	/// server agree. The local record's heroes get full HP and lose their buffs. ChangeHero
	/// announces the rebirth, and position streaming restarts from a fresh coroutine.
	/// </summary>
	public void PlayerCashRespon()
	{
		_isDead = false;
		// 다시 살아난다.
		PAUserHeroInfo UserHeroInfo = null;
		
		if(_pvpArenaUserInfo.TryGetValue(_pvpArenaReady.user_uid, out UserHeroInfo)) {
			
			int partyNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			int[] party = HeroInven.Instance.HeroInvenData.party[partyNum];
			
			UserHeroInfo.play_hero_index = party[0];
			
			UserHeroInfo.start_zone_index = immedietResponse.start_zone_index;
		}

		if(UserHeroInfo != null) {
			for(int i=0; i<UserHeroInfo.heroCharacter.Length; i++) {
				UserHeroInfo.heroCharacter[i].UpdateMaxHp();
				UserHeroInfo.heroCharacter[i]._hp = UserHeroInfo.heroCharacter[i]._maxHp;
				UserHeroInfo.heroCharacter[i].RemoveAllBuff();
			}
		}
		
		PlayerManager.Instance.PvpArenaPlayerReset(UserHeroInfo.start_zone_index, -1);
		
		Send_C2S_Pvp_Arena_Battle_ChangeHero(0, (int)PlayerManager.Instance.GetPlayCharacter()._hp, new Vector3(PlayerManager.Instance.GetPlayCharacter().transform.localPosition.x, PlayerManager.Instance.GetPlayCharacter().transform.localPosition.y, PlayerManager.Instance.GetPlayCharacter().transform.localPosition.z), true);

		PvpArenaResponUI.Instance.Hide();
		
		StopCoroutine("SendPvpCharacterInfo");
		StartCoroutine("SendPvpCharacterInfo");
	}
	
	/// <summary>
	/// Free respawn: the zone is chosen locally with an int Random.Range(0, Player_Max - 1), so
	/// with Player_Max 8 it is 0 to 6. The chosen zone is then reported with UserRebirth. Otherwise
	/// it matches PlayerCashRespon.
	/// </summary>
	public void PlayerRespon()
	{
		
		_isDead = false;
		PAUserHeroInfo UserHeroInfo = null;
		
		if(_pvpArenaUserInfo.TryGetValue(_pvpArenaReady.user_uid, out UserHeroInfo)) {
			
			
			int partyNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			int[] party = HeroInven.Instance.HeroInvenData.party[partyNum];
			UserHeroInfo.play_hero_index = party[0];
			
			UserHeroInfo.start_zone_index = UnityEngine.Random.Range(0, PvpArenaPositionInfo.Player_Max - 1);
			
			Debug.Log("client start zone index : " + UserHeroInfo.start_zone_index);
		}

		if(UserHeroInfo != null) {
			for(int i=0; i<UserHeroInfo.heroCharacter.Length; i++)
			{
				UserHeroInfo.heroCharacter[i].UpdateMaxHp();
				UserHeroInfo.heroCharacter[i]._hp = UserHeroInfo.heroCharacter[i]._maxHp;
				UserHeroInfo.heroCharacter[i].RemoveAllBuff();
			}
		}
		
		
		PlayerManager.Instance.PvpArenaPlayerReset(UserHeroInfo.start_zone_index, -1);
		
		Send_C2S_Pvp_Arena_Battle_ChangeHero(0, (int)PlayerManager.Instance.GetPlayCharacter()._hp, new Vector3(PlayerManager.Instance.GetPlayCharacter().transform.localPosition.x, PlayerManager.Instance.GetPlayCharacter().transform.localPosition.y, PlayerManager.Instance.GetPlayCharacter().transform.localPosition.z), true);

		PvpArenaResponUI.Instance.Hide();
		
		Send_C2S_Pvp_Arena_Battle_UserRebirth(UserHeroInfo.start_zone_index);
		
		StopCoroutine("SendPvpCharacterInfo");
		StartCoroutine("SendPvpCharacterInfo");
	}

	public void Send_C2S_Pvp_Arena_Battle_UserRebirth(int respon_index)
	{
		CPacket msg = new CPacket();
		C2S_PAUserResponse response = new C2S_PAUserResponse();
		response.start_zone_index = respon_index;

		Debug.Log("send satrt zone index : " + response.start_zone_index);
		response.user_uid = _pvpArenaReady.user_uid;
		msg.AddBsonPacket(response, PacketType.Pvp_Arena_Battle_UserRebirth);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	private void Recv_S2C_Pvp_Arena_Battle_UserRebirth(CPacket packet)
	{
	}
	
	/// <summary>
	/// Picks a zone from 0 to 3, because the int upper bound 4 is exclusive, and keeps the request
	/// so the success path reuses the same zone. _isUpdate stays false until the reply.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_UserCashRebirth()
	{
		_isUpdate = false;
		
		CPacket msg = new CPacket();
		immedietResponse = new C2S_PAImmedietUserRespone();
		immedietResponse.start_zone_index = UnityEngine.Random.Range(0, 4); // random range set
		immedietResponse.user_uid = _pvpArenaReady.user_uid;
		msg.AddBsonPacket(immedietResponse, PacketType.Pvp_Arena_Battle_UserCashRebirth);
		ArenaSocket.Instance.SendPacket(msg);		
		ConnectUI.Instance.Show();
	}
	
	/// <summary>
	/// Only a reply for the local uid is handled. On success, user info is refreshed, which updates
	/// the gem balance, and the player respawns.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_UserCashRebirth(CPacket packet)
	{
		if(packet != null)
		{
			S2C_PAImmediateUserRespone useRespone = packet.GetBsonPacket<S2C_PAImmediateUserRespone>();
			_isUpdate = true;
			ConnectUI.Instance.Hide();
			Debug.Log("RESULT : " + useRespone.result);
			
			if(useRespone.user_uid == _pvpArenaReady.user_uid) {
				switch((PAUserResponeResult)useRespone.result)
				{
						case PAUserResponeResult.kSuccess:
							UserInfo.Instance.SendUserInfo(false);
							PlayerCashRespon();
					break;
						case PAUserResponeResult.kNotEnoughGem:
				
							MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShardWarring02"));
					break;
						default:
							MessageBoxUI.Instance.PushMessageBox("Unkhwon Err");
					break;
				}
			} else {
				Debug.Log("data err!! userId : " + _pvpArenaReady.user_uid);
				Debug.Log("data err!! serverId : " + useRespone.user_uid);
			}
		}
		else
		{
			Debug.Log("ReRecv_S2C_Pvp_Arena_Battle_UserCashRebirthacket data Null");
		}
	}
	
	/// <summary>
	/// Shows results only if the arena UI is in play. In every case, coroutines and characters are
	/// stopped and the arena socket is closed, so a late end still halts the scene.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_End(CPacket packet)
	{
		// 필요없을 때 처리 사항 
		if(PvpArenaUI.Instance != null && PvpArenaUI.Instance.gameObject.activeSelf && PvpArenaUI.Instance.GetArenaState() == PvpArenaUI.PvpArenaUIState.kPvpArenaPlay)
		{
			SoundManager.Instance.MusicStop();
			S2C_PAEnd end = packet.GetBsonPacket<S2C_PAEnd>();
			CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
			PvpArenaBattleUI.Instance.HeroSlotEffectHide();
			_isPvpArenaStart = false;
			PvpArenaResultUI.Instance.Show(end);
			BattleManager.Instance.EndBattle();
			
			PvpArenaBattleUI.Instance.RemoveBuffObject();
			
			ResetPotionIdsPvpArena();
		}
		
		StopAllCoroutines();
		CharacterManager.Instance.SetAllStop();
		
		ArenaSocket.Instance.CloseSocket();
	}
	
	public PAUserHeroInfo GetUserHeroInfo(int userUID)
	{
		PAUserHeroInfo UserHeroInfo = null;
		
		_pvpArenaUserInfo.TryGetValue(_pvpArenaReady.user_uid, out UserHeroInfo);
		
		return UserHeroInfo;
	}
	
	/// <summary>
	/// Spawns a buff pickup for the id the server chose.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_CreateBuff(CPacket packet)
	{	
		if(packet != null)
		{
			S2C_PvpArenaCreateBuff create = packet.GetBsonPacket<S2C_PvpArenaCreateBuff>();

			Debug.Log("Call Buff!! ID : " + create.buffId);
			
			PvpArenaBattleUI.Instance.SetCreateBuff(create.buffId);
		}
		else
		{
			Debug.Log("Packet No data!! : CreateBuff");
		}
	}
	
	public void Send_C2S_Pvp_Arena_Battle_GetBuff(int user_uid, int herouid)
	{
		CPacket msg = new CPacket();
		C2S_PvpArenaGetBuff getBuff = new C2S_PvpArenaGetBuff();
		getBuff.user_uid = user_uid;
		getBuff.user_herouid = herouid;
		
		msg.AddBsonPacket(getBuff, PacketType.Pvp_Arena_Battle_GetBuff);
		ArenaSocket.Instance.SendPacket(msg);
	}
	
	/// <summary>
	/// Applies the buff when both the skill row and the character exist. The buff icon list and
	/// pickup removal run even when they do not.
	/// </summary>
	public void Recv_S2C_Pvp_Arena_Battle_GetBuff(CPacket packet)
	{
		if(packet != null)
		{
			Debug.LogError("add buff in arena");
			S2C_PvpArenaGetBuff getBuff = packet.GetBsonPacket<S2C_PvpArenaGetBuff>();
			int buffID = getBuff.buffId;
			SkillTableData data = SkillTable.GetProperty(buffID);
			if(data != null)
			{
				Character user = CharacterManager.Instance.GetPvpCharacter(getBuff.user_uid, getBuff.user_herouid);
				if(user != null)
				{
					user.AddBuff(data, string.Empty);
				}
			}

			PvpArenaBattleUI.Instance.SetListBuffIcon(getBuff);
			PvpArenaBattleUI.Instance.RemoveBuffObject();
		}
		else
		{
			Debug.Log("Pakcet No data : ArenaGetBuff");
		}
	}
	
// PvpArena Reward Info
	public void Send_C2S_Pvp_Arena_Get_Reward()
	{
		// The reply comes back through Recv_S2C_Pvp_Arena_Reward_Check.
		CPacket msg = new CPacket();
		C2S_GetPvpArenaPreSeasonReward rewardInfo = new C2S_GetPvpArenaPreSeasonReward();
		msg.AddBsonPacket(rewardInfo, PacketType.Pvp_Arena_Reward_Check);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}
	
	public void Send_C2S_Pvp_Arena_reward_List(PvpArenaRewardList.RewardState _rewardState)
	{
		_isUpdate = false;
		CPacket msg = new CPacket();
		C2S_PvpArenaRewardList rewardList = new C2S_PvpArenaRewardList();
		// Both states send rank_type 0 and rank_grade 0, so the request is the same whichever tab
		// is open.
		switch(_rewardState)
		{
			case PvpArenaRewardList.RewardState.ALL:
				rewardList.rank_type = 0;
				rewardList.rank_grade = 0;
			break;
			case PvpArenaRewardList.RewardState.GROUP:
				rewardList.rank_type = 0;
				rewardList.rank_grade = 0;
			break;
		}

		
		msg.AddBsonPacket(rewardList,PacketType.Pvp_Arena_reward_List);
		ClientSocket.Instance.SendPacket(msg);
		ConnectUI.Instance.Show();
	}
	
	/// <summary>
	/// The list count is stored on the UI before SwitchState, so the redraw uses the new length.
	/// </summary>
	public void Recv_S2C_Pvp_Arena_reward_List(CPacket packet)
	{
		if(packet != null)
		{
			_rewardList = packet.GetBsonPacket<S2C_PvpArenaRewardList>();
			_isUpdate = true;
			ConnectUI.Instance.Hide();
			PvpArenaRewardList.Instance._rewardListCount = _rewardList.reward_item.Length;
			PvpArenaRewardList.Instance.SwitchState(PvpArenaRewardList.Instance._state);
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}
	
	public void Send_C2S_Pvp_Arena_PreInfo()
	{
		CPacket msg = new CPacket();
		C2S_PvpArenaPreSeasonInfo preInfo = new C2S_PvpArenaPreSeasonInfo();
		msg.AddBsonPacket(preInfo, PacketType.Pvp_Arena_PreInfo);
		ClientSocket.Instance.SendPacketWaitRequest(msg);	
	}
	
	public void Recv_S2C_Pvp_Arena_PreInfo(CPacket packet)
	{
		if(packet != null)
		{
			_pvpArenaPreSeasonInfo = packet.GetBsonPacket<S2C_PvpArenaPreSeasonInfo>();
			_isUpdate = true;
			ConnectUI.Instance.Hide();
			// Result 0 opens the reward panel, 1 means the reward was already claimed, and 2 means
			// there is no previous-season data. Other values are ignored.
			switch(_pvpArenaPreSeasonInfo.result)
			{
				case 0:
					if(PvpArenaMyReward.Instance != null)
					{
						PvpArenaMyReward.Instance.Show();
					}
				break;
				case 1:
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
				break;
				case 2:
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpTeamPreSeasonNoData"));
				break;
			}
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}
	
	private void Recv_S2C_Pvp_Arena_Reward_Check(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_GetPvpArenaPreSeasonReward rewardInfo = packet.GetBsonPacket<S2C_GetPvpArenaPreSeasonReward>();
		// A successful claim refreshes user info, so the new items and currency appear.
		switch((GetPvpArenaPreSeasonRewardResult)rewardInfo.result)
		{
			case GetPvpArenaPreSeasonRewardResult.kSuccess:
				UserInfo.Instance.SendUserInfo(false);
				FightRatioUI.Instance.SetItemInfo(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
			break;
			case GetPvpArenaPreSeasonRewardResult.kPreSeasonPlayCountZero :
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamPreSeasonPlayCountZero"));
			break;
			case GetPvpArenaPreSeasonRewardResult.kAlreadGetRewrad:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
			break;
		}
	}

	/// <summary>
	/// Forces the first character found for the uid to HP 0 and the dead state. A character already
	/// dead is left alone.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_UserDead(CPacket packet)
	{
		deadPacket = packet.GetBsonPacket<S2C_PAUserDead>();

		Character target = CharacterManager.Instance.GetPvpCharacter(deadPacket.user_uid);
		if(target != null) {
			if(target._currentState == null
			|| (target._currentState != null && target._currentState.StateType != CharacterStateType.eDead)) {
				target._hp.Set(0);
				target.ChangeState(CharacterStateType.eDead);
			}
		}

		PvpArenaBattleUI.Instance.PrcBuffIconOff(deadPacket.user_uid);
	}

	/// <summary>
	/// The local rank row shows the per-user status as a plus-score. The battle score is stored
	/// only for users with a record, and the rank list is redrawn afterwards.
	/// </summary>
	private void Recv_S2C_Pvp_Arena_Battle_Score(CPacket packet) {
		scorePacket = packet.GetBsonPacket<S2C_PABattleScore>();

		if(scorePacket != null) {
			for(int i=0; i<scorePacket.user_data.Length; i++) {
				if(scorePacket.user_data[i].user_uid == PvpArenaBattleUI.Instance._arenaBattleRankListPlayer._userUID) {
					PvpArenaBattleUI.Instance._arenaBattleRankListPlayer.SetPlusScore(scorePacket.user_data[i].status);
				}
				
				if(_pvpArenaUserInfo.ContainsKey(scorePacket.user_data[i].user_uid)) {
					_pvpArenaUserInfo[scorePacket.user_data[i].user_uid].battleScore = scorePacket.user_data[i].score;
				}
			}
		}

		if(PvpArenaBattleUI.Instance != null) {
			PvpArenaBattleUI.Instance.UpdateBattleRankList();
		}
	}

	void Recv_S2C_Pvp_Arena_GetEventGatherItem(CPacket packet)
	{
		S2C_Pvp_Arena_GetEventGatherItem getCountPacket = packet.GetBsonPacket<S2C_Pvp_Arena_GetEventGatherItem>();
		
		// A count of zero shows nothing.
		if(getCountPacket.eventGartherItemCount > 0)
		{
			GetCollectItemUI.Instance.Show(EventGatherType.kPvpArena, getCountPacket.eventGartherItemCount);
		}
	}

	/// <summary>
	/// Called by name from the not-enough-tickets message box.
	/// </summary>
	public void BuyKey()
	{
		if(ShopUI.Instance != null)
		{
			ShopUI.Instance.OnClickTopKeyButton();
		}
	}

	public void Send_C2S_Pvp_Arena_Battle_EndTime()
	{
	}

	/// <summary>
	/// Server time resync. The match countdown restarts from end_time_seconds in both cases. The
	/// first is_start seen also shows the battle start UI, once, using the flag on _pvpArenaReady.
	/// </summary>
	public void Recv_S2C_Pvp_Arena_Battle_EndTime(CPacket packet) {
		S2C_Pvp_Arena_Battle_EndTime endTime = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_EndTime>();

		if(endTime != null) {
			if(!endTime.is_start) {
				StopCoroutine("PlayTimeCountDown");
				StartCoroutine("PlayTimeCountDown", endTime.end_time_seconds);
			}else{
				if(_pvpArenaReady!=null && !_pvpArenaReady.is_start){
					_pvpArenaReady.is_start = true;
					BattleStartUI.Instance.Show();
				}
				StopCoroutine("PlayTimeCountDown");
				StartCoroutine("PlayTimeCountDown", endTime.end_time_seconds);
			
			}
		}
	}
	
	/// <summary>
	/// Clears the selection of every potion slot that holds an item, ready for the next match.
	/// </summary>
	public void ResetPotionIdsPvpArena()
	{
		if(HeroUIStatePvpArena.Instance._portions != null)
		{
			for(int i = 0; i < HeroUIStatePvpArena.Instance._portions.Length; i++)
			{
				if(HeroUIStatePvpArena.Instance._portions[i].Info != null)
				{
					HeroUIStatePvpArena.Instance._portions[i].IsSelect = false;
				}
			}
		}
	}

	/// <summary>
	/// Reports a local summon with its lifetime and HP, so other clients can spawn it through
	/// Recv_C2S_Pvp_Arena_Battle_Summon.
	/// </summary>
	public void Send_C2S_Pvp_Arena_Battle_Summon(int summonid, int herouid, float time, int hp, int summonherouid)
	{
		CPacket msg = new CPacket();
		C2S_Pvp_Arena_Battle_SummonHero socket = new C2S_Pvp_Arena_Battle_SummonHero();
		socket.summonid = summonid;
		socket.user_id = _pvpArenaReady.user_uid;
		socket.user_herouid = herouid;
		socket.time = time;
		socket.hp = hp;
		socket.summonuid = summonherouid;
		msg.AddBsonPacket(socket, PacketType.Pvp_Arena_Battle_SummonHero);
		ArenaSocket.Instance.SendPacket(msg);
		
	}

	
	/// <summary>
	/// After one second, plus one more if three summons are already counted, walks the robot's
	/// summon list from m_LastEnemySummonIdx. It raises both counters once per frame until three
	/// are alive or the list ends. For example, with 5 summons, none alive and index 0, three
	/// frames later 3 are alive and the index is 3.
	/// </summary>
	IEnumerator AutoCreateEnemySummon()
	{
		yield return new WaitForSeconds(1.0f);

		if(m_LiveEnemySummonCount >= 3)
		{
			yield return new WaitForSeconds(1.0f);
		}

		if(m_LastEnemySummonIdx >= otherUserHeroInfo.user_info.SummonHero.Length)
		{
			yield break;
		}
		
		for(int i=m_LastEnemySummonIdx;i<otherUserHeroInfo.user_info.SummonHero.Length;++i)
		{
			if(m_LiveEnemySummonCount >= 3){break;}
			m_LiveEnemySummonCount++;
			m_LastEnemySummonIdx++;
			yield return new WaitForEndOfFrame();
		}
	}
	
	private void LocalPvp_Arena_Battle_Summon(int heroTable, int uid)
	{
		if(b_IsRobotMode == true)
		{
			S2C_Pvp_Arena_Battle_SummonHero summonhero = new S2C_Pvp_Arena_Battle_SummonHero();
			summonhero.result = 0;
			summonhero.time = 15;
			summonhero.summonid = heroTable;
			summonhero.summonuid = uid;
			summonhero.user_herouid = otherUserHeroInfo.user_info.hero[0].uid;
			summonhero.user_id = otherUserHeroInfo.user_info.user_uid;

			if(summonhero.user_id != _pvpArenaReady.user_uid) {
				PAUserHeroInfo UserHeroInfo = null;
				_pvpArenaUserInfo.TryGetValue(summonhero.user_id, out UserHeroInfo);

				SomeoneInfo info = Array.Find(UserHeroInfo.SummonHero, delegate(SomeoneInfo rsh) { return rsh.hero_table_id == summonhero.summonid; } );

				HeroCharacter pvp_HeroChar = null;

				HeroTableData heroData = HeroTable.GetProperty( info.hero_table_id );
				if(heroData!=null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter()!=null)
				{
					// 캐릭터 리소스 경로 파일
					string heroObjPath = ResourceManager.CharacterPath() + heroData.DataCode;
	
					GameObject heroObject = ResourceManager.Instance.RetrieveObject<GameObject>(heroObjPath);

					// 리소스 데이타가 있으면
					if(heroObject!=null)
					{
						heroObject = (GameObject)Instantiate(heroObject, CharacterManager.Instance.GetPvpCharacter(summonhero.user_id, summonhero.user_herouid).transform.localPosition, transform.rotation );
						
						pvp_HeroChar = heroObject.AddComponent<HeroCharacter>();
						if(b_IsRobotMode != true)
						{
							pvp_HeroChar._hp = summonhero.hp;
						}
						pvp_HeroChar._isEnemy = true;

						pvp_HeroChar.SetHeroData( heroData, info.level, info.enchant, info.breakLevel, info.weaponInfo, info.armorInfo, info.accessoryInfo, info.shieldInfo, info.helmetInfo, info.shoesInfo, info.necklaceInfo, info.ringInfo, info.braceletInfo, 9101, info.skill_list, info.attributeInfo, info.SpecializeData);
						
						pvp_HeroChar.SetDefaultState(CharacterStateType.eIdle);
						pvp_HeroChar._pvpMode = true;
						pvp_HeroChar._isFriendHero = true;
						pvp_HeroChar._bAuto = true;
						pvp_HeroChar._isAutoSkill = true;
						pvp_HeroChar._pvpUID = summonhero.user_id;
						pvp_HeroChar.PvpArenaUID = summonhero.summonuid;
						pvp_HeroChar.CharacterAddEffect(EffectID.kSpawn_character, true);
						pvp_HeroChar.PvpSummonHeroID = summonhero.summonid;
						StartCoroutine(pvp_HeroChar.WaitForDie(summonhero.time));
						CharacterManager.Instance.AddCharacter(pvp_HeroChar);
					}
					else
					{
						NativeDebug.LogError("Character Prefab Not Found Path : " + heroObjPath);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns a remote user's summon at its summoner's position. It is flagged as an enemy friend
	/// hero with auto play and auto skills, and WaitForDie ends it after the server-given time. The
	/// user's record must exist, because the summon's stats come from its SummonHero list.
	/// </summary>
	public void Recv_C2S_Pvp_Arena_Battle_Summon(CPacket packet) {
		S2C_Pvp_Arena_Battle_SummonHero summonhero = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_SummonHero>();
		
		if(summonhero.user_id != _pvpArenaReady.user_uid) {
			PAUserHeroInfo UserHeroInfo = null;
			_pvpArenaUserInfo.TryGetValue(summonhero.user_id, out UserHeroInfo);

			SomeoneInfo info = Array.Find(UserHeroInfo.SummonHero, delegate(SomeoneInfo rsh) { return rsh.hero_table_id == summonhero.summonid; } );

			HeroCharacter pvp_HeroChar = null;

			HeroTableData heroData = HeroTable.GetProperty( info.hero_table_id );
			if(heroData!=null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter()!=null)
			{
				// 캐릭터 리소스 경로 파일
				string heroObjPath = ResourceManager.CharacterPath() + heroData.DataCode;

				GameObject heroObject = ResourceManager.Instance.RetrieveObject<GameObject>(heroObjPath);

				// 리소스 데이타가 있으면
				if(heroObject!=null)
				{
					heroObject = (GameObject)Instantiate(heroObject, CharacterManager.Instance.GetPvpCharacter(summonhero.user_id, summonhero.user_herouid).transform.localPosition, transform.rotation );
					
					pvp_HeroChar = heroObject.AddComponent<HeroCharacter>();
					if(b_IsRobotMode != true)
					{
						pvp_HeroChar._hp = summonhero.hp;
					}
					pvp_HeroChar._isEnemy = true;

					pvp_HeroChar.SetHeroData( heroData, info.level, info.enchant, info.breakLevel, info.weaponInfo, info.armorInfo, info.accessoryInfo, info.shieldInfo, info.helmetInfo, info.shoesInfo, info.necklaceInfo, info.ringInfo, info.braceletInfo, 9101, info.skill_list, info.attributeInfo, info.SpecializeData);
					
					pvp_HeroChar.SetDefaultState(CharacterStateType.eIdle);
					pvp_HeroChar._pvpMode = true;
					pvp_HeroChar._isFriendHero = true;
					pvp_HeroChar._bAuto = true;
					pvp_HeroChar._isAutoSkill = true;
					pvp_HeroChar._pvpUID = summonhero.user_id;
					pvp_HeroChar.PvpArenaUID = summonhero.summonuid;
					pvp_HeroChar.CharacterAddEffect(EffectID.kSpawn_character, true);
					pvp_HeroChar.PvpSummonHeroID = summonhero.summonid;
					StartCoroutine(pvp_HeroChar.WaitForDie(summonhero.time));
					CharacterManager.Instance.AddCharacter(pvp_HeroChar);
				}
				else
				{
					NativeDebug.LogError("Character Prefab Not Found Path : " + heroObjPath);
				}
			}
		}
	}
	
	private void Recv_S2C_Pvp_Arena_Battle_UseGemSummon(CPacket packet)
	{
		S2C_Pvp_Arena_Battle_UseGemSummon useGem = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_UseGemSummon>();
		// Result 0 consumes the matching summon slot, and 1 and 2 show their messages.
		if(useGem.result == 0) {
			BattleHeroSlotUI slotUI = Array.Find(PvpArenaBattleUI.Instance.SummonHeroSlot, delegate(BattleHeroSlotUI rsh) { return rsh._info != null && rsh._info.hero_table_id == useGem.hero_Id; } );
				
			if(slotUI != null) {
				slotUI.UseHero();
			}
		} else if(useGem.result == 1) {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
		} else if(useGem.result == 2) {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kMaxUse"));
		}
	}
	
	
	private void Recv_S2C_Pvp_KillHero(CPacket packet)
	{
	}

	public void Send_C2S_SummonHeroDead(int uid, int userid)
	{
		// Robot summons are not tracked by the server, so no death report is sent.
		if(b_IsRobotMode)
		{
			return;
		}
		
		CPacket msg = new CPacket();
		C2S_SummonHeroDead summondead = new C2S_SummonHeroDead();
		summondead.summonherouid = uid;
		summondead.user_id = userid;
		msg.AddBsonPacket(summondead, PacketType.Pvp_Arena_Battle_SummonHeroDead);
		ArenaSocket.Instance.SendPacket(msg);
		
		Debug.LogError("remove dead character  : "+uid);
	}
	#region 튜토리얼 배틀 추가
	/// <summary>
	/// Starts a local robot match. It raises the battle flag, loads the scene and fabricates a
	/// Ready reply with user_uid 0 and a zone from 0 to Player_Max - 1. It cancels matchmaking
	/// timers and shows the match length as minutes and seconds. For example, ScuffleTime 18000
	/// gives 180 seconds, shown as "3" and "00". Then the pre-match countdown starts.
	/// </summary>
	public void StartRobotState()
	{
		_isPvpArenaStart = true;
		KillCountRobotMode = 0;
		DeathCountRobotMode = 0;
		HeroUIStatePvpArena.Instance.HideAfterPacket();
		CharacterManager.Instance.ClearCharacter();
		LoadingUI.Instance.LoadSecene("Scuffle", LoadingUI.LoadingUIState.kPvpArena, String.Empty);
		_pvpArenaReady = new S2C_Pvp_Arena_Battle_Ready();
		_pvpArenaReady.result = 0;
		_pvpArenaReady.is_start = true;
		_pvpArenaReady.start_zone_index = UnityEngine.Random.Range(0, PvpArenaPositionInfo.Player_Max );
		_pvpArenaReady.user_uid = 0;

		m_LiveEnemySummonCount = 0;
		m_LastEnemySummonIdx = 0;

		cancelAllCountTimer();
		StopCoroutine(Ask_Pvp_CheckRoom());

		PvpArenaBattleUI.Instance._label_CountDownTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime"),
															                                                    Table<GlobalTableData>.GetProperty("ScuffleTime").Note / 100 / 60,
															                                                    ((Table<GlobalTableData>.GetProperty("ScuffleTime").Note / 100) % 60).ToString("D2"));
		StopCoroutine("BeforePlayCountDown");
		StartCoroutine("BeforePlayCountDown", Table<GlobalTableData>.GetProperty("ScuffleCountDownTime").Note);
	}
	/// <summary>
	/// Shows a one-second countdown. An endTime of 3 displays 3, 2, 1. It then hides the overlay,
	/// shows the start banner if is_start is set, and waits for that banner to close.
	/// </summary>
	private IEnumerator BeforePlayCountDown(int endTime)
	{
		int CountDownTime = endTime + 1;
		while(CountDownTime > 1)
		{
			CountDownTime--;
			PvpArenaBattleUI.Instance.deadBg.gameObject.SetActive(true);
			PvpArenaBattleUI.Instance.deadLabel.text = string.Format("{0}", CountDownTime);
			yield return new WaitForSeconds(1.0f);
		}
		
		if(CountDownTime <= 1)
		{
			PvpArenaBattleUI.Instance.deadBg.gameObject.SetActive(false);
			
			if(Instance._pvpArenaReady.is_start)
			{
				BattleStartUI.Instance.Show();
			}

			StopCoroutine("WaitForStart");
			StartCoroutine("WaitForStart");
		}
	}

	/// <summary>
	/// Polls every 0.1 seconds until the start banner is closed. Then the match timer starts with
	/// ScuffleTime / 100 seconds, the BGM plays, and every opponent's first hero is revealed.
	/// </summary>
	private IEnumerator WaitForStart() {
		while(BattleStartUI.Instance.gameObject.activeInHierarchy) {
			yield return new WaitForSeconds(0.1f);
		}

		StopCoroutine("PlayTimeCountDown");
		StartCoroutine("PlayTimeCountDown", Table<GlobalTableData>.GetProperty("ScuffleTime").Note / 100);
		SoundManager.Instance.PlayMusic(Table<GlobalTableData>.GetProperty("PvpArenaBGM").StringNote);

		if(PvpArenaBattleUI.Instance.otherUserList.Count >0){
			for(int i = 0; i < PvpArenaBattleUI.Instance.otherUserList.Count; i++)
			{
				if(PvpArenaBattleUI.Instance.otherUserList[i].user_uid != Instance._pvpArenaReady.user_uid){
					PvpArenaBattleUI.Instance.otherUserList[i].heroCharacter[0].ChangeState(CharacterStateType.eShow);
				}
			}
		}
	}


	/// <summary>
	/// Ends a robot match. The local entry in otherUserList supplies kill and death counts. All
	/// characters are frozen and every coroutine is stopped, including the match countdown, before
	/// the result is sent.
	/// </summary>
	public void Send_Pvp_Arena_Battle_enemybot_end(bool iswin)
	{
		CPacket msg = new CPacket();
		C2S_Pvp_Arena_Battle_enemybot_end socket = new C2S_Pvp_Arena_Battle_enemybot_end();
		socket.bWin = iswin;
		for(int i = 0; i < PvpArenaBattleUI.Instance.otherUserList.Count; i++)
		{
			if(PvpArenaBattleUI.Instance.otherUserList[i].user_uid == Instance._pvpArenaReady.user_uid){
				socket.kill_count = PvpArenaBattleUI.Instance.otherUserList[i].killCount;
				socket.death_count = PvpArenaBattleUI.Instance.otherUserList[i].deadCount;
			}
		}
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		PvpArenaBattleUI.Instance.HeroSlotEffectHide();
		_isPvpArenaStart = false;
		Instance.StopAllCoroutines();
		CharacterManager.Instance.SetAllStop();
		msg.AddBsonPacket(socket, PacketType.Pvp_Arena_Battle_Enemybot_End);
		ArenaSocket.Instance.SendPacket(msg);
	}

	/// <summary>
	/// Honor granted by the last robot-match result.
	/// </summary>
	public int get_Honer;
	
	/// <summary>
	/// True while ShowKillTips is draining the queue, so SetKillTips starts at most one consumer.
	/// </summary>
	public bool isPlayKilltip;

	/// <summary>
	/// Party hero uids saved by the Start send. Move packets index it from 0 to 2.
	/// </summary>
	private int[] m_HeroUID = null;

	/// <summary>
	/// Builds a local S2C_PAEnd from the sorted otherUserList, with at most 8 rows. Rank is the
	/// list position plus one, and only the local row gets get_score. The result screen then shows
	/// it. On result 0 the socket is closed and all play is halted.
	/// </summary>
	public void Recv_Pvp_Arena_Battle_enemybot_end(CPacket packet)
	{
		S2C_Pvp_Arena_Battle_enemybot_end pvp_end = packet.GetBsonPacket<S2C_Pvp_Arena_Battle_enemybot_end>();
		get_Honer = pvp_end.get_honor;
		if(pvp_end.result == 0)
		{
			if(PvpArenaUI.Instance != null && PvpArenaUI.Instance.gameObject.activeSelf && PvpArenaUI.Instance.GetArenaState() == PvpArenaUI.PvpArenaUIState.kPvpArenaPlay)
			{
				SoundManager.Instance.MusicStop();
				S2C_PAEnd end = new S2C_PAEnd();
				end.total_rank_score = pvp_end.total_rank_score;
				end.end_userinfo_list = new PAEndUserInfo[8];
				
				PvpArenaBattleUI.Instance.SortByCustomTable();
				
				for(int i = 0 ; i < PvpArenaBattleUI.Instance.otherUserList.Count ; i++ ) {
					end.end_userinfo_list[i] = new PAEndUserInfo();
					end.end_userinfo_list[i].assist_count = 0;
					end.end_userinfo_list[i].death_count = PvpArenaBattleUI.Instance.otherUserList[i].deadCount;
					end.end_userinfo_list[i].kill_count = PvpArenaBattleUI.Instance.otherUserList[i].killCount;
					end.end_userinfo_list[i].nick_name = PvpArenaBattleUI.Instance.otherUserList[i].nick_name;
					end.end_userinfo_list[i].rank = i + 1;
					end.end_userinfo_list[i].user_uid = PvpArenaBattleUI.Instance.otherUserList[i].user_uid;
					if(end.end_userinfo_list[i].user_uid == Instance._pvpArenaReady.user_uid) { // my param
						end.end_userinfo_list[i].get_score = pvp_end.get_score;
					}
				}
				PvpArenaResultUI.Instance.Show(end);
				BattleManager.Instance.EndBattle();
				
				PvpArenaBattleUI.Instance.RemoveBuffObject();
				
				ResetPotionIdsPvpArena();
			}
			ArenaSocket.Instance.CloseSocket();
			CancelAutoWait();
			StopAllCoroutines();
			PvpArenaBattleUI.Instance.HideKillTips();
			CharacterManager.Instance.SetAllStop();
		}
	}

	/// <summary>
	/// Updates streaks and queues a kill banner. The continue streak resets to 0 when lastKillTime
	/// minus expireTime exceeds KillContinueTime; otherwise it grows by one. A victim with 3 or
	/// more kills in a row marks a shutdown. The killer's kill count then rises, and the victim's
	/// count is reset to 0.
	/// </summary>
	public void SetKillTips(int killUid,int deadUid)
	{
		PAUserHeroInfo killer = PvpArenaBattleUI.Instance.otherUserList.Find(delegate(PAUserHeroInfo rsh){ return rsh.user_uid == killUid;});
		PAUserHeroInfo dead = PvpArenaBattleUI.Instance.otherUserList.Find(delegate(PAUserHeroInfo rsh){ return rsh.user_uid == deadUid;});
		if(killer.lastKillTime - PvpArenaBattleUI.Instance.expireTime > Table<GlobalTableData>.GetProperty("KillContinueTime").Note)
		{
			killer.KillContinueCount = 0;
		}else{
			killer.KillContinueCount = killer.KillContinueCount + 1;
		}
		killer.lastKillTime = PvpArenaBattleUI.Instance.expireTime;
		KillTip TipSet = new KillTip();
		TipSet.isShutDown = dead.KillMuchCount >= 3;
		killer.KillMuchCount = killer.KillMuchCount +1;
		dead.KillMuchCount = 0;
		
		TipSet.killName = killer.nick_name;
		TipSet.deadName = dead.nick_name;
		TipSet.KillMuchCount = killer.KillMuchCount;
		TipSet.killContinueCount = killer.KillContinueCount;
		killTipList.Add(TipSet);
		if(!isPlayKilltip)
			StartCoroutine("ShowKillTips");
	}
	/// <summary>
	/// FIFO of pending banners, filled by SetKillTips and drained by ShowKillTips.
	/// </summary>
	private List<KillTip> killTipList = new List<KillTip>();

	public void SetKillTips(string killer, string dead)
	{
	}
	/// <summary>
	/// Shows one queued banner per second in arrival order. It hides the banner area once the queue
	/// is empty and then clears isPlayKilltip, so the next kill starts a new consumer.
	/// </summary>
	private IEnumerator ShowKillTips()
	{
		isPlayKilltip = true;
		while(killTipList.Count > 0)
		{
			PvpArenaBattleUI.Instance.ShowKillTips(killTipList[0]);
			killTipList.RemoveAt(0);
			yield return new WaitForSeconds(1f);
		}
		if(killTipList.Count == 0)
			PvpArenaBattleUI.Instance.HideKillTips();
		isPlayKilltip = false;
	}

	#endregion
}
