/*
 * Holds the player's town data from the server in one object that outlives scene loads, and routes
 * the town, guardian, town battle, occupation and invasion boss replies into it. Awake registers
 * the private reply handlers with PacketManager. Each Send_ method builds a BSON packet and sends
 * it, some through SendPacketWaitRequest and some through SendPacket. A reply either replaces a
 * whole stored reply or patches matching town objects and guardians by uid or table id, and then
 * redraws any open screen that shows them. A coroutine started in Start counts the timers down
 * locally and asks the server again once one reaches zero. LoadTownLobby and LoadTownWith set the
 * top bar state, load the town scene and run a screen opener when loading ends.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The player's town as the server sends it: the town objects, the guardians, the town battle
/// record, the daily battle list, the raid history, the occupations and the invasion bosses, with
/// the requests for them. It lives across scene loads and is the lobby's entry: the town info reply
/// loads the town scene, and the LoadTownWith... helpers take the player back to the town with one of
/// its screens open. It also counts the building, guardian and protection timers down.
/// </summary>
public class TownInfo : MonoBehaviour
{
	/// <summary>
	/// Compared with Application.loadedLevelName in Recv_S2C_TownInfo and passed to each scene load
	/// here, so it must match the town scene's name in the build.
	/// </summary>
	const string kTownSceneName = "town_main";

	/// <summary>
	/// Only the first TownInfo to wake takes this slot. A later one still registers its handlers in
	/// Awake but is not kept across loads.
	/// </summary>
	public static TownInfo Instance;

	/// <summary>
	/// Replaced whole by each town info reply. The update handlers patch objects inside it in
	/// place, and the countdown lowers its timers.
	/// </summary>
	public S2C_Town_Info _info;
	public S2C_Town_Battle_Info TownBattleInfoData;
	public S2C_Town_Battle_SomeoneHero TownBattleSomeoneHero;
	public S2C_Guardian_List GuardianList;
	/// <summary>
	/// Holds the last guardian list whose uid is not the logged-in user's, which is the opponent's
	/// in a town battle.
	/// </summary>
	public S2C_Guardian_List EnemmyGuardianList;
	public S2C_Town_Daily_Battle_List TownDailyBattleList;
	public S2C_Town_Battle_History TownBattleHistory;
	public S2CPredatoryOccupation m_PredatoryOccupation;
	/// <summary>
	/// Starts with an empty boss array, and the reply handler swaps a null array for an empty one,
	/// so readers can loop over bossinfo without a null check.
	/// </summary>
	public S2C_InvasionBossInfo _InvasionBossInfo = new S2C_InvasionBossInfo { bossinfo = new InvasionBossInfo[0] };

	/// <summary>
	/// Run when town info arrives.
	/// </summary>
	public BaseCallBack TowninfoCallBack = new BaseCallBack();
	/// <summary>
	/// Run when invasion boss info arrives.
	/// </summary>
	public BaseCallBack InvasionInfoCallBack = new BaseCallBack();

	/// <summary>
	/// True from a town battle info request until its reply.
	/// </summary>
	public bool IsUpdateTownInfo;

	/// <summary>
	/// Set by Send_C2S_TownInfo(true) and cleared by the next town info reply.
	/// </summary>
	bool _isSceneLoad;
	/// <summary>
	/// Set by Send_C2S_TownInfoRecvCheck. It makes the next reply load the town only when another
	/// scene is loaded.
	/// </summary>
	bool _isRecvCheck;
	/// <summary>
	/// Holds the scene load back until the first town battle info reply, which clears it and loads.
	/// </summary>
	bool _isLoadAfterBattleInfo;

	public S2C_Town_Info TownInfoData
	{
		get { return _info; }
	}

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			// Keeps the object, its data and its countdown coroutine across scene loads.
			DontDestroyOnLoad(gameObject);
		}
		// Each reply type is bound to its handler here. The handlers are private and are reached
		// only through these registrations.
		PacketManager.Instance.AddPacket(PacketType.Town_Info, Recv_S2C_TownInfo);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Update_BuildEndTime, Recv_S2C_Town_Object_Update_BuildEndTime);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Update_MakePoint, Recv_S2C_Town_Object_Update_MakePoint);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Update_SavePoint, Recv_S2C_Town_Object_Update_SavePoint);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_SavePoint, Recv_S2C_Town_Object_SavePoint);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Upgrade_Normal, Recv_S2C_UpgradeTownObject);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Upgrade_Cash, Recv_S2C_ImmediateUpgradeTownObject);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Upgrade_Cancel, Recv_S2C_TownObjectUpgradeCancel);
		PacketManager.Instance.AddPacket(PacketType.Town_Object_Place, Recv_S2C_TownObjectPlacement);
		PacketManager.Instance.AddPacket(PacketType.Town_Battle_Info, Recv_S2C_Town_Battle_Info);
		PacketManager.Instance.AddPacket(PacketType.Town_Battle_History, Recv_S2C_Town_Battle_History);
		PacketManager.Instance.AddPacket(PacketType.Town_Battle_SomeoneHero, Recv_S2C_Town_Battle_SomeoneHero);
		PacketManager.Instance.AddPacket(PacketType.Town_Daily_Battle_List, Recv_S2C_Town_Daily_Battle_List);
		PacketManager.Instance.AddPacket(PacketType.Town_Daily_Battle_List_Reflesh, Recv_S2C_Town_Daily_Battle_List_Reflesh);
		PacketManager.Instance.AddPacket(PacketType.Guardian_List, Recv_S2C_Guardian_List);
		PacketManager.Instance.AddPacket(PacketType.Guardian_Upgrade_Cancel, Recv_S2C_Guardian_Upgrade_Cancel);
		PacketManager.Instance.AddPacket(PacketType.Guardian_Update_UpgradeTime, Recv_S2C_Guardian_Update_UpgradeTime);
		PacketManager.Instance.AddPacket(PacketType.Guardian_Upgrade_Compleate, Recv_S2C_Guardian_Upgrade_Compleate);
		PacketManager.Instance.AddPacket(PacketType.Guardian_Upgrade_Immediate_Gem, Recv_S2C_Guardian_Upgrade_Immediate_Gem);
		PacketManager.Instance.AddPacket(PacketType.Guardian_Upgrade_Immediate, Recv_S2C_Guardian_Upgrade_Immediate);
		PacketManager.Instance.AddPacket(PacketType.town_capture_info, Recv_S2C_Town_PredatoryOccupation);
		PacketManager.Instance.AddPacket(PacketType.town_capture_freedom, Recv_S2C_Ransom);
		PacketManager.Instance.AddPacket(PacketType.town_capture_cancle, Recv_S2C_Giveup);
		PacketManager.Instance.AddPacket(PacketType.town_capture_savepoint, Recv_S2C_Collect);
		PacketManager.Instance.AddPacket(PacketType.invasionboss_info, Recv_S2C_InvasionBossInfo);
	}

	void Start()
	{
		// Runs for the object's whole life, so on the kept instance the timers keep counting
		// through scene loads.
		StartCoroutine(UpdateCountDown());
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	#region Town objects

	public TownObjectInfo GetTownObjectInfo(int uid)
	{
		if (_info == null || _info.town_objects == null)
		{
			return null;
		}
		// The first object with this uid, skipping null entries. Null before the first town info
		// arrives or when no object has the uid.
		return Array.Find(_info.town_objects, obj => obj != null && obj.uid == uid);
	}

	public TownObjectInfo GetTownObjectFromType(TownObjectTypeEnum type)
	{
		if (_info == null || _info.town_objects == null)
		{
			return null;
		}
		// Objects without table data are skipped. When several objects share a type, the first in
		// array order is returned.
		return Array.Find(_info.town_objects, obj => obj != null && obj.tableData != null && obj.tableData.TownObjectType == type);
	}

	/// <summary>
	/// 0 when the town has no object of the type.
	/// </summary>
	public int GetTownObjectUidFromType(TownObjectTypeEnum type)
	{
		TownObjectInfo info = GetTownObjectFromType(type);
		return info != null ? info.uid : 0;
	}

	public TownObjectInfo GetCastleTownObjectInfo()
	{
		return GetTownObjectFromType(TownObjectTypeEnum.kCastle);
	}

	/// <summary>
	/// boSceneLoad: the reply loads the town scene; otherwise it refreshes the open town screens.
	/// </summary>
	public void Send_C2S_TownInfo(bool boSceneLoad)
	{
		// Ored so that a later non-loading request can't cancel a pending load. Example:
		// Send(true) then Send(false) before any reply leaves the flag true. The first reply loads
		// the town and clears the flag, and the second reply only refreshes.
		_isSceneLoad |= boSceneLoad;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_Town_Info(), PacketType.Town_Info);
		// Loading requests go through the waiting send. Silent refreshes use the plain one.
		if (boSceneLoad)
		{
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
		else
		{
			ClientSocket.Instance.SendPacket(packet);
		}
	}

	/// <summary>
	/// Asks for the town info; the reply loads the town scene when another scene is on.
	/// </summary>
	public void Send_C2S_TownInfoRecvCheck()
	{
		_isRecvCheck = true;
		Send_C2S_TownInfo(false);
	}

	void Recv_S2C_TownInfo(CPacket packet)
	{
		_info = packet.GetBsonPacket<S2C_Town_Info>();
		// Example: a recv check made while a battle scene is loaded gives true. The same check
		// made while the town scene is loaded gives false, so the reply only refreshes.
		bool loadScene = _isSceneLoad || (_isRecvCheck && Application.loadedLevelName != kTownSceneName);
		// Both flags are cleared before any branch, so each request triggers at most one load.
		_isSceneLoad = false;
		_isRecvCheck = false;

		// The castle screen reads the own guardians, so they are asked for with the first town info.
		if (GuardianList == null && ClientSocket.Instance._loginResult != null)
		{
			Send_C2S_Guardian_List(ClientSocket.Instance._loginResult.userID);
		}

		// The lobby's account panel reads the town battle info, so the first one is asked for before
		// the town loads.
		if (loadScene && TownBattleInfoData == null)
		{
			// Recv_S2C_Town_Battle_Info sees the flag and calls LoadTownLobby, so the load waits
			// for both replies. When the battle info is already stored, the next branch loads at
			// once.
			_isLoadAfterBattleInfo = true;
			Send_C2S_Town_Battle_Info();
		}
		else if (loadScene)
		{
			LoadTownLobby();
		}
		else
		{
			// No load: only the open building screens are redrawn from the new data.
			RefreshTownObjectUI();
		}
		// Runs after every town info reply, once the load, deferred load or refresh has been
		// started.
		TowninfoCallBack.ExecuteCallBack();
	}

	public void Send_C2S_Town_Object_Update()
	{
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_Town_Object_Update(), PacketType.Town_Object_Update);
		ClientSocket.Instance.SendPacket(packet);
	}

	void Recv_S2C_Town_Object_Update_BuildEndTime(CPacket packet)
	{
		S2C_Town_Object_Update_BuildEndTime data = packet.GetBsonPacket<S2C_Town_Object_Update_BuildEndTime>();
		// The reply holds parallel arrays, and entry i of each belongs to uid[i]. Uids missing
		// from the current town info are skipped.
		for (int i = 0; i < data.uid.Length; ++i)
		{
			TownObjectInfo info = GetTownObjectInfo(data.uid[i]);
			if (info != null)
			{
				info.build_end_time_seconds = data.build_end_time_seconds[i];
				info.town_object_table_id = data.town_object_table_id[i];
			}
		}
		RefreshTownObjectUI();
	}

	void Recv_S2C_Town_Object_Update_MakePoint(CPacket packet)
	{
		S2C_Town_Object_Update_MakePoint data = packet.GetBsonPacket<S2C_Town_Object_Update_MakePoint>();
		// Same layout as the build time reply: current_make_point[i] belongs to uid[i].
		for (int i = 0; i < data.uid.Length; ++i)
		{
			TownObjectInfo info = GetTownObjectInfo(data.uid[i]);
			if (info != null)
			{
				info.current_make_point = data.current_make_point[i];
			}
		}
		RefreshTownObjectUI();
	}

	void Recv_S2C_Town_Object_Update_SavePoint(CPacket packet)
	{
		S2C_Town_Object_Update_SavePoint data = packet.GetBsonPacket<S2C_Town_Object_Update_SavePoint>();
		// Parallel arrays again. The reply's current_save_point goes into the object's save_point.
		for (int i = 0; i < data.uid.Length; ++i)
		{
			TownObjectInfo info = GetTownObjectInfo(data.uid[i]);
			if (info != null)
			{
				info.save_point = data.current_save_point[i];
			}
		}
		RefreshTownObjectUI();
	}

	/// <summary>
	/// Collecting moves what the building made into its store.
	/// </summary>
	void Recv_S2C_Town_Object_SavePoint(CPacket packet)
	{
		// Hides the wait indicator shown for the collect request before the result is read.
		ConnectUI.Instance.Hide();
		S2C_Town_Object_SavePoint data = packet.GetBsonPacket<S2C_Town_Object_SavePoint>();
		TownObjectInfo info = GetTownObjectInfo(data.uid);
		if (info != null)
		{
			info.save_point = data.save_point;
			// The produced amount is zeroed locally, so the building shows nothing waiting until
			// the next make point update.
			info.current_make_point = 0;
		}
		RefreshTownObjectUI();
	}

	public void Send_C2S_UpgradeTownObject(int uid, bool isUseGem)
	{
		C2S_UpgradeTownObject body = new C2S_UpgradeTownObject();
		body.uid = uid;
		body.IsUseGem = isUseGem;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.Town_Object_Upgrade_Normal);
		// The waiting send and ConnectUI go together here. The reply handler hides ConnectUI first
		// thing, on success and on failure alike.
		ClientSocket.Instance.SendPacketWaitRequest(packet);
		ConnectUI.Instance.Show();
	}

	void Recv_S2C_UpgradeTownObject(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_UpgradeTownObject data = packet.GetBsonPacket<S2C_UpgradeTownObject>();
		// The int result is cast to the enum. Any value other than kSuccess goes to
		// PushResultMessage.
		if ((UpgradeTownObjectResult)data.result == UpgradeTownObjectResult.kSuccess)
		{
			if (TownObjectUpgradeUI.Instance != null && TownObjectUpgradeUI.Instance.gameObject.activeSelf)
			{
				TownObjectUpgradeUI.Instance.Hide();
			}
			// Gold and materials were spent, and the building now has a build time.
			UserInfo.Instance.SendUserInfo(false);
			ItemInven.Instance.Send_C2S_Item_Inven(true);
			// The new build end time arrives with this fresh town info, not in this reply.
			Send_C2S_TownInfo(false);
		}
		else
		{
			PushResultMessage<UpgradeTownObjectResult>(data.result);
		}
	}

	void Recv_S2C_ImmediateUpgradeTownObject(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_ImmediateUpgradeTownObject data = packet.GetBsonPacket<S2C_ImmediateUpgradeTownObject>();
		// Zero counts as success. Other codes show as a raw number, not as message table text.
		if (data.result == 0)
		{
			TownObjectInfo info = GetTownObjectInfo(data.uid);
			if (info != null)
			{
				// A zero end time marks the build as done, and the countdown skips objects at
				// zero.
				info.build_end_time_seconds = 0;
				info.town_object_table_id = data.town_object_table_id;
			}
			UserInfo.Instance.SendUserInfo(false);
			RefreshTownObjectUI();
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error : {0}", data.result));
		}
	}

	void Recv_S2C_TownObjectUpgradeCancel(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_TownObjectUpgradeCancel data = packet.GetBsonPacket<S2C_TownObjectUpgradeCancel>();
		if ((TownObjectUpgradeCancelResult)data.result == TownObjectUpgradeCancelResult.kSuccess)
		{
			TownObjectInfo info = GetTownObjectInfo(data.uid);
			if (info != null)
			{
				// Only the timer is cleared. The table id stays as it was.
				info.build_end_time_seconds = 0;
			}
			UserInfo.Instance.SendUserInfo(false);
			RefreshTownObjectUI();
		}
		else
		{
			PushResultMessage<TownObjectUpgradeCancelResult>(data.result);
			// After a failed cancel the town info is fetched again, so the screens match the
			// server.
			Send_C2S_TownInfo(false);
		}
	}

	void Recv_S2C_TownObjectPlacement(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_TownObjectPlacement data = packet.GetBsonPacket<S2C_TownObjectPlacement>();
		// A reply without objects changes nothing. The place index is the only field this handler
		// writes, and it redraws no screen.
		if (data.objects == null)
		{
			return;
		}
		for (int i = 0; i < data.objects.Length; ++i)
		{
			TownObjectInfo info = GetTownObjectInfo(data.objects[i].uid);
			if (info != null)
			{
				info.town_place_index = data.objects[i].place_index;
			}
		}
	}

	/// <summary>
	/// Redraws the lobby buildings and the open building screen from the current data.
	/// </summary>
	void RefreshTownObjectUI()
	{
		// Nothing to draw before the first town info.
		if (_info == null)
		{
			return;
		}
		if (TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
		{
			TownLobbyUI.Instance.UpdateTownObjectInfo();
		}
		TownObjectInfo info;
		// Each open info screen gets the object with the uid it shows, looked up again in the
		// current data because a town info reply replaces the whole array.
		if (TownObjectInfoUI.Instance != null && TownObjectInfoUI.Instance.gameObject.activeSelf && TownObjectInfoUI.Instance._info != null
			&& (info = GetTownObjectInfo(TownObjectInfoUI.Instance._info.uid)) != null)
		{
			TownObjectInfoUI.Instance.UpdateInfo(info);
		}
		if (TownCastleInfoUI.Instance != null && TownCastleInfoUI.Instance.gameObject.activeSelf && TownCastleInfoUI.Instance._info != null
			&& (info = GetTownObjectInfo(TownCastleInfoUI.Instance._info.uid)) != null)
		{
			TownCastleInfoUI.Instance.UpdateInfo(info);
		}
		if (TownGateInfoUI.Instance != null && TownGateInfoUI.Instance.gameObject.activeSelf && TownGateInfoUI.Instance._info != null
			&& (info = GetTownObjectInfo(TownGateInfoUI.Instance._info.uid)) != null)
		{
			TownGateInfoUI.Instance.UpdateInfo(info);
		}
	}

	#endregion

	#region Count down

	/// <summary>
	/// Counts the protection, building and guardian timers down once a real second.
	/// </summary>
	IEnumerator UpdateCountDown()
	{
		// Time.realtimeSinceStartup ignores timeScale, so pausing or slowing game time doesn't
		// slow the timers.
		float last = Time.realtimeSinceStartup;
		while (true)
		{
			yield return null;
			// Whole seconds only. Example: after 2.7 s, seconds is 2 and last moves 2 s ahead, so
			// the 0.7 s is carried into the next count rather than lost.
			int seconds = (int)(Time.realtimeSinceStartup - last);
			if (seconds < 1)
			{
				continue;
			}
			last += seconds;
			CountDown(seconds);
		}
	}

	void CountDown(int seconds)
	{
		bool ranOut = false;
		// Read before the decrement, so the lobby label still gets its update on the tick the
		// protection reaches zero.
		bool isProtected = _info != null && _info.protective_time_seconds > 0;
		if (_info != null)
		{
			// Clamped at 0, because a long frame can subtract several seconds in one tick.
			_info.protective_time_seconds = Mathf.Max(0, _info.protective_time_seconds - seconds);
			if (_info.town_objects != null)
			{
				foreach (TownObjectInfo obj in _info.town_objects)
				{
					if (obj != null && obj.build_end_time_seconds > 0)
					{
						obj.build_end_time_seconds = Mathf.Max(0, obj.build_end_time_seconds - seconds);
						// Only a timer that was running and reached zero this tick sets ranOut.
						// Objects already at zero fail the check above.
						ranOut |= obj.build_end_time_seconds == 0;
					}
				}
			}
		}
		if (GuardianList != null && GuardianList.guardian_list != null)
		{
			foreach (GuardianInfo guardian in GuardianList.guardian_list)
			{
				// Guardians are counted only while is_upgrade is set and time is left.
				if (guardian != null && guardian.is_upgrade && guardian.upgrade_end_seconds > 0)
				{
					guardian.upgrade_end_seconds = Mathf.Max(0, guardian.upgrade_end_seconds - seconds);
					ranOut |= guardian.upgrade_end_seconds == 0;
				}
			}
		}
		if (ranOut)
		{
			// One round of requests per tick, however many timers ran out together.
			UpdateCountDownOut();
		}
		// Screen timer labels are redrawn every tick, after the data has been lowered.
		UpdateTimerLabels(isProtected);
	}

	void UpdateTimerLabels(bool isProtected)
	{
		if (TownObjectInfoUI.Instance != null && TownObjectInfoUI.Instance.gameObject.activeSelf && TownObjectInfoUI.Instance._info != null)
		{
			TownObjectInfoUI.Instance.UpdateUpgradeTime();
		}
		if (TownCastleInfoUI.Instance != null && TownCastleInfoUI.Instance.gameObject.activeSelf && TownCastleInfoUI.Instance._info != null)
		{
			TownCastleInfoUI.Instance.UpdateUpgradeTime();
		}
		if (TownGateInfoUI.Instance != null && TownGateInfoUI.Instance.gameObject.activeSelf && TownGateInfoUI.Instance._info != null)
		{
			TownGateInfoUI.Instance.UpdateUpgradeTime();
		}
		// The guardian screen is redrawn only while the guardian it shows is upgrading.
		if (GuardianInfoUI.Instance != null && GuardianInfoUI.Instance.gameObject.activeSelf && GuardianInfoUI.Instance.Info != null
			&& GuardianInfoUI.Instance.Info.is_upgrade)
		{
			GuardianInfoUI.Instance.UpdateUI();
		}
		// The lobby shows the protection time left.
		if (isProtected && TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
		{
			TownLobbyUI.Instance.UpdatePointLabel();
		}
	}

	/// <summary>
	/// A building or guardian timer ran out: the finished buildings and guardians are asked for.
	/// </summary>
	public void UpdateCountDownOut()
	{
		// Both the town objects and the own guardians are asked for, because either kind of timer
		// can set ranOut.
		Send_C2S_Town_Object_Update();
		// Without a login result there is no user id, so the guardian request is skipped.
		if (ClientSocket.Instance._loginResult != null)
		{
			Send_C2S_Guardian_List(ClientSocket.Instance._loginResult.userID);
		}
	}

	#endregion

	#region Guardians

	/// <summary>
	/// The own uid gives GuardianList; another player's gives EnemmyGuardianList for a town battle,
	/// which then asks for that player's defending heroes.
	/// </summary>
	public void Send_C2S_Guardian_List(string uid)
	{
		C2S_Guardian_List body = new C2S_Guardian_List();
		body.uid = uid;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.Guardian_List);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_Guardian_List(CPacket packet)
	{
		S2C_Guardian_List data = packet.GetBsonPacket<S2C_Guardian_List>();
		// Any uid other than the logged-in user's, or any list that comes before login, is stored
		// as the enemy list.
		if (ClientSocket.Instance._loginResult != null && data.uid == ClientSocket.Instance._loginResult.userID)
		{
			GuardianList = data;
			RefreshGuardianUI();
		}
		else
		{
			EnemmyGuardianList = data;
			// An enemy list starts a chain: its heroes are asked for next, and that reply starts
			// the battle.
			Send_C2S_Town_Battle_SomeoneHero(data.uid);
		}
	}

	void Send_C2S_Town_Battle_SomeoneHero(string uid)
	{
		C2S_Town_Battle_SomeoneHero body = new C2S_Town_Battle_SomeoneHero();
		body.uid = uid;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.Town_Battle_SomeoneHero);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	/// <summary>
	/// With the enemy's guardians and heroes in, the town battle starts.
	/// </summary>
	void Recv_S2C_Town_Battle_SomeoneHero(CPacket packet)
	{
		S2C_Town_Battle_SomeoneHero data = packet.GetBsonPacket<S2C_Town_Battle_SomeoneHero>();
		if ((TownBattleSomeoneHeroResult)data.result == TownBattleSomeoneHeroResult.kSuccess)
		{
			// Stored before PlayStart, so the battle manager can read the defenders it starts
			// with.
			TownBattleSomeoneHero = data;
			if (TownBattleManager.Instance != null)
			{
				TownBattleManager.Instance.PlayStart();
			}
		}
		else
		{
			PushResultMessage<TownBattleSomeoneHeroResult>(data.result);
		}
	}

	public GuardianInfo GetGuardian(int tableId)
	{
		if (GuardianList == null || GuardianList.guardian_list == null)
		{
			return null;
		}
		// First guardian with this table id. Null when the own list hasn't arrived.
		return Array.Find(GuardianList.guardian_list, guardian => guardian != null && guardian.table_id == tableId);
	}

	void RefreshGuardianUI()
	{
		if (TownCastleInfoUI.Instance != null && TownCastleInfoUI.Instance.gameObject.activeSelf)
		{
			TownCastleInfoUI.Instance.UpdateUI();
		}
		if (GuardianInfoUI.Instance != null && GuardianInfoUI.Instance.gameObject.activeSelf && GuardianInfoUI.Instance.Info != null
			&& GuardianList != null && GuardianList.guardian_list != null)
		{
			// The screen's Info may belong to a list that has since been replaced, so the guardian
			// with the same GuardianType is looked up in the current list and shown again.
			int type = GuardianInfoUI.Instance.Info._tableData.GuardianType;
			GuardianInfo info = Array.Find(GuardianList.guardian_list, guardian => guardian != null && guardian._tableData != null && guardian._tableData.GuardianType == type);
			if (info != null)
			{
				GuardianInfoUI.Instance.Show(info);
			}
		}
	}

	void Recv_S2C_Guardian_Upgrade_Cancel(CPacket packet)
	{
		S2C_Guardian_Upgrade_Cancel data = packet.GetBsonPacket<S2C_Guardian_Upgrade_Cancel>();
		if ((GuardianUpgradeCancelResult)data.result == GuardianUpgradeCancelResult.kSuccess)
		{
			GuardianInfo guardian = GetGuardian(data.table_id);
			if (guardian != null)
			{
				// Clearing both stops the countdown from counting this guardian.
				guardian.is_upgrade = false;
				guardian.upgrade_end_seconds = 0;
			}
			UserInfo.Instance.SendUserInfo(false);
			RefreshGuardianUI();
		}
		else
		{
			PushResultMessage<GuardianUpgradeCancelResult>(data.result);
		}
	}

	void Recv_S2C_Guardian_Update_UpgradeTime(CPacket packet)
	{
		S2C_Guardian_Update_UpgradeTime data = packet.GetBsonPacket<S2C_Guardian_Update_UpgradeTime>();
		GuardianInfo guardian = GetGuardian(data.table_id);
		if (guardian != null)
		{
			guardian.upgrade_end_seconds = data.upgrade_end_seconds;
			// A zero end time ends the upgrade. Any positive time marks the guardian as upgrading,
			// so the countdown picks it up.
			guardian.is_upgrade = data.upgrade_end_seconds > 0;
			RefreshGuardianUI();
		}
	}

	void Recv_S2C_Guardian_Upgrade_Compleate(CPacket packet)
	{
		if (ClientSocket.Instance._loginResult != null)
		{
			// Nothing in the completion is read. The whole own list is fetched again instead.
			Send_C2S_Guardian_List(ClientSocket.Instance._loginResult.userID);
		}
	}

	/// <summary>
	/// The gem price of finishing an upgrade now: the open guardian screen asks the player and, on
	/// yes, sends the finish itself.
	/// </summary>
	void Recv_S2C_Guardian_Upgrade_Immediate_Gem(CPacket packet)
	{
		S2C_Guardian_Upgrade_Immediate_Gem data = packet.GetBsonPacket<S2C_Guardian_Upgrade_Immediate_Gem>();
		GameObject target = null;
		// The guardian info screen wins when both screens are open. With neither open the price is
		// dropped and no box appears.
		if (GuardianInfoUI.Instance != null && GuardianInfoUI.Instance.gameObject.activeSelf)
		{
			target = GuardianInfoUI.Instance.gameObject;
		}
		else if (GuardianInfoUpgradeLevelUI.Instance != null && GuardianInfoUpgradeLevelUI.Instance.gameObject.activeSelf)
		{
			target = GuardianInfoUpgradeLevelUI.Instance.gameObject;
		}
		if (target != null)
		{
			// The price fills the message table's format string. The target object and method name
			// are handed to the box for its confirm button.
			MessageBoxUI.Instance.PushMessageBox(
				string.Format(InGameMessageTable.GetPropertyFromLanguage("TownObjectImmediateInfo"), data.immediate_gem_count),
				target, "SendUpgradeImmediate", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Immediate"));
		}
	}

	void Recv_S2C_Guardian_Upgrade_Immediate(CPacket packet)
	{
		S2C_Guardian_Upgrade_Immediate data = packet.GetBsonPacket<S2C_Guardian_Upgrade_Immediate>();
		if ((GuardianUpgradeImmediate)data.result == GuardianUpgradeImmediate.kSuccess)
		{
			UserInfo.Instance.SendUserInfo(false);
			if (ClientSocket.Instance._loginResult != null)
			{
				Send_C2S_Guardian_List(ClientSocket.Instance._loginResult.userID);
			}
		}
		else
		{
			PushResultMessage<GuardianUpgradeImmediate>(data.result);
		}
	}

	#endregion

	#region Town battle

	public void Send_C2S_Town_Battle_Info()
	{
		// Stays true until the reply arrives. Nothing here resets it otherwise.
		IsUpdateTownInfo = true;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_Town_Battle_Info(), PacketType.Town_Battle_Info);
		ClientSocket.Instance.SendPacket(packet);
	}

	void Recv_S2C_Town_Battle_Info(CPacket packet)
	{
		TownBattleInfoData = packet.GetBsonPacket<S2C_Town_Battle_Info>();
		IsUpdateTownInfo = false;
		// Only a showing battle info screen is redrawn. The data is stored either way.
		if (TownBattleInfoUI.Instance != null && TownBattleInfoUI.Instance.IsShow())
		{
			TownBattleInfoUI.Instance.UpdateInfo();
		}
		if (_isLoadAfterBattleInfo)
		{
			// Cleared before loading, so a later battle info reply doesn't load the town again.
			_isLoadAfterBattleInfo = false;
			LoadTownLobby();
		}
	}

	public void ShowTownBattleLobby()
	{
		TownBattleLobbyUI.Instance.Show();
	}

	/// <summary>
	/// isAttack: the raids the player made; otherwise the raids on the player's town.
	/// </summary>
	public void Send_C2S_Town_Battle_History(bool isAttack)
	{
		C2S_Town_Battle_History body = new C2S_Town_Battle_History();
		body.is_attack = isAttack;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.Town_Battle_History);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
		ConnectUI.Instance.Show();
	}

	void Recv_S2C_Town_Battle_History(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		TownBattleHistory = packet.GetBsonPacket<S2C_Town_Battle_History>();
		// The defence list is redrawn whenever it exists, shown or not.
		if (TownBattleDefenceListUI.Instance != null)
		{
			TownBattleDefenceListUI.Instance.UpdateUI();
		}
	}

	/// <summary>
	/// Revenge on a raid from the log: the town battle hero screen opens for it.
	/// </summary>
	public void LootedHistoryRevenge(TownBattleHistoryInfo info)
	{
		TownBattleLobbyUI.Instance.SelectRevenge(info);
	}

	void Recv_S2C_Town_Daily_Battle_List(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		TownDailyBattleList = packet.GetBsonPacket<S2C_Town_Daily_Battle_List>();
		if (TownBattleDailyListUI.Instance != null)
		{
			TownBattleDailyListUI.Instance.Show();
		}
	}

	/// <summary>
	/// A refresh uses a free VIP ticket while there is one, as the list screen tells the player, and
	/// gems otherwise.
	/// </summary>
	void Recv_S2C_Town_Daily_Battle_List_Reflesh(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_Town_Daily_Battle_List_Reflesh data = packet.GetBsonPacket<S2C_Town_Daily_Battle_List_Reflesh>();
		if ((TownDailyBattleListReflesh)data.result == TownDailyBattleListReflesh.kSuccess)
		{
			// Only the list is replaced. The other fields of the stored reply, such as the ticket
			// count, are kept.
			TownDailyBattleList.daily_list = data.daily_list;
			if (TownDailyBattleList.vip_free_ticket > 0)
			{
				// The ticket count is lowered locally. When none were left, the gem balance is
				// fetched again instead.
				--TownDailyBattleList.vip_free_ticket;
			}
			else
			{
				UserInfo.Instance.SendUserInfo(false);
			}
			if (TownBattleDailyListUI.Instance != null)
			{
				TownBattleDailyListUI.Instance.Show();
			}
		}
		else
		{
			PushResultMessage<TownDailyBattleListReflesh>(data.result);
		}
	}

	#endregion

	#region Occupation

	/// <summary>
	/// The towns the player occupies.
	/// </summary>
	public void Send_C2S_Town_PredatoryOccupation()
	{
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2SPredatoryOccupation(), PacketType.town_capture_info);
		ClientSocket.Instance.SendPacket(packet);
	}

	void Recv_S2C_Town_PredatoryOccupation(CPacket packet)
	{
		m_PredatoryOccupation = packet.GetBsonPacket<S2CPredatoryOccupation>();
		if (TownBattleDefenceListUI.Instance != null)
		{
			TownBattleDefenceListUI.Instance.UpdatePredatory();
		}
	}

	/// <summary>
	/// Pays the ransom that frees the player's town from its occupier.
	/// </summary>
	public void Payaransom()
	{
		C2SRansom body = new C2SRansom();
		// The occupier's uid comes from the stored town info.
		body.target_uid = _info.target_uid;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.town_capture_freedom);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_Ransom(CPacket packet)
	{
		S2CRansom data = packet.GetBsonPacket<S2CRansom>();
		if (data.result == 0)
		{
			if (TownLobbyUI.Instance != null)
			{
				TownLobbyUI.Instance.On_Container();
			}
			UserInfo.Instance.SendUserInfo(false);
			// After paying, the balance and the town are fetched again.
			Send_C2S_TownInfo(false);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error : {0}", data.result));
		}
	}

	/// <summary>
	/// Revenge on the occupier: the town battle lobby opens on the raid log.
	/// </summary>
	public void OnRevengeClick()
	{
		ShowTownBattleLobby();
	}

	void Recv_S2C_Giveup(CPacket packet)
	{
		S2CGiveup data = packet.GetBsonPacket<S2CGiveup>();
		if (data.result == 0)
		{
			// After giving an occupation up, the occupation list is fetched again.
			Send_C2S_Town_PredatoryOccupation();
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error : {0}", data.result));
		}
	}

	void Recv_S2C_Collect(CPacket packet)
	{
		S2C_Collect data = packet.GetBsonPacket<S2C_Collect>();
		if (data.result == 0)
		{
			Send_C2S_Town_PredatoryOccupation();
			// Collecting changes both the occupations and the town's stores, so both are fetched
			// again.
			Send_C2S_Town_Object_Update();
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error : {0}", data.result));
		}
	}

	#endregion

	#region Invasion boss

	/// <summary>
	/// isWait: the player waits for the reply.
	/// </summary>
	public void Send_C2S_InvasionBossInfo(bool isWait)
	{
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_InvasionBossInfo(), PacketType.invasionboss_info);
		if (isWait)
		{
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
		else
		{
			ClientSocket.Instance.SendPacket(packet);
		}
	}

	void Recv_S2C_InvasionBossInfo(CPacket packet)
	{
		_InvasionBossInfo = packet.GetBsonPacket<S2C_InvasionBossInfo>();
		if (_InvasionBossInfo.bossinfo == null)
		{
			_InvasionBossInfo.bossinfo = new InvasionBossInfo[0];
		}
		// Listeners run before the town object redraws its bosses.
		InvasionInfoCallBack.ExecuteCallBack();
		if (TownObject.Instance != null)
		{
			TownObject.Instance.RefreshInvasionBoss();
		}
	}

	#endregion

	#region Back to the town

	public void LoadTownLobby()
	{
		// The top bar state is set before the load, as in LoadTownWith.
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
		LoadingUI.Instance.LoadSecene(kTownSceneName, LoadingUI.LoadingUIState.kTownLobby, string.Empty);
	}

	/// <summary>
	/// Loads the town under the given screen state, so the lobby stays hidden, and opens the screen
	/// once the town is there.
	/// </summary>
	void LoadTownWith(TopInfoUI.TopInfoUIState state, Action show)
	{
		TopInfoUI.Instance.ChangeState(state);
		LoadingUI.Instance.LoadSecene(kTownSceneName, LoadingUI.LoadingUIState.kTownLobby, string.Empty);
		// The coroutine runs on this kept object, so it survives the scene change it waits for.
		StartCoroutine(ShowAfterTownLoaded(show));
	}

	IEnumerator ShowAfterTownLoaded(Action show)
	{
		// Checked once a frame. The opener runs on the first frame where IsLoading is false.
		while (LoadingUI.Instance.IsLoading)
		{
			yield return null;
		}
		// Some openers only send a request, such as the guild trial and guild quest ones, and
		// their screen opens on the reply.
		show();
	}

	public void LoadTownWithAdvLobby()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kQuestLobby, () => TownLobbyUI.Instance.OnAdventureLobbyClick());
	}

	public void LoadTownWithAdvReplay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kQuestLobby, () => TownLobbyUI.Instance.OnGotoAdventureLobbyWithPrevAreaPlay());
	}

	public void LoadTownWithAdvNextPlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kHeroUIAdv, () => TownLobbyUI.Instance.OnGotoAdventureLobbyWithNextAreaPlay());
	}

	public void LoadTownWithGuildTrialLobby()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kGuildTrial, () => GuildTrialInfo.Instance.Send_C2S_Guild_Trial_Info());
	}

	public void LoadTownWithAttributeBattlePlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kAttributeBattleUI, () => PvpModeUI.Instance.OnClickAttributeBattle());
	}

	public void LoadTownWithTrialUI()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kMagicTrialUI, () => TownLobbyUI.Instance.OnTrialButtonClick());
	}

	public void LoadTownWithGuildQuestUI()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kGuildQuestSelect, () => GuildQuestBattleInfo.Instance.Send_Guild_Quest_Battle_Info());
	}

	/// <summary>
	/// After an invasion boss the screen state is kept: the caller goes back to the invasion boss
	/// screens itself.
	/// </summary>
	public void LoadTownWithWorldBossUI()
	{
		if (LoadingUI.Instance.worldBossSubState == LoadingUI.WorldBossSubState.kInvasion)
		{
			// No top bar state change and no opener.
			LoadingUI.Instance.LoadSecene(kTownSceneName, LoadingUI.LoadingUIState.kTownLobby, string.Empty);
			return;
		}
		LoadTownWith(TopInfoUI.TopInfoUIState.kWorldBoss, () => MagicTrialUI.Instance.WorldBossEnterClick());
	}

	public void LoadTownWithTranscriptBossLobby()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kTranscriptBoss, () => TranscriptBossUI.Instance.Show());
	}

	public void LoadTownWithGuildWar()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kGuildUI, () => GuildWar.Instance.Show());
	}

	public void LoadTownWithGuildPVPUI()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kGuildPVPInfo, () => GuildPVPUI.Instance.Show());
	}

	public void LoadTownWithPvpArenaPlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kPvpArena, () => PvpArenaManager.Instance.ShowPvpArenaUI());
	}

	public void LoadTownWithPvpTeamPlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kPvpTeam, () => PvpTeamManager.Instance.ShowPvpTeamUI());
	}

	public void LoadTownWithPvpResPlay()
	{
		// Uses the same kPvpTeam state as LoadTownWithPvpTeamPlay. Only the opener differs.
		LoadTownWith(TopInfoUI.TopInfoUIState.kPvpTeam, () => PvpModeUI.Instance.OnPvpTeamResourcesClick());
	}

	public void LoadTownWithKnightPlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kKnightDuelUI, () => PvpTeamManager.Instance.ShowKnightDuelUI());
	}

	public void LoadTownWithHeroDuelPlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kHeroDuel, () => HeroDuelUIManager.Instance.Show());
	}

	public void LoadTownWithGhostTrainPlay()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kGhostTrain, () => GhostTrainUIManager.Instance.Show());
	}

	public void LoadTownWithTownBattle()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kTownBattleMode, () => TownBattleModeUI.Instance.Show());
	}

	public void LoadTownWithTownCastle()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kTownInfoUI, () => TownLobbyUI.Instance.OnClickCastleButton());
	}

	public void LoadTownWithHeroManager()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kHeroUITeam, () => TownLobbyUI.Instance.OnClickHeroManagement());
	}

	public void LoadTownWithFriend()
	{
		LoadTownWith(TopInfoUI.TopInfoUIState.kFriendUI, () => TownLobbyUI.Instance.OnFriendButtonClick());
	}

	#endregion

	/// <summary>
	/// Shows the text for a result code, keyed "EnumName.kValue" in the message table as the other
	/// result handlers do.
	/// </summary>
	static void PushResultMessage<T>(int result) where T : struct
	{
		// Codes the enum doesn't define are shown as raw numbers, not looked up.
		if (Enum.IsDefined(typeof(T), result))
		{
			// Example: T = UpgradeTownObjectResult and a result equal to kSuccess give the key
			// "UpgradeTownObjectResult.kSuccess".
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage(typeof(T).Name + "." + Enum.GetName(typeof(T), result)));
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error : {0}", result));
		}
	}
}
