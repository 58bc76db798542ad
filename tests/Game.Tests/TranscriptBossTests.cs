using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// D10.5: the co-op transcript boss, from the trial hub: the bosses' rooms, a join, and the
/// battle server the join names.
/// </summary>
public class TranscriptBossTests
{
	/// <summary>
	/// A player at the boss's open level with a hero in the first party, the trial hub and the
	/// transcript screens as the UI scene holds them (the boss cards, the room list with its slot
	/// prefab, the battle overlay and managers), and the second socket of the real-time battles.
	/// </summary>
	static TranscriptBossUI Ready(GameSession s)
	{
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 20;
		Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
		GiveHero(s);
		AddBattleBase();
		AddHeroScreens();
		Scenes.Add<ArenaSocket>(null, "ArenaSocket");
		Scenes.Add<CharacterManager>(null, "CharacterManager");
		Scenes.Add<PlayerManager>(Ngui, "PlayerManager");
		Scenes.Add<TranscriptBossInfo>(Ngui, "TranscriptBossInfo");
		Scenes.Add<TranscriptBossBattleManager>(Ngui, "TranscriptBossBattleManager");
		Scenes.Add<ScenarioTutorialManager>(null, "ScenarioTutorialManager", m => Scenes.Add<UILabel>((m._button_Skip = Scenes.Add<UIButton>(m.gameObject, "SkipButton")).gameObject, "Label"));
		Scenes.Add<TranscriptBossBattleUI>(Ngui, "TranscriptBossBattleUI", b => b._battleHeroSlotUI = Children<BattleHeroSlotUI>(b.gameObject, "HeroSlot", 10));
		GameObject room = Prefab<TranscriptBossRoomSlotUI>("TranscriptBossRoomSlot");
		TranscriptBossUI ui = Scenes.Add<TranscriptBossUI>(Ngui, "TranscriptBossUI", t =>
		{
			t.StaticLabels = Children<UILabel>(t.gameObject, "Static", 4);
			t.BossSlots = Children<TranscriptBossInfoSlotUI>(t.gameObject, "Boss", 4);
			t.RoomSlot = room.GetComponent<TranscriptBossRoomSlotUI>();
		});
		Engine.LevelNames.Add("Transcript_Angel");
		// The battle's cameras and move marker are art: blank placeholders.
		Engine.CreatePrefab("camera/BattleMainCamera").AddComponent<Camera>().gameObject.tag = "MainCamera";
		Engine.CreatePrefab("camera/bosscam").AddComponent<Camera>();
		Engine.CreatePrefab("Arts/Effect/UI_Targeting/fx_move_point");
		s.Frames(1);
		return ui;
	}

	/// <summary>
	/// The boss's scene: its camera.
	/// </summary>
	static void BossScene(string level)
	{
		if (level == "Transcript_Angel")
		{
			Scenes.Add<Camera>(null, "Main Camera").gameObject.tag = "MainCamera";
		}
	}

	static TranscriptBossRoomSlotInfo Room(int idx, int people)
	{
		return new TranscriptBossRoomSlotInfo { RoomIdx = idx, RoomID = 500 + idx, QuestID = 50001, CurPeoNum = people, CurPeoJoinNum = people, CurBossNum = 3 };
	}

	/// <summary>
	/// The trial hub opened from the lobby (it asks for the day's entries), then the transcript
	/// boss button; returns the room slots listed.
	/// </summary>
	static TranscriptBossRoomSlotUI[] OpenRooms(GameSession s, TranscriptBossUI ui, int count)
	{
		TownLobbyUI.Instance.OnTrialButtonClick();
		s.Request("challenge_datainfo");
		Assert.True(s.RunUntil(() => ChallengeDataInfo.Instance.ChallengeDataInfoInServer != null));
		MagicTrialUI.Instance.OnClickTransBossBtn();
		Assert.True(ui.gameObject.activeSelf);
		Assert.Equal(50001, (int)s.Request("transcript_room_info")["QuestID"]);
		TranscriptBossRoomSlotUI[] rooms = null;
		Assert.True(s.RunUntil(() => (rooms = ui.SlotParent.GetComponentsInChildren<TranscriptBossRoomSlotUI>()).Length == count));
		return rooms;
	}

	/// <summary>
	/// D10.5: the trial hub asks for the day's entries; the transcript boss button opens the boss
	/// cards and asks for the first boss's rooms, which list newest first. Joining a room sends it
	/// and, the server naming the battle server, the client connects its second socket there,
	/// loads the boss's scene and asks that server for the battle; the battle's info asks to start.
	/// </summary>
	[Fact]
	public void JoiningARoomConnectsToTheBattleServerItNames()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { TranscBossTime = 2 }
				: name == "transcript_room_info" ? new S2C_Transcript_Room_Info { Slots = new[] { Room(1, 2), Room(2, 3) } }
				: name == "transcript_room_join" ? new S2C_Transcript_Room_Join { ip = "127.0.0.1", port = s.Server.Port } : (object)null);
			TranscriptBossUI ui = Ready(s);
			Engine.LevelLoaded += BossScene;
			try
			{
				TranscriptBossRoomSlotUI[] rooms = OpenRooms(s, ui, 2);
				Assert.Equal(new[] { 2, 1 }, TranscriptBossInfo.Instance.Transcript_Room_Info.Slots.Select(r => r.RoomIdx));

				rooms[1].OnClickJoinBtn();
				JObject join = s.Request("transcript_room_join");
				Assert.Equal(501, (int)join["RoomID"]);
				Assert.Equal(50001, (int)join["QuestID"]);
				Assert.False((bool)join["IsDiamond"]);
				Assert.True(s.RunUntil(() => Application.loadedLevelName == "Transcript_Angel" && !LoadingUI.Instance.IsLoading));
				Assert.True(ArenaSocket.Instance.IsConnect());
				JObject battle = s.Request("transcript_battle_info");
				Assert.Equal(501, (int)battle["RoomID"]);
				Assert.Equal(50001, (int)battle["QuestID"]);
				Assert.Equal(ClientSocket.Instance._loginResult.userID, (string)battle["LoginUID"]);
				Assert.Equal(501, (int)s.Request("transcript_battle_start")["RoomID"]);
				// The real-time battle that the start begins is not played here.
				Clean(s, "TranscriptBossUI", "TranscriptBossInfo", "TranscriptBossRoomSlotUI", "TranscriptBossBattleManager.StartTranscriptBoss",
					"TranscriptBossBattleManager.LoadSceneComplete", "ArenaSocket.Connect", "MagicTrialUI");
			}
			finally
			{
				Engine.LevelLoaded -= BossScene;
			}
		}
	}

	/// <summary>
	/// A room of more than eight asks to pay diamonds, and its OK sends the join with diamonds; a
	/// reply of too few gems says so. A full room's reply says it is full. Neither connects to a
	/// battle server nor leaves the rooms.
	/// </summary>
	[Fact]
	public void ACrowdedRoomIsJoinedWithDiamondsAndAFullOneRefused()
	{
		using (GameSession s = Session())
		{
			string pay = Say("TranscriptBoss_EnterRome");
			string noGem = Say("Label_MsgBox_HeroUI_RandomLv_NeedGem");
			string full = Say("TranscriptBossRoomPeopleMax");
			int result = 4;
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { TranscBossTime = 1 }
				: name == "transcript_room_info" ? new S2C_Transcript_Room_Info { Slots = new[] { Room(1, 9), Room(2, 8) } }
				: name == "transcript_room_join" ? new S2C_Transcript_Room_Join { result = result, ip = "127.0.0.1", port = s.Server.Port } : (object)null);
			TranscriptBossUI ui = Ready(s);
			TranscriptBossRoomSlotUI[] rooms = OpenRooms(s, ui, 2);

			rooms[1].OnClickJoinBtn();
			Assert.Equal(pay, MessageBoxUI.Instance._message.text);
			Assert.Equal(0, s.Count("transcript_room_join"));
			Ok();
			JObject join = s.Request("transcript_room_join");
			Assert.Equal(501, (int)join["RoomID"]);
			Assert.True((bool)join["IsDiamond"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == noGem));
			MessageBoxUI.Instance.OnCloseButtonClick();

			result = 5;
			rooms[0].OnClickJoinBtn();
			Assert.False((bool)s.Request("transcript_room_join", 1)["IsDiamond"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == full));
			Assert.False(ArenaSocket.Instance.IsConnect());
			Assert.True(ui.gameObject.activeSelf);
			Assert.Equal("town_main", Application.loadedLevelName);
			Clean(s, "Transcript", "ArenaSocket", "MagicTrialUI");
		}
	}

	/// <summary>
	/// With no entries left the hub's boss button is refused and asks for no rooms. With an
	/// entry, a boss above the player's level is refused and its rooms not asked for; creating a
	/// room sends the chosen boss, and a refused creation says so and connects nowhere.
	/// </summary>
	[Fact]
	public void EntriesAndLevelGateTheBossesAndARefusedRoomConnectsNowhere()
	{
		using (GameSession s = Session())
		{
			string noEntry = Say("TranscriptBossCountFlase");
			string tooLow = Say("TranscriptBossLevelLimit");
			string refused = Say("TranscriptBoss_CreateRome");
			int entries = 0;
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { TranscBossTime = entries }
				: name == "transcript_room_info" ? new S2C_Transcript_Room_Info { Slots = new TranscriptBossRoomSlotInfo[0] }
				: name == "transcript_room_create" ? new S2C_Transcript_Room_Create { result = 2, ip = "127.0.0.1", port = s.Server.Port } : (object)null);
			TranscriptBossUI ui = Ready(s);
			TownLobbyUI.Instance.OnTrialButtonClick();
			s.Request("challenge_datainfo");
			Assert.True(s.RunUntil(() => ChallengeDataInfo.Instance.ChallengeDataInfoInServer != null));
			MagicTrialUI.Instance.OnClickTransBossBtn();
			Assert.Equal(noEntry, MessageBoxUI.Instance._message.text);
			Assert.False(ui.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			entries = 1;
			MagicTrialUI.Instance.SendChallengeData();
			s.Request("challenge_datainfo", 1);
			Assert.True(s.RunUntil(() => ChallengeDataInfo.Instance.ChallengeDataInfoInServer.TranscBossTime == 1));
			MagicTrialUI.Instance.OnClickTransBossBtn();
			s.Request("transcript_room_info");
			ui.BossSlots[1].OnClickSlot();
			Assert.Equal(string.Format(tooLow, 25), MessageBoxUI.Instance._message.text);
			Assert.Equal(50001, ui.SelectQuestType);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ui.OnClickCreateRoomBtn();
			Assert.Equal(50001, (int)s.Request("transcript_room_create")["QuestID"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == refused));
			Assert.Equal(1, s.Count("transcript_room_info"));
			Assert.False(ArenaSocket.Instance.IsConnect());
			Clean(s, "Transcript", "ArenaSocket", "MagicTrialUI");
		}
	}
}
