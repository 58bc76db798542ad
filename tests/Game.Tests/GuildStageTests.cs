using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;
using static Screens;

/// <summary>
/// The guild's stage jobs from the member's guild screen: the guild
/// trial up to its battle, and the guild boss raid's select screen and boss feeding.
/// </summary>
public class GuildStageTests
{
	/// <summary>
	/// A member of guild "g1" opens the guild screen from the lobby, as the guild tests do.
	/// </summary>
	static void OpenGuild(GameSession s)
	{
		GuildTests.OpenWithJoin(s, 4);
	}

	/// <summary>
	/// The hero screens, whose first folder also holds a guild stage's ready state (added by
	/// state), as the UI scene holds them: the scene's hero manager wakes with that state on its
	/// folder.
	/// </summary>
	static void AddReady(GameSession s, Action<GameObject> state)
	{
		AddHeroScreens();
		QuestLobbyUI lobby = AddQuestLobby();
		lobby.gameObject.SetActive(false);
		GameObject folder = HeroUIStateAdv.Instance.gameObject;
		// The adventure's and the challenge's ready panels are shut until their states show them.
		HeroUIStateAdv.Instance._uiAdv.SetActive(false);
		HeroUIStateChallenge.Instance._uiTownBattle.SetActive(false);
		HeroUIManager first = HeroUIManager.Instance;
		state(folder);
		HeroUIManager.Instance = null;
		Object.Destroy(first.gameObject);
		Scenes.Add<HeroUIManager>(Ngui, "HeroUIManager", m => m._initFolders = new[] { folder });
	}

	/// <summary>
	/// The guild trial's ready state beside the hero screens, and the trial screen with its first
	/// stage button.
	/// </summary>
	static GuildTrialUI AddTrial(GameSession s)
	{
		GiveGuard(s);
		AddBattleBase();
		AddReady(s, folder => Scenes.With<HeroUIStateGuildTrial>(folder, t =>
		{
			t._staticLabels = Children<UILabel>(folder, "TrialLabel", 15);
			t._uiStateTeam = HeroUIStateTeam.Instance;
			t._portionPrefab = HeroUIStateAdv.Instance._portionPrefab;
			t._portionPositions = Objects(folder, "TrialPotion", 6);
			t._selectArrows = Children<UISprite>(folder, "TrialArrow", 6);
			t._dropPortionPositions = Objects(folder, "TrialDrop", 6);
		}));
		GameObject manager = GuildUIManager.Instance.gameObject;
		Scenes.Add<GuildTrialInfo>(manager, "GuildTrialInfo");
		GuildTrialUI trial = Scenes.Add<GuildTrialUI>(manager, "GuildTrialUI", t =>
			t.EnemySlot = new[] { Scenes.Add<GuildTrialStageButton>(t.gameObject, "Stage0") });
		AddStageBattle(s);
		s.Frames(2);
		return trial;
	}

	/// <summary>
	/// The trial button asks for the guild's trials and opens the trial screen; the first
	/// stage's button opens its ready screen with the tries left; starting asks for the friend
	/// helpers and sends the trial's start, whose answer starts the trial's battle and loads its
	/// scene.
	/// </summary>
	[Fact]
	public void TrialStageStartsItsBattle()
	{
		using (GameSession s = GuildTests.Session())
		{
			GuildTests.Answer(s, "guild_trial_info", new S2C_Guild_Trial_Info { TrialInfos = new GuildTrialInfos[0] });
			GuildTests.Answer(s, "adv_friendlist", new S2C_AdvFriendList { friends = new AdvFriendInfo[0] });
			GuildTests.Answer(s, "guild_trial_start", body => new S2C_Guild_Trial_Start { advIdx = (int)body["advIdx"] });
			GuildTests.Answer(s, "guild_trial_clear", new S2C_Guild_Trial_Clear { starRating = 3, reward_items = Enumerable.Range(0, 5).Select(i => new RewardItems { itemType = "item", itemID = 9002, itemCount = 1 }).ToArray() });
			OpenGuild(s);
			GuildTrialUI trial = AddTrial(s);

			GuildUIWithJoin.Instance.OnClikcGuildTrialButton();
			s.Request("guild_trial_info");
			GuildTests.Until(s, () => trial.gameObject.activeSelf);
			Assert.Equal("1-1", trial.EnemySlot[0]._stageNumberLabel.text);
			Assert.False(trial.EnemySlot[0]._closeSprite.gameObject.activeSelf);

			trial.EnemySlot[0].OnQuestButtonClick();
			HeroUIStateGuildTrial ready = HeroUIStateGuildTrial.Instance;
			Assert.False(trial.gameObject.activeSelf);
			Assert.True(ready._uiTownBattle.activeSelf);
			Assert.Equal(70001, GuildTrialInfo.Instance.CurTrialID);
			Assert.EndsWith(":2/2", ready.LabelGuildTrialRemainTimes.text);

			ready.OnClickStart();
			s.Request("adv_friendlist");
			GuildTests.Until(s, () => AdvFriendListUI.Instance.gameObject.activeSelf);
			AdvFriendListUI.Instance.OnAdvStartButtonClick();
			JObject start = s.Request("guild_trial_start");
			Assert.Equal(70001, (int)start["advIdx"]);
			GuildTests.Until(s, () => Application.loadedLevelName == "Challenge_Goblin" && !LoadingUI.Instance.IsLoading);
			Assert.True(QuestManager.Instance.IsGuildTrialMode);
			Assert.Equal(70001, QuestManager.Instance._currentQuestIdx);
			Assert.False(ready._uiTownBattle.activeSelf);
			// The stage's set-up places its monsters and portals and makes the party.
			GuildTests.Until(s, () => QuestManager.Instance.IsLoadQusetComplete);
			Assert.Equal(QuestState.kPlaying, QuestManager.Instance.GetQuestState());
			Assert.Equal(1902, ((HeroCharacter)PlayerManager.Instance.GetPlayCharacter()).Data.ID);
			Assert.Contains(CharacterManager.Instance.GetCharacters(), c => c is MonsterCharacter && ((MonsterCharacter)c).Data.ID == 1199);

			// The player turns on the auto play and the party walks the stage; the heroes' blows land through their clips' animation
			// events, which the engine's blank clips do not raise: each monster in sight takes them
			// through its own damage method until it falls. The boss's fall clears the trial.
			AdvQuestUI.Instance.OnToggleAuto();
			Character hero = PlayerManager.Instance.GetPlayCharacter();
			GuildTests.Until(s, () =>
			{
				foreach (Character monster in CharacterManager.Instance.GetCharacters().Where(c => c is MonsterCharacter && c.gameObject.activeInHierarchy && c._hp.Get() > 0).ToArray())
				{
					monster.SetDamageHP(hero, null, 1000, true);
				}
				return s.Count("guild_trial_clear") > 0;
			}, 40);
			JObject clear = s.Request("guild_trial_clear");
			Assert.True((bool)clear["is_clear"]);
			Assert.Equal(1, (int)clear["killBoss"]);
			GuildTests.Until(s, () => AdvQuestClear.Instance.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The guild raid's select screen with its boss card prefab and the boss feeding window (its
	/// six foods, the first the boss meat), as the UI scene holds them, and the popup that shows a
	/// gain; a member of a level-2 guild with three boss meats and an exp potion presses the raid
	/// button and the select screen opens.
	/// </summary>
	static GuildQuestSelectUI OpenRaid(GameSession s)
	{
		GuildTests.Answer(s, "item_inven", new S2C_Item_Inven { item_inven_count = 50, item = new[] { new ItemInfo { uid = 5, item_table_id = 9005, stack_count = 3 }, new ItemInfo { uid = 6, item_table_id = 8061, stack_count = 1 } } });
		OpenGuild(s);
		AddBattleBase();
		Scenes.Add<FightRatioUI>(Ngui, "FightRatioUI", f => f.gameObject.AddComponent<Animation>());
		GameObject manager = GuildUIManager.Instance.gameObject;
		Scenes.Add<GuildQuestBattleInfo>(manager, "GuildQuestBattleInfo");
		GuildQuestSelectUI select = Scenes.Add<GuildQuestSelectUI>(manager, "GuildQuestSelectUI", q =>
		{
			q.StaticsLabels = Children<UILabel>(q.gameObject, "Label", 4);
			q._Object_ChallengePanel = Prefab<GuildQuestSelectSlotUI>("GuildQuestPanel", p =>
			{
				p.StaticLabels = Children<UILabel>(p.gameObject, "Label", 8);
				p._click_collider = Scenes.Add<UIDragCamera>(p.gameObject, "Collider").gameObject;
				p.BtnFeed = GuildTests.Button(p.gameObject, "BtnFeed");
				p.BtnDefend = GuildTests.Button(p.gameObject, "BtnDefend");
			});
			q.FeedBossUI = Scenes.Add<GuildBossFeedUI>(q.gameObject, "FeedBossUI", f =>
			{
				f.StaticLabels = Children<UILabel>(f.gameObject, "Label", 19);
				f.StaticTipLabels = Children<UILabel>(f.gameObject, "Tip", 3);
				f.BossFoodID = new[] { 9005, 9001, 9002, 9003, 9004, 2201 };
				f.FoodPortions = Children<HeroPortionCard>(f.gameObject, "Food", 6);
			});
		});
		s.Frames(2);
		ItemInven.Instance.Send_C2S_Item_Inven();
		GuildTests.Until(s, () => ItemInven.Instance.ItemInvenData.item.Any(i => i.item_table_id == 9005));
		SociatyInfo.Instance.GuildInfo.Guild.Level = 2;
		// In the hour before the guild battle (GuildBattle_Ready) the screen also asks for the
		// bosses' defenders.
		GuildTests.Answer(s, "guild_pvp_defendheroinfo", new S2C_Guild_PVP_DefendHeroInfo { DefendHeroCounts = new int[4] });
		GuildUIWithJoin.Instance.OnClickGuildQuestButton();
		s.Request("guild_quest_info");
		GuildTests.Until(s, () => select.gameObject.activeSelf);
		return select;
	}

	/// <summary>
	/// The raid button (from GuildTranscriptLevelLimit) asks for the guild's bosses and opens
	/// the select screen: the first boss open with its experience, the second locked behind it.
	/// Feeding the first boss one meat sends the boss's row, the count and the food; the answer
	/// takes the meat from the bag, adds its points to the player's contribution and shows the
	/// boss's new experience.
	/// </summary>
	[Fact]
	public void RaidBossIsFedFromTheSelectScreen()
	{
		using (GameSession s = GuildTests.Session())
		{
			GuildTests.Answer(s, "guild_quest_info", new S2C_Guild_Quest_Info { BossInfos = new[] { new GuildBossInfo { BossID = 3005, Exp = 40 } } });
			GuildTests.Answer(s, "guild_quest_update_boss", body => new S2C_Guild_Quest_Update_Boss { TableID = (int)body["TableID"], Exp = 50 });
			GuildQuestSelectUI select = OpenRaid(s);
			GuildQuestSelectSlotUI ogre = select.GetQuestSlotByQuestType(1);
			GuildQuestSelectSlotUI troll = select.GetQuestSlotByQuestType(2);
			Assert.Equal("Ogre", ogre.LabelName.text);
			Assert.Equal("Lv.5", ogre.LabelLevel.text);
			Assert.Equal("40/500", ogre.LabelHeroExp.text);
			Assert.False(ogre._Object_Lock.activeSelf);
			Assert.True(troll._Object_Lock.activeSelf);
			Assert.False(troll.BtnFeed.collider.enabled);

			ogre.OnClickFeedBoss();
			GuildBossFeedUI feed = select.FeedBossUI;
			Assert.True(feed.gameObject.activeSelf);
			Assert.Equal(3, feed.FoodPortions[0].Count);
			feed.OnFeedBossBtnClick1();
			JObject request = s.Request("guild_quest_update_boss");
			Assert.Equal(105, (int)request["TableID"]);
			Assert.Equal(1, (int)request["Times"]);
			Assert.Equal(9005, (int)request["ItemUID"]);
			GuildTests.Until(s, () => feed.FoodPortions[0].Count == 2);
			Assert.Equal(2, ItemInven.Instance.ItemInvenData.item.Single(i => i.item_table_id == 9005).stack_count);
			Assert.Equal(20, GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint);
			Assert.Equal("50/500", ogre.LabelHeroExp.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A trial keeps its tries (GuildTrainTime): a start the server refuses (result 3) tells why
	/// and starts no battle; once the trial's tries are used the stage shows cleared, its ready
	/// screen none left, and the start is refused without asking for the friend helpers.
	/// </summary>
	[Fact]
	public void TrialStartIsRefusedByTheServerAndWithoutTries()
	{
		using (GameSession s = GuildTests.Session())
		{
			string noItem = Say("ItemNotEnough");
			string noTime = Say("GuildTrainNoTime");
			int used = 1;
			GuildTests.Answer(s, "guild_trial_info", body => new S2C_Guild_Trial_Info { TrialInfos = new[] { new GuildTrialInfos { TrailID = 70001, Times = used } } });
			GuildTests.Answer(s, "adv_friendlist", new S2C_AdvFriendList { friends = new AdvFriendInfo[0] });
			GuildTests.Answer(s, "guild_trial_start", new S2C_Guild_Trial_Start { advStartResult = 3, advIdx = 70001 });
			OpenGuild(s);
			GuildTrialUI trial = AddTrial(s);
			GuildUIWithJoin.Instance.OnClikcGuildTrialButton();
			GuildTests.Until(s, () => trial.gameObject.activeSelf);
			Assert.False(trial.EnemySlot[0]._clearSprite.gameObject.activeSelf);
			trial.EnemySlot[0].OnQuestButtonClick();
			HeroUIStateGuildTrial ready = HeroUIStateGuildTrial.Instance;
			Assert.EndsWith(":1/2", ready.LabelGuildTrialRemainTimes.text);
			ready.OnClickStart();
			GuildTests.Until(s, () => AdvFriendListUI.Instance.gameObject.activeSelf);
			AdvFriendListUI.Instance.OnAdvStartButtonClick();
			s.Request("guild_trial_start");
			GuildTests.Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(noItem, MessageBoxUI.Instance._message.text);
			Assert.Equal("town_main", Application.loadedLevelName);
			Assert.False(QuestManager.Instance.IsGuildTrialMode);
			MessageBoxUI.Instance.OnCloseButtonClick();

			used = 2;
			GuildUIWithJoin.Instance.OnClikcGuildTrialButton();
			s.Request("guild_trial_info", 1);
			GuildTests.Until(s, () => trial.EnemySlot[0]._clearSprite.gameObject.activeSelf);
			trial.EnemySlot[0].OnQuestButtonClick();
			Assert.EndsWith(":0/2", ready.LabelGuildTrialRemainTimes.text);
			ready.OnClickStart();
			Assert.Equal(noTime, MessageBoxUI.Instance._message.text);
			s.Frames(3);
			Assert.Equal(1, s.Count("adv_friendlist"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Feeding all of a food sends the whole stack; an answer with the boss's next row raises the
	/// card to that row's level (here the last, GuildBossLevelMax, where the card shows MAX and
	/// takes no more food) and opens the next boss, whose unlock is that row. A food used up is
	/// not sent, and a food not in the bag offers the guild shop.
	/// </summary>
	[Fact]
	public void FeedingAllRaisesTheBossAndOpensTheNext()
	{
		using (GameSession s = GuildTests.Session())
		{
			string notEnough = Say("GuildNotEnough");
			GuildTests.Answer(s, "guild_quest_info", new S2C_Guild_Quest_Info { BossInfos = new[] { new GuildBossInfo { BossID = 3029, Exp = 2890 } } });
			GuildTests.Answer(s, "guild_quest_update_boss", new S2C_Guild_Quest_Update_Boss { TableID = 130, Exp = 20 });
			GuildQuestSelectUI select = OpenRaid(s);
			GuildQuestSelectSlotUI ogre = select.GetQuestSlotByQuestType(1);
			GuildQuestSelectSlotUI troll = select.GetQuestSlotByQuestType(2);
			Assert.True(troll._Object_Lock.activeSelf);

			ogre.OnClickFeedBoss();
			GuildBossFeedUI feed = select.FeedBossUI;
			feed.OnFeedBossBtnAllClick1();
			JObject request = s.Request("guild_quest_update_boss");
			Assert.Equal(129, (int)request["TableID"]);
			Assert.Equal(3, (int)request["Times"]);
			GuildTests.Until(s, () => feed.FoodPortions[0].Count == 0);
			Assert.Equal(40, GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint);
			Assert.Equal("Lv.30", ogre.LabelLevel.text);
			Assert.Equal("MAX", ogre.LabelHeroExp.text);
			Assert.False(ogre.BtnFeed.collider.enabled);
			Assert.Equal(3030, GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID);
			Assert.False(troll._Object_Lock.activeSelf);
			Assert.True(troll.BtnFeed.collider.enabled);

			feed.OnFeedBossBtnClick1();
			feed.OnFeedBossBtnClick2();
			Assert.Equal(notEnough, MessageBoxUI.Instance._message.text);
			Assert.Equal("showGuildShop", MessageBoxUI.Instance._okButtonMessage.functionName);
			s.Frames(3);
			Assert.Equal(1, s.Count("guild_quest_update_boss"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A guild mate's raid invitation, pushed by the server, shows the invitation box with
	/// the inviter and the boss of the invitation's type; accepting it answers the inviter, and
	/// the server's word that an invited mate accepted is told to the inviter.
	/// </summary>
	[Fact]
	public void RaidInvitationIsShownAndAccepted()
	{
		using (GameSession s = GuildTests.Session())
		{
			OpenGuild(s);
			Assert.True(s.Server.Push("guild_quest_invite_receive", new S2C_Guild_Quest_Invite_Receive { Name = "Member u2", SendUserID = "u2", BossType = 2 }));
			GuildTests.Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(string.Format(Say("GuildTranscriptInviteBox1"), "Member u2", "Troll"), MessageBoxUI.Instance._message.text);

			GuildTests.Ok();
			JObject response = s.Request("guild_quest_invite_response");
			Assert.Equal("u2", (string)response["TargetUserID"]);
			Assert.True((bool)response["IsReceive"]);
			s.Frames(5);
			Assert.False(MessageBoxUI.Instance.gameObject.activeSelf);

			s.Server.Push("guild_quest_invite_response", new S2C_Guild_Quest_Invite_Response { Name = "Member u3", IsReceive = true });
			GuildTests.Until(s, () => MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(string.Format(Say("GuildTranscriptInviteBox2"), "Member u3"), MessageBoxUI.Instance._message.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The player's hero inventory asked for again, the server holding one guard (uid 1, its
	/// skill at level 1) that leads the first party.
	/// </summary>
	static void GiveGuard(GameSession s)
	{
		Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = new[] { new { uid = 1, hero_table_id = 1902, level = 1, skill_list = new Dictionary<int, int> { { 1902, 1 } } } },
			party = new[] { new[] { 1, 0, 0, 0, 0 }, new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		HeroInven.Instance.Send_C2S_Hero_Inven();
		GuildTests.Until(s, () => HeroInven.Instance.GetHeroInfo(1) != null);
	}

	/// <summary>
	/// What a guild stage's battle reads beside the hero screens, as the UI scene holds it: the
	/// managers, the altar's buffs, the start, boss and clear banners, the battle overlay's party slots, skill
	/// buttons and potion buff panel; and the battle's art (cameras, move marker, the models with their death clip).
	/// </summary>
	static void AddStageBattle(GameSession s)
	{
		Scenes.Add<ArenaSocket>(null, "ArenaSocket");
		GuildTests.AddAltarTabs(s);
		Scenes.Add<KnightDuelUI>(Ngui, "KnightDuelUI");
		Scenes.Add<BossAppearUI>(Ngui, "BossAppearUI");
		Scenes.Add<BattleStartUI>(Ngui, "BattleStartUI", b =>
		{
			b._ani = Scenes.Add<Animation>(b.gameObject, "Banner");
			b._ani.AddClip(new AnimationClip { length = 0.5f }, "appear");
		});
		Scenes.Add<AdvQuestClearPanel>(Ngui, "AdvQuestClearPanel", c =>
		{
			c._ani = Scenes.Add<Animation>(c.gameObject, "Banner");
			c._ani.AddClip(new AnimationClip { length = 0.5f }, "appear");
		});
		// The battle overlay's party slots and skill buttons, one a hero of the team.
		GameObject overlay = LinkObjects.Instance.advQuestWithNoJoyStick;
		AdvQuestUI ui = overlay.GetComponent<AdvQuestUI>();
		ui._partyHeroSlot = Children<PartyHeroSlot>(overlay, "PartyHeroSlot", 3);
		ui._skillButton = Enumerable.Range(0, 4).Select(i => Scenes.Add<SkillButton>(overlay, "SkillButton" + i, b => b.gameObject.AddComponent<BoxCollider>())).ToArray();
		ui._accessorySkillButton = Scenes.Add<SkillButton>(overlay, "AccessorySkillButton", b => b.gameObject.AddComponent<BoxCollider>());
		ui._heromovejoystick = Scenes.Add<EasyJoystick>(overlay, "HeroMoveJoystick");
		ui._townObjectHpBar = Scenes.Add<TownObjectHpBar>(overlay, "TownObjectHpBar");
		ui._advQuestProgress = Objects(overlay, "StepProgress", 5);
		ui._stepPosObj = Objects(overlay, "StepPos", 4);
		ui._positionBuffToolTip = Child(overlay, "BuffToolTip");
		ui._prefabBuffToolTip = Prefab<BattleBuffToolTip>("BattleBuffToolTip", b =>
		{
			b._tblMain = Scenes.Add<UITable>(b.gameObject, "Main");
			b._tblSub = Scenes.Add<UITable>(b.gameObject, "Sub");
			b._imgBuffIcons = Children<UISprite>(b.gameObject, "Buff", 6);
		});
		foreach (string path in new[] { "Adv_place_info/Adv_place_info_sprite01", "Adv_place_info/Adv_place_info_sprite02", "Adv_place_info/Adv_place_info_sprite03",
			"Adv_place_info/Adv_place_info_sprite04", "Adv_place_info/Adv_place_infoback", "PlayerPos/Player_Pos" })
		{
			Child(overlay, "Quest/" + path);
		}
		// The battle cameras, the move marker and the dropped coin are art: blank prefabs with
		// their parts.
		GameObject camera = Engine.CreatePrefab("camera/BattleMainCamera");
		camera.AddComponent<Camera>().gameObject.tag = "MainCamera";
		camera.AddComponent<Animation>();
		Engine.CreatePrefab("camera/bosscam").AddComponent<Camera>().gameObject.AddComponent<Animation>();
		Engine.CreatePrefab("Arts/Effect/UI_Targeting/fx_move_point");
		GameObject coin = Engine.CreatePrefab("Arts/Effect/Instant_Coin/Instant_Coin");
		coin.AddComponent<DelayDestroy>();
		coin.AddComponent<InstantCoin>();
		// The hero's and the bosses' models: blank placeholders with their death clip.
		foreach (string model in new[] { "Guard", "Ogre", "Troll", "Goblin", "Portal" })
		{
			GameObject prefab = Engine.CreatePrefab("Arts/Character/Prefab/" + model);
			prefab.AddComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, model + "_die");
			prefab.AddComponent<CharacterAnimationEvent>();
			prefab.AddComponent<NavMeshAgent>();
		}
	}

	/// <summary>
	/// The raid's ready state beside the hero screens, with its room and the room's invitation
	/// list (its slot prefab).
	/// </summary>
	static void AddRaidReady(GameSession s)
	{
		GiveGuard(s);
		AddReady(s, folder => Scenes.With<HeroUIStateGuildQuest>(folder, q =>
		{
			q._staticLabels = Children<UILabel>(folder, "RaidLabel", 14);
			q._uiStateTeam = HeroUIStateTeam.Instance;
			q._portionPrefab = HeroUIStateAdv.Instance._portionPrefab;
			q._portionPositions = Objects(folder, "RaidPotion", 6);
			q._selectArrows = Children<UISprite>(folder, "RaidArrow", 6);
			q._dropPortionPositions = Objects(folder, "RaidDrop", 5);
			q._lblVipAutoSkills = Children<UILabel>(folder, "RaidVipAutoSkill", 2);
			q._resetTimesBtn = Scenes.Add<UIButton>(folder, "RaidResetTimes", b =>
			{
				b.gameObject.AddComponent<BoxCollider>();
				b.gameObject.AddComponent<UISprite>();
			});
			q.FeedBossUI = GuildQuestSelectUI.Instance.FeedBossUI;
			q.QuestRoomUI = Scenes.Add<GuildQuestRoomUI>(folder, "GuildQuestRoomUI", r =>
			{
				r.StaticLabels = Children<UILabel>(r.gameObject, "Label", 4);
				r.OtherSlotUIs = Children<GuildQuestRoomSlotHeroUI>(r.gameObject, "Mate", 4);
				r.QuestInviteUI = Scenes.Add<GuildQuestInviteUI>(r.gameObject, "GuildQuestInviteUI", i =>
				{
					i.StaticLabels = Children<UILabel>(i.gameObject, "Label", 3);
					i.PrefabSlot = Prefab<GuildQuestInviteSlotUI>("GuildQuestInviteSlot").GetComponent<GuildQuestInviteSlotUI>();
				});
			});
		}));
		AddStageBattle(s);
		s.Frames(2);
	}

	/// <summary>
	/// The raid's boss card opens the raid's ready screen; its start opens the room, whose
	/// invite button lists the guild mates online; one invited joins the room and the room's
	/// start (confirmed, with fewer than three mates) loads the boss's lair. The exp potion picked
	/// on the ready screen (its row's kEXP_RATE, 15000) is read as the battle's buffs are shown. The lair's set-up
	/// makes the player's party, the mate's heroes and the boss; when the boss falls (its blows
	/// land as its animation events would), the raid's end is sent and its result shown, the
	/// boss's 1000 exp raised by half.
	/// </summary>
	[Fact]
	public void RaidPartyBeatsTheBoss()
	{
		using (GameSession s = GuildTests.Session())
		{
			GuildTests.Answer(s, "guild_quest_info", new S2C_Guild_Quest_Info { BossInfos = new[] { new GuildBossInfo { BossID = 3010, Exp = 40 } } });
			GuildTests.Answer(s, "guild_quest_lineinfo", new S2C_Guild_Quest_LineInfo { Members = new[] { new GuildInviteMember { UserUID = "u2", nickname = "Member u2", HeroID = 1902, FightNum = "900" } } });
			GuildTests.Answer(s, "guild_quest_invite_send", new
			{
				result = 0,
				OtherInfos = new[] { new { nick_name = "Member u2", hero = new[] { new { uid = 7, hero_table_id = 1902, level = 1 } } } }
			});
			GuildTests.Answer(s, "guild_quest_endoffline", new S2C_Guild_Quest_EndOffLine { result = 0 });
			GuildQuestSelectUI select = OpenRaid(s);
			AddRaidReady(s);
			GuildQuestSelectSlotUI ogre = select.GetQuestSlotByQuestType(1);

			ogre.OnClickCharacter();
			HeroUIStateGuildQuest ready = HeroUIStateGuildQuest.Instance;
			Assert.True(ready._uiTownBattle.activeSelf);
			Assert.False(select.gameObject.activeSelf);
			ready._portionPositions[5].GetComponentInChildren<HeroPortionCard>().OnClickCard();
			Assert.True(ready._selectArrows[5].gameObject.activeSelf);
			ready.OnClickStart();
			GuildQuestRoomUI room = ready.QuestRoomUI;
			Assert.True(room.gameObject.activeSelf);
			room.OnClickInviteBtnClick();
			s.Request("guild_quest_lineinfo");
			GuildQuestInviteUI invite = room.QuestInviteUI;
			GuildTests.Until(s, () => invite.gameObject.activeSelf);
			GuildQuestInviteSlotUI mate = invite.SlotParent.GetComponentInChildren<GuildQuestInviteSlotUI>();
			Assert.Equal("Member u2", mate.LabelName.text);
			mate.OnClickInviteBtn();
			invite.OnClickInviteClick();
			JObject sent = s.Request("guild_quest_invite_send");
			Assert.Equal("u2", (string)sent["UserID"][0]);
			Assert.Equal(1, (int)sent["BossType"]);
			GuildTests.Until(s, () => !invite.gameObject.activeSelf);
			Assert.Equal("Member u2", room.OtherSlotUIs[1].LabelName.text);

			room.OnClickOKBtnClick();
			GuildTests.Ok();
			GuildTests.Until(s, () => Application.loadedLevelName == "GuildQuest_Lair" && !LoadingUI.Instance.IsLoading && GuildQuestBattleManager.Instance.State == GuildQuestState.kPlaying, 10);
			Character boss = GuildQuestBattleManager.Instance.GuildBoss;
			Assert.Equal(3010, ((MonsterCharacter)boss).Data.ID);
			Assert.NotNull(PlayerManager.Instance.GetPlayCharacter());
			Assert.True(GuildQuestBattleManager.Instance.DicGuildQuestUserInfo.ContainsKey(1));

			// The heroes' blows land through their clips' animation events, which the engine's
			// blank clips do not raise: the boss takes them through its own damage method, as an
			// event's hit would deal them, until it falls.
			Character hero = PlayerManager.Instance.GetPlayCharacter();
			GuildTests.Until(s, () =>
			{
				if (boss._hp.Get() > 0)
				{
					boss.SetDamageHP(hero, null, 1000, true);
				}
				return s.Count("guild_quest_endoffline") > 0;
			}, 30);
			Assert.Equal(110, (int)s.Request("guild_quest_endoffline")["BossID"]);
			GuildTests.Until(s, () => AdvQuestResultUI.Instance != null && AdvQuestResultUI.Instance.gameObject.activeSelf);
			Assert.Equal("Ogre", AdvQuestResultUI.Instance._label_Success_CurrentArea.text);
			Assert.Equal("1,000", AdvQuestResultUI.Instance._label_Success_Gold.text);
			Assert.Equal("1,500", AdvQuestResultUI.Instance._label_Success_GetExp.text);
			Assert.Empty(s.Exceptions);
		}
	}
}
