using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of the lobby, the profile and the rankings.
/// </summary>
public class LobbyTests
{
	/// <summary>
	/// A session whose server answers with reply (null: the stand-in's answer) from the first
	/// request on, logged in to the town lobby.
	/// </summary>
	static GameSession Lobby(Func<string, JObject, object> reply)
	{
		GameSession s = new GameSession(false);
		s.Server.Reply = reply;
		Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading, 30), "the login did not reach the town lobby");
		return s;
	}

	/// <summary>
	/// Waits until the lobby's start-up has asked for all it asks by itself: the sign handler's user
	/// info and then its activities (the online-time icon asked for them first), so that a push
	/// after this comes after the user info's answer.
	/// </summary>
	static void Settled(GameSession s)
	{
		Assert.True(s.RunUntil(() => s.Count("activity_info") == 2));
	}

	/// <summary>
	/// A packet the server sends unasked, on the client's connection.
	/// </summary>
	static void Push(GameSession s, PacketType type, object body)
	{
		Assert.True(s.Server.Push(type.ToString().ToLower(), body));
	}

	/// <summary>
	/// Entering the lobby asks for the town, its objects, the invasion bosses, the events and
	/// the new signs; sign bit 0 lights the new-mail and reward signs, bit 2 the mail notice, and
	/// the server's time goes back with the next sign request.
	/// </summary>
	[Fact]
	public void EnteringTheLobbyAsksForItsSignsAndLightsThem()
	{
		int signs = 0;
		using (GameSession s = Lobby((name, body) => name == "lobby_newsign"
			? new S2C_Lobby_NewSign { newSign = signs++ == 0 ? 0x1 : 0x4, update_time = 1700000000 + signs } : null))
		{
			JObject first = s.Request("lobby_newsign");
			s.Request("town_object_update");
			s.Request("invasionboss_info");
			s.Request("event_list");
			Assert.Equal(AchieveStorage.Instance.UpdateTime, (long)first["update_time"]);
			// The scene holds the signs shown; the reply hides the notice and keeps the others.
			Assert.True(s.RunUntil(() => !TopInfoUI.Instance._mailNoticeSign.activeSelf));
			Assert.True(TopInfoUI.Instance._mailNewSign.activeSelf);
			Assert.True(TownLobbyUI.Instance._spriteRewardNewSign.gameObject.activeSelf);

			// Back in the lobby from another screen: the next request carries the server's time.
			Settled(s);
			TownLobbyUI.Instance.Hide();
			TownLobbyUI.Instance.Show();
			Assert.Equal(1700000001L, (long)s.Request("lobby_newsign", 1)["update_time"]);
			// The sign handler ends by asking for the user info and the activities.
			s.Request("activity_info", 2);
			Assert.True(s.RunUntil(() => TopInfoUI.Instance._mailNoticeSign.activeSelf));
			Assert.False(TopInfoUI.Instance._mailNewSign.activeSelf);
			Assert.False(TownLobbyUI.Instance._spriteRewardNewSign.gameObject.activeSelf);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// A pushed user info change takes the fields it carries; the rest stay (absent reads
	/// as -1, "unchanged"), while a 0 it carries is a value.
	/// </summary>
	[Fact]
	public void AUserInfoChangeTakesOnlyTheFieldsItCarries()
	{
		using (GameSession s = new GameSession())
		{
			Settled(s);
			Push(s, PacketType.User_InfoChange, new { gold = 4321, level = 2 });
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.gold == 4321));
			S2C_UserInfo info = UserInfo.Instance.UserInfoData;
			Assert.Equal(2, info.accountInfo.level);
			Assert.Equal(50, info.gem);
			Assert.Equal(10, info.adv_play_point);
			Push(s, PacketType.User_InfoChange, new { gem = 0 });
			Assert.True(s.RunUntil(() => info.gem == 0));
			Assert.Equal(4321, info.gold);
		}
	}

	/// <summary>
	/// The account panel and the lobby's top bar show the account from user_info, the key
	/// count against the account level's key limit (AccountLevelTable); a user info refresh shows
	/// what changed on the server.
	/// </summary>
	[Fact]
	public void TheLobbyShowsTheAccountAndItsResources()
	{
		using (GameSession s = new GameSession())
		{
			GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			Assert.True(s.RunUntil(() => AccountUI.Instance._userNickName.text == account.nickname && TownLobbyUI.Instance._ppLabel.text != string.Empty));
			Assert.Equal("1", AccountUI.Instance._accountLavel.text);
			Assert.Equal("0", AccountUI.Instance._textExp.text);
			Assert.Equal("100", AccountUI.Instance._textNextLevelExp.text);
			Assert.Equal("VIP 0", AccountUI.Instance._txtAccountVipLabel.text);
			Assert.Equal("1,000", TownLobbyUI.Instance._goldLabel.text);
			Assert.Equal("50", TownLobbyUI.Instance._gemLabel.text);
			Assert.StartsWith("10/30 ", TownLobbyUI.Instance._ppLabel.text);
			AccountUI.Instance.OnPressAccountToolTip();
			Assert.True(AccountUI.Instance._txtAccountToolTip.gameObject.activeSelf);
			Assert.Equal("Account", AccountUI.Instance._txtAccountToolTip.text);
			AccountUI.Instance.OnReleaseAccountToolTip();
			Assert.False(AccountUI.Instance._txtAccountToolTip.gameObject.activeSelf);

			account.gold = 1234567;
			account.level = 2;
			UserInfo.Instance.SendUserInfo();
			Assert.True(s.RunUntil(() => TownLobbyUI.Instance._goldLabel.text == "1,234,567"));
			Assert.StartsWith("10/31 ", TownLobbyUI.Instance._ppLabel.text);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The notice ticker under the NGUI root, with its rolling label.
	/// </summary>
	internal static InGameNoticeUI AddTicker(GameObject ngui)
	{
		return Scenes.Add<InGameNoticeUI>(ngui, "InGameNoticeUI", n =>
		{
			GameObject roll = new GameObject("_rollLabels");
			roll.transform.parent = n.transform;
			n._rollLabels = roll.AddComponent<UILabel>();
			roll.AddComponent<TweenPosition>().enabled = false;
		});
	}

	/// <summary>
	/// The server's notices roll through the ticker one by one, a batch that comes while
	/// titles still wait is dropped; the notice board lists the notices and shows the notice page,
	/// whose exit button comes once the page has loaded.
	/// </summary>
	[Fact]
	public void NoticesRollAndTheNoticeBoardShowsThem()
	{
		using (GameSession s = new GameSession())
		{
			string page = Path.Combine(Engine.PersistentDataPath, "notice.html");
			File.WriteAllText(page, "<html>Notice</html>");
			ClientSocket.Instance.clientLoginInfo.stringAnnounceUrl = new Uri(page).AbsoluteUri;
			GameObject ngui = GameObject.Find("UIRoot");
			AnnouncementUI board = Scenes.Add<AnnouncementUI>(ngui, "AnnouncementUI");
			Scenes.Add<HTMLView>(ngui, "HTMLView");
			InGameNoticeUI ticker = AddTicker(ngui);
			Settled(s);
			Push(s, PacketType.InGameNotice, new S2C_InGameNotice { msgNotice = new GameNoticeMsg[] { new GameNoticeMsg { msg = "Maintenance at 03:00" }, new GameNoticeMsg { msg = "Double gold today" } } });
			Assert.True(s.RunUntil(() => ticker._rollSubtitles.activeSelf));
			Assert.Equal("Maintenance at 03:00", ticker._rollLabels.text);
			Assert.Equal(1, RollSubtitlesManager.Instance.QueueCount);
			Push(s, PacketType.InGameNotice, new S2C_InGameNotice { msgNotice = new GameNoticeMsg[] { new GameNoticeMsg { msg = "Late notice" } } });
			// A gold change pushed after it shows when the late notice has been handled too.
			Push(s, PacketType.User_InfoChange, new { gold = 77 });
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.gold == 77));
			Assert.Equal(1, RollSubtitlesManager.Instance.QueueCount);

			TownLobbyUI.Instance.OnWebEventButtonClick();
			Assert.True(board.gameObject.activeSelf);
			Assert.True(board._gmAnnouncementObj.activeSelf);
			Assert.Equal("Maintenance at 03:00\nDouble gold today", board._gmAnnouncementLabel.text);
			Assert.False(board.btn_exit.activeSelf);
			Assert.True(s.RunUntil(() => board.btn_exit.activeSelf));
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// After a login that gave the day's reward the lobby opens the attendance board once by
	/// itself, with the login count and that day's reward of the month (DailyRewardTable); the
	/// lobby's attendance button opens it again whenever the player asks.
	/// </summary>
	[Fact]
	public void TheAttendanceBoardShowsTheDaysReward()
	{
		GameSession s = new GameSession(false);
		// The server's account logs in for the 28th time this month (the server sends the current
		// month), which gives that day's reward.
		s.Server.Reply = (name, body) =>
		{
			GameServer.Account account = name == "login" ? s.Server.FindAccount((string)body["uid"]) : null;
			if (account != null)
			{
				account.loginCount = 28;
				account.dailyReward = true;
			}
			return null;
		};
		using (s)
		{
			Assert.True(s.RunUntil(() => DailyRewardUI.Instance != null && DailyRewardUI.Instance.gameObject.activeSelf, 30));
			DailyRewardUI board = DailyRewardUI.Instance;
			Assert.Equal("28", board._loginCountLabel.text);
			Assert.True(board._rewardIcon.gameObject.activeSelf);
			Assert.Equal("28000", board._rewardCountLabel.text);
			board.Hide();
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading && !ClientSocket.Instance._loginResult.reward));

			TownLobbyUI.Instance.OnAttendanceClick();
			Assert.True(board.gameObject.activeSelf);
			Assert.Equal("28", board._loginCountLabel.text);
			Assert.Equal("28000", board._rewardCountLabel.text);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The lobby's first show asks for the town's event popups; for a player who has cleared
	/// the quest that opens the shop, the server's town popup comes up with its package button, and
	/// its exit closes it with no other popup after it.
	/// </summary>
	[Fact]
	public void TheLobbysEventPopupComesUpAndItsExitClosesIt()
	{
		GameSession s = new GameSession(false);
		s.Server.Reply = (name, body) =>
		{
			if (name == "login")
			{
				s.Server.FindAccount((string)body["uid"]).quests = new[] { new QuestInfo { questID = Table<GlobalTableData>.GetProperty("MallButton_Disable").Note } };
			}
			return null;
		};
		using (s)
		{
			Assert.True(s.RunUntil(() => BigSizeEventPopupUI.Instance != null && BigSizeEventPopupUI.Instance.gameObject.activeSelf, 30));
			Assert.Equal((int)BigSizeEventPopupUI.EventPopupCallPlace.kTownLobby, (int)s.Request("event_popup")["popup_open_type"]);
			BigSizeEventPopupUI popup = BigSizeEventPopupUI.Instance;
			Assert.True(popup._btn_Case[1].activeSelf);
			popup.OnClickExit();
			Assert.False(popup.gameObject.activeSelf);
			LobbyParts.NoJobExceptions(s);
		}
	}

	static Rank_Info Rank(int rank, string nickname, int point)
	{
		return new Rank_Info { rank = rank, nickname = nickname, user_id = "u" + rank, point = point, level = 1 };
	}

	/// <summary>
	/// The ranking screen as the UI scene holds it (the player's own row, from which the list's rows
	/// are cloned), with the managers it reads.
	/// </summary>
	static FightRankUI AddRankings()
	{
		GameObject ngui = GameObject.Find("UIRoot");
		Scenes.Add<PvpTeamManager>(ngui, "PvpTeamManager");
		Scenes.Add<WorldBossUI>(ngui, "WorldBossUI");
		return Scenes.Add<FightRankUI>(ngui, "FightRankUI", f =>
		{
			GameObject slot = Scenes.Inactive(f.gameObject, "_rankMySlotUI");
			Scenes.With<UIDragCamera>(slot);
			f._rankMySlotUI = Scenes.With<FightRankSlotUI>(slot);
			slot.SetActive(true);
		});
	}

	/// <summary>
	/// The ranking screen opens on the hero tab, which asks for the first page with the
	/// player's strongest hero and shows its rows; a tab the player picks then asks for the first
	/// page of its own list and shows its rows and the player's own place, and scrolling to the end
	/// asks for the next page.
	/// </summary>
	[Fact]
	public void TheRankingsShowThePageOfTheChosenTab()
	{
		using (GameSession s = new GameSession())
		{
			string me = UserInfo.Instance.UserInfoData.nickname;
			s.Server.Reply = (name, body) => name == "hero_rank_fight"
				? new S2C_FightHeroRankList { cur_rank = 1, fight = 5000, fight_hero_rank_list = new Rank_Info[] { Rank(1, me, 5000), Rank(2, "Second", 800) } }
				: name == "challenge_rank"
				? new S2C_ChallengeRankList { cur_rank = 2, challenge_rank_list = new Rank_Info[] { Rank(1, "Top", 900), Rank(2, me, 500) } }
				: name == "hero_rank_defense"
				? new S2C_FightDefenseRankList { fight_defense_rank_list = Enumerable.Range((int)body["start_rank"], 3).Select(r => Rank(r, "P" + r, 100)).ToArray() }
				: null;
			FightRankUI ranks = AddRankings();

			TownLobbyUI.Instance.OnRankButtonClick();
			Assert.True(ranks.gameObject.activeSelf);
			Assert.False(TownLobbyUI.Instance.gameObject.activeSelf);
			Assert.Equal(TopInfoUI.TopInfoUIState.kFightRankUI, TopInfoUI.Instance._state);
			JObject page = s.Request("hero_rank_fight");
			Assert.Equal(1, (int)page["start_rank"]);
			Assert.Equal(50, (int)page["end_rank"]);
			// The account's heroes are the knight (uid 901) and the archer (uid 902).
			Assert.Contains((int)page["hero_id"], new[] { 901, 902 });
			FightRankSlotUI[] rows = null;
			Assert.True(s.RunUntil(() => (rows = ranks._rankGrid.GetComponentsInChildren<FightRankSlotUI>(true)).Length > 1 && rows[1].gameObject.activeSelf));
			Assert.Equal(new[] { me, "Second" }, rows.Where(r => r.gameObject.activeSelf).Select(r => r._label_NickName.text));

			// The player picks the challenge tab.
			ranks.OnClickRank(new GameObject(((int)FightRankUI.FIGHTRANKSTATE.CHALLENGE).ToString()));
			page = s.Request("challenge_rank");
			Assert.Equal(1, (int)page["start_rank"]);
			Assert.Equal(50, (int)page["end_rank"]);
			Assert.True(s.RunUntil(() => rows[0]._label_NickName.text == "Top"));
			Assert.Equal(new[] { "Top", me }, rows.Where(r => r.gameObject.activeSelf).Select(r => r._label_NickName.text));
			Assert.Equal("900", rows[0]._FightRatio.text);
			// The player's own place; with no team leader its row shows the account level.
			Assert.True(ranks._rankMySlotUI._sprite_Rank2.gameObject.activeSelf);
			Assert.True(ranks._rankMySlotUI._image_accountLevel.gameObject.activeSelf);

			ranks.OnClickRank(new GameObject(((int)FightRankUI.FIGHTRANKSTATE.DEFENSE).ToString()));
			Assert.Equal(1, (int)s.Request("hero_rank_defense")["start_rank"]);
			Assert.True(s.RunUntil(() => rows.Count(r => r.gameObject.activeSelf) == 3));
			Assert.Equal("P3", rows[2]._label_NickName.text);
			ranks._fightRankDraggableCamera.transform.localPosition = new Vector3(0f, -6800f, 0f);
			page = s.Request("hero_rank_defense", 1);
			Assert.Equal(51, (int)page["start_rank"]);
			Assert.Equal(100, (int)page["end_rank"]);
			Assert.True(s.RunUntil(() => rows[0]._label_NickName.text == "P51"));
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// An account with no hero opens the rankings on the hero tab too: the first page is asked for
	/// with no hero's id and its rows show.
	/// </summary>
	[Fact]
	public void TheHeroRankingOpensForAnAccountWithNoHero()
	{
		using (GameSession s = Lobby((name, body) => name == "hero_inven"
			? new { hero_inven_count = 50, hero = new object[0], party = new int[][] { new int[5], new int[5], new int[5] }, hero_master_ids = new int[0] }
			: name == "hero_rank_fight" ? new S2C_FightHeroRankList { fight_hero_rank_list = new Rank_Info[] { Rank(1, "Top", 900) } } : null))
		{
			FightRankUI ranks = AddRankings();
			TownLobbyUI.Instance.OnRankButtonClick();
			Assert.Equal(0, (int)s.Request("hero_rank_fight")["hero_id"]);
			FightRankSlotUI[] rows = null;
			Assert.True(s.RunUntil(() => (rows = ranks._rankGrid.GetComponentsInChildren<FightRankSlotUI>(true)).Length > 0 && rows[0].gameObject.activeSelf));
			Assert.Equal("Top", rows[0]._label_NickName.text);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// Scrolling past the end of the last page gets an empty next page, which keeps the shown
	/// rows and is not asked for again.
	/// </summary>
	[Fact]
	public void AnEmptyNextRankingPageKeepsTheShownRows()
	{
		using (GameSession s = new GameSession())
		{
			s.Server.Reply = (name, body) => name == "hero_rank_fight"
				? new S2C_FightHeroRankList { fight_hero_rank_list = (int)body["start_rank"] == 1 ? new Rank_Info[] { Rank(1, "Top", 900) } : new Rank_Info[0] }
				: null;
			FightRankUI ranks = AddRankings();
			TownLobbyUI.Instance.OnRankButtonClick();
			FightRankSlotUI[] rows = null;
			Assert.True(s.RunUntil(() => (rows = ranks._rankGrid.GetComponentsInChildren<FightRankSlotUI>(true)).Length > 0 && rows[0].gameObject.activeSelf));
			ranks._fightRankDraggableCamera.transform.localPosition = new Vector3(0f, -6800f, 0f);
			Assert.Equal(51, (int)s.Request("hero_rank_fight", 1)["start_rank"]);
			Assert.True(s.RunUntil(() => ranks._fightRankDraggableCamera.transform.localPosition.y > -6700f, 2));
			Assert.False(s.RunUntil(() => s.Count("hero_rank_fight") > 2, 1));
			Assert.True(rows[0].gameObject.activeSelf);
			Assert.Equal("Top", rows[0]._label_NickName.text);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The "HeroBG" scene as far as a visit reaches: its town positions object.
	/// </summary>
	static void HeroBGScene(string level)
	{
		if (level == "HeroBG")
		{
			Scenes.Add<TownPositionInfo>(null, "TownPositionInfo");
		}
	}

	/// <summary>
	/// A ranking row's visit asks the server for that player's heroes (never for the player's
	/// own); an empty answer leaves the rankings as they are; heroes take the player to the hero
	/// background with their list, and back goes to the town again.
	/// </summary>
	[Fact]
	public void VisitingAPlayerShowsTheirHeroesAndComesBack()
	{
		using (GameSession s = new GameSession())
		{
			string me = UserInfo.Instance.UserInfoData.nickname;
			s.Server.Reply = (name, body) => name == "hero_rank_fight" ? new S2C_FightHeroRankList { fight_hero_rank_list = new Rank_Info[]
				{
					new Rank_Info { rank = 1, nickname = me, user_id = ClientSocket.Instance._loginResult.userID, level = 1 },
					new Rank_Info { rank = 2, nickname = "Nobody", user_id = "2000001", level = 1 },
					new Rank_Info { rank = 3, nickname = "Visited", user_id = "2000002", level = 1 }
				} }
				: name != "someone_hero" ? null
				: (string)body["user_id"] == "2000001" ? new S2C_Someone_Hero { result = 99, heros = new SomeoneInfo[0], party = new int[3][] }
				: (object)new S2C_Someone_Hero { heros = new SomeoneInfo[] { new SomeoneInfo { uid = 7, level = 3 } }, party = new int[][] { new int[3], new int[3], new int[3] }, friend_request_possible = 1 };
			FightRankUI ranks = AddRankings();
			SomeoneUI someone = Scenes.Add<SomeoneUI>(GameObject.Find("UIRoot"), "SomeoneUI", u =>
			{
				u._listUI = Scenes.Add<SomeoneHeroListUI>(u.gameObject, "_listUI", l =>
				{
					l._tabSorts = new UIToggle[] { Scenes.Add<UIToggle>(l.gameObject, "Rank"), Scenes.Add<UIToggle>(l.gameObject, "Level") };
					l._tabTeams = new UIToggle[] { Scenes.Add<UIToggle>(l.gameObject, "Team1"), Scenes.Add<UIToggle>(l.gameObject, "Team2"), Scenes.Add<UIToggle>(l.gameObject, "Team3") };
					l._teamArrows = new GameObject[] { Scenes.Add<UISprite>(l.gameObject, "Left").gameObject, Scenes.Add<UISprite>(l.gameObject, "Right").gameObject };
				});
			});
			TownLobbyUI.Instance.OnRankButtonClick();
			s.Request("hero_rank_fight");
			FightRankSlotUI[] rows = null;
			Assert.True(s.RunUntil(() => (rows = ranks._rankGrid.GetComponentsInChildren<FightRankSlotUI>(true)).Length > 2 && rows[2].gameObject.activeSelf));
			Engine.LevelLoaded += HeroBGScene;
			try
			{
				rows[0].OnVisitClick();
				Assert.False(someone.gameObject.activeSelf);
				rows[1].OnVisitClick();
				Assert.Equal("2000001", (string)s.Request("someone_hero")["user_id"]);
				Assert.True(s.RunUntil(() => someone.IsUpdate));
				Assert.True(ranks.gameObject.activeSelf);
				Assert.False(someone.IsEnable);

				rows[2].OnVisitClick();
				Assert.Equal("2000002", (string)s.Request("someone_hero", 1)["user_id"]);
				Assert.True(s.RunUntil(() => Application.loadedLevelName == "HeroBG" && !LoadingUI.Instance.IsLoading));
				Assert.True(someone._listUI.gameObject.activeSelf);
				Assert.False(someone._btnRequestFriend.gameObject.activeSelf);
				Assert.Equal(TopInfoUI.TopInfoUIState.kSomeoneUI, TopInfoUI.Instance._state);
				Assert.Equal(7, someone.GetProperty(7).uid);

				TopInfoUI.Instance.OnBackButtonClick();
				Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading));
				Assert.False(someone.gameObject.activeSelf);
				LobbyParts.NoJobExceptions(s);
			}
			finally
			{
				Engine.LevelLoaded -= HeroBGScene;
			}
		}
	}
}
