using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// D10.2: the magic trial, a dungeon walked room by room, from the lobby's trial button.
/// </summary>
public class MagicTrialTests
{
	/// <summary>
	/// The player's progress and a hero, the battle modes' screens and the trial's ready screen as
	/// UIScene holds it: the hero manager's first folder holding the team and trial states, six
	/// potion cards and six reward cards from the potion prefab; the battle's managers and screens
	/// and the maze's art. The hub opens from level 1 (the shipped rows open it later).
	/// </summary>
	static void Ready(GameSession s)
	{
		Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
		GiveHero(s);
		// The party's leader is a hero with a skill, as the fight's skill buttons take.
		Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = new[] { new { uid = 1, hero_table_id = 1001, level = 1 } },
			party = new[] { new[] { 1, 0, 0, 0, 0 }, new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(1).hero_table_id == 1001));
		AddBattleBase();
		GameObject folder = Scenes.Inactive(Ngui, "InitFolder");
		GameObject potion = Engine.CreatePrefab("Prefabs/PotionCard");
		Scenes.Add<HeroPortionCard>(potion, "Card", c => c.gameObject.AddComponent<BoxCollider>());
		HeroUIStateTeam team = Scenes.With<HeroUIStateTeam>(folder);
		Scenes.With<HeroUIStateMagicTrial>(folder, t =>
		{
			t._uiStateTeam = team;
			t._portionPrefab = potion;
			t._portionPositions = Objects(folder, "Potion", 6);
			t._selectArrows = Children<UISprite>(folder, "Arrow", 6);
			t._dropPortionPositions = Objects(folder, "Drop", 6);
			t._lblVipAutoSkills = Children<UILabel>(folder, "VipAutoSkill", 2);
		});
		Scenes.Add<HeroUIManager>(Ngui, "HeroUIManager", m => m._initFolders = new[] { folder });
		folder.SetActive(true);
		Scenes.Add<HeroTeamUI>(Ngui, "HeroTeamUI");
		Scenes.Add<HeroUIValidation>(Ngui, "HeroUIValidation");
		Scenes.Add<HeroUIDataManager>(Ngui, "HeroUIDataManager");
		Scenes.Add<KnightDuelUI>(Ngui, "KnightDuelUI");
		Scenes.Add<TownBattleUI>(Ngui, "TownBattleUI");
		Scenes.Add<BattleStartUI>(Ngui, "BattleStartUI");
		Scenes.Add<AdvFriendListUI>(Ngui, "AdvFriendListUI", f => f._advFriendSlotUIRes = Prefab<AdvFriendSlotUI>("AdvFriendSlot"));
		Scenes.Add<TrialBattleManager>(null, "TrialBattleManager");
		Scenes.Add<CharacterManager>(null, "CharacterManager");
		Scenes.Add<ChallengeBattleManager>(null, "ChallengeBattleManager");
		Scenes.Add<ScenarioTutorialManager>(null, "ScenarioTutorialManager", m =>
		{
			m._button_Skip = Scenes.Add<UIButton>(m.gameObject, "SkipButton");
			Scenes.Add<UILabel>(m._button_Skip.gameObject, "Label");
		});
		Engine.LevelNames.Add("Trial_Maze");
		// The maze's art: the monster and door models, the move marker, the room arrows and the
		// battle and boss cameras, blank placeholders.
		foreach (string model in new[] { "Goblin", "Portal", "Knight" })
		{
			GameObject prefab = Engine.CreatePrefab("Arts/Character/Prefab/" + model);
			prefab.AddComponent<Animation>();
			prefab.AddComponent<CharacterAnimationEvent>();
			prefab.AddComponent<NavMeshAgent>();
		}
		Engine.CreatePrefab("Arts/Effect/UI_Targeting/fx_move_point");
		GameObject coin = Engine.CreatePrefab("Arts/Effect/Instant_Coin/Instant_Coin");
		coin.AddComponent<DelayDestroy>();
		coin.AddComponent<InstantCoin>();
		Engine.CreatePrefab("Arts/Effect/fx_TrialArrow/fx_Trialarrow").AddComponent<TrialRemindArrow>();
		Engine.CreatePrefab("camera/BattleMainCamera").AddComponent<Camera>().gameObject.AddComponent<Animation>();
		Engine.CreatePrefab("camera/bosscam").AddComponent<Animation>();
		Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note = 1;
		s.Frames(1);
	}

	/// <summary>
	/// What the maze scene holds (its camera and the player's manager) and the parts of the battle
	/// overlay that the trial's rooms use: room arrows, party and skill slots, the joystick, the
	/// room level marks, the mood sprite and the place labels.
	/// </summary>
	static void OnMaze(string level)
	{
		if (level == "Trial_Maze")
		{
			Scenes.Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
			Scenes.Add<PlayerManager>(null, "PlayerManager");
			AdvQuestUI.Instance.arrows = new TrialRemindArrow[4];
			AdvQuestUI.Instance._partyHeroSlot = Children<PartyHeroSlot>(AdvQuestUI.Instance.gameObject, "PartyHeroSlot", 5);
			AdvQuestUI.Instance._skillButton = Enumerable.Range(0, 4).Select(i => Scenes.Add<SkillButton>(AdvQuestUI.Instance.gameObject, "SkillButton" + i, b => b.gameObject.AddComponent<BoxCollider>())).ToArray();
			AdvQuestUI.Instance._accessorySkillButton = Scenes.Add<SkillButton>(AdvQuestUI.Instance.gameObject, "AccessorySkillButton");
			AdvQuestUI.Instance._townObjectHpBar = Scenes.Add<TownObjectHpBar>(AdvQuestUI.Instance.gameObject, "TownObjectHpBar");
			AdvQuestUI.Instance._heromovejoystick = Scenes.Add<EasyJoystick>(AdvQuestUI.Instance.gameObject, "HeroMoveJoystick");
			AdvQuestUI.Instance._trialRoomProgress = Objects(AdvQuestUI.Instance.gameObject, "RoomLevel", 5);
			Scenes.Add<PlayAnim>(AdvQuestUI.Instance.gameObject, "PlayAnim", p => p.gameObject.AddComponent<UISprite>());
			foreach (string place in new[] { "_sprite01", "_sprite02", "_sprite03", "_sprite04", "back" })
			{
				Child(AdvQuestUI.Instance.gameObject, "Quest/Adv_place_info/Adv_place_info" + place);
			}
			Child(AdvQuestUI.Instance.gameObject, "Quest/PlayerPos/Player_Pos");
		}
	}

	/// <summary>
	/// D10.2: the trial button opens the trial hub with the trial's fights and the player's tries;
	/// entering opens the ready screen, and starting sends the trial of the chosen difficulty. The
	/// server's start puts the player in its first room and loads the maze. A lost trial sends its
	/// end, and the result shows.
	/// </summary>
	[Fact]
	public void TrialStartsInItsRoomAndSendsItsEnd()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) =>
				name == "adv_trial_start" ? new S2C_TrialStart { result = (int)TrialStartResult.kChallengeStartSuccess, room = 1, time = 600 }
				: name == "adv_trial_end" ? new S2C_TrialEnd { result = (int)TrialClearResult.kTrialClearFail, rewards = new TrialReward[0] } : (object)null);
			Ready(s);
			Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note = 1;
			Engine.LevelLoaded += OnMaze;
			try
			{
				TownLobbyUI.Instance.OnTrialButtonClick();
				s.Request("challenge_datainfo");
				MagicTrialUI hub = MagicTrialUI.Instance;
				Assert.True(hub.gameObject.activeSelf);
				Assert.Equal("2", hub._trialFightNumber.text);
				Assert.Equal("0/5", hub._trialLeftCount.text);

				hub.MagicTrialEnterClick();
				HeroUIStateMagicTrial ready = HeroUIStateMagicTrial.Instance;
				Assert.False(hub.gameObject.activeSelf);
				Assert.True(ready._uiTrial.activeSelf);
				Assert.EndsWith("0/5", ready.lbl_chanllengeCount.text);

				ready.OnClickStartTrial();
				JObject start = s.Request("adv_trial_start");
				Assert.Equal(40001, (int)start["trialIdx"]);
				Assert.True(s.RunUntil(() => Application.loadedLevelName == "Trial_Maze" && !LoadingUI.Instance.IsLoading));
				Assert.Equal(1, MagicTrialManager.Instance.CurrentRoomId);
				Assert.Equal(600, MagicTrialManager.Instance.totalTime);
				Assert.Equal(BattleTypeEnum.kBatttleTrial, AdvQuestUI.Instance.AdvBattleType);
				Assert.True(s.RunUntil(() => AdvQuestUI.Instance._questName.text == "Magic trial 1Hall"));

				// The hall's goblin falls and the player walks to its east door: the vault is entered.
				CharacterManager.Instance.SetCurrentStepMonsterAllDead();
				PlayerManager.Instance.GetPlayCharacter().transform.position = new Vector3(0, 0, 10);
				JObject enter = s.Request("adv_trial_enter");
				Assert.Equal(1, (int)enter["preroom"]);
				Assert.Equal(2, (int)enter["room"]);
				Assert.Equal("Magic trial 1Vault", AdvQuestUI.Instance._questName.text);

				TrialBattleManager.Instance.SendChallengeFail();
				Assert.False((bool)s.Request("adv_trial_end")["clear"]);
				Assert.True(s.RunUntil(() => AdvQuestResultUI.Instance.gameObject.activeSelf));
				Clean(s, "MagicTrialUI", "HeroUIStateMagicTrial", "TrialBattleManager", "WarpZone", "AdvQuestUI", "LoadingUI");
			}
			finally
			{
				Engine.LevelLoaded -= OnMaze;
			}
		}
	}

	/// <summary>
	/// Below the trial's open level the trial button says so and opens no ready screen. A start
	/// the server refuses for want of tries, or for an unknown trial, says why and leaves the
	/// player on the ready screen in town: no maze is loaded.
	/// </summary>
	[Fact]
	public void ATrialBelowItsLevelOrRefusedIsNotEntered()
	{
		using (GameSession s = Session())
		{
			string belowLevel = Say("ValueAccountLevelLimit");
			string noTries = Say("NotEnoughChallengeTime");
			string invalid = Say("kInvalidAdvIdx");
			TrialStartResult result = TrialStartResult.kNotEnoughTimes;
			Answer(s, (name, body) => name == "adv_trial_start" ? new S2C_TrialStart { result = (int)result, room = 1, time = 600 } : null);
			Ready(s);
			PvpModeUI.Instance.OnClickMagic();
			Assert.Equal(belowLevel, MessageBoxUI.Instance._message.text);
			Assert.NotEqual(HeroUIConst.ContentType.kMagicTrialReady, HeroUIManager.Instance._contentType);
			MessageBoxUI.Instance.OnCloseButtonClick();

			Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note = 1;
			PvpModeUI.Instance.OnClickMagic();
			HeroUIStateMagicTrial ready = HeroUIStateMagicTrial.Instance;
			Assert.True(ready._uiTrial.activeSelf);

			ready.OnClickStartTrial();
			s.Request("adv_trial_start");
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == noTries));
			MessageBoxUI.Instance.OnCloseButtonClick();
			result = TrialStartResult.kInvalidChallengeID;
			ready.OnClickStartTrial();
			s.Request("adv_trial_start", 1);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == invalid));
			s.Frames(5);
			Assert.Equal("town_main", Application.loadedLevelName);
			Assert.True(ready._uiTrial.activeSelf);
			Assert.NotEqual(BattleTypeEnum.kBatttleTrial, BattleManager.Instance.GetCurrentBattleType());
			Clean(s, "MagicTrialUI", "HeroUIStateMagicTrial", "TrialBattleManager");
		}
	}
}
