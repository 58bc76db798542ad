using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The town's buildings (collect, upgrade, craft, skill, placement), the castle's
/// guardians and the town battles.
/// </summary>
public class TownTests
{
	const int kCastleUid = 1, kTreeUid = 11, kMineUid = 21;
	static readonly string[] Arts = { "Castle", "Tree", "Mine", "Skin", "Magic", "Forge" };

	static object Building(int uid, int tableId, int place, int made = 0, int stored = 0, int buildEnd = 0, int skill = 0)
	{
		return new { uid, town_object_table_id = tableId, town_place_index = place, current_make_point = made, save_point = stored, build_end_time_seconds = buildEnd, skill_index = skill };
	}

	/// <summary>
	/// The town info reply (S2C_Town_Info's shape) with these buildings.
	/// </summary>
	static object TownReply(bool occupy, params object[] buildings)
	{
		return new
		{
			PlunderOccupy = 0, plunder_time = 0, target_uid = occupy ? "1000009" : string.Empty, occupy, nickname = occupy ? "Raider" : string.Empty,
			Fightingcapacity = 0, town_table_id = 1, town_objects = buildings, protective_time_seconds = 0, id = 1
		};
	}

	/// <summary>
	/// A town holds one building of each type (the castle at its own place).
	/// </summary>
	static object[] Buildings(int mineMade = 40, int mineStored = 100, int mineBuildEnd = 0, int mineTableId = 21, int mineSkill = 0)
	{
		return new object[]
		{
			Building(kCastleUid, 1, 5), Building(kTreeUid, 11, 0), Building(kMineUid, mineTableId, 1, mineMade, mineStored, mineBuildEnd, mineSkill),
			Building(31, 31, 2), Building(41, 41, 3), Building(51, 51, 4)
		};
	}

	/// <summary>
	/// A model's art (a blank placeholder here) with its clips and the animation-event script that
	/// its prefab carries.
	/// </summary>
	static void Model(string path)
	{
		GameObject model = Engine.CreatePrefab(path);
		model.AddComponent<Animation>();
		model.AddComponent<CharacterAnimationEvent>();
	}

	/// <summary>
	/// What the town scene and the UI scene hold for the buildings (the anchors, the building art
	/// and the building screens); then the town info arrives with these buildings
	/// and the lobby puts them up.
	/// </summary>
	static Dictionary<string, Func<JObject, object>> BuildTown(GameSession s, Func<object> town, Func<object[]> guardians = null)
	{
		foreach (string art in Arts)
		{
			Model("Arts/Town/Objects/" + art);
		}
		// The castle's guardian model, shown on the guardian screen.
		Model("Arts/Character/Prefab/Guardian_Stone");
		GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
		Scenes.Add<TownObjectInfoUI>(ngui, "TownObjectInfoUI", ui =>
		{
			ui._makeItemSlotRes = Screens.Prefab<MakeItemSlotUI>("MakeItemSlot");
			ui._makeItemTables = new UITable[6];
			ui._makeItemTableLevelLabel = new UILabel[6];
			ui._tabToggle = new UIToggle[6];
			for (int i = 0; i < 6; i++)
			{
				ui._makeItemTables[i] = Scenes.Add<UITable>(ui.gameObject, "MakeItemTable" + i);
				ui._makeItemTableLevelLabel[i] = Scenes.Add<UILabel>(ui.gameObject, "Level" + i);
				ui._tabToggle[i] = Scenes.Add<UIToggle>(ui.gameObject, "Tab" + i);
			}
		});
		Scenes.Add<TownCastleInfoUI>(ngui, "TownCastleInfoUI", ui =>
		{
			ui._immediateButton = Scenes.Add<UIButton>(ui.gameObject, "UpgradeImmediate");
			Scenes.Add<UILabel>(ui._immediateButton.gameObject, "StaticLabel_developing_UpgradeImmediate");
			ui._upgradeCancelButton = Scenes.Add<UIButton>(ui.gameObject, "UpgradeCancel");
			Scenes.Add<UILabel>(ui._upgradeCancelButton.gameObject, "StaticLabel_developing_UpgradeCancel");
			ui._staticLabel_CastleObjectInfo_Tip = Widgets(ui.gameObject, 3);
			ui._guardianSlots = Screens.Children<GuardianSlotUI>(ui.gameObject, "GuardianSlot", 4);
			ui._spritePlaceHeros = Screens.Children<UISprite>(ui.gameObject, "PlaceHero", 5);
			ui._spritePlaceHeroSlot1Grades = Screens.Children<UISprite>(ui.gameObject, "PlaceHeroGrade", 5);
		});
		Scenes.Add<TownGateInfoUI>(ngui, "TownGateInfoUI");
		Scenes.Add<TownObjectUpgradeUI>(ngui, "TownObjectUpgradeUI");
		Scenes.Add<TownObjectPlacementUI>(ngui, "TownObjectPlacementUI", ui =>
		{
			ui._typeToggles = Screens.Children<UIToggle>(ui.gameObject, "TypeTab", 5);
			foreach (UIToggle tab in ui._typeToggles)
			{
				tab.group = 2;
				tab.onChange.Add(new EventDelegate(ui, "OnTypeChanged"));
			}
			ui._arrows = Screens.Children<UISprite>(ui.gameObject, "Arrow", 10);
		});
		Scenes.Add<GuardianInfoUI>(ngui, "GuardianInfoUI");
		Scenes.Add<GuardianUpgradeUI>(ngui, "GuardianUpgradeUI");

		Dictionary<string, Func<JObject, object>> replies = new Dictionary<string, Func<JObject, object>>();
		replies["town_info"] = body => town();
		replies["guardian_list"] = body => new { uid = (string)body["uid"], guardian_list = guardians != null ? guardians() : new object[0] };
		replies["event_list"] = body => new S2C_Event_List { event_list = new ActiveEventInfo[0], boost_rate = new BoostRate[0] };
		s.Server.Reply = (name, body) => replies.ContainsKey(name) ? replies[name](body) : null;
		UserInfo.Instance.Send_C2S_Event_List();
		TownInfo.Instance.Send_C2S_TownInfo(false);
		Assert.True(s.RunUntil(() => TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kMine) != null), "the lobby put up no buildings");
		Assert.True(s.RunUntil(() => UserInfo.Instance._eventList.event_list != null));
		return replies;
	}

	/// <summary>
	/// A tap on a building's full store icon collects what it made: the client sends the
	/// building's uid, and the reply moves the made points into the building's store. A tap on
	/// the building while its collect clip plays is ignored; once the clip is over, a tap opens it.
	/// </summary>
	[Fact]
	public void TappingABuildingsIconCollectsWhatItMade()
	{
		using (GameSession s = new GameSession())
		{
			BuildTown(s, () => TownReply(false, Buildings()))["town_object_savepoint"] = body => new S2C_Town_Object_SavePoint { uid = (int)body["uid"], save_point = 140 };

			TownObject mine = TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kMine);
			// The building's collect clip, which the icon's tap plays.
			mine.GetComponent<Animation>().AddClip(new AnimationClip { length = 0.5f }, "damage");
			mine._objectUI.OnClickTownObjectIcon();
			mine._objectUI.OnObjectClick();

			Assert.Equal(kMineUid, (int)s.Request("town_object_savepoint")["uid"]);
			Assert.True(s.RunUntil(() => TownInfo.Instance.GetTownObjectInfo(kMineUid).save_point == 140));
			Assert.Equal(0, TownInfo.Instance.GetTownObjectInfo(kMineUid).current_make_point);
			Assert.Equal("40", mine._objectUI._label_SavePoint.text);
			Assert.False(TownObjectInfoUI.Instance.gameObject.activeSelf);
			Assert.True(s.RunUntil(() => !mine.IsPlayingAni("damage")));
			OpenBuilding(s, TownObjectTypeEnum.kMine);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// While the town is occupied, a tap on the icon offers the ransom and revenge
	/// instead of collecting; paying the ransom sends the occupier's uid and, on the server's yes,
	/// the town comes back free.
	/// </summary>
	[Fact]
	public void AnOccupiedTownCollectsNothingUntilItsRansomIsPaid()
	{
		using (GameSession s = new GameSession())
		{
			bool occupied = true;
			BuildTown(s, () => TownReply(occupied, Buildings()))["town_capture_freedom"] = body => new S2CRansom { result = 0 };
			MessageBoxUI.Instance.ShowBox = Scenes.Add<OccupyMessage>(MessageBoxUI.Instance.gameObject, "OccupyMessage");
			int sent = s.Requests().Count;

			TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kMine)._objectUI.OnClickTownObjectIcon();
			s.Frames(5);

			Assert.True(MessageBoxUI.Instance.ShowBox.gameObject.activeSelf);
			Assert.DoesNotContain(s.Requests().Skip(sent), r => r.Key == "town_object_savepoint");

			occupied = false;
			int townInfos = s.Count("town_info");
			MessageBoxUI.Instance.ShowBox.On_OK();
			Assert.Equal("1000009", (string)s.Request("town_capture_freedom")["target_uid"]);
			s.Request("town_info", townInfos);
			Assert.True(s.RunUntil(() => !TownInfo.Instance.TownInfoData.occupy));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// Tapping a building opens its screen; Upgrade shows the cost screen, whose button sends
	/// the normal upgrade; on success the client asks again for the gold, the items and the town,
	/// whose reply starts the build timer on the screen.
	/// </summary>
	[Fact]
	public void UpgradingABuildingStartsItsBuild()
	{
		using (GameSession s = new GameSession())
		{
			int buildEnd = 0;
			BuildTown(s, () => TownReply(false, Buildings(0, 0, buildEnd)))["town_object_upgrade_normal"] = body =>
			{
				buildEnd = 60;
				return new S2C_UpgradeTownObject { result = (int)UpgradeTownObjectResult.kSuccess, uid = (int)body["uid"] };
			};

			TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kMine).ClickTownObject();
			Assert.True(s.RunUntil(() => TownObjectInfoUI.Instance.gameObject.activeSelf, 2), string.Join("\n", s.Exceptions));
			TownObjectInfoUI.Instance.Upgrade();
			Assert.True(TownObjectUpgradeUI.Instance.gameObject.activeSelf);
			int sent = s.Requests().Count;
			TownObjectUpgradeUI.Instance.OnClickUpgrade();

			JObject body = s.Request("town_object_upgrade_normal");
			Assert.Equal(kMineUid, (int)body["uid"]);
			Assert.False((bool)body["IsUseGem"]);
			s.Request("town_info", 2);
			Assert.True(s.RunUntil(() => TownInfo.Instance.GetTownObjectInfo(kMineUid).build_end_time_seconds > 0));
			Assert.False(TownObjectUpgradeUI.Instance.gameObject.activeSelf);
			Assert.True(TownObjectInfoUI.Instance._upgradeCancelButton.gameObject.activeSelf);
			Assert.Contains(s.Requests().Skip(sent), r => r.Key == "user_info");
			Assert.Contains(s.Requests().Skip(sent), r => r.Key == "item_inven");
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	static void OpenBuilding(GameSession s, TownObjectTypeEnum type)
	{
		TownLobbyUI.Instance.GetTownObject(type).ClickTownObject();
		Assert.True(s.RunUntil(() => TownObjectInfoUI.Instance.gameObject.activeSelf, 2), "the building's screen did not open");
	}

	/// <summary>
	/// Finishing a running upgrade now costs the share of UpJewelCount that the time left is
	/// of the upgrade time, rounded up (5 gems, 60 s, about 30 s left: 3); on the server's yes the
	/// building takes its next grade and the timer stops.
	/// </summary>
	[Fact]
	public void FinishingAnUpgradeNowCostsTheTimeLeftInGems()
	{
		using (GameSession s = new GameSession())
		{
			BuildTown(s, () => TownReply(false, Buildings(0, 0, 30)))["town_object_upgrade_cash"] = body =>
				new S2C_ImmediateUpgradeTownObject { result = 0, uid = (int)body["uid"], town_object_table_id = 22 };
			OpenBuilding(s, TownObjectTypeEnum.kMine);
			Assert.True(TownObjectInfoUI.Instance._immediateButton.gameObject.activeSelf);

			TownObjectInfoUI.Instance.UpgradeImmediateClick();
			Assert.Equal("Finish the upgrade now for 3 gems?", MessageBoxUI.Instance._message.text);
			int sent = s.Requests().Count;
			Screens.Ok();

			Assert.Equal(kMineUid, (int)s.Request("town_object_upgrade_cash")["uid"]);
			Assert.True(s.RunUntil(() => TownInfo.Instance.GetTownObjectInfo(kMineUid).town_object_table_id == 22));
			Assert.Equal(0, TownInfo.Instance.GetTownObjectInfo(kMineUid).build_end_time_seconds);
			Assert.Equal(2, TownInfo.Instance.GetTownObjectInfo(kMineUid).tableData.Grade);
			s.Request("user_info", 1);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// Refusals: an upgrade the server refuses for gold shows the reason and keeps the cost
	/// screen; a cancel the server finds already complete shows the reason and asks for the town
	/// again.
	/// </summary>
	[Fact]
	public void RefusedUpgradeAndCancelShowTheReason()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings(0, 0, 30)));
			replies["town_object_upgrade_normal"] = body => new S2C_UpgradeTownObject { result = (int)UpgradeTownObjectResult.kNotEnoughGold, uid = (int)body["uid"] };
			replies["town_object_upgrade_cancel"] = body => new S2C_TownObjectUpgradeCancel { result = (int)TownObjectUpgradeCancelResult.kAlreadyCompleate, uid = (int)body["uid"] };
			OpenBuilding(s, TownObjectTypeEnum.kTree);

			TownObjectInfoUI.Instance.Upgrade();
			TownObjectUpgradeUI.Instance.OnClickUpgrade();
			Assert.Equal(kTreeUid, (int)s.Request("town_object_upgrade_normal")["uid"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "Not enough gold"));
			Assert.True(TownObjectUpgradeUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();
			// The cost screen's gem button pays in gems instead.
			TownObjectUpgradeUI.Instance.OnClickUpgradeGem();
			Assert.True((bool)s.Request("town_object_upgrade_normal", 1)["IsUseGem"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance.gameObject.activeSelf));
			MessageBoxUI.Instance.OnCloseButtonClick();
			TownObjectUpgradeUI.Instance.Hide();
			TopInfoUI.Instance.OnBackButtonClick();

			int townInfos = s.Count("town_info");
			OpenBuilding(s, TownObjectTypeEnum.kMine);
			TownObjectInfoUI.Instance.UpgradeCancelClick();
			Screens.Ok();
			Assert.Equal(kMineUid, (int)s.Request("town_object_upgrade_cancel")["uid"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "The upgrade is already complete"));
			s.Request("town_info", townInfos);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// In placement mode a tap on a building's place moves the picked building type (the
	/// mine's tab) there and the building there to the mine's old place; a tap on the castle moves
	/// nothing; saving sends the whole layout and gives the lobby back.
	/// </summary>
	[Fact]
	public void RearrangingTheTownSwapsTwoBuildingsAndSavesTheLayout()
	{
		using (GameSession s = new GameSession())
		{
			BuildTown(s, () => TownReply(false, Buildings()))["town_object_place"] = body => body.ToObject<S2C_TownObjectPlacement>();
			TownObject tree = TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kTree);
			TownObject mine = TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kMine);
			Vector3 minePosition = mine.transform.position;

			TownLobbyUI.Instance.OnPlacementButtonClick();
			Assert.True(TownObjectPlacementUI.Instance.gameObject.activeSelf);
			TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kCastle).ClickTownObject();
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance.gameObject.activeSelf, 2));
			MessageBoxUI.Instance.OnCloseButtonClick();
			TownObjectPlacementUI.Instance._typeToggles[1].SendMessage("OnClick");
			tree.ClickTownObject();
			Assert.True(s.RunUntil(() => tree._info.town_place_index == 1, 2));
			Assert.Equal(0, mine._info.town_place_index);
			Assert.Equal(minePosition, tree.transform.position);

			TownObjectPlacementUI.Instance.OnClickSave();
			JArray objects = (JArray)s.Request("town_object_place")["objects"];
			Assert.Equal(6, objects.Count);
			Assert.Contains(objects, o => (int)o["uid"] == kTreeUid && (int)o["place_index"] == 1);
			Assert.Contains(objects, o => (int)o["uid"] == kMineUid && (int)o["place_index"] == 0);
			Assert.False(TownObjectPlacementUI.Instance.gameObject.activeSelf);
			Assert.Equal(TopInfoUI.TopInfoUIState.kTownLobby, TopInfoUI.Instance._state);
			Assert.Equal(1, TownInfo.Instance.GetTownObjectInfo(kTreeUid).town_place_index);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The castle screen shows the town's guardian that the server gave at login; its upgrade
	/// screen sends the upgrade, whose timer the guardian screen then shows; finishing it now first
	/// asks the server's gem price, and the yes sends the finish, after which the client asks for
	/// the guardians again and gets the next grade.
	/// </summary>
	[Fact]
	public void UpgradingAGuardianAndFinishingItNow()
	{
		using (GameSession s = new GameSession())
		{
			int guardian = 1001;
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()),
				() => new object[] { new { table_id = guardian, level = 1, is_upgrade = false, upgrade_end_seconds = 0 } });
			replies["guardian_upgrade"] = body => new S2C_Guardian_Upgrade { result = 0, table_id = (int)body["table_id"], upgrade_end_seconds = 60 };
			replies["guardian_upgrade_immediate_gem"] = body => new S2C_Guardian_Upgrade_Immediate_Gem { table_id = (int)body["table_id"], immediate_gem_count = 7 };
			replies["guardian_upgrade_immediate"] = body =>
			{
				guardian = 1002;
				return new S2C_Guardian_Upgrade_Immediate { result = 0, table_id = (int)body["table_id"] };
			};
			TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kCastle).ClickTownObject();
			Assert.True(s.RunUntil(() => TownCastleInfoUI.Instance.gameObject.activeSelf, 2), string.Join("\n", s.Exceptions));
			TownCastleInfoUI.Instance._guardianSlots[0].OnSlotClick();
			Assert.True(GuardianInfoUI.Instance.gameObject.activeSelf);
			Assert.Same(TownInfo.Instance.GuardianList.guardian_list[0], GuardianInfoUI.Instance.Info);
			Assert.Equal("Lv1", GuardianInfoUI.Instance._label_Level.text);

			GuardianInfoUI.Instance.UpgradeClick();
			Assert.True(GuardianUpgradeUI.Instance.gameObject.activeSelf);
			GuardianUpgradeUI.Instance.OnClickUpgrade();
			JObject body = s.Request("guardian_upgrade");
			Assert.Equal(1001, (int)body["table_id"]);
			Assert.False((bool)body["IsUseGem"]);
			Assert.True(s.RunUntil(() => GuardianInfoUI.Instance.gameObject.activeSelf));
			Assert.True(GuardianInfoUI.Instance.Info.is_upgrade);
			Assert.True(GuardianInfoUI.Instance._label_UpgradeTime.gameObject.activeSelf);

			GuardianInfoUI.Instance.UpgradeImmediateClick();
			Assert.Equal(1001, (int)s.Request("guardian_upgrade_immediate_gem")["table_id"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "Finish the upgrade now for 7 gems?"));
			int lists = s.Count("guardian_list");
			Screens.Ok();
			Assert.Equal(1001, (int)s.Request("guardian_upgrade_immediate")["table_id"]);
			s.Request("guardian_list", lists);
			Assert.True(s.RunUntil(() => TownInfo.Instance.GuardianList.guardian_list.Length == 1 && TownInfo.Instance.GuardianList.guardian_list[0].table_id == 1002));
			Assert.Equal(2, TownInfo.Instance.GuardianList.guardian_list[0]._tableData.Grade);
			Assert.True(s.RunUntil(() => GuardianInfoUI.Instance._lblGrade.text == "2"), "the open guardian screen kept the old grade");
			Assert.False(GuardianInfoUI.Instance._label_UpgradeTime.gameObject.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The castle screen, opened from the castle, counts the fight point of the party's heroes
	/// (the knight leading it) and the make bonus that point gives.
	/// </summary>
	[Fact]
	public void TheCastleScreenCountsThePartysFightPoint()
	{
		using (GameSession s = new GameSession())
		{
			GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			BuildTown(s, () => TownReply(false, Buildings()))["hero_inven"] = body =>
				new { hero_inven_count = 50, hero = account.heroes, party = new[] { new[] { 901, 0, 0, 0, 0 }, new int[5], new int[5] }, hero_master_ids = new int[0] };
			HeroInven.Instance.Send_C2S_Hero_Inven();
			Assert.True(s.RunUntil(() => HeroInven.Instance.HeroInvenData.party[0][0] == 901));

			TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kCastle).ClickTownObject();
			Assert.True(s.RunUntil(() => TownCastleInfoUI.Instance.gameObject.activeSelf, 2), string.Join("\n", s.Exceptions));
			int power = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.GetHeroInfo(901));
			Assert.True(power > 0);
			Assert.Equal(power.ToString(), TownCastleInfoUI.Instance.FightPointLabel.text);
			Assert.Equal(HeroUIDataManager.Instance.GetHeroFightRatioPlus(power) + "%", TownCastleInfoUI.Instance.PlusPercentageLabel.text);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// A rare guardian among the town's guardians walks at the castle once the town info puts
	/// the castle up again, and stays there.
	/// </summary>
	[Fact]
	public void TheCastleKeepsItsRareGuardian()
	{
		using (GameSession s = new GameSession())
		{
			BuildTown(s, () => TownReply(false, Buildings()), () => new object[]
			{
				new { table_id = 1001, level = 1, is_upgrade = false, upgrade_end_seconds = 0 },
				new { table_id = 6001, level = 1, is_upgrade = false, upgrade_end_seconds = 0 }
			});
			Screens.AddOptions(Screens.Ngui);
			TownInfo.Instance.Send_C2S_Guardian_List(ClientSocket.Instance._loginResult.userID);
			Assert.True(s.RunUntil(() => TownInfo.Instance.GuardianList.guardian_list.Length == 2));
			TownInfo.Instance.Send_C2S_TownInfo(false);

			TownObject castle = TownLobbyUI.Instance.GetTownObject(TownObjectTypeEnum.kCastle);
			Assert.True(s.RunUntil(() => castle._townCharacterList.Any(c => c._guardianInfo != null && c._guardianInfo.table_id == 6001), 2), "the rare guardian is not at the castle");
			s.Frames(2);
			Assert.True(castle._townCharacterList.Single(c => c._guardianInfo != null) != null);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// Back in the lobby, the first invasion boss still up stands in town with its icon, though
	/// the boss before it in the list is beaten and its time is over.
	/// </summary>
	[Fact]
	public void TheFirstLiveInvasionBossStandsInTown()
	{
		using (GameSession s = new GameSession())
		{
			string me = UserInfo.Instance.UserInfoData.kakaoid;
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			replies["invasionboss_info"] = body => new S2C_InvasionBossInfo
			{
				remainTime = 3600, killAllCount = 1, bossinfo = new[]
				{
					new InvasionBossInfo { boss_userid = me, seq = 1, disCover = "Me", bossid = 1, bossHP = 0, remainingTime = 0 },
					new InvasionBossInfo { boss_userid = me, seq = 2, disCover = "Me", bossid = 1, bossHP = 6000, remainingTime = 3600 }
				}
			};
			Model("Arts/Character/Prefab/Raider");
			Screens.AddOptions(Screens.Ngui);
			LinkObjects.Instance.TownObjectIcon_InvasionBoss = Screens.Prefab<InvasionBossTownIcon>("TownObjectIcon_InvasionBoss");

			TownLobbyUI.Instance.Hide();
			TownLobbyUI.Instance.Show();
			Assert.True(s.RunUntil(() => TownObject.Instance._townBoss != null, 2), "no invasion boss stands in town");
			Assert.Single(TownLobbyUI.Instance._townLobbyUI.GetComponentsInChildren<InvasionBossTownIcon>(true));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The town battle screens as the UI scene holds them: the mode screen, the battle lobby with
	/// its ranking, the raid log (its tabs wired to OnTabChanged) and the looted history.
	/// </summary>
	static TownBattleDefenceListUI BattleLobby()
	{
		GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
		Scenes.Add<PvpModeUI>(ngui, "PvpModeUI");
		Scenes.Add<TownBattleModeUI>(ngui, "TownBattleModeUI");
		GameObject lobby = Scenes.Inactive(ngui, "TownBattleLobbyUI");
		Scenes.Add<TownBattleRankUI>(lobby, "TownBattleRankUI", r => r._rankMySlotUI = Scenes.Add<RankSlotUI>(r.gameObject, "MyRank"));
		Scenes.With<TownBattleLobbyUI>(lobby, l => l._label_Save_Materiel = new UILabel[6]);
		for (int i = 0; i < 6; i++)
		{
			lobby.GetComponent<TownBattleLobbyUI>()._label_Save_Materiel[i] = Scenes.Add<UILabel>(lobby, "Save" + i);
		}
		lobby.SetActive(true);
		Scenes.Add<LootedHistoryUI>(ngui, "LootedHistoryUI");
		return Scenes.Add<TownBattleDefenceListUI>(ngui, "TownBattleDefenceListUI", ui =>
		{
			ui._slotRes = Screens.Prefab<TownBattleDefenceSlotUI>("TownBattleDefenceSlot");
			ui.Predatory = Screens.Prefab<PredatoryInfoItem>("PredatoryInfoItem");
			ui.Viewport = Scenes.Add<UIViewport>(ui.gameObject, "Viewport");
			ui._historyTab = new UIToggle[3];
			for (int i = 0; i < 3; i++)
			{
				ui._historyTab[i] = Scenes.Add<UIToggle>(ui.gameObject, "Tab" + i, t => t.group = 1);
				ui._historyTab[i].onChange.Add(new EventDelegate(ui, "OnTabChanged"));
			}
		});
	}

	/// <summary>
	/// The player, at the town battle's level (10) with these raid tickets, opens the town battle from
	/// the lobby and the raid lobby from its mode screen (which shows the raid log).
	/// </summary>
	static void OpenRaidLobby(GameSession s, Dictionary<string, Func<JObject, object>> replies, int tickets = 5)
	{
		replies["town_battle_info"] = body => new S2C_Town_Battle_Info { grade_table_id = 1001, town_battle_play_point = tickets };
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 10;
		UserInfo.Instance.SendUserInfo(false);
		Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == 10));
		TownLobbyUI.Instance.OnTownBattleLobbyClick();
		Assert.True(s.RunUntil(() => TownInfo.Instance.TownBattleInfoData != null && TownInfo.Instance.TownBattleInfoData.town_battle_play_point == tickets));
		TownBattleModeUI.Instance.OnTownBattlePVPClick();
		Assert.True(TownBattleLobbyUI.Instance.gameObject.activeSelf);
	}

	/// <summary>
	/// The defence tab of the raid log asks for the raids on the town and lists them; a
	/// revenge without a town battle ticket offers to buy keys instead of opening the battle.
	/// </summary>
	[Fact]
	public void TheDefenceLogListsTheRaidsAndRevengeNeedsATicket()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			replies["town_battle_history"] = body => new S2C_Town_Battle_History
			{
				is_attack = (bool)body["is_attack"],
				history_list = new TownBattleHistoryInfo[]
				{
					new TownBattleHistoryInfo { history_uid = 7, uid = "1000007", nickname = "Raider", destroy_object_count = 6, materiels = new LootedMateriel[0] },
					new TownBattleHistoryInfo { history_uid = 8, uid = "1000008", nickname = "Scout", destroy_object_count = 1, materiels = new LootedMateriel[0] }
				}
			};
			TownBattleDefenceListUI log = BattleLobby();
			OpenRaidLobby(s, replies, 0);

			log._historyTab[0].value = true;
			Assert.False((bool)s.Request("town_battle_history")["is_attack"]);
			Assert.True(s.RunUntil(() => log._list.Count == 2));
			Assert.False(log._staticLabel_EmptyHistory.gameObject.activeSelf);

			log._list[0].OnRevengeClick();
			Assert.Equal("No town battle ticket left. Buy keys?", MessageBoxUI.Instance._message.text);
			Assert.Same(UserInfo.Instance.gameObject, MessageBoxUI.Instance._okButtonMessage.target);
			Assert.Equal("BuyKey", MessageBoxUI.Instance._okButtonMessage.functionName);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The lobby's town battle button opens nothing below the level limit (10) and says so;
	/// from it on it opens the mode screen, which asks for the town battle info; the raid lobby
	/// opens from there, and its ranking asks for the group ranking and lists it (the player, unranked,
	/// gets no row of their own).
	/// </summary>
	[Fact]
	public void TheTownBattleOpensFromItsLevelAndListsTheRanking()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			replies["town_battle_rank_group"] = body => new S2C_Town_Battle_GroupRankList
			{
				town_battle_group_rank_list = new Rank_Info[]
				{
					new Rank_Info { rank = 1, nickname = "Raider", user_id = "1000007", point = 900, level = 30 },
					new Rank_Info { rank = 2, nickname = "Scout", user_id = "1000008", point = 500, level = 20 }
				},
				cur_rank = 0, cur_score = 0
			};
			BattleLobby();

			TownLobbyUI.Instance.OnTownBattleLobbyClick();
			Assert.Equal("The town battle opens at level 10", MessageBoxUI.Instance._message.text);
			Assert.False(TownBattleModeUI.Instance.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 10;
			UserInfo.Instance.SendUserInfo(false);
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == 10));
			int infos = s.Count("town_battle_info");
			TownLobbyUI.Instance.OnTownBattleLobbyClick();
			Assert.True(TownBattleModeUI.Instance.gameObject.activeSelf);
			s.Request("town_battle_info", infos);

			TownBattleModeUI.Instance.OnTownBattlePVPClick();
			Assert.True(TownBattleLobbyUI.Instance.gameObject.activeSelf);
			Assert.False(TownBattleModeUI.Instance.gameObject.activeSelf);
			TownBattleRankUI.Instance.Show();
			Assert.Equal(1, (int)s.Request("town_battle_rank_group")["start_rank"]);
			Assert.True(s.RunUntil(() => TownBattleRankUI.Instance.GetComponentsInChildren<RankSlotUI>(false).Length == 2));
			Assert.False(TownBattleRankUI.Instance._rankMySlotUI.gameObject.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// Each tab of the ranking shows the player's own row where the player is ranked and
	/// the not-ranked line where not: third in the group, then not ranked in the whole ranking.
	/// </summary>
	[Fact]
	public void TheRankingTabsShowTheOwnRowOrNotRanked()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			Rank_Info[] ranks =
			{
				new Rank_Info { rank = 1, nickname = "Raider", user_id = "1000007", point = 900, level = 30 },
				new Rank_Info { rank = 2, nickname = "Scout", user_id = "1000008", point = 500, level = 20 }
			};
			replies["town_battle_rank_group"] = body => new S2C_Town_Battle_GroupRankList { town_battle_group_rank_list = ranks, cur_rank = 3, cur_score = 100 };
			replies["town_battle_rank_all"] = body => new S2C_Town_Battle_RankList { town_battle_rank_list = ranks, cur_rank = 0, cur_score = 100 };
			BattleLobby();
			OpenRaidLobby(s, replies);
			TownBattleRankUI ranking = TownBattleRankUI.Instance;

			ranking.Show();
			s.Request("town_battle_rank_group");
			Assert.True(s.RunUntil(() => ranking.GetComponentsInChildren<RankSlotUI>(false).Length == 3));
			Assert.False(ranking.notInRank.gameObject.activeSelf);
			ranking.OnClickTabAll();
			s.Request("town_battle_rank_all");
			Assert.True(s.RunUntil(() => !ranking._rankMySlotUI.gameObject.activeSelf));
			Assert.True(ranking.notInRank.gameObject.activeSelf, "neither the own row nor the not-ranked line is shown");
			Assert.Equal(Screens.Say("NotInRank"), ranking.notInRank.text);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The daily town battles list the day's opponents; a refresh spends a free VIP ticket
	/// while there is one (the gold and gems are not asked again) and gems after it (they are); the
	/// half reward is claimed once.
	/// </summary>
	[Fact]
	public void DailyTownBattlesRefreshWithTicketsThenGems()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			replies["town_battle_info"] = body => new S2C_Town_Battle_Info { grade_table_id = 1001, town_battle_play_point = 5 };
			Town_Daily_Battle_List_Info[] opponents =
			{
				new Town_Daily_Battle_List_Info { uid = "1000007", nickname = "Raider", isWin = 1, castle_table_id = 1 },
				new Town_Daily_Battle_List_Info { uid = "1000008", nickname = "Scout", isWin = 0, castle_table_id = 1 }
			};
			replies["town_daily_battle_list"] = body => new S2C_Town_Daily_Battle_List { daily_list = opponents, is_get_harf_reward = true, vip_free_ticket = 1 };
			replies["town_daily_battle_list_reflesh"] = body => new S2C_Town_Daily_Battle_List_Reflesh { result = (int)TownDailyBattleListReflesh.kSuccess, daily_list = opponents };
			replies["town_daily_battle_get_reward"] = body => new S2C_Town_Daily_Battle_Get_Reward { result = (int)TownDailyBattleGetRewardResult.kSuccess_Harf_Reward };
			BattleLobby();
			TownBattleDailyListUI daily = Scenes.Add<TownBattleDailyListUI>(UIManager.Instance._nguiLayerUIRoot.gameObject, "TownBattleDailyListUI",
				ui => ui._staticLabel_toolTip = Widgets(ui.gameObject, 3));
			s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 10;
			UserInfo.Instance.SendUserInfo(false);
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == 10));
			TownLobbyUI.Instance.OnTownBattleLobbyClick();
			Assert.True(s.RunUntil(() => TownInfo.Instance.TownBattleInfoData.grade_table_id == 1001));

			TownBattleModeUI.Instance.OnTownDailyBattleClick();
			s.Request("town_daily_battle_list");
			Assert.True(s.RunUntil(() => daily.gameObject.activeSelf));
			Assert.True(daily._button_GetHarfReward.isEnabled);

			int userInfos = s.Count("user_info");
			daily.RefleshClick();
			Assert.Equal("Refresh the opponents with a free ticket?", MessageBoxUI.Instance._message.text);
			Screens.Ok();
			s.Request("town_daily_battle_list_reflesh");
			Assert.True(s.RunUntil(() => TownInfo.Instance.TownDailyBattleList.vip_free_ticket == 0));
			daily.RefleshClick();
			Assert.Equal("Refresh the opponents for 10 gems?", MessageBoxUI.Instance._message.text);
			Screens.Ok();
			s.Request("town_daily_battle_list_reflesh", 1);
			s.Request("user_info", userInfos);

			daily.GetHarfRewardClick();
			Assert.Equal(0, (int)s.Request("town_daily_battle_get_reward")["reward_type"]);
			Assert.True(s.RunUntil(() => !TownInfo.Instance.TownDailyBattleList.is_get_harf_reward));
			Assert.False(daily._button_GetHarfReward.isEnabled);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	static UILabel[] Widgets(GameObject parent, int count)
	{
		UILabel[] labels = new UILabel[count];
		for (int i = 0; i < count; i++)
		{
			labels[i] = Scenes.Add<UILabel>(parent, "Label" + i);
		}
		return labels;
	}

	/// <summary>
	/// The crafting dialog as the UI scene holds it: the material counts (one a building type),
	/// the make buttons with their colliders and the special-make button with its label.
	/// </summary>
	static MakeItemDlgUI CraftDialog()
	{
		return Scenes.Add<MakeItemDlgUI>(UIManager.Instance._nguiLayerUIRoot.gameObject, "MakeItemDlgUI", ui =>
		{
			ui._materialCount = Widgets(ui.gameObject, 5);
			ui.LabelMaterialCount = Widgets(ui.gameObject, 6);
			ui.StaticGodMakeLabel = Widgets(ui.gameObject, 5);
			ui._makeOkButton = Scenes.Add<UIButton>(ui.gameObject, "MakeOk");
			ui._makeOkButton.gameObject.AddComponent<BoxCollider>();
			ui._itemIcon = Scenes.Add<UISprite>(ui.gameObject, "ItemIcon");
			Scenes.Add<UISprite>(ui._itemIcon.gameObject, "Card_Grade");
			ui._grade = Scenes.Add<UITable>(ui.gameObject, "Grade");
			Screens.Children<UISprite>(ui._grade.gameObject, "Star", 6);
			ui.tenBut = Scenes.Add<UIButton>(ui.gameObject, "MakeTen");
			ui.tenBut.gameObject.AddComponent<BoxCollider>();
			ui._objMakeSpecialItem = Scenes.Inactive(ui.gameObject, "MakeSpecialItem");
			ui._objMakeSpecialItem.AddComponent<UIButton>();
			Scenes.Add<UILabel>(ui._objMakeSpecialItem, "StaticLabel_MakeItem");
		});
	}

	/// <summary>
	/// A recipe slot of the mine's screen opens the crafting dialog; with the materials in
	/// store the make button sends the recipe, and the server's success plays the result and asks
	/// for the buildings again; with too few the dialog names the gem price of the shortfall
	/// ((50 - 20) / 25 + 1 = 2) and sends nothing.
	/// </summary>
	[Fact]
	public void CraftingSendsTheRecipeOrPricesTheShortfall()
	{
		using (GameSession s = new GameSession())
		{
			int stored = 100;
			BuildTown(s, () => TownReply(false, Buildings(0, stored)))["town_object_make"] = body =>
				new S2C_MakeItem { result = (int)MakeItemResult.kSuccess, make_item_table_id = Table<MakeItemTableData>.GetProperty((int)body["make_item_table_id"]).MakeItemID, quality = 1 };
			MakeItemDlgUI dialog = CraftDialog();
			OpenBuilding(s, TownObjectTypeEnum.kMine);
			MakeItemSlotUI slot = TownObjectInfoUI.Instance.GetComponentsInChildren<MakeItemSlotUI>(false)[0];
			// The iron sword's slot shows its ore, the mine's 100 held and the 50 needed.
			Assert.Equal("icon_item_ore", slot._skillIcon.spriteName);
			Assert.Equal(string.Format(Screens.Say("materialEnough"), 100, 50), slot._itemNeedCount.text);

			slot.OnMakeItemSlotClick();
			Assert.True(dialog.gameObject.activeSelf);
			int updates = s.Count("town_object_update");
			dialog.OnMakeItemOKClick();
			JObject body = s.Request("town_object_make");
			Assert.Equal(4201, (int)body["make_item_table_id"]);
			Assert.False((bool)body["immediate_make"]);
			s.Request("town_object_update", updates);

			stored = 20;
			TownInfo.Instance.Send_C2S_TownInfo(false);
			Assert.True(s.RunUntil(() => TownInfo.Instance.GetTownObjectInfo(kMineUid).save_point == 20));
			slot.OnMakeItemSlotClick();
			dialog.OnMakeItemOKClick();
			Assert.Equal("Short of materials: 2 gems make up for them", MessageBoxUI.Instance._message.text);
			s.Frames(5);
			Assert.Equal(1, s.Count("town_object_make"));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The mine's skill screen opens on the building's skill and shows each tab's skill at
	/// the building's grade; OK sends the chosen skill (tabs count from 1), and the server's answer
	/// becomes the building's skill on its screen.
	/// </summary>
	[Fact]
	public void ChoosingABuildingSkillSendsItAndShowsIt()
	{
		using (GameSession s = new GameSession())
		{
			int skill = 0;
			BuildTown(s, () => TownReply(false, Buildings(mineSkill: skill)))["town_object_skill"] = body =>
			{
				skill = (int)body["skill_index"];
				return new S2C_Town_Object_Skill_Info { result = skill };
			};
			TownObjSkillManager skills = TownObjSkillManager.Instance;
			OpenBuilding(s, TownObjectTypeEnum.kMine);

			skills.Show();
			Assert.False(TownObjectInfoUI.Instance.gameObject.activeSelf);
			Assert.Equal("Stone skin LV1", skills._toolTip1.text);
			Assert.Equal("Buildings take less damage", skills._toolTip2.text);
			skills.OnClickTab2();
			Assert.Equal("Quick hands LV1", skills._toolTip1.text);
			skills.OnClickOk();

			JObject body = s.Request("town_object_skill");
			Assert.Equal(2, (int)body["skill_index"]);
			Assert.Equal(kMineUid, (int)body["uid"]);
			Assert.True(TownObjectInfoUI.Instance.gameObject.activeSelf);
			Assert.True(s.RunUntil(() => TownObjectInfoUI.Instance._info.skill_index == 2));
			Assert.Equal("Production", TownObjectInfoUI.Instance._label_Lx.text);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The town battle's screens and prefabs as UIScene and Resources hold them: the hero screen
	/// with its town battle state, the enemy's town info, the battle overlay, its start banner and
	/// result, the battle camera and the move marker.
	/// </summary>
	static void TownBattleScreens(GameSession s)
	{
		GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
		GameObject folder = Scenes.Inactive(ngui, "InitFolder");
		HeroUIStateTeam team = Scenes.With<HeroUIStateTeam>(folder);
		GameObject potion = Engine.CreatePrefab("Prefabs/TownBattlePotionCard");
		Scenes.Add<HeroPortionCard>(potion, "Card");
		Scenes.With<HeroUIStateTownBattle>(folder, b =>
		{
			b._uiStateTeam = team;
			b._portionPrefab = potion;
			b._portionPositions = Screens.Objects(folder, "Potion", 5);
			b._selectArrows = Screens.Children<UISprite>(folder, "Arrow", 5);
			b._staticLabels = Widgets(folder, 5);
			b._lblVipAutoSkills = Widgets(folder, 2);
		});
		Scenes.Add<HeroUIManager>(ngui, "HeroUIManager", m => m._initFolders = new[] { folder });
		folder.SetActive(true);
		Scenes.Add<HeroTeamUI>(ngui, "HeroTeamUI");
		Scenes.Add<HeroUIValidation>(ngui, "HeroUIValidation");
		Scenes.Add<TownBattleDailyListUI>(ngui, "TownBattleDailyListUI", ui => ui._staticLabel_toolTip = Widgets(ui.gameObject, 3));
		Scenes.Add<TownBattleEnemmyInfoUI>(ngui, "TownBattleEnemmyInfoUI", ui =>
		{
			ui._label_Level = Widgets(ui.gameObject, 6);
			ui._lable_TownObjName = Widgets(ui.gameObject, 6);
			ui._lable_TownObjMaterielCount = Widgets(ui.gameObject, 6);
			ui._sprite_TownObjIcon = Screens.Children<UISprite>(ui.gameObject, "Icon", 6);
			ui._sprite_TownObjMaterielIcon = Screens.Children<UISprite>(ui.gameObject, "MaterielIcon", 6);
		});
		Scenes.Add<KnightDuelUI>(ngui, "KnightDuelUI");
		LobbyParts.Need<ShopUI>("ShopUI");
		Screens.AddOptions(ngui);
		Scenes.Add<TownBattleUI>(ngui, "TownBattleUI", ui =>
		{
			ui._label_Material = Widgets(ui.gameObject, 6);
			ui._materialGetEffect = Screens.Objects(ui.gameObject, "MaterialGet", 6);
			ui._partyHeroSlot = Screens.Children<PartyHeroSlot>(ui.gameObject, "PartyHero", 5);
			ui._skillButton = Screens.Children<SkillButton>(ui.gameObject, "Skill", 4);
			ui._accessorySkillButton = Scenes.Add<SkillButton>(ui.gameObject, "AccessorySkill");
			ui._townBattleHeroSlotUI = Screens.Children<TownBattleHeroSlotUI>(ui.gameObject, "TownHero", 10);
			ui._townObjectHpBar = Scenes.Add<TownObjectHpBar>(ui.gameObject, "TownObjectHpBar");
			foreach (SkillButton button in ui._skillButton)
			{
				button.gameObject.AddComponent<BoxCollider>();
			}
			ui._stars = Screens.Children<UISprite>(ui.gameObject, "Star", 3);
			ui._finishStars = Screens.Objects(ui.gameObject, "FinishStar", 3);
		});
		Scenes.Add<BattleStartUI>(ngui, "BattleStartUI");
		Scenes.Add<TownBattleResultUI>(ngui, "TownBattleResultUI", ui =>
		{
			ui.Buttons = Screens.Objects(ui.gameObject, "Button", 3);
			ui._label_TownBattle_Success_GetMaterial = Widgets(ui.gameObject, 6);
			ui._label_TownBattle_Fail_GetMaterial = Widgets(ui.gameObject, 6);
			ui._success_AddMateriels = Screens.Objects(ui.gameObject, "SuccessAdd", 6);
			ui._success_AddMaterielsCount = Widgets(ui.gameObject, 6);
			ui._fail_AddMateriels = Screens.Objects(ui.gameObject, "FailAdd", 6);
			ui._fail_AddMaterielsCount = Widgets(ui.gameObject, 6);
			ui._stars = Screens.Children<UISprite>(ui.gameObject, "Star", 3);
			ui._result_Tip_UI = Scenes.Add<AdvQuestTipUI>(ui.gameObject, "Tip");
			ui.PveRewardItems = Screens.Children<HeroPortionCard>(ui.gameObject, "PveReward", 3);
		});
		GameObject camera = Engine.CreatePrefab("camera/BattleMainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<Animation>();
		camera.tag = "MainCamera";
		Engine.CreatePrefab("Arts/Effect/UI_Targeting/fx_move_point");
		// The player's party: one knight, whose skill the battle's skill button shows.
		Screens.Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = new[] { new { uid = 1, hero_table_id = 1001, level = 10, skill_list = new Dictionary<string, int> { { "1101", 1 } } } },
			party = new[] { new[] { 1, 0, 0, 0, 0 }, new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		Model("Arts/Character/Prefab/Knight");
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(1) != null));
	}

	/// <summary>
	/// The raid lobby's ready button opens the hero screen, whose start button asks for a
	/// target; the server's yes loads the target's town (the town table's BGSceneName) with its
	/// buildings, the start on the enemy's info sends the play start, and with the enemy's guardians
	/// and heroes in the fight begins. Each building falls to the party's blows; the last one's
	/// death ends the raid, which sends what was destroyed, and the result screen shows the reply.
	/// </summary>
	[Fact]
	public void ARaidRunsFromTheStartButtonToItsResult()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			replies["town_battle_start"] = body => new { town_battle_start_result = (int)TownBattleStartResult.kSuccess, uid = "1000007", nickname = "Raider",
				town_table_id = 1, level = 10, castleLevel = 1, town_objects = new[] { Building(101, 1, 5), Building(111, 11, 0), Building(121, 21, 1) } };
			replies["town_battle_playstart"] = body => new { result = 0 };
			replies["town_battle_someonehero"] = body => new { result = 0, someone_hero_list = new object[0] };
			replies["town_battle_end"] = body => new { battle_result = 0, get_score = 20, score = 120, grade_table_id = 1001, destroy_object_info = body["destroy_object_info"] };
			BattleLobby();
			TownBattleScreens(s);
			OpenRaidLobby(s, replies);

			TownBattleLobbyUI.Instance.OnTownBattleReadyClick();
			Assert.True(s.RunUntil(() => HeroUIStateTownBattle.Instance.gameObject.activeInHierarchy, 2), string.Join("\n", s.Exceptions));
			HeroUIStateTownBattle.Instance.OnClickStart();
			s.Request("town_battle_start");
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "TownBattle_Valley" && TownBattleEnemmyInfoUI.Instance.gameObject.activeSelf), string.Join("\n", s.Exceptions));
			Assert.Equal("Raider", TownBattleEnemmyInfoUI.Instance._label_EnemmyNickname.text);

			TownBattleEnemmyInfoUI.Instance.OnTownBattleStartClick();
			s.Request("town_battle_playstart");
			Assert.Equal("1000007", (string)s.Request("guardian_list", 1)["uid"]);
			s.Request("town_battle_someonehero");
			Assert.True(s.RunUntil(() => TownBattleManager.Instance.State == TownBattleState.kPlaying), string.Join("\n", s.Exceptions));
			Character leader = PlayerManager.Instance.GetPlayCharacter();
			Assert.NotNull(leader);

			Raze(s, leader, 3);

			JObject end = s.Request("town_battle_end");
			Assert.Equal("1000007", (string)end["uid"]);
			Assert.Equal(3, (int)end["total_destroy_count"]);
			Assert.True(s.RunUntil(() => TownBattleResultUI.Instance._townBattleResultPanel.activeSelf), "the result was not shown");
			Assert.True(TownBattleResultUI.Instance._Result_Success_Obj.activeSelf);
			Assert.StartsWith("20", TownBattleResultUI.Instance._label_TownBattle_Success_GetScore.text);
			Assert.Equal(120, TownInfo.Instance.TownBattleInfoData.score);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// Without a raid ticket the raid lobby's ready button opens no hero screen: its box says
	/// no ticket is left and offers keys (UserInfo's BuyKey), and the server is asked for no target.
	/// </summary>
	[Fact]
	public void ARaidWithoutATicketOffersKeys()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			BattleLobby();
			TownBattleScreens(s);
			OpenRaidLobby(s, replies, 0);

			TownBattleLobbyUI.Instance.OnTownBattleReadyClick();
			Assert.True(MessageBoxUI.Instance.gameObject.activeSelf);
			Assert.Equal(Screens.Say("PlunderTicketNotEnough"), MessageBoxUI.Instance._message.text);
			Assert.Same(UserInfo.Instance.gameObject, MessageBoxUI.Instance._okButtonMessage.target);
			Assert.Equal("BuyKey", MessageBoxUI.Instance._okButtonMessage.functionName);
			s.Frames(5);
			Assert.NotEqual(HeroUIConst.StateType.kStateTownBattle, HeroUIManager.Instance.GetState());
			Assert.Equal(0, s.Count("town_battle_start"));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The mode screen's PvE button lists the bandit stages; the first stage's slot opens its
	/// info (rewards and building levels from the stage rows), whose ready button opens the hero
	/// screen; its start sends the stage, and the server's yes loads the PvE town (town 1001) with
	/// the stage's ten buildings and gates. All ten fall to the party's blows; the code's end sends
	/// the stars the fight earned, and the result screen shows the clear.
	/// </summary>
	[Fact]
	public void ATownPveStageRunsFromItsSlotToItsResult()
	{
		using (GameSession s = new GameSession())
		{
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			object[] bandits = new object[10];
			for (int i = 0; i < 6; i++)
			{
				bandits[i] = Building(201 + i, new[] { 11, 21, 31, 41, 51, 1 }[i], i < 5 ? i : 5);
			}
			for (int i = 0; i < 4; i++)
			{
				bandits[6 + i] = Building(211 + i, 61 + i, 6 + i);
			}
			replies["town_battle_info"] = body => new S2C_Town_Battle_Info { grade_table_id = 1001, town_battle_play_point = 5 };
			replies["town_pve_start"] = body => new { result = 0, town_table_id = 1001, level = 1, town_objects = bandits, guardian_list = new object[0], someone_hero_list = new object[0] };
			replies["town_pve_end"] = body => new S2C_Town_Pve_End { result = 0 };
			Model("Arts/Town/Objects/Gate");
			BattleLobby();
			TownBattleScreens(s);
			Scenes.Add<TownBattlePveUI>(UIManager.Instance._nguiLayerUIRoot.gameObject, "TownBattlePveUI", ui =>
			{
				ui._staticLabels = Widgets(ui.gameObject, 4);
				ui._enemmySlot = Screens.Children<TownBattleDailyEnemmySlot>(ui.gameObject, "Stage", 10);
			});
			Scenes.Add<TownBattlePveInfo>(UIManager.Instance._nguiLayerUIRoot.gameObject, "TownBattlePveInfo", ui =>
			{
				ui.StaticLabels = Widgets(ui.gameObject, 7);
				ui.SourcesCounts = Widgets(ui.gameObject, 6);
				ui.ObjectsSprite = Screens.Children<UISprite>(ui.gameObject, "Object", 6);
				ui.ItemRewards = Screens.Children<HeroPortionCard>(ui.gameObject, "Reward", 3);
			});
			s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 10;
			UserInfo.Instance.SendUserInfo(false);
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == 10));
			TownLobbyUI.Instance.OnTownBattleLobbyClick();
			Assert.True(s.RunUntil(() => TownInfo.Instance.TownBattleInfoData.town_battle_play_point == 5));

			TownBattleModeUI.Instance.OnTownBattlePVEClick();
			Assert.True(TownBattlePveUI.Instance.gameObject.activeSelf);
			TownBattleDailyEnemmySlot first = TownBattlePveUI.Instance._enemmySlot[0];
			Assert.Equal("Bandit scouts", first._label_Nickname.text);
			first.StartTownBattlePVE();
			Assert.True(TownBattlePveInfo.Instance.gameObject.activeSelf);
			Assert.True(TownBattlePveInfo.Instance.StartButton.isEnabled);
			Assert.Equal("1000", TownBattlePveInfo.Instance.SourcesCounts[0].text);
			TownBattlePveInfo.Instance.OnReadyButtonClick();
			Assert.True(s.RunUntil(() => HeroUIStateTownBattle.Instance.gameObject.activeInHierarchy, 2), string.Join("\n", s.Exceptions));
			HeroUIStateTownBattle.Instance.OnClickStart();
			Assert.Equal(50001, (int)s.Request("town_pve_start")["QuestID"]);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "TownPve_Bandit" && TownBattleManager.Instance.State == TownBattleState.kPlaying), string.Join("\n", s.Exceptions));
			Character leader = PlayerManager.Instance.GetPlayCharacter();

			Raze(s, leader, 10);

			JObject end = s.Request("town_pve_end");
			Assert.Equal(50001, (int)end["QuestID"]);
			Assert.Equal(5, (int)end["star"]);
			Assert.True(s.RunUntil(() => TownBattleResultUI.Instance._townBattleResultPanel.activeSelf), "the result was not shown");
			Assert.True(TownBattleResultUI.Instance._Result_Success_Obj.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The occupied-castle tab lists the towns the player holds by ascending time; a
	/// collect sends the town's uid and, on the server's yes, asks for the list and the buildings
	/// again; a give-up, once confirmed, sends the uid and the list comes back without that town.
	/// </summary>
	[Fact]
	public void OccupiedTownsAreListedCollectedAndGivenUp()
	{
		using (GameSession s = new GameSession())
		{
			List<TownPredatoryInfo> held = new List<TownPredatoryInfo>
			{
				new TownPredatoryInfo { target_uid = "1000008", nickname = "Scout", time_seconds = 300, materiels = new LootedMateriel[0] },
				new TownPredatoryInfo { target_uid = "1000007", nickname = "Raider", time_seconds = 100, materiels = new LootedMateriel[0] }
			};
			Dictionary<string, Func<JObject, object>> replies = BuildTown(s, () => TownReply(false, Buildings()));
			replies["town_capture_info"] = body => new S2CPredatoryOccupation { PredatoryInfos = held.ToArray() };
			replies["town_capture_savepoint"] = body => new S2C_Collect { result = 0 };
			replies["town_capture_cancle"] = body =>
			{
				held.RemoveAll(t => t.target_uid == (string)body["target_uid"]);
				return new S2CGiveup { result = 0 };
			};
			TownBattleDefenceListUI log = BattleLobby();
			OpenRaidLobby(s, replies);

			log._historyTab[2].value = true;
			Assert.True(s.RunUntil(() => log._listOccupation.GetComponentsInChildren<PredatoryInfoItem>(false).Length == 2));
			PredatoryInfoItem[] rows = log._listOccupation.GetComponentsInChildren<PredatoryInfoItem>(false);
			Assert.Equal("Raider", rows[0].Name.text);
			Assert.Equal("Scout", rows[1].Name.text);

			int infos = s.Count("town_capture_info");
			int updates = s.Count("town_object_update");
			rows[0].On_Collect();
			Assert.Equal("1000007", (string)s.Request("town_capture_savepoint")["target_uid"]);
			s.Request("town_capture_info", infos);
			s.Request("town_object_update", updates);

			rows[1].On_GiveUp();
			Screens.Ok();
			Assert.Equal("1000008", (string)s.Request("town_capture_cancle")["target_uid"]);
			Assert.True(s.RunUntil(() => log._listOccupation.GetComponentsInChildren<PredatoryInfoItem>(false).Length == 1));
			Assert.Equal("Raider", log._listOccupation.GetComponentsInChildren<PredatoryInfoItem>(false)[0].Name.text);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The party's blows land through the animation events of its clips (art not in the tree): each
	/// blow is dealt as such an event deals it, through each building's own SetDamageHP, until the
	/// given number of buildings has fallen.
	/// </summary>
	static void Raze(GameSession s, Character leader, int count)
	{
		TownObjectCharacter[] buildings = UnityEngine.Object.FindObjectsOfType<TownObjectCharacter>();
		Assert.Equal(count, buildings.Length);
		foreach (TownObjectCharacter building in buildings)
		{
			Assert.True(s.RunUntil(() =>
			{
				if (!building.IsDead)
				{
					building.SetDamageHP(leader, null, building._maxHp, false);
				}
				return building.IsDead;
			}), string.Join("\n", s.Exceptions));
		}
	}
}
