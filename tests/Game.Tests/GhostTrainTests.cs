using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// The ghost train (the hero tower), from the battle mode screen: its floors, a floor's
/// guards fought, the reset, the sweep, the ranking and the shop.
/// </summary>
public class GhostTrainTests
{
	/// <summary>
	/// The ghost train's screens under their manager as the UI scene holds them (floor list, guard
	/// and rewards on the ready screen, shop, ranking, battle with each side's top bar of three
	/// slots, and result), with the battle modes' managers, woken and hidden.
	/// </summary>
	static GhostTrainUIManager AddGhostTrain(GameSession s)
	{
		AddBattleBase();
		Scenes.Add<PvpTeamManager>(Ngui, "PvpTeamManager");
		Scenes.Add<FightRatioUI>(Ngui, "FightRatioUI", f => f.gameObject.AddComponent<Animation>());
		Scenes.Add<KnightDuelUI>(Ngui, "KnightDuelUI");
		GhostTrainUIManager manager = Scenes.Add<GhostTrainUIManager>(Ngui, "GhostTrainUIManager", m =>
		{
			m.ghostTrainReady = Scenes.Add<GhostTrainReadyUI>(m.gameObject, "Ready", r =>
			{
				r.LayerBtnPrefeb = Prefab<GhostTrainLayerBtn>("GhostTrainLayerBtn", b => b.darkStars = Objects(b.gameObject, "DarkStar", 3));
				r.guard = Scenes.Add<GhostTrainGuard>(r.gameObject, "Guard");
				r.rewardList = Scenes.Add<GhostTrainRewardList>(r.gameObject, "RewardList", l => l.itemPrefeb = Prefab<GhostTrainRewardItem>("GhostTrainRewardItem"));
			});
			m.ghostTrainShop = Scenes.Add<GhostTrainShopUI>(m.gameObject, "Shop", p => p.itemPrefeb = Prefab<GhostTrainShopItem>("GhostTrainShopItem"));
			m.ghostTrainRank = Scenes.Add<GhostTrainRankUI>(m.gameObject, "Rank", p => p.itemPrefeb = Prefab<GhostTrainRankItem>("GhostTrainRankItem"));
			m.ghostTrainBattle = Scenes.Add<GhostTrainBattleUI>(m.gameObject, "Battle", b =>
			{
				b.playerTopInfo = Scenes.Add<GhostTrainTopInfo>(b.gameObject, "PlayerTop", t => t.HeroSlots = Enumerable.Range(0, 3).Select(i => PvpTests.TeamHeroSlot(t.gameObject, "HeroSlot" + i)).ToArray());
				b.enemyTopInfo = Scenes.Add<GhostTrainTopInfo>(b.gameObject, "EnemyTop", t => t.HeroSlots = Enumerable.Range(0, 3).Select(i => PvpTests.TeamHeroSlot(t.gameObject, "HeroSlot" + i)).ToArray());
			});
			m.ghostTrainResult = Scenes.Add<GhostTrainResultUI>(m.gameObject, "Result", r =>
			{
				r.RewardList = Children<UILabel>(r.gameObject, "Reward", 4);
				r.itemicon = Children<UISprite>(r.gameObject, "Icon", 4);
				r.Stars = Objects(r.gameObject, "Star", 3);
			});
		});
		s.Frames(2);
		foreach (MonoBehaviour screen in new MonoBehaviour[] { manager.ghostTrainReady, manager.ghostTrainShop, manager.ghostTrainRank, manager.ghostTrainBattle, manager.ghostTrainResult })
		{
			screen.gameObject.SetActive(false);
		}
		return manager;
	}

	/// <summary>
	/// The player's three heroes (uids 1 to 3, their skill at level 1), which make the first party
	/// with its second slot left empty, asked for again as the hero screens do.
	/// </summary>
	static void GiveTeam(GameSession s)
	{
		Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = Enumerable.Range(1, 3).Select(i => new { uid = i, hero_table_id = 1901, level = 1, skill_list = new System.Collections.Generic.Dictionary<string, int> { { "1102", 1 } } }).ToArray(),
			party = new[] { new[] { 1, 0, 2, 3, 0 }, new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(3) != null));
	}

	/// <summary>
	/// The player's train: the current car, the top car reached and the stars of each car cleared.
	/// </summary>
	static GhostTrainInfo Floor(int layerNum, int topLayer, params int[] stars)
	{
		return new GhostTrainInfo
		{
			uid = ClientSocket.Instance._loginResult.strAccountId,
			layerNum = layerNum,
			topLayer = topLayer,
			remainResetCount = 1,
			totalStars = stars.Sum(),
			hasCompleteALl = false,
			layer = stars.Select(n => new LayerStarInfo { star = n }).ToArray()
		};
	}

	/// <summary>
	/// The ghost train button asks for the player's train; the reply opens the ready screen
	/// on the current car with its guard, the top car reached, the stars and the car list (each
	/// car's stars). Another car's button shows that car's guard and rewards. Attacking the
	/// current car with a full team loads the arena, where the party and the guards stand, each
	/// side's top bar showing its three, and the start is sent; the server's start runs the clock.
	/// The third guard's fall sends a win, and the reply shows the result with its stars and
	/// rewards; its button goes back to the town and asks for the train again.
	/// </summary>
	[Fact]
	public void PlayerClimbsACarOfTheGhostTrain()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) => name == "ghosttrain_end"
				? new S2C_GhostTrainEnd { starNum = 2, time = 40, rewards = new[] { new GhostTrainReward { itemId = 3025, itemCount = 30 } } } : null);
			GiveTeam(s);
			GhostTrainUIManager manager = OpenTrain(s, Floor(3, 2, 3, 2));
			GhostTrainReadyUI ready = manager.ghostTrainReady;
			// The heroes' and the guards' models are art: blank placeholders that play their clips.
			foreach (string model in new[] { "Ranger", "Ghost" })
			{
				GameObject prefab = Engine.CreatePrefab("Arts/Character/Prefab/" + model);
				prefab.AddComponent<Animation>();
				prefab.AddComponent<CharacterAnimationEvent>();
			}
			Assert.Equal("Car 3", ready.lbl_CurLayer.text);
			Assert.Equal("Car 2", ready.lbl_TopLayer.text);
			Assert.Equal("5", ready.lbl_CollectStars.text);
			Assert.Equal("Ghost conductor", ready.guard.lbl_name.text);
			GhostTrainLayerBtn[] cars = ready.LayerBtnRoot.GetComponentsInChildren<GhostTrainLayerBtn>(true);
			Assert.Equal(10, cars.Length);
			Assert.Equal(new[] { false, false, true }, cars[1].darkStars.Select(d => d.activeSelf));
			Assert.False(cars[2].stars.activeSelf);
			Assert.True(cars[2].obj_curLayer.activeSelf);

			cars[4].OnClickLayerBtn();
			Assert.True(cars[4].Obj_select.activeSelf);
			Assert.False(cars[2].Obj_select.activeSelf);
			Assert.Equal("x100", ready.rewardList.firstItems[0].lbl_num.text);
			Assert.Equal("x50", ready.rewardList.clearItems[0].lbl_num.text);

			cars[2].OnClickLayerBtn();
			ready.guard.OnClickAttack();
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Pvp_001" && !LoadingUI.Instance.IsLoading));
			GhostTrainBattleUI battle = manager.ghostTrainBattle;
			Assert.True(battle.gameObject.activeSelf);
			Assert.Equal(BattleTypeEnum.kGhostTrain, BattleManager.Instance.GetCurrentBattleType());
			s.Request("ghosttrain_start");
			Assert.Equal(3, battle.player_UserInfo.heroCharacter.Count(h => h != null));
			Assert.Equal(3, battle.enemy_UserInfo.monsterCharacter.Count(m => m != null));
			Assert.Equal(new[] { 1, 2, 3 }, battle.playerTopInfo.HeroSlots.Select(h => h._hero._heroInfo.uid));
			Assert.Equal(battle.enemy_UserInfo.monsterCharacter, battle.enemyTopInfo.HeroSlots.Select(h => h._mon));
			Assert.True(s.RunUntil(() => GhostTrainBattleUI.isStartFight));

			// Blows land through the animation events of the heroes' clips, which are art and not in
			// the tree: each blow goes through the guard's own damage method, as the event's handler
			// calls it, until the guard falls (a blow can miss).
			Character hero = battle.player_UserInfo.heroCharacter.First(h => h != null);
			foreach (Character guard in battle.enemy_UserInfo.monsterCharacter)
			{
				Assert.True(s.RunUntil(() =>
				{
					if (!guard.IsDead)
					{
						guard.SetDamageHP(hero, null, 1000000, true);
					}
					return guard.IsDead;
				}), "a guard did not fall");
			}
			Assert.True((bool)s.Request("ghosttrain_end")["isWin"]);
			GhostTrainResultUI result = manager.ghostTrainResult;
			Assert.True(s.RunUntil(() => result.gameObject.activeSelf));
			Assert.Equal(new[] { true, true, false }, result.Stars.Select(o => o.activeSelf));
			Assert.Equal("x30", result.RewardList[0].text);

			result.OnClickEnsureBtn();
			s.Request("ghosttrain_info", 1);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && ready.gameObject.activeSelf));
			NoExceptions(s);
		}
	}

	/// <summary>
	/// No script threw, with the exceptions shown when one did.
	/// </summary>
	static void NoExceptions(GameSession s)
	{
		Assert.True(s.Exceptions.Count == 0, string.Join("\n----\n", s.Exceptions));
	}

	/// <summary>
	/// Opens the ghost train from the battle mode screen with this train.
	/// </summary>
	static GhostTrainUIManager OpenTrain(GameSession s, GhostTrainInfo info, params ShopInfo[] bought)
	{
		Answer(s, (name, body) => name == "ghosttrain_info" ? new S2C_GhostTrainInfo { info = info, shop_record = bought } : null);
		GhostTrainUIManager manager = AddGhostTrain(s);
		PvpModeUI.Instance.OnClickGhostTrain();
		Assert.True(s.RunUntil(() => manager.ghostTrainReady.gameObject.activeSelf));
		return manager;
	}

	/// <summary>
	/// The message box's item icon, as its prefab holds it.
	/// </summary>
	internal static void ItemIcon()
	{
		GameObject icon = Engine.CreatePrefab("Prefabs/MessageBoxItemIcon");
		Child(icon, "Edge").AddComponent<UISprite>();
		Child(icon, "IconTexture").AddComponent<UISprite>();
		Child(icon, "count").AddComponent<UILabel>();
		Child(icon, "IconName").AddComponent<UILabel>();
		MessageBoxUI.Instance.itemIcon = icon;
	}

	/// <summary>
	/// On the ready screen: the reset, once confirmed, takes the player back to the first
	/// car; the sweep, once confirmed, clears the cars up to the last tenth car reached and shows
	/// its rewards; the ranking shows the player's own place; the shop sells a good for ghost
	/// coins and counts the purchase.
	/// </summary>
	[Fact]
	public void PlayerResetsSweepsRanksAndShops()
	{
		using (GameSession s = Session())
		{
			string sweepResult = Say("GhostTrain_Sweep_Result");
			GhostTrainInfo me = Floor(4, 10, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			Answer(s, (name, body) =>
				name == "ghosttrain_reset" ? new S2C_GhostTrainReset { info = Floor(1, 10) }
				: name == "ghosttrain_sweep" ? new S2C_GhostTrainSweep { info = Floor(10, 10), rewards = new[] { new GhostTrainReward { itemId = 3025, itemCount = 90 } } }
				: name == "ghosttrain_ranklist" ? new S2C_GhostTrainRanklist { infos = new[] { new GhostTrainInfo { uid = "other", rank = 1, name = "Rival", totalStars = 45, rep_chr_table_id = 1901 }, new GhostTrainInfo { uid = me.uid, rank = 2, name = "Me", totalStars = 30, rep_chr_table_id = 1901 } } }
				: name == "ghosttrain_shop" ? new S2C_GhostTrainShop() : (object)null);
			GhostTrainUIManager manager = OpenTrain(s, me);
			GhostTrainReadyUI ready = manager.ghostTrainReady;
			ItemIcon();
			UserInfo.Instance.UserInfoData.vip = 1;

			ready.OnClickSweep();
			Ok();
			s.Request("ghosttrain_sweep");
			Assert.True(s.RunUntil(() => ready.lbl_CurLayer.text == "Car 10"));
			Assert.Equal(string.Format(sweepResult, 10), MessageBoxUI.Instance.desItemLabel.text);
			Assert.Equal("x90", MessageBoxUI.Instance.itemRestList.Last().transform.FindChild("count").GetComponent<UILabel>().text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ready.OnClickReset();
			Ok();
			s.Request("ghosttrain_reset");
			Assert.True(s.RunUntil(() => ready.lbl_CurLayer.text == "Car 1"));
			Assert.Equal("Car 10", ready.lbl_TopLayer.text);

			ready.OnClickRankList();
			s.Request("ghosttrain_ranklist");
			GhostTrainRankUI rank = manager.ghostTrainRank;
			Assert.True(s.RunUntil(() => rank.gameObject.activeSelf));
			Assert.Equal("30", rank.lbl_Star.text);
			Assert.Equal(new[] { "Rival", "Me" }, rank.rankItems.Select(r => r.lbl_name.text));
			rank.OnClickCloseBtn();

			// Thirty ghost coins, and room in the bag (its size above the items held).
			ItemInven.Instance.ItemInvenData.item.Add(new ItemInfo { uid = 77, item_table_id = 3025, stack_count = 30 });
			UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount = ItemInven.Instance.InvenMaxCount + 10;
			ready.OnClickShop();
			GhostTrainShopUI shop = manager.ghostTrainShop;
			Assert.True(shop.gameObject.activeSelf);
			shop.shopItems[0].OnClickBtn();
			Ok();
			Assert.Equal(1, (int)s.Request("ghosttrain_shop")["id"]);
			Assert.True(s.RunUntil(() => manager.shopInfos.Length > 0));
			Assert.Equal(1, manager.shopInfos.Single(i => i.id == 1).count);
			Assert.Equal("[33FF00]Experience Potion +1", FightRatioUI.Instance.equipUp_FightRatio.text);
			NoExceptions(s);
		}
	}

	/// <summary>
	/// The button's rule refuses with this message and asks the server nothing of the train.
	/// </summary>
	static void Refused(GameSession s, string key, Action press)
	{
		string message = Say(key);
		Func<int> asked = () => s.Requests().Count(r => r.Key.StartsWith("ghosttrain"));
		int requests = asked();
		press();
		// A message with a value shows the text around it.
		Assert.StartsWith(message.Split('{')[0], MessageBoxUI.Instance._message.text);
		Assert.Equal("OnCloseButtonClick", MessageBoxUI.Instance._okButtonMessage.functionName);
		MessageBoxUI.Instance.OnCloseButtonClick();
		s.Frames(2);
		Assert.Equal(requests, asked());
	}

	/// <summary>
	/// The ready screen's rules: only the current car is attacked (not a higher or a cleared one,
	/// nor any once the whole train is cleared) and only with three heroes; the first car is not
	/// reset, nor any with no resets left; the sweep needs the VIP grade GhostTrain_Vip, a top car
	/// of at least ten and a current car below the top's tenth; a good needs its stars, its price
	/// in ghost coins and purchases left.
	/// </summary>
	[Fact]
	public void ReadyScreenRefusesWhatItsRulesForbid()
	{
		using (GameSession s = Session())
		{
			GiveTeam(s);
			GhostTrainUIManager manager = OpenTrain(s, Floor(3, 2, 3, 2), new ShopInfo { id = 1, count = 5 });
			GhostTrainReadyUI ready = manager.ghostTrainReady;
			GhostTrainInfo info = manager.CurInfo;

			ready.ClickLayerBtns(4);
			Refused(s, "GhostTrain_AttackError1", ready.guard.OnClickAttack);
			ready.ClickLayerBtns(2);
			Refused(s, "GhostTrain_AttackError2", ready.guard.OnClickAttack);
			ready.ClickLayerBtns(3);
			HeroInven.Instance.HeroInvenData.party[0] = new[] { 1, 2, 0, 0, 0 };
			Refused(s, "GhostTrain_TeamError", ready.guard.OnClickAttack);
			info.hasCompleteALl = true;
			Refused(s, "GhostTrain_AttackError2", ready.guard.OnClickAttack);

			info.remainResetCount = 0;
			Refused(s, "GhostTrain_ResetError2", ready.OnClickReset);
			info.remainResetCount = 1;
			info.layerNum = 1;
			Refused(s, "GhostTrain_ResetError1", ready.OnClickReset);

			UserInfo.Instance.UserInfoData.vip = 0;
			Refused(s, "GhostTrain_Sweep_VipError", ready.OnClickSweep);
			UserInfo.Instance.UserInfoData.vip = 1;
			info.topLayer = 9;
			Refused(s, "GhostTrain_Sweep_SoWeak", ready.OnClickSweep);
			info.topLayer = 10;
			info.layerNum = 10;
			Refused(s, "GhostTrain_Sweep_Top", ready.OnClickSweep);

			ready.OnClickShop();
			GhostTrainShopItem[] goods = manager.ghostTrainShop.shopItems.ToArray();
			Assert.False(goods[1].Obj_canBuy.activeSelf);
			Refused(s, "GhostTrain_Shop_Error2", goods[1].OnClickBtn);
			ItemInven.Instance.ItemInvenData.item.Add(new ItemInfo { uid = 77, item_table_id = 3025, stack_count = 19 });
			UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount = ItemInven.Instance.InvenMaxCount + 10;
			Refused(s, "GhostTrain_Shop_Error1", goods[0].OnClickBtn);
			manager.ghostTrainShop.coinCount = 20;
			Refused(s, "BuyCountOver", goods[0].OnClickBtn);
			NoExceptions(s);
		}
	}
}
