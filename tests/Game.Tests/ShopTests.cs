using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, the draw screens and payment. The example's scenes don't hold these screens
/// yet, so each test adds the ones its job uses the way UIScene would hold them.
/// </summary>
public class ShopTests
{
	// The tab toggles in the scene's order, each calling its OnClickTab handler when switched on.
	static readonly string[] TabHandlers = { "OnClickTab8", "OnClickTab2", "OnClickTab3", "OnClickTab4", "OnClickTab5", "OnClickTab6", "OnClickTab1", "OnClickTab7" };

	/// <summary>
	/// The shop screen under the lobby's NGUI root, with its tab toggles, slot prefab and VIP panel.
	/// The engine tells it, as it starts after Awake, that the application runs
	/// (OnApplicationPause(false)), and it asks for its info, whose reply, while the lobby shows,
	/// only lights the lobby's shop sign.
	/// </summary>
	static ShopUI AddShop(GameSession s)
	{
		GameObject root = GameObject.Find("UIRoot");
		LobbyParts.Need<BannerUI>("BannerUI");
		GameObject slot = Engine.CreatePrefab("Prefabs/ShopUISlot");
		Scenes.With<ShopUISlot>(slot);
		int infos = s.Count("shop_info");
		ShopUI added = Scenes.Add<ShopUI>(root, "ShopUI", shop =>
		{
			shop._stages = new GameObject[] { new GameObject("MainStage") };
			shop._stages[0].transform.parent = shop.transform;
			shop._toggles = TabHandlers.Select(handler => Scenes.Add<UIToggle>(shop.gameObject, handler, t =>
			{
				t.group = 1;
				t.onChange.Add(new EventDelegate(shop, handler));
			})).ToArray();
			shop._tab_Event_Sprites = TabHandlers.Select(handler => Scenes.Add<UISprite>(shop.gameObject, "Event" + handler)).ToArray();
			shop._slotPrefab = slot;
			shop._presentFriendList = Scenes.Inactive(shop.gameObject, "PresentFriendList");
			shop._lblVipCount = Scenes.Add<UILabel>(Scenes.Add<UISprite>(shop.gameObject, "VipCount").gameObject, "_lblVipCount");
			shop.VipPanel = Scenes.Add<ShopVipUI>(shop.gameObject, "VipPanel");
		});
		s.Request("shop_info", infos);
		Assert.True(s.RunUntil(() => added._prShopUI != null), "the shop's start-up info did not arrive");
		return added;
	}

	/// <summary>
	/// What a purchase reaches beside the shop: the draw screen (the confirm box reads whether it
	/// shows), the common result screen and the line a bought product is shown on.
	/// </summary>
	static void AddShopParts()
	{
		GameObject root = GameObject.Find("UIRoot");
		GameObject fight = Scenes.Inactive(root, "FightRatioUI");
		fight.AddComponent<Animation>();
		Scenes.With<FightRatioUI>(fight);
		fight.SetActive(true);
		LobbyParts.Common();
		GameObject slot = Engine.CreatePrefab("Prefabs/DrawUISlot");
		Scenes.With<DrawUISlot>(slot);
		Scenes.Add<DrawUI>(root, "DrawUI", draw =>
		{
			draw._stages = new[] { Scenes.Add<Transform>(draw.gameObject, "MainStage").gameObject };
			draw._slotPrefab = slot;
			draw._lblVipCount = Scenes.Add<UILabel>(Scenes.Add<UISprite>(draw.gameObject, "VipCount").gameObject, "_lblVipCount");
		});
	}

	/// <summary>
	/// The player holds this quest: the server's user info, asked for again, says so.
	/// </summary>
	static void Cleared(GameSession s, int questId)
	{
		Screens.Progress(s, 0, 0, new QuestInfo { questID = questId });
		Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.GetQuestInfo(questId) != null), "the quest was not held");
	}

	static ShopUISlot[] ShownSlots(ShopUI shop)
	{
		return shop._slotRoot.GetComponentsInChildren<ShopUISlot>().Where(s => s.gameObject.activeSelf).ToArray();
	}

	static JObject ShopInfo()
	{
		return JObject.FromObject(new S2C_ShopUI { count = 0, override_datas = new ShopOverrideData[0], normal_event = new Normal_Event[0] });
	}

	/// <summary>
	/// The lobby with the shop's screens added; the server answers the job's requests through
	/// reply, the shop info through ShopInfo and the rest as the lobby needs. The lobby's shop button
	/// then opens the shop on its first tab, real money.
	/// </summary>
	static ShopUI OpenShop(GameSession s, Func<string, JObject, object> reply = null, params EventID[] events)
	{
		LobbyParts.Serve(s, (name, body) => (reply != null ? reply(name, body) : null) ?? (name == "shop_info" ? ShopInfo() : null), events);
		ShopUI shop = AddShop(s);
		AddShopParts();
		s.Frames(2);
		Cleared(s, Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
		TownLobbyUI.Instance.OnClickShopButton();
		s.Request("shop_info", 1);
		Assert.True(s.RunUntil(() => shop.gameObject.activeSelf && shop.State == ShopUI.LocalState.kRMB && shop._toggles[0].value), "the shop did not open");
		// The shop asks for its event popups: the town's, which waited for the quest that opens the
		// shop, comes up over it, then the shop's; the player closes each.
		Assert.True(s.RunUntil(() => BigSizeEventPopupUI.Instance.gameObject.activeSelf), "no event popup came up");
		BigSizeEventPopupUI.Instance.OnClickExit();
		BigSizeEventPopupUI.Instance.OnClickExit();
		Assert.False(BigSizeEventPopupUI.Instance.gameObject.activeSelf);
		// The shown shop draws a frame, in which its tabs start, before the player taps one.
		s.Frames(1);
		return shop;
	}

	/// <summary>
	/// The lobby's shop button asks for the shop info and opens the shop; the gold tab lists
	/// the gold product of the store table; buying it for gems confirms, sends Shop_Purchase for that
	/// product, shows the bought gold and asks for the new balance.
	/// </summary>
	[Fact]
	public void BuyingGoldForGemsSendsThePurchaseAndShowsTheGold()
	{
		using (GameSession s = new GameSession())
		{
			ShopUI shop = OpenShop(s, (name, body) => name == "shop_purchase"
				? new S2C_ShopUI_Purchase { result = 0, count = 1, buy_items = new[] { new ShopProduct { table_type = 1, table_id = 3001, count = 1000 } } } : null);

			shop._toggles[1].value = true;
			Assert.Equal(ShopUI.LocalState.kGold, shop.State);
			ShopUISlot gold = Assert.Single(ShownSlots(shop));
			Assert.Equal(1101, gold._slotData.ID);

			gold.OnClickProduct();
			Assert.Equal("10", MessageBoxUI.Instance._shopPriceLabel.text);
			int userInfos = s.Count("user_info");
			Screens.Ok();
			JObject purchase = s.Request("shop_purchase");
			Assert.Equal(1101, (int)purchase["id"]);
			Assert.False((bool)purchase["isVerify"]);
			s.Request("user_info", userInfos);
			Assert.Equal("Bought 1,000 gold", FightRatioUI.Instance.equipUp_FightRatio.text);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// A real-money product asks the platform's billing, not the game server; while the
	/// platform reports no payment, or a cancelled one, nothing is requested and no gem is added.
	/// When a payment is reported (the test's own call), the client only polls Shop_buyGem and
	/// takes the paid total and VIP grade from the server's answer, then asks for its balance.
	/// </summary>
	[Fact]
	public void RealMoneyGemsComeOnlyFromTheServerAfterTheBillingReportsAPayment()
	{
		using (GameSession s = new GameSession())
		{
			ShopUI shop = OpenShop(s, (name, body) => name == "shop_buygem" ? new S2C_ShopUI_Purchase { result = 0, rmb = 99, vip = 1 } : null);
			int gems = UserInfo.Instance.UserInfoData.gem;
			int requests = s.Requests().Count;
			ShopUISlot pack = ShownSlots(shop).Single(slot => slot._slotData.ID == 6101);

			pack.OnClickProduct();
			Assert.Same(pack._slotData, shop.GetActiveProduct());
			s.Frames(200);
			Assert.DoesNotContain(s.Requests().Skip(requests), r => r.Key.StartsWith("shop_"));
			Assert.Equal(gems, UserInfo.Instance.UserInfoData.gem);

			GameObject platform = GameObject.Find("PlatformContext");
			platform.SendMessage("BuyProductCallback", "{\"Status\":" + (int)PlatformStatus.PayCancel + "}");
			s.Frames(200);
			Assert.DoesNotContain(s.Requests().Skip(requests), r => r.Key.StartsWith("shop_"));

			int userInfos = s.Count("user_info");
			platform.SendMessage("BuyProductCallback", "{\"Status\":" + (int)PlatformStatus.Success + "}");
			s.Request("shop_buygem");
			Assert.True(s.RunUntil(() => ClientSocket.Instance._loginResult.vip == 1), "the VIP grade was not taken");
			Assert.Equal(99, ClientSocket.Instance._loginResult.rmb);
			s.Request("user_info", userInfos);
			s.Frames(5);
			Assert.Equal(gems, UserInfo.Instance.UserInfoData.gem);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The rules a shop purchase rests on: the price rises by PriceAddCount for each of the server's
	/// past purchases; too few gems offer the gem shop and send nothing; a refused purchase shows the
	/// server's reason and grants nothing; once the server counts BuyCount purchases, the product is
	/// refused before anything is sent.
	/// </summary>
	[Fact]
	public void PurchaseRulesFollowThePriceAndTheServersCounts()
	{
		using (GameSession s = new GameSession())
		{
			int bought = 2;
			ShopUI shop = OpenShop(s, (name, body) =>
				name == "shop_info" ? JObject.FromObject(new S2C_ShopUI { count = 1, override_datas = new[] { new ShopOverrideData { id = 1101, buy_count = bought } }, normal_event = new Normal_Event[0] })
				: name == "shop_purchase" ? new S2C_ShopUI_Purchase { result = (int)ShopUI.PurchaseType.kBuyCountOver } : null);
			StoreTableData row = Table<StoreTableData>.GetProperty(1101);
			row.BuyCount = 3;
			row.PriceAddCount = 5;
			shop._toggles[1].value = true;
			ShopUISlot gold = Assert.Single(ShownSlots(shop));

			gold.OnClickProduct();
			Assert.Equal("20", MessageBoxUI.Instance._shopPriceLabel.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			UserInfo.Instance.UserInfoData.gem = 19;
			gold.OnClickProduct();
			Assert.Equal("Not enough gems. Buy more?", MessageBoxUI.Instance._message.text);
			Assert.Equal("BuyGem", MessageBoxUI.Instance._okButtonMessage.functionName);
			MessageBoxUI.Instance.OnCloseButtonClick();

			UserInfo.Instance.UserInfoData.gem = 20;
			int userInfos = s.Count("user_info");
			gold.OnClickProduct();
			Screens.Ok();
			s.Request("shop_purchase");
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "No purchases left"), "no refusal shown");
			Assert.Equal(string.Empty, FightRatioUI.Instance.equipUp_FightRatio.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			bought = 3;
			int infos = s.Count("shop_info");
			shop.Send_ShopUI();
			s.Request("shop_info", infos);
			Assert.True(s.RunUntil(() => shop._prShopUI.override_datas[0].buy_count == 3));
			gold = Assert.Single(ShownSlots(shop));
			gold.OnClickProduct();
			Assert.Equal("No purchases left at this VIP level", MessageBoxUI.Instance._message.text);
			s.Frames(20);
			Assert.Equal(1, s.Count("shop_purchase"));
			Assert.Equal(userInfos, s.Count("user_info"));
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The lobby's mystery shop button opens the rotating shop, which lists the server's
	/// offers; buying one asks first, sends the offer's uid and, once the server agrees, takes the
	/// price from the gems and adds the gold; a refresh for gems asks first and sends the refresh.
	/// </summary>
	[Fact]
	public void TheMysteryShopSellsTheServersOffersAndRefreshes()
	{
		using (GameSession s = new GameSession())
		{
			LobbyParts.Serve(s, (name, body) =>
				name == "shop_draw_info" ? new S2C_MagicDragonShop { items = new[] { new MagicDragonShop { uid = 7, id = 3001, itemcount = 1000, consumeId = 3002, consumeCnt = 10 } }, refreshCnt = 2, resetTime = 3600 }
				: name == "shop_draw_reward" ? new S2C_MagicTheAward { result = 0 }
				: name == "shop_draw_refresh" ? (object)new S2C_MagicTheRefresh { result = 0 } : null);
			LobbyParts.EmptyBag(s);
			FightRatioItems rewards = Screens.AddFightRatioItems();
			LobbyParts.Need<BannerUI>("BannerUI");
			GameObject offer = Engine.CreatePrefab("Prefabs/ShopItem");
			offer.AddComponent<UIButton>();
			Scenes.With<ShopItem>(offer);
			DynamicStore store = Scenes.Add<DynamicStore>(GameObject.Find("UIRoot"), "DynamicStore", d =>
			{
				d.mShopItem = offer;
				d.ShopGrid = Scenes.Add<UIGrid>(d.gameObject, "ShopGrid").transform;
			});
			s.Frames(2);
			int gems = UserInfo.Instance.UserInfoData.gem;
			int gold = UserInfo.Instance.UserInfoData.gold;

			TownLobbyUI.Instance.On_DynamicStore();
			s.Request("shop_draw_info");
			Assert.True(s.RunUntil(() => store.ShopGrid.childCount == 1), "the offers were not listed");
			Assert.Equal(TopInfoUI.TopInfoUIState.kMagicDragonBoxUI, TopInfoUI.Instance._state);
			ShopItem item = store.ShopGrid.GetChild(0).GetComponent<ShopItem>();
			Assert.Equal("Gold x1000", item.Name.text);

			item.OnClickProduct();
			Assert.Equal("Pay 10 Gem for Gold x1000?", MessageBoxUI.Instance._message.text);
			Screens.Ok();
			Assert.Equal(7, (int)s.Request("shop_draw_reward")["uid"]);
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.gold == gold + 1000), "the gold was not added");
			Assert.Equal(gems - 10, UserInfo.Instance.UserInfoData.gem);
			Assert.Equal("Gold x1000", rewards.items_FightRatioLabel[0].text);

			int lists = s.Count("shop_draw_info");
			store.OnClickRefresh();
			Screens.Ok();
			s.Request("shop_draw_refresh");
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.gem == gems - 30), "the refresh's gems were not taken");
			s.Request("shop_draw_info", lists);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The lobby's honor button opens the honor shop on its honor tab with the table's
	/// offers; an offer costing more honor than held is refused before anything is sent; one the
	/// player can pay sends its id, and the server's grant takes the price, shows the item and asks
	/// for the new balances; a refusal shows the server's reason.
	/// </summary>
	[Fact]
	public void TheHonorShopExchangesHonorForTheTablesOffers()
	{
		using (GameSession s = new GameSession())
		{
			bool grant = true;
			LobbyParts.Serve(s, (name, body) => name == "shop_honor" ? new S2C_ShopHonor { result = grant ? 0 : 1, table_type = 3, table_id = 3001 }
				: name == "shop_info" ? ShopInfo() : null);
			AddShop(s);
			AddShopParts();
			GameObject offer = Engine.CreatePrefab("Prefabs/HonorShopUISlot");
			Scenes.With<HonorShopUISlot>(offer);
			HonorShopUI honor = Scenes.Add<HonorShopUI>(GameObject.Find("UIRoot"), "HonorShopUI", h =>
			{
				h.prefabModel = offer;
				h.modelParent = Scenes.Add<UITable>(h.gameObject, "Offers").gameObject;
			});
			s.Frames(2);
			UserInfo.Instance.UserInfoData.honor_point = 150;

			TownLobbyUI.Instance.OnHonorButtonClick();
			s.Frames(2);
			HonorShopUISlot slot = Assert.Single(honor.modelParent.GetComponentsInChildren<HonorShopUISlot>());
			Assert.Equal("Gold", slot._labelName.text);
			Assert.Equal("100", slot._labelPrice.text);
			Assert.Equal(TopInfoUI.TopInfoUIState.kHonourShopUI, TopInfoUI.Instance._state);

			HonorShopManager.Instance.MySources = 99;
			slot.OnClickBuy();
			s.Frames(20);
			Assert.Equal(0, s.Count("shop_honor"));
			MessageBoxUI.Instance.OnCloseButtonClick();

			HonorShopManager.Instance.MySources = 150;
			int userInfos = s.Count("user_info");
			slot.OnClickBuy();
			Assert.Equal(1, (int)s.Request("shop_honor")["id"]);
			Assert.True(s.RunUntil(() => honor.myHonorLbl.text == "50"), "the price was not taken");
			Assert.Equal("Bought Gold", FightRatioUI.Instance.equipUp_FightRatio.text);
			s.Request("user_info", userInfos);

			s.Request("shop_info", 1);
			s.Frames(5);
			grant = false;
			HonorShopManager.Instance.MySources = 150;
			slot.OnClickBuy();
			s.Request("shop_honor", 1);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "The exchange failed"), "the refusal was not shown");
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// A giftable real-money product lists the player's friends to send it to; choosing one
	/// asks to confirm naming the friend and the product; the confirm goes to the platform store,
	/// and once it reports the payment the present (the friend and the product's gems) is sent and
	/// the server's answer shown. A friend found by nickname is
	/// offered the same way; one the server no longer finds is refused with its reason.
	/// </summary>
	[Fact]
	public void AGiftIsSentToAChosenOrFoundFriend()
	{
		using (GameSession s = new GameSession())
		{
			ShopUI shop = OpenShop(s, (name, body) =>
				name == "friend_list_mine" ? new S2C_FriendList { friend_list = new[] { SocialTests.Friend("2001", "Ana"), SocialTests.Friend("2002", "Bo") } }
				: name == "friend_find" ? new S2C_FriendFind { result = (int)FriendFindResult.kAlreadyFriend, friend_data = SocialTests.Friend("2003", "Cy") }
				: name == "shop_present" ? (object)new S2C_ShopUI_Present { result = (string)body["to_user_uid"] == "2001" ? (int)ShopUI_Present_Result.kSuccess : (int)ShopUI_Present_Result.kNotFoundFriend } : null);
			SocialTests.AddFriends();
			GameObject friendSlot = Engine.CreatePrefab("Prefabs/ShopUIPresentSlot");
			friendSlot.AddComponent<UIDragCamera>();
			Scenes.Add<UILabel>(friendSlot, "Label_User_NickName");
			Scenes.With<ShopUIPresentSlot>(friendSlot);
			ShopUIPresentPanel panel = Scenes.With<ShopUIPresentPanel>(shop._presentFriendList, p =>
			{
				p._slotUI = friendSlot;
				p._friendListPanel = Scenes.Add<UITable>(p.gameObject, "Friends").gameObject;
				p._inputField = Scenes.Add<UIInput>(p.gameObject, "Input");
				Scenes.Add<UILabel>(p._inputField.gameObject, "Label");
			});

			ShownSlots(shop).Single(slot => slot._slotData.ID == 3007).OnClickProduct();
			s.Request("friend_list_mine");
			Assert.True(s.RunUntil(() => panel.gameObject.activeSelf && panel.GetComponentsInChildren<ShopUIPresentSlot>().Length == 2), "the friends were not listed");
			ShopUIPresentSlot ana = panel.GetComponentsInChildren<ShopUIPresentSlot>()[0];
			Assert.Equal("Ana", ana.GetComponentInChildren<UILabel>().text);

			ana.OnClickSendPresent();
			Assert.False(panel.gameObject.activeSelf);
			Assert.Equal("Send Gem x27 gift to Ana?", MessageBoxUI.Instance._message.text);
			Screens.Ok();
			// The confirm goes to the platform store, which answers unpaid until the SDK reports the payment.
			s.Frames(100);
			Assert.Equal(0, s.Count("shop_present"));
			GameObject platform = GameObject.Find("PlatformContext");
			platform.SendMessage("BuyProductCallback", "{\"Status\":" + (int)PlatformStatus.Success + "}");
			JObject present = s.Request("shop_present");
			Assert.Equal("2001", (string)present["to_user_uid"]);
			Assert.Equal(27, (int)present["jewel_count"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == Screens.Say("ShopUI_Present_Result_kSuccess")), "the sent gift was not confirmed");
			MessageBoxUI.Instance.OnCloseButtonClick();

			shop._presentFriendList.SetActive(true);
			panel._inputField.GetComponentInChildren<UILabel>().text = "Cy";
			shop.OnClickSearchFriend();
			Assert.Equal("Cy", (string)s.Request("friend_find")["nickname"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "Send Gem x27 gift to Cy?"), "the found friend was not offered");
			Screens.Ok();
			platform.SendMessage("BuyProductCallback", "{\"Status\":" + (int)PlatformStatus.Success + "}");
			Assert.Equal("2003", (string)s.Request("shop_present", 1)["to_user_uid"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == Screens.Say("ShopUI_Present_Result_kNotFoundFriend")), "the refusal was not shown");
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// A player without friends: the friend list the giftable product asks for comes back
	/// with no list, and the shop says there is no one to send the gift to instead of opening the
	/// friend panel.
	/// </summary>
	[Fact]
	public void AGiftWithoutFriendsSaysThereIsNoOneToSendItTo()
	{
		using (GameSession s = new GameSession())
		{
			ShopUI shop = OpenShop(s, (name, body) => name == "friend_list_mine" ? new S2C_FriendList() : null);

			ShownSlots(shop).Single(slot => slot._slotData.ID == 3007).OnClickProduct();
			s.Request("friend_list_mine");
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == Screens.Say("ShopUIFriendSeachNoData")), "the missing friends were not said");
			Assert.False(shop._presentFriendList.activeSelf);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// The event shop: while the event shop event runs, the lobby's event shop button opens
	/// the shop on its event tab, which lists the server's event products (not the table's); buying
	/// one confirms in the event box and sends Event_Purchase, then asks for the new balance and
	/// the shop's new stock.
	/// </summary>
	[Fact]
	public void TheEventShopSellsTheServersEventProducts()
	{
		using (GameSession s = new GameSession())
		{
			EventStoreTableData sale = new EventStoreTableData { ID = 7001, Name = "Event gems", SellCheck = 1, Tap = 7, priceItemID = 3001, priceItemCount = 100, SellItemID_1 = 3002, SellItemCount_1 = 5, BuyLimitMax = 3, BuyLimitCount = 3 };
			LobbyParts.Serve(s, (name, body) =>
				name == "shop_info" ? JObject.FromObject(new S2C_ShopUI { override_datas = new ShopOverrideData[0], normal_event = new Normal_Event[0], event_store_datas = new[] { sale } })
				: name == "event_purchase" ? (object)new S2C_ShopUI_EventPurchase { result = 0, count = 1, event_type = 1, buy_items = new[] { new ShopProduct { table_type = 1, table_id = 7001, count = 1 } } } : null,
				EventID.kEventShop);
			ShopUI shop = AddShop(s);
			AddShopParts();
			MessageBoxUI.Instance._eventShopMsgBox = Scenes.Add<ShopUIEventShopMsgBox>(MessageBoxUI.Instance.gameObject, "EventShopMsgBox");
			s.Frames(2);
			Cleared(s, Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);

			TownLobbyUI.Instance.OnEventShopButtonClick();
			s.Request("shop_info", 1);
			Assert.True(s.RunUntil(() => shop.State == ShopUI.LocalState.kEvent), "the event tab did not open: " + shop.State);
			ShopUISlot slot = Assert.Single(ShownSlots(shop));
			Assert.Equal(7001, slot._slotData.ID);

			slot.OnClickProduct();
			Assert.Equal("100", MessageBoxUI.Instance._eventShopMsgBox._lblPrice.text);
			int userInfos = s.Count("user_info");
			MessageBoxUI.Instance._eventShopMsgBox.OnClickPurchase();
			Assert.Equal(7001, (int)s.Request("event_purchase")["id"]);
			Assert.Equal(0, s.Count("shop_purchase"));
			s.Request("user_info", userInfos);
			Assert.Equal("Purchase complete", MessageBoxUI.Instance._message.text);
			s.Request("shop_info", 2);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// While the event shop runs, the shop shows its event tab; once the event has ended
	/// (the client's event list no longer holds it), that tab hands over to the draw screen, which
	/// asks for the shop info itself and lists the store table's summons. A summon confirms its gem
	/// price and sends Shop_Purchase for that product, and the summoned hero is shown on the common
	/// result screen. Closing the draw screen gives the shop its replies back.
	/// </summary>
	[Fact]
	public void TheDrawScreenSummonsAHeroOnceTheEventShopHasEnded()
	{
		using (GameSession s = new GameSession())
		{
			ShopUI shop = OpenShop(s, (name, body) => name == "shop_purchase"
				? new S2C_ShopUI_Purchase { result = 0, count = 1, buy_items = new[] { new ShopProduct { table_type = (int)MailUI.TableType.kHero, table_id = 1901, count = 1 } } } : null, EventID.kEventShop);
			Assert.True(shop._toggles[7].gameObject.activeSelf);
			// The lobby's building screen, which the shop's close reads (hidden until a building is tapped).
			LobbyParts.Need<TownObjectInfoUI>("TownObjectInfoUI", ui => ui._makeItemTables = new UITable[6]);
			// The summoned hero's model is art: a blank placeholder that can play its clips.
			Engine.CreatePrefab("Arts/Character/Prefab/Ranger").AddComponent<Animation>();
			DrawUI draw = DrawUI.Instance;
			// The event ends: the event list, asked for again, no longer holds it.
			LobbyParts.Serve(s, (name, body) => null);
			Assert.True(s.RunUntil(() => !UserInfo.Instance.IsActiveEvent(EventID.kEventShop)));
			int infos = s.Count("shop_info");

			shop._toggles[7].value = true;
			s.Request("shop_info", infos);
			Assert.True(s.RunUntil(() => draw.gameObject.activeSelf && draw.State == DrawUI.LocalState.kDraw), "the draw screen did not open");
			s.Frames(2);
			Assert.True(draw.gameObject.activeSelf && draw.isShow);
			Assert.False(shop.gameObject.activeSelf);
			DrawUISlot[] pools = draw._slotRoot.GetComponentsInChildren<DrawUISlot>().Where(slot => slot.gameObject.activeSelf).ToArray();
			Assert.Equal(new[] { 1001, 1011 }, pools.Select(p => p._slotData.ID));

			pools[0].OnClickProduct();
			Assert.Equal("30", MessageBoxUI.Instance._shopPriceLabel.text);
			Screens.Ok();
			Assert.Equal(1001, (int)s.Request("shop_purchase")["id"]);
			Assert.True(s.RunUntil(() => CommonUI.Instance._modelName.text.Contains("Ranger")), "the summoned hero was not shown");

			// Closed, the draw screen gives the shop its replies back: the shop button opens the shop.
			draw.HideBeforeCheck();
			Assert.False(draw.isShow);
			TownLobbyUI.Instance.OnClickShopButton();
			Assert.True(s.RunUntil(() => shop.gameObject.activeSelf), "the shop did not open after the draw screen");
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	static DrawBtn AddDrawButton(GameObject parent, string name)
	{
		GameObject go = Scenes.Inactive(parent, name);
		go.AddComponent<UIButton>();
		DrawBtn button = Scenes.With<DrawBtn>(go);
		go.SetActive(true);
		return button;
	}

	/// <summary>
	/// The "Draw" scene's screen: the draw pools, their buttons, the gate the draw opens and its
	/// camera, and the skip button's stars.
	/// </summary>
	static void AddLuckyBoxScene()
	{
		GameObject root = GameObject.Find("UIRoot");
		LobbyParts.Need<JapanDrawStars>("JapanDrawStars");
		Scenes.Add<JapanDrawResult>(root, "JapanDrawResult", r => r._cardPrefab = Screens.Prefab<ResultCard>("ResultCard"));
		GameObject slot = Engine.CreatePrefab("Prefabs/JapanDrawSlot");
		Scenes.With<JapanDrawSlot>(slot);
		GameObject draw = Scenes.Inactive(root, "JapanDrawUI");
		draw.AddComponent<UIStretch>();
		Scenes.With<JapanDrawUI>(draw, d =>
		{
			d.toggleViewport = Scenes.Add<UIViewport>(draw, "ToggleViewport");
			d.bg_Img = Scenes.Add<LoadImage>(draw, "Background");
			d._slotPrefab = slot;
			d.drawBtn_Many_One = AddDrawButton(draw, "ManyOne");
			d.drawBtn_Many_Many = AddDrawButton(draw, "ManyMany");
			d.drawBtn_One_One = AddDrawButton(draw, "OneOne");
			d.drawBtn_Step = AddDrawButton(draw, "Step");
			GameObject gate = Scenes.Inactive(draw, "GateCamera");
			gate.AddComponent<Animation>();
			d.GateCamera = gate.AddComponent<Camera>();
			gate.SetActive(true);
		});
		draw.SetActive(true);
		// The gate effect's art is a blank placeholder.
		Engine.CreatePrefab("Effect/FX_Draw_Gate_Open").AddComponent<Animator>();
	}

	/// <summary>
	/// The lobby, with the server answering the job's requests through reply, and the draw scene's
	/// screen at hand. The lobby, as it shows, asks for the draw pools for its banners and so takes
	/// their replies (the stand-in's town has no castle, so its lobby skips that step); its draw
	/// button then loads the draw scene, which asks for them again. Returns how many lists were asked
	/// for before the draw scene's.
	/// </summary>
	static int OpenLuckyBox(GameSession s, Func<string, JObject, object> reply)
	{
		LobbyParts.Serve(s, reply);
		LobbyParts.EmptyBag(s);
		LobbyParts.Need<BannerUI>("BannerUI");
		Engine.LevelNames.Add("Draw");
		Action<string> scene = level => { if (level == "Draw") AddLuckyBoxScene(); };
		Engine.LevelLoaded += scene;
		try
		{
			int lists = s.Count("draw_list");
			TownLobbyUI.Instance.Send_DrawList();
			s.Request("draw_list", lists++);
			s.Frames(2);
			Cleared(s, Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
			TownLobbyUI.Instance.OnClickDrawButton();
			s.Request("draw_list", lists);
			return lists;
		}
		finally
		{
			Engine.LevelLoaded -= scene;
		}
	}

	/// <summary>
	/// The lobby's draw button loads the draw scene, which asks for the draw pools and
	/// selects the first; a draw the gems don't cover offers the gem shop and sends nothing; one
	/// they cover asks first and sends the pool and count; the server's prizes are kept and the gate
	/// opens to show them.
	/// </summary>
	[Fact]
	public void TheLuckyBoxDrawsFromTheServersPools()
	{
		using (GameSession s = new GameSession())
		{
			// The pools' art, as the server names it, is not on this machine: its downloads fail.
			string art = "file://" + Application.persistentDataPath + "/cdn/png/english/";
			DrawInfo pool = new DrawInfo { id = 11, name = "Heroes", dropType = 1, getType = 1, location = 1, oneDropItemId = 3002, oneDropItemCount = 30,
				manyDropTimes = 10, manyDropItemId = 3002, manyDropItemCount = 270, endTime = int.MaxValue, btnIcon = art + "heroes_btn.png", bgIcon = art + "heroes_bg.png" };
			DrawInfo other = new DrawInfo { id = 12, name = "Items", dropType = 1, getType = 1, location = 2, oneDropItemId = 3001, oneDropItemCount = 100, endTime = int.MaxValue, btnIcon = art + "items_btn.png", bgIcon = art + "items_bg.png" };
			BoxInfo prize = new BoxInfo { type = 1, itemId = 3001, itemNum = 500, itemCount = 1 };
			DrawInfo[] pools = { other, pool };
			int lists = OpenLuckyBox(s, (name, body) =>
				name == "draw_list" ? new S2C_DrawList { serverTime = 1000, info = pools }
				: name == "draw_draw" ? (object)new S2C_Draw_draw { result = 0, boxInfo = new[] { prize } } : null);
			Assert.True(s.RunUntil(() => JapanDrawUI.Instance != null && JapanDrawUI.Instance.drawInfoList.Count == 2), "the pools were not listed");
			JapanDrawUI draw = JapanDrawUI.Instance;
			Assert.Equal("Draw", Application.loadedLevelName);
			Assert.Equal(11, draw.CurDrawInfo.id);
			// The list's other pool is picked from its button, then the first again.
			JapanDrawSlot[] slots = draw.GetComponentsInChildren<JapanDrawSlot>();
			slots.Single(slot => slot.name == "JapanDrawSlot2").OnClickSlot();
			Assert.Equal(12, draw.CurDrawInfo.id);
			Assert.False(draw.drawBtn_Many_Many.gameObject.activeSelf);
			slots.Single(slot => slot.name == "JapanDrawSlot1").OnClickSlot();
			Assert.Equal(11, draw.CurDrawInfo.id);
			Assert.True(draw.drawBtn_Many_Many.gameObject.activeSelf);
			Assert.Equal("x270", draw.drawBtn_Many_Many.item_label.text);

			draw.drawBtn_Many_Many.OnClickDrawBtn();
			Assert.Equal("BuyGem", MessageBoxUI.Instance._okButtonMessage.functionName);
			MessageBoxUI.Instance.OnCloseButtonClick();

			draw.drawBtn_Many_One.OnClickDrawBtn();
			Assert.Equal("Draw for 30 Gem?", MessageBoxUI.Instance._message.text);
			Screens.Ok();
			JObject request = s.Request("draw_draw");
			Assert.Equal(11, (int)request["uid"]);
			Assert.False((bool)request["isMany"]);
			Assert.True(s.RunUntil(() => draw.boxInfo.Length == 1), "the prizes were not kept");
			Assert.Equal(3001, draw.boxInfo[0].itemId);
			Assert.False(draw.gameObject.activeSelf);
			Assert.True(draw.GateCamera.enabled);
			Assert.Equal(1, s.Count("draw_draw"));

			// The reveal is skipped to the results, one card a prize; their OK goes back to the
			// pools, asked for again (the items pool has ended, so one slot stays hidden), and to
			// the new balances.
			Assert.True(JapanDrawStars.Instance._skipBtn.activeSelf);
			JapanDrawStars.Instance.OnClickSkip();
			ResultCard card = Assert.Single(JapanDrawResult.Instance._grid.GetComponentsInChildren<ResultCard>());
			Assert.Equal("x500", card.lbl_num.text);
			Assert.False(JapanDrawStars.Instance._skipBtn.activeSelf);
			int userInfos = s.Count("user_info");
			pools = new[] { pool };
			JapanDrawResult.Instance.OnClickOk();
			Assert.False(JapanDrawResult.Instance.gameObject.activeSelf);
			s.Request("draw_list", lists + 1);
			s.Request("user_info", userInfos);
			Assert.True(s.RunUntil(() => draw.drawInfoList.Count == 1 && draw.gameObject.activeSelf), "the pools were not shown again");
			s.Frames(2);
			Assert.Single(slots, slot => slot.gameObject.activeSelf);
			LobbyParts.NoJobExceptions(s);
		}
	}

	/// <summary>
	/// With no draw pool running the server lists none: the draw scene shows no pool, and its
	/// loading overlay, which waits for the pools' art, clears.
	/// </summary>
	[Fact]
	public void TheLuckyBoxWithNoPoolsRunningShowsNone()
	{
		using (GameSession s = new GameSession())
		{
			OpenLuckyBox(s, (name, body) => name == "draw_list" ? new S2C_DrawList { serverTime = 1000, info = new DrawInfo[0] } : null);
			Assert.True(s.RunUntil(() => JapanDrawUI.Instance != null && !JapanDrawUI.Instance.loading.activeSelf), "the loading overlay stayed");
			Assert.Equal("Draw", Application.loadedLevelName);
			Assert.Empty(JapanDrawUI.Instance.drawInfoList);
			LobbyParts.NoJobExceptions(s);
		}
	}
}

/// <summary>
/// What the lobby's tests share (shop, social, lobby and town): the lobby scene's objects they need, the server's answers
/// beside the job's own, and the exceptions a job's code threw.
/// </summary>
static class LobbyParts
{
	/// <summary>
	/// An object the lobby scene holds, added under the NGUI root unless the scene has one already.
	/// </summary>
	public static T Need<T>(string name, Action<T> setup = null) where T : Component
	{
		T held = UnityEngine.Object.FindObjectOfType<T>();
		return held != null ? held : Scenes.Add<T>(GameObject.Find("UIRoot"), name, setup);
	}

	/// <summary>
	/// Fails with the exceptions that the job's code threw during the frames, if any.
	/// </summary>
	public static void NoJobExceptions(GameSession s)
	{
		Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
	}

	/// <summary>
	/// The common result screen: its stages, and on the hero stage the grade stars and the three
	/// close buttons (normal, draw, item), each with the click entry it rebinds.
	/// </summary>
	public static CommonUI Common()
	{
		return Need<CommonUI>("CommonUI", common =>
		{
			common._stages = Enumerable.Range(0, 9).Select(i => Scenes.Inactive(common.gameObject, "Stage" + i)).ToArray();
			common._gradeObjs = Enumerable.Range(0, 6).Select(i => Scenes.Inactive(common._stages[0], "Grade" + i)).ToArray();
			common._closeButtons = Enumerable.Range(0, 3).Select(i => Scenes.Add<UIButton>(common._stages[0], "Close" + i, b => b.onClick.Add(new EventDelegate()))).ToArray();
			// The result effects are art: blank placeholders.
			common._effectPrefabs = Enumerable.Range(0, 3).Select(i => Engine.CreatePrefab("Effect/CommonResult" + i)).ToArray();
		});
	}

	/// <summary>
	/// The server answers the job's requests through reply, then as it answered before, and the
	/// rest as the stand-in does, but for the active events, which are the given ones, and the item
	/// bag, which is empty; the lobby's event list, asked for at login, is asked for again with
	/// that answer.
	/// </summary>
	public static void Serve(GameSession s, Func<string, JObject, object> reply, params EventID[] events)
	{
		S2C_Event_List active = new S2C_Event_List { event_list = events.Select(id => new ActiveEventInfo { id = (int)id }).ToArray() };
		Screens.Answer(s, (name, body) => reply(name, body) ?? (name == "event_list" ? active
			: name == "item_inven" ? new S2C_Item_Inven { item_inven_count = 0, item = new ItemInfo[0] } : null));
		int asked = s.Count("event_list");
		UserInfo.Instance.Send_C2S_Event_List();
		s.Request("event_list", asked);
		s.RunUntil(() => UserInfo.Instance._eventList != null && UserInfo.Instance._eventList.event_list != null);
	}

	/// <summary>
	/// Asks again for the item bag, which the login filled, now with Serve's empty one.
	/// </summary>
	public static void EmptyBag(GameSession s)
	{
		ItemInven.Instance.Send_C2S_Item_Inven();
		s.RunUntil(() => ItemInven.Instance.InvenMaxCount == 0);
	}
}
