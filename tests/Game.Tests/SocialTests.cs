using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Mail, friends, chat and the other social screens. The example's scenes don't hold
/// these screens yet, so each test adds the ones its job uses the way UIScene would hold them.
/// </summary>
public class SocialTests
{
	static UIToggle[] Tabs(MonoBehaviour screen, int group, params string[] handlers)
	{
		return handlers.Select(handler => Scenes.Add<UIToggle>(screen.gameObject, handler, t =>
		{
			t.group = group;
			t.onChange.Add(new EventDelegate(screen, handler));
		})).ToArray();
	}

	static MailUI AddMail()
	{
		LobbyParts.Common();
		GameObject slot = Engine.CreatePrefab("Prefabs/MailUISlot");
		Scenes.With<MailUISlot>(slot);
		return Scenes.Add<MailUI>(GameObject.Find("UIRoot"), "MailUI", mail =>
		{
			mail._stages = Screens.Children<UIWidget>(mail.gameObject, "Stage", 3).Select(w => w.gameObject).ToArray();
			mail._tabs = Tabs(mail, 2, "OnClickTab1", "OnClickTab2", "OnClickTab3", "OnClickTab4");
			mail._tabNewSprites = Screens.Children<UISprite>(mail.gameObject, "New", 4);
			mail._tabHaveSprites = Screens.Children<UISprite>(mail.gameObject, "Have", 4);
			mail._staticLabels = Screens.Children<UILabel>(mail.gameObject, "Static", 12);
			mail._slotPrefab = slot;
		});
	}

	static MailUISlot[] ShownSlots(MailUI mail)
	{
		return mail._slotTable.GetComponentsInChildren<MailUISlot>().Where(s => s.gameObject.activeSelf).ToArray();
	}

	/// <summary>
	/// The lobby's reward button opens the mail box, which asks for the mail counts and lists
	/// the first tab's mail; claiming one mail sends its uid, hides it and shows what it gave;
	/// claiming all sends the tab and hides every mail the server names.
	/// </summary>
	[Fact]
	public void MailIsListedAndClaimedOneByOneOrAll()
	{
		using (GameSession s = new GameSession())
		{
			MailInfo[] mails =
			{
				new MailInfo { uid = 11, sender_name = "Ana", table_type = (int)MailUI.TableType.kItem, table_id = 3001, count = 500, msg_type = 1, recv_time = -1 },
				new MailInfo { uid = 12, sender_name = "Bo", table_type = (int)MailUI.TableType.kItem, table_id = 3002, count = 5, msg_type = 1, recv_time = -1 },
				new MailInfo { uid = 13, sender_name = "Cy", table_type = (int)MailUI.TableType.kItem, table_id = 3002, count = 7, msg_type = 1, recv_time = -1 },
			};
			LobbyParts.Serve(s, (name, body) =>
				name == "mail_new" ? new S2C_Mail_New { mail_state = new[] { 2, 0, 0, 0 } }
				: name == "mail_list" ? new S2C_Mail_List { mail_infos = mails }
				: name == "mail_fetch" ? new S2C_Mail_Fetch { recv_uid = 11, table_type = (int)MailUI.TableType.kItem, table_id = 3001 }
				: name == "mail_fetchall" ? (object)new S2C_Mail_FetchAll { recv_uids = new[] { 12, 13 } } : null);
			MailUI mail = AddMail();
			FightRatioItems rewards = Screens.AddFightRatioItems();
			s.Frames(2);

			TownLobbyUI.Instance.OnClickRewardButton();
			s.Request("mail_new");
			Assert.Equal("kGift", (string)s.Request("mail_list")["mail_type"]);
			Assert.True(s.RunUntil(() => ShownSlots(mail).Length == 3), "the mail was not listed");
			Assert.Equal(TopInfoUI.TopInfoUIState.kMailUI, TopInfoUI.Instance._state);
			Assert.True(mail._tabNewSprites[0].enabled);
			MailUISlot gold = ShownSlots(mail)[0];
			Assert.Equal("Ana sent you 500 Gold", gold._contextLabel.text);

			int userInfos = s.Count("user_info");
			gold.OnClickFetchButton();
			Assert.Equal(11, (int)s.Request("mail_fetch")["uid"]);
			Assert.True(s.RunUntil(() => ShownSlots(mail).Length == 2), "the claimed mail still shows");
			Assert.Equal("Gold x500", rewards.items_FightRatioLabel[0].text);
			s.Request("user_info", userInfos);

			mail.Send_C2S_Mail_FetchAll();
			Assert.Equal("kGift", (string)s.Request("mail_fetchall")["mail_type"]);
			Assert.True(s.RunUntil(() => ShownSlots(mail).Length == 0), "claimed mail still shows");
			Assert.Equal("All mail claimed", MessageBoxUI.Instance._message.text);
			Assert.False(mail._fetchAllButton.isEnabled);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The friend screen with its three tabs: friends, finding friends with the requests to answer,
	/// and the blocked users.
	/// </summary>
	internal static FriendUI AddFriends()
	{
		LobbyParts.Need<BannerUI>("BannerUI");
		GameObject friendSlot = Engine.CreatePrefab("Prefabs/FriendSlotUI");
		// The slot's start labels its fight button.
		Scenes.Add<UILabel>(Scenes.Add<UIButton>(friendSlot, "Button_Attack").gameObject, "Label");
		Scenes.With<FriendSlotUI>(friendSlot);
		return Scenes.Add<FriendUI>(GameObject.Find("UIRoot"), "FriendUI", f =>
		{
			f._gameFriendUI = Scenes.Add<GameFriendUI>(f.gameObject, "GameFriendUI", g => g._friendSlotUIRes = friendSlot);
			f._followFriendUI = Scenes.Add<FollowFriendUI>(f.gameObject, "FollowFriendUI", u =>
			{
				u._serchFriendSlotUIRes = Screens.Prefab<SearchFriendSlotUI>("SearchFriendSlotUI");
				u._answerWaitSlotUIRes = Screens.Prefab<AnswerWaitFriendSlotUI>("AnswerWaitFriendSlotUI");
			});
			f._shieldListUI = Scenes.Add<ShieldListUI>(f.gameObject, "ShieldListUI", u => u._shieldSlotUIRes = Screens.Prefab<ShieldListSlotUI>("ShieldListSlotUI"));
			f._toggle = Tabs(f, 3, "OnTabChanged", "OnTabChanged", "OnTabChanged");
			f._spriteNewSigns = Screens.Children<UISprite>(f.gameObject, "NewSign", 3);
		});
	}

	static T[] Shown<T>(Component list) where T : Component
	{
		return list.GetComponentsInChildren<T>().Where(s => s.gameObject.activeSelf).ToArray();
	}

	internal static FriendInfo Friend(string uid, string nickname, int pointSentTime = 0)
	{
		return new FriendInfo { user_uid = uid, nickname = nickname, last_connect_time = 60, last_send_friendship_point_time = pointSentTime };
	}

	/// <summary>
	/// The lobby's friend button opens the friend screen, whose first tab lists the friends;
	/// a friendship point goes to one friend, whose button then stays off; removing a friend asks
	/// first, sends the friend's uid and lists the friends again.
	/// </summary>
	[Fact]
	public void FriendsAreListedSentPointsAndRemoved()
	{
		using (GameSession s = new GameSession())
		{
			FriendInfo[] friends = { Friend("2001", "Ana"), Friend("2002", "Bo", 3600) };
			LobbyParts.Serve(s, (name, body) =>
				name == "friend_list_mine" ? new S2C_FriendList { friend_list = friends }
				: name == "friend_send_point" ? new S2C_SendFriendshipPoint { result = (int)SendFriendshipPointResult.kSuccess }
				: name == "friend_delete" ? (object)new S2C_DeleteGameFriend { result = (int)DeleteGameFriendResult.kSuccess } : null);
			FriendUI screen = AddFriends();
			s.Frames(2);

			TownLobbyUI.Instance.OnFriendButtonClick();
			screen._toggle[0].value = true;
			s.Request("friend_list_mine");
			GameFriendUI list = screen._gameFriendUI;
			Assert.True(s.RunUntil(() => Shown<FriendSlotUI>(list).Length == 2), "the friends were not listed");
			Assert.Equal(TopInfoUI.TopInfoUIState.kFriendUI, TopInfoUI.Instance._state);
			Assert.Equal("Friends 2/30", list._label_Friend_Count.text);
			FriendSlotUI ana = Shown<FriendSlotUI>(list)[0];
			Assert.Equal("Ana", ana._nickName.text);
			Assert.True(ana._button_SendFriendshipPoint.isEnabled);
			Assert.False(Shown<FriendSlotUI>(list)[1]._button_SendFriendshipPoint.isEnabled);

			ana.SendFriendshipPointButtonClick();
			JObject point = s.Request("friend_send_point");
			Assert.Equal("2001", (string)point["user_uid"]);
			Assert.False((bool)point["isSendAll"]);
			Assert.True(s.RunUntil(() => !ana._button_SendFriendshipPoint.isEnabled), "the point button stayed on");
			Assert.Equal("Friendship point sent", MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ana.DeleteButtonClick();
			Assert.Equal("Remove Ana from your friends?", MessageBoxUI.Instance._message.text);
			friends = new[] { friends[1] };
			int lists = s.Count("friend_list_mine");
			Screens.Ok();
			Assert.Equal("2001", (string)s.Request("friend_delete")["user_uid"]);
			s.Request("friend_list_mine", lists);
			Assert.True(s.RunUntil(() => Shown<FriendSlotUI>(list).Length == 1), "the removed friend still shows");
			Assert.Equal("Bo", Shown<FriendSlotUI>(list)[0]._nickName.text);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The second tab lists recommended players and the requests to answer; searching sends
	/// the typed nickname and lists the one found; a request to a listed player sends its uid and
	/// drops it from the list; accepting a request sends the answer and asks for the requests again,
	/// declining one sends a refusal.
	/// </summary>
	[Fact]
	public void FriendsAreFoundRequestedAndRequestsAnswered()
	{
		using (GameSession s = new GameSession())
		{
			FriendInfo[] requests = { Friend("3001", "Cy"), Friend("3002", "Di") };
			LobbyParts.Serve(s, (name, body) =>
				name == "friend_list_recommand" ? new S2C_RecommandFriendList { find_friend_list = new[] { Friend("4001", "Ed"), Friend("4002", "Flo") } }
				: name == "friend_request_list" ? new S2C_FriendRequestList { friend_request_list = requests }
				: name == "friend_find" ? new S2C_FriendFind { result = (int)FriendFindResult.kSuccess, friend_data = Friend("4003", "Gus") }
				: name == "friend_request_other" ? new S2C_FriendRequest { result = (int)FriendRequestResult.kSuccess }
				: name == "friend_request_answer" ? (object)new S2C_FriendRequest { result = (bool)body["answer"] ? (int)FriendRequestAnswerResult.kSuccess : (int)FriendRequestAnswerResult.kRefusalSuccess } : null);
			FriendUI screen = AddFriends();
			s.Frames(2);
			TownLobbyUI.Instance.OnFriendButtonClick();
			screen._toggle[1].value = true;
			FollowFriendUI follow = screen._followFriendUI;
			Assert.True(s.RunUntil(() => Shown<SearchFriendSlotUI>(follow).Length == 2 && Shown<AnswerWaitFriendSlotUI>(follow).Length == 2), "the players and requests were not listed");

			follow._input_SearchFriend.value = "Gus";
			follow.Send_C2S_SearchFriend();
			Assert.Equal("Gus", (string)s.Request("friend_find")["nickname"]);
			Assert.True(s.RunUntil(() => Shown<SearchFriendSlotUI>(follow).Length == 1), "the found player was not listed alone");
			SearchFriendSlotUI gus = Shown<SearchFriendSlotUI>(follow)[0];
			Assert.Equal("Gus", gus._nickName.text);
			Assert.Equal(string.Empty, follow._input_SearchFriend.value);

			gus.SendFriendRequestButtonClick();
			Assert.Equal("4003", (string)s.Request("friend_request_other")["friend_request_user_uid"]);
			Assert.Null(UserInfo.Instance.RecommandFriendList.find_friend_list);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._lblChatRequestFriendMsg.text == "Friend request sent"), "the request was not confirmed");
			MessageBoxUI.Instance.OnCloseButtonClick();

			AnswerWaitFriendSlotUI[] waiting = Shown<AnswerWaitFriendSlotUI>(follow);
			int asked = s.Count("friend_request_list");
			requests = new[] { requests[1] };
			waiting[0].SendFriendRequestAcceptButtonClick();
			JObject accept = s.Request("friend_request_answer");
			Assert.Equal("3001", (string)accept["request_user_uid"]);
			Assert.True((bool)accept["answer"]);
			s.Request("friend_request_list", asked);
			Assert.True(s.RunUntil(() => Shown<AnswerWaitFriendSlotUI>(follow).Length == 1), "the accepted request still shows");
			Assert.Equal("You are now friends", MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			Shown<AnswerWaitFriendSlotUI>(follow)[0].SendFriendRequestRejectedButtonClick();
			JObject decline = s.Request("friend_request_answer", 1);
			Assert.Equal("3002", (string)decline["request_user_uid"]);
			Assert.False((bool)decline["answer"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "Request declined"), "the refusal was not shown");
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// A chat line: its labels by message type, a table that lays them out, the grade sprite and the
	/// name colliders.
	/// </summary>
	static GameObject ChatSlotPrefab()
	{
		GameObject slot = Engine.CreatePrefab("Prefabs/ChattingUISlot");
		Scenes.With<ChattingUISlot>(slot, c => c._msgTypes = Enumerable.Range(0, 10).Select(i => Scenes.Add<UILabel>(slot, "Msg" + i)).ToArray());
		return slot;
	}

	/// <summary>
	/// The chat window as UIScene would hold it: the public, private (eight rooms) and guild views,
	/// the guild channel tab it finds by name, and the stretch and viewport its start reads.
	/// </summary>
	internal static ChattingUI AddChat()
	{
		GameObject slot = ChatSlotPrefab();
		GameObject chat = Scenes.Inactive(GameObject.Find("UIRoot"), "ChattingUI");
		chat.AddComponent<UIStretch>();
		Scenes.Add<UIButton>(chat, "guildchannel").gameObject.AddComponent<BoxCollider>();
		ChattingUI ui = Scenes.With<ChattingUI>(chat, c =>
		{
			c._chatWindows = new[] { Scenes.Add<UIWidget>(chat, "Window").gameObject, Scenes.Add<UIWidget>(chat, "SimpleWindow").gameObject };
			c._simpleWindowLabels = Enumerable.Range(0, 10).Select(i => Scenes.Add<UILabel>(chat, "Simple" + i)).ToArray();
			c._chatMsgPrefab = slot;
			c.StaticsGuildLabels = Enumerable.Range(0, 5).Select(i => Scenes.Add<UILabel>(chat, "Guild" + i)).ToArray();
			GameObject guildMessages = Scenes.Inactive(chat, "GuildMessageDragCamera");
			guildMessages.AddComponent<UIViewport>();
			c.GuildMessageDragCamera = guildMessages.AddComponent<UIDraggableCamera>();
			guildMessages.SetActive(true);
			c._privateChatRoot = Enumerable.Range(0, 8).Select(i =>
			{
				GameObject room = Scenes.Inactive(chat, "PrivateRoom" + i);
				room.AddComponent<UITable>();
				return Scenes.With<PrivateChattingUI>(room, r => r._chatMsgPrefab = slot);
			}).ToList();
			c._privateFriendUI = Scenes.Add<PrivateFriendUI>(chat, "PrivateFriendUI");
			c.BtnViewport = Scenes.Add<UIViewport>(chat, "BtnViewport");
			c.PrivateToggle = Scenes.Add<UIToggle>(chat, "PrivateToggle").gameObject;
			c.GuildToggle = Scenes.Add<UIToggle>(chat, "GuildToggle").gameObject;
		});
		chat.SetActive(true);
		return ui;
	}

	/// <summary>
	/// The player's info popup that a chat line's name opens (and the visit screen beside it), then
	/// the name on the listed line in which this user said this, tapped.
	/// </summary>
	static CommonInfoUI TapName(GameSession s, ChattingUI chat, string userName, string said)
	{
		LobbyParts.Need<SomeoneUI>("SomeoneUI");
		CommonInfoUI info = LobbyParts.Need<CommonInfoUI>("CommonInfoUI", c => c._stageObjs = Screens.Objects(c.gameObject, "Stage", 4));
		ChattingUISlot line = null;
		Assert.True(s.RunUntil(() => (line = chat.GetComponentsInChildren<ChattingUISlot>().FirstOrDefault(c => Lines(new List<ChattingUISlot> { c }).Any(l => l.Contains(userName) && l.Contains(said)))) != null), "no line of " + userName);
		line.OnClickUserName();
		Assert.Equal(userName, info._s1UserNickNameLbl.text);
		return info;
	}

	static string[] Lines(List<ChattingUISlot> slots)
	{
		return slots.Select(slot => string.Concat(slot._msgTypes.Where(l => l.gameObject.activeSelf).Select(l => l.text))).Where(t => t.Length > 0).ToArray();
	}

	/// <summary>
	/// The chat joins its first channel on start; opening it asks for the blocked users and
	/// the notice; a channel typed in is asked for and named; a line typed in is sent as public
	/// chat; lines the server pushes are listed, but not those of a blocked user.
	/// </summary>
	[Fact]
	public void ChatJoinsChannelsSendsAndListsLinesButNotTheBlockedOnes()
	{
		using (GameSession s = new GameSession())
		{
			LobbyParts.Serve(s, (name, body) =>
				name == "chat_channel" ? new S2C_Chat_Channel { result = ChattingUI.ResultType.kSuccess, channel = (string)body["channel"] == "-1" ? "1" : (string)body["channel"] }
				: name == "chat_notice" ? new S2C_Chat_Notice { notice = "Be kind" }
				: name == "chat_shield_list" ? (object)new S2C_ShieldList { shield_list = new[] { new ShieldUserInfo { user_uid = "5005", nickname = "Troll" } } } : null);
			int joins = s.Count("chat_channel");
			ChattingUI chat = AddChat();
			Assert.Equal("-1", (string)s.Request("chat_channel", joins)["channel"]);
			Assert.True(s.RunUntil(() => chat._channelLabel.text == "Channel 1"), "the first channel was not joined");

			chat.Show();
			s.Request("chat_shield_list");
			s.Request("chat_notice");
			Assert.True(s.RunUntil(() => chat._lblNotice.text == "Be kind"), "the notice was not shown");

			chat._channelChangeInput.value = "7";
			chat.OnChatChannelChange();
			Assert.Equal("7", (string)s.Request("chat_channel", joins + 1)["channel"]);
			Assert.True(s.RunUntil(() => chat._channelLabel.text == "Channel 7"), "the channel was not changed");

			chat._uiInput.value = "  hello there";
			chat.OnChatInputSubmit();
			JObject line = s.Request("chat_send");
			Assert.Equal(11, (int)line["type"]);
			Assert.Equal("hello there", (string)line["sendMsg"]);
			Assert.Equal(string.Empty, chat._uiInput.value);

			List<ChattingUISlot> slots = chat.GetComponentsInChildren<ChattingUISlot>(true).Where(c => c.transform.parent == chat._chatMsgRoot.transform).ToList();
			Assert.True(s.Server.Push("chat_recv", new S2C_Chat_Recv { type = (int)ChattingUI.ChatType.kChat, userID = "5005", userName = "Troll", recvChatMsg = "spam", pvpGrade = 1001 }));
			Assert.True(s.Server.Push("chat_recv", new S2C_Chat_Recv { type = (int)ChattingUI.ChatType.kChat, userID = "6006", userName = "Ana", recvChatMsg = "hi all", pvpGrade = 1001 }));
			Assert.True(s.RunUntil(() => Lines(slots).Any(l => l.Contains("Ana") && l.Contains("hi all"))), "the pushed line was not listed");
			string[] lines = Lines(slots);
			Assert.DoesNotContain(lines, l => l.Contains("spam"));
			Assert.Contains("You joined channel 7", lines);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// A private chat with a player opens a room of its own; a line typed there is sent to
	/// that player and, once the server has passed it on, listed in the room; the player's answer,
	/// pushed by the server, joins the same room; a line to a player who is offline gets the
	/// server's notice, and a blocked player's private lines are dropped.
	/// </summary>
	[Fact]
	public void PrivateChatSendsToOnePlayerAndListsTheRoomsLines()
	{
		using (GameSession s = new GameSession())
		{
			bool online = true;
			LobbyParts.Serve(s, (name, body) =>
				name == "chat_private_send" ? new S2C_Chat_Private_Send { user_uid = (string)body["user_uid"], recvChatMsg = (string)body["sendMsg"], result = online ? (int)PrivateChatResult.kSuccess : (int)PrivateChatResult.kInvalidError }
				: name == "chat_shield_list" ? (object)new S2C_ShieldList { shield_list = new[] { new ShieldUserInfo { user_uid = "5005", nickname = "Troll" } } } : null);
			ChattingUI chat = AddChat();
			s.Frames(2);
			chat.Show();
			s.Request("chat_shield_list");

			Assert.True(s.Server.Push("chat_recv", new S2C_Chat_Recv { type = (int)ChattingUI.ChatType.kChat, userID = "6006", userName = "Ana", recvChatMsg = "hi all", pvpGrade = 1001 }));
			TapName(s, chat, "Ana", "hi all").OnClickPrivateChat();
			PrivateChattingUI room = chat.cur_privateChat;
			Assert.Equal("6006", room.userInfo.user_uid);
			Assert.True(room.gameObject.activeSelf);

			chat.PrivateChatInput.value = "hi Ana";
			chat.OnPrivateChatInputSubmit();
			JObject line = s.Request("chat_private_send");
			Assert.Equal("6006", (string)line["user_uid"]);
			Assert.Equal("hi Ana", (string)line["sendMsg"]);
			Assert.True(s.RunUntil(() => Lines(room.m_PrivateChatMsgSlotList).Any(l => l.Contains("hi Ana"))), "the sent line was not listed");

			Assert.True(s.Server.Push("chat_private_recv", new S2C_Chat_Private_Recv { user_uid = "5005", user_name = "Troll", recvChatMsg = "spam" }));
			Assert.True(s.Server.Push("chat_private_recv", new S2C_Chat_Private_Recv { user_uid = "6006", user_name = "Ana", recvChatMsg = "hello back" }));
			Assert.True(s.RunUntil(() => Lines(room.m_PrivateChatMsgSlotList).Any(l => l.Contains("Ana") && l.Contains("hello back"))), "the pushed answer was not listed");
			Assert.Same(room, chat.cur_privateChat);
			Assert.DoesNotContain(chat._privateChatRoot.SelectMany(r => Lines(r.m_PrivateChatMsgSlotList)), l => l.Contains("spam"));

			online = false;
			s.Frames(40);
			chat.PrivateChatInput.value = "still there?";
			chat.OnPrivateChatInputSubmit();
			s.Request("chat_private_send", 1);
			Assert.True(s.RunUntil(() => Lines(room.m_PrivateChatMsgSlotList).Contains("The player is not online")), "the offline notice was not listed");
			Assert.DoesNotContain(Lines(room.m_PrivateChatMsgSlotList), l => l.Contains("still there?"));
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// Blocking a player from the chat asks first and sends the player's uid, then lists the
	/// blocked users again, after which the same player shows as blocked; the friend screen's third
	/// tab lists the blocked users, and unblocking one asks first, sends its uid and lists them
	/// again without it.
	/// </summary>
	[Fact]
	public void PlayersAreBlockedFromTheChatAndUnblockedFromTheList()
	{
		using (GameSession s = new GameSession())
		{
			List<ShieldUserInfo> blocked = new List<ShieldUserInfo>();
			LobbyParts.Serve(s, (name, body) =>
			{
				switch (name)
				{
					case "chat_shield_list":
						return new S2C_ShieldList { shield_list = blocked.ToArray() };
					case "chat_shield_add":
						blocked.Add(new ShieldUserInfo { user_uid = (string)body["user_uid"], nickname = "Troll" });
						return new S2C_ChatShieldAdd { result = (int)AddShieldUserResult.kSuccess };
					case "chat_shield_remove":
						blocked.RemoveAll(b => b.user_uid == (string)body["user_uid"]);
						return new S2C_DeleteShieldUser { result = (int)DeleteShieldUserResult.kSuccess };
				}
				return null;
			});
			ChattingUI chat = AddChat();
			FriendUI friends = AddFriends();
			s.Frames(2);
			chat.Show();
			s.Request("chat_shield_list");
			Assert.True(s.RunUntil(() => UserInfo.Instance.ShieldList.shield_list != null), "the blocked users were not listed");

			Assert.True(s.Server.Push("chat_recv", new S2C_Chat_Recv { type = (int)ChattingUI.ChatType.kChat, userID = "5005", userName = "Troll", recvChatMsg = "spam", pvpGrade = 1001 }));
			TapName(s, chat, "Troll", "spam").OnClickShieldUser();
			Assert.Equal("Block this player?", MessageBoxUI.Instance._lblChatShieldUserMsg.text);
			MessageBoxUI.Instance.OnClickSendShieldUser();
			Assert.Equal("5005", (string)s.Request("chat_shield_add")["user_uid"]);
			s.Request("chat_shield_list", 1);
			Assert.True(s.RunUntil(() => UserInfo.Instance.ShieldList.shield_list.Length == 1), "the blocked user was not listed");
			MessageBoxUI.Instance.PushMessageBoxForShieldUser("5005");
			Assert.Equal("This player is blocked", MessageBoxUI.Instance._lblChatShieldUserMsg.text);
			Assert.False(MessageBoxUI.Instance._btnChatShieldOK.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			TownLobbyUI.Instance.OnFriendButtonClick();
			friends._toggle[2].value = true;
			ShieldListUI list = friends._shieldListUI;
			Assert.True(s.RunUntil(() => Shown<ShieldListSlotUI>(list).Length == 1), "the blocked user was not shown");
			ShieldListSlotUI troll = Shown<ShieldListSlotUI>(list)[0];
			Assert.Equal("Troll", troll._nickName.text);

			troll.DeleteButtonClick();
			Assert.Equal("Unblock Troll?", MessageBoxUI.Instance._message.text);
			Screens.Ok();
			Assert.Equal("5005", (string)s.Request("chat_shield_remove")["user_uid"]);
			Assert.True(s.RunUntil(() => Shown<ShieldListSlotUI>(list).Length == 0), "the unblocked user still shows");
			Assert.Empty(UserInfo.Instance.ShieldList.shield_list);
			LobbyParts.NoJobExceptions(s);
		}
	}

	static Transform Grid(GameObject parent, string name)
	{
		return Scenes.Add<UIGrid>(parent, name).transform;
	}

	/// <summary>
	/// The lobby's invite button opens the invited-friends screen once the account level
	/// allows; it asks for the invited friends and lists them; a friend's rewards open by tab, a
	/// reached one is claimed for that friend and shows as claimed, one not reached yet is refused
	/// before anything is sent.
	/// </summary>
	[Fact]
	public void InvitedFriendsAreListedAndTheirRewardsClaimed()
	{
		using (GameSession s = new GameSession())
		{
			LobbyParts.Serve(s, (name, body) =>
				name == "register_invite_info" ? new S2C_Invitation { invites = new[] { new Player { level = 2, nickname = "Ana", target_userid = "8008", vip = 1,
					activity_info = new[] { new Reward { activityID = 1, state = 1 }, new Reward { activityID = 2, state = 0 } } } } }
				: name == "register_invite_reward" ? (object)new S2C_TheAward { result = 0 } : null);
			LobbyParts.Need<BannerUI>("BannerUI");
			GameObject root = GameObject.Find("UIRoot");
			GameObject friendItem = Engine.CreatePrefab("Prefabs/FriendItem");
			Scenes.With<FriendItem>(friendItem);
			FRIEND_ZMUI invites = Scenes.Add<FRIEND_ZMUI>(root, "FRIEND_ZMUI", f =>
			{
				f.Friend = friendItem.transform;
				f.RankList = Grid(f.gameObject, "RankList");
			});
			GameObject rewardItem = Engine.CreatePrefab("Prefabs/RewardItem");
			Scenes.With<RewardItem>(rewardItem);
			GameObject rewardSlot = Engine.CreatePrefab("Prefabs/RewardSlot");
			Scenes.With<RewardSlot>(rewardSlot, r => r.ItemPrefab = rewardItem);
			GameObject tab = Engine.CreatePrefab("Prefabs/zTabBtn");
			Scenes.With<zTabBtn>(tab);
			ZM_GATUI rewards = Scenes.Add<ZM_GATUI>(root, "ZM_GATUI", z =>
			{
				z.RewardGrid = Grid(z.gameObject, "RewardGrid");
				z.NewRewardPrefab = rewardSlot;
				z.zTabBtnGird = Grid(z.gameObject, "Tabs");
				z.Temp = tab;
				z.txtTitle = new[] { Scenes.Add<UILabel>(z.gameObject, "Title0").gameObject };
			});
			s.Frames(2);

			TownLobbyUI.Instance.On_HandinHand();
			Assert.Equal("Invites open at level 3", MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();
			Assert.Equal(0, s.Count("register_invite_info"));

			// At level 3 the lobby also offers the history of lootings while logged out.
			LobbyParts.Need<LootedHistoryUI>("LootedHistoryUI");
			s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 3;
			UserInfo.Instance.SendUserInfo();
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == 3), "the level was not reached");
			TownLobbyUI.Instance.On_HandinHand();
			s.Request("register_invite_info");
			Assert.True(s.RunUntil(() => invites.RankList.childCount == 5), "the invited friends were not listed");
			FriendItem ana = invites.RankList.GetChild(0).GetComponent<FriendItem>();
			Assert.Equal("Ana", ana.hero_name.text);
			Assert.True(ana.RedObject.activeSelf);
			Assert.False(invites.RankList.GetChild(1).GetComponent<FriendItem>().Container.activeSelf);

			ana.On_LingJiang();
			Assert.False(invites.gameObject.activeSelf);
			Assert.Equal(2, rewards.RewardGrid.childCount);
			RewardSlot reached = rewards.RewardGrid.GetChild(0).GetComponent<RewardSlot>();
			RewardSlot notYet = rewards.RewardGrid.GetChild(1).GetComponent<RewardSlot>();
			Assert.Equal("A friend reaches level 10", reached.Notice.text);

			notYet.On_GetReward();
			Assert.Equal("Not reached yet", MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();
			Assert.Equal(0, s.Count("register_invite_reward"));

			reached.On_GetReward();
			JObject claim = s.Request("register_invite_reward");
			Assert.Equal("8008", (string)claim["target_userid"]);
			Assert.Equal(1, (int)claim["activityID"]);
			Assert.True(s.RunUntil(() => reached.GetText.text == "Claimed"), "the claimed reward was not marked");
			Assert.Equal("Reward claimed", MessageBoxUI.Instance._message.text);
			LobbyParts.NoJobExceptions(s);
		}
	}
}
