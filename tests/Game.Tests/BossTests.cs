using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// D10: bosses, trials and special battles, from the battle mode screen.
/// </summary>
public class BossTests
{
	/// <summary>
	/// The player's progress and hero from the server, and the battle modes' screens.
	/// </summary>
	static void Ready(GameSession s)
	{
		Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
		GiveHero(s);
		AddBattleBase();
		AddHeroScreens();
	}

	/// <summary>
	/// D10.1: the challenge button opens the challenges and asks for the player's record; with it
	/// the reached challenge opens and its ready screen shows the attempts left. A reset is
	/// refused while attempts are left. A lost challenge is sent with its id and the result shows.
	/// </summary>
	[Fact]
	public void ChallengeOpensReadiesAndSendsALoss()
	{
		using (GameSession s = Session())
		{
			string notOver = Say("ChallengeTimeIsNotOver");
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { CurChallengeID = 70001, ChallengeTimes = 2, ChallengeResetTime = 1 }
				: name == "challenge_clear" ? new S2C_ChallengeClear { ChallengeClearResult = (int)ChallengeClearResult.kChallengeClearFail, challengeID = (int)body["challengeID"] } : (object)null);
			Ready(s);
			ChallengeUI ui = Scenes.Add<ChallengeUI>(Ngui, "ChallengeUI", c => c._Object_ChallengePanel = Prefab<challengePanel>("ChallengePanel", p => p._click_collider = Scenes.Add<UIDragCamera>(p.gameObject, "Collider").gameObject));
			Scenes.Add<ChallengeBattleManager>(null, "ChallengeBattleManager");
			Scenes.Add<CharacterManager>(null, "CharacterManager");
			s.Frames(1);
			int infos = Count(s, "user_info");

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

			Engine.LevelNames.Add("Challenge_Goblin");
			ready.OnClickStart();
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Challenge_Goblin" && !LoadingUI.Instance.IsLoading));
			// The challenge's battle, its overlay up and its scene holding the party, given up.
			Scenes.Add<PlayerManager>(null, "PlayerManager");
			AdvQuestUI.Instance.gameObject.SetActive(true);
			ChallengeBattleManager.Instance.SendChallengeFail();
			JObject clear = s.Request("challenge_clear");
			Assert.Equal(70001, (int)clear["challengeID"]);
			Assert.False((bool)clear["IsChallengeSuccess"]);
			s.Request("user_info", infos);
			Assert.True(s.RunUntil(() => AdvQuestResultUI.Instance.gameObject.activeSelf));
			Clean(s, "ChallengeUI", "challengePanel", "ChallengeBattleManager.SendChallengeFail", "HeroUIStateChallenge", "AdvQuestUI.S2C", "AdvQuestResultUI");
		}
	}
}
