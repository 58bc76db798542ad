using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static GuildTests;

/// <summary>
/// The PvP jobs from the PvP mode screen and the lobby, against the server stand-in
/// with each test's own answers.
/// </summary>
public class PvpTests
{
	/// <summary>
	/// The PvP screens and managers as the UI scene would hold them: the mode screen, the team
	/// battle manager and screen, the resource war entry and mine screen, and the knight duel
	/// screen with its info and rank panels.
	/// </summary>
	static void AddPvpScreens(GameSession s)
	{
		GameObject root = GameObject.Find("UIRoot");
		Scenes.Add<PvpTeamManager>(root, "PvpTeamManager");
		Scenes.Add<BattleResEnter>(null, "BattleResEnter");
		Scenes.Add<PvpModeUI>(root, "PvpModeUI", Hub);
		Scenes.Add<AttributeBattleUI>(root, "AttributeBattleUI", a =>
		{
			a.Btns_Stage = Enumerable.Range(0, 4).Select(i => Scenes.Add<AttributeBattleSlotUI>(a.gameObject, "Stage" + i, b => b.Obj_Star = Screens.Objects(b.gameObject, "Star", 3)).gameObject).ToArray();
			a.Lbls_Stage = Screens.Children<UILabel>(a.gameObject, "StageName", 4).Select(l => l.gameObject).ToArray();
		});
		GameObject team = Scenes.Add<PvpTeamUI>(root, "PvpTeamUI").gameObject;
		Scenes.Add<BattleResourcesMannger>(team, "BattleResourcesMannger");
		Scenes.Add<KnightDuelUI>(root, "KnightDuelUI", k =>
		{
			k.gameObject.AddComponent<UIStretch>();
			Scenes.Add<KnightDuelsInfoUI>(k.gameObject, "KnightDuelsInfoUI");
			Scenes.Add<KnightDuelRankUI>(k.gameObject, "KnightDuelRankUI", r =>
			{
				// A tab and a "my grade" mark per knight grade (PvPGradeTable 1001-1008), indexed by grade - 1; OnClickTab reads the grade from the tab's name.
				r.Toggles = Enumerable.Range(1, 8).Select(i => Scenes.Add<UIToggle>(r.gameObject, i.ToString())).ToArray();
				r.LblsGrade = r.Toggles.Select(t => Scenes.Add<UILabel>(t.gameObject, "Label")).ToArray();
				r.Sprite_MyGrade = Screens.Children<UISprite>(r.gameObject, "MyGrade", 8);
				r.CameraRank = Scenes.Add<UIDraggableCamera>(r.gameObject, "CameraRank", c => c.gameObject.AddComponent<UIViewport>());
				r.ObjRankSlot = Engine.CreatePrefab("Prefabs/RankSlotUI");
				r.ObjRankSlot.AddComponent<UIDragCamera>();
				Scenes.With<RankSlotUI>(r.ObjRankSlot);
			});
		});
		// The reward list that the team battle and the knight duel share: its tabs, its two lists and
		// the grade labels (ten, the knight duel hiding the last two), rows made from the list item
		// prefab, whose icons the scene's item atlas holds.
		Scenes.Add<PvpTeamRewardList>(root, "PvpTeamRewardList", l =>
		{
			l._tab_GroupRank = Scenes.Add<UIToggle>(l.gameObject, "Tab_GroupRank").gameObject;
			l._tab_AllRank = Scenes.Add<UIToggle>(l.gameObject, "Tab_AllRank").gameObject;
			l._groupRankList = Scenes.Add<UITable>(l.gameObject, "_groupRankList").gameObject;
			l._allRankList = Scenes.Add<UITable>(l.gameObject, "_allRankList").gameObject;
			l._itemPrefab = Screens.Prefab<PvpTeamRewardListItem>("PvpTeamRewardListItem");
			l._label_grade_name = Screens.Children<UILabel>(l.gameObject, "GradeName", 10);
			l._label_grade_score = Screens.Children<UILabel>(l.gameObject, "GradeScore", 10);
			l.Sprite_Grade = Screens.Children<UISprite>(l.gameObject, "Grade", 10);
		});
		LinkObjects.Instance.ItemAtlas = Scenes.Add<UIAtlas>(root, "ItemAtlas");
		s.Frames(2);
	}

	/// <summary>
	/// Opens the knight duel from the PvP mode screen with this duel info.
	/// </summary>
	static void OpenKnightDuel(GameSession s, S2C_KnightDuel_Info info)
	{
		Answer(s, "knight_info", info);
		Level(s, 20);
		TownLobbyUI.Instance.Hide();
		PvpModeUI.Instance.OnClickKnightDuel();
		Until(s, () => KnightDuelUI.Instance.gameObject.activeSelf);
	}

	/// <summary>
	/// The mode screen's nine mode buttons, their lock labels, slots and reward icon rows, in the
	/// order of its icon managers (attribute, arena, world boss, knight, challenge, resource,
	/// magic, hero duel, ghost train).
	/// </summary>
	static void Hub(PvpModeUI hub)
	{
		GameObject go = hub.gameObject;
		hub.modeTable = Scenes.Add<CustomTable>(go, "modeTable");
		hub._effLockOpen = Scenes.Add<Animation>(go, "_effLockOpen").gameObject;
		hub.lbl_Locks = Screens.Children<UILabel>(go, "Lock", 9);
		hub.slots = Screens.Children<PvpModeSlotUI>(go, "Slot", 9);
		hub.icon_Managers = Enumerable.Range(0, 9).Select(i => Scenes.Add<Icon_Manage>(go, "Icons" + i, m => m._icons = Screens.Children<UISprite>(m.gameObject, "Icon", 3))).ToArray();
		hub.Obj_Knight = Button(go, "Obj_Knight").gameObject;
		hub.Obj_Arena = Button(go, "Obj_Arena").gameObject;
		hub.Obj_Resource = Button(go, "Obj_Resource").gameObject;
		hub.Obj_Challange = Button(go, "Obj_Challange").gameObject;
		hub.Obj_Boss = Button(go, "Obj_Boss").gameObject;
		hub.Obj_Magic = Button(go, "Obj_Magic").gameObject;
		hub.Obj_HeroDuel = Button(go, "Obj_HeroDuel").gameObject;
		hub.Obj_GhostTrain = Button(go, "Obj_GhostTrain").gameObject;
	}

	/// <summary>
	/// No script threw, with the exceptions shown when one did.
	/// </summary>
	static void NoExceptions(GameSession s)
	{
		Assert.True(s.Exceptions.Count == 0, string.Join("\n----\n", s.Exceptions));
	}

	static KnighDuel_RankInfo Knight(string uid, int rank)
	{
		return new KnighDuel_RankInfo { user_id = uid, nickname = "Knight " + uid, rank = rank, power = 1000, heroid = 1 };
	}

	/// <summary>
	/// From the PvP mode screen the player opens the knight duel: the duel info (grade, the
	/// heroes' remaining hit points) and the rank list of the player's grade (the top one, 8) show,
	/// its tab chosen and marked as the player's; restoring the
	/// heroes' hit points costs the gems the prompt names and brings fresh info.
	/// </summary>
	[Fact]
	public void PlayerOpensTheKnightDuelAndRestoresHitPoints()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			Answer(s, "knight_info", new S2C_KnightDuel_Info { cur_rank = 8, stay_seconds = 600, hps = new[] { 20, 40 }, ticket_count = 2 });
			Answer(s, "knight_list", new S2C_KnightDuel_RankList { mines_list = new[] { Knight("k1", 3), Knight("k2", 3) } });
			Level(s, 20);
			Wallet(s, 1000, 100);
			TownLobbyUI.Instance.Hide();
			PvpModeUI.Instance.OnClickKnightDuel();
			Sent(s, "knight_info");
			Until(s, () => KnightDuelUI.Instance.gameObject.activeSelf);
			Assert.Contains("70", KnightDuelsInfoUI.Instance.LblHpRate.text);
			Assert.Equal("Knight 8", KnightDuelsInfoUI.Instance.LblGrade.text);
			Assert.True(KnightDuelRankUI.Instance.Toggles[7].value);
			JObject list = Sent(s, "knight_list");
			Assert.Equal(8, (int)list["rank"]);
			Assert.Equal(1, (int)list["start_rank"]);
			Until(s, () => KnightDuelRankUI.Instance.Sprite_MyGrade[7].gameObject.activeSelf);
			s.Frames(1);
			Assert.Equal("Knight 8", KnightDuelRankUI.Instance.LblsGrade[7].text);

			KnightDuelsInfoUI.Instance.OnClickSupplyHp();
			Assert.Equal("Send_C2S_KnightDuel_HpUp", MessageBoxUI.Instance._okButtonMessage.functionName);
			Ok();
			Sent(s, "knight_add");
			Sent(s, "knight_info", 1);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The knight duel opens from the account level Knight_Level on; restoring hit points needs
	/// damage to restore and costs Knight_HPJewel gems per 100 points of damage, rounded up to a
	/// whole gem, checked before asking; a refused restore (result 1) is told.
	/// </summary>
	[Fact]
	public void KnightDuelKeepsItsLevelAndHitPointCost()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			S2C_KnightDuel_Info info = new S2C_KnightDuel_Info { cur_rank = 0, hps = new[] { 0, 0 } };
			Answer(s, "knight_info", body => info);
			Answer(s, "knight_add", new S2C_KnightDuel_HpUp { result = 1 });
			Level(s, 14);
			TownLobbyUI.Instance.Hide();
			PvpModeUI.Instance.OnClickKnightDuel();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("knight_info"));

			Level(s, 15);
			PvpModeUI.Instance.OnClickKnightDuel();
			Until(s, () => KnightDuelUI.Instance.gameObject.activeSelf);
			KnightDuelsInfoUI.Instance.OnClickSupplyHp();
			Assert.Equal("OnCloseButtonClick", MessageBoxUI.Instance._okButtonMessage.functionName);
			MessageBoxUI.Instance.OnCloseButtonClick();

			PvpTeamManager.Instance.KnightDuel_Info.hps = new[] { 50, 100 };
			Wallet(s, 0, 4);
			KnightDuelsInfoUI.Instance.OnClickSupplyHp();
			Assert.Equal("BuyGem", MessageBoxUI.Instance._okButtonMessage.functionName);
			MessageBoxUI.Instance.OnCloseButtonClick();
			Wallet(s, 0, 5);
			KnightDuelsInfoUI.Instance.OnClickSupplyHp();
			Assert.Contains("for 5 gems", MessageBoxUI.Instance._message.text);
			Ok();
			Sent(s, "knight_add");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(1, s.Count("knight_info"));
			NoExceptions(s);
		}
	}

	/// <summary>
	/// Opens the knight duel at this grade, held for two hours, and taps its reward button: the
	/// claim box's item rows, each as its name and count.
	/// </summary>
	static string[] TapKnightReward(GameSession s, int grade)
	{
		AddPvpScreens(s);
		GhostTrainTests.ItemIcon();
		OpenKnightDuel(s, new S2C_KnightDuel_Info { cur_rank = grade, stay_seconds = 7200, hps = new[] { 0, 0 } });
		KnightDuelsInfoUI.Instance.OnClickGetReward();
		return MessageBoxUI.Instance.itemRestList.Select(i =>
			i.transform.FindChild("IconName").GetComponent<UILabel>().text + " " + i.transform.FindChild("count").GetComponent<UILabel>().text).ToArray();
	}

	/// <summary>
	/// The knight duel's reward button shows what the player's grade has earned in the time held
	/// (its reward row, each item counted per whole period held), and the box's OK claims it.
	/// </summary>
	[Fact]
	public void KnightDuelRewardButtonShowsTheEarnedRewards()
	{
		using (GameSession s = Session())
		{
			Assert.Equal(new[] { "Gold x200", "Knight Fragment x1" }, TapKnightReward(s, 3));
			Ok();
			Sent(s, "knight_reward");
			Sent(s, "knight_info", 2);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// A first-grade knight earns gold alone: the reward button shows that single reward, and the
	/// box's OK claims it.
	/// </summary>
	[Fact]
	public void KnightDuelRewardButtonShowsASingleEarnedReward()
	{
		using (GameSession s = Session())
		{
			Assert.Equal(new[] { "Gold x100" }, TapKnightReward(s, 1));
			Ok();
			Sent(s, "knight_reward");
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The knight duel's reward list button shows the player's grade and a row for each of the
	/// eight grades: its name, the gold it gives each hour and, from the third, its fragments.
	/// </summary>
	[Fact]
	public void KnightDuelRewardListShowsEachGradesRewards()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			OpenKnightDuel(s, new S2C_KnightDuel_Info { cur_rank = 3, hps = new[] { 0, 0 } });

			KnightDuelUI.Instance.OnClickRewardList();
			s.Frames(2);
			PvpTeamRewardList list = PvpTeamRewardList.Instance;
			Assert.True(list._allRankList.activeSelf);
			Assert.Equal("Knight 3", list._myGradeText.text);
			PvpTeamRewardListItem[] rows = list._allRankList.GetComponentsInChildren<PvpTeamRewardListItem>();
			Assert.Equal(new[] { 50, 80, 100, 150, 200, 250, 300, 400 }.Select((gold, i) => "Knight " + (i + 1) + ": Gold x" + gold + " every 1 h"),
				rows.Select(r => r.LblKnightGrade.text + ": " + r.LblKnightRewardCount1.text));
			Assert.Equal("Fragments x6", rows[7]._textCardGradeMax.text);
			Assert.False(rows[0]._textCardGradeMax.gameObject.activeSelf);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The knight duel and the team battle share the reward list: after the knight duel's eight
	/// grade rows, the team lobby's reward button shows one row for each of the server's ten team
	/// rewards, no more.
	/// </summary>
	[Fact]
	public void TeamRewardListAfterTheKnightDuelsShowsOneRowPerReward()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddTeamScreens(s);
			Answer(s, "account_check_teambattle", new S2C_CheckTeamBattleJoin { result = 1 });
			Answer(s, "pvp_team_info", new S2C_PvpTeamInfo { cur_season_rank = 4, cur_season_total_user_count = 40, pvp_play_point = 3 });
			Answer(s, "pvp_team_rank_all", new S2C_PvpTeamRankList { pvp_team_rank_list = new Rank_Info[0] });
			Answer(s, "pvp_team_reward_list", new S2C_PvpTeamRewardList
			{
				reward_item = Enumerable.Range(1, 10).Select(r => new RewardListItem { min_ranking = r, max_ranking = r, reward_item_id_1 = 3001, reward_item_count_1 = 100 }).ToArray()
			});
			OpenKnightDuel(s, new S2C_KnightDuel_Info { cur_rank = 3, hps = new[] { 0, 0 } });
			KnightDuelUI.Instance.OnClickRewardList();
			s.Frames(2);
			PvpTeamRewardList list = PvpTeamRewardList.Instance;
			Assert.Equal(8, list._allRankList.GetComponentsInChildren<PvpTeamRewardListItem>().Length);
			list.OnClickKnightDuelBack();
			Until(s, () => KnightDuelUI.Instance.gameObject.activeSelf);
			TopInfoUI.Instance.OnBackButtonClick();
			Until(s, () => PvpModeUI.Instance.gameObject.activeSelf);

			PvpModeUI.Instance.OnPvpTeamClick();
			Until(s, () => TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpTeam);
			PvpTeamUI.Instance.OnPvpTeamRewardClick();
			Sent(s, "pvp_team_reward_list");
			Until(s, () => list._allRankList.GetComponentInChildren<PvpTeamRewardListItem>()._textRankLbl.text == "  1");
			Assert.Equal(Enumerable.Range(1, 10).Select(r => "  " + r),
				list._allRankList.GetComponentsInChildren<PvpTeamRewardListItem>().Select(r => r._textRankLbl.text));
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The lobby's mine button asks which mines the player holds and opens the resource war's mine
	/// screen; a mine that has gathered for more than an hour lights the resource mark, one at
	/// exactly an hour does not, and a refused query opens nothing.
	/// </summary>
	[Fact]
	public void PlayerOpensTheResourceWarAndSeesMinesWorthCollecting()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			BattleResEnter.S2C_BattleUserQuery query = new BattleResEnter.S2C_BattleUserQuery
			{
				myMines = new[] { new BattleResEnter.MineInfo { GainTime = 100 }, new BattleResEnter.MineInfo { GainTime = 3601 } }
			};
			Answer(s, "mines_query", body => query);
			TownLobbyUI.Instance.OnClickMineButton();
			Sent(s, "mines_query");
			Until(s, () => BattleResourcesMannger.Instance != null && BattleResourcesMannger.Instance.gameObject.activeInHierarchy);
			Assert.Equal(PvpTeamUI.PvpTeamUIState.kPvpTeamResourcesReady, PvpTeamUI.Instance.State);
			Assert.True(TownLobbyUI.Instance.isResourceNewSign);
			Assert.True(PvpModeUI.Instance.PvpResources_NewSign.activeSelf);

			query.myMines[1].GainTime = 3600;
			PvpTeamUI.Instance.Hide();
			PvpTeamManager.Instance.Send_C2S_PvpTeamResourcesQuery();
			Sent(s, "mines_query", 1);
			Until(s, () => PvpTeamUI.Instance.gameObject.activeSelf);
			Assert.False(TownLobbyUI.Instance.isResourceNewSign);
			Assert.False(PvpModeUI.Instance.PvpResources_NewSign.activeSelf);

			query.result = 1;
			PvpTeamUI.Instance.Hide();
			PvpTeamManager.Instance.Send_C2S_PvpTeamResourcesQuery();
			Sent(s, "mines_query", 2);
			s.Frames(5);
			Assert.False(PvpTeamUI.Instance.gameObject.activeSelf);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The lobby panel's ready button (Buttons/name/Background), which the panel finds by path.
	/// </summary>
	static void ReadyButton(GameObject panel, string name)
	{
		GameObject ready = Scenes.Inactive(Scenes.Inactive(panel, "Buttons"), name);
		ready.AddComponent<BoxCollider>();
		Scenes.Add<UISprite>(ready, "Background");
		ready.SetActive(true);
		ready.transform.parent.gameObject.SetActive(true);
	}

	/// <summary>
	/// The arena's screens as the UI scene would hold them (lobby, info, ranks, battle, rewards,
	/// result), the arena hero-select state as the hero screen keeps it (woken, hidden), and the
	/// second socket that real-time battles use; the battle screen holds enemySlots enemy slots.
	/// </summary>
	static void AddArenaScreens(GameSession s, int enemySlots = 2)
	{
		GameObject root = GameObject.Find("UIRoot");
		Scenes.Add<AccountLevelUpEffect>(root, "AccountLevelUpEffect");
		Scenes.Add<ArenaSocket>(null, "ArenaSocket");
		Scenes.Add<GuildAtlarUIManager>(root, "GuildAtlarUIManager", g => g.StaticLabels = Screens.Children<UILabel>(g.gameObject, "Label", 3));
		Screens.AddOptions(root);
		// The arena's info panel sits in the arena screen, which hides itself as it wakes: the panel
		// wakes, and asks for the arena info, as the screen first shows.
		GameObject arenaScreen = Scenes.Add<PvpArenaUI>(root, "PvpArenaUI").gameObject;
		Scenes.Add<PvpArenaInfoUI>(arenaScreen, "PvpArenaInfoUI", i => ReadyButton(i.gameObject, "Button_PvpArenaReady"));
		Scenes.Add<PvpArenaRankUI>(root, "PvpArenaRankUI", r => r._rankMySlotUI = Scenes.Add<RankSlotUI>(r.gameObject, "MyRank"));
		Scenes.Add<PvpArenaBattleUI>(root, "PvpArenaBattleUI", b =>
		{
			b._partyHeroSlot = Screens.Children<PartyHeroSlot>(b.gameObject, "PartyHeroSlot", 3);
			b._skillButton = Enumerable.Range(0, 4).Select(i => Scenes.Add<SkillButton>(b.gameObject, "Skill" + i, k => k.gameObject.AddComponent<BoxCollider>())).ToArray();
			b._accessorySkillButton = Scenes.Add<SkillButton>(b.gameObject, "AccessorySkill", k => k.gameObject.AddComponent<BoxCollider>());
			b._arenaBattleRankList = Screens.Children<PvpArenaPlayerSlot>(b.gameObject, "RankList", PvpArenaBattleUI.kPvpArenaMaxUser);
			b._arenaBattleRankListPlayer = Scenes.Add<PvpArenaPlayerSlot>(b.gameObject, "RankListPlayer");
			b.root = Scenes.Add<CustomTable>(b.gameObject, "root");
			b.EnemySlots = Enumerable.Range(0, enemySlots).Select(i => Scenes.Add<PvpArenaBattleSlotUI>(b.root.gameObject, "Slot" + i, u => u.gameObject.AddComponent<UIButton>())).ToArray();
		});
		Scenes.Add<PvpArenaMyReward>(root, "PvpArenaMyReward");
		Scenes.Add<PvpArenaResponUI>(root, "PvpArenaResponUI");
		Scenes.Add<PvpArenaRewardList>(root, "PvpArenaRewardList", l =>
		{
			l._tab_GroupRank = Scenes.Add<UIToggle>(l.gameObject, "_tab_GroupRank").gameObject;
			l._tab_AllRank = Scenes.Add<UIToggle>(l.gameObject, "_tab_AllRank").gameObject;
			l._allRankList = Scenes.Add<UITable>(l.gameObject, "_allRankList").gameObject;
			l._groupRankList = Scenes.Add<UITable>(l.gameObject, "_groupRankList").gameObject;
		});
		Scenes.Add<PvpArenaResultUI>(root, "PvpArenaResultUI", r => r._resultRankSlots = Screens.Children<PvpArenaResultRankSlot>(r.gameObject, "Rank", PvpArenaResultUI.kRankMax));
		Scenes.Add<FightRatioUI>(root, "FightRatioUI", f => f.gameObject.AddComponent<Animation>());
		// The hero screens' folder holds the team state and the arena's hero-select state, with its
		// four potion cards.
		GameObject folder = Scenes.Inactive(root, "InitFolder");
		GameObject potion = Engine.CreatePrefab("Prefabs/PotionCard");
		Scenes.Add<HeroPortionCard>(potion, "Card");
		HeroUIStateTeam team = Scenes.With<HeroUIStateTeam>(folder);
		HeroUIStatePvpArena arena = Scenes.With<HeroUIStatePvpArena>(folder, h =>
		{
			h._staticLabels = Enumerable.Range(0, 7).Select(i => Scenes.Add<UILabel>(Button(folder, "Button" + i).gameObject, "Label")).ToArray();
			h._uiStateTeam = team;
			h._portionPrefab = potion;
			h._portionPositions = Screens.Objects(folder, "Potion", 4);
			h._selectArrows = Screens.Children<UISprite>(folder, "Arrow", 4);
		});
		// The potions' struct is not serialized: the scene leaves the array unset, for Setup to make.
		arena._portions = null;
		Scenes.Add<HeroUIManager>(root, "HeroUIManager", m => m._initFolders = new[] { folder });
		folder.SetActive(true);
		Scenes.Add<HeroTeamUI>(root, "HeroTeamUI");
		Scenes.Add<HeroUIValidation>(root, "HeroUIValidation");
		// The lobby's chat, which a match closes; woken and hidden, as it is until opened.
		Scenes.Add<UIButton>(root, "guildchannel");
		Scenes.Add<ChattingUI>(root, "ChattingUI").gameObject.SetActive(false);
		s.Frames(2);
	}

	/// <summary>
	/// The player's knights, three unless told (uids 1 up, their first skill at level 1), which
	/// make the first party, asked for again as the hero screens do; their model is art, a blank
	/// placeholder that plays its clips.
	/// </summary>
	static void GiveTeam(GameSession s, int heroes = 3)
	{
		Screens.Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = Enumerable.Range(1, heroes).Select(i => new { uid = i, hero_table_id = 1001, level = 1, skill_list = new Dictionary<string, int> { { "1101", 1 } } }).ToArray(),
			party = new[] { Enumerable.Range(1, 5).Select(i => i <= heroes ? i : 0).ToArray(), new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		GameObject model = Engine.CreatePrefab("Arts/Character/Prefab/Knight");
		model.AddComponent<Animation>();
		model.AddComponent<NavMeshAgent>();
		model.AddComponent<CharacterAnimationEvent>();
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Until(s, () => HeroInven.Instance.GetHeroInfo(heroes) != null);
	}

	/// <summary>
	/// From the PvP mode screen the player enters the arena (the server admits the account);
	/// its lobby shows the season. The start button opens the hero select, whose start joins the
	/// arena: the join names the battle server, where the client connects its second socket,
	/// applies for a match and, the room being ready, says it is ready and asks who is in the
	/// room; the roster loads "Scuffle", where the party stands at its start zone and the match is
	/// started on the battle socket. The battle server's end, pushed on that socket, shows the
	/// result with the ranks it holds. A battle screen with more enemy slots than the room has users
	/// leaves the spare slots empty.
	/// </summary>
	[Theory]
	[InlineData(2)]
	[InlineData(3)]
	public void PlayerFightsAnArenaMatchOnTheBattleServer(int enemySlots)
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddArenaScreens(s, enemySlots);
			GiveTeam(s);
			// The arena's battle camera prefab and its move marker (art: a blank placeholder).
			Engine.CreatePrefab("camera/BattleMainCamera").AddComponent<Camera>().gameObject.tag = "MainCamera";
			Engine.CreatePrefab("Arts/Effect/UI_Targeting/fx_move_point");
			// The battle server's own number for the player in this match.
			int me = 5;
			PAUserHeroInfo rival = new PAUserHeroInfo { user_uid = 77, nick_name = "Rival", start_zone_index = 1, play_hero_index = 9, hero = new[] { new SomeoneInfo { uid = 9, hero_table_id = 1001, level = 1 } }, SummonHero = new SomeoneInfo[0], heroposinfo = new[] { new HeroPosInfo { herouid = 9, hp = 100 } } };
			Answer(s, "account_check_arena", new S2C_CheckArenaJoin { result = 1 });
			Answer(s, "pvp_arena_info", new S2C_PAInfo { cur_season_point = 120, pvp_arena_play_point = 5, cur_season_rank = 9, cur_season_total_user_count = 90 });
			Answer(s, "pvp_arena_rank_all", new S2C_PARankList { pvp_arena_rank_list = new Rank_Info[0] });
			Answer(s, "pvp_arena_battle_join", new S2C_PAJoin { pvp_server = "127.0.0.1", pvp_port = s.Server.Port });
			Answer(s, "pvp_arena_battle_applystart", new S2C_Pvp_Arena_Battle_ApplyStart { is_ready = true });
			Answer(s, "pvp_arena_battle_ready", new S2C_Pvp_Arena_Battle_Ready { user_uid = me, start_zone_index = 0, end_time_seconds = 180 });
			Answer(s, "pvp_arena_battle_user_info", new S2C_PAAllUserHeroInfo { user_info_list = new[] { new PAUserHeroInfo { user_uid = me, nick_name = "Me", hero = new SomeoneInfo[0], SummonHero = new SomeoneInfo[0] }, rival } });
			Answer(s, "pvp_arena_battle_start", new S2C_PAStart { end_time_seconds = 180 });
			// The battle server relays what a user does in the match to the room, the sender too.
			string[] relayed = { "pvp_arena_battle_move", "pvp_arena_battle_changeidle", "pvp_arena_battle_changehero", "pvp_arena_battle_changetarget" };
			Screens.Answer(s, (name, body) => relayed.Contains(name) ? body : null);
			PvpModeUI.Instance.OnPvpArenaClick();
			Sent(s, "account_check_arena");
			Sent(s, "pvp_arena_info");
			Until(s, () => PvpArenaUI.Instance.gameObject.activeSelf);

			PvpArenaUI.Instance.OnPvpArenaStartClick();
			Assert.Equal(TopInfoUI.TopInfoUIState.kHeroUIPvpArena, TopInfoUI.Instance._state);
			HeroUIStatePvpArena.Instance.OnClickStart();
			Sent(s, "pvp_arena_battle_join");
			JObject apply = Sent(s, "pvp_arena_battle_applystart");
			Assert.Equal(ClientSocket.Instance._loginResult.userID, (string)apply["uid"]);
			Assert.True((bool)apply["isAuto"]);
			Assert.True(ArenaSocket.Instance.IsConnect());
			Sent(s, "pvp_arena_battle_ready");
			Sent(s, "pvp_arena_battle_user_info");
			Until(s, () => Application.loadedLevelName == "Scuffle" && !LoadingUI.Instance.IsLoading);
			JObject start = Sent(s, "pvp_arena_battle_start");
			Assert.Equal(me, (int)start["user_uid"]);
			Assert.Equal(1, (int)start["play_hero_index"]);
			Assert.Equal(3, PlayerManager.Instance.Hero.Count);
			Until(s, () => PvpArenaUI.Instance.GetArenaState() == PvpArenaUI.PvpArenaUIState.kPvpArenaPlay);

			// The battle server ends the match (the client's end-time request sends nothing).
			s.Server.Push("pvp_arena_battle_end", new S2C_PAEnd
			{
				total_rank_score = 135,
				end_userinfo_list = new[]
				{
					new PAEndUserInfo { user_uid = 77, nick_name = "Rival", rank = 1, kill_count = 3, get_score = 20, before_score = 200 },
					new PAEndUserInfo { user_uid = me, nick_name = "Me", rank = 2, kill_count = 1, death_count = 3, get_score = 15, before_score = 120 },
				}
			});
			Until(s, () => PvpArenaResultUI.Instance.gameObject.activeSelf);
			Assert.Equal("Rival", PvpArenaResultUI.Instance._resultRankSlots[0]._label_Nickname.text);
			Assert.Equal("Me", PvpArenaResultUI.Instance._resultRankSlots[1]._label_Nickname.text);
			Assert.False(PvpArenaResultUI.Instance._resultRankSlots[2].gameObject.activeSelf);
			Assert.Contains("2", PvpArenaResultUI.Instance._label_variable_myRank.text);
			Assert.False(ArenaSocket.Instance.IsConnect());
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The asynchronous battles start with the opponent the player chose (a friend match names the
	/// friend as the user, a ranked one as the enemy; the knight duel the ranked knight), and a
	/// refused start is told, keeps no start and loads no battle (a refused friend match also ends
	/// the friend match).
	/// </summary>
	[Fact]
	public void BattleStartsNameTheOpponentAndRefusalsLoadNoBattle()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			Answer(s, "pvp_team_battle_start", new S2C_PvpTeamStart { result = (int)PvpTeamStartResult.kEnemyLocked });
			Answer(s, "knight_battle_start", new S2C_KnightDuel_Start { result = 2 });
			PvpTeamManager manager = PvpTeamManager.Instance;

			manager.IsFriendPK = true;
			manager.Send_C2S_PvpTeamStart("f1", 5);
			JObject friend = Sent(s, "pvp_team_battle_start");
			Assert.Equal("f1", (string)friend["user_uid"]);
			Assert.Null((string)friend["enemy_uid"]);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.False(manager.IsFriendPK);
			Assert.Null(manager._pvpTeamStart);
			MessageBoxUI.Instance.OnCloseButtonClick();
			manager.Send_C2S_PvpTeamStart("e1", 5);
			Assert.Equal("e1", (string)Sent(s, "pvp_team_battle_start", 1)["enemy_uid"]);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			manager.Send_C2S_KnightDuel_Start("k2", 4);
			Assert.Equal("k2", (string)Sent(s, "knight_battle_start")["enemy_uid"]);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal("ErrCode : 2", MessageBoxUI.Instance._message.text);
			Assert.Null(manager.KnightDuel_Start);
			Assert.Equal("town_main", Application.loadedLevelName);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The hero duel screens as the UI scene would hold them, under their manager whose stretch
	/// camera they share.
	/// </summary>
	static void AddHeroDuelScreens(GameSession s)
	{
		Scenes.Add<HeroDuelUIManager>(GameObject.Find("UIRoot"), "HeroDuelUIManager", m =>
		{
			m.gameObject.AddComponent<UIStretch>();
			m.heroDuelReady = Scenes.Add<HeroDuelReadyUI>(m.gameObject, "HeroDuelReadyUI", r =>
			{
				r.gameObject.AddComponent<UIStretch>();
				r.rankListUI = Scenes.Add<HeroDuelRankList>(r.gameObject, "RankList", l => l.viewport = Scenes.Add<UIViewport>(l.gameObject, "Viewport"));
			});
			m.heroDuelRewardList = Scenes.Add<HeroDuelRewardList>(m.gameObject, "HeroDuelRewardList", r =>
			{
				r.gameObject.AddComponent<UIStretch>();
				r.viewport = Scenes.Add<UIViewport>(r.gameObject, "Viewport");
				r.slotPrefeb = Screens.Prefab<PvpTeamRewardListItem>("PvpTeamRewardListItem");
			});
			m.heroDuelBattle = Scenes.Add<HeroDuelBattleUI>(m.gameObject, "HeroDuelBattleUI", b =>
			{
				b.gameObject.AddComponent<UIStretch>();
				b.playerTopinfo = Scenes.Add<HeroDuelTopInfo>(b.gameObject, "PlayerTop", DuelTopInfo);
				b.enemyTopinfo = Scenes.Add<HeroDuelTopInfo>(b.gameObject, "EnemyTop", DuelTopInfo);
			});
			m.heroDuelResult = Scenes.Add<HeroDuelResultUI>(m.gameObject, "HeroDuelResultUI");
		});
		s.Frames(2);
	}

	/// <summary>
	/// A side's top bar in the duel: its fighting hero's slot and the row of the others, built from
	/// the slot prefab.
	/// </summary>
	static void DuelTopInfo(HeroDuelTopInfo top)
	{
		top.mainHeroSlot = TeamHeroSlot(top.gameObject, "MainHeroSlot");
		top._rootPrefeb = Screens.Prefab<PvpTeamHeroSlot>("PvpTeamHeroSlot");
	}

	/// <summary>
	/// A hero slot of a battle's top bar, with its accessory skill and gear slots.
	/// </summary>
	internal static PvpTeamHeroSlot TeamHeroSlot(GameObject parent, string name)
	{
		return Scenes.Add<PvpTeamHeroSlot>(parent, name, h =>
		{
			h._heroAccSkillSlot = Scenes.Add<PvpTeamHeroSkillSlot>(h.gameObject, "AccSkill");
			h._heroEquipWeaponSlot = Scenes.Add<PvpTeamHeroEquipSlot>(h.gameObject, "Weapon");
			h._heroEquipArmorSlot = Scenes.Add<PvpTeamHeroEquipSlot>(h.gameObject, "Armor");
			h._heroEquipAccessorySlot = Scenes.Add<PvpTeamHeroEquipSlot>(h.gameObject, "Accessory");
		});
	}

	/// <summary>
	/// From the PvP mode screen the player opens the hero duel: the server's division and ranking
	/// open the ready screen; entering needs three heroes in the first team (asked of no server
	/// without them); the server's refusals are told, outside the open hours with the three
	/// opening times.
	/// </summary>
	[Fact]
	public void PlayerOpensTheHeroDuelAndEntersWithAFullTeam()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddHeroDuelScreens(s);
			Answer(s, "heroduel_info", new S2C_HeroDuelInfo { divisionType = 0, rankList = new heroDuelInfo[0] });
			int starts = 0;
			Answer(s, "heroduel_start", body => new S2C_HeroDuelStart { result = ++starts });
			PvpModeUI.Instance.OnClickHeroDuel();
			Sent(s, "heroduel_info");
			HeroDuelReadyUI ready = HeroDuelUIManager.Instance.heroDuelReady;
			Until(s, () => HeroDuelUIManager.Instance.cur_Division == DivisionType.kThree);
			Assert.True(ready.gameObject.activeSelf);
			Assert.Equal(TopInfoUI.TopInfoUIState.kHeroDuel, TopInfoUI.Instance._state);

			GiveTeam(s, 2);
			ready.OnClickEnterGame();
			Assert.Equal(Screens.Say("HeroDuel_Insufficiency"), MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("heroduel_start"));

			GiveTeam(s);
			ready.OnClickEnterGame();
			Sent(s, "heroduel_start");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal("Hero duels are open 12:00-13:00, 18:00-19:00 and 21:00-22:00.", MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();
			ready.OnClickEnterGame();
			Sent(s, "heroduel_start", 1);
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(Screens.Say("HeroDuel_Insufficiency"), MessageBoxUI.Instance._message.text);
			Assert.True(ready.gameObject.activeSelf);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The hero duel's ready screen's reward button lists the division's rank rewards: each row's
	/// ranks and the gems it gives.
	/// </summary>
	[Fact]
	public void HeroDuelRewardButtonListsTheDivisionsRewards()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddHeroDuelScreens(s);
			Answer(s, "heroduel_info", new S2C_HeroDuelInfo { divisionType = 0, rankList = new heroDuelInfo[0] });
			PvpModeUI.Instance.OnClickHeroDuel();
			HeroDuelReadyUI ready = HeroDuelUIManager.Instance.heroDuelReady;
			Until(s, () => ready.gameObject.activeSelf && HeroDuelUIManager.Instance.cur_Division == DivisionType.kThree);

			ready.OnClickReward();
			HeroDuelRewardList list = HeroDuelUIManager.Instance.heroDuelRewardList;
			Assert.True(list.gameObject.activeSelf);
			Assert.Equal(new[] { "  1 x300", "2 ~ 3 x200", "4 ~ 10 x100" }, list.rewardObjList.Select(r => r._textRankLbl.text + " " + r._label_rank_num.text));
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The hero duel's ready screen enters the duel with the first team of three; the
	/// server's start names the rival's three heroes and loads the duel ground, where both parties
	/// stand and the clock runs. The exit button's box tells what leaving costs. The rival's heroes
	/// fall one after another; the last one's fall sends the end with the kills and deaths of the
	/// fight, and the reply's score shows on the result screen.
	/// </summary>
	[Fact]
	public void PlayerFightsAHeroDuelToItsEnd()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddArenaScreens(s);
			AddHeroDuelScreens(s);
			GiveTeam(s);
			Answer(s, "heroduel_info", new S2C_HeroDuelInfo { divisionType = 0, rankList = new heroDuelInfo[0] });
			Answer(s, "heroduel_start", new S2C_HeroDuelStart
			{
				userInfo = new HeroDuelUserInfo
				{
					nick_name = "Rival",
					user_uid = 77,
					heros = Enumerable.Range(1, 3).Select(i => new SomeoneInfo { uid = 10 + i, hero_table_id = 1001, level = 1, sortIndex = i }).ToArray()
				}
			});
			Answer(s, "heroduel_end", new S2C_HeroDuelEnd { get_score = 25, total_score = 125 });
			PvpModeUI.Instance.OnClickHeroDuel();
			Sent(s, "heroduel_info");
			HeroDuelReadyUI ready = HeroDuelUIManager.Instance.heroDuelReady;
			Until(s, () => ready.gameObject.activeSelf && HeroDuelUIManager.Instance.cur_Division == DivisionType.kThree);

			ready.OnClickEnterGame();
			Sent(s, "heroduel_start");
			Until(s, () => Application.loadedLevelName == "Pvp_001" && !LoadingUI.Instance.IsLoading);
			HeroDuelBattleUI battle = HeroDuelUIManager.Instance.heroDuelBattle;
			Assert.True(battle.gameObject.activeSelf);
			Assert.Equal(BattleTypeEnum.kHeroDuel, BattleManager.Instance.GetCurrentBattleType());
			Assert.Equal(3, battle.enemy_UserInfo.heroCharacter.Count(h => h != null));

			// The exit button tells what leaving costs; the player closes the box and fights on.
			battle.OnClickExitBtn();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(string.Format(Screens.Say("HeroDuelOutPointsMsg"), Table<GlobalTableData>.GetProperty("HeroDuelOutPoints").Note), MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			// Blows land through the animation events of the heroes' clips, which are art and not in
			// the tree: each blow goes through the rival hero's own damage method, as the event's
			// handler calls it, until it falls (a blow can miss; the next hero shows after a fall).
			Character hero = PlayerManager.Instance.GetPlayCharacter();
			foreach (HeroCharacter rival in battle.enemy_UserInfo.heroCharacter)
			{
				Until(s, () =>
				{
					if (!rival.IsDead)
					{
						rival.SetDamageHP(hero, null, 1000000, true);
					}
					return rival.IsDead;
				});
			}
			JObject end = Sent(s, "heroduel_end");
			Assert.Equal(3, (int)end["kill_count"]);
			Assert.Equal(0, (int)end["death_count"]);
			Assert.False((bool)end["isAdvQuit"]);
			HeroDuelResultUI result = HeroDuelUIManager.Instance.heroDuelResult;
			Until(s, () => result.lbl_Score.text == "25");
			Assert.True(result.gameObject.activeSelf);
			Assert.Equal("3", result.lbl_Kill.text);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// Dragging the knight rank list past its last page asks once for the next page; the empty
	/// answer keeps the shown rows and asks no more.
	/// </summary>
	[Fact]
	public void KnightRankListPastItsLastPageAsksOnce()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			Answer(s, "knight_list", body => new S2C_KnightDuel_RankList { mines_list = (int)body["start_rank"] == 1 ? new[] { Knight("k1", 3) } : new KnighDuel_RankInfo[0] });
			OpenKnightDuel(s, new S2C_KnightDuel_Info { cur_rank = 8, hps = new[] { 20, 40 } });
			GameObject slot = null;
			Until(s, () => (slot = GameObject.Find("RankSlotUI_0")) != null);
			slot.SendMessage("OnDrag", new Vector2(0f, 7000f));
			Assert.Equal(51, (int)Sent(s, "knight_list", 1)["start_rank"]);
			s.RunUntil(() => false, 1);
			Assert.Equal(2, s.Count("knight_list"));
			Assert.True(slot.activeSelf);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// Opens the arena lobby from the PvP mode screen with this season info.
	/// </summary>
	static void OpenArena(GameSession s, S2C_PAInfo info)
	{
		Answer(s, "account_check_arena", new S2C_CheckArenaJoin { result = 1 });
		Answer(s, "pvp_arena_info", body => info);
		PvpModeUI.Instance.OnPvpArenaClick();
		// The info panel, waking as the arena screen first shows, asks for the info again; that
		// answer opens the lobby once more, which asks again for the rank list.
		Sent(s, "pvp_arena_rank_all", 1);
		Until(s, () => PvpArenaUI.Instance.gameObject.activeSelf && PvpArenaManager.Instance._pvpArenaInfo != null);
	}

	/// <summary>
	/// In the arena lobby the player finds his own place in the overall ranking (the page starts
	/// two above it) and in his group's, opens the season reward list, and claims last season's
	/// reward with the lobby's reward button, which then turns off.
	/// </summary>
	[Fact]
	public void PlayerViewsArenaRanksAndClaimsTheSeasonReward()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddArenaScreens(s);
			Answer(s, "pvp_arena_reward_list", new S2C_PvpArenaRewardList { reward_item = new RewardListItem[0] });
			OpenArena(s, new S2C_PAInfo { cur_season_rank = 9, cur_season_group = 2, cur_season_total_user_count = 90, isReward = true });
			Sent(s, "pvp_arena_rank_all");
			PvpArenaUI.Instance.OnPvpArenaShowMyRankClick();
			Assert.Equal(7, (int)Sent(s, "pvp_arena_rank_all", 2)["start_rank"]);
			PvpArenaRankUI.Instance.OnClickGroupRank();
			Assert.Equal(1, (int)Sent(s, "pvp_arena_rank_group")["start_rank"]);
			PvpArenaUI.Instance.OnPvpArenaShowMyRankClick();
			Assert.Equal(2, (int)Sent(s, "pvp_arena_rank_group", 1)["start_rank"]);

			PvpArenaUI.Instance.OnPvpArenaRewardClick();
			Assert.Equal(0, (int)Sent(s, "pvp_arena_reward_list")["rank_type"]);
			Assert.True(PvpArenaRewardList.Instance.gameObject.activeSelf);

			Assert.True(PvpArenaInfoUI.Instance.btnGetReward.isEnabled);
			PvpArenaUI.Instance.OnPvpArenaGetRewardClick();
			Sent(s, "pvp_arena_reward_check");
			Assert.False(PvpArenaInfoUI.Instance.btnGetReward.isEnabled);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// Last season's arena reward is claimed only when not yet taken (pre_season_reward 0); taken
	/// (1), no data (2) or an unknown state is told without a claim; a claim the server refuses as
	/// taken is told.
	/// </summary>
	[Fact]
	public void ArenaSeasonRewardKeepsItsStates()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddArenaScreens(s);
			Answer(s, "pvp_arena_reward_check", new S2C_GetPvpArenaPreSeasonReward { result = (int)GetPvpArenaPreSeasonRewardResult.kAlreadGetRewrad });
			OpenArena(s, new S2C_PAInfo { pre_season_reward = 1 });
			PvpArenaUI.Instance.OnPvpArenaGetRewardClick();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			PvpArenaManager.Instance._pvpArenaInfo.pre_season_reward = 5;
			PvpArenaUI.Instance.OnPvpArenaGetRewardClick();
			Assert.Equal("ErrCode : 5", MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();
			s.Frames(3);
			Assert.Equal(0, s.Count("pvp_arena_reward_check"));

			PvpArenaManager.Instance._pvpArenaInfo.pre_season_reward = 0;
			PvpArenaUI.Instance.OnPvpArenaGetRewardClick();
			Sent(s, "pvp_arena_reward_check");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The team battle's lobby panels beside its screen.
	/// </summary>
	static void AddTeamScreens(GameSession s)
	{
		GameObject root = GameObject.Find("UIRoot");
		// In the team screen, which hides itself as it wakes: the panel wakes as the screen first shows.
		Scenes.Add<PvpTeamInfoUI>(PvpTeamUI.Instance.gameObject, "PvpTeamInfoUI", i => ReadyButton(i.gameObject, "Button_PvpTeamReady"));
		Scenes.Add<PvpTeamRankUI>(root, "PvpTeamRankUI", r => r._rankMySlotUI = Scenes.Add<RankSlotUI>(r.gameObject, "MyRank"));
		Scenes.Add<PvpTeamResultUI>(root, "PvpTeamResultUI");
		Scenes.Add<PvpTeamBattleUI>(root, "PvpTeamBattleUI");
		s.Frames(2);
	}

	/// <summary>
	/// The lobby's battle button opens the PvP mode screen (the server admits the account),
	/// with the modes above the player's level locked; its team button asks again and this time
	/// the reply opens the team lobby: the season info shows its info and rank panels, which ask
	/// for the info again (the info panel twice, as it wakes and as it shows) and for the rank
	/// list; last season's reward, not yet taken, is claimed
	/// and the server's "taken" answer told. The lobby's battle button then opens the mode screen
	/// again, not the team lobby.
	/// </summary>
	[Fact]
	public void PlayerEntersTheTeamBattleLobbyAndAsksForLastSeasonsReward()
	{
		using (GameSession s = Session())
		{
			AddPvpScreens(s);
			AddTeamScreens(s);
			Answer(s, "pvp_team_info", new S2C_PvpTeamInfo { cur_season_rank = 4, cur_season_total_user_count = 40, cur_season_point = 300, cur_season_play_count = 10, cur_season_win_count = 6, pvp_play_point = 3, pre_season_reward = 0 });
			Answer(s, "pvp_team_rank_all", new S2C_PvpTeamRankList { pvp_team_rank_list = new Rank_Info[0] });
			Answer(s, "pvp_team_preinfo", new S2C_PvpTeamPreSeasonInfo { result = 1 });
			Answer(s, "account_check_teambattle", new S2C_CheckTeamBattleJoin { result = 1 });
			Level(s, 20);
			TownLobbyUI.Instance.OnBattleButtonClick();
			Sent(s, "account_check_teambattle");
			Until(s, () => PvpModeUI.Instance.gameObject.activeSelf);
			Assert.False(TownLobbyUI.Instance.gameObject.activeSelf);
			Assert.Equal(TopInfoUI.TopInfoUIState.kPvpMode, TopInfoUI.Instance._state);
			Assert.False(PvpModeUI.Instance.Obj_Resource.GetComponent<UIButton>().isEnabled);
			Assert.True(PvpModeUI.Instance.lbl_Locks[2].gameObject.activeSelf);
			Assert.True(PvpModeUI.Instance.Obj_GhostTrain.GetComponent<UIButton>().isEnabled);

			PvpModeUI.Instance.OnPvpTeamClick();
			Sent(s, "account_check_teambattle", 1);
			Sent(s, "pvp_team_info");
			Until(s, () => TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpTeam);
			Assert.True(PvpTeamInfoUI.Instance.gameObject.activeSelf);
			Assert.Equal(PvpTeamUI.PvpTeamUIState.kPvpTeamLobby, PvpTeamUI.Instance.State);
			Assert.True(PvpTeamRankUI.Instance.gameObject.activeSelf);
			Sent(s, "pvp_team_rank_all");
			Sent(s, "pvp_team_info", 1);

			PvpTeamUI.Instance.OnPvpTeamGetRewardClick();
			Sent(s, "pvp_team_preinfo");
			Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			PvpTeamUI.Instance.Hide();
			TownLobbyUI.Instance.OnBattleButtonClick();
			Sent(s, "account_check_teambattle", 2);
			Until(s, () => PvpModeUI.Instance.gameObject.activeSelf);
			s.Frames(5);
			Assert.Equal(3, s.Count("pvp_team_info"));
			NoExceptions(s);
		}
	}
}
