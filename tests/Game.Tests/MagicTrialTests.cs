using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// The magic trial, a dungeon walked room by room, from the lobby's trial button.
/// </summary>
public class MagicTrialTests
{
	/// <summary>
	/// A player at the trial's open level with a knight, the battle modes' screens and the trial's
	/// ready screen as UIScene holds it: the hero manager's first folder holding the team and trial
	/// states, six potion cards and six reward cards from the potion prefab; the battles' overlay,
	/// managers and screens and the maze's art.
	/// </summary>
	static void Ready(GameSession s, int level = 20)
	{
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = level;
		Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
		BossTests.GiveKnight(s);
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
		Scenes.Add<KnightDuelUI>(Ngui, "KnightDuelUI");
		Scenes.Add<AdvFriendListUI>(Ngui, "AdvFriendListUI", f => f._advFriendSlotUIRes = Prefab<AdvFriendSlotUI>("AdvFriendSlot"));
		BossTests.Overlay();
		BossTests.BattleArt("Knight", "Goblin", "GoblinChief", "Portal");
		Engine.CreatePrefab("Arts/Effect/fx_TrialArrow/fx_Trialarrow").AddComponent<TrialRemindArrow>();
		s.Frames(1);
	}

	/// <summary>
	/// The trial button, the hub's entry and the ready screen's start, up to the first room of the
	/// maze with the party and the hall's goblin in place; returns the hero and the goblin.
	/// </summary>
	static Character[] EnterMaze(GameSession s)
	{
		TownLobbyUI.Instance.OnTrialButtonClick();
		s.Request("challenge_datainfo");
		// The hub shows the player's record once it has come.
		Assert.True(s.RunUntil(() => ChallengeDataInfo.Instance.ChallengeDataInfoInServer != null));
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
		Assert.Equal(BattleTypeEnum.kBatttleTrial, AdvQuestUI.Instance.AdvBattleType);
		Character hero = null;
		MonsterCharacter goblin = null;
		Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && hero._currentState != null
			&& (goblin = UnityEngine.Object.FindObjectOfType<MonsterCharacter>()) != null && BossTests.Fights(goblin)
			&& AdvQuestUI.Instance.gameObject.activeInHierarchy && AdvQuestUI.Instance._questName.text == "Magic trial 1Hall"), BossTests.Logged(s));
		return new[] { hero, goblin };
	}

	/// <summary>
	/// The trial button opens the trial hub with the trial's fights and the player's tries;
	/// entering opens the ready screen, and starting sends the trial of the chosen difficulty. The
	/// server's start puts the player in its first room and loads the maze. The hall's goblin
	/// falls and the player walks through its east door into the vault, whose keeper falls: the
	/// trial's clear sends its won end, and the result shows.
	/// </summary>
	[Fact]
	public void TrialIsWonRoomByRoom()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) =>
				name == "adv_trial_start" ? new S2C_TrialStart { result = (int)TrialStartResult.kChallengeStartSuccess, room = 1, time = 600 }
				: name == "adv_trial_end" ? new S2C_TrialEnd { result = (int)TrialClearResult.kTrialClearSuccess, rewards = new TrialReward[0] } : (object)null);
			Ready(s);
			Character[] fighters = EnterMaze(s);
			Character hero = fighters[0];
			Assert.Equal(600, MagicTrialManager.Instance.totalTime);

			// The blows land as the clips' attack events would land them.
			fighters[1].SetDamageHP(hero, null, (int)fighters[1]._hp, false);
			Assert.True(s.RunUntil(() => fighters[1].IsDead));
			// The player walks to the hall's east door (a joystick drag, which the input stand-in
			// does not give: the hero is placed there).
			hero.transform.position = new Vector3(0, 0, 10);
			JObject enter = s.Request("adv_trial_enter");
			Assert.Equal(1, (int)enter["preroom"]);
			Assert.Equal(2, (int)enter["room"]);
			Character keeper = null;
			Assert.True(s.RunUntil(() => AdvQuestUI.Instance._questName.text == "Magic trial 1Vault"
				&& (keeper = UnityEngine.Object.FindObjectsOfType<MonsterCharacter>().FirstOrDefault(m => m._isBoss && !m.IsDead)) != null && BossTests.Fights(keeper)), BossTests.Logged(s));
			keeper.SetDamageHP(hero, null, (int)keeper._hp, false);
			Assert.True(s.RunUntil(() => s.Count("adv_trial_end") > 0, 20), keeper.IsDead + BossTests.Logged(s));
			Assert.True((bool)s.Request("adv_trial_end")["clear"]);
			Assert.True(s.RunUntil(() => AdvQuestResultUI.Instance.gameObject.activeSelf), BossTests.Logged(s));
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
		}
	}

	/// <summary>
	/// A trial whose clock runs out is lost: its end is sent as not cleared, and the result shows.
	/// </summary>
	[Fact]
	public void TrialIsLostWhenItsClockRunsOut()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) =>
				name == "adv_trial_start" ? new S2C_TrialStart { result = (int)TrialStartResult.kChallengeStartSuccess, room = 1, time = 3 }
				: name == "adv_trial_end" ? new S2C_TrialEnd { result = (int)TrialClearResult.kTrialClearFail, rewards = new TrialReward[0] } : (object)null);
			Ready(s);
			EnterMaze(s);
			Assert.False((bool)s.Request("adv_trial_end")["clear"]);
			Assert.True(s.RunUntil(() => AdvQuestResultUI.Instance.gameObject.activeSelf), BossTests.Logged(s));
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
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
			string belowLevel = string.Format(Say("ValueAccountLevelLimit"), 18);
			string noTries = Say("NotEnoughChallengeTime");
			string invalid = Say("kInvalidAdvIdx");
			TrialStartResult result = TrialStartResult.kNotEnoughTimes;
			Answer(s, (name, body) => name == "adv_trial_start" ? new S2C_TrialStart { result = (int)result, room = 1, time = 600 } : null);
			Ready(s, 17);
			PvpModeUI.Instance.OnClickMagic();
			Assert.Equal(belowLevel, MessageBoxUI.Instance._message.text);
			Assert.NotEqual(HeroUIConst.ContentType.kMagicTrialReady, HeroUIManager.Instance._contentType);
			MessageBoxUI.Instance.OnCloseButtonClick();

			// The player has reached the trial's level.
			s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 18;
			Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == 18));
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
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
		}
	}
}
