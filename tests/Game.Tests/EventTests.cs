using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// Events, activities and achievements, from the town lobby's buttons.
/// </summary>
public class EventTests
{
	/// <summary>
	/// The server's mission list (infos, given whether a reward was claimed yet) and its reward
	/// claim, which it grants.
	/// </summary>
	static void AnswerMissions(GameSession s, Func<bool, AchieveInfo[]> infos)
	{
		bool claimed = false;
		s.Server.Reply = (name, body) =>
		{
			if (name == "achieve_reward")
			{
				claimed = true;
				return new S2C_Achieve_Reward { result = 0, id = (int)body["id"] };
			}
			return name == "achieve_list" ? new S2C_Achieve_List { infos = infos(claimed), update_time = Now } : null;
		};
	}

	/// <summary>
	/// The mission screen as UIScene holds it: stages, seven tab toggles (the first five call their
	/// tab's click) with their signs, the continue slot and the slot prefab, the main quest bar and
	/// the reward list.
	/// </summary>
	static AchievementUI AddAchievementUI()
	{
		Scenes.Add<LottoUi_Manage>(Ngui, "LottoUi_Manage");
		AddFightRatioItems();
		Scenes.Add<MainQuestUI>(Ngui, "MainQuestUI", m => m.lbl_text = Scenes.Add<UILabel>(m.gameObject, "lbl_text", l => l.gameObject.AddComponent<UIButtonMessage>()));
		AchievementUI ui = Scenes.Add<AchievementUI>(Ngui, "AchievementUI", a =>
		{
			a._stages = Children<Transform>(a.gameObject, "Stage", 2).Select(t => t.gameObject).ToArray();
			a._tabs = Children<UIToggle>(a.gameObject, "Tab", 7);
			EventDelegate.Callback[] clicks = { a.OnClickTab1, a.OnClickTab2, a.OnClickTab3, a.OnClickTab4, a.OnClickTab5 };
			for (int i = 0; i < clicks.Length; i++)
			{
				a._tabs[i].group = 1;
				a._tabs[i].onChange.Add(new EventDelegate(clicks[i]));
			}
			a._spriteNewSigns = Children<UISprite>(a.gameObject, "NewSign", 7);
			a._spriteHaveSigns = Children<UISprite>(a.gameObject, "HaveSign", 7);
			a._slotContinue = Scenes.Add<AchievementUISlot>(a.gameObject, "SlotContinue", Slot);
			a._slotPrefab = Prefab<AchievementUISlot>("AchievementSlot", Slot);
		});
		// Hidden before its first frame, as UIManager hides the common panels when the scene starts.
		ui.gameObject.SetActive(false);
		return ui;
	}

	/// <summary>
	/// The player reaches this account level: the server's user info, asked for again, says so.
	/// </summary>
	static void Level(GameSession s, int level)
	{
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = level;
		UserInfo.Instance.SendUserInfo();
		Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == level), "the level was not reached");
	}

	static void Slot(AchievementUISlot slot)
	{
		slot._stages = Children<Transform>(slot.gameObject, "Stage", 3).Select(t => t.gameObject).ToArray();
		// The account exp and three items, each with its count and edge; the edges count one more.
		slot._imgRewardItem = Children<UISprite>(slot.gameObject, "RewardItem", 4);
		slot._lblRewardItem = Children<UILabel>(slot.gameObject, "RewardCount", 4);
		slot._IconEdge = Children<UISprite>(slot.gameObject, "Edge", 5);
	}

	/// <summary>
	/// The achievement button asks for the lotto list and the mission list; the reply opens
	/// the mission screen on the continue tab, and the slot's reward button claims the mission
	/// and asks for the list again, whose new mission (the next of the chain) is stored with the
	/// rest for the next login.
	/// </summary>
	[Fact]
	public void AchievementButtonOpensMissionsAndClaimsAReward()
	{
		using (GameSession s = Session())
		{
			AchievementUI ui = AddAchievementUI();
			AnswerMissions(s, claimed => claimed
				? new[] { new AchieveInfo { id = 2, count = 1, update_time = Now }, new AchieveInfo { id = 3, count = 0, update_time = Now } }
				: new[] { new AchieveInfo { id = 2, count = 1, reward = true, update_time = Now } });
			Level(s, 2);
			int lists = s.Count("achieve_list");

			TownLobbyUI.Instance.OnAchievementButtonClick();
			Assert.Equal((int)LottoType.kDaily, (int)s.Request("lotto_list")["type"]);
			s.Request("achieve_list", lists);
			Assert.True(s.RunUntil(() => ui.gameObject.activeSelf && ui._slotContinue._info != null && ui._slotContinue._info.id == 2));
			Assert.Equal("The first stage", MainQuestUI.Instance.lbl_title.text);
			Assert.True(ui._slotContinue._btnReward.isEnabled);

			ui._slotContinue.OnClickGetReward();
			Assert.Equal(2, (int)s.Request("achieve_reward")["id"]);
			s.Request("achieve_list", lists + 1);
			Assert.True(s.RunUntil(() => PlayerPrefs.GetInt(ClientSocket.Instance._loginResult.userID + "_AchieveNum") == 2), "the new mission was not stored");
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// An achievement with its reward pending marks the achievement tab, the fifth, with a sign
	/// when the mission list is built.
	/// </summary>
	[Fact]
	public void PendingAchievementMarksTheAchievementTab()
	{
		using (GameSession s = Session())
		{
			AchievementUI ui = AddAchievementUI();
			s.Server.Reply = (name, body) => name == "achieve_list"
				? new S2C_Achieve_List { infos = new[] { new AchieveInfo { id = 2, count = 1, reward = true, update_time = Now }, new AchieveInfo { id = 6, count = 1, reward = true, update_time = Now } }, update_time = Now }
				: null;
			Level(s, 2);

			TownLobbyUI.Instance.OnAchievementButtonClick();
			Assert.True(s.RunUntil(() => ui._slotContinue._info != null && ui._slotContinue._info.id == 2));
			Assert.True(ui._spriteNewSigns[4].gameObject.activeSelf || ui._spriteHaveSigns[4].gameObject.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// Achievement rules: below the achievement level the screen stays shut and says why. A claim the
	/// server finds not yet reached says so, and its OK drops the stored list so the next list
	/// request asks for all of it; a claim it finds already made clears the claim and says so.
	/// </summary>
	[Fact]
	public void AchievementLevelLimitAndRefusedClaims()
	{
		using (GameSession s = Session())
		{
			AchievementUI ui = AddAchievementUI();
			string tooLow = string.Format(Say("AchievementLimitAccountLevel"), 2);
			string notReached = Say("_txtAchieveMsgBoxNotEnoughGetReward");
			string already = Say("AchieveStorage_AlreadyGetReward");
			int claims = 0;
			s.Server.Reply = (name, body) => name == "achieve_list"
				? new S2C_Achieve_List { infos = new[] { new AchieveInfo { id = 2, count = 1, reward = true, update_time = Now } }, update_time = Now }
				: name == "achieve_reward" ? new S2C_Achieve_Reward { result = ++claims == 1 ? 2 : 1, id = (int)body["id"] } : null;
			int lists = s.Count("achieve_list");

			TownLobbyUI.Instance.OnAchievementButtonClick();
			s.Request("achieve_list", lists);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == tooLow));
			Assert.False(ui.gameObject.activeSelf);
			MessageBoxUI.Instance.OnCloseButtonClick();

			Level(s, 2);
			TownLobbyUI.Instance.OnAchievementButtonClick();
			Assert.True(s.RunUntil(() => ui._slotContinue._info != null && ui._slotContinue._info.id == 2));
			ui._slotContinue.OnClickGetReward();
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == notReached));
			Ok();
			TownLobbyUI.Instance.OnAchievementButtonClick();
			Assert.Equal(0L, (long)s.Request("achieve_list", lists + 2)["update_time"]);

			Assert.True(s.RunUntil(() => ui._slotContinue._btnReward.isEnabled));
			ui._slotContinue.OnClickGetReward();
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == already));
			Assert.False(ui._slotContinue._info.reward);
			Assert.Equal(lists + 3, s.Count("achieve_list"));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The main story quest: the continue tab of the mission screen fills the lobby's main
	/// quest bar; once the screen is closed, the bar claims the finished story mission.
	/// </summary>
	[Fact]
	public void MainQuestBarClaimsTheFinishedStoryMission()
	{
		using (GameSession s = Session())
		{
			AchievementUI ui = AddAchievementUI();
			s.Server.Reply = (name, body) => name == "achieve_list"
				? new S2C_Achieve_List { infos = new[] { new AchieveInfo { id = 2, count = 1, reward = true, update_time = Now } }, update_time = Now }
				: null;
			Level(s, 2);

			TownLobbyUI.Instance.OnAchievementButtonClick();
			Assert.True(s.RunUntil(() => MainQuestUI.Instance._info != null));
			Assert.Equal("The first stage", MainQuestUI.Instance.lbl_title.text);
			Assert.Equal("OnClickComplete", MainQuestUI.Instance.lbl_text.GetComponent<UIButtonMessage>().functionName);
			ui.Hide();
			Assert.False(ui.gameObject.activeSelf);

			MainQuestUI.Instance.OnClickComplete();
			Assert.Equal(2, (int)s.Request("achieve_reward")["id"]);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The limited-time missions: the lobby button asks for the timed list; the first
	/// mission of the chain shows with its reward button, and claiming it moves the panel on to
	/// the next mission of the chain.
	/// </summary>
	[Fact]
	public void LimitedTimeMissionClaimMovesToTheNextMission()
	{
		using (GameSession s = Session())
		{
			AddAchievementUI();
			LimitedTimeMissionUi ui = LimitedTimeMissionUi.Instance;
			ui._imgRewardItem = Children<UISprite>(ui.gameObject, "RewardItem", 4);
			ui._lblRewardItem = Children<UILabel>(ui.gameObject, "RewardCount", 4);
			ui._IconEdge = Children<UISprite>(ui.gameObject, "Edge", 5);
			ui.LabGrade = Children<UILabel>(ui.gameObject, "Grade", 4);
			ui.SpriteGrade = Children<UISprite>(ui.gameObject, "GradeSprite", 4);
			AnswerMissions(s, claimed => new[]
			{
				new AchieveInfo { id = 4, count = 1, reward = !claimed, update_time = Now, start_time = Now },
				new AchieveInfo { id = 5, count = 0, reward = false, update_time = 0, start_time = Now }
			});

			int lists = s.Count("achieve_list");

			TownLobbyUI.Instance.OnLimitedTimeMissionUiClick();
			Assert.True((bool)s.Request("achieve_list", lists)["time_quest"]);
			Assert.True(s.RunUntil(() => ui._lblTitle.text == "Timed: stage 1-3"));
			Assert.True(ui._Getreward.gameObject.activeSelf);
			Assert.Equal("30", ui._lblRewardItem[0].text);

			ui.OnClickGetReward();
			Assert.Equal(4, (int)s.Request("achieve_reward")["id"]);
			Assert.True(s.RunUntil(() => ui._lblTitle.text == "Timed: stage 1-4"));
			Assert.Equal(4, AchieveStorage.Instance.limitId);
			Assert.False(ui._Getreward.gameObject.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The activity screen that UIScene holds, with its level reward page at its type's index and
	/// its tab prefab, and the activity state stretched to the UI camera the pages' views use.
	/// </summary>
	static ActivityUIManager AddActivityUI()
	{
		AddFightRatioItems();
		ActivityInfo.Instance.gameObject.AddComponent<UIStretch>();
		ActivityUIManager m = ActivityUIManager.Instance;
		m.UIGameObjects = new GameObject[Enum.GetValues(typeof(ActivityUIConst.ActivityType)).Length];
		m.UIGameObjects[(int)ActivityUIConst.ActivityType.LevelReward] = Scenes.Add<ActivityUILevelReward>(m.gameObject, "LevelReward",
			p => p.RewardPrefab = Prefab<ActivityUIRewardSlot>("ActivityRewardSlot")).gameObject;
		m.TabPrefab = Prefab<ActivityUITab>("ActivityTab");
		return m;
	}

	/// <summary>
	/// The account's activities as the server stand-in holds them (the online-time rewards), and
	/// the given ones.
	/// </summary>
	static Activityinfo[] Activities(GameSession s, params Activityinfo[] more)
	{
		return s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).activities.Concat(more).ToArray();
	}

	/// <summary>
	/// The activity button asks for the activities; the reply opens the screen on the
	/// first activity's page with a tab, a claimable row and a waiting one; claiming sends the
	/// row's id and asks for the activities again, whose reply marks the row claimed.
	/// </summary>
	[Fact]
	public void ActivityButtonOpensThePageAndClaimsAReward()
	{
		using (GameSession s = Session())
		{
			ActivityUIManager ui = AddActivityUI();
			int claimed = 0;
			s.Server.Reply = (name, body) =>
			{
				if (name == "activity_getreward")
				{
					claimed = (int)body["activityID"];
					return new S2C_Activity_GetReward { result = 0 };
				}
				return name == "activity_info" ? new S2C_Activity_Info
				{
					info = Activities(s, new Activityinfo(100001, claimed == 100001 ? 2 : 1, 0), new Activityinfo(100002, 0, 0))
				} : null;
			};

			TownLobbyUI.Instance.OnActivityButtonClick();
			s.Request("activity_info");
			Assert.True(s.RunUntil(() => ui.CurActivityType == ActivityUIConst.ActivityType.LevelReward));
			ActivityUIBase page = ui.CurActivityUIWindows;
			Assert.True(page.gameObject.activeSelf);
			Assert.True(ui.TabDic.ContainsKey(ActivityUIConst.ActivityType.LevelReward));
			Assert.Equal(new[] { 1, 0 }, page.RewardList.Select(r => r.State));
			Assert.True(page.RewardList[0].GetButton.isEnabled);
			Assert.False(page.RewardList[1].GetButton.isEnabled);

			page.RewardList[0].RewardClick();
			Assert.Equal(100001, (int)s.Request("activity_getreward")["activityID"]);
			s.Request("activity_info", 1);
			Assert.True(s.RunUntil(() => page.RewardList[0].State == 2));
			Assert.False(page.RewardList[0].GetButton.isEnabled);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The free keys: inside a key window with no claim for two hours the button is on;
	/// a claim turns it off and keeps it off on the next look, and a claim the server refuses for
	/// a full key stock says so.
	/// </summary>
	[Fact]
	public void FreeKeysAreClaimedOncePerWindow()
	{
		using (GameSession s = Session())
		{
			AddActivityUI();
			Scenes.Add<FightRatioUI>(Ngui, "FightRatioUI", f => f.gameObject.AddComponent<Animation>());
			string full = Say("GetKey_Done");
			bool claimed = false;
			s.Server.Reply = (name, body) =>
			{
				if (name != "getkey")
				{
					return null;
				}
				S2C_Activity_Get_Key reply = new S2C_Activity_Get_Key { result = (int)(claimed ? CSByteEnum.ActivityGetKeyResult.FullKey : CSByteEnum.ActivityGetKeyResult.Success) };
				claimed = true;
				return reply;
			};
			s.Frames(2);
			ActivityUIGetKey key = ActivityUIGetKey.Instance;

			key.TabBtnClick();
			Assert.True(key.GetBtn.enabled);
			Assert.True(key.IsNewSign());

			key.OnClickGetKetBtn();
			s.Request("getkey");
			Assert.True(s.RunUntil(() => !key.GetBtn.enabled));
			Assert.InRange(ActivityInfo.Instance.getKeyTime, Now - 60, Now + 60);
			key.Show();
			Assert.False(key.GetBtn.enabled);
			Assert.False(key.IsNewSign());

			key.OnClickGetKetBtn();
			s.Request("getkey", 1);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == full));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The VIP screen as UIScene holds it, with its four tabs and its activity part, beside the
	/// activity screen and the shop.
	/// </summary>
	static VipUI AddVipUI()
	{
		AddActivityUI();
		Scenes.Add<ShopUI>(Ngui, "ShopUI");
		return Scenes.Add<VipUI>(Ngui, "VipUI", v =>
		{
			v.vipTabs = Children<VipTabUI>(v.gameObject, "Tab", 4);
			v.vipActivityUI = Scenes.Add<VipActivityUI>(v.gameObject, "VipActivityUI");
		});
	}

	/// <summary>
	/// The VIP button asks for the activities; the reply opens the VIP screen on the
	/// player's grade, with tabs up to the grade shown to low VIPs, and its gift bag and sign-in
	/// reward. A bag the gems can't pay for is not
	/// bought; the sign-in reward is claimed and stays claimed after the screen refreshes.
	/// </summary>
	[Fact]
	public void VipScreenClaimsTheSignInRewardAndRefusesAnUnpaidBag()
	{
		using (GameSession s = Session())
		{
			VipUI vip = AddVipUI();
			string needGem = Say("Label_MsgBox_HeroUI_RandomLv_NeedGem");
			bool signed = false;
			s.Server.Reply = (name, body) =>
			{
				if (name == "activity_getreward")
				{
					signed = (int)body["activityID"] == 101001;
					return new S2C_Activity_GetReward { result = 0 };
				}
				return name == "activity_info" ? new S2C_Activity_Info { info = Activities(s, new Activityinfo(101001, signed ? 2 : 1, 0), new Activityinfo(151001, 1, 0)) } : null;
			};
			VipActivityUI rewards = vip.vipActivityUI;

			TownLobbyUI.Instance.OnVipButtonClick();
			s.Request("activity_info");
			Assert.True(s.RunUntil(() => vip.gameObject.activeSelf));
			Assert.Equal("VIP 0", vip._label_VipName.text);
			Assert.Equal(new[] { "VIP 1", "VIP 2" }, vip.vipTabs.Where(t => t.gameObject.activeSelf).Select(t => t.lbl_name.text));
			Assert.True(rewards.vipSign_btn.isEnabled);
			Assert.True(rewards.vipBag_btn.isEnabled);
			Assert.Equal("100 gems", rewards.vipBag_PriceLabel.text);

			rewards.VipBagRewardClick();
			Assert.Equal(needGem, MessageBoxUI.Instance._message.text);
			rewards.VipSignRewardClick();
			Assert.False(rewards.vipSign_btn.isEnabled);
			Assert.Equal(101001, (int)s.Request("activity_getreward")["activityID"]);
			s.Request("activity_info", 1);
			Assert.True(s.RunUntil(() => rewards.curVipSignInfo.state == 2));
			Assert.False(rewards.vipSign_btn.isEnabled);
			Assert.Equal(1, s.Count("activity_getreward"));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// A full bag: the sign-in reward is not claimed while the bag holds as many items as
	/// it has room for; the screen says the bag is full, sends no claim and leaves the button on.
	/// </summary>
	[Fact]
	public void VipSignInRewardIsNotClaimedIntoAFullBag()
	{
		using (GameSession s = Session())
		{
			VipUI vip = AddVipUI();
			s.Server.Reply = (name, body) =>
				name == "item_inven" ? new S2C_Item_Inven { item_inven_count = 50, item = Enumerable.Range(1, 50).Select(uid => new ItemInfo { uid = uid, item_table_id = 5001, stack_count = 1 }).ToArray() }
				: name == "activity_info" ? (object)new S2C_Activity_Info { info = Activities(s, new Activityinfo(101001, 1, 0)) } : null;
			// The bag as the server holds it, loaded as the lobby loads it.
			ItemInven.Instance.Send_C2S_Item_Inven();
			Assert.True(s.RunUntil(() => ItemInven.Instance.ItemCount == 50), "the bag was not loaded");
			VipActivityUI rewards = vip.vipActivityUI;

			TownLobbyUI.Instance.OnVipButtonClick();
			s.Request("activity_info");
			Assert.True(s.RunUntil(() => vip.gameObject.activeSelf));
			Assert.True(rewards.vipSign_btn.isEnabled);

			rewards.VipSignRewardClick();
			Assert.Equal(Say("ActivityReward_InventoryMaxTip"), MessageBoxUI.Instance._message.text);
			Assert.True(rewards.vipSign_btn.isEnabled);
			s.Frames(100);
			Assert.Equal(0, s.Count("activity_getreward"));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The event button opens the event list and asks for the events; the reply lists the
	/// calendar event first and then every event from 700 on, with its daily hours when boosted.
	/// A jump checks the mode's level first; the town event only closes the list.
	/// </summary>
	[Fact]
	public void EventListShowsTheActiveEventsAndJumps()
	{
		using (GameSession s = Session())
		{
			EventUI ui = Scenes.Add<EventUI>(Ngui, "EventUI", e =>
			{
				Scenes.Inactive(e.gameObject, "Viewport").SetActive(true);
				e._eventSlotRes = Prefab<EventSlotUI>("EventSlot");
			});
			string tooLow = string.Format(Say("BannerLvError"), Table<GlobalTableData>.GetProperty("WorldBossLevel").Note);
			s.Server.Reply = (name, body) => name == "event_list" ? new S2C_Event_List
			{
				event_list = new[]
				{
					new ActiveEventInfo { id = 600, title = "Old" },
					new ActiveEventInfo { id = 703, title = "World boss", end_time_seconds = 3600 },
					new ActiveEventInfo { id = 709, title = "Resources" },
					new ActiveEventInfo { id = 777, title = "Calendar" }
				},
				boost_rate = new[] { new BoostRate { table_id = 703, start_hour = "12", end_hour = "14" } }
			} : null;
			int lists = s.Count("event_list");

			TownLobbyUI.Instance.OnEventButtonClick();
			s.Request("event_list", lists);
			EventSlotUI[] slots = null;
			Assert.True(s.RunUntil(() => (slots = ui._listTable.GetComponentsInChildren<EventSlotUI>()).Length == 3));
			Assert.Equal(new[] { "Calendar", "World boss", "Resources" }, slots.Select(e => e._label_Title.text));
			Assert.Equal(string.Format(Say("ActivityEveryDayTips"), "12", "14"), slots[1]._label_ActiveTime.text);
			Assert.Equal(Say("ActivityAllDay"), slots[2]._label_ActiveTime.text);
			Assert.Equal("event_worldboss", slots[1].sprite.spriteName);

			slots[1].OnClickGotoBtn();
			Assert.Equal(tooLow, MessageBoxUI.Instance._message.text);
			Assert.True(ui.gameObject.activeSelf);
			slots[2].OnClickGotoBtn();
			Assert.False(ui.gameObject.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The collect event screen as the UI scene holds it: a tab, lock and name per gather type,
	/// and three reward tiers.
	/// </summary>
	internal static EventCollectUI AddCollectUI()
	{
		return Scenes.Add<EventCollectUI>(Ngui, "EventCollectUI", e =>
		{
			int types = Enum.GetValues(typeof(EventGatherType)).Length;
			e._toggle_EventType = Children<UIToggle>(e.gameObject, "Type", types);
			e._sprite_Lock = Children<UISprite>(e.gameObject, "Lock", types);
			e._label_EventName = Children<UILabel>(e.gameObject, "Name", types);
			e._rewardSlot = Children<EventCollectRewardSlotUI>(e.gameObject, "Reward", 3);
		});
	}

	static GatherEventInfo Gathering(int claimed)
	{
		return new GatherEventInfo
		{
			event_id = 41,
			event_type = (int)EventGatherType.kAdventure,
			gather_item_table_id = 9001,
			is_active = true,
			current_gather_item_count = 1500,
			event_name = "Star hunt",
			end_time_seconds = 7200,
			reward_list = Enumerable.Range(0, 3).ToDictionary(i => i, i => new GatherRewardItemInfo { rewatd_type = 0, table_id = 9002, count = i + 1, price = 1000 * (i + 1) }),
			get_reward_idx = claimed,
			max_reflesh_count = 3,
			reflesh_count = 2
		};
	}

	/// <summary>
	/// The collect event button asks for the gather events and shows the ones the client
	/// holds: the active event's tab, its gathered count and reward tiers, the claimed ones and the
	/// next one marked. A tier is bought through the confirm box; the reply moves the claimed mark
	/// and asks for the events again.
	/// </summary>
	[Fact]
	public void CollectEventShowsTiersAndBuysTheNext()
	{
		using (GameSession s = Session())
		{
			EventCollectUI ui = AddCollectUI();
			Array.ForEach(ui._rewardSlot, r => r.gameObject.AddComponent<UIButton>());
			int claimed = 0;
			s.Server.Reply = (name, body) =>
				name == "event_gather_list" ? new S2C_Event_Gather_List { event_list = new[] { Gathering(claimed) } }
				: name == "event_gather_getreward" ? new S2C_Event_Gather_GetReward { result = (int)EventGatherGetRewardResult.kSuccess, get_reward_idx = ++claimed } : (object)null;

			TownLobbyUI.Instance.OnEventCollectButtonClick();
			s.Request("event_gather_list");
			Assert.True(s.RunUntil(() => UserInfo.Instance._event_Gather_List != null));
			TownLobbyUI.Instance.OnEventCollectButtonClick();
			Assert.True(ui.gameObject.activeSelf);
			Assert.Equal("Star hunt", ui._label_EventName[0].text);
			Assert.False(ui._sprite_Lock[0].gameObject.activeSelf);
			Assert.True(ui._sprite_Lock[1].gameObject.activeSelf);
			Assert.Equal("1,500", ui._label_ItemCount.text);
			Assert.Equal("2/3", ui._label_RefleshCount.text);
			Assert.Equal(new[] { true, false, false }, ui._rewardSlot.Select(r => r._sprite_Complete.gameObject.activeSelf));
			Assert.Equal(new[] { false, true, false }, ui._rewardSlot.Select(r => r.GetComponent<UIButton>().isEnabled));
			Assert.Equal("Gold pouch 2", ui._rewardSlot[1]._label_ItemName.text);
			Assert.Equal("2,000", ui._rewardSlot[1]._label_Price.text);

			ui._rewardSlot[1].OnGetRewardClick();
			MessageBoxUI.Instance._okButtonMessage.SendMessage("OnClick");
			Assert.Equal(41, (int)s.Request("event_gather_getreward")["event_id"]);
			s.Request("event_gather_list", 2);
			Assert.True(s.RunUntil(() => ui._rewardSlot[1]._sprite_Complete.gameObject.activeSelf));
			Assert.Equal(new[] { false, false, true }, ui._rewardSlot.Select(r => r.GetComponent<UIButton>().isEnabled));
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The guess button opens the dragon guess and asks for the coins and the play count;
	/// only the stakes the count has unlocked can be chosen. Guessing big on the first stake
	/// sends the guess after the count-down and shows the win, and the coins are asked for again;
	/// with fewer coins than the stake the game does not start.
	/// </summary>
	[Fact]
	public void DragonGuessStakesCoinsAndShowsTheResult()
	{
		using (GameSession s = Session())
		{
			GuessUI ui = Scenes.Add<GuessUI>(Ngui, "GuessUI", g =>
			{
				g.Toggles = Children<UIToggle>(g.gameObject, "Stake", 4);
				g.Buttons = Children<UIButton>(g.gameObject, "Option", 2);
				g.SpriteDice = Children<UISprite>(g.gameObject, "Dice", 3);
				g.LblCoinCount = Children<UILabel>(g.gameObject, "StakeCount", 4);
				g.State = Children<Transform>(g.gameObject, "State", 2).Select(t => t.gameObject).ToArray();
				g.ObjArrow = Children<Transform>(g.gameObject, "Arrow", 2).Select(t => t.gameObject).ToArray();
			});
			string locked = string.Format(Say("DragonGuessSize_Error"), Table<DragonGuessSizeTableData>.GetProperty(2).Limit);
			string shortOfCoins = string.Format(Say("DragonGuessSize_ItemError"), ItemTable.GetProperty(Table<DragonGuessSizeTableData>.GetProperty(1).Item_ID).Name);
			int coins = 15;
			s.Server.Reply = (name, body) =>
			{
				switch (name)
				{
					case "item_inven":
						return new S2C_Item_Inven { item_inven_count = 50, item = new[] { new ItemInfo { uid = 7, item_table_id = 9003, stack_count = coins } } };
					case "guess_info":
						return new S2C_Guess_Info { result = 0, guessCount = 3 };
					case "guess_start":
						coins = 5;
						return new S2C_Guess_Start { result = 0, guessResult = 1 };
				}
				return null;
			};
			int inventories = s.Count("item_inven");
			s.Frames(1);

			TownLobbyUI.Instance.OnClickGuessButton();
			s.Request("guess_info");
			Assert.True(s.RunUntil(() => ui.LblCoinCount[3].text == "100"));
			Assert.Equal(new[] { true, false, false, false }, ui.Toggles.Select(t => t.enabled));
			ui.OnClickTab2();
			Assert.Equal(locked, MessageBoxUI.Instance._message.text);
			MessageBoxUI.Instance.OnCloseButtonClick();

			ui.OnClickStartGame();
			Assert.False(ui.ObjStart.activeSelf);
			ui.OnClickBigOption();
			Ok();
			JObject guess = s.Request("guess_start");
			Assert.Equal(1, (int)guess["coinID"]);
			Assert.Equal(1, (int)guess["guessNum"]);
			Assert.True(s.RunUntil(() => ui.ObjResult.activeSelf));
			Assert.True(ui.ObjResultWin.activeSelf);
			Assert.False(ui.ObjResultFail.activeSelf);
			s.Request("item_inven", inventories + 1);
			s.Request("guess_info", 1);

			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemCountByTableID(9003) == 5));
			ui.OnClickStartGame();
			Assert.Equal(shortOfCoins, MessageBoxUI.Instance._message.text);
			Assert.True(ui.ObjStart.activeSelf);
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}
}
