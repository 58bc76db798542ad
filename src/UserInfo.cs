/*
 * Keeps the client's copy of the signed-in player's account, friend, shield, event and
 * gather-event data, filled from server replies whose handlers Start registers with PacketManager.
 * Each Send method builds a packet and hands it to ClientSocket, and the matching Recv handler
 * stores the decoded reply in a field and refreshes whichever UI singleton is open. Two coroutines
 * run alongside them. UpdatePP counts the play-point recharge down once a second and requests
 * fresh user info at zero, and UpdataBuyGem resends a prebuilt gem-purchase packet every 2.5
 * seconds until a successful purchase reply stops it. Other screens read the stored data through
 * the properties and helper getters on the static Instance.
 */
using System;
using LitJson;
using UnityEngine;

public class UserInfo : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake to run. Several helpers below read through this reference rather than
	/// through this.
	/// </summary>
	public static UserInfo Instance;

	/// <summary>
	/// Cleared when SendUserInfo sends a request, and set again once a full user-info reply or a
	/// user-info-change reply has been applied.
	/// </summary>
	public bool IsUpdate;

	/// <summary>
	/// This field and the two gather-event fields below start null and are replaced whole by their
	/// receive handlers when a reply arrives.
	/// </summary>
	public S2C_Event_List _eventList;

	public S2C_Event_Gather_List _event_Gather_List;

	public S2C_Event_Gather_RankRewardList _event_Gather_RankRewardList;

	/// <summary>
	/// Holds the mode of the last comparison that ran, because each Sort method sets it from inside
	/// the comparison. Recv_S2C_FriendList reapplies this mode to every new list, and kNone (the
	/// default) leaves the list in server order.
	/// </summary>
	private UserInfo.FriendSortType _friendSortType;

	/// <summary>
	/// Starts as an empty object so readers get a non-null value before the first reply.
	/// GetUserInfoRecv replaces it, and Recive_S2CUserInfoChange patches individual fields.
	/// </summary>
	private S2C_UserInfo _info = new S2C_UserInfo();

	private S2C_FriendList _friendList = new S2C_FriendList();

	private S2C_ShieldList _shieldList = new S2C_ShieldList();

	private S2C_RecommandFriendList _recommandFriendList = new S2C_RecommandFriendList();

	private S2C_FriendRequestList _friendRequestList = new S2C_FriendRequestList();

	/// <summary>
	/// Built once in Awake, then resent unchanged by UpdataBuyGem on each tick.
	/// </summary>
	private CPacket _buyGemPacket = new CPacket();

	/// <summary>
	/// Run at the end of Recv_S2C_RecommandFriendList, after the list is stored and FollowFriendUI
	/// is refreshed.
	/// </summary>
	public BaseCallBack RecommandFriendCallBack = new BaseCallBack();

	/// <summary>
	/// Run after either user-info handler has finished updating _info and the open UIs.
	/// </summary>
	public BaseCallBack UserInfoCallBack = new BaseCallBack();

	/// <summary>
	/// The Unix epoch in UTC, used as the zero point by GetTime_t.
	/// </summary>
	private readonly DateTime REFERENCE = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public S2C_UserInfo UserInfoData
	{
		get
		{
			return this._info;
		}
	}

	public S2C_FriendList FriendList
	{
		get
		{
			return this._friendList;
		}
	}

	public S2C_ShieldList ShieldList
	{
		get
		{
			return this._shieldList;
		}
	}

	public S2C_RecommandFriendList RecommandFriendList
	{
		get
		{
			return this._recommandFriendList;
		}
	}

	public S2C_FriendRequestList FriendRequestList
	{
		get
		{
			return this._friendRequestList;
		}
	}

	/// <summary>
	/// Only the first instance becomes Instance and is kept across scene loads with
	/// DontDestroyOnLoad.
	/// </summary>
	private void Awake()
	{
		if (UserInfo.Instance == null)
		{
			UserInfo.Instance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		}
		// The purchase packet is built for every instance, whether or not that instance became
		// Instance.
		C2S_BuyGem message = new C2S_BuyGem();
		this._buyGemPacket.AddBsonPacket(message, PacketType.Shop_buyGem);
	}

	/// <summary>
	/// Registers one receive handler per packet type, then starts the play-point countdown.
	/// </summary>
	private void Start()
	{
		PacketManager.Instance.AddPacket(PacketType.User_Info, new EventHandler(this.GetUserInfoRecv));
		PacketManager.Instance.AddPacket(PacketType.Friend_List_Mine, new EventHandler(this.Recv_S2C_FriendList));
		PacketManager.Instance.AddPacket(PacketType.Chat_Shield_List, new EventHandler(this.Recv_S2C_ShieldList));
		PacketManager.Instance.AddPacket(PacketType.Friend_List_Recommand, new EventHandler(this.Recv_S2C_RecommandFriendList));
		PacketManager.Instance.AddPacket(PacketType.Friend_Request_List, new EventHandler(this.Recv_S2C_FriendRequestList));
		PacketManager.Instance.AddPacket(PacketType.Friend_Request_Other, new EventHandler(this.Recv_S2C_FriendRequest));
		PacketManager.Instance.AddPacket(PacketType.Friend_Request_Answer, new EventHandler(this.Recv_S2C_FriendRequestAnswer));
		PacketManager.Instance.AddPacket(PacketType.Friend_Find, new EventHandler(this.Recv_S2C_SearchFriend));
		PacketManager.Instance.AddPacket(PacketType.Event_List, new EventHandler(this.Recv_S2C_EventList));
		PacketManager.Instance.AddPacket(PacketType.Event_Gather_List, new EventHandler(this.Recv_S2C_Event_Gather_List));
		PacketManager.Instance.AddPacket(PacketType.Event_Gather_RankRewardList, new EventHandler(this.Recv_S2C_Event_Gather_RankRewardList));
		PacketManager.Instance.AddPacket(PacketType.Shop_buyGem, new EventHandler(this.Recv_S2C_BuyGem));
		PacketManager.Instance.AddPacket(PacketType.User_InfoChange, new EventHandler(this.Recive_S2CUserInfoChange));
		// Started by name, so the string form of StopCoroutine in GetUserInfoRecv can stop and
		// restart this same loop.
		base.StartCoroutine("UpdatePP");
	}

	/// <summary>
	/// A result of 0 ends the purchase polling and copies rmb and vip into the login result. ShopUI
	/// gets the packet whatever the result, so it can show a failure as well as a success.
	/// </summary>
	private void Recv_S2C_BuyGem(CPacket packet)
	{
		S2C_ShopUI_Purchase bsonPacket = packet.GetBsonPacket<S2C_ShopUI_Purchase>();
		if (bsonPacket.result == 0)
		{
			base.StopCoroutine("UpdataBuyGem");
			ClientSocket.Instance._loginResult.rmb = bsonPacket.rmb;
			ClientSocket.Instance._loginResult.vip = bsonPacket.vip;
			NativeDebug.LogError("buy gem : " + bsonPacket.rmb);
		}
		if (ShopUI.Instance != null)
		{
			ShopUI.Instance.Recv_ShopUI_Purchase(packet);
			ShopUI.Instance.VipPanel.Setup();
		}
	}

	/// <summary>
	/// bWait chooses SendPacketWaitRequest over SendPacket. The reply arrives in GetUserInfoRecv,
	/// which sets IsUpdate back to true.
	/// </summary>
	public void SendUserInfo(bool bWait = false)
	{
		this.IsUpdate = false;
		CPacket cPacket = new CPacket();
		C2S_UserInfo message = new C2S_UserInfo();
		cPacket.AddBsonPacket(message, PacketType.User_Info);
		if (bWait)
		{
			ClientSocket.Instance.SendPacketWaitRequest(cPacket);
		}
		else
		{
			ClientSocket.Instance.SendPacket(cPacket);
		}
	}

	/// <summary>
	/// Applies a partial update to the stored user info, in which -1 in any field means
	/// "unchanged". Nothing is applied while _info is null, but IsUpdate is still set to true.
	/// </summary>
	private void Recive_S2CUserInfoChange(CPacket packet)
	{
		this.IsUpdate = true;
		S2C_UserInfoChange bsonPacket = packet.GetBsonPacket<S2C_UserInfoChange>();
		if (this._info != null)
		{
			// For example, a packet with level -1 and gold 500 leaves the stored level as it is
			// and overwrites gold with 500.
			if (bsonPacket.level != -1)
			{
				this._info.accountInfo.level = bsonPacket.level;
			}
			if (bsonPacket.exp != -1)
			{
				this._info.accountInfo.exp = bsonPacket.exp;
			}
			if (bsonPacket.prevLevelExp != -1)
			{
				this._info.accountInfo.prevLevelExp = bsonPacket.prevLevelExp;
			}
			if (bsonPacket.nextLevelExp != -1)
			{
				this._info.accountInfo.nextLevelExp = bsonPacket.nextLevelExp;
			}
			if (bsonPacket.heroInvenCount != -1)
			{
				this._info.accountInfo.heroInvenCount = bsonPacket.heroInvenCount;
			}
			if (bsonPacket.ItemInvenCount != -1)
			{
				this._info.accountInfo.ItemInvenCount = bsonPacket.ItemInvenCount;
			}
			if (bsonPacket.adv_clear_index != -1)
			{
				this._info.adv_clear_index = bsonPacket.adv_clear_index;
			}
			if (bsonPacket.adv_play_point != -1)
			{
				this._info.adv_play_point = bsonPacket.adv_play_point;
			}
			if (bsonPacket.attackPoint != -1)
			{
				this._info.attackPoint = bsonPacket.attackPoint;
			}
			if (bsonPacket.defencePoint != -1)
			{
				this._info.defencePoint = bsonPacket.defencePoint;
			}
			if (bsonPacket.eliteClearIndex != -1)
			{
				this._info.eliteClearIndex = bsonPacket.eliteClearIndex;
			}
			if (bsonPacket.gem != -1)
			{
				this._info.gem = bsonPacket.gem;
			}
			if (bsonPacket.gem_cash != -1)
			{
				this._info.gem_cash = bsonPacket.gem_cash;
			}
			if (bsonPacket.gem_gift != -1)
			{
				this._info.gem_gift = bsonPacket.gem_gift;
			}
			if (bsonPacket.gold != -1)
			{
				this._info.gold = bsonPacket.gold;
			}
			if (bsonPacket.friendship_point != -1)
			{
				this._info.friendship_point = bsonPacket.friendship_point;
			}
			if (bsonPacket.honor_point != -1)
			{
				this._info.honor_point = bsonPacket.honor_point;
			}
			if (bsonPacket.hp != -1)
			{
				this._info.hp = bsonPacket.hp;
			}
			if (bsonPacket.trial_count != -1)
			{
				this._info.trial_count = bsonPacket.trial_count;
			}
			if (bsonPacket.vip != -1)
			{
				this._info.vip = bsonPacket.vip;
			}
			// guild_coin is not stored in _info. It goes only to GuildUIWithJoin's own member
			// record when that UI exists, followed by a TopInfoUI refresh.
			if (bsonPacket.guild_coin != -1 && null != GuildUIWithJoin.Instance)
			{
				GuildUIWithJoin.Instance.OwnMember.GuildCoinNum = bsonPacket.guild_coin;
				TopInfoUI.Instance.UpdateGuildCoin();
			}
			if (null != ShopUI.Instance && ShopUI.Instance.gameObject.activeSelf)
			{
				ShopUI.Instance.UpdateTopInfo();
			}
			if (TownLobbyUI.Instance && AccountUI.Instance)
			{
				AccountUI.Instance.SetAdvAfterLevel();
				AccountUI.Instance.CheckAccountLevelUp();
			}
			if (MagicTrialManager.Instance != null)
			{
				// trial_id is not patched by this packet, so the value here comes from the last
				// full reply. For example, 40012 % 40000 gives 12.
				MagicTrialManager.Instance.MaxTrialLevel = this._info.trial_id % 40000;
			}
			if (null != ShardUI.Instance && ShardUI.Instance.gameObject.activeSelf)
			{
				ShardUI.Instance.Show();
			}
			this.UserInfoCallBack.ExecuteCallBack();
		}
	}

	/// <summary>
	/// Replaces the whole stored user info with the server's copy, mirrors a few values into
	/// RoleInfoManager and the login result, and refreshes every open screen that shows them.
	/// </summary>
	private void GetUserInfoRecv(CPacket packet)
	{
		this.IsUpdate = true;
		S2C_UserInfo bsonPacket = packet.GetBsonPacket<S2C_UserInfo>();
		if (this._info.accountInfo == null && null != PlatformContext.Instance)
		{
			int level = bsonPacket.accountInfo.level;
			PlatformContext.Instance.SetUserInfo(bsonPacket.kakaoid, bsonPacket.nickname, level.ToString());
			NativeDebug.LogError("!!!!!!!kakaoid!!!!!" + bsonPacket.kakaoid);
			string roleId;
			// The channel id decides the role id: 42 or more uses the packet's kakaoid, and
			// anything lower uses the platform account.
			if (PlatformContext.Instance.ChannelId >= 42)
			{
				roleId = bsonPacket.kakaoid;
			}
			else
			{
				roleId = PlatformContext.Instance.Account;
			}
			RoleInfo content = new RoleInfo
			{
				key = "enterServer",
				roleId = roleId,
				roleName = bsonPacket.nickname,
				roleLevel = bsonPacket.accountInfo.level,
				zoneId = ServerManagerUI.instance.ServerItemInfo.serverID,
				zoneName = ServerManagerUI.instance.ServerItemInfo.name,
				balance = bsonPacket.gem,
				vip = bsonPacket.vip,
				partyName = string.Empty,
				roleCTime = bsonPacket.accountInfo.creattime
			};
			// The role details are serialized with LitJson and passed to the platform as one JSON
			// string.
			PlatformContext.Instance.SetGameInfo(JsonMapper.ToJson(content));
		}
		RoleInfoManager.Instance().localServer.leve = bsonPacket.accountInfo.level;
		RoleInfoManager.Instance().localServer.nickname = bsonPacket.nickname;
		RoleInfoManager.Instance().localServer.serverName = RoleInfoManager.Instance().serverinfo.name;
		// Must come before the lines below, which all read from the new _info.
		this._info = bsonPacket;
		ClientSocket.Instance._loginResult.vip = this._info.vip;
		// Seeds the countdown that UpdatePP decrements, truncating the charge time to an int.
		this._info.adv_play_point_next_charge_seconds = (int)this._info.adv_play_point_charge_time;
		if (null != ShopUI.Instance && ShopUI.Instance.gameObject.activeSelf)
		{
			ShopUI.Instance.UpdateTopInfo();
		}
		if (LoginMain.Instance)
		{
			LoginMain.Instance.OnRecvLoginInfo(LoginMain.LoginRecvInfoType.kUserInfo);
		}
		if (TownLobbyUI.Instance)
		{
			TownLobbyUI.Instance.UpdatePointLabel();
			if (AccountUI.Instance)
			{
				AccountUI.Instance.SetAdvAfterLevel();
				AccountUI.Instance.CheckAccountLevelUp();
			}
		}
		if (MagicTrialManager.Instance != null)
		{
			MagicTrialManager.Instance.MaxTrialLevel = this._info.trial_id % 40000;
		}
		if (null != ShardUI.Instance && ShardUI.Instance.gameObject.activeSelf)
		{
			ShardUI.Instance.Show();
		}
		// Stopping before starting keeps a single UpdatePP loop running, and the loop's first tick
		// reads the freshly seeded count.
		base.StopCoroutine("UpdatePP");
		base.StartCoroutine("UpdatePP");
		this.UserInfoCallBack.ExecuteCallBack();
	}

	/// <summary>
	/// Sends a purchase receipt together with the stored kakaoid, the platform channel and the
	/// current server id. The caller supplies the receipt string unchanged.
	/// </summary>
	public void SendShopAppleCheck(string receipt)
	{
		C2S_ShopAppleCheck c2S_ShopAppleCheck = new C2S_ShopAppleCheck();
		CPacket cPacket = new CPacket();
		c2S_ShopAppleCheck.receipt = receipt;
		c2S_ShopAppleCheck.accountId = this._info.kakaoid;
		c2S_ShopAppleCheck.channel = PlatformContext.Instance.ChannelSid;
		c2S_ShopAppleCheck.serverId = ServerManagerUI.instance.ServerItemInfo.serverID;
		cPacket.AddBsonPacket(c2S_ShopAppleCheck, PacketType.Shop_AppleCheck);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	/// <summary>
	/// Stopping first means repeated calls never run two polling loops at once.
	/// </summary>
	public void SendBuyGem()
	{
		base.StopCoroutine("UpdataBuyGem");
		base.StartCoroutine("UpdataBuyGem");
	}

	/// <summary>
	/// Waits before each send, so the first purchase packet goes out 2.5 seconds after SendBuyGem.
	/// The loop ends only when StopCoroutine is called, which happens in Recv_S2C_BuyGem on result
	/// 0 or in the next SendBuyGem.
	/// </summary>
	private System.Collections.IEnumerator UpdataBuyGem()
	{
		for (;;)
		{
			yield return new WaitForSeconds(2.5f);
			ClientSocket.Instance.SendPacket(this._buyGemPacket);
		}
	}

	/// <summary>
	/// Runs once a second. For example, a count of 3 becomes 2, 1, then 0, and the request goes out
	/// on that third tick. The count then stays at 0, sending nothing, until GetUserInfoRecv
	/// reseeds it.
	/// </summary>
	private System.Collections.IEnumerator UpdatePP()
	{
		for (;;)
		{
			if (this._info.adv_play_point_next_charge_seconds > 0)
			{
				this._info.adv_play_point_next_charge_seconds--;
				if (this._info.adv_play_point_next_charge_seconds == 0)
				{
					this.SendUserInfo(false);
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// Whole seconds since the Unix epoch, with the fraction dropped by the cast. For example, one
	/// minute past the epoch returns 60.
	/// </summary>
	public long GetTime_t()
	{
		return (long)(DateTime.Now.ToUniversalTime() - this.REFERENCE).TotalSeconds;
	}

	/// <summary>
	/// The reply is handled in Recv_S2C_FriendList.
	/// </summary>
	public void Send_C2S_FriendList()
	{
		CPacket cPacket = new CPacket();
		C2S_FriendList message = new C2S_FriendList();
		cPacket.AddBsonPacket(message, PacketType.Friend_List_Mine);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// Stores the new list, re-sorts it in the remembered mode, then refreshes one open friend
	/// screen.
	/// </summary>
	private void Recv_S2C_FriendList(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		this._friendList = packet.GetBsonPacket<S2C_FriendList>();
		// Reapplies the last sort mode to the new list. Because the comparisons set
		// _friendSortType themselves, running them here keeps the mode the same.
		if (this._friendSortType != UserInfo.FriendSortType.kNone)
		{
			if (this._friendList != null && this._friendList.friend_list != null && this._friendList.friend_list.Length > 0)
			{
				switch (this._friendSortType)
				{
				case UserInfo.FriendSortType.kNameUp:
					Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortNameUp));
					break;
				case UserInfo.FriendSortType.kNameDown:
					Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortNameDown));
					break;
				case UserInfo.FriendSortType.kConnectTimeUp:
					Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortConnectTimeUp));
					break;
				case UserInfo.FriendSortType.kConnectTimeDown:
					Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortConnectTimeDown));
					break;
				}
			}
		}
		// Only the first active screen, in this order, is refreshed. In the shop, an empty list
		// shows a "no data" message instead of the present panel.
		if (GameFriendUI.Instance && GameFriendUI.Instance.gameObject.activeSelf)
		{
			GameFriendUI.Instance.UpdateSearchFriendList();
		}
		else if (ShopUI.Instance && ShopUI.Instance.gameObject.activeSelf)
		{
			if (this._friendList.friend_list != null && this._friendList.friend_list.Length > 0)
			{
				ShopUI.Instance._presentFriendList.gameObject.SetActive(true);
				ShopUIPresentPanel.Instance.UpdateFriendList();
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUIFriendSeachNoData"));
			}
		}
		else if (PrivateFriendUI.Instance && PrivateFriendUI.Instance.gameObject.activeSelf)
		{
			PrivateFriendUI.Instance.UpdateSearchFriendList();
		}
	}

	/// <summary>
	/// The reply is handled in Recv_S2C_ShieldList.
	/// </summary>
	public void Send_C2S_ShieldList()
	{
		CPacket cPacket = new CPacket();
		C2S_ShieldList message = new C2S_ShieldList();
		cPacket.AddBsonPacket(message, PacketType.Chat_Shield_List);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// Replaces the stored shield list and refreshes ShieldListUI if it is shown.
	/// </summary>
	public void Recv_S2C_ShieldList(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		this._shieldList = packet.GetBsonPacket<S2C_ShieldList>();
		if (ShieldListUI.Instance && ShieldListUI.Instance.gameObject.activeSelf)
		{
			ShieldListUI.Instance.UpdateSearchShieldList();
		}
	}

	/// <summary>
	/// The reply is handled in Recv_S2C_RecommandFriendList.
	/// </summary>
	public void Send_C2S_RecommandFriendList()
	{
		CPacket cPacket = new CPacket();
		C2S_RecommandFriendList message = new C2S_RecommandFriendList();
		cPacket.AddBsonPacket(message, PacketType.Friend_List_Recommand);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// Replaces the whole recommendation list, which also drops any single search result that
	/// Recv_S2C_SearchFriend placed in find_friend_list.
	/// </summary>
	private void Recv_S2C_RecommandFriendList(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		this._recommandFriendList = packet.GetBsonPacket<S2C_RecommandFriendList>();
		if (FollowFriendUI.Instance && FollowFriendUI.Instance.gameObject.activeSelf)
		{
			FollowFriendUI.Instance.UpdateSearchFriendListUI();
		}
		this.RecommandFriendCallBack.ExecuteCallBack();
	}

	/// <summary>
	/// The reply is handled in Recv_S2C_FriendRequestList.
	/// </summary>
	public void Send_C2S_FriendRequestList()
	{
		CPacket cPacket = new CPacket();
		C2S_FriendRequestList message = new C2S_FriendRequestList();
		cPacket.AddBsonPacket(message, PacketType.Friend_Request_List);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// Replaces the stored incoming-request list and refreshes the waiting-answer view if it is
	/// shown.
	/// </summary>
	private void Recv_S2C_FriendRequestList(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		this._friendRequestList = packet.GetBsonPacket<S2C_FriendRequestList>();
		if (FollowFriendUI.Instance && FollowFriendUI.Instance.gameObject.activeSelf)
		{
			FollowFriendUI.Instance.UpdateWaitAnswerFriendListUI();
		}
	}

	/// <summary>
	/// Shows one message per result code. The first five results use the friend-request message box
	/// with isAskRequest false and an empty user name. Result values not listed show nothing.
	/// </summary>
	private void Recv_S2C_FriendRequest(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_FriendRequest bsonPacket = packet.GetBsonPacket<S2C_FriendRequest>();
		bool isAskRequest = false;
		string userName = string.Empty;
		switch ((FriendRequestResult)bsonPacket.result)
		{
		case FriendRequestResult.kSuccess:
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(isAskRequest, InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kSuccess"), userName);
			break;
		case FriendRequestResult.kGameFriendFull:
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(isAskRequest, InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kGameFriendFull"), userName);
			break;
		case FriendRequestResult.kAlreadyRequest:
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(isAskRequest, InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kAlreadyRequest"), userName);
			break;
		case FriendRequestResult.kWaitRequestLock:
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(isAskRequest, InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kWaitRequestLock"), userName);
			break;
		case FriendRequestResult.kAlreadyRequestListUser:
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(isAskRequest, InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kAlreadyRequestListUser"), userName);
			break;
		case FriendRequestResult.kAlreadyFriend:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kAlreadyFriend"));
			break;
		case FriendRequestResult.kMaxProposeWait:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestResult.kMaxProposeWait"));
			break;
		}
	}

	/// <summary>
	/// The answer reply is decoded with the same S2C_FriendRequest type, and its result is read as
	/// a FriendRequestAnswerResult.
	/// </summary>
	public void Recv_S2C_FriendRequestAnswer(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_FriendRequest bsonPacket = packet.GetBsonPacket<S2C_FriendRequest>();
		switch ((FriendRequestAnswerResult)bsonPacket.result)
		{
		case FriendRequestAnswerResult.kSuccess:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestAnswerResult.kSuccess"));
			// After an accepted request, the pending-request list is fetched again so the accepted
			// entry leaves the list.
			UserInfo.Instance.Send_C2S_FriendRequestList();
			if (null != FriendUI.Instance && FriendUI.Instance.gameObject.activeSelf)
			{
				FriendUI.Instance.EnableFriendNewSign();
			}
			break;
		case FriendRequestAnswerResult.kGameFriendFull:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestAnswerResult.kGameFriendFull"));
			break;
		case FriendRequestAnswerResult.kAlreadyFriend:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestAnswerResult.kAlreadyFriend"));
			break;
		case FriendRequestAnswerResult.kRefusalSuccess:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestAnswerResult.kRefusalSuccess"));
			break;
		case FriendRequestAnswerResult.kMaxProposeWait:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FriendRequestAnswerResult.kMaxProposeWait"));
			break;
		}
	}

	/// <summary>
	/// The reply to a friend search. What a result does depends on which screen is open.
	/// </summary>
	public void Recv_S2C_SearchFriend(CPacket packet)
	{
		if (null != ConnectUI.Instance)
		{
			ConnectUI.Instance.Hide();
		}
		if (packet != null)
		{
			S2C_FriendFind bsonPacket = packet.GetBsonPacket<S2C_FriendFind>();
			switch ((FriendFindResult)bsonPacket.result)
			{
			case FriendFindResult.kSuccess:
				// On success the single found user replaces find_friend_list, and the screen shows
				// it in the same list used for recommendations.
				if (FollowFriendUI.Instance && FollowFriendUI.Instance.gameObject.activeSelf && bsonPacket != null && bsonPacket.friend_data != null)
				{
					if (this._recommandFriendList == null)
					{
						this._recommandFriendList = new S2C_RecommandFriendList();
					}
					this._recommandFriendList.find_friend_list = null;
					this._recommandFriendList.find_friend_list = new FriendInfo[1];
					this._recommandFriendList.find_friend_list[0] = bsonPacket.friend_data;
					FollowFriendUI.Instance.UpdateSearchFriendListUI();
				}
				break;
			// For this result, the friend screen sends a friend request to the found uid, and the
			// shop opens a present for that user. With neither screen open, nothing happens.
			case FriendFindResult.kAlreadyFriend:
				if (FriendUI.Instance && FriendUI.Instance.gameObject.activeSelf)
				{
					CPacket cPacket = new CPacket();
					C2S_FriendRequest c2S_FriendRequest = new C2S_FriendRequest();
					c2S_FriendRequest.friend_request_user_uid = bsonPacket.friend_data.user_uid;
					cPacket.AddBsonPacket(c2S_FriendRequest, PacketType.Friend_Request_Other);
					ClientSocket.Instance.SendPacketWaitRequest(cPacket);
				}
				else if (ShopUI.Instance && ShopUI.Instance.gameObject.activeSelf)
				{
					ShopUI.Instance.OnClickSendPresent(bsonPacket.friend_data);
				}
				break;
			case FriendFindResult.kNotFound:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUISearchFail"));
				break;
			case FriendFindResult.kUnKnownErr:
				MessageBoxUI.Instance.PushMessageBox("UnknownErr : 99");
				break;
			}
			// The search box is cleared after every result, including the not-found and error
			// cases.
			if (null != FollowFriendUI.Instance && null != FollowFriendUI.Instance._input_SearchFriend)
			{
				FollowFriendUI.Instance._input_SearchFriend.value = string.Empty;
			}
		}
		else
		{
			Debug.Log("packet no data : SearchFriend");
		}
	}

	/// <summary>
	/// Removes the first entry whose user_uid equals uid by copying the rest into a shorter array,
	/// then refreshes FollowFriendUI if it is shown. An unknown uid changes nothing except the
	/// refresh.
	/// </summary>
	public void RecommandFriendListDeleteUser(string uid)
	{
		if (this._recommandFriendList != null && this._recommandFriendList.find_friend_list != null)
		{
			bool found = false;
			int removedIndex = -1;
			for (int i = 0; i < this._recommandFriendList.find_friend_list.Length; i++)
			{
				if (this._recommandFriendList.find_friend_list[i].user_uid != null && this._recommandFriendList.find_friend_list[i].user_uid.Equals(uid))
				{
					// The match is cleared before copying. The copies below skip index removedIndex, so the
					// cleared slot never reaches the new array.
					Array.Clear(this._recommandFriendList.find_friend_list, i, 1);
					removedIndex = i;
					found = true;
					break;
				}
			}
			if (found && removedIndex > -1)
			{
				// Example: with 3 entries and a match at index 1, the first copy takes entry 0,
				// the second copies 1 entry from index 2 into index 1, and the result has 2
				// entries.
				FriendInfo[] remaining = new FriendInfo[this._recommandFriendList.find_friend_list.Length - 1];
				if (this._recommandFriendList.find_friend_list.Length > 1)
				{
					Array.Copy(this._recommandFriendList.find_friend_list, 0, remaining, 0, removedIndex);
					Array.Copy(this._recommandFriendList.find_friend_list, removedIndex + 1, remaining, removedIndex, this._recommandFriendList.find_friend_list.Length - removedIndex - 1);
				}
				else
				{
					this._recommandFriendList.find_friend_list = new FriendInfo[0];
				}
				// When the match was the only entry, remaining is empty, so the list ends up null
				// rather than an empty array.
				this._recommandFriendList.find_friend_list = null;
				if (remaining.Length > 0)
				{
					this._recommandFriendList.find_friend_list = remaining;
				}
			}
			if (FollowFriendUI.Instance && FollowFriendUI.Instance.gameObject.activeSelf)
			{
				FollowFriendUI.Instance.UpdateSearchFriendListUI();
			}
		}
	}

	/// <summary>
	/// The same removal as RecommandFriendListDeleteUser, applied to the incoming-request list and
	/// followed by a refresh of the waiting-answer view.
	/// </summary>
	public void RequestFriendListDeleteUser(string uid)
	{
		if (this._friendRequestList != null && this._friendRequestList.friend_request_list != null)
		{
			bool found = false;
			int removedIndex = -1;
			for (int i = 0; i < this._friendRequestList.friend_request_list.Length; i++)
			{
				if (this._friendRequestList.friend_request_list[i].user_uid.Equals(uid))
				{
					Array.Clear(this._friendRequestList.friend_request_list, i, 1);
					removedIndex = i;
					found = true;
					break;
				}
			}
			if (found && removedIndex > -1)
			{
				FriendInfo[] remaining = new FriendInfo[this._friendRequestList.friend_request_list.Length - 1];
				if (this._friendRequestList.friend_request_list.Length > 1)
				{
					Array.Copy(this._friendRequestList.friend_request_list, 0, remaining, 0, removedIndex);
					Array.Copy(this._friendRequestList.friend_request_list, removedIndex + 1, remaining, removedIndex, this._friendRequestList.friend_request_list.Length - removedIndex - 1);
				}
				else
				{
					this._friendRequestList.friend_request_list = new FriendInfo[0];
				}
				this._friendRequestList.friend_request_list = null;
				if (remaining.Length > 0)
				{
					this._friendRequestList.friend_request_list = remaining;
				}
			}
			if (FollowFriendUI.Instance && FollowFriendUI.Instance.gameObject.activeSelf)
			{
				FollowFriendUI.Instance.UpdateWaitAnswerFriendListUI();
			}
		}
	}

	/// <summary>
	/// Table rows are indexed from 0 and levels start at 1, so level 1 reads row 0. The account
	/// level must be at least 1 and within the table.
	/// </summary>
	public string getAccountLevelIconName()
	{
		int rowIndex = UserInfo.Instance.UserInfoData.accountInfo.level - 1;
		return Table<AccountLevelTableData>.DataList[rowIndex].LevelIcon;
	}

	public int GetVipGrade()
	{
		return ClientSocket.Instance._loginResult.vip;
	}

	public VipTableData GetVipTableData()
	{
		VipTableData result = null;
		result = VipTable.GetPropertyFromGrade(ClientSocket.Instance._loginResult.vip);
		return result;
	}

	/// <summary>
	/// Takes the first level-table row whose Level equals the account level, then adds the VIP key
	/// bonus. For example, KeyInventory 30 with AddKeyCount 5 returns 35. The table must have a row
	/// for the current level.
	/// </summary>
	public int GetAutoChargeMaxKey()
	{
		int result = 0;
		if (UserInfo.Instance.UserInfoData != null)
		{
			AccountLevelTableData[] levelRows = Array.FindAll<AccountLevelTableData>(Table<AccountLevelTableData>.DataList, (AccountLevelTableData info) => info.Level == UserInfo.Instance.UserInfoData.accountInfo.level);
			result = levelRows[0].KeyInventory + UserInfo.Instance.GetVipTableData().AddKeyCount;
		}
		return result;
	}

	/// <summary>
	/// The global table's base maximum plus the VIP bonus for this ticket type. The two methods
	/// below follow the same pattern for their own keys.
	/// </summary>
	public int GetAutoChargeMaxTownBattleTicket()
	{
		int maxTickets = Table<GlobalTableData>.GetProperty("PlunderTicketGiveMax").Note + UserInfo.Instance.GetVipTableData().AddPlunderTicketCount;
		return maxTickets;
	}

	public int GetAutoChargeMaxPvpTeamTicket()
	{
		int maxTickets = Table<GlobalTableData>.GetProperty("TeamMatchTicketGiveMax").Note + UserInfo.Instance.GetVipTableData().AddTeamMatchTicketCount;
		return maxTickets;
	}

	public int GetAutoChargeMaxPvpArenTicket()
	{
		int maxTickets = Table<GlobalTableData>.GetProperty("PvpArenaTicketMax").Note + UserInfo.Instance.GetVipTableData().AddArenaTicketCount;
		return maxTickets;
	}

	/// <summary>
	/// A negative AutoSkill value in the player's VIP row means auto-skill costs nothing.
	/// </summary>
	public bool IsAutoSkillFree()
	{
		return this.GetVipTableData().AutoSkill < 0;
	}

	public void Send_C2S_Event_List()
	{
		CPacket cPacket = new CPacket();
		C2S_Event_List message = new C2S_Event_List();
		cPacket.AddBsonPacket(message, PacketType.Event_List);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	private void Recv_S2C_EventList(CPacket packet)
	{
		this._eventList = packet.GetBsonPacket<S2C_Event_List>();
		if (TownLobbyUI.Instance != null)
		{
			TownLobbyUI.Instance.SetVisibleEventListButton();
		}
		if (EventUI.Instance && EventUI.Instance.gameObject.activeInHierarchy)
		{
			EventUI.Instance.UpdateUI();
		}
	}

	/// <summary>
	/// Counts the events in the last received list, returning 0 before any list has arrived.
	/// </summary>
	public int IsActiveEventCount()
	{
		if (this._eventList != null && this._eventList.event_list != null)
		{
			return this._eventList.event_list.Length;
		}
		return 0;
	}

	/// <summary>
	/// kEventShop matches any event whose id is at or above the kEventShop value, while every other
	/// id needs an exact match. The event list must already have been received.
	/// </summary>
	public bool IsActiveEvent(EventID id)
	{
		for (int i = 0; i < this._eventList.event_list.Length; i++)
		{
			if (id == EventID.kEventShop)
			{
				if (this._eventList.event_list[i].id >= (int)id)
				{
					return true;
				}
			}
			else if (this._eventList.event_list[i].id == (int)id)
			{
				return true;
			}
		}
		return false;
	}

	public void Send_Event_Gather_List()
	{
		CPacket cPacket = new CPacket();
		C2S_Event_Gather_List message = new C2S_Event_Gather_List();
		cPacket.AddBsonPacket(message, PacketType.Event_Gather_List);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	private void Recv_S2C_Event_Gather_List(CPacket packet)
	{
		this._event_Gather_List = packet.GetBsonPacket<S2C_Event_Gather_List>();
		if (EventCollectUI.Instance && EventCollectUI.Instance.gameObject.activeInHierarchy)
		{
			EventCollectUI.Instance.UpdateUI();
		}
	}

	/// <summary>
	/// Returns the first gather event of the given type, or null if there is none. The gather list
	/// must already have been received.
	/// </summary>
	public GatherEventInfo GetGatherEventInfo(EventGatherType eventType)
	{
		for (int i = 0; i < this._event_Gather_List.event_list.Length; i++)
		{
			if (this._event_Gather_List.event_list[i].event_type == (int)eventType)
			{
				return this._event_Gather_List.event_list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True if any gather event in the stored list is active. Returns false before a list has
	/// arrived.
	/// </summary>
	public bool IsActiveGatherEvent()
	{
		if (this._event_Gather_List == null || this._event_Gather_List.event_list == null)
		{
			return false;
		}
		for (int i = 0; i < this._event_Gather_List.event_list.Length; i++)
		{
			if (this._event_Gather_List.event_list[i].is_active)
			{
				return true;
			}
		}
		return false;
	}

	public void Send_C2S_Event_Gather_RankRewardList()
	{
		CPacket cPacket = new CPacket();
		C2S_Event_Gather_RankRewardList message = new C2S_Event_Gather_RankRewardList();
		cPacket.AddBsonPacket(message, PacketType.Event_Gather_RankRewardList);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	private void Recv_S2C_Event_Gather_RankRewardList(CPacket packet)
	{
		this._event_Gather_RankRewardList = packet.GetBsonPacket<S2C_Event_Gather_RankRewardList>();
	}

	/// <summary>
	/// TryGetValue leaves result null when event_id has no entry, so callers get null for an
	/// unknown event.
	/// </summary>
	public EventGatherRankRewardInfo[] GetGatherRankRewardInfoes(int event_id)
	{
		EventGatherRankRewardInfo[] result = null;
		this._event_Gather_RankRewardList.reward_list.TryGetValue(event_id, out result);
		return result;
	}

	/// <summary>
	/// Toggles the name order: if the last sort was kNameUp, the list is sorted with SortNameDown,
	/// and otherwise with SortNameUp. Running a comparison sets the new mode, except when the sort
	/// calls no comparison at all, as with an empty or one-entry list.
	/// </summary>
	public void FriendListSortName()
	{
		if (this._friendList != null && this._friendList.friend_list != null)
		{
			if (this._friendSortType == UserInfo.FriendSortType.kNameUp)
			{
				Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortNameDown));
			}
			else
			{
				Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortNameUp));
			}
		}
	}

	/// <summary>
	/// Compares only the first lowercased character, dest against src, so a name starting with 'b'
	/// sorts before one starting with 'a'. Names sharing a first letter compare equal.
	/// </summary>
	private int SortNameUp(FriendInfo src, FriendInfo dest)
	{
		this._friendSortType = UserInfo.FriendSortType.kNameUp;
		return dest.nickname.ToLower()[0].CompareTo(src.nickname.ToLower()[0]);
	}

	/// <summary>
	/// Compares only the first lowercased character, src against dest, so names starting with 'a'
	/// sort before names starting with 'b'.
	/// </summary>
	private int SortNameDown(FriendInfo src, FriendInfo dest)
	{
		this._friendSortType = UserInfo.FriendSortType.kNameDown;
		return src.nickname.ToLower()[0].CompareTo(dest.nickname.ToLower()[0]);
	}

	/// <summary>
	/// Toggles between the two connect-time orders, in the same way as FriendListSortName.
	/// </summary>
	public void FriendListSortConnectTime()
	{
		if (this._friendList != null && this._friendList.friend_list != null)
		{
			if (this._friendSortType == UserInfo.FriendSortType.kConnectTimeUp)
			{
				Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortConnectTimeDown));
			}
			else
			{
				Array.Sort<FriendInfo>(this._friendList.friend_list, new Comparison<FriendInfo>(this.SortConnectTimeUp));
			}
		}
	}

	/// <summary>
	/// Puts smaller last_connect_time values first. For example, times 5 and 9 stay in the order 5,
	/// 9.
	/// </summary>
	private int SortConnectTimeUp(FriendInfo src, FriendInfo dest)
	{
		this._friendSortType = UserInfo.FriendSortType.kConnectTimeUp;
		if (src.last_connect_time > dest.last_connect_time)
		{
			return 1;
		}
		if (src.last_connect_time == dest.last_connect_time)
		{
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// The reverse of SortConnectTimeUp, putting larger last_connect_time values first, for example
	/// 9 before 5.
	/// </summary>
	private int SortConnectTimeDown(FriendInfo src, FriendInfo dest)
	{
		this._friendSortType = UserInfo.FriendSortType.kConnectTimeDown;
		if (src.last_connect_time < dest.last_connect_time)
		{
			return 1;
		}
		if (src.last_connect_time == dest.last_connect_time)
		{
			return 0;
		}
		return -1;
	}

	/// <summary>
	/// Forwards to the shop's key button handler, and does nothing when no ShopUI exists. BuyGem
	/// below does the same for the gem button.
	/// </summary>
	public void BuyKey()
	{
		if (null != ShopUI.Instance)
		{
			ShopUI.Instance.OnClickTopKeyButton();
		}
	}

	public void BuyGem()
	{
		if (null != ShopUI.Instance)
		{
			ShopUI.Instance.OnClickTopJewelButton();
		}
	}

	/// <summary>
	/// The friend-list order remembered in _friendSortType. Each sort member is set only by its
	/// matching comparison method.
	/// </summary>
	private enum FriendSortType
	{
		kNone,
		kNameUp,
		kNameDown,
		kConnectTimeUp,
		kConnectTimeDown
	}
}
