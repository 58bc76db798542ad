using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// Bosses, trials and special battles, from the battle mode screen.
/// </summary>
public class BossTests
{
	/// <summary>
	/// The player's progress and hero from the server, and the battle modes' screens.
	/// </summary>
	static void Ready(GameSession s)
	{
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 20;
		Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
		GiveKnight(s);
		AddBattleBase();
		AddHeroScreens();
		Overlay();
	}

	/// <summary>
	/// The player's heroes asked for again, the server holding one knight (uid 1), a hero with a
	/// skill as the battles' skill buttons take, who leads the first party.
	/// </summary>
	internal static void GiveKnight(GameSession s)
	{
		Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = new[] { new { uid = 1, hero_table_id = 1001, level = 1, skill_list = new System.Collections.Generic.Dictionary<int, int> { { 1101, 1 } } } },
			party = new[] { new[] { 1, 0, 0, 0, 0 }, new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(1) != null && HeroInven.Instance.GetHeroInfo(1).hero_table_id == 1001));
	}

	/// <summary>
	/// A battle's art, blank placeholders: the models named (able to play their clips and walk),
	/// the battle and boss cameras, the move marker and the dropped coin.
	/// </summary>
	internal static void BattleArt(params string[] models)
	{
		foreach (string model in models)
		{
			GameObject prefab = Engine.CreatePrefab("Arts/Character/Prefab/" + model);
			prefab.AddComponent<Animation>();
			prefab.AddComponent<CharacterAnimationEvent>();
			prefab.AddComponent<NavMeshAgent>();
		}
		GameObject camera = Engine.CreatePrefab("camera/BattleMainCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>();
		Engine.CreatePrefab("camera/bosscam").AddComponent<Animation>();
		Engine.CreatePrefab("Arts/Effect/UI_Targeting/fx_move_point");
		GameObject coin = Engine.CreatePrefab("Arts/Effect/Instant_Coin/Instant_Coin");
		coin.AddComponent<DelayDestroy>();
		coin.AddComponent<InstantCoin>();
	}

	/// <summary>
	/// What the bosses' and trial's battles use beyond the shared battle base: the stage's screens,
	/// the overlay's room arrows, room level marks and mood sprite, the start banner's clip and the
	/// town battle screen.
	/// </summary>
	internal static void Overlay()
	{
		AddStageScreens();
		GameObject prefab = LinkObjects.Instance.advQuestWithNoJoyStick;
		AdvQuestUI ui = prefab.GetComponent<AdvQuestUI>();
		ui.arrows = new TrialRemindArrow[4];
		ui._trialRoomProgress = Objects(prefab, "RoomLevel", 5);
		Scenes.Add<PlayAnim>(prefab, "PlayAnim", p => p.gameObject.AddComponent<UISprite>());
		// The start banner's clip (art) plays for a second, while the party takes its place.
		BattleStartUI.Instance._ani.AddClip(new AnimationClip { length = 1f }, "appear");
		Scenes.Add<TownBattleUI>(Ngui, "TownBattleUI");
	}

	/// <summary>
	/// Whether a character is in the fight: made, shown and past its entrance.
	/// </summary>
	internal static bool Fights(Character character)
	{
		return character._currentState != null && character.gameObject.activeSelf && character._currentState.StateType != CharacterStateType.eHide
			&& character._currentState.StateType != CharacterStateType.eShow;
	}

	/// <summary>
	/// The exceptions logged so far, for a failed wait's message.
	/// </summary>
	internal static string Logged(GameSession s)
	{
		return string.Join("\n", s.Exceptions);
	}

	/// <summary>
	/// The challenge button opens the challenges and asks for the player's record; with it
	/// the reached challenge opens and its ready screen shows the attempts left. A reset is
	/// refused while attempts are left. Started, the challenge's camp is loaded with the party and
	/// its goblin, the later steps hidden; the goblin falls and the steps move on to the chief's,
	/// whose name the step label shows and whose goblin falls too, then the chief fells the hero,
	/// and the fail box's OK sends the loss with the challenge and the kills, and the result shows.
	/// </summary>
	[Fact]
	public void ChallengeIsFoughtUntilTheHeroFallsAndTheLossSent()
	{
		using (GameSession s = Session())
		{
			string notOver = Say("ChallengeTimeIsNotOver");
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { CurChallengeID = 70001, ChallengeTimes = 2, ChallengeResetTime = 1 }
				: name == "challenge_clear" ? new S2C_ChallengeClear { ChallengeClearResult = (int)ChallengeClearResult.kChallengeClearFail, challengeID = (int)body["challengeID"] } : (object)null);
			Ready(s);
			ChallengeUI ui = Scenes.Add<ChallengeUI>(Ngui, "ChallengeUI", c => c._Object_ChallengePanel = Prefab<challengePanel>("ChallengePanel", p => p._click_collider = Scenes.Add<UIDragCamera>(p.gameObject, "Collider").gameObject));
			BattleArt("Knight", "Goblin", "Portal");
			s.Frames(1);
			int infos = s.Count("user_info");

			PvpModeUI.Instance.OnChallengeEnterClick();
			s.Request("challenge_datainfo");
			Assert.True(ui.gameObject.activeSelf);
			challengePanel panel = ui._disableObj.Single();
			Assert.Equal("Goblin camp", panel._current_level.text);
			Assert.True(s.RunUntil(() => ChallengeDataInfo.Instance.ChallengeDataInfoInServer != null && ChallengeDataInfo.Instance.ChallengeDataInfoInServer.CurChallengeID == 70001));

			panel.OnClickCharacter();
			Assert.Equal(70001, ui.CurChallengeID);
			Assert.False(ui.gameObject.activeSelf);
			HeroUIStateChallenge ready = HeroUIStateChallenge.Instance;
			Assert.True(ready._uiTownBattle.activeSelf);
			Assert.EndsWith("2/5", ready._Label_ChallengeLeftTimes.text);
			ready.OnClickResetChallengeTimes();
			Assert.Equal(notOver, MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ready.OnClickStart();
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Challenge_Goblin" && !LoadingUI.Instance.IsLoading));
			Character hero = null;
			MonsterCharacter goblin = null;
			Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && (goblin = UnityEngine.Object.FindObjectOfType<MonsterCharacter>()) != null
				&& Fights(hero) && Fights(goblin) && AdvQuestUI.Instance.gameObject.activeInHierarchy), Logged(s));
			Assert.Equal(ChallengeState.kPlaying, ChallengeBattleManager.Instance.GetChallengeState());
			// The camp's later steps are hidden at the start: the chief waits for step 3.
			MonsterCharacter chief = CharacterManager.Instance.GetCharacters().OfType<MonsterCharacter>().Single(m => m._isBoss);
			Assert.False(chief.gameObject.activeSelf);
			Assert.Equal(1, ChallengeBattleManager.Instance.GetCurrentStep());
			// The blows land through the clips' attack events, which the placeholder art does not
			// raise: the test raises them on each fighter as the clips would; targets, damage,
			// deaths and the steps are the code's.
			int frame = 0;
			Assert.True(s.RunUntil(() =>
			{
				if (++frame % 5 == 0)
				{
					foreach (Character fighter in CharacterManager.Instance.GetCharacters().Where(c => c.gameObject.activeSelf && !c._isPortal).ToArray())
					{
						fighter.GetComponent<CharacterAnimationEvent>().SetAnimationEvent(AnimationEventType.kAttack);
					}
				}
				return AdvQuestFail.Instance.gameObject.activeSelf;
			}, 60), Logged(s));
			// The goblins of steps 1 and 3 fell; the chief, shown when its step came, fought on.
			Assert.Equal(3, ChallengeBattleManager.Instance.GetCurrentStep());
			Assert.Equal("Step 3", AdvQuestUI.Instance._Challenge_step_Label.text);
			Assert.True(goblin.IsDead && hero.IsDead && !chief.IsDead && chief._hp < chief._maxHp);
			AdvQuestFail.Instance.OnOkButtonClick();
			JObject clear = s.Request("challenge_clear");
			Assert.Equal(70001, (int)clear["challengeID"]);
			Assert.False((bool)clear["IsChallengeSuccess"]);
			Assert.Equal(2, (int)clear["monsterNum"]);
			s.Request("user_info", infos);
			Assert.True(s.RunUntil(() => AdvQuestResultUI.Instance.gameObject.activeSelf));
			Assert.True(s.Exceptions.Count == 0, Logged(s));
		}
	}

	/// <summary>
	/// The world boss button asks for the boss; the reply opens its screen with the boss,
	/// the hit points left and the tickets. Entering sends the start, and the server's start loads
	/// the lair with the party and the boss. The hero's blow hurts the boss, the boss's fells the
	/// hero, and the fail box's OK sends the damage done and brings the player back to the boss's
	/// screen, asked for afresh; a boss with no hit points left is not entered.
	/// </summary>
	[Fact]
	public void WorldBossIsFoughtAndTheDamageSent()
	{
		using (GameSession s = Session())
		{
			string dead = Say("WorldBossTip2");
			int leftHp = 2500;
			Answer(s, (name, body) =>
				name == "worldboss_info" ? new S2C_WorldBoss_Info { level = 1, BossID = 2001, leftHp = leftHp, leftTime = 600, canbattlenum = 3, killer = "" }
				: name == "worldboss_start" ? new S2C_WorldBossStart { result = 0 }
				: name == "worldboss_end" ? new S2C_WorldBossEnd { leftHp = leftHp = 0, isKillBoss = false } : (object)null);
			Ready(s);
			BattleArt("Knight", "Dragon");
			Scenes.Add<FightRankUI>(Ngui, "FightRankUI");
			WorldBossUI ui = Scenes.Add<WorldBossUI>(Ngui, "WorldBossUI", w => w._rankMySlotUI = Scenes.Add<FightRankSlotUI>(w.gameObject, "MyRank", r => r.gameObject.AddComponent<UIDragCamera>()));
			s.Frames(1);

			PvpModeUI.Instance.OnClickWorldBossUI();
			Assert.Equal(ClientSocket.Instance._loginResult.userID, (string)s.Request("worldboss_info")["uid"]);
			Assert.True(s.RunUntil(() => ui.gameObject.activeSelf));
			Assert.Equal("Stone dragon", ui._label_monster_name.text);
			Assert.Equal("25%", ui._label_left_blood.text);
			Assert.Equal("3", ui._label_cd_time_text.text);

			ui.OnClickEnterWorldBoss();
			s.Request("worldboss_start");
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "WorldBoss_Lair" && !LoadingUI.Instance.IsLoading));
			Assert.Equal(BattleTypeEnum.kWorldBoss, AdvQuestUI.Instance.AdvBattleType);
			Character hero = null;
			Character dragon = null;
			Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && Fights(hero)
				&& (dragon = WorldBossBattleManager.Instance.WorldBossCharacter) != null && Fights(dragon) && AdvQuestUI.Instance.gameObject.activeInHierarchy), Logged(s));
			// The blows land as the clips' attack events would land them: the hero's on the
			// dragon, then the dragon's on the hero.
			dragon.SetDamageHP(hero, null, 500, false);
			Assert.Equal(2000, (int)dragon._hp);
			hero.SetDamageHP(dragon, null, (int)hero._hp, false);
			Assert.True(s.RunUntil(() => AdvQuestFail.Instance.gameObject.activeSelf), Logged(s));
			AdvQuestFail.Instance.OnOkButtonClick();
			JObject end = s.Request("worldboss_end");
			Assert.Equal(ClientSocket.Instance._loginResult.userID, (string)end["uid"]);
			Assert.Equal(500, (int)end["damage"]);

			s.Request("worldboss_info", 1);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && ui.gameObject.activeSelf && ui._label_left_blood.text == "0%"), Logged(s));
			ui.OnClickEnterWorldBoss();
			Assert.Equal(dead, MessageBoxUI.Instance._message.text);
			Assert.Equal(1, s.Count("worldboss_start"));
			Assert.True(s.Exceptions.Count == 0, Logged(s));
		}
	}

	/// <summary>
	/// The world boss screen's ranking shows its first page; scrolled past its end, it asks
	/// once for the next page while the reply is pending, and an empty next page keeps the rows.
	/// </summary>
	[Fact]
	public void WorldBossRankingAsksOnceForTheNextPageAndKeepsItsRows()
	{
		using (GameSession s = Session())
		{
			string me = UserInfo.Instance.UserInfoData.nickname;
			Answer(s, (name, body) =>
				name == "worldboss_info" ? new S2C_WorldBoss_Info { level = 1, BossID = 2001, leftHp = 2500, leftTime = 600, canbattlenum = 3, killer = "" }
				: name == "worldboss_rank" ? new S2C_WorldBossRankList { world_boss_rank_list = (int)body["start_rank"] > 1 ? new Rank_Info[0]
					: new[] { new Rank_Info { rank = 1, nickname = me, level = 1 }, new Rank_Info { rank = 2, nickname = "Second", level = 1 } } } : (object)null);
			Ready(s);
			BattleArt("Dragon");
			Scenes.Add<FightRankUI>(Ngui, "FightRankUI");
			WorldBossUI ui = Scenes.Add<WorldBossUI>(Ngui, "WorldBossUI", w => w._rankMySlotUI = Scenes.Add<FightRankSlotUI>(w.gameObject, "MyRank", r => r.gameObject.AddComponent<UIDragCamera>()));
			s.Frames(1);

			PvpModeUI.Instance.OnClickWorldBossUI();
			Assert.True(s.RunUntil(() => ui._rankGrid.GetComponentsInChildren<FightRankSlotUI>().Length == 2));
			ui._fightRankDraggableCamera.transform.localPosition = new Vector3(0f, -6800f, 0f);
			s.Frames(5);
			Assert.Equal(51, (int)s.Request("worldboss_rank", 1)["start_rank"]);
			s.RunUntil(() => !PacketManager.Instance.IsWaitPacket(PacketType.WorldBoss_Rank), 3);
			Assert.Equal(2, s.Count("worldboss_rank"));
			Assert.Equal(new[] { me, "Second" }, ui._rankGrid.GetComponentsInChildren<FightRankSlotUI>().Select(r => r._label_NickName.text));
			Assert.True(s.Exceptions.Count == 0, Logged(s));
		}
	}

	/// <summary>
	/// The town's invasion boss icon opens the bosses found and asks for the scrolls and
	/// the boss list; each boss shows its hit points. A beaten boss is claimed from its row. The
	/// player's own live boss opens its details, and entering it with a scroll sends the boss and
	/// loads its camp with the party and the boss; the hero's blow fells the boss, the end sends
	/// the boss, the damage and the hit points left, and the player is back in town.
	/// </summary>
	[Fact]
	public void InvasionBossIsClaimedOrFoughtToItsEnd()
	{
		using (GameSession s = Session())
		{
			string me = UserInfo.Instance.UserInfoData.kakaoid;
			InvasionBossInfo live = new InvasionBossInfo { boss_userid = me, seq = 1, disCover = "Me", bossid = 1, bossHP = 6000, remainingTime = 3600 };
			InvasionBossInfo beaten = new InvasionBossInfo { boss_userid = me, seq = 2, disCover = "Me", bossid = 1, bossHP = 0, remainingTime = 600 };
			Answer(s, (name, body) =>
				name == "invasionboss_info" ? new S2C_InvasionBossInfo { remainTime = 3600, killAllCount = 2, bossinfo = new[] { live, beaten } }
				: name == "item_inven" ? new S2C_Item_Inven { item_inven_count = 50, item = new[] { new ItemInfo { uid = 9, item_table_id = 9004, stack_count = 1 } } }
				: name == "invasionboss_rank" ? new S2C_InvasionBossRank { bossrank = new Bossrank[0] }
				: name == "invasionboss_start" ? new S2C_InvasionBossStartBattle { result = 0 }
				: name == "invasionboss_end" ? new S2C_InvasionBossBattleEnd() : (object)null);
			Ready(s);
			BattleArt("Knight", "Raider");
			InvasionBossUI ui = Scenes.Add<InvasionBossUI>(Ngui, "InvasionBossUI", i => i._BossInfoSlot = Scenes.Add<InvasionBossSlotUI>(i.gameObject, "Boss"));
			Scenes.Add<InvasionBossDetailUI>(Ngui, "InvasionBossDetailUI");
			Scenes.Add<InvasionRank>(Ngui, "InvasionRank");
			InvasionBossTownIcon icon = Scenes.Add<InvasionBossTownIcon>(Ngui, "InvasionBossIcon");
			// The invasion bosses' monsters, as the town read them when it placed the boss.
			MonsterTable.Instance.ReadFile("MonsterTable_81001");
			s.Frames(1);

			icon.OnObjectClick();
			s.Request("invasionboss_info");
			InvasionBossSlotUI[] rows = null;
			Assert.True(s.RunUntil(() => (rows = ui.GetComponentsInChildren<InvasionBossSlotUI>()).Length == 2 && rows[1]._label_HP.text != string.Empty));
			Assert.Equal("HP:6000/12000", rows[0]._label_HP.text);
			Assert.Equal("50%", rows[0].hpLabel.text);
			Assert.Equal("HP:0/12000", rows[1]._label_HP.text);

			rows[1].OnEnterBtnClick();
			JObject claim = s.Request("invasionboss_reward");
			Assert.Equal(2, (int)claim["seq"]);

			rows[0].OnEnterBtnClick();
			Assert.True(InvasionBossDetailUI.instance.gameObject.activeSelf);
			Assert.True(InvasionBossDetailUI.instance.inviteBtn.activeSelf);
			InvasionBossDetailUI.instance.OnClickEnterBoss();
			JObject start = s.Request("invasionboss_start");
			Assert.Equal(1, (int)start["bossid"]);
			Assert.Equal(1, (int)start["seq"]);
			Assert.Equal(me, (string)start["boss_userid"]);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Invasion_Camp" && !LoadingUI.Instance.IsLoading));
			Character hero = null;
			Character raider = null;
			Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && Fights(hero)
				&& (raider = WorldBossBattleManager.Instance.WorldBossCharacter) != null && Fights(raider) && AdvQuestUI.Instance.gameObject.activeInHierarchy), Logged(s));
			Assert.Equal(6000, (int)raider._hp);
			// The hero's blow lands as the clip's attack event would land it.
			raider.SetDamageHP(hero, null, 6000, false);
			JObject end = s.Request("invasionboss_end");
			Assert.Equal(1, (int)end["bossid"]);
			Assert.Equal(1, (int)end["seq"]);
			Assert.Equal(me, (string)end["boss_userid"]);
			Assert.Equal(0, (int)end["bossLeftHP"]);
			Assert.Equal(6000, (int)end["harm"]);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading, 20), Logged(s));
			Assert.True(s.Exceptions.Count == 0, Logged(s));
		}
	}
}
