using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The guild jobs, from the lobby's guild button through the guild screens, against
/// the server stand-in with each test's own answers.
/// </summary>
public class GuildTests
{
	/// <summary>
	/// A logged-in session, once the lobby's own refresh is answered.
	/// </summary>
	internal static GameSession Session()
	{
		GameSession s = new GameSession();
		// The lobby asks for the user info once more when its new-sign reply is in; the test's
		// own account values follow that answer.
		s.RunUntil(() => s.Count("user_info") >= 2, 3);
		s.RunUntil(() => false, 0.2);
		return s;
	}

	/// <summary>
	/// The player's account level, on the server too, so a later user_info keeps it.
	/// </summary>
	internal static void Level(GameSession s, int level)
	{
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = level;
		UserInfo.Instance.UserInfoData.accountInfo.level = level;
	}

	/// <summary>
	/// The guild screens as the UI scene would hold them under its NGUI root (the shared builder
	/// makes their manager, SociatyInfo).
	/// </summary>
	internal static void AddGuildScreens(GameSession s)
	{
		GameObject root = GameObject.Find("UIRoot");
		GameObject manager = Scenes.Inactive(root, "GuildUIManager");
		GuildUIManager guild = Scenes.With<GuildUIManager>(manager);
		guild.GuildWithoutJoinUI = Scenes.Add<GuildUIWithoutJoin>(manager, "GuildUIWithoutJoin", w =>
		{
			w.StaticLabels = Labels(w.gameObject, 8);
			w.ApplyItem = Row(w.gameObject, "ApplyItem");
			w.ApplyItem.gameObject.SetActive(false);
			w.InviteItemArray = Rows(w.gameObject, "Invite", 6);
			w.ApplyJoinWindow = Scenes.Add<GuildUIApplyJoin>(w.gameObject, "ApplyJoinWindow", a =>
			{
				a.StaticLabels = Labels(a.gameObject, 2);
				a.GuildItemArray = Rows(a.gameObject, "Guild", 6);
			});
		});
		guild.GuildWithJoinUI = Scenes.Add<GuildUIWithJoin>(manager, "GuildUIWithJoin", w =>
		{
			w.StaticLabels = Labels(w.gameObject, 8);
			w.MemberArray = Members(w.gameObject, "Member", 5);
			w.OwnMember = Members(w.gameObject, "OwnMember", 1)[0];
			w.SetPosition = Scenes.Add<GuildUISetPosition>(w.gameObject, "SetPosition", p =>
			{
				p.StaticLabels = Labels(p.gameObject, 6);
				p.Buttons = Enumerable.Range(0, 4).Select(i => Scenes.Add<UIButton>(p.gameObject, "Job" + i)).ToArray();
				p.Checks = Enumerable.Range(0, 4).Select(i => Scenes.Add<UISprite>(p.gameObject, "Check" + i)).ToArray();
			});
		});
		Scenes.Add<GuildUIRank>(manager, "GuildUIRank", r =>
		{
			r.MemberArray = Rows(r.gameObject, "Rank", 5);
			r.OwnMember = Row(r.gameObject, "OwnGuild");
			r.BtnGetReward = Button(r.gameObject, "BtnGetReward");
		});
		Scenes.Add<WarInfoUI>(manager, "WarInfoUI");
		Scenes.Add<GuildPVPInfo>(null, "GuildPVPInfo");
		Scenes.Add<GuildManageUI>(manager, "GuildManageUI", m =>
		{
			GameObject go = m.gameObject;
			m.StaticLabels = Labels(go, 6);
			m.CheckSprites = Enumerable.Range(0, 5).Select(i => Scenes.Add<UISprite>(go, "Check" + i)).ToArray();
			m.ManageWindows = new GuildManageUIBase[]
			{
				Scenes.Add<GuildManageAcceptUI>(go, "Accept", a => { a.StaticLabels = Labels(a.gameObject, 1); a.AcceptArray = Members(a.gameObject, "Accept", 6); }),
				Scenes.Add<GuilManageJoinConditionUI>(go, "JoinCondition", j => j.StaticLabels = Labels(j.gameObject, 11)),
				Scenes.Add<GuildManageInviteUI>(go, "Invite", i => { i.StaticLabels = Labels(i.gameObject, 2); i.InviteArray = Members(i.gameObject, "Invite", 6); }),
				Scenes.Add<GuildManageNoticeUI>(go, "Notice", n => n.StaticLabels = Labels(n.gameObject, 5)),
				Scenes.Add<GuildManageReleaseUI>(go, "Release", r => r.StaticLabels = Labels(r.gameObject, 3)),
			};
		});
		manager.SetActive(true);
		s.Frames(2);
	}

	internal static UILabel[] Labels(GameObject parent, int count)
	{
		return Enumerable.Range(0, count).Select(i => Scenes.Add<UILabel>(parent, "Label" + i)).ToArray();
	}

	/// <summary>
	/// Runs frames until done holds, failing with the scripts' exceptions when it does not.
	/// </summary>
	internal static void Until(GameSession s, Func<bool> done, double seconds = 5)
	{
		Assert.True(s.RunUntil(done, seconds), "not reached; exceptions:\n" + string.Join("\n----\n", s.Exceptions));
	}

	/// <summary>
	/// The body of the named request once the client has sent it (after skip earlier ones).
	/// </summary>
	internal static JObject Sent(GameSession s, string name, int skip = 0)
	{
		Until(s, () => s.Count(name) > skip);
		return s.Request(name, skip);
	}

	/// <summary>
	/// The message box's OK button, as the player presses it: its target's function, then the
	/// box's close, which skips once when that function put up the next box.
	/// </summary>
	internal static void Ok()
	{
		Press(MessageBoxUI.Instance._okButtonMessage);
	}

	static void Press(UIButtonMessage button)
	{
		button.gameObject.SendMessage("OnClick");
		if (button.functionName != "OnCloseButtonClick")
		{
			MessageBoxUI.Instance.OnCloseButtonClick();
		}
	}

	/// <summary>
	/// The server's answer to the named request from now on (the answers set before stay for the
	/// other names).
	/// </summary>
	internal static void Answer(GameSession s, string name, Func<JObject, object> answer)
	{
		Func<string, JObject, object> before = s.Server.Reply;
		s.Server.Reply = (n, body) => n == name ? answer(body) : before == null ? null : before(n, body);
	}

	internal static void Answer(GameSession s, string name, object answer)
	{
		Answer(s, name, body => answer);
	}

	/// <summary>
	/// Opens the not-joined guild screen from the lobby with these guilds (applied or inviting).
	/// </summary>
	static void OpenWithoutJoin(GameSession s, params GuildMessage[] guilds)
	{
		Level(s, 20);
		Answer(s, "guild_withoutjoin", new S2C_GuildUI_Without_Join { allGuild = guilds });
		TownLobbyUI.Instance.OnGuildButtonClick();
		Until(s, () => GuildUIWithoutJoin.Instance.gameObject.activeSelf);
	}

	/// <summary>
	/// A member of guild "g1" at this job, whose login said so, opens the guild screen from the
	/// lobby; the guild has these other members.
	/// </summary>
	internal static void OpenWithJoin(GameSession s, int job, params GuildMemberMessage[] others)
	{
		ClientSocket.Instance._loginResult.guildID = "g1";
		Answer(s, "guild_info", Info("g1", job, others));
		AddGuildScreens(s);
		Level(s, 20);
		TownLobbyUI.Instance.OnGuildButtonClick();
		Until(s, () => GuildUIWithJoin.Instance.gameObject.activeSelf);
		// The screen's dialogs start (and hide) on its first frames.
		s.Frames(2);
	}

	/// <summary>
	/// The message box's cancel button.
	/// </summary>
	internal static void Cancel()
	{
		Press(MessageBoxUI.Instance._cancelButtonMessage);
	}

	/// <summary>
	/// A button as NGUI buttons stand in a scene, with the collider that takes the touch.
	/// </summary>
	internal static UIButton Button(GameObject parent, string name)
	{
		return Scenes.Add<UIButton>(parent, name, b => b.gameObject.AddComponent<BoxCollider>());
	}

	/// <summary>
	/// The player's gold and gems, on the server too.
	/// </summary>
	internal static void Wallet(GameSession s, int gold, int gem)
	{
		GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
		account.gold = UserInfo.Instance.UserInfoData.gold = gold;
		account.gem = UserInfo.Instance.UserInfoData.gem = gem;
	}

	/// <summary>
	/// The guild altar (donate, buff and shop tabs) beside the guild screens, and the popup that
	/// shows a gain.
	/// </summary>
	static void AddAltar(GameSession s)
	{
		Scenes.Add<FightRatioUI>(GameObject.Find("UIRoot"), "FightRatioUI", f => f.gameObject.AddComponent<Animation>());
		AddAltarTabs(s);
	}

	/// <summary>
	/// The guild altar's tabs beside the guild screens (the heroes' guild buffs are read there).
	/// </summary>
	internal static void AddAltarTabs(GameSession s)
	{
		Scenes.Add<GuildAtlarUIManager>(GuildUIManager.Instance.gameObject, "GuildAtlar", a =>
		{
			a.StaticLabels = Labels(a.gameObject, 3);
			a.AtlarDonateUI = Scenes.Add<GuildAtlarLevelUI>(a.gameObject, "Donate", d =>
			{
				d.StaticLabels = Labels(d.gameObject, 17);
				d.DonateTipsLabels = Labels(d.gameObject, 4);
				d.ConsumeLabels = Labels(d.gameObject, 4);
				d.ConsumeSprites = Screens.Children<UISprite>(d.gameObject, "Consume", 4);
				d.ProductSprites = Screens.Children<UISprite>(d.gameObject, "Product", 4);
				d.DonateBtns = Enumerable.Range(0, 4).Select(i => Button(d.gameObject, "Donate" + i)).ToArray();
				d.SignBtnGetkey = Button(d.gameObject, "SignBtnGetkey");
				d.viewport = Viewport(d.gameObject);
			});
			a.AtlarBuffUI = Scenes.Add<GuildAtlarBuffUI>(a.gameObject, "Buff", b =>
			{
				b.StaticLabels = Labels(b.gameObject, 9);
				b.ConsumeLabels = Labels(b.gameObject, 6);
				b.BuffLevelLabels = Labels(b.gameObject, 3);
				b.ExpLabels = Labels(b.gameObject, 3);
				b.ImproveTipLabels = Labels(b.gameObject, 3);
				b.ExpSprites = Screens.Children<UISprite>(b.gameObject, "Exp", 3);
			});
			a.AtlarShopUI = Scenes.Add<GuildAtlarShopUI>(a.gameObject, "Shop", p =>
			{
				p.SlotPrefab = Screens.Prefab<GuildShopUISlot>("GuildShopSlot");
				p.viewport = Viewport(p.gameObject);
			});
		});
		s.Frames(2);
	}

	/// <summary>
	/// A tab's viewport: the camera that draws its scrolled list.
	/// </summary>
	static UIViewport Viewport(GameObject parent)
	{
		return Scenes.Add<UIViewport>(parent, "Viewport", v => v.gameObject.AddComponent<Camera>());
	}

	static GuildUIItem Row(GameObject parent, string name)
	{
		return Scenes.Add<GuildUIItem>(parent, name);
	}

	static GuildUIItem[] Rows(GameObject parent, string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => Row(parent, name + i)).ToArray();
	}

	static GuildUIMemberItem[] Members(GameObject parent, string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => Scenes.Add<GuildUIMemberItem>(parent, name + i, m => m.StaticLabels = Labels(m.gameObject, 3))).ToArray();
	}

	static GuildMessage Guild(string uid, int isApply = 0, int level = 1)
	{
		return new GuildMessage { UID = uid, Name = "Guild " + uid, MaxCounts = 30, GuidePeopleNum = 3, Level = level, IsApply = isApply, TownBattleGradeLimit = 1001, QuestLimit = 10001 };
	}

	/// <summary>
	/// A member row; the player's own when userId is the logged-in user's.
	/// </summary>
	static GuildMemberMessage Member(string userId, int job, int appoint = 0)
	{
		return new GuildMemberMessage { UserID = userId, Name = "Member " + userId, TableID = 1, Level = 1, GuideJob = job, AppointPoint = appoint, IsOnLine = true };
	}

	internal static string Me { get { return ClientSocket.Instance._loginResult.userID; } }

	/// <summary>
	/// The guild info reply for guild uid with the player in it at job, and other members.
	/// </summary>
	static S2C_Guild_Info Info(string uid, int job, params GuildMemberMessage[] others)
	{
		return new S2C_Guild_Info { Guild = Guild(uid), GuildMembers = new[] { Member(Me, job, 10) }.Concat(others).ToArray() };
	}

	/// <summary>
	/// A player without a guild opens the guild screen from the lobby and refuses one guild's
	/// invitation (the server's guild info then finds no guild); opened again, the screen lists
	/// guilds, the player applies to one and accepts another guild's invitation, which brings up
	/// the member's guild screen from the guild the server now holds.
	/// </summary>
	[Fact]
	public void PlayerWithoutGuildAppliesAndAcceptsAnInvitation()
	{
		using (GameSession s = Session())
		{
			AddGuildScreens(s);
			Level(s, 20);
			s.Server.Reply = (name, body) =>
			{
				switch (name)
				{
					case "guild_withoutjoin":
						GuildMessage[] guilds = { Guild("g0", 1), Guild("g1", 1), Guild("g2", 2) };
						return new S2C_GuildUI_Without_Join { allGuild = s.Count("guild_invitestate") == 0 ? guilds : guilds.Skip(1).ToArray() };
					case "guild_open_join":
						return new S2C_UI_Join_Guild { guilds = new[] { Guild("g3"), Guild("g4") } };
					default:
						return null;
				}
			};

			TownLobbyUI.Instance.OnGuildButtonClick();
			Until(s, () => GuildUIWithoutJoin.Instance.gameObject.activeSelf);
			GuildUIWithoutJoin.Instance.InviteItemArray[0].OnRefuseInviteButtonClick();
			JObject refuse = s.Request("guild_invitestate");
			Assert.Equal("g0", (string)refuse["guildUID"]);
			Assert.False((bool)refuse["isAccept"]);
			s.Request("guild_info");
			Until(s, () => SociatyInfo.Instance.GuildInfo != null);
			Assert.Equal(1, SociatyInfo.Instance.GuildInfo.result);
			Assert.False(SociatyInfo.Instance.IsInGuild);
			Assert.False(GuildUIWithJoin.Instance.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);

			TownLobbyUI.Instance.OnGuildButtonClick();
			s.Request("guild_withoutjoin", 1);
			Until(s, () => GuildUIWithoutJoin.Instance.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
			Assert.Equal("g1", GuildUIWithoutJoin.Instance.InviteGuild[0].UID);
			Assert.Equal("g2", GuildUIWithoutJoin.Instance.ApplyGuildMessageList.Single().UID);

			GuildUIWithoutJoin.Instance.OnApplySociatyButtonClick();
			JObject open = s.Request("guild_open_join");
			Assert.False((bool)open["isSearch"]);
			GuildUIApplyJoin list = GuildUIWithoutJoin.Instance.ApplyJoinWindow;
			Until(s, () => list.gameObject.activeSelf && list.GuildItemArray[1].UID == "g4");

			list.GuildItemArray[0].OnApplyGuildButtonClick(null);
			JObject apply = s.Request("guild_applyorcancel");
			Assert.Equal("g3", (string)apply["guildUID"]);
			Assert.True((bool)apply["isApply"]);
			Until(s, () => GuildUIWithoutJoin.Instance.ApplyGuildMessageList.Any(g => g.UID == "g3"));

			GuildUIWithoutJoin.Instance.InviteItemArray[0].OnAcceptInviteButtonClick();
			JObject invite = s.Request("guild_invitestate", 1);
			Assert.Equal("g1", (string)invite["guildUID"]);
			Assert.True((bool)invite["isAccept"]);
			s.Request("guild_info", 1);
			Until(s, () => GuildUIWithJoin.Instance.gameObject.activeSelf);
			Assert.False(GuildUIWithoutJoin.Instance.gameObject.activeSelf);
			Assert.Equal("g1", ClientSocket.Instance._loginResult.guildID);
			Assert.Equal(Me, GuildUIWithJoin.Instance.OwnMember.Message.UserID);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The client refuses an application below the guild's level limit or past the apply limit
	/// (GuildApplyNumber) without asking the server; a guild that takes the player at once
	/// (result 5) makes the player a member, and the box's OK loads the guild.
	/// </summary>
	[Fact]
	public void ApplyingKeepsTheLimitsAndAnInstantJoinEntersTheGuild()
	{
		using (GameSession s = Session())
		{
			AddGuildScreens(s);
			GuildMessage high = Guild("high");
			high.GradeLimit = 30;
			s.Server.Reply = (name, body) =>
			{
				switch (name)
				{
					case "guild_open_join":
						return new S2C_UI_Join_Guild { guilds = new[] { high, Guild("open") } };
					case "guild_applyorcancel":
						return new S2C_IsApply_Join_Sociaty { result = 5 };
					case "guild_info":
						return Info("open", 4);
					default:
						return null;
				}
			};
			OpenWithoutJoin(s, Guild("a1", 2), Guild("a2", 2), Guild("a3", 2), Guild("a4", 2));
			GuildUIWithoutJoin.Instance.OnApplySociatyButtonClick();
			GuildUIApplyJoin list = GuildUIWithoutJoin.Instance.ApplyJoinWindow;
			Until(s, () => list.GuildItemArray[1].UID == "open");

			list.GuildItemArray[0].OnApplyGuildButtonClick(null);
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			GuildUIWithoutJoin.Instance.ApplyGuildMessageList.Add(Guild("a5", 2));
			list.GuildItemArray[1].OnApplyGuildButtonClick(null);
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_applyorcancel"));

			GuildUIWithoutJoin.Instance.ApplyGuildMessageList.RemoveAt(4);
			list.GuildItemArray[1].OnApplyGuildButtonClick(null);
			s.Request("guild_applyorcancel");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal("open", ClientSocket.Instance._loginResult.guildID);
			Assert.True(SociatyInfo.Instance.IsInGuild);
			Assert.Empty(GuildUIWithoutJoin.Instance.ApplyGuildMessageList);
			Ok();
			s.Request("guild_info");
			Until(s, () => GuildUIWithJoin.Instance.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The guild list's next-page button asks the server for the next 50 guilds, 51 to 100 after
	/// a full first page, and lists them.
	/// </summary>
	[Fact]
	public void GuildListNextPageListsTheNextFifty()
	{
		using (GameSession s = Session())
		{
			AddGuildScreens(s);
			Answer(s, "guild_open_join", body => new S2C_UI_Join_Guild
			{
				guilds = Enumerable.Range((int)body["startPos"], Math.Max(0, (int)body["endPos"] - (int)body["startPos"] + 1)).Select(i => Guild("g" + i)).ToArray()
			});
			OpenWithoutJoin(s);
			GuildUIWithoutJoin.Instance.OnApplySociatyButtonClick();
			s.Request("guild_open_join");
			GuildUIApplyJoin list = GuildUIWithoutJoin.Instance.ApplyJoinWindow;
			Until(s, () => list.gameObject.activeSelf && list.GuildItemArray[0].UID == "g1");

			list.OnNextPageButtonClick();
			JObject next = s.Request("guild_open_join", 1);
			Assert.Equal(51, (int)next["startPos"]);
			Assert.Equal(100, (int)next["endPos"]);
			Until(s, () => list.GuildItemArray[0].UID == "g51");
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A player past the create level names a guild, confirms it and takes applicants
	/// automatically; the server's new guild makes the player its member.
	/// </summary>
	[Fact]
	public void PlayerCreatesAGuild()
	{
		using (GameSession s = Session())
		{
			AddGuildScreens(s);
			s.Server.Reply = (name, body) =>
			{
				switch (name)
				{
					case "guild_create":
						return new S2C_Create_Guild { result = 0, guildUID = "new" };
					case "guild_info":
						return Info("new", 1);
					default:
						return null;
				}
			};
			OpenWithoutJoin(s);
			GuildUIWithoutJoin ui = GuildUIWithoutJoin.Instance;
			ui.OnCreateGuildButtonClick();
			Assert.True(ui.CreateGuildObj.activeSelf);
			UserInfo.Instance.UserInfoData.gem = 1000;
			ui.InputGuildName.value = "Lions";
			ui.OnCreateBtnClick();
			Ok();
			Ok();

			JObject create = s.Request("guild_create");
			Assert.Equal("Lions", (string)create["guildName"]);
			Assert.True((bool)create["isAuto"]);
			s.Request("guild_info");
			Until(s, () => GuildUIWithJoin.Instance.gameObject.activeSelf);
			Assert.Equal("new", ClientSocket.Instance._loginResult.guildID);
			Assert.False(ui.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Creating is refused on the client below the create level, without the gems, for a name
	/// with other than letters and digits or longer than eight (kept in the box); a name the
	/// server finds taken leaves the player outside any guild.
	/// </summary>
	[Fact]
	public void CreatingAGuildKeepsItsRules()
	{
		using (GameSession s = Session())
		{
			AddGuildScreens(s);
			s.Server.Reply = (name, body) => name == "guild_create" ? new S2C_Create_Guild { result = 1 } : null;
			OpenWithoutJoin(s);
			GuildUIWithoutJoin ui = GuildUIWithoutJoin.Instance;
			Level(s, 14);
			ui.OnCreateGuildButtonClick();
			Assert.False(ui.CreateGuildObj.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			UserInfo.Instance.UserInfoData.gem = 299;
			ui.InputGuildName.value = "Lions";
			ui.OnCreateBtnClick();
			Assert.Equal("BuyJewel", MessageBoxUI.Instance._okButtonMessage.functionName);
			MessageBoxUI.Instance.OnCloseButtonClick();

			UserInfo.Instance.UserInfoData.gem = 300;
			ui.InputGuildName.value = "Lions den";
			ui.OnCreateBtnClick();
			Assert.Equal(InGameSystemMessage.GetPropertyFromLanguage("kInvalidNickname"), MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ui.InputGuildName.value = "LionsOfNorth";
			ui.OnCreateBtnClick();
			Ok();
			Cancel();
			Assert.Equal("LionsOfNorth", ui.InputGuildName.value);
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_create"));

			ui.InputGuildName.value = "Lions";
			ui.OnCreateBtnClick();
			Ok();
			Cancel();
			Assert.False((bool)s.Request("guild_create")["isAuto"]);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.False(SociatyInfo.Instance.IsInGuild);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// An officer opens guild management on the applicant list, takes an applicant in (the lists
	/// are asked for again), then opens the invite list and invites a player.
	/// </summary>
	[Fact]
	public void OfficerAcceptsAnApplicantAndInvitesAPlayer()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_open_accept", new S2C_Open_Guild_AcceptUI { player = new[] { Member("a1", 4) } });
			Answer(s, "guild_open_invite", new S2C_Open_Guild_InviteUI { player = new[] { Member("p1", 4) } });
			OpenWithJoin(s, 2);
			GuildUIWithJoin.Instance.OnClickGuildManageButton();
			Assert.True(GuildManageUI.Instance.gameObject.activeSelf);
			s.Request("guild_open_accept");
			GuildManageAcceptUI accept = (GuildManageAcceptUI)GuildManageUI.Instance.ManageWindows[0];
			Until(s, () => accept.gameObject.activeSelf && accept.AcceptArray[0].Message != null);
			Assert.Equal("a1", accept.AcceptArray[0].Message.UserID);

			int infos = s.Count("guild_info");
			accept.AcceptArray[0].OnAcceptMemberBtnClick();
			JObject state = s.Request("guild_applystate");
			Assert.True((bool)state["isAccept"]);
			Assert.Equal("a1", (string)state["aimUID"]);
			s.Request("guild_open_accept", 1);
			s.Request("guild_info", infos);

			GuildManageUI.Instance.OnManageInviteBtnClick();
			Assert.False((bool)s.Request("guild_open_invite")["isSearch"]);
			GuildManageInviteUI invite = GuildManageUI.Instance.GetInviteWindows();
			Until(s, () => invite.gameObject.activeSelf && invite.InviteArray[0].Message != null);
			Assert.False(accept.gameObject.activeSelf);
			invite.InviteArray[0].OnInvitePlayerBtnClick();
			JObject invited = s.Request("guild_inviteorcancel");
			Assert.True((bool)invited["isInvite"]);
			Assert.Equal("p1", (string)invited["aimUID"]);
			s.Request("guild_open_invite", 1);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Management is for the president and vice-president only; a full guild takes no applicant
	/// and the invitations stop at the guild level's GuildInvitationCount, both without a
	/// request; a refused acceptance (guild full on the server) is told to the officer.
	/// </summary>
	[Fact]
	public void ManagingMembersKeepsTheRanksAndLimits()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_open_accept", new S2C_Open_Guild_AcceptUI { player = new[] { Member("a1", 4) } });
			Answer(s, "guild_applystate", new S2C_Player_ApplyState { result = 4 });
			OpenWithJoin(s, 3);
			GuildUIWithJoin.Instance.OnClickGuildManageButton();
			Assert.False(GuildManageUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			GuildUIWithJoin.Instance.OwnMember.Message.GuideJob = 2;
			GuildUIWithJoin.Instance.OnClickGuildManageButton();
			GuildManageAcceptUI accept = (GuildManageAcceptUI)GuildManageUI.Instance.ManageWindows[0];
			Until(s, () => accept.AcceptArray[0].Message != null);
			GuildMessage guild = SociatyInfo.Instance.GuildInfo.Guild;
			guild.GuidePeopleNum = guild.MaxCounts;
			accept.AcceptArray[0].OnAcceptMemberBtnClick();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_applystate"));

			guild.GuidePeopleNum = 3;
			accept.AcceptArray[0].OnAcceptMemberBtnClick();
			s.Request("guild_applystate");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			GuildManageUI.Instance.GetInviteWindows().MemberMessages = Enumerable.Range(0, 10).Select(i => Member("p" + i, 4)).ToArray();
			accept.AcceptArray[0].OnInvitePlayerBtnClick();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_inviteorcancel"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The president makes a member an elite and then expels him, writes the guild notice, and
	/// leaves the guild, which brings back the screen for players without one.
	/// </summary>
	[Fact]
	public void PresidentSetsRanksExpelsWritesTheNoticeAndLeaves()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_notice_info", new S2C_Guild_NoticeUI { notice = "Hello", push = string.Empty, remaintime = 0 });
			Answer(s, "guild_withoutjoin", new S2C_GuildUI_Without_Join { allGuild = new GuildMessage[0] });
			OpenWithJoin(s, 1, Member("u2", 4));
			GuildUIWithJoin ui = GuildUIWithJoin.Instance;
			GuildUIMemberItem other = ui.MemberArray[1];
			Assert.Equal("u2", other.Message.UserID);
			int infos = s.Count("guild_info");

			other.OnClickItem();
			ui.OnSetPositionBtnClick();
			Assert.True(ui.SetPosition.gameObject.activeSelf);
			ui.SetPosition.OnEliteBtnClick();
			ui.SetPosition.OnConfirmClick();
			JObject rank = s.Request("guild_set_position");
			Assert.Equal("u2", (string)rank["aimUID"]);
			Assert.Equal(3, (int)rank["job"]);
			s.Request("guild_info", infos++);
			Until(s, () => !ui.SetPosition.gameObject.activeSelf);

			other.OnClickItem();
			ui.OnExitNickBtnClick();
			Ok();
			Assert.Equal("u2", (string)s.Request("guild_exit_nick")["aimUID"]);
			s.Request("guild_info", infos++);

			ui.OnClickGuildManageButton();
			GuildManageUI.Instance.OnManageGuildNoticeBtnClick();
			s.Request("guild_notice_info");
			GuildManageNoticeUI notice = GuildManageUI.Instance.GetNoticeWindow();
			Until(s, () => notice.gameObject.activeSelf);
			Assert.Equal("Hello", notice.NoticeText);
			notice.NoticeInput.value = "Welcome";
			notice.OnNoticeBtnClick();
			Assert.Equal("Welcome", (string)s.Request("guild_set_notice")["message"]);
			Until(s, () => SociatyInfo.Instance.GuildNoticeInfo.notice == "Welcome");
			GuildManageUI.Instance.Hide();

			ui.MemberArray[0].OnQuitButtonClick();
			Ok();
			s.Request("guild_exit_normal");
			Until(s, () => GuildUIWithoutJoin.Instance.gameObject.activeSelf);
			Assert.False(SociatyInfo.Instance.IsInGuild);
			Assert.False(ui.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// An officer's member menu opens only on lower ranks, the vice-president cannot appoint to
	/// the top two ranks, a full rank is told, the notice is the president's, the push keeps its
	/// cooldown, and the president dissolving the guild leaves it.
	/// </summary>
	[Fact]
	public void GuildRanksNoticeAndDissolveKeepTheirRules()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_set_position", new S2C_Guild_Set_Position { result = 3 });
			Answer(s, "guild_set_push", new S2C_Guild_Send_Push { result = 2 });
			Answer(s, "guild_notice_info", new S2C_Guild_NoticeUI { notice = "Hello", push = string.Empty });
			Answer(s, "guild_withoutjoin", new S2C_GuildUI_Without_Join { allGuild = new GuildMessage[0] });
			OpenWithJoin(s, 2, Member("boss", 1), Member("u3", 3));
			GuildUIWithJoin ui = GuildUIWithJoin.Instance;
			ui.MemberArray[0].OnClickItem();
			Assert.False(ui.GuildToolTip.activeSelf);
			ui.MemberArray[2].OnClickItem();
			Assert.True(ui.GuildToolTip.activeSelf);
			ui.OnSetPositionBtnClick();
			Assert.False(ui.SetPosition.Buttons[0].enabled);
			Assert.False(ui.SetPosition.Buttons[1].enabled);
			Assert.True(ui.SetPosition.Buttons[2].enabled);
			ui.SetPosition.OnEliteBtnClick();
			ui.SetPosition.OnConfirmClick();
			s.Request("guild_set_position");
			Until(s, () => !ui.SetPosition.gameObject.activeSelf);
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ui.OnClickGuildManageButton();
			GuildManageUI.Instance.OnManageGuildNoticeBtnClick();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_notice_info"));

			ui.OwnMember.Message.GuideJob = 1;
			GuildManageUI.Instance.OnManageGuildNoticeBtnClick();
			GuildManageNoticeUI notice = GuildManageUI.Instance.GetNoticeWindow();
			Until(s, () => notice.gameObject.activeSelf);
			notice.PushInput.value = "Raid tonight";
			notice.OnPushBtnClick();
			Assert.Equal("Raid tonight", (string)s.Request("guild_set_push")["message"]);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(string.Empty, SociatyInfo.Instance.GuildNoticeInfo.push);
			MessageBoxUI.Instance.OnCloseButtonClick();

			GuildManageUI.Instance.OnManageGuildReleaseBtnClick();
			GuildManageUI.Instance.ManageWindows[4].SendMessage("OnReleaseBtnClick");
			Ok();
			s.Request("guild_set_dissolve");
			Until(s, () => GuildUIWithoutJoin.Instance.gameObject.activeSelf);
			Assert.Equal("-1", ClientSocket.Instance._loginResult.guildID);
			Assert.False(GuildManageUI.Instance.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A member opens the guild altar, donates gems at the second tier (the guild gains its
	/// experience, the player its contribution, and the tiers lock until the next reset) and
	/// takes the day's guild keys.
	/// </summary>
	[Fact]
	public void MemberDonatesAtTheAltarAndTakesTheKeys()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_atlar_info", new S2C_Guild_Atlar_Info { DonateMatrix = 1, BuffID = new[] { 101, 201, 301 }, BuffExps = new int[3] });
			OpenWithJoin(s, 4);
			AddAltar(s);
			Wallet(s, 5000, 100);
			GuildUIWithJoin.Instance.OnClickGuildAltarButton();
			s.Request("guild_atlar_info");
			Until(s, () => GuildAtlarUIManager.Instance.gameObject.activeSelf);
			GuildAtlarLevelUI donate = GuildAtlarUIManager.Instance.AtlarDonateUI;
			Assert.True(donate.gameObject.activeSelf);
			Assert.True(donate.DonateBtns[1].collider.enabled);
			s.Frames(2);

			donate.OnClickDonateBtn2Click();
			Ok();
			JObject request = s.Request("guild_update_level");
			Assert.Equal(2, (int)request["type"]);
			Assert.False((bool)request["isGem"]);
			Until(s, () => UserInfo.Instance.UserInfoData.gem == 80);
			Assert.Equal(5000, UserInfo.Instance.UserInfoData.gold);
			Assert.Equal(300, SociatyInfo.Instance.GuildInfo.Guild.Exp);
			Assert.Equal(40, GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint);
			Assert.False(donate.DonateBtns[1].collider.enabled);

			SociatyInfo.Instance.bCanSign = true;
			donate.OnClickSignUp();
			s.Request("guild_getkey");
			Until(s, () => !SociatyInfo.Instance.bCanSign);
			Assert.False(donate.SignBtnGetkey.collider.enabled);
			Assert.Contains("Key +1", FightRatioUI.Instance.equipUp_FightRatio.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Gold short for the gold tier is made up in gems at GoldDiamond_Proportion per 10000,
	/// rounded up (all the gold goes); experience past the level's LevelUpEXP raises the guild a
	/// level and carries the rest; a spent donation (DonateMatrix 0) locks the tiers at opening.
	/// </summary>
	[Fact]
	public void AltarDonationTopsUpGoldWithGemsAndRaisesTheGuildLevel()
	{
		using (GameSession s = Session())
		{
			S2C_Guild_Atlar_Info altar = new S2C_Guild_Atlar_Info { DonateMatrix = 1, BuffID = new[] { 101, 201, 301 }, BuffExps = new int[3] };
			Answer(s, "guild_atlar_info", altar);
			OpenWithJoin(s, 4);
			AddAltar(s);
			Wallet(s, 400, 100);
			SociatyInfo.Instance.GuildInfo.Guild.Exp = 950;
			GuildUIWithJoin.Instance.OnClickGuildAltarButton();
			Until(s, () => GuildAtlarUIManager.Instance.gameObject.activeSelf);
			GuildAtlarLevelUI donate = GuildAtlarUIManager.Instance.AtlarDonateUI;
			s.Frames(2);

			donate.OnClickDonateBtn1Click();
			Ok();
			Assert.Equal("UpdateLevelWithGem", MessageBoxUI.Instance._okButtonMessage.functionName);
			Ok();
			JObject request = s.Request("guild_update_level");
			Assert.Equal(1, (int)request["type"]);
			Assert.True((bool)request["isGem"]);
			Until(s, () => UserInfo.Instance.UserInfoData.gold == 0);
			Assert.Equal(88, UserInfo.Instance.UserInfoData.gem);
			Assert.Equal(2, SociatyInfo.Instance.GuildInfo.Guild.Level);
			Assert.Equal(50, SociatyInfo.Instance.GuildInfo.Guild.Exp);

			altar.DonateMatrix = 0;
			GuildAtlarUIManager.Instance.Hide();
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildUI);
			SociatyInfo.Instance.Send_Guild_Atlar_Info();
			Until(s, () => GuildAtlarUIManager.Instance.gameObject.activeSelf);
			Assert.False(donate.DonateBtns[0].collider.enabled);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A member opens the guild ranking (and the war info with it), turns to the guild-war
	/// ranking, which gives the guild its war rank and scores, and takes the season reward.
	/// </summary>
	[Fact]
	public void MemberViewsTheRankingsAndTakesTheWarReward()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_rank", body => (int)body["Type"] == 0
				? new S2C_Guild_Rank { guildMember = new[] { Guild("g2"), Guild("g1") } }
				: new S2C_Guild_Rank { guildMember = new[] { Guild("g1") }, OwnPVPRankGrade = 1, PvpScore = 900, AttackScore = 500, DefendScore = 400 });
			Answer(s, "guild_newwar_info", new S2C_GuildWar_Info { beliefs = 70 });
			OpenWithJoin(s, 4);
			SociatyInfo.Instance.GuildInfo.Guild.Level = 2;
			SociatyInfo.Instance.GuildInfo.IsNewwarReward = true;
			GuildUIWithJoin.Instance.OnClickGuildRankButton();
			JObject rank = s.Request("guild_rank");
			Assert.Equal(0, (int)rank["Type"]);
			Assert.Equal(1, (int)rank["startPos"]);
			Assert.Equal(50, (int)rank["endPos"]);
			s.Request("guild_newwar_info");
			GuildUIRank ui = GuildUIRank.Instance;
			Until(s, () => ui.gameObject.activeSelf && WarInfoUI.Instance.warInfo.beliefs == 70);
			Assert.Equal("g2", ui.MemberArray[0].UID);
			Assert.False(ui.BtnGetReward.gameObject.activeSelf);

			ui.OnClickPvpRankClick();
			Assert.Equal(1, (int)s.Request("guild_rank", 1)["Type"]);
			Until(s, () => SociatyInfo.Instance.GuildInfo.Guild.PvpScore == 900);
			Assert.Equal(1, SociatyInfo.Instance.GuildInfo.Guild.RankNum);
			Assert.True(ui.BtnGetReward.collider.enabled);

			ui.OnClickGetReward();
			s.Request("guild_newwar_reward");
			Until(s, () => !ui.BtnGetReward.collider.enabled);
			Assert.False(SociatyInfo.Instance.GuildInfo.IsNewwarReward);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The war ranking is closed below NewGuildBattle_Lev (no request, back on the ranking tab);
	/// the ranking tab gives back the guild's own rank after the war tab; a guild PvP reward
	/// already taken (result 2) is told and leaves the reward as it was.
	/// </summary>
	[Fact]
	public void GuildRankingKeepsTheWarLevelAndTheOwnRank()
	{
		using (GameSession s = Session())
		{
			GuildMessage own = Guild("g1");
			own.RankNum = 7;
			Answer(s, "guild_rank", body => (int)body["Type"] == 0
				? new S2C_Guild_Rank { guildMember = new[] { own } }
				: new S2C_Guild_Rank { guildMember = new[] { own }, OwnPVPRankGrade = 2 });
			Answer(s, "guild_pvp_reward", new S2C_Guild_PVP_Reward { result = 2 });
			OpenWithJoin(s, 4);
			SociatyInfo.Instance.GuildInfo.Guild.RankNum = 7;
			GuildUIWithJoin.Instance.OnClickGuildRankButton();
			GuildUIRank ui = GuildUIRank.Instance;
			Until(s, () => ui.gameObject.activeSelf);
			ui.OnClickPvpRankClick();
			Assert.True(ui.ToggleGuildReward.value);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(1, s.Count("guild_rank"));

			SociatyInfo.Instance.GuildInfo.Guild.Level = 2;
			ui.OnClickPvpRankClick();
			Until(s, () => SociatyInfo.Instance.GuildInfo.Guild.RankNum == 2);
			ui.OnClickAppointRankClick();
			Until(s, () => SociatyInfo.Instance.GuildInfo.Guild.RankNum == 7);

			SociatyInfo.Instance.GuildInfo.IsGetPVPReward = true;
			GuildPVPInfo.Instance.Send_Guild_PVP_Reward();
			s.Request("guild_pvp_reward");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.True(SociatyInfo.Instance.GuildInfo.IsGetPVPReward);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The guild war's screens beside the guild screens: the war, its altar map, the altar
	/// detail and the message box's war choice; the hero screens whose team the attack checks,
	/// and the team battle's manager.
	/// </summary>
	static PvpTeamManager AddWar(GameSession s)
	{
		Screens.GiveHero(s);
		Screens.AddHeroScreens();
		GameObject manager = GuildUIManager.Instance.gameObject;
		Scenes.Add<GuildWar>(manager, "GuildWar");
		GameObject altar = Engine.CreatePrefab("Prefabs/AltarInfo");
		Scenes.With<AltarInfo>(altar);
		Scenes.Add<AltarList>(manager, "AltarList", l => l.Info_Altar = altar.GetComponent<AltarInfo>());
		Scenes.Add<AltarUI>(manager, "AltarUI");
		MessageBoxUI.Instance.NewWarMessage = Scenes.Add<GuildNewWarMessage>(MessageBoxUI.Instance.gameObject, "NewWarMessage");
		PvpTeamManager team = Scenes.Add<PvpTeamManager>(null, "PvpTeamManager");
		s.Frames(2);
		return team;
	}

	/// <summary>
	/// A member opens the guild war when the guild is at NewGuildBattle_Lev (the war info and the
	/// altar list are asked for, the map counts the free altars and the war info names the
	/// player's altar); occupying a free altar from its map entry, while holding another, asks
	/// first and then asks for both again; attacking another guild's altar from its entry sends
	/// the start, and a refused start loads no battle.
	/// </summary>
	[Fact]
	public void MemberOpensTheGuildWarOccupiesAndIsRefusedAnAttack()
	{
		using (GameSession s = Session())
		{
			OpenWithJoin(s, 4);
			PvpTeamManager team = AddWar(s);
			string me = UserInfo.Instance.UserInfoData.kakaoid;
			Answer(s, "guild_newwar_list", new S2C_GUILD_NEWWAR_LIST { altars_list = new[]
			{
				new Altar_Info { Id = 10001, occupantUserId = me, occupatGuildId = "g1", GainTime = 60 },
				new Altar_Info { Id = 10002, occupatGuildId = "-1" },
				new Altar_Info { Id = 10003, occupantUserId = "u9", occupatUserName = "Rival", occupatGuildId = "g2", occupatGuildName = "Guild g2" },
			} });
			Answer(s, "guild_newwar_battle_start", new S2C_GuildNewWar_Start { result = 1 });

			GuildUIWithJoin.Instance.OnClickGuildPvpButton();
			Assert.Equal(Screens.Say("GuildBattleLevError"), MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_newwar_list"));

			SociatyInfo.Instance.GuildInfo.Guild.Level = 2;
			GuildUIWithJoin.Instance.OnClickGuildPvpButton();
			s.Request("guild_newwar_info");
			JObject list = s.Request("guild_newwar_list");
			Assert.Equal(10001, (int)list["startPos"]);
			Assert.Equal(50, (int)list["queryCount"]);
			Until(s, () => AltarList.Instance.Lbl_AltarCount.text == "3");
			Assert.Equal("1", AltarList.Instance.Lbl_UnusedCount.text);
			Assert.Equal("Altar 1", WarInfoUI.Instance.Label_AltarOccupied.text);

			Transform entries = AltarList.Instance.Obj_List.transform;
			entries.GetChild(1).GetComponent<AltarInfo>().OnClickAttack();
			Assert.True(AltarUI.Instance.Btn_Occupy.gameObject.activeSelf);
			AltarUI.Instance.OnClickOccupy();
			Assert.Equal(Screens.Say("NewGuildWar_ AttackUI_Empty"), MessageBoxUI.Instance._message.text);
			Ok();
			Assert.Equal(10002, (int)s.Request("guild_newwar_occupy")["altarId"]);
			s.Request("guild_newwar_list", 1);
			s.Request("guild_newwar_info", 1);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			entries.GetChild(2).GetComponent<AltarInfo>().OnClickAttack();
			Assert.Equal("Rival", AltarUI.Instance.Label_Occupy.text);
			Assert.True(AltarUI.Instance.Btn_Attack.isEnabled);
			AltarUI.Instance.OnClickAttack();
			GuildNewWarMessage choice = MessageBoxUI.Instance.NewWarMessage;
			Assert.True(choice.gameObject.activeSelf);
			choice.On_OK();
			Assert.Equal(10003, (int)s.Request("guild_newwar_battle_start")["altarId"]);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Null(team.warStart);
			Assert.Equal("town_main", Application.loadedLevelName);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A member opens the guild war while the server lists no altars (its answer carries no list):
	/// the map counts none and the war info names none.
	/// </summary>
	[Fact]
	public void GuildWarWithNoAltarsListedShowsAnEmptyMap()
	{
		using (GameSession s = Session())
		{
			OpenWithJoin(s, 4);
			AddWar(s);
			Answer(s, "guild_newwar_list", new S2C_GUILD_NEWWAR_LIST());
			SociatyInfo.Instance.GuildInfo.Guild.Level = 2;
			GuildUIWithJoin.Instance.OnClickGuildPvpButton();
			s.Request("guild_newwar_info");
			s.Request("guild_newwar_list");
			Until(s, () => AltarList.Instance.Lbl_AltarCount.text == "0");
			Assert.Equal("0", AltarList.Instance.Lbl_UnusedCount.text);
			Assert.Equal(Screens.Say("Lbl_Nothing"), WarInfoUI.Instance.Label_AltarOccupied.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The guild PvP screen beside the guild screens: the own and target rows and five ranked ones.
	/// </summary>
	static void AddGuildPvp(GameSession s)
	{
		Scenes.Add<GuildPVPUI>(GuildUIManager.Instance.gameObject, "GuildPVPUI", p =>
		{
			p.OurSlot = Scenes.Add<GuildPVPSlotUI>(p.gameObject, "OurSlot");
			p.AttackSlot = Scenes.Add<GuildPVPSlotUI>(p.gameObject, "AttackSlot");
			p.MemberArray = Enumerable.Range(0, 5).Select(i => Scenes.Add<GuildPVPSlotUI>(p.gameObject, "Rank" + i)).ToArray();
		});
		s.Frames(2);
	}

	/// <summary>
	/// A guild log line (GuildMessageTable) as the code fills it in.
	/// </summary>
	static string GuildLog(int id, params object[] args)
	{
		GuildMessageTableData row = Table<GuildMessageTableData>.GetProperty(id);
		Assert.True(row != null, "no guild message row " + id + " ships");
		return string.Format(row.Tip, args);
	}

	/// <summary>
	/// An officer picks a ranked guild as the target (the screen opens on the server's rank,
	/// pushed: no button asks for its first page); when the target's GuildBattle_Singletiem seconds
	/// have run out on the engine's clock, the target row is cleared and a box says so.
	/// </summary>
	[Fact]
	public void OfficerPicksAGuildWarTargetWhoseTimeRunsOut()
	{
		using (GameSession s = Session())
		{
			OpenWithJoin(s, 2);
			// Below WorldBossLevel, so the boss's call in its daily hours takes no message box.
			Level(s, 14);
			AddGuildPvp(s);
			Answer(s, "guild_pvp_selecttarget", new S2C_Guild_PVP_SelectTarget { result = 0 });
			GuildPVPSlotInfo own = new GuildPVPSlotInfo { GuildID = "g1", GuildName = "Guild g1", PVPRank = 1 };
			GuildPVPSlotInfo rival = new GuildPVPSlotInfo { GuildID = "g2", GuildName = "Guild g2", PVPRank = 2 };
			Assert.True(s.Server.Push("guild_pvp_rank", new S2C_Guild_PVP_Rank { GuildPVPSlots = new[] { own, rival }, OwnSlotInfo = own }));
			Until(s, () => GuildPVPUI.Instance.gameObject.activeSelf);
			Assert.Equal("Guild g2", GuildPVPUI.Instance.MemberArray[1].LabelGuildName.text);

			GuildPVPUI.Instance.MemberArray[1].OnSelectTargetBtn();
			Assert.Equal(Screens.Say("GuildBattleTips_Begin9"), MessageBoxUI.Instance._message.text);
			Ok();
			Assert.Equal("g2", (string)s.Request("guild_pvp_selecttarget")["TargetGuildID"]);
			UILabel target = GuildPVPUI.Instance.AttackSlot.LabelGuildName;
			Until(s, () => target.text == "Guild g2");

			float end = Time.time + GlobalTable.GetNote("GuildBattle_Singletiem") + 2;
			while (Time.time < end)
			{
				s.Frames(1);
			}
			Assert.Equal(GuildLog(18, "Guild g2"), MessageBoxUI.Instance._message.text);
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(string.Empty, target.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// With the chat's guild tab open, the server's guild log push of a member leaving (type
	/// 5, the member its target) adds that line to the guild log.
	/// </summary>
	[Fact]
	public void MemberLeavingAddsALineToTheGuildLog()
	{
		using (GameSession s = Session())
		{
			OpenWithJoin(s, 4, Member("u2", 4));
			ChattingUI chat = SocialTests.AddChat();
			s.Frames(2);
			chat.Show();
			chat.OnShowGuildChatBtnClick();
			Assert.True(s.Server.Push("guild_chat_recv", new S2C_Guild_Chat_Recv { type = 5, userID = "u2", userName = "Member u2", target = "Member u2" }));
			Until(s, () => chat.GuildMessageLabel.text == "\n" + GuildLog(5, "Member u2", "Member u2"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A member who was expelled meanwhile (the guild id is back to "-1") gets the expelled notice
	/// from the trial, raid, altar and ranking buttons and asks for nothing; the guild raid opens
	/// from GuildTranscriptLevelLimit on, and a failed raid info opens no raid screen.
	/// </summary>
	[Fact]
	public void GuildFeaturesCloseToTheExpelledAndTheRaidKeepsItsLevel()
	{
		using (GameSession s = Session())
		{
			OpenWithJoin(s, 4);
			Scenes.Add<GuildQuestBattleInfo>(GuildUIManager.Instance.gameObject, "GuildQuestBattleInfo");
			Scenes.Add<GuildTrialInfo>(GuildUIManager.Instance.gameObject, "GuildTrialInfo");
			s.Frames(2);
			Answer(s, "guild_quest_info", new S2C_Guild_Quest_Info { result = 1 });
			int before = s.Requests().Count;
			SociatyInfo.Instance.OnRecvExitNickMessage();
			MessageBoxUI.Instance.OnCloseButtonClick();
			GuildUIWithJoin ui = GuildUIWithJoin.Instance;
			foreach (Action button in new Action[] { ui.OnClikcGuildTrialButton, ui.OnClickGuildQuestButton, ui.OnClickGuildAltarButton, ui.OnClickGuildRankButton })
			{
				button();
				Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
				MessageBoxUI.Instance.OnCloseButtonClick();
			}
			s.Frames(3);
			Assert.DoesNotContain(s.Requests().Skip(before), r => r.Key.StartsWith("guild_"));

			ClientSocket.Instance._loginResult.guildID = "g1";
			ui.OnClickGuildQuestButton();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_quest_info"));
			SociatyInfo.Instance.GuildInfo.Guild.Level = 2;
			ui.OnClickGuildQuestButton();
			s.Request("guild_quest_info");
			Until(s, () => GuildQuestBattleInfo.Instance.Guild_Quest_Info != null);
			Assert.False(GuildQuestBattleInfo.Instance.IsUpdateBattleInfo);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Altar buffs are bought with guild coins (GuildContributeCoin1 for one donation,
	/// GuildContributeCoin10 for ten, refused without them): the coins go, the contribution grows
	/// by GuildContributeCoin percent of them, and experience past the buff level's UpExp raises
	/// the buff to its next row (grade 2 to 3) and shows the gain; the new grade takes donations on.
	/// </summary>
	[Fact]
	public void AltarBuffDonationSpendsGuildCoinsAndRaisesTheBuff()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_atlar_info", new S2C_Guild_Atlar_Info { DonateMatrix = 1, BuffID = new[] { 102, 201, 301 }, BuffExps = new[] { 100, 0, 0 } });
			OpenWithJoin(s, 4);
			AddAltar(s);
			GuildUIWithJoin.Instance.OnClickGuildAltarButton();
			Until(s, () => GuildAtlarUIManager.Instance.gameObject.activeSelf);
			GuildAtlarUIManager.Instance.OnClickShowBuffTabClick();
			GuildAtlarBuffUI buff = GuildAtlarUIManager.Instance.AtlarBuffUI;
			s.Frames(2);
			Assert.Equal("Lv.2", buff.BuffLevelLabels[0].text);
			Assert.Equal("100/200", buff.ExpLabels[0].text);
			GuildUIMemberItem own = GuildUIWithJoin.Instance.OwnMember;
			own.GuildCoinNum = 10;
			buff.OnDonateBtnClick1();
			Assert.Equal("OnCloseButtonClick", MessageBoxUI.Instance._okButtonMessage.functionName);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("guild_update_buff"));

			own.GuildCoinNum = 300;
			buff.OnDonateBtnClick1();
			Ok();
			JObject one = s.Request("guild_update_buff");
			Assert.Equal(1, (int)one["times"]);
			Assert.Equal(1, (int)one["type"]);
			Until(s, () => own.GuildCoinNum == 280);
			Assert.Equal(20, own.Message.AppointPoint);
			Assert.Equal("110/200", buff.ExpLabels[0].text);

			buff.OnDonateTenBtnClick1();
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(1, s.Count("guild_update_buff"));
			own.GuildCoinNum = 1000;
			buff.OnDonateTenBtnClick1();
			Ok();
			Assert.Equal(10, (int)s.Request("guild_update_buff", 1)["times"]);
			Until(s, () => own.GuildCoinNum == 800);
			Assert.Equal("Lv.3", buff.BuffLevelLabels[0].text);
			Assert.Equal("10/300", buff.ExpLabels[0].text);
			Assert.Equal("Attack +3%", buff.ImproveTipLabels[0].text);
			Assert.Contains("Attack +3%", FightRatioUI.Instance.equipUp_FightRatio.text);

			// Grade 3 takes donations on.
			buff.OnDonateBtnClick1();
			Ok();
			Assert.Equal(1, (int)s.Request("guild_update_buff", 2)["times"]);
			Until(s, () => own.GuildCoinNum == 780);
			Assert.Equal("20/300", buff.ExpLabels[0].text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The altar's shop tab asks for the shop and lists the goods that GuildGoodTable
	/// ships, with the server's buy counts; a good above the guild's level is locked. Buying the
	/// boss meat confirms its price in contribution, sends its row, and the answer takes one buy
	/// and the price from the player and asks for the bag and the player's info again.
	/// </summary>
	[Fact]
	public void MemberBuysFromTheGuildShop()
	{
		using (GameSession s = Session())
		{
			Answer(s, "guild_atlar_info", new S2C_Guild_Atlar_Info { DonateMatrix = 1, BuffID = new[] { 101, 201, 301 }, BuffExps = new int[3] });
			Answer(s, "guild_atlar_shopinfo", new S2C_Guild_ShopInfo { shopitems = new[] { new ShopOverrideData { id = 1, buy_count = 4 }, new ShopOverrideData { id = 2, buy_count = 2 } } });
			OpenWithJoin(s, 4);
			Screens.AddBattleBase();
			AddAltar(s);
			GuildUIWithJoin.Instance.OnClickGuildAltarButton();
			Until(s, () => GuildAtlarUIManager.Instance.gameObject.activeSelf);
			GuildAtlarUIManager.Instance.OnClickShowShopTabClick();
			s.Request("guild_atlar_shopinfo");
			GuildAtlarShopUI shop = GuildAtlarUIManager.Instance.AtlarShopUI;
			Until(s, () => shop.gameObject.activeSelf);
			GuildShopUISlot[] slots = shop.SlotParent.GetComponentsInChildren<GuildShopUISlot>();
			Assert.Equal(new[] { "Boss meat", "Defence scroll", "Gold pouch" }, slots.Select(g => g.NameLabel.text));
			Assert.Equal("20", slots[0].PriceLabel.text);
			Assert.Equal(4, slots[0].BuyTimes);
			Assert.Equal(string.Format(Screens.Say("GuildBuyLevelLimit"), 2), slots[2].PriceLabel.text);

			GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint = 50;
			int infos = s.Count("user_info");
			slots[0].SendMessage("OnClickProduct");
			Assert.Equal("20", MessageBoxUI.Instance._shopPriceLabel.text);
			Ok();
			Assert.Equal(1, (int)s.Request("guild_atlar_purchase")["id"]);
			Until(s, () => slots[0].BuyTimes == 3);
			Assert.Equal(30, GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint);
			s.Request("user_info", infos);
			s.Request("item_inven");
			Assert.Empty(s.Exceptions);
		}
	}
}
