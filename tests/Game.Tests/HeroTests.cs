using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero screens, opened from the lobby's hero button. The helpers build the hero and
/// equipment screens as the UI scene would hold them (the example's scenes don't hold them yet);
/// ItemTests uses them too.
/// </summary>
public class HeroTests
{
	// The "HeroBG" scene, which the hero button loads, holds the hero background.
	static void OnLevel(string level)
	{
		if (level == "HeroBG")
		{
			Scenes.Add<HeroBG>(null, "HeroBG", h => Arrays(h, 3));
		}
	}

	// The town info (S2C_Town_Info's shape) with one building of each kind; the castle's uid is 1.
	internal static object Town()
	{
		int[][] buildings = { new[] { 1, 1, 5 }, new[] { 11, 11, 0 }, new[] { 21, 21, 1 }, new[] { 31, 31, 2 }, new[] { 41, 41, 3 }, new[] { 51, 51, 4 } };
		return new
		{
			PlunderOccupy = 0, plunder_time = 0, target_uid = string.Empty, occupy = false, nickname = string.Empty, Fightingcapacity = 0, town_table_id = 1,
			town_objects = buildings.Select(b => new { uid = b[0], town_object_table_id = b[1], town_place_index = b[2] }).ToArray(), protective_time_seconds = 0, id = 1
		};
	}

	// The server's answer to one more request, besides the answers it gives already.
	internal static Func<string, JObject, object> Also(Func<string, JObject, object> reply, string request, Func<JObject, object> answer)
	{
		return (name, body) => name == request ? answer(body) : reply(name, body);
	}

	// A hero as the server sends it (HeroInfo's wire fields).
	internal static object Hero(int uid, int tableId, int level = 1, int exp = 0, int enchant = 0, int breakLevel = 0)
	{
		return new { uid = uid, hero_table_id = tableId, level = level, exp = exp, enchant = enchant, breakLevel = breakLevel, skill_list = new Dictionary<int, int>() };
	}

	/// <summary>
	/// Fills the empty arrays of widgets, objects and scripts of a screen with count children each,
	/// as its prefab holds them (only the named ones when names are given; stages start hidden), and its private
	/// serialized widget and object fields with one child each.
	/// </summary>
	internal static void Arrays(Component c, int count, params string[] names)
	{
		foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			bool array = field.FieldType.IsArray;
			Type type = array ? field.FieldType.GetElementType() : field.FieldType;
			object value = field.GetValue(c);
			if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || (!array && field.IsPublic)
				|| (array ? (value as Array)?.Length > 0 : value as UnityEngine.Object != null) || (names.Length > 0 && !names.Contains(field.Name))
				|| !(type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && type != typeof(Transform) && !type.IsAbstract && type != typeof(UIAtlas))))
			{
				continue;
			}
			Array items = Array.CreateInstance(type, array ? count : 1);
			for (int i = 0; i < items.Length; i++)
			{
				GameObject child = Scenes.Inactive(c.gameObject, field.Name + (array ? i.ToString() : ""));
				object item = type == typeof(GameObject) ? child : typeof(Scenes).GetMethod("With").MakeGenericMethod(type).Invoke(null, new object[] { child, null });
				if (item is MonoBehaviour && type.Assembly == typeof(HeroCard).Assembly)
				{
					Arrays((Component)item, count);
				}
				items.SetValue(item, i);
				// A screen's stages start hidden; the screen shows the one it opens.
				child.SetActive(!field.Name.TrimStart('_').StartsWith("stages"));
			}
			field.SetValue(c, array ? items : items.GetValue(0));
		}
	}

	// A prefab holding T, its widgets filled as in Arrays.
	internal static GameObject Prefab<T>(string name, int count = 3) where T : Component
	{
		GameObject prefab = Engine.CreatePrefab("Prefabs/" + name);
		Scenes.With<T>(prefab, c => Arrays(c, count));
		return prefab;
	}

	internal static void SetPrivate(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	internal static T GetPrivate<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	// Tabs whose toggles call the owner's handlers, one a tab.
	internal static void Toggles(Component owner, UIToggle[] into, params string[] handlers)
	{
		int group = handlers.GetHashCode();
		for (int i = 0; i < handlers.Length; i++)
		{
			UIToggle t = Scenes.Add<UIToggle>(owner.gameObject, handlers[i]);
			t.group = group;
			t.onChange.Add(new EventDelegate((MonoBehaviour)owner, handlers[i]));
			into[i] = t;
		}
	}

	internal static T Child<T>(Component parent, string name) where T : Component
	{
		return Scenes.Add<T>(parent.gameObject, name);
	}

	// A widget at the end of a path of children under the root, as the code finds it by path.
	internal static T AtPath<T>(GameObject root, string path) where T : Component
	{
		GameObject at = Screens.Child(root, path);
		return at.GetComponent<T>() ?? at.AddComponent<T>();
	}

	/// <summary>
	/// The hero management screens as the UI scene holds them, under the NGUI root, and the town's
	/// position info; the server answers hero_inven with these heroes and party 1.
	/// </summary>
	internal static void HeroScreens(GameSession s, IList<object> heroes, int[] party, params ItemInfo[] items)
	{
		Func<string, JObject, object> previous = s.Server.Reply;
		s.Server.Reply = (name, body) =>
			name == "hero_inven" ? new { hero_inven_count = 50, hero = heroes, party = new int[][] { party, new int[3], new int[3] }, hero_master_ids = new int[0] }
			: name == "item_inven" ? new S2C_Item_Inven { item_inven_count = 50, item = items }
			: name == "town_info" ? Town()
			: name == "event_list" ? new S2C_Event_List { event_list = new ActiveEventInfo[0] }
			: name == "hero_team" ? new S2C_Hero_Team { team = (int)body["team"], party = body["party"].ToObject<int[][]>() }
			: previous != null ? previous(name, body) : null;
		foreach (string code in new[] { "Knight", "Archer" })
		{
			// The heroes' models: blank art that the hero background shows.
			Engine.CreatePrefab(ResourceManager.CharacterPath().Replace("Resources/", "") + code).AddComponent<NavMeshAgent>();
		}
		// The message box's item icon, as its prefab holds it.
		GameObject icon = Engine.CreatePrefab("Prefabs/MessageBoxItemIcon");
		AtPath<Transform>(icon, "Edge");
		AtPath<UISprite>(icon, "IconTexture");
		AtPath<UISprite>(icon, "IconTexture2");
		AtPath<UILabel>(icon, "count");
		AtPath<UILabel>(icon, "IconName");
		MessageBoxUI.Instance.itemIcon = icon;
		MessageBoxUI.Instance.dragPanel.gameObject.AddComponent<UIPanel>();
		// The account's town (a building of each kind), events (none running) and items.
		TownInfo.Instance.Send_C2S_TownInfo(false);
		UserInfo.Instance.Send_C2S_Event_List();
		ItemInven.Instance.Send_C2S_Item_Inven();
		Engine.LevelLoaded -= OnLevel;
		Engine.LevelLoaded += OnLevel;
		GameObject root = UIManager.Instance._nguiLayerUIRoot.gameObject;
		GameObject cardPrefab = Prefab<HeroCard>("HeroCard", 6);
		Scenes.Add<BannerUI>(root, "BannerUI");
		Scenes.Add<QuestLobbyUI>(root, "QuestLobbyUI", q => q.gameObject.AddComponent<UIStretch>());
		// The evolution result shows one material card.
		CommonUI common = Scenes.Add<CommonUI>(root, "CommonUI", c => { Arrays(c, 1, "_s8HeroCards"); Arrays(c, 9); });
		foreach (string clip in new[] { "HeroEvolution_Appear", "HeroUpstar_Appear" })
		{
			// The result pop-ups' appear clips, which the fight ratio notice waits for.
			Animation appear = common._stages[clip.StartsWith("HeroUp") ? 8 : 7].AddComponent<Animation>();
			appear.AddClip(new AnimationClip { length = 0.5f }, clip);
		}
		Scenes.With<HeroUIEquipListPopup>(common._stages[3], p =>
		{
			Arrays(p, 5);
			p._itemCard = Scenes.Add<HeroItemCard>(p.gameObject, "ItemCard", c => Arrays(c, 6));
			p._itemCard._labelItemGrade = AtPath<UILabel>(p._itemCard.gameObject, "GradeBox/ItemGrade");
		});
		common._s8CloseButton.onClick.AddRange(new[] { new EventDelegate(), new EventDelegate() });
		common._s9CloseButton.onClick.AddRange(new[] { new EventDelegate(), new EventDelegate() });
		Array.ForEach(common._closeButtons, close => close.onClick.Add(new EventDelegate()));
		foreach (GameObject stage in common._stages)
		{
			stage.SetActive(false);
		}
		common.gameObject.SetActive(false);
		Scenes.Add<HeroSkillUpgradeUI>(root, "HeroSkillUpgradeUI", u => Arrays(u, 4));
		// The equipment screen: its info state (the heroes and what they wear) and its list, model
		// and hero sub-states; the list's tabs choose a kind of item.
		HeroUIEquip equip = Scenes.Add<HeroUIEquip>(root, "HeroUIEquip", e =>
		{
			GameObject heroCard = Prefab<HeroEquipCard>("HeroEquipCard", 9);
			GameObject itemCard = Prefab<HeroItemCard>("HeroItemCard", 6);
			// The grade label sits in the card's grade box.
			itemCard.GetComponent<HeroItemCard>()._labelItemGrade = AtPath<UILabel>(itemCard, "GradeBox/ItemGrade");
			// The small card is its own button, whose sprite shows the item.
			GameObject smallCard = Prefab<HeroItemCardSmall>("HeroItemCardSmall", 6);
			smallCard.AddComponent<UISprite>();
			smallCard.GetComponent<HeroItemCardSmall>()._buttonSelf = smallCard.AddComponent<UIButton>();
			Func<Component, string, HeroItemCardSmall> small = (screen, name) =>
			{
				GameObject card = NGUITools.AddChild(screen.gameObject, smallCard);
				card.name = name;
				return card.GetComponent<HeroItemCardSmall>();
			};
			// The enchant and inlay screens show the item on a small card, and the materials or
			// gems on cards beside it.
			e.heroUIEquipStates = new HeroUIEquipBase[]
			{
				Scenes.Add<HeroUIEquipInfo>(e.gameObject, "Info", i =>
				{
					Arrays(i, 4);
					i._slotPrefab = heroCard;
					// The effects of a used potion show while it works.
					i.ExpUseEffect = Scenes.Inactive(i.gameObject, "ExpUseEffect");
					i.ExpHeroEffect = Scenes.Inactive(i.gameObject, "ExpHeroEffect");
				}),
				Scenes.Add<HeroUIEquipUp>(e.gameObject, "Up", u =>
				{
					Arrays(u, 4);
					u._baseCard = small(u, "Base");
					u._materialCardPrefab = smallCard;
				}),
				Scenes.Add<HeroUIEquipMix>(e.gameObject, "Mix", m =>
				{
					Arrays(m, 4);
					m._itemCardMixPrefab = smallCard;
					m._resultItemSlot = Scenes.Add<HeroUIEquipSlot>(m.gameObject, "Result", r => Arrays(r, 5));
				}),
				Scenes.Add<HeroUIEquipInlay>(e.gameObject, "Inlay", i =>
				{
					Arrays(i, 4);
					i._baseCard = small(i, "Base");
					i._slotCards = Enumerable.Range(0, 5).Select(n => small(i, "Socket" + n)).ToArray();
				})
			};
			e.heroUIEquipSubStates = new HeroUIEquipBase[]
			{
				Scenes.Add<HeroUIEquipList>(e.gameObject, "List", l =>
				{
					Arrays(l, 4, "_stages");
					Arrays(l, 5, "_materialCount");
					l._btnSellAll = Child<UIButton>(l, "SellAll");
					Child<UILabel>(l._btnSellAll, "label");
					l._toggles = new UIToggle[8];
					Toggles(l, l._toggles, "OnClickConsumeList", "OnClickWeaponList", "OnClickArmorList", "OnClickAccessoryList", "OnClickElementalList", "OnClickFragmentList", "OnClickJewelList", "OnClickEvolutionList");
					Arrays(l, 13);
					// The sale box of a decomposed item opens when a sale asks for it.
					l.HeroEquipSellObj = Scenes.Inactive(l.gameObject, "HeroEquipSellObj");
					l._slotPrefab = itemCard;
				}),
				Scenes.Add<HeroUIEquipModel>(e.gameObject, "Model", m =>
				{
					Arrays(m, 4);
					m._baseSlot = Scenes.Add<HeroUIEquipSlot>(m.gameObject, "Base", r => Arrays(r, 5));
					m._materialSlot = Scenes.Add<HeroUIEquipSlot>(m.gameObject, "Material", r => Arrays(r, 5));
				}),
				Scenes.Add<HeroUIEquipInfoHero>(e.gameObject, "InfoHero", h => Arrays(h, 12))
			};
		});
		equip.gameObject.SetActive(false);
		HeroSpecializeUI specialize = Scenes.Add<HeroSpecializeUI>(root, "HeroSpecializeUI", u =>
		{
			Arrays(u, 3);
			u.SpecialCard = Child<HeroPortionCard>(u, "SpecialCard");
			u.speFail = Child<SpecializeFail>(u, "SpecializeFail");
			u._portionPrefab = Prefab<HeroPortionCard>("HeroPortionCard");
		});
		Scenes.Add<HeroSellUI>(root, "HeroSellUI", u =>
		{
			u.Obj_Root = Child<UITable>(u, "Obj_Root").gameObject;
			u.Obj_Slot = cardPrefab;
			u.viewport = Child<UIViewport>(u, "viewport");
			u.viewportBg = Child<UIViewport>(u, "viewportBg");
			Child<Transform>(u, "ScrollWindow");
		});
		GameObject book = Scenes.Add<PictureBookUI>(root, "PictureBookUI", u =>
		{
			Arrays(u, 8, "_slotTable");
			Arrays(u, 12, "_staticLabels");
			// The evolution strip of a two-hero line: one book slot a hero.
			u._evolutionCharStep2 = new[] { 0, 1 }.Select(i => Scenes.Add<PictureBookUISlotCharacter>(u.gameObject, "Step2_" + i, c =>
			{
				Arrays(c, 7);
				Array.ForEach(c._gradeStars, star => star.AddComponent<UISprite>());
				c._gradePosition = Child<UITable>(c, "Grade").gameObject;
			}).gameObject).ToArray();
			// The tabs, one a group of collections, each calling its handler.
			u._tabs = new UIToggle[7];
			Toggles(u, u._tabs, "OnClickTab1", "OnClickTab2", "OnClickTab3", "OnClickTab4", "OnClickTab5", "OnClickTab6", "OnClickTab7");
			Arrays(u, 5);
			u._slotPrefab = Engine.CreatePrefab("Prefabs/PictureBookSlot");
			Scenes.With<PictureBookUISlotCharacter>(u._slotPrefab, c =>
			{
				Arrays(c, 7);
				Array.ForEach(c._gradeStars, star => star.AddComponent<UISprite>());
				c._gradePosition = Child<UITable>(c, "Grade").gameObject;
				c._hero_FragmentEffect = Child<UISprite>(c, "FragmentEffect").gameObject;
			});
			Array.ForEach(u.attributes, a => a.AddComponent<UIToggle>());
			u._compound_material_normal = AtPath<UILabel>(u.gameObject, "MaterialNormal/count").transform.parent.gameObject;
			u._compound_material_specific = AtPath<UILabel>(u.gameObject, "MaterialSpecific/count").transform.parent.gameObject;
			u._assessmentPanel = Child<Transform>(u, "Assessment").gameObject;
			AtPath<UISprite>(u._assessmentPanel, "HeroUI/HeroImage");
			AtPath<UILabel>(u._assessmentPanel, "HeroUI/HeroName");
		}).gameObject;
		// The reviews live on the book's assessment panel: a comment line holds the writer and the text.
		GameObject assessment = book.GetComponent<PictureBookUI>()._assessmentPanel;
		Scenes.With<AssessmentUI>(assessment, a =>
		{
			Arrays(a, 5);
			foreach (GameObject line in a._textScrollItem)
			{
				AtPath<UILabel>(line, "NickName");
				AtPath<UILabel>(line, "UserComent");
			}
			// The review's text field sits on the input box, where Start takes it from.
			a._inputTextBox = Child<Transform>(a, "InputTextBox").gameObject;
			a._uiInput = a._inputTextBox.AddComponent<UIInput>();
			a._uiInput.label = Child<UILabel>(a._uiInput, "Label");
		});
		Scenes.Add<FightRatioUI>(root, "FightRatioUI", f => f.gameObject.AddComponent<Animation>());
		HeroUIUP up = Scenes.Add<HeroUIUP>(root, "HeroUIUP", u =>
		{
			Arrays(u, 3, "_staticLabels");
			Arrays(u, 8, "StaticLbl_Upgrade");
			Arrays(u, 4);
		});
		up.gameObject.SetActive(false);
		HeroUIShare share = Scenes.Add<HeroUIShare>(root, "HeroUIShare", u => Arrays(u, 3));
		HeroUIInfo info = Scenes.Add<HeroUIInfo>(root, "HeroUIInfo", u =>
		{
			Arrays(u, 4, "_skillSlots", "_skillPositions", "SkillLevelLabel");
			u._skillDatas = new SkillTableData[4];
			u.viewport = Child<UIViewport>(u, "viewport");
			u._heroUIInfoSkillResetButton = Child<UISprite>(u, "SkillReset").gameObject;
			u._heroUIInfoSkillResetButton.AddComponent<BoxCollider>();
			Arrays(u, 9);
			foreach (UIButton equip in u._equipItems)
			{
				equip.gameObject.AddComponent<UISprite>();
			}
		});
		Scenes.Add<TownPositionInfo>(null, "TownPositionInfo");
		GameObject folder = Scenes.Inactive(root, "HeroUI");
		AtPath<UILabel>(folder, "StateAdv(OFF)/Item/Text_HeroUI_Adv_BuyItem/Label_explanation");
		AtPath<UILabel>(folder, "StatePvpTeam(OFF)/Static/Text_BuffPortion_explanation");
		AtPath<UILabel>(folder, "StatePvpArena(OFF)/Static/Text_BuyItem_explanation");
		Scenes.With<HeroUIStateEvolution>(folder, e =>
		{
			Arrays(e, 4);
			e.heroEvolutionInfoUI = Child<HeroEvolutionInfoUI>(e, "HeroEvolutionInfoUI");
			foreach (string part in new[] { "hero", "count", "des" })
			{
				AtPath<UISprite>(e.newMaterial[0], part);
			}
			AtPath<UILabel>(e.newMaterial[0], "count");
			AtPath<UILabel>(e.newMaterial[0], "des");
			e._ui = Scenes.Inactive(folder, "Evolution(OFF)");
			// The awakening's material card and its heading, as the screen's prefab holds them.
			AtPath<Transform>(e.newHeroCard[2].gameObject, "Variable");
			AtPath<Transform>(e.newHeroCard[2].gameObject, "Function");
			AtPath<UILabel>(e._ui, "winEvolution/panelDes");
			e._s1ButtonEvolution = Child<UISprite>(e, "_s1ButtonEvolution").gameObject.AddComponent<UIButton>();
		});
		info._state = Scenes.With<HeroUIStateInfo>(folder, i => i._ui = info);
		Scenes.With<HeroUIShareList>(folder);
		Scenes.With<HeroUIStateEquip>(folder, e => e._ui = equip);
		up._state = Scenes.With<HeroUIStateUP>(folder, u =>
		{
			u._ui = up;
			u._share = share;
			Arrays(u, 6);
		});
		Scenes.With<HeroUIStateUpStar>(folder, u =>
		{
			Arrays(u, 5, "materials", "itemStage_CompoundItems");
			Arrays(u, 4);
			SetPrivate(u, "heroCardPrefeb", cardPrefab);
			SetPrivate(u, "itemStage_TogglePrefeb", Prefab<HeroUIStateUpStarItemToggle>("UpStarToggle"));
			GetPrivate<GameObject>(u, "_ui").SetActive(false);
		});
		GameObject list = Scenes.Inactive(root, "List(OFF)");
		Scenes.With<HeroListUI>(list, l =>
		{
			Arrays(l, 2);
			l._tabSorts = new UIToggle[3];
			Toggles(l, l._tabSorts, "OnClickSortRank", "OnClickSortLevel", "OnClickSortAll");
			Child<UILabel>(Child<Transform>(l, "_sellHeroChooseBtn"), "label");
			l._sellHeroChooseBtn = l.transform.Find("_sellHeroChooseBtn").gameObject;
			l._slotPrefab = cardPrefab;
			l._heroCardCamera = Child<UIDraggableCamera>(l, "_heroCardCamera");
			l._heroCardCamera.gameObject.AddComponent<UIViewport>();
		});
		GameObject team = Scenes.Add<HeroTeamUI>(root, "Team", t =>
		{
			Arrays(t, 3);
			t._tabTeams = new UIToggle[3];
			Toggles(t, t._tabTeams, "OnClickTeam1", "OnClickTeam2", "OnClickTeam3");
			t._tabPlacements = new UIToggle[6];
			Toggles(t, t._tabPlacements, "OnClickSmith", "OnClickLeather", "OnClickMine", "OnClickAttribute", "OnClickElixir", "OnClickCastle");
			t._tabSorts = new UIToggle[2];
			Toggles(t, t._tabSorts, "OnClickSortRank", "OnClickSortLevel");
			Child<UISprite>(Child<UILabel>(t, "_txtFightRatioPlus"), "icon");
			t._txtFightRatioPlus = t.transform.Find("_txtFightRatioPlus").GetComponent<UILabel>();
		}).gameObject;
		HeroUIManager manager = Scenes.Add<HeroUIManager>(root, "HeroUIManager", m => { m._initFolders = new[] { folder }; m._initStates = new[] { list, team }; });
		folder.GetComponent<HeroUIStateUP>()._manager = manager;
		SetPrivate(folder.GetComponent<HeroUIStateUpStar>(), "_manager", manager);
		s.RunUntil(() => TownInfo.Instance.TownInfoData.town_objects.Length == 6 && UserInfo.Instance._eventList != null && UserInfo.Instance._eventList.event_list != null && ItemInven.Instance.IsUpdate);
		// The panels the UI scene hides once they have started.
		book.SetActive(false);
		assessment.SetActive(false);
	}

	/// <summary>
	/// The lobby's hero button: the hero inventory is asked for, the hero background loads, and
	/// the team screen selects team 1 (the server answers it) and lists the heroes.
	/// </summary>
	internal static void OpenHeroes(GameSession s)
	{
		int asked = s.Count("hero_inven");
		TownLobbyUI.Instance.OnClickHeroManagement();
		s.Request("hero_inven", asked);
		Assert.True(s.RunUntil(() => HeroUIManager.Instance.GetState() == HeroUIConst.StateType.kTeam && !LoadingUI.Instance.IsLoading));
		Assert.True(s.RunUntil(() => HeroListUI.Instance != null && HeroListUI.Instance.HeroCount == HeroInven.Instance.HeroCount()));
		// Team 1 has a leader, so the server is asked for it.
		Assert.True(s.RunUntil(() => HeroTeamUI.Instance._isUpdate));
		s.Frames(2);
	}

	// A tap on the hero's card in the list: its details open.
	internal static void ShowHero(GameSession s, int uid)
	{
		HeroListUI.Instance.SlotList.First(card => card.gameObject.activeSelf && card.Info.uid == uid).OnClickCard();
		s.Frames(2);
		Assert.Equal(uid, HeroUIInfo.Instance._aHero.uid);
	}

	// A button of the hero details, which passes itself by name.
	internal static GameObject Button(string name)
	{
		return new GameObject(name);
	}

	/// <summary>
	/// The hero button lists the account's heroes, team 1 first and the rest by grade, or
	/// by level once that tab is chosen, and a hero's card opens its details.
	/// </summary>
	[Fact]
	public void HeroListShowsHeroesSortedAndACardOpensTheDetails()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(12, 1002, 3), Hero(13, 1001, 7) }, new[] { 11, 0, 0 });
			OpenHeroes(s);
			JObject team = s.Request("hero_team");
			Assert.Equal(0, (int)team["team"]);
			Assert.Equal(new[] { 12, 13 }, HeroListUI.Instance.HeroList.Skip(1).Select(h => h.uid));
			HeroListUI.Instance._tabSorts[1].value = true;
			Assert.Equal(new[] { 11, 13, 12 }, HeroListUI.Instance.HeroList.Select(h => h.uid));

			ShowHero(s, 12);
			Assert.Equal(HeroUIConst.StateType.kStateInfo, HeroUIManager.Instance.GetState());
			Assert.Equal("[FFFFFF]Recruit.Archer[-]", HeroUIInfo.Instance._heroName.text);
			Assert.Equal("3", HeroUIInfo.Instance._heroLevel.text);
			// Attack 140 grown 10 % a level, plus the level 3 row's 20.
			Assert.Equal("202", HeroUIInfo.Instance._heroAttack.text);
			Assert.Empty(s.Exceptions);
		}
	}

	// The message box's text while it is open.
	internal static string Message()
	{
		return MessageBoxUI.Instance.gameObject.activeSelf ? MessageBoxUI.Instance._message.text : null;
	}

	// An item as the server sends it; equipment, which does not stack, has a count of 0.
	internal static ItemInfo Item(int uid, int tableId, int count = 1)
	{
		return new ItemInfo { uid = uid, item_table_id = tableId, stack_count = count };
	}

	/// <summary>
	/// The level tab of a hero's details spends experience books for a level; the server's
	/// new level shows at once. Resetting the hero's enchant asks first, showing the stones and gold
	/// it gives back, then refreshes the heroes, items and user info.
	/// </summary>
	[Fact]
	public void LevelUpShowsTheServersLevelAndResetRefreshesTheInventory()
	{
		using (GameSession s = new GameSession())
		{
			// A level 35 hero, broken once and enchanted to +12; the account at level 1 caps heroes at 10.
			HeroScreens(s, new[] { Hero(11, 1001, 35, enchant: 12, breakLevel: 1) }, new[] { 11, 0, 0 }, Item(501, 2201, 40));
			s.Server.Reply = Also(s.Server.Reply, "hero_levelup", body => new S2C_Hero_Levelup { hero_uid = (int)body["hero_uid"], level = 36 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Level"));
			Assert.Equal("35/10", HeroUIUP.Instance.Lbl_BeforeUpgrade[0].text);
			// Level 36 takes 3600 experience, a book gives 100.
			Assert.Equal("40/36", HeroUIUP.Instance.Lbl_MaterialCount.text);
			HeroUIUP.Instance.OnClickUpLevel();
			JObject levelup = s.Request("hero_levelup");
			Assert.Equal(11, (int)levelup["hero_uid"]);
			Assert.False((bool)levelup["isOnekey"]);
			Assert.True(s.RunUntil(() => HeroUIUP.Instance.Lbl_BeforeUpgrade[0].text == "36/10"));

			HeroUIUP.Instance.OnClickResertHeroBut();
			Assert.Equal(0, s.Count("hero_reset"));
			// The +12 row gives back 78 stones and 7800 gold.
			Assert.Equal(new[] { "x78", "x7800" }, MessageBoxUI.Instance.itemRestList.Where(i => i.activeSelf).Select(i => i.transform.Find("count").GetComponent<UILabel>().text));
			Screens.Ok();
			Assert.Equal(11, (int)s.Request("hero_reset")["uidBase"]);
			s.Request("hero_inven", 2);
			s.Request("item_inven", 2);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Level-up rules: no request at the account's hero level cap or without the books the next level
	/// needs; a refused level up says why and may be tried again.
	/// </summary>
	[Fact]
	public void LevelUpKeepsToTheCapAndTheBooksAndARefusalMayBeRetried()
	{
		using (GameSession s = new GameSession())
		{
			// Level 6 takes 600 experience, a book gives 100. The account at level 80 caps heroes at
			// the top level, 80, which hero 11 holds (its own cap 60 raised by +10 enchant).
			HeroScreens(s, new[] { Hero(11, 1001, 80, enchant: 10), Hero(12, 1001, 5, 550), Hero(13, 1002, 5) }, new[] { 11, 0, 0 }, Item(501, 2201, 1));
			Account(s, 80);
			s.Server.Reply = Also(s.Server.Reply, "hero_levelup", body => new S2C_Hero_Levelup { errorCode = 2 });
			OpenHeroes(s);
			foreach (int uid in new[] { 11, 13 })
			{
				ShowHero(s, uid);
				HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Level"));
				if (uid == 11)
				{
					// The books still count toward level 81's row: 8100 experience.
					Assert.Equal("80/80", HeroUIUP.Instance.Lbl_BeforeUpgrade[0].text);
					Assert.Equal("[FF0000]1/81[-]", HeroUIUP.Instance.Lbl_MaterialCount.text);
				}
				HeroUIUP.Instance.OnClickUpLevel();
				Assert.Equal(Screens.Say(uid == 11 ? "limitLevel2" : "NotEnoughMateriels"), Message());
				Screens.Ok();
				HeroUIInfo.Instance.CloseUI();
			}
			ShowHero(s, 12);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Level"));
			HeroUIUP.Instance.OnClickUpLevel();
			s.Request("hero_levelup");
			Assert.True(s.RunUntil(() => Message() == Screens.Say("NotEnoughMateriels")));
			Screens.Ok();
			HeroUIUP.Instance.OnClickUpLevel();
			s.Request("hero_levelup", 1);
			Assert.Equal(2, s.Count("hero_levelup"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Raising a hero's stars takes the evolution row's items and a hero of the same kind
	/// picked on the material screen; the server's answer shows the result and the heroes, items
	/// and user info are asked for again.
	/// </summary>
	[Fact]
	public void UpStarSendsThePickedHeroAndRefreshesOnSuccess()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(12, 1002, 3), Hero(13, 1001, 1) }, new[] { 11, 0, 0 },
				Item(601, 2301, 5), Item(602, 2302, 5), Item(603, 2303, 5), Item(604, 2304, 5), Item(605, 2305, 5));
			s.Server.Reply = Also(s.Server.Reply, "hero_evolution", body => new S2C_Hero_Evolution { uid = 11, table_id = 1001 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Evolution"));
			HeroUIStateUpStarMaterial heroes = GetPrivate<HeroUIStateUpStarMaterial>(HeroUIStateUpStar.Instance, "heroMaterial");
			heroes.OnClickMaterial();
			HeroCard[] cards = GetPrivate<System.Collections.Generic.List<HeroCard>>(HeroUIStateUpStar.Instance, "heroCards").Where(c => c.gameObject.activeSelf).ToArray();
			Assert.Equal(new[] { 13 }, cards.Select(c => c.Info.uid));
			cards[0].OnClickCard();
			HeroUIStateUpStar.Instance.OnClickHeroEnsureBtn();
			HeroUIStateUpStar.Instance.OnClickUpstar();
			JObject evolution = s.Request("hero_evolution");
			Assert.Equal(11, (int)evolution["awakeHeroUid"]);
			Assert.Equal(new[] { 13 }, evolution["material_ids"].ToObject<int[]>());
			s.Request("hero_inven", 2);
			s.Request("item_inven", 2);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Star-up rules: with an evolution item short no request goes out; once the bag holds it the
	/// request goes, and the server's refusal says why without refreshing anything.
	/// </summary>
	[Fact]
	public void UpStarWaitsForItsItemsAndShowsARefusal()
	{
		using (GameSession s = new GameSession())
		{
			ItemInfo relics = Item(605, 2305, 0);
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(13, 1001, 1) }, new[] { 11, 0, 0 },
				Item(601, 2301, 5), Item(602, 2302, 5), Item(603, 2303, 5), Item(604, 2304, 5), relics);
			s.Server.Reply = Also(s.Server.Reply, "hero_evolution", body => new S2C_Hero_Evolution { result = 2 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Evolution"));
			GetPrivate<HeroUIStateUpStarMaterial>(HeroUIStateUpStar.Instance, "heroMaterial").OnClickMaterial();
			GetPrivate<List<HeroCard>>(HeroUIStateUpStar.Instance, "heroCards")[0].OnClickCard();
			HeroUIStateUpStar.Instance.OnClickHeroEnsureBtn();
			HeroUIStateUpStar.Instance.OnClickUpstar();
			Assert.Equal(Screens.Say("HeroUpstar_ItemMaterialNotEnough"), Message());
			Screens.Ok();
			Assert.Equal(0, s.Count("hero_evolution"));

			relics.stack_count = 1;
			ItemInven.Instance.Send_C2S_Item_Inven();
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetItemCountByTableID(2305) == 1));
			int heroes = s.Count("hero_inven");
			HeroUIStateUpStar.Instance.OnClickUpstar();
			s.Request("hero_evolution");
			Assert.True(s.RunUntil(() => Message() == Screens.Say("HeroEvolutionMaterialNotenough")));
			s.Frames(5);
			Assert.Equal(heroes, s.Count("hero_inven"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A hero whose enchant reached its break level's cap breaks through with a picked hero
	/// of its kind and the level's soul orbs; success shows the result and refreshes the heroes,
	/// items and user info.
	/// </summary>
	[Fact]
	public void BreakSendsThePickedHeroAndRefreshesOnSuccess()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5, enchant: 10), Hero(12, 1002, 3), Hero(13, 1001, 1) }, new[] { 11, 0, 0 }, Item(701, 81991, 5));
			s.Server.Reply = Also(s.Server.Reply, "hero_break", body => new S2C_Hero_Break { uid = 11 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Level"));
			HeroUIUP.Instance.OnClickStarUp();
			Assert.Equal(HeroUIConst.StateType.kStateEvolution, HeroUIManager.Instance.GetState());
			Assert.Equal(new[] { 13 }, HeroListUI.Instance.HeroList.Select(h => h.uid));
			HeroListUI.Instance.SlotList[0].OnClickCard();
			HeroUIStateEvolution.Instance.OnClickEvolution();
			JObject request = s.Request("hero_break");
			Assert.Equal(11, (int)request["breakHeroID"]);
			Assert.Equal(new[] { 13 }, request["materialHeroIDs"].ToObject<int[]>());
			// The result stage shows, and the heroes, items and user info are asked for again.
			Assert.True(s.RunUntil(() => HeroUIStateEvolution.Instance._stages[3].activeSelf));
			s.Request("hero_inven", 2);
			s.Request("item_inven", 2);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Awakening: on an account of the awakening's level, a hero of its stars awakens with a hero
	/// of its kind and the grade's soul orbs; the server's refusal says why, and a second confirm
	/// awakens it: the result shows the new awake level, and so do the hero's details after it.
	/// </summary>
	[Fact]
	public void AwakenSendsTheHeroOfItsKindAndShowsARefusalThenTheNewLevel()
	{
		using (GameSession s = new GameSession())
		{
			List<object> heroes = new List<object> { Hero(11, 1002, 5), Hero(12, 1002, 1), Hero(13, 1001, 1) };
			HeroScreens(s, heroes, new[] { 11, 0, 0 }, Item(701, 81991, 5));
			Account(s, 20);
			bool refused = false;
			// The server refuses the first awakening; the second consumes the material and raises the level.
			s.Server.Reply = Also(s.Server.Reply, "hero_awake", body =>
			{
				if (!refused)
				{
					refused = true;
					return new S2C_Hero_Awake { result = (int)Enum_Hero_Awake.kFailNotEnoughItemForAwaken };
				}
				heroes[0] = new { uid = 11, hero_table_id = 1002, level = 5, AwakeLevel = 1, skill_list = new Dictionary<int, int>() };
				heroes.RemoveAt(1);
				return new S2C_Hero_Awake();
			});
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Awake"));
			Assert.Equal(HeroUIConst.StateType.kStateAwake, HeroUIManager.Instance.GetState());
			Assert.Equal(new[] { 12 }, HeroListUI.Instance.HeroList.Select(h => h.uid));
			HeroListUI.Instance.SlotList[0].OnClickCard();
			// Grade 1 takes 5 soul orbs, which the bag holds.
			Assert.Equal("5/5", HeroUIStateEvolution.Instance.newMaterial[0].transform.FindChild("count").GetComponent<UILabel>().text);
			Assert.True(HeroUIStateEvolution.Instance._s1ButtonEvolution.enabled);
			HeroUIStateEvolution.Instance.OnClickEvolution();
			JObject request = s.Request("hero_awake");
			Assert.Equal(11, (int)request["awakeHeroUid"]);
			Assert.Equal(new[] { 12, 81991 }, request["material_ids"].ToObject<int[]>());
			Assert.True(s.RunUntil(() => Message() == Screens.Say("NotEnoughMateriels")));
			Screens.Ok();

			HeroUIStateEvolution.Instance.OnClickEvolution();
			s.Request("hero_awake", 1);
			// The result stage shows one awakening mark.
			Assert.True(s.RunUntil(() => HeroUIStateEvolution.Instance._stages[3].activeSelf));
			Assert.Equal(1, CommonUI.Instance._s8AwakeHeroSprites.Count(mark => mark.gameObject.activeSelf));
			s.Request("hero_inven", 2);
			Assert.True(s.RunUntil(() => HeroInven.Instance.HeroCount() == 2));
			CommonUI.Instance._s8CloseButton.SendMessage("OnClick");
			Assert.True(s.RunUntil(() => HeroUIInfo.Instance._lbAwake.text == "1"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The fourth awakening takes Archer fragments, not the soul orbs a break takes: the material
	/// card counts the fragments in the bag, the button is on once they reach the level's count,
	/// and the request names them.
	/// </summary>
	[Fact]
	public void AwakenCountsTheMaterialOfItsLevel()
	{
		using (GameSession s = new GameSession())
		{
			object awakened = new { uid = 11, hero_table_id = 1002, level = 5, AwakeLevel = 3, skill_list = new Dictionary<int, int>() };
			HeroScreens(s, new[] { awakened, Hero(12, 1002, 1) }, new[] { 11, 0, 0 }, Item(701, 81991, 5), Item(702, 2002, 30));
			Account(s, 20);
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Awake"));
			HeroListUI.Instance.SlotList[0].OnClickCard();
			// Level 4 takes 30 Archer fragments, which the bag holds.
			Assert.Equal("30/30", HeroUIStateEvolution.Instance.newMaterial[0].transform.FindChild("count").GetComponent<UILabel>().text);
			Assert.True(HeroUIStateEvolution.Instance._s1ButtonEvolution.enabled);
			HeroUIStateEvolution.Instance.OnClickEvolution();
			Assert.Equal(new[] { 12, 2002 }, s.Request("hero_awake")["material_ids"].ToObject<int[]>());
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The account's user info as the server stand-in sends it, at this level and with this many
	/// friendship hearts; the client asks for it again.
	/// </summary>
	internal static void Account(GameSession s, int level, int hearts = 0)
	{
		GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
		s.Server.Reply = Also(s.Server.Reply, "user_info", body => new
		{
			nickname = account.nickname,
			kakaoid = account.id,
			gold = account.gold,
			gem = account.gem,
			friendship_point = hearts,
			accountInfo = new { level = level, nextLevelExp = 100, heroInvenCount = 50, ItemInvenCount = 50, creattime = account.creattime },
			areaBossShard = new object[0],
			questInfos = new object[0]
		});
		UserInfo.Instance.SendUserInfo();
		Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.accountInfo.level == level && UserInfo.Instance.UserInfoData.friendship_point == hearts));
	}

	/// <summary>
	/// A skill upgrade spends hearts after a confirmation and shows the server's new grade;
	/// the skill reset, confirmed, sets the hero's skills back to their first grade.
	/// </summary>
	[Fact]
	public void SkillUpgradeShowsTheNewGradeAndResetReturnsToTheFirst()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 10) }, new[] { 11, 0, 0 });
			Account(s, 1, 100);
			s.Server.Reply = Also(s.Server.Reply, "hero_skill_upgrade", body => new S2C_Hero_Skill_Upgrade { hero_uid = 11, skill_table_id = 1101, skill_grade = 1 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroSkillUpgradeSlotUI slot = HeroSkillUpgradeUI.Instance._skillSlotUI[0];
			Assert.Equal("+1", slot.SkillLevelLabel.text);
			slot.OnUpgradeButtonClick();
			Screens.Ok();
			JObject upgrade = s.Request("hero_skill_upgrade");
			Assert.Equal(11, (int)upgrade["hero_uid"]);
			Assert.Equal(1101, (int)upgrade["skill_table_id"]);
			Assert.True(s.RunUntil(() => slot.SkillLevelLabel.text == "+2"));
			Assert.Equal(1, HeroInven.Instance.GetHeroInfo(11).skill_list[1101]);

			HeroSkillUpgradeUI.Instance.OnClickSkillResetBtn();
			Screens.Ok();
			Assert.Equal(11, (int)s.Request("hero_skill_reset")["hero_uid"]);
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(11).skill_list[1101] == 0));
			Assert.Equal("+1", HeroUIInfo.Instance.SkillLevelLabel[0].text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Skill upgrade rules: a skill upgrade waits for the hero's level the skill's grade asks, then for the
	/// hearts it costs; neither refusal asks the server.
	/// </summary>
	[Fact]
	public void SkillUpgradeNeedsTheHerosLevelAndTheHearts()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 10), Hero(12, 1001, 5) }, new[] { 11, 0, 0 });
			Account(s, 1, 0);
			OpenHeroes(s);
			ShowHero(s, 12);
			HeroSkillUpgradeUI.Instance._skillSlotUI[0].OnUpgradeButtonClick();
			Assert.Equal(string.Format(Screens.Say("SkillUpgrade_limit"), 10), Message());
			Screens.Ok();
			HeroUIInfo.Instance.CloseUI();
			ShowHero(s, 11);
			HeroSkillUpgradeUI.Instance._skillSlotUI[0].OnUpgradeButtonClick();
			Assert.Equal(string.Format(Screens.Say("HeroSkillLevelUp_NotEnoughHeart"), 10), Message());
			Screens.Ok();
			s.Frames(5);
			Assert.Equal(0, s.Count("hero_skill_upgrade"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A hero's attack specialization, raised with the scroll it costs, takes the server's
	/// new grade and refreshes the heroes and items; its reset, confirmed, returns the grade.
	/// </summary>
	[Fact]
	public void SpecializeRaisesAnAttributeAndResetReturnsIt()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Item(801, 3061, 3));
			s.Server.Reply = Also(Also(s.Server.Reply, "hero_specialize", body => new S2C_Hero_Specialize { hero_uid = 11, specialize_level = 1 }),
				"hero_specializereset", body => new S2C_Hero_SpecializeReset { hero_uid = 11, specialize_level = 0 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Specialize"));
			s.Frames(1);
			HeroSpecializeUI.Instance._skillSlotUI[0].OnUpgradeButtonClick();
			Assert.True(HeroSpecializeUI.Instance._btnUpgrade.isEnabled);
			HeroSpecializeUI.Instance.Send_C2S_Specialize_Upgrade();
			JObject upgrade = s.Request("hero_specialize");
			Assert.Equal(11, (int)upgrade["hero_uid"]);
			Assert.Equal(0, (int)upgrade["type"]);
			s.Request("hero_inven", 2);
			// The detail shows grade 1 once the refreshed items are in.
			Assert.True(s.RunUntil(() => HeroSpecializeUI.Instance._label_level.text == "1"));

			HeroSpecializeUI.Instance.Reset();
			Screens.Ok();
			JObject reset = s.Request("hero_specializereset");
			Assert.Equal(0, (int)reset["type"]);
			Assert.True(s.RunUntil(() => !HeroSpecializeUI.Instance._btnReset.isEnabled));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The sure potion's bonus adds to a focus potion's, in either order, and only its own
	/// bonus goes when it is put back.
	/// </summary>
	[Fact]
	public void SpecializePotionBonusesAddUp()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 }, Item(801, 3061, 3), Item(802, 3062, 1), Item(803, 3071, 1));
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Specialize"));
			s.Frames(1);
			HeroSpecializeUI.Instance._skillSlotUI[0].OnUpgradeButtonClick();
			HeroPortionCard minor = HeroSpecializeUI.Instance._portionPositions[0].GetComponentInChildren<HeroPortionCard>();
			HeroSpecializeUI.Instance.SpecialCard.OnClickCard();
			Assert.Equal("100%", HeroSpecializeUI.Instance._label_add.text);
			minor.OnClickCard();
			Assert.Equal("110%", HeroSpecializeUI.Instance._label_add.text);
			HeroSpecializeUI.Instance.SpecialCard.OnClickCard();
			Assert.Equal("10%", HeroSpecializeUI.Instance._label_add.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Opens the enchant tab of a hero broken once (the cap is 20) and enchanted to +12, whose next
	/// step costs 13 stones of 1300 gold each, with 20000 gold held; the server answers an enchant
	/// with this error code and enchant point.
	/// </summary>
	static void OpenEnchantTab(GameSession s, int errorCode, int enchantPoint)
	{
		HeroScreens(s, new[] { Hero(11, 1001, 10, enchant: 12, breakLevel: 1) }, new[] { 11, 0, 0 }, Item(901, 2101, 3));
		s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).gold = 20000;
		UserInfo.Instance.SendUserInfo();
		Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.gold == 20000));
		// S2C_Hero_Enchant checks the uid against the client's hero when it is set.
		s.Server.Reply = Also(s.Server.Reply, "hero_enchant", body => new { errorCode, uidBase = (int)body["uidBase"], enchantPoint });
		OpenHeroes(s);
		ShowHero(s, 11);
		HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_UP"));
	}

	/// <summary>
	/// The enchant tab: an enchant with a stone waits for the server's answer before
	/// another may be sent, and the answer redraws the tab.
	/// </summary>
	[Fact]
	public void EnchantWaitsForTheAnswerBeforeAnother()
	{
		using (GameSession s = new GameSession())
		{
			OpenEnchantTab(s, 0, 1);
			Assert.Equal("12/20", HeroUIUP.Instance._statusBefore[0].text);
			Assert.Equal("13/20", HeroUIUP.Instance._statusCurrent[0].text);
			// The tab shows the cost before the gold held.
			Assert.Equal("16900/20000", HeroUIUP.Instance.LabelGoldCount.text);
			HeroUIUP.Instance.OnClickEnchantBtn();
			HeroUIUP.Instance.OnClickEnchantBtn();
			Assert.Equal(11, (int)s.Request("hero_enchant")["uidBase"]);
			Assert.True(s.RunUntil(() => !HeroUIStateUP.Instance._isUpdata));
			Assert.Equal(1, s.Count("hero_enchant"));
			HeroUIUP.Instance.OnClickEnchantBtn();
			s.Request("hero_enchant", 1);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The enchant tab: an enchant that the server refuses may be tried again.
	/// </summary>
	[Fact]
	public void AnEnchantTheServerRefusesMayBeTriedAgain()
	{
		using (GameSession s = new GameSession())
		{
			OpenEnchantTab(s, 1, 0);
			HeroUIUP.Instance.OnClickEnchantBtn();
			s.Request("hero_enchant");
			// The refusal ends the wait, so the next tap is sent.
			Assert.True(s.RunUntil(() => !HeroUIStateUP.Instance._isUpdata));
			HeroUIUP.Instance.OnClickEnchantBtn();
			s.Request("hero_enchant", 1);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Team: a hero's Add button puts it on the team's left slot and the server's team is
	/// kept; Remove takes it off again, while team 1's front hero cannot be removed. A hero of a
	/// kind already in the team may not join.
	/// </summary>
	[Fact]
	public void TeamTakesAHeroOnALeftSlotAndRemovesIt()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(12, 1002, 3), Hero(13, 1001, 2) }, new[] { 11, 0, 0 });
			OpenHeroes(s);
			// A second Knight may not join the team the first leads.
			ShowHero(s, 13);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_TeamAdd"));
			Assert.Equal(Screens.Say("RejectPlaceSameID"), Message());
			Screens.Ok();
			HeroUIInfo.Instance.CloseUI();
			ShowHero(s, 12);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_TeamAdd"));
			Assert.Equal(HeroUIConst.StateType.kTeam, HeroUIManager.Instance.GetState());
			HeroTeamUI.Instance.OnClickMemberLeft();
			JObject add = s.Request("hero_team", 1);
			Assert.Equal(new[] { 11, 12, 0 }, add["party"][0].ToObject<int[]>());
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(12).IsPartyMember(0)));
			Assert.Equal(new[] { 11, 12, 0 }, HeroInven.Instance.HeroInvenData.party[0]);

			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_TeamRemove"));
			ShowHero(s, 12);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_TeamRemove"));
			JObject remove = s.Request("hero_team", 2);
			Assert.Equal(new[] { 11, 0, 0 }, remove["party"][0].ToObject<int[]>());
			Assert.True(s.RunUntil(() => !HeroInven.Instance.GetHeroInfo(12).IsPartyMember(0)));
			Assert.Equal(3, s.Count("hero_team"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Buildings: from level 10 the mine's tab is open; a hero's Place button stations it
	/// in the mine's free slot, and Leave takes it out again.
	/// </summary>
	[Fact]
	public void PlaceStationsAHeroInTheMineAndLeaveTakesItOut()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(12, 1002, 3) }, new[] { 11, 0, 0 });
			Account(s, 10);
			OpenHeroes(s);
			Assert.True(HeroTeamUI.Instance._tabPlacements[2].gameObject.activeSelf);
			HeroTeamUI.Instance._tabPlacements[2].value = true;
			ShowHero(s, 12);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Place"));
			JObject place = s.Request("hero_place");
			Assert.Equal(21, (int)place["town_object_uid"]);
			Assert.Equal(new[] { 12, 0 }, place["hero_uids"].ToObject<int[]>());
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(12).town_object_seq == 21));

			ShowHero(s, 12);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_PlaceLeave"));
			Assert.Equal(new[] { 0, 0 }, s.Request("hero_place", 1)["hero_uids"].ToObject<int[]>());
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(12).town_object_seq == 0));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Sell: a team member cannot be sold; another hero's Sell, confirmed, sells it and the
	/// hero leaves the list.
	/// </summary>
	[Fact]
	public void SellRefusesATeamMemberAndSellsAnother()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(12, 1002, 3) }, new[] { 11, 0, 0 });
			OpenHeroes(s);
			ShowHero(s, 11);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Sell"));
			Assert.Equal(Screens.Say("Label_MsgBox_HeroUI_Sell_NoParty"), Message());
			Screens.Ok();
			HeroUIInfo.Instance.CloseUI();
			ShowHero(s, 12);
			HeroUIInfo.Instance.OnClickInfo(Button("Button_HeroUI_Info_Sell"));
			Screens.Ok();
			JObject sell = s.Request("hero_sell");
			Assert.Equal(12, (int)sell["sell_list"][0]["sell_uid"]);
			Assert.Equal(1, s.Count("hero_sell"));
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(12) == null));
			Assert.Equal(Screens.Say("Label_MsgBox_HeroUI_Sell_Success"), Message());
			Assert.Equal(HeroUIConst.StateType.kTeam, HeroUIManager.Instance.GetState());
			Assert.Equal(new[] { 11 }, HeroListUI.Instance.HeroList.Select(h => h.uid));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Dismantle: the list's dismantle button offers the heroes outside teams and buildings;
	/// the picked one, confirmed with what it gives back, is dismantled and the items, heroes and
	/// user info are asked for again.
	/// </summary>
	[Fact]
	public void DismantleOffersFreeHeroesAndResolvesThePickedOne()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5), Hero(12, 1002, 3) }, new[] { 11, 0, 0 });
			OpenHeroes(s);
			HeroListUI.Instance.OnClickSellHeroChoose();
			HeroCard[] offered = HeroSellUI.Instance.Obj_Root.GetComponentsInChildren<HeroCard>();
			Assert.Equal(new[] { 12 }, offered.Select(c => c.Info.uid));
			offered[0].OnClickCard();
			HeroSellUI.Instance.OnClickOk();
			// The Archer gives back its 5 fragments and the level's experience.
			Assert.Equal(Screens.Say("HeroResolveTips"), MessageBoxUI.Instance.desItemLabel.text);
			Assert.Equal(new[] { "Archer Fragment", "Hero Experience" }, MessageBoxUI.Instance.itemRestList.Where(i => i.activeSelf).Select(i => i.transform.Find("IconName").GetComponent<UILabel>().text));
			Screens.Ok();
			Assert.Equal(new[] { 12 }, s.Request("hero_resolve")["hero_uid"].ToObject<int[]>());
			s.Request("item_inven", 2);
			s.Request("hero_inven", 2);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Dismantle again once the only free hero is gone: the list offers no hero and no card.
	/// </summary>
	[Fact]
	public void DismantleAgainOffersNoCardOnceNoHeroIsFree()
	{
		using (GameSession s = new GameSession())
		{
			List<object> heroes = new List<object> { Hero(11, 1001, 5), Hero(12, 1002, 3) };
			HeroScreens(s, heroes, new[] { 11, 0, 0 });
			s.Server.Reply = Also(s.Server.Reply, "hero_resolve", body =>
			{
				heroes.RemoveAt(1);
				return null;
			});
			OpenHeroes(s);
			HeroListUI.Instance.OnClickSellHeroChoose();
			HeroSellUI.Instance.Obj_Root.GetComponentsInChildren<HeroCard>()[0].OnClickCard();
			HeroSellUI.Instance.OnClickOk();
			Screens.Ok();
			s.Request("hero_inven", 2);
			Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(12) == null));

			HeroListUI.Instance.OnClickSellHeroChoose();
			s.Frames(1);
			Assert.Equal("0", HeroSellUI.Instance.Lbl_AllCount.text);
			Assert.Empty(HeroSellUI.Instance.Obj_Root.GetComponentsInChildren<HeroCard>());
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The picture book shows the heroes the account has had unveiled; a hero's card opens
	/// its page, and with its 20 fragments it is compounded: the new hero is among the heroes the
	/// client asks for again, its fragments are spent and the book unveils it.
	/// </summary>
	[Fact]
	public void PictureBookUnveilsOwnedHeroesAndCompoundsFromFragments()
	{
		using (GameSession s = new GameSession())
		{
			List<object> heroes = new List<object> { Hero(11, 1001, 5) };
			HeroScreens(s, heroes, new[] { 11, 0, 0 }, Item(1001, 2002, 20));
			// The server's book and heroes hold the Archer once it is compounded.
			s.Server.Reply = Also(Also(s.Server.Reply, "book_hero_info", body => new S2C_Book_Hero_Info { take_hero_ids = heroes.Count == 1 ? new[] { new[] { 1, 1001 } } : new[] { new[] { 1, 1001 }, new[] { 1, 1002 } } }),
				"hero_compound", body =>
				{
					heroes.Add(Hero(21, 1002));
					return new S2C_Hero_Compound { uid = 21, hero_id = 1002, item_info = new[] { new HeroCompoundUse { uid = 1001, count = 0 } } };
				});
			TownLobbyUI.Instance.OnClickPictureButton();
			s.Request("book_hero_info");
			Assert.True(s.RunUntil(() => PictureBookUI.Instance.gameObject.activeSelf && !PictureBookUI.Instance._isUpdate));
			PictureBookUISlotCharacter[] slots = PictureBookUI.Instance._slotTable[0].GetComponentsInChildren<PictureBookUISlotCharacter>();
			Assert.Equal(new[] { 1001, 1002 }, slots.Select(slot => slot._heroData.ID));
			Assert.Equal(new[] { false, true }, slots.Select(slot => slot._veil.enabled));

			slots[1].OnClickInfo();
			int asked = s.Count("hero_inven");
			PictureBookUI.Instance.OnClickHeroCompound();
			Assert.Equal(1002, (int)s.Request("hero_compound")["hero_id"]);
			// The client asks for the heroes again; the new Archer is among them and its fragments are spent.
			s.Request("hero_inven", asked);
			Assert.True(s.RunUntil(() => HeroInven.Instance.IsUpdate));
			Assert.NotNull(HeroInven.Instance.GetHeroInfo(21));
			Assert.Equal(0, ItemInven.Instance.GetItemCountByTableID(2002));
			s.Request("book_hero_info", 1);
			Assert.True(s.RunUntil(() => !slots[1]._veil.enabled));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A hero of the top grade shows all its stars: on its collection's tab its slot's star row is
	/// centred for seven stars, and its line, opened after the Archer's first line, shows its seven
	/// stars beside the Archer's two.
	/// </summary>
	[Fact]
	public void PictureBookShowsEveryStarOfATopGradeHero()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 });
			s.Server.Reply = Also(s.Server.Reply, "book_hero_info", body => new S2C_Book_Hero_Info { take_hero_ids = new[] { new[] { 1, 1001 } } });
			TownLobbyUI.Instance.OnClickPictureButton();
			Assert.True(s.RunUntil(() => PictureBookUI.Instance.gameObject.activeSelf && !PictureBookUI.Instance._isUpdate));
			Func<int[]> lineStars = () => PictureBookUI.Instance._evolutionCharStep2.Select(slot => slot.GetComponent<PictureBookUISlotCharacter>()._gradeStars.Count(star => star.activeSelf)).ToArray();
			PictureBookUI.Instance._slotTable[0].GetComponentsInChildren<PictureBookUISlotCharacter>()[1].OnClickInfo();
			Assert.Equal(new[] { 1, 2 }, lineStars());

			PictureBookUI.Instance._tabs[1].value = true;
			PictureBookUISlotCharacter marksman = PictureBookUI.Instance._slotTable[1].GetComponentsInChildren<PictureBookUISlotCharacter>()[1];
			Assert.Equal(1003, marksman._heroData.ID);
			Assert.Equal(7, marksman._gradeStars.Count(star => star.activeSelf));
			// Seven stars 100 wide: the row moves left by half their width.
			Assert.Equal(-350f, marksman._gradePosition.transform.localPosition.x);
			marksman.OnClickInfo();
			Assert.Equal(new[] { 2, 7 }, lineStars());
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// Reviews: an owned hero's page asks for its reviews and shows them; four stars scored
	/// send 80 points, and a review written is sent and shown first. A hero never owned may not be scored.
	/// </summary>
	[Fact]
	public void PictureBookReviewsLoadAndAnOwnedHeroIsScored()
	{
		using (GameSession s = new GameSession())
		{
			HeroScreens(s, new[] { Hero(11, 1001, 5) }, new[] { 11, 0, 0 });
			AssessmentData review = new AssessmentData { index_num = 1, user_nickname = "Ann", input_text = "Holds the line." };
			s.Server.Reply = Also(Also(s.Server.Reply, "book_hero_info", body => new S2C_Book_Hero_Info { take_hero_ids = new[] { new[] { 1, 1001 } } }),
				"book_hero_assess_data", body => new S2C_Book_Hero_Assess_Data { data = new HeroAssessmentData { hero_id = (int)body["hero_id"], assessment_score = 70, assessment_data = new[] { review } } });
			s.Server.Reply = Also(s.Server.Reply, "book_hero_assess_text", body => new S2C_Book_Hero_Assess_Text
			{
				result = true, hero_id = (int)body["hero_id"], take_assessment_data = new AssessmentData { index_num = 2, user_nickname = "Me", input_text = (string)body["input_text"] }
			});
			TownLobbyUI.Instance.OnClickPictureButton();
			Assert.True(s.RunUntil(() => PictureBookUI.Instance.gameObject.activeSelf && !PictureBookUI.Instance._isUpdate));
			PictureBookUISlotCharacter[] slots = PictureBookUI.Instance._slotTable[0].GetComponentsInChildren<PictureBookUISlotCharacter>();

			slots[1].OnClickInfo();
			PictureBookUI.Instance.OnClickAssessmentButton();
			Assert.Equal(1002, (int)s.Request("book_hero_assess_data")["hero_id"]);
			Assert.True(s.RunUntil(() => AssessmentUI.Instance._isUpdate));
			AssessmentUI.Instance.OnClickPointStar4();
			AssessmentUI.Instance.OnClickSendAssessmentScore();
			Assert.Equal(0, s.Count("book_hero_assess_score"));
			Screens.Ok();

			slots[0].OnClickInfo();
			PictureBookUI.Instance.OnClickAssessmentButton();
			s.Request("book_hero_assess_data", 1);
			Assert.True(s.RunUntil(() => AssessmentUI.Instance._isUpdate));
			Assert.Equal("Holds the line.", AssessmentUI.Instance._textScrollItem[0].transform.Find("UserComent").GetComponent<UILabel>().text);
			AssessmentUI.Instance.OnClickPointStar4();
			AssessmentUI.Instance.OnClickSendAssessmentScore();
			JObject score = s.Request("book_hero_assess_score");
			Assert.Equal(1001, (int)score["hero_id"]);
			Assert.Equal(80, (int)score["assessment_score"]);

			// A review typed in the box goes to the server and, accepted, heads the list.
			AssessmentUI.Instance._uiInput.value = "Worth the fragments.";
			AssessmentUI.Instance.OnClickSendAssessmentText();
			JObject text = s.Request("book_hero_assess_text");
			Assert.Equal(1001, (int)text["hero_id"]);
			Assert.Equal("Worth the fragments.", (string)text["input_text"]);
			Assert.True(s.RunUntil(() => AssessmentUI.Instance._textScrollItem[0].transform.Find("UserComent").GetComponent<UILabel>().text == "Worth the fragments."));
			Assert.Equal("Holds the line.", AssessmentUI.Instance._textScrollItem[1].transform.Find("UserComent").GetComponent<UILabel>().text);
			Assert.Equal(string.Empty, AssessmentUI.Instance._uiInput.value);
			Assert.Empty(s.Exceptions);
		}
	}
}
