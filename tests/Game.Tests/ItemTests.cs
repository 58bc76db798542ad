using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static HeroTests;

/// <summary>
/// Items and equipment, on the hero screens' equipment state (HeroTests builds the
/// screens as the UI scene holds them).
/// </summary>
public class ItemTests
{
	// The equipment screen of this hero, from its details' Equip button, on this tab of the bag.
	static void OpenEquipment(GameSession s, int heroUid, int tab = HeroUIEquipList.WeaponList)
	{
		OpenHeroes(s);
		ShowHero(s, heroUid);
		int asked = s.Count("item_inven");
		HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Equip"));
		s.Request("item_inven", asked);
		Assert.True(s.RunUntil(() => HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateInfo));
		// The list opens on the hero's weapons: the details turn the weapon tab on, and look again
		// every half second until they find it on.
		Assert.True(s.RunUntil(() => HeroUIEquipList.Instance._toggles[HeroUIEquipList.WeaponList].value));
		float settled = Time.time + 0.6f;
		s.RunUntil(() => Time.time > settled);
		HeroUIEquipList.Instance._toggles[tab].value = true;
	}

	static HeroUIEquipListPopup Popup { get { return CommonUI.Instance._stages[3].GetComponent<HeroUIEquipListPopup>(); } }

	// The card of this item on the list's page (a stone's card by its table id).
	static HeroItemCard Card(int itemUid, bool stone = false)
	{
		return HeroUIEquipList.Instance.SlotList.First(card => card.gameObject.activeSelf && card.ItemInfo != null && (stone ? card.ItemInfo.item_table_id : card.ItemInfo.uid) == itemUid);
	}

	// A sword as the server sends it: its enchant, and the attack it rolled as its one option
	// (the bag sorts swords of one grade by the attack each was sent with).
	static ItemInfo Sword(int uid, int tableId, int attack, int enchant = 0)
	{
		ItemInfo sword = Item(uid, tableId, 0);
		sword.enchant = enchant;
		sword.optiontype = new[] { (int)OptionTypeEnum.kATTACK_PLUS };
		sword.optionvalue = new[] { attack };
		return sword;
	}

	/// <summary>
	/// A sword tapped in the bag and equipped is worn by the hero once the server agrees;
	/// taken off from the hero, it is back in the bag.
	/// </summary>
	[Fact]
	public void EquipPutsTheSwordOnTheHeroAndUnequipTakesItOff()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Sword(501, 5001, 50));
			s.Server.Reply = Also(Also(s.Server.Reply, "item_equip_hero", body => new S2C_Item_Equip_Hero { uid = (int)body["uid"], item_uid = (int)body["item_uid"] }),
				"item_unequip_hero", body => new S2C_Item_UnEquip_Hero { uid = (int)body["uid"], item_uid = (int)body["item_uid"] });
			OpenEquipment(s, 11);
			Card(501).OnClickItem();
			Popup.OnClickEquip();
			JObject equip = s.Request("item_equip_hero");
			Assert.Equal(11, (int)equip["uid"]);
			Assert.Equal(501, (int)equip["item_uid"]);
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(11).weapon_id == 501));
			Assert.Equal(11, ItemInven.Instance.GetItemInfo(501).equipCharacter);

			// The hero's weapon slot opens the worn sword's popup, whose button takes it off.
			HeroUIEquipInfo.Instance.GetComponentsInChildren<HeroEquipCard>().First(card => card.GetHeroUID() == 11).OnClickWeapon();
			Assert.True(Popup._buttonGroups[2].activeSelf);
			Popup.OnClickUnEquip();
			Assert.Equal(501, (int)s.Request("item_unequip_hero")["item_uid"]);
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(501).equipCharacter == 0));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Replace: a second sword equipped over the one worn takes its place once the server
	/// agrees, and the first goes back to the bag.
	/// </summary>
	[Fact]
	public void EquipOverTheWornSwordReplacesIt()
	{
		using (GameSession s = new GameSession())
		{
			JObject knight = JObject.FromObject(Hero(11, 1001, 5));
			knight["weapon_id"] = 501;
			ItemInfo worn = Sword(501, 5001, 50);
			worn.equipCharacter = 11;
			HeroScreens(s, new object[] { knight }, new[] { 11, 0, 0 }, worn, Sword(502, 5002, 90));
			s.Server.Reply = Also(s.Server.Reply, "item_equip_hero", body => new S2C_Item_Equip_Hero { uid = (int)body["uid"], item_uid = (int)body["item_uid"] });
			OpenEquipment(s, 11);
			Card(502).OnClickItem();
			Popup.OnClickEquip();
			JObject equip = s.Request("item_equip_hero");
			Assert.Equal(502, (int)equip["item_uid"]);
			Assert.False((bool)equip["sell"]);
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(11).weapon_id == 502));
			Assert.Equal(0, ItemInven.Instance.GetItemInfo(501).equipCharacter);
			Assert.Equal(11, ItemInven.Instance.GetItemInfo(502).equipCharacter);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Sell: a stack of potions sold from the bag asks first with its price, then sells the
	/// whole stack; the potions leave the bag and the gold is asked for again.
	/// </summary>
	[Fact]
	public void SellAStackOfPotionsAfterThePrice()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Item(601, 2201, 10));
			OpenEquipment(s, 11, HeroUIEquipList.ConsumeList);
			Card(601).OnClickItem();
			Popup.OnClickSell();
			Assert.Equal(string.Format(Screens.Say("HeroUIEquipAskSell"), "100", "Gold"), Message());
			int infos = s.Count("user_info");
			Screens.Ok();
			JObject sell = s.Request("item_sell");
			Assert.Equal(601, (int)sell["sell_info"][0]["sell_uid"]);
			Assert.Equal(0, (int)sell["sell_info"][0]["count"]);
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(601) == null));
			s.Request("user_info", infos);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Decompose: the iron sword is broken down after its materials are shown (half its
	/// recipe's 50 ore); the bulk sell picks swords on the weapon tab and breaks them all down,
	/// then asks for the bag.
	/// </summary>
	[Fact]
	public void DecomposeASwordAndBulkSellPickedOnes()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Sword(501, 4201, 30), Sword(502, 5001, 50), Sword(503, 5002, 90));
			OpenEquipment(s, 11);
			Card(501).OnClickItem();
			Assert.False(HeroUIEquipList.Instance.HeroEquipSellObj.activeSelf);
			Popup.OnClickSell();
			Assert.True(HeroUIEquipList.Instance.HeroEquipSellObj.activeSelf);
			Assert.Equal(string.Format(Screens.Say("Equipment_Sell"), "50"), HeroUIEquipList.Instance._materialInfoTxt.text);
			Assert.Equal(new[] { "x 25" }, HeroUIEquipList.Instance._materialCount.Where(l => l.gameObject.activeSelf).Select(l => l.text));
			HeroUIEquipList.Instance.OnClickSellEnsure();
			Assert.False(HeroUIEquipList.Instance.HeroEquipSellObj.activeSelf);
			Assert.Equal(501, (int)s.Request("item_decompose")["sell_list"][0]["uidBase"]);
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(501) == null));

			HeroUIEquipList.Instance.OnClickSellAll();
			Card(502).OnClickItem();
			Card(503).OnClickItem();
			int bags = s.Count("item_inven");
			HeroUIEquipList.Instance.OnClickSellAll();
			Screens.Ok();
			Assert.Equal(new[] { 502, 503 }, s.Request("item_decompose", 1)["sell_list"].Select(i => (int)i["uidBase"]));
			s.Request("item_inven", bags);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The star-up screen's missing relic opens its recipe (5 shards); with the shards at
	/// hand it is composed and the recipe shown again.
	/// </summary>
	[Fact]
	public void ComposeTheMissingRelicFromShards()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Item(601, 2301, 5), Item(602, 2302, 5), Item(603, 2303, 5), Item(604, 2304, 5), Item(606, 2306, 6));
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Evolution"));
			HeroUIStateUpStarMaterial relic = HeroUIStateUpStar.Instance._materials[4];
			Assert.False(relic.isEnough);
			relic.OnClickMaterial();
			Assert.True(GetPrivate<UIButton>(HeroUIStateUpStar.Instance, "itemStage_compoundButton").isEnabled);
			HeroUIStateUpStar.Instance.OnClickCompound();
			Assert.Equal(2305, (int)s.Request("item_compose")["itemid"]);
			Assert.True(s.RunUntil(() => FightRatioUI.Instance.equipUp_FightRatio.text.Contains("Knight's Relic +1")));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// An experience potion used from the bag goes to the hero on the equipment screen; the
	/// server's pushed hero update raises the hero and takes the potion from the stack. A hero
	/// whose experience is full at the account's level gets the server's refusal, and the stack stays.
	/// </summary>
	[Fact]
	public void UsingAPotionRaisesTheHeroAndShowsARefusal()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Item(601, 2201, 10));
			int uses = 0;
			s.Server.Reply = Also(s.Server.Reply, "item_consumeuse", body => new S2C_Item_Consume_Use { errorCode = uses++ == 0 ? 0 : (int)HeroUIEquipInfo.PacketReturnType.kExpFull, uid = (int)body["uid"] });
			OpenEquipment(s, 11, HeroUIEquipList.ConsumeList);
			Card(601).OnClickItem();
			Popup.OnClickUse();
			JObject use = s.Request("item_consumeuse");
			Assert.Equal(601, (int)use["uid"]);
			Assert.Equal(11, (int)use["hero_id"]);
			Assert.False((bool)use["multi"]);
			Assert.False(HeroUIEquipInfo.Instance.ExpUseEffect.activeSelf);
			// The game's server follows a successful use with the hero's new level and experience.
			Assert.True(s.Server.Push("update_hero", new S2C_Update_Hero { hero_uid = 11, level = 6, exp = 20, count = 1 }));
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(11).level == 6));
			Assert.Equal(20, HeroInven.Instance.GetHeroInfo(11).exp);
			Assert.Equal("LV.6", HeroUIEquipInfo.Instance.GetComponentsInChildren<HeroEquipCard>().First(card => card.GetHeroUID() == 11)._labelLevel.text);
			Assert.Equal(9, ItemInven.Instance.GetItemInfo(601).stack_count);
			Assert.True(HeroUIEquipInfo.Instance.ExpUseEffect.activeSelf);

			Card(601).OnClickItem();
			Popup.OnClickUse();
			s.Request("item_consumeuse", 1);
			Assert.True(s.RunUntil(() => Message() == Screens.Say("HeroLevelExceed_AccountLevel")));
			Assert.Equal(9, ItemInven.Instance.GetItemInfo(601).stack_count);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Enchant: a sword's popup opens its enchant; another sword tapped in the bag is its
	/// material, which raises it a level for the level's gold; enchanted, the sword takes the
	/// server's level and the material leaves the bag.
	/// </summary>
	[Fact]
	public void EnchantASwordWithAnother()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Sword(501, 5001, 50), Sword(502, 5001, 50));
			s.Server.Reply = Also(s.Server.Reply, "item_enchant", body => new S2C_Item_Enchant { enchant = 1, enchantPoint = 0 });
			OpenEquipment(s, 11);
			Card(501).OnClickItem();
			Popup.OnClickEnchant();
			Assert.Equal(HeroUIConst.EquipStateType.kStateUp, HeroUIEquip.Instance.ActiveStateType);
			HeroUIEquipUp up = HeroUIEquipUp.Instance;
			Assert.Equal("+0 > +0", up._labelEnchant.text);
			Assert.False(up._buttonEnchant.isEnabled);
			// An unenchanted sword gives 10 experience, which level 1 needs, for 100 gold.
			Card(502).OnClickItem();
			Assert.Equal("+0 > +1", up._labelEnchant.text);
			Assert.Equal("0/20", up._labelExp.text);
			Assert.Equal("100", up._labelPrice.text);
			Assert.True(up._buttonEnchant.isEnabled);
			int infos = s.Count("user_info");
			up.OnClickEnchant();
			JObject enchant = s.Request("item_enchant");
			Assert.Equal(501, (int)enchant["uidBase"]);
			Assert.Equal(new[] { 502 }, enchant["uidMaterial"].ToObject<int[]>());
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(501).enchant == 1));
			Assert.Null(ItemInven.Instance.GetItemInfo(502));
			Assert.Equal("+1 > +1", up._labelEnchant.text);
			s.Request("user_info", infos);
			up.OnClickClose();
			Assert.Equal(HeroUIConst.EquipStateType.kStateInfo, HeroUIEquip.Instance.ActiveStateType);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Inlay: a sword's card shows the attack the server sent, raised by its enchant; its
	/// popup opens its inlay on the gem bag; a ruby tapped goes into the first empty socket, and
	/// once inlaid the sword's socket holds it and the stones are asked for again.
	/// </summary>
	[Fact]
	public void InlayARubyIntoASword()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Sword(501, 5002, 90, 4));
			s.Server.Reply = Also(s.Server.Reply, "item_stone_inven", body => new S2C_Item_Stone_Inven { stone_list = new[] { new StoneInfo { stone_id = 6001, count = 3 } } });
			OpenEquipment(s, 11);
			// The steel sword's 90 attack at +4 (EquipUpAttributeTable: 140%).
			Assert.Equal("126", Card(501)._labelOption1Value.text);
			Card(501).OnClickItem();
			Popup.OnClickInlay();
			Assert.Equal(HeroUIConst.EquipStateType.kStateInlay, HeroUIEquip.Instance.ActiveStateType);
			s.Request("item_stone_inven");
			Assert.True(s.RunUntil(() => HeroUIEquipList.Instance.SlotList.Any(c => c.gameObject.activeSelf)));
			Assert.False(HeroUIEquipInlay.Instance._buttonInlay.isEnabled);
			Card(6001, true).OnClickItem();
			Assert.True(HeroUIEquipInlay.Instance._buttonInlay.isEnabled);
			HeroUIEquipInlay.Instance.OnClickInlay();
			JObject inlay = s.Request("item_stone_inlay");
			Assert.Equal(501, (int)inlay["item_id"]);
			Assert.Equal(0, (int)inlay["inlays"][0]["slot_id"]);
			Assert.Equal(6001, (int)inlay["inlays"][0]["stone_id"]);
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(501).Slot[0] == 6001));
			s.Request("item_stone_inven", 1);
			HeroUIEquipInlay.Instance.OnClickClose();
			Assert.Equal(HeroUIConst.EquipStateType.kStateInfo, HeroUIEquip.Instance.ActiveStateType);
			// Back on the weapon tab, the sword's card adds the ruby's 10 attack.
			HeroUIEquipList.Instance._toggles[HeroUIEquipList.WeaponList].value = true;
			Assert.Equal("136", Card(501)._labelOption1Value.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The bag's extend button shows the price (50 gems for 5 more slots); bought, the
	/// extension goes to the shop's request and, the hero list being on the screen, the user info
	/// is asked for again.
	/// </summary>
	[Fact]
	public void ExtendTheBagForGems()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 });
			// The shop screen the lobby holds, which sends the extension; its start-up info comes
			// while the lobby shows.
			ShopUI added = Scenes.Add<ShopUI>(UIManager.Instance._nguiLayerUIRoot.gameObject, "ShopUI", shop =>
				shop._lblVipCount = Scenes.Add<UILabel>(Scenes.Add<UISprite>(shop.gameObject, "VipCount").gameObject, "_lblVipCount"));
			Assert.True(s.RunUntil(() => added._prShopUI != null));
			OpenEquipment(s, 11);
			HeroUIEquipList.Instance.OnClickExtendInven();
			Assert.True(MessageBoxUI.Instance._extendInventoryBox.activeSelf);
			Assert.Equal("Spend 50 gems for 5 more slots?", MessageBoxUI.Instance._lblExtendInventoryExplain.text);
			int infos = s.Count("user_info");
			Screens.Ok();
			s.Request("inventory_extend");
			s.Request("user_info", infos);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The gem bag: the jewel tab asks for the
	/// stones and shows them; a ruby's popup combines rubies, after which the stones are asked for
	/// again, and a refused stone sale says why.
	/// </summary>
	[Fact]
	public void GemBagListsStonesCombinesAndShowsARefusedSale()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 });
			s.Server.Reply = Also(Also(s.Server.Reply, "item_stone_inven", body => new S2C_Item_Stone_Inven { stone_list = new[] { new StoneInfo { stone_id = 6001, count = 3 } } }),
				"item_stone_sell", body => new S2C_Item_Stone_Sell { result = 2 });
			OpenEquipment(s, 11, HeroUIEquipList.JewelList);
			s.Request("item_stone_inven");
			Assert.True(s.RunUntil(() => HeroUIEquipList.Instance.SlotList.Any(c => c.gameObject.activeSelf)));
			Card(6001, true).OnClickItem();
			Popup.OnClickStoneCompose();
			JObject compose = s.Request("item_stone_compose");
			Assert.Equal(6001, (int)compose["stone_id"]);
			Assert.False((bool)compose["be_all"]);
			s.Request("item_stone_inven", 1);

			Card(6001, true).OnClickItem();
			Popup.OnClickClose();
			Assert.False(Popup.gameObject.activeSelf);
			Card(6001, true).OnClickItem();
			Popup.OnClickStoneSell();
			Assert.Equal(6001, (int)s.Request("item_stone_sell")["stone_id"]);
			Assert.True(s.RunUntil(() => Message() == Screens.Say("MaterialWrong")));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The bag's mix button opens the mix; four swords chosen from their popups fill its
	/// slots and the mix goes ahead; the server's new sword replaces the four in the bag.
	/// </summary>
	[Fact]
	public void MixFourSwordsIntoANewOne()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Sword(501, 5001, 50), Sword(502, 5001, 50), Sword(503, 5001, 50), Sword(504, 5001, 50));
			s.Server.Reply = Also(s.Server.Reply, "item_mix", body => new S2C_Item_Mix { uid = 901, item_table_id = 5002 });
			OpenEquipment(s, 11);
			HeroUIEquipList.Instance.OnClickItemMix();
			Assert.Equal(HeroUIConst.EquipStateType.kStateMix, HeroUIEquip.Instance.ActiveStateType);
			HeroUIEquipList.Instance._toggles[HeroUIEquipList.WeaponList].value = true;
			foreach (int uid in new[] { 501, 502, 503, 504 })
			{
				Card(uid).OnClickItem();
				Popup.OnClickMix();
			}
			Assert.Equal(new[] { 501, 502, 503, 504 }, HeroUIEquipMix.Instance.GetSelectItemUids());
			Assert.True(HeroUIEquipMix.Instance._equipMixButton.isEnabled);
			HeroUIEquipMix.Instance.OnClickCheck();
			HeroUIEquipMix.Instance.OnClickProgress();
			Assert.Equal(new[] { 501, 502, 503, 504 }, s.Request("item_mix")["mix_uids"].ToObject<int[]>());
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemInfo(901) != null));
			Assert.Null(ItemInven.Instance.GetItemInfo(501));
			Assert.Equal(901, HeroUIEquip.Instance.ActiveItem.uid);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// An event item gathered in the arena: the server's count shows on the gathered-item pop-up,
	/// which hides again a second later.
	/// </summary>
	[Fact]
	public void AGatheredEventItemPopsUpAndHidesAfterASecond()
	{
		using (GameSession s = Screens.Session())
		{
			EventTests.AddCollectUI();
			GetCollectItemUI popup = Scenes.Add<GetCollectItemUI>(Screens.Ngui, "GetCollectItemUI");
			s.Server.Reply = (name, body) => name == "event_gather_list" ? new S2C_Event_Gather_List { event_list = new[] { new GatherEventInfo {
				event_id = 42, event_type = (int)EventGatherType.kPvpArena, gather_item_table_id = 9001, is_active = true, event_name = "Arena hunt", end_time_seconds = 7200,
				reward_list = new System.Collections.Generic.Dictionary<int, GatherRewardItemInfo>() } } } : null;
			TownLobbyUI.Instance.OnEventCollectButtonClick();
			s.Request("event_gather_list");
			Assert.True(s.RunUntil(() => UserInfo.Instance._event_Gather_List != null));

			Assert.True(s.Server.Push("pvp_arena_geteventgatheritem", new S2C_Pvp_Arena_GetEventGatherItem { eventGartherItemCount = 3 }));
			Assert.True(s.RunUntil(() => popup.gameObject.activeSelf), "the pop-up did not show");
			Assert.Equal("X 3", popup._label_Count.text);
			float shown = Time.time;
			Assert.True(s.RunUntil(() => !popup.gameObject.activeSelf), "the pop-up did not hide");
			Assert.True(Time.time - shown >= 0.9f);
			Assert.Empty(s.Exceptions);
		}
	}
}
