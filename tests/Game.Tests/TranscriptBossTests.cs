using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// The co-op transcript boss, from the trial hub: the bosses' rooms, a join, and the
/// battle server the join names.
/// </summary>
public class TranscriptBossTests
{
	/// <summary>
	/// A player at the boss's open level with a knight in the first party, the trial hub and the
	/// transcript screens as the UI scene holds them (the boss cards, the room list with its slot
	/// prefab, the battle overlay, its result and info), the second socket of the real-time
	/// battles and the battle's art.
	/// </summary>
	static TranscriptBossUI Ready(GameSession s)
	{
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 20;
		Progress(s, 10010, QuestManager.FIRST_ELITE_QUEST_INDEX);
		BossTests.GiveKnight(s);
		AddBattleBase();
		AddHeroScreens();
		BossTests.Overlay();
		BossTests.BattleArt("Knight", "Angel");
		Scenes.Add<ArenaSocket>(null, "ArenaSocket");
		Scenes.Add<TranscriptBossInfo>(Ngui, "TranscriptBossInfo");
		Scenes.Add<TranscriptBossBattleUI>(Ngui, "TranscriptBossBattleUI", b =>
		{
			b._battleHeroSlotUI = Children<BattleHeroSlotUI>(b.gameObject, "HeroSlot", 10);
			b.RankSlotUIs = Children<TranscriptBossBattleRankSlotUI>(b.gameObject, "RankSlot", 10);
			b._partyHeroSlot = Children<PartyHeroSlot>(b.gameObject, "PartyHeroSlot", 5);
			b._skillButton = Enumerable.Range(0, 4).Select(i => Scenes.Add<SkillButton>(b.gameObject, "SkillButton" + i, k => k.gameObject.AddComponent<BoxCollider>())).ToArray();
			b._accessorySkillButton = Scenes.Add<SkillButton>(b.gameObject, "AccessorySkillButton");
		});
		Scenes.Add<TranscriptBossBattleResponUI>(Ngui, "TranscriptBossBattleResponUI");
		Scenes.Add<TranscriptBossBattleResultUI>(Ngui, "TranscriptBossBattleResultUI", r => r._resultRankSlots = Children<PvpArenaResultRankSlot>(r.gameObject, "RankSlot", 10));
		GameObject room = Prefab<TranscriptBossRoomSlotUI>("TranscriptBossRoomSlot");
		TranscriptBossUI ui = Scenes.Add<TranscriptBossUI>(Ngui, "TranscriptBossUI", t =>
		{
			t.StaticLabels = Children<UILabel>(t.gameObject, "Static", 4);
			t.BossSlots = Children<TranscriptBossInfoSlotUI>(t.gameObject, "Boss", 4);
			t.RoomSlot = room.GetComponent<TranscriptBossRoomSlotUI>();
		});
		s.Frames(1);
		return ui;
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
	/// The trial hub asks for the day's entries; the transcript boss button opens the boss
	/// cards and asks for the first boss's rooms, which list newest first. Joining a room sends it
	/// and, the server naming the battle server, the client connects its second socket there,
	/// loads the boss's scene and asks that server for the battle and its start. The start makes
	/// the party, whose arena's info brings the angel; the hero's blow fells it, the damage goes
	/// to the battle server, and the server's end shows the room's ranking.
	/// </summary>
	[Fact]
	public void ARoomIsJoinedAndItsBossFoughtOnTheBattleServer()
	{
		using (GameSession s = Session())
		{
			const int me = 7;
			string nickname = UserInfo.Instance.UserInfoData.nickname;
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { TranscBossTime = 2 }
				: name == "transcript_room_info" ? new S2C_Transcript_Room_Info { Slots = new[] { Room(1, 2), Room(2, 3) } }
				: name == "transcript_room_join" ? new S2C_Transcript_Room_Join { ip = "127.0.0.1", port = s.Server.Port }
				: name == "transcript_battle_info" ? new S2C_Transcript_Battle_Info { CurMonsterCount = 1, CurBossCount = 1, CurWaves = 1 }
				: name == "transcript_battle_start" ? new S2C_Transcript_Battle_Start { UserID = me, ArenaID = 1, UserScores = new[] { new TranscriptHeroScore { name = nickname, score = 0 } } }
				: name == "transcript_battle_arena_info" ? new S2C_Transcript_Battle_Arena_Info { CurArenaOwnerID = me, MonsterInfos = new[] { new TranscriptCharacterInfo { MonsterID = 5001, TargetID = me, Hp = 20000 } }, OtherPlayerInfos = new TranscriptUserInfo[0] }
				: name == "transcript_battle_setdamage" ? new S2C_Transcript_Battle_SetDamage { attacker_uid = (int)body["attacker_uid"], target_uid = (int)body["target_uid"], damage = (int)body["damage"] }
				// The battle server relays each move to the room, its sender too.
				: name == "transcript_battle_move" ? body : (object)null);
			TranscriptBossUI ui = Ready(s);
			TranscriptBossRoomSlotUI[] rooms = OpenRooms(s, ui, 2);
			Assert.Equal(new[] { 2, 1 }, TranscriptBossInfo.Instance.Transcript_Room_Info.Slots.Select(r => r.RoomIdx));

			rooms[1].OnClickJoinBtn();
			JObject join = s.Request("transcript_room_join");
			Assert.Equal(501, (int)join["RoomID"]);
			Assert.Equal(50001, (int)join["QuestID"]);
			Assert.False((bool)join["IsDiamond"]);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Transcript_Angel" && !LoadingUI.Instance.IsLoading), BossTests.Logged(s));
			Assert.True(ArenaSocket.Instance.IsConnect());
			JObject battle = s.Request("transcript_battle_info");
			Assert.Equal(501, (int)battle["RoomID"]);
			Assert.Equal(50001, (int)battle["QuestID"]);
			Assert.Equal(ClientSocket.Instance._loginResult.userID, (string)battle["LoginUID"]);
			Assert.Equal(501, (int)s.Request("transcript_battle_start")["RoomID"]);
			Assert.True(s.RunUntil(() => s.Count("transcript_battle_arena_info") > 0), BossTests.Logged(s));
			Assert.Equal(1, (int)s.Request("transcript_battle_arena_info")["ArenaId"]);
			Character hero = null;
			Character angel = null;
			Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && BossTests.Fights(hero)
				&& (angel = UnityEngine.Object.FindObjectOfType<MonsterCharacter>()) != null && BossTests.Fights(angel)), BossTests.Logged(s));
			Assert.Equal(20000, (int)angel._hp);

			// The angel's blow fells the hero, as its clip's attack event would land it; the down panel
			// offers a revival for gems, and the battle server's answer revives the party.
			hero.SetDamageHP(angel, null, (int)hero._hp, false);
			Assert.True(s.RunUntil(() => TranscriptBossBattleResponUI.Instance.gameObject.activeSelf), BossTests.Logged(s));
			TranscriptBossBattleResponUI.Instance.OnClickCashRevirth();
			Assert.Equal(me, (int)s.Request("transcript_battle_rebirth")["UserID"]);
			Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && !hero.IsDead && BossTests.Fights(hero)), BossTests.Logged(s));
			int blows = s.Count("transcript_battle_setdamage");

			// The hero's blow lands as the clip's attack event would land it.
			angel.SetDamageHP(hero, null, 20000, false);
			JObject damage = s.Request("transcript_battle_setdamage", blows);
			Assert.Equal(me, (int)damage["attacker_uid"]);
			Assert.True((bool)damage["TargetIsMon"]);
			Assert.Equal(20000, (int)damage["damage"]);
			Assert.True(s.RunUntil(() => angel.IsDead));
			Assert.True(s.Server.Push("transcript_battle_end", new S2C_Transcript_Battle_End { RoomScore = 300 }));
			Assert.True(s.RunUntil(() => TranscriptBossBattleResultUI.Instance.gameObject.activeSelf), BossTests.Logged(s));
			Assert.Equal("300p", TranscriptBossBattleResultUI.Instance._resultRankSlots[0]._label_GetPoint.text);
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
		}
	}

	/// <summary>
	/// Another player of the room, with a single hero, fights beside the party. The battle server
	/// sends the next wave, and the client asks for the arena again: the other player's hero is
	/// hidden for the move and the wave's angel comes to fight.
	/// </summary>
	[Fact]
	public void AnotherPlayerWithOneHeroStaysThroughTheNextWave()
	{
		using (GameSession s = Session())
		{
			const int me = 7;
			const int mate = 8;
			TranscriptUserInfo other = new TranscriptUserInfo
			{
				UserID = mate, nick_name = "Mate", play_hero_index = 1, SummonHero = new SomeoneInfo[0], heroposinfo = new TranscriptCharacterInfo { Hp = 1000 },
				hero = new[] { new SomeoneInfo { uid = 1, hero_table_id = 1001, level = 1, skill_list = new System.Collections.Generic.Dictionary<int, int> { { 1101, 1 } } } }
			};
			Answer(s, (name, body) =>
				name == "challenge_datainfo" ? new S2C_ChallengeDataInfo { TranscBossTime = 2 }
				: name == "transcript_room_info" ? new S2C_Transcript_Room_Info { Slots = new[] { Room(1, 2) } }
				: name == "transcript_room_join" ? new S2C_Transcript_Room_Join { ip = "127.0.0.1", port = s.Server.Port }
				: name == "transcript_battle_info" ? new S2C_Transcript_Battle_Info { CurMonsterCount = 1, CurBossCount = 1, CurWaves = 2 }
				: name == "transcript_battle_start" ? new S2C_Transcript_Battle_Start { UserID = me, ArenaID = 1, UserScores = new[] { new TranscriptHeroScore { name = UserInfo.Instance.UserInfoData.nickname, score = 0 } } }
				: name == "transcript_battle_arena_info" ? new S2C_Transcript_Battle_Arena_Info { CurArenaOwnerID = me, MonsterInfos = new[] { new TranscriptCharacterInfo { MonsterID = 5001, TargetID = me, Hp = 20000 } }, OtherPlayerInfos = new[] { other } }
				: (object)null);
			TranscriptBossUI ui = Ready(s);
			// The other player's hero reads its guild buffs at the altar, as the UI scene holds it.
			GuildTests.AddGuildScreens(s);
			GuildTests.AddAltarTabs(s);
			OpenRooms(s, ui, 1)[0].OnClickJoinBtn();
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Transcript_Angel" && !LoadingUI.Instance.IsLoading), BossTests.Logged(s));
			Character hero = null;
			Character angel = null;
			Assert.True(s.RunUntil(() => (hero = PlayerManager.Instance.GetPlayCharacter()) != null && BossTests.Fights(hero)
				&& (angel = UnityEngine.Object.FindObjectOfType<MonsterCharacter>()) != null && BossTests.Fights(angel)
				&& CharacterManager.Instance.GetTranscriptBossCharacter(mate) != null), BossTests.Logged(s));

			// The battle server sends the next wave.
			Assert.True(s.Server.Push("transcript_battle_nextmonster", new S2C_Transcript_Battle_NextMonster()));
			Assert.True(s.RunUntil(() => s.Count("transcript_battle_arena_info") > 1), BossTests.Logged(s));
			Assert.True(s.RunUntil(() => UnityEngine.Object.FindObjectsOfType<MonsterCharacter>().Any(m => m != angel && BossTests.Fights(m))
				&& BossTests.Fights(CharacterManager.Instance.GetTranscriptBossCharacter(mate))), BossTests.Logged(s));
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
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
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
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
			Assert.True(s.Exceptions.Count == 0, BossTests.Logged(s));
		}
	}
}
