using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// What the adventure, boss, trial and event tests share: a session, the screens the example's scenes don't hold
/// yet, added as a scene holds them, and the server's side of a request. The other areas' tests
/// build their rows of children and their prefabs and press the message box's OK here too.
/// </summary>
static class Screens
{
	/// <summary>
	/// A logged-in session. A new process starts with no tables loaded: DataTable's static flag
	/// would otherwise let a second session's login run ahead of its table load. The frames run
	/// faster than the clock, so on a busy machine the socket's connect can outlast the client's
	/// four-second wait (the "NetBreak" box): the login is then tried afresh.
	/// </summary>
	public static GameSession Session()
	{
		GameSession s = null;
		for (int tries = 0; s == null; tries++)
		{
			DataTable.IsLoaded = false;
			try
			{
				s = new GameSession();
			}
			catch (Xunit.Sdk.XunitException) when (tries < 2)
			{
			}
		}
		return s;
	}

	public static GameObject Ngui { get { return UIManager.Instance._nguiLayerUIRoot.gameObject; } }

	public static T[] Children<T>(GameObject parent, string name, int count) where T : Component
	{
		return Enumerable.Range(0, count).Select(i => Scenes.Add<T>(parent, name + i)).ToArray();
	}

	public static GameObject[] Objects(GameObject parent, string name, int count)
	{
		return Children<Transform>(parent, name, count).Select(t => t.gameObject).ToArray();
	}

	/// <summary>
	/// The object at a path of names under parent, made where missing.
	/// </summary>
	public static GameObject Child(GameObject parent, string path)
	{
		foreach (string name in path.Split('/'))
		{
			Transform found = parent.transform.FindChild(name);
			if (found == null)
			{
				found = new GameObject(name).transform;
				found.parent = parent.transform;
			}
			parent = found.gameObject;
		}
		return parent;
	}

	public static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
	{
		GameObject prefab = Engine.CreatePrefab("Prefabs/" + name);
		Scenes.With(prefab, setup);
		return prefab;
	}

	public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

	/// <summary>
	/// The text of a message as src/Resources ships it, so the box shows which message the code chose.
	/// </summary>
	public static string Say(string key)
	{
		GameMessage shipped = InGameMessageTable.TableList.Find(m => m.Name == key);
		Assert.True(shipped != null, "no message row " + key + " ships");
		return shipped.koreanText;
	}

	/// <summary>
	/// The message box's OK button, after which the box closes.
	/// </summary>
	public static void Ok()
	{
		MessageBoxUI.Instance._okButtonMessage.SendMessage("OnClick");
		MessageBoxUI.Instance.OnCloseButtonClick();
	}

	/// <summary>
	/// The test's answer to the requests it knows, before the answers set earlier.
	/// </summary>
	public static void Answer(GameSession s, Func<string, JObject, object> reply)
	{
		Func<string, JObject, object> before = s.Server.Reply;
		s.Server.Reply = (name, body) => reply(name, body) ?? (before != null ? before(name, body) : null);
	}

	/// <summary>
	/// The player's hero inventory asked for again, as the hero screens do, with the server holding
	/// one hero (uid 1) that leads the first party.
	/// </summary>
	public static void GiveHero(GameSession s)
	{
		Answer(s, (name, body) => name == "hero_inven" ? new
		{
			hero_inven_count = 50,
			hero = new[] { new { uid = 1, hero_table_id = 1901, level = 1, skill_list = new System.Collections.Generic.Dictionary<int, int> { { 1102, 1 } } } },
			party = new[] { new[] { 1, 0, 0, 0, 0 }, new int[5], new int[5] },
			hero_master_ids = new int[0]
		} : null);
		// The hero's model is art: a blank placeholder that can play its clips.
		GameObject model = Engine.CreatePrefab("Arts/Character/Prefab/Ranger");
		model.AddComponent<Animation>();
		model.AddComponent<CharacterAnimationEvent>();
		model.AddComponent<NavMeshAgent>();
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Assert.True(s.RunUntil(() => HeroInven.Instance.GetHeroInfo(1) != null));
	}

	/// <summary>
	/// The player's info asked for again, the server answering as the stand-in does but with the
	/// adventure progress given: the clear indexes count from the chapters' first quest ids (the
	/// stand-in's 0 is below them), and the stage stars.
	/// </summary>
	public static void Progress(GameSession s, int cleared, int eliteCleared, params QuestInfo[] stars)
	{
		GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
		Answer(s, (name, body) => name == "user_info" ? new
		{
			nickname = account.nickname,
			kakaoid = account.id,
			gold = account.gold,
			gem = account.gem,
			gem_gift = account.gem,
			gem_cash = 0,
			vip = 0,
			adv_play_point = 60,
			adv_clear_index = cleared,
			eliteClearIndex = eliteCleared,
			accountInfo = new { level = account.level, exp = 0, prevLevelExp = 0, nextLevelExp = 100, heroInvenCount = 50, ItemInvenCount = 50, creattime = account.creattime },
			areaBossShard = new object[0],
			questInfos = stars
		} : null);
		UserInfo.Instance.SendUserInfo();
		Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.adv_clear_index == cleared));
	}

	/// <summary>
	/// The battle overlay prefab (LinkObjects.advQuestWithNoJoyStick) with the children its
	/// scripts look up by path and the result panels it holds.
	/// </summary>
	public static GameObject AdvQuestPrefab()
	{
		GameObject prefab = Engine.CreatePrefab("Prefabs/AdvQuest");
		foreach (string label in new[] { "Quest/showPotintLabel", "Quest/showCountDownLabel", "Quest/showTimeLabel" })
		{
			Child(prefab, label).AddComponent<UILabel>();
		}
		foreach (string place in new[] { "_sprite01", "_sprite02", "_sprite03", "_sprite04", "back" })
		{
			Child(prefab, "Quest/Adv_place_info/Adv_place_info" + place);
		}
		Child(prefab, "Quest/PlayerPos/Player_Pos");
		Child(prefab, "ButtonPanel/Button_Back");
		Child(prefab, "ButtonPanel/Button_Chat").AddComponent<UIButton>();
		Child(prefab, "QuestResultPanel/Panel_Success/AdvReward/DragPanel").AddComponent<UIPanel>();
		GameObject result = Child(prefab, "QuestResultPanel");
		Child(result, "Panel_Success/AdvReward/ArrowLeft").AddComponent<UISprite>();
		Child(result, "Panel_Success/AdvReward/ArrowRight").AddComponent<UISprite>();
		foreach (string button in new[] { "NextArea", "Replay", "Ok", "Challenge_Ok" })
		{
			Child(result, "Panel_Success/Buttons/Button_StageResult_" + button).AddComponent<UIButton>();
		}
		foreach (string button in new[] { "NextArea", "Replay" })
		{
			Child(result, "Panel_Fail/Panel_Result/Buttons/Button_StageResult_" + button).AddComponent<UIButton>();
		}
		Child(result, "Panel_Success/AdvResult/StarLevel");
		Child(result, "Panel_Success/AdvResult/CostTime");
		Scenes.With<AdvQuestResultUI>(result, r =>
		{
			r.camerViews = Children<UIViewport>(result, "CameraView", 2).Select(v => v.gameObject).ToArray();
			r._successHeroSlot = Children<AdvQuestResultHeroSlot>(result, "SuccessHero", 1);
			r._failHeroSlot = Children<AdvQuestResultHeroSlot>(result, "FailHero", 1);
			r._result_Tip_UI = Scenes.Add<AdvQuestTipUI>(result, "Tip");
			r.stars = Children<UISprite>(result, "Star", 3);
		});
		Scenes.Add<AdvQuestClear>(prefab, "AdvQuestClear", c =>
		{
			c._itemBox = Children<QuestRandomBox>(c.gameObject, "Card", 5);
			foreach (QuestRandomBox card in c._itemBox)
			{
				card._boxIndex = Array.IndexOf(c._itemBox, card);
				card.gameObject.AddComponent<UIButton>();
				card.gameObject.AddComponent<BoxCollider>();
			}
		});
		Scenes.Add<QuestClearRewardUI>(prefab, "QuestClearRewardUI", q =>
		{
			q._staticlabel_QuestClearTitle = Children<UILabel>(q.gameObject, "Title", 4);
			Child(q.gameObject, "BG_Group/PanelBG_ACC1/StaticLabel_Title02").AddComponent<UILabel>();
		});
		Scenes.Add<AdvShardPanelUI>(prefab, "AdvShardPanelUI");
		Scenes.With<AdvQuestUI>(prefab, a =>
		{
			a._autoButtonAniSkill = Scenes.Add<Animation>(prefab, "AutoSkill", n => n.gameObject.AddComponent<UILabel>());
			a._partyHeroSlot = Children<PartyHeroSlot>(prefab, "PartyHeroSlot", 5);
			a._skillButton = Enumerable.Range(0, 4).Select(i => Scenes.Add<SkillButton>(prefab, "SkillButton" + i, b => b.gameObject.AddComponent<BoxCollider>())).ToArray();
			a._accessorySkillButton = Scenes.Add<SkillButton>(prefab, "AccessorySkillButton");
			a._townObjectHpBar = Scenes.Add<TownObjectHpBar>(prefab, "TownObjectHpBar");
			a._heromovejoystick = Scenes.Add<EasyJoystick>(prefab, "HeroMoveJoystick");
			a._advQuestProgress = Objects(prefab, "StepProgress", 3);
			a._stepPosObj = Objects(prefab, "StepPos", 4);
		});
		return prefab;
	}

	/// <summary>
	/// The options screen under this root, whose joystick mode a character's state reads.
	/// </summary>
	public static void AddOptions(GameObject root)
	{
		Scenes.Add<GameOptionsUI>(root, "GameOptionsUI", g =>
		{
			g.accountPanel = Scenes.Add<mycardWebUI>(g.gameObject, "accountPanel");
			g.Lbl_options = Children<UILabel>(g.gameObject, "Option", 15);
		});
	}

	/// <summary>
	/// The screens the scenes hold for every battle mode, and the battle overlay prefab on the UI
	/// scene's links.
	/// </summary>
	public static void AddBattleBase()
	{
		LinkObjects.Instance.advQuestWithNoJoyStick = AdvQuestPrefab();
		AddOptions(Ngui);
		// The account's level-up effect, hidden until a level-up plays it; its clip's events show the
		// levels and open the level-up box.
		Scenes.Add<AccountLevelUpEffect>(Ngui, "AccountLevelUpEffect", e => Scenes.With<AnimationEvent2>(e._effectObj = Scenes.Inactive(e.gameObject, "Effect")));
		AddFightRatioItems();
		Scenes.Add<Camera>(Ngui, "UI Camera1");
		Scenes.Add<PvpModeUI>(Ngui, "PvpModeUI");
		Scenes.Add<MagicTrialUI>(Ngui, "MagicTrialUI", m =>
		{
			m._stageButton = Objects(m.gameObject, "StageButton", 2);
			m._iconStar = Child(m.gameObject, "Stars").transform;
			Enumerable.Range(1, m.totalTrialDifficultyCount).Select(i => Scenes.Add<UISprite>(m._iconStar.gameObject, i.ToString())).ToArray();
		});
	}

	/// <summary>
	/// The reward lines that rise over the screen after a claim: six labels and their animation.
	/// </summary>
	public static FightRatioItems AddFightRatioItems()
	{
		return Scenes.Add<FightRatioItems>(Ngui, "FightRatioItems", f =>
		{
			f.gameObject.AddComponent<Animation>();
			f.items_FightRatioLabel = Children<UILabel>(f.gameObject, "Line", 6);
		});
	}

	/// <summary>
	/// The hero screens as UIScene holds them: the hero manager whose first folder holds the
	/// adventure-ready state (six potion cards and six drop cards from the potion prefab) and the
	/// team state, the team panel, the cost and team checks, the sweep panel and the friend list.
	/// </summary>
	public static void AddHeroScreens()
	{
		GameObject folder = Scenes.Inactive(Ngui, "InitFolder");
		GameObject potion = Engine.CreatePrefab("Prefabs/PotionCard");
		Scenes.Add<HeroPortionCard>(potion, "Card");
		HeroUIStateTeam team = Scenes.With<HeroUIStateTeam>(folder);
		Scenes.With<HeroUIStateAdv>(folder, a =>
		{
			a._uiStateTeam = team;
			a._portionPrefab = potion;
			a._portionPositions = Objects(folder, "Potion", 6);
			a._selectArrows = Children<UISprite>(folder, "Arrow", 6);
			a._dropPortionPositions = Objects(folder, "Drop", 6);
		});
		Scenes.With<HeroUIStateChallenge>(folder, c =>
		{
			c._uiStateTeam = team;
			c._portionPrefab = potion;
			c._portionPositions = Objects(folder, "ChallengePotion", 6);
			c._selectArrows = Children<UISprite>(folder, "ChallengeArrow", 6);
			c._lblVipAutoSkills = Children<UILabel>(folder, "VipAutoSkill", 2);
			c._resetTimesBtn = Scenes.Add<UIButton>(folder, "ResetTimes", b =>
			{
				b.gameObject.AddComponent<BoxCollider>();
				b.gameObject.AddComponent<UISprite>();
			});
		});
		Scenes.Add<HeroUIManager>(Ngui, "HeroUIManager", m => m._initFolders = new[] { folder });
		folder.SetActive(true);
		Scenes.Add<HeroTeamUI>(Ngui, "HeroTeamUI");
		Scenes.Add<HeroUIValidation>(Ngui, "HeroUIValidation");
		Scenes.Add<KnightDuelUI>(Ngui, "KnightDuelUI");
		Scenes.Add<AdvWipeOut>(Ngui, "AdvWipeOut");
		Scenes.Add<AdvFriendListUI>(Ngui, "AdvFriendListUI", f => f._advFriendSlotUIRes = Prefab<AdvFriendSlotUI>("AdvFriendSlot"));
	}

	/// <summary>
	/// The art a stage loads, blank placeholders: the monster and portal models (and the heroes'
	/// named), the move marker, the dropped coin, and the battle and boss cameras.
	/// </summary>
	public static void StageArt(params string[] heroes)
	{
		BossTests.BattleArt(heroes.Concat(new[] { "Slime", "Portal" }).ToArray());
	}

	/// <summary>
	/// The screens a stage's battle and its result show: the start banner, the fight-ratio overlay
	/// (its serialized list holds a power a party slot), the boss banner, the clear and fail panels,
	/// and the box the back button asks in (among the message boxes).
	/// </summary>
	public static void AddStageScreens()
	{
		Scenes.Add<BattleStartUI>(Ngui, "BattleStartUI");
		Scenes.Add<FightRatioUI>(Ngui, "FightRatioUI", f =>
		{
			f.gameObject.AddComponent<Animation>();
			// The scene's serialized list holds a power a party slot.
			f.herosFightRatio = new System.Collections.Generic.List<int> { 0, 0, 0 };
		});
		Scenes.Add<BossAppearUI>(Ngui, "BossAppearUI");
		Scenes.Add<AdvQuestClearPanel>(Ngui, "AdvQuestClearPanel");
		Scenes.Add<AdvQuestFail>(Ngui, "AdvQuestFail");
		Scenes.Add<ExitMessageBoxUI>(UIManager.Instance._messageBoxLayerUIRoot.gameObject, "ExitMessageBoxUI");
	}

	/// <summary>
	/// The story screen as UIScene holds it (its skip button's label), and the screens a
	/// dialogue reads.
	/// </summary>
	public static AdvScenarioUI AddStory()
	{
		Scenes.Add<RequestMessageUI>(Ngui, "RequestMessageUI");
		Scenes.Add<TownBattleUI>(Ngui, "TownBattleUI");
		return Scenes.Add<AdvScenarioUI>(Ngui, "AdvScenarioUI", a =>
			a._button_Skip = Scenes.Add<UIButton>(a.gameObject, "Skip", b => Scenes.Add<UILabel>(b.gameObject, "Label")));
	}

	static void StageButton(QuestStageButton button)
	{
		GameObject stars = Scenes.Inactive(button.gameObject, "StarLevel");
		Children<UISprite>(stars, "star_", 3);
		stars.SetActive(true);
		button._button = button.gameObject.AddComponent<UIButton>();
		button._button.tweenTarget = Scenes.Add<UISprite>(button.gameObject, "Background").gameObject;
		button._clearRewardButton = Scenes.Add<UISprite>(button.gameObject, "ClearReward").gameObject;
	}

	/// <summary>
	/// The adventure lobby as UIScene holds it: the chapter map with its ten stage buttons, the
	/// mode buttons, the shard panel and the chapter reward window.
	/// </summary>
	public static QuestLobbyUI AddQuestLobby()
	{
		Scenes.Add<ShardUI>(Ngui, "ShardUI");
		GameObject lobby = Scenes.Inactive(Ngui, "QuestLobbyUI");
		QuestStagePanel panel = Scenes.Add<QuestStagePanel>(lobby, "QuestStagePanel", p =>
		{
			p._stageButton = Enumerable.Range(0, 10).Select(i => Scenes.Add<QuestStageButton>(p.gameObject, "Stage" + i, StageButton)).ToArray();
		});
		QuestLobbyUI ui = Scenes.With<QuestLobbyUI>(lobby, q =>
		{
			q._questStagePanel = panel;
			q.achieveSign = Scenes.Add<UISprite>(lobby, "achieveSign").gameObject;
			q.CommonBtn = Scenes.Add<UIButton>(lobby, "CommonBtn", b => b.gameObject.AddComponent<UIToggle>().group = 2);
			q.EliteBtn = Scenes.Add<UIButton>(lobby, "EliteBtn", b => b.gameObject.AddComponent<UIToggle>().group = 2);
			q.ChapterWin = Prefab<InitChapter>("ChapterWin", ChapterWin);
		});
		lobby.SetActive(true);
		return ui;
	}

	static void ChapterWin(InitChapter chapter)
	{
		chapter.gameObject.AddComponent<ChapterBut>().chapterBut = chapter.gameObject;
		GameObject slot = Engine.CreatePrefab("Prefabs/ChapterSlot");
		GameObject button = Child(slot, "AchieveBut");
		button.AddComponent<BoxCollider>();
		button.AddComponent<UIButton>();
		button.AddComponent<SendGetRewardMessage>();
		Child(button, "AchieveFont").AddComponent<UILabel>();
		Child(button, "TotalStar").AddComponent<UILabel>();
		chapter.ChapterUIPrefab = slot;
		GameObject icon = Engine.CreatePrefab("Prefabs/ChapterIcon");
		icon.AddComponent<ChapterItemDescripts>();
		Child(icon, "IconTexture").AddComponent<UISprite>();
		Child(icon, "IconName").AddComponent<UILabel>();
		Child(icon, "count").AddComponent<UILabel>();
		chapter.ChapterIconPrefab = icon;
	}
}

/// <summary>
/// Adventure, quests and story, from the lobby's adventure button.
/// </summary>
public class AdventureTests
{
	/// <summary>
	/// The adventure lobby opened from the town lobby's button, after the player's progress and
	/// hero have come from the server.
	/// </summary>
	static QuestLobbyUI OpenAdventure(GameSession s, int cleared, params QuestInfo[] stars)
	{
		return OpenAdventure(s, cleared, GiveHero, stars);
	}

	static QuestLobbyUI OpenAdventure(GameSession s, int cleared, Action<GameSession> heroes, params QuestInfo[] stars)
	{
		// The chapter's reward record: no stars, nothing claimed.
		Answer(s, (name, body) => name == "adv_clear_rewardrecord"
			? new InitChapter.S2C_AdvClearRewardRecord { result = 0, stageId = (int)body["stageId"], rewards = new int[3] } : null);
		Progress(s, cleared, QuestManager.FIRST_ELITE_QUEST_INDEX, stars);
		heroes(s);
		AddBattleBase();
		QuestLobbyUI lobby = AddQuestLobby();
		s.Frames(1);
		TownLobbyUI.Instance.OnAdventureLobbyClick();
		return lobby;
	}

	/// <summary>
	/// The adventure button opens the quest lobby on the common chapter of the player's
	/// progress: the stages up to the next one open, the later ones locked, the chapter's name and
	/// stars; the chapter reward record is asked for. The elite tab stays shut below its open
	/// level.
	/// </summary>
	[Fact]
	public void AdventureButtonOpensTheChapterOfTheProgress()
	{
		using (GameSession s = Session())
		{
			string eliteShut = string.Format(Say("EliteLevel_Account_Unlock"), 10);
			QuestLobbyUI lobby = OpenAdventure(s, 10001, new QuestInfo { questID = 10001, starLevels = 3 });

			Assert.NotNull(AdvQuestUI.Instance);
			Assert.True(lobby.gameObject.activeSelf);
			QuestStagePanel panel = QuestStagePanel.Instance;
			Assert.Equal("Forest", panel._label_StageName.text);
			Assert.Equal(new[] { true, true, false, false }, panel._stageButton.Take(4).Select(b => b.GetComponent<UIButton>().isEnabled));
			Assert.Equal("3", lobby.titalStars.text);
			Assert.Equal(10001, (int)s.Request("adv_clear_rewardrecord")["stageId"]);

			lobby.GotoEliteLevel(null);
			Assert.Equal(eliteShut, MessageBoxUI.Instance._message.text);
			Assert.False(lobby.EliteBtn.GetComponent<UIToggle>().enabled);
			Assert.Equal(QuestType.Common, QuestManager.Instance.questType);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The chapter button opens the chapter's star rewards and asks for what was claimed;
	/// the tiers the stars reach can be claimed, the others not. A claim sends the chapter and the
	/// tier, and its reply asks for the record and the player's info again.
	/// </summary>
	[Fact]
	public void ChapterStarRewardsAreClaimedByTier()
	{
		using (GameSession s = Session())
		{
			QuestLobbyUI lobby = OpenAdventure(s, 10004);
			int claimed = 0;
			Answer(s, (name, body) =>
			{
				if (name == "adv_clear_getreward")
				{
					claimed = 1;
					return new InitChapter.S2C_AdvClearGetReward { result = 0 };
				}
				return name == "adv_clear_rewardrecord"
					? new InitChapter.S2C_AdvClearRewardRecord { result = 0, stageId = (int)body["stageId"], stars = 12, rewards = new[] { claimed, 0, 0 } } : null;
			});
			int records = s.Count("adv_clear_rewardrecord");
			int infos = s.Count("user_info");

			lobby.OnClickChaperBut();
			Assert.Equal(10001, (int)s.Request("adv_clear_rewardrecord", records)["stageId"]);
			InitChapter chapter = GameObject.Find("ChapterWin").GetComponent<InitChapter>();
			Assert.True(chapter.gameObject.activeSelf);
			Assert.Equal("Forest", chapter.ChapterDekaronName.text);
			// The tiers the record's twelve stars reach: the first of three.
			Assert.True(s.RunUntil(() => chapter.achievebuts.Select(b => b.GetComponent<BoxCollider>().enabled).SequenceEqual(new[] { true, false, false })));

			chapter.achievebuts[0].GetComponent<SendGetRewardMessage>().GetReward();
			JObject claim = s.Request("adv_clear_getreward");
			Assert.Equal(10001, (int)claim["stageId"]);
			Assert.Equal(1, (int)claim["step"]);
			s.Request("adv_clear_rewardrecord", records + 1);
			s.Request("user_info", infos);
			Assert.True(s.RunUntil(() => !chapter.achievebuts[0].GetComponent<BoxCollider>().enabled));
			chapter.GetComponent<ChapterBut>().CloseChapter();
			Assert.Empty(InitChapter.iconArry);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A stage button opens the stage's ready screen (its name, fights and reward cards);
	/// starting asks for the friend helpers, and the start with the chosen helper sends the stage,
	/// the helper and the auto skill. The server's start takes the stage's keys and loads the
	/// stage's scene.
	/// </summary>
	[Fact]
	public void StageStartsWithAFriendHelper()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) =>
				name == "adv_friendlist" ? new S2C_AdvFriendList { friends = new[] { new AdvFriendInfo { uid = "2000001", nickname = "Ally", hero_table_id = 1901, hero_level = 7 } } }
				: name == "adv_start" ? new S2C_AdvStart { advStartResult = (int)AdvStartResult.kAdvStartSuccess, advIdx = (int)body["advIdx"] } : (object)null);
			AddHeroScreens();
			QuestLobbyUI lobby = OpenAdventure(s, 10001);

			QuestStagePanel.Instance._stageButton[1].OnQuestButtonClick();
			Assert.Equal(10002, QuestManager.Instance.CurCurQuestID);
			Assert.True(HeroUIStateAdv.Instance._uiAdv.activeSelf);
			Assert.False(lobby.gameObject.activeSelf);
			Assert.Equal("Forest 1-2", HeroUIStateAdv.Instance._stageName.text);

			HeroUIStateAdv.Instance.OnClickStarAdv();
			s.Request("adv_friendlist");
			AdvFriendListUI friends = AdvFriendListUI.Instance;
			AdvFriendSlotUI ally = null;
			Assert.True(s.RunUntil(() => (ally = friends.GetComponentInChildren<AdvFriendSlotUI>()) != null));
			Assert.Equal("Ally", ally._lable_FriendNickname.text);
			ally._withButton.value = true;
			ally.OnToggleClick();
			int keys = UserInfo.Instance.UserInfoData.adv_play_point;

			friends.OnAdvStartButtonClick();
			JObject start = s.Request("adv_start");
			Assert.Equal(10002, (int)start["advIdx"]);
			Assert.Equal("2000001", (string)start["use_frined_uid"]);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Quest_Forest"));
			Assert.Equal(keys - 5, UserInfo.Instance.UserInfoData.adv_play_point);
			Assert.Equal(10002, QuestManager.Instance._currentQuestIdx);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The elite tab: elite stage n asks for 10 * n stars earned in the elite chapter. With
	/// twelve there (and none in the common chapter) the first stage shows no lock, the second
	/// still does.
	/// </summary>
	[Fact]
	public void EliteStagesUnlockOnTheEliteChaptersStars()
	{
		using (GameSession s = Session())
		{
			s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).level = 10;
			QuestLobbyUI lobby = OpenAdventure(s, 10004, Enumerable.Range(20001, 4).Select(id => new QuestInfo { questID = id, starLevels = 3 }).ToArray());

			lobby.GotoEliteLevel(null);
			Assert.Equal(QuestType.Elite, QuestManager.Instance.questType);
			Assert.Equal("Forest (elite)", QuestStagePanel.Instance._label_StageName.text);
			Assert.Equal(new[] { false, true }, QuestStagePanel.Instance._stageButton.Take(2).Select(b => b._closeSprite.gameObject.activeSelf));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A stage started from its button with no friend helper, up to its scene.
	/// </summary>
	static void StartStage(GameSession s, int index, Action ready = null)
	{
		QuestStagePanel.Instance._stageButton[index].OnQuestButtonClick();
		if (ready != null)
			ready();
		HeroUIStateAdv.Instance.OnClickStarAdv();
		AdvFriendListUI friends = AdvFriendListUI.Instance;
		s.Request("adv_friendlist");
		Assert.True(s.RunUntil(() => friends.gameObject.activeSelf));
		friends.OnAdvStartButtonClick();
		Assert.True(s.RunUntil(() => Application.loadedLevelName == "Quest_Forest" && !LoadingUI.Instance.IsLoading));
	}

	/// <summary>
	/// The party fights until done holds. The heroes' blows land in the game through their attack
	/// clips' animation event, which the placeholder art does not raise: the test raises it on each
	/// fighting hero (CharacterAnimationEvent.SetAnimationEvent), as the clip would; the rest
	/// (targets, damage, deaths, the end check) is the code's.
	/// </summary>
	internal static void Fight(GameSession s, Func<bool> done)
	{
		int frame = 0;
		Assert.True(s.RunUntil(() =>
		{
			if (++frame % 5 == 0 && PlayerManager.Instance != null)
			{
				foreach (HeroCharacter hero in PlayerManager.Instance.Hero)
				{
					hero.GetComponent<CharacterAnimationEvent>().SetAnimationEvent(AnimationEventType.kAttack);
				}
			}
			return done();
		}, 60), "the fight did not end: " + string.Join("\n", s.Exceptions));
	}

	/// <summary>
	/// The account's own heroes as the server holds them (the knight and the archer), the knight
	/// leading the first party, with the uids of after in the slots after it (the archer's 902, 0
	/// for an empty slot; none given, the rest is empty).
	/// </summary>
	static void AccountKnight(GameSession s, int[] after)
	{
		GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
		int[] party = new[] { 901 }.Concat(after).Concat(new int[4]).Take(5).ToArray();
		Answer(s, (name, body) => name == "hero_inven"
			? new { hero_inven_count = 50, hero = account.heroes, party = new[] { party, new int[5], new int[5] }, hero_master_ids = new int[0] } : null);
		HeroInven.Instance.Send_C2S_Hero_Inven();
		Assert.True(s.RunUntil(() => HeroInven.Instance.HeroInvenData.party[0][0] == 901));
	}

	/// <summary>
	/// Stage 1-2 started from its button with the account's knight (and the heroes after it, see
	/// AccountKnight), the server answering its start and, through reply, what comes after; ready
	/// runs on the stage's ready screen before its start button. Returns once the stage's scene
	/// has loaded.
	/// </summary>
	static void StartKnightStage(GameSession s, Func<string, JObject, object> reply, Action ready = null, params int[] after)
	{
		Answer(s, (name, body) =>
			name == "adv_friendlist" ? new S2C_AdvFriendList { friends = new AdvFriendInfo[0] }
			: name == "adv_start" ? new S2C_AdvStart { advStartResult = (int)AdvStartResult.kAdvStartSuccess, advIdx = (int)body["advIdx"] }
			: reply(name, body));
		AddHeroScreens();
		StageArt("Knight", "Archer");
		AddStory();
		AddStageScreens();
		OpenAdventure(s, 10001, g => AccountKnight(g, after));
		StartStage(s, 1, ready);
		Assert.True(s.RunUntil(() => QuestManager.Instance.IsLoadQusetComplete), string.Join("\n", s.Exceptions));
	}

	/// <summary>
	/// The stage's scene sets itself up (its portals, monsters, boss and the party), the
	/// account's knight fights on auto until the boss falls; the run is sent as cleared with its
	/// team and kills, the common progress moves on, and the server's result with three stars
	/// records the stage's stars, adds the gold and deals the reward cards. The clear takes
	/// the account from level 79 to the top, 80; back in the adventure lobby the level-up effect
	/// shows the new level and its box the key reward of level 80's row. The knight is at the top
	/// hero level, 80: its party slot and its result slot read the level table's next row, 81.
	/// </summary>
	[Fact]
	public void StageIsFoughtToItsClearAndItsRewardsShown()
	{
		using (GameSession s = Session())
		{
			GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			account.level = 79;
			// The server holds the knight at the top hero level.
			account.heroes[0] = new { uid = 901, hero_table_id = 1001, level = 80, skill_list = new System.Collections.Generic.Dictionary<int, int> { { 1101, 1 } } };
			StartKnightStage(s, (name, body) =>
			{
				if (name == "invasionboss_trigger")
				{
					// No invasion boss comes out after this stage.
					return new S2C_ReqHasInvasionBoss { result = 1 };
				}
				if (name != "adv_clear")
				{
					return null;
				}
				// The clear's exp raises the account, which the server records and reports as a
				// change before the clear's result.
				account.level = 80;
				s.Server.Push("user_infochange", new S2C_UserInfoChange { level = 80, exp = 0, prevLevelExp = 7900, nextLevelExp = 8000 });
				return new S2C_AdvClear
				{
					advClearResult = (int)AdvClearResult.kAdvClearSuccess,
					getExp = 30,
					getGold = 200,
					starRating = 3,
					reward_items = Enumerable.Range(0, 5).Select(i => new RewardItems { itemType = "item", itemID = 9002, itemCount = 1, uid = 10 + i }).ToArray()
				};
			});
			int gold = UserInfo.Instance.UserInfoData.gold;
			// The stage's slime and its boss, made from the stage's rows.
			Assert.Equal(new[] { false, true }, UnityEngine.Object.FindObjectsOfType<MonsterCharacter>().Select(m => m._isBoss).OrderBy(b => b));

			Assert.Equal(901, ((HeroCharacter)PlayerManager.Instance.GetPlayCharacter())._heroInfo.uid);
			AdvQuestUI.Instance.OnToggleAuto();
			// The knight's blows land through its attack clip's event, as Fight raises it.
			Fight(s, () => s.Count("adv_clear") > 0);
			// The knight's party slot: its level, and its exp against level 81's row.
			PartyHeroSlot slot = AdvQuestUI.Instance._partyHeroSlot[0];
			Assert.Equal("Lv.80", slot._label_Level.text);
			Assert.Equal("0%", slot._label_Exp.text);
			JObject clear = s.Request("adv_clear");
			// What the fight produced: the slime and the boss killed, no hero lost.
			Assert.True((bool)clear["is_clear"]);
			Assert.Equal(1, (int)clear["teamNumber"]);
			Assert.Equal(1, (int)clear["killMonster"]);
			Assert.Equal(1, (int)clear["killBoss"]);
			Assert.Equal(1, (int)clear["killMonsterDic"]["1091"]);
			Assert.Equal(0, (int)clear["nDeadHeroCount"]);
			Assert.Equal(40, (int)clear["getExp"]);
			Assert.Equal(10002, UserInfo.Instance.UserInfoData.adv_clear_index);

			Assert.True(s.RunUntil(() => AdvQuestClear.Instance != null && AdvQuestClear.Instance.gameObject.activeSelf));
			Assert.Equal(3, UserInfo.Instance.UserInfoData.GetQuestInfo(10002).starLevels);
			Assert.Equal(gold + 200, UserInfo.Instance.UserInfoData.gold);
			Assert.Equal(Enumerable.Repeat(9002, 5), AdvQuestClear.Instance._itemID);

			// The three cards the stars allow, tapped once shuffled; OK shows the result, whose OK
			// goes back to the adventure lobby.
			AdvQuestClear cards = AdvQuestClear.Instance;
			Assert.True(s.RunUntil(() => cards._itemBox[0].GetComponent<UIButton>().isEnabled));
			foreach (QuestRandomBox card in cards._itemBox.Take(3))
			{
				card.OnRandomBoxClick();
			}
			Assert.True(s.RunUntil(() => cards._okButton.gameObject.activeSelf));
			cards.OnOkButtonClick();
			Assert.Equal("80", AdvQuestResultUI.Instance._label_Account_Level.text);
			// The knight's result slot, its exp against level 81's row.
			Assert.Equal("Lv.80 (0%)", AdvQuestResultUI.Instance.instanceList.Single().GetComponent<AdvQuestResultHeroSlot>()._label_HeroExp.text);
			AdvQuestUI.Instance.GoBack();
			AnimationEvent2 effect = AccountLevelUpEffect.Instance._effectObj.GetComponent<AnimationEvent2>();
			Assert.True(s.RunUntil(() => effect.gameObject.activeSelf), string.Join("\n", s.Exceptions));
			// The effect's clip raises its events, as the clip would: the levels, then the box.
			effect.SetAccountLevelImage();
			Assert.Equal("80", effect._label_Account_Level_After.text);
			effect.EndEffect();
			AccountLevelUpUI box = MessageBoxUI.Instance._accountLevelUpBox.GetComponent<AccountLevelUpUI>();
			Assert.True(s.RunUntil(() => box.label_Jewel.text != string.Empty));
			Assert.Equal(string.Format(Say("Account_Text_Key"), AccountLevelTable.GetAccountLevelTableDataFromLevel(80).GetKeyCount), box.label_Jewel.text);
			// Past level 20 the box shows the key reward alone.
			Assert.False(box.reward_Item02.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The knight wearing both pieces of the guard set fights with the set's 5000 attack.
	/// </summary>
	[Fact]
	public void AFullSetAddsItsBonusInBattle()
	{
		using (GameSession s = Session())
		{
			GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			account.heroes[0] = new { uid = 901, hero_table_id = 1001, level = 1, weapon_id = 701, armor_id = 702, skill_list = new System.Collections.Generic.Dictionary<int, int> { { 1101, 1 } } };
			Answer(s, (name, body) => name == "item_inven"
				? new S2C_Item_Inven { item_inven_count = 50, item = new[] { new ItemInfo { uid = 701, item_table_id = 5101, stack_count = 1 }, new ItemInfo { uid = 702, item_table_id = 5102, stack_count = 1 } } } : null);
			ItemInven.Instance.Send_C2S_Item_Inven();
			StartKnightStage(s, (name, body) => null);
			HeroCharacter knight = (HeroCharacter)PlayerManager.Instance.GetPlayCharacter();
			Assert.True(knight.GetAttackPoint(null) > 5000);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The exp potion in the bag, picked on stage 1-2's ready screen (its row's kEXP_RATE, 15000),
	/// raises the run's exp by half: the knight's clear sends the stage's 40 as 60.
	/// </summary>
	[Fact]
	public void AnExpPotionPickedForAStageRaisesItsExp()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) => name == "item_inven" ? new S2C_Item_Inven { item_inven_count = 50, item = new[] { new ItemInfo { uid = 801, item_table_id = 8061, stack_count = 1 } } } : null);
			ItemInven.Instance.Send_C2S_Item_Inven();
			StartKnightStage(s, (name, body) => name == "invasionboss_trigger" ? new S2C_ReqHasInvasionBoss { result = 1 } : null, () =>
			{
				HeroUIStateAdv.Instance._portionPositions[5].GetComponentInChildren<HeroPortionCard>().OnClickCard();
				Assert.True(HeroUIStateAdv.Instance._selectArrows[5].gameObject.activeSelf);
			});
			Assert.Equal(801, (int)s.Request("adv_start")["portion_uids"][0]);
			AdvQuestUI.Instance.OnToggleAuto();
			// The knight's blows land through its attack clip's event, as Fight raises it.
			Fight(s, () => s.Count("adv_clear") > 0);
			Assert.Equal(60, (int)s.Request("adv_clear")["getExp"]);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A hero swapped in battle: the party slot of the hero swapped out shows its swap
	/// cooldown, its shade and its count, while the cooldown runs.
	/// </summary>
	[Fact]
	public void ASwappedOutHeroShowsItsSwapCooldown()
	{
		using (GameSession s = Session())
		{
			StartKnightStage(s, (name, body) => null, null, 902);
			PartyHeroSlot knight = AdvQuestUI.Instance._partyHeroSlot[0];
			// The start banner's end picks the knight: its slot is enlarged.
			Assert.True(s.RunUntil(() => knight.transform.localScale.x > 1f), string.Join("\n", s.Exceptions));
			Assert.False(knight._coolTimeLabel.gameObject.activeSelf);

			AdvQuestUI.Instance._partyHeroSlot[1].OnHeroSlotClick();
			Assert.Equal(902, ((HeroCharacter)PlayerManager.Instance.GetPlayCharacter())._heroInfo.uid);
			s.Frames(2);
			Assert.True(knight._coolTimeSprite.gameObject.activeSelf && knight._coolTimeLabel.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A stage lost: the slime's blows fell the account's knight, and the fail box's OK ends
	/// the run and shows the lost stage's result with a tip from the failed-battle tips.
	/// </summary>
	[Fact]
	public void AStageLostShowsItsResultWithATip()
	{
		using (GameSession s = Session())
		{
			StartKnightStage(s, (name, body) => null);

			// On auto the knight walks to the slime. The slime's blows land through its attack clip's
			// event, which the test raises as the clip would; the knight's are not raised.
			AdvQuestUI.Instance.OnToggleAuto();
			int frame = 0;
			Assert.True(s.RunUntil(() =>
			{
				if (++frame % 5 == 0)
				{
					foreach (MonsterCharacter monster in UnityEngine.Object.FindObjectsOfType<MonsterCharacter>().Where(m => m.gameObject.activeSelf))
					{
						monster.GetComponent<CharacterAnimationEvent>().SetAnimationEvent(AnimationEventType.kAttack);
					}
				}
				return AdvQuestFail.Instance.gameObject.activeSelf;
			}, 60), string.Join("\n", s.Exceptions));
			AdvQuestFail.Instance.OnOkButtonClick();
			AdvQuestResultUI result = AdvQuestResultUI.Instance;
			Assert.True(result.gameObject.activeSelf && result._failPanel.activeSelf && !result._successPanel.activeSelf);
			AdvQuestTipUI tip = result._result_Tip_UI;
			FailedTipTableData shown = FailedTipTable.Instance.Table.Single(t => t.Title == tip._label_Tip_Title.text);
			Assert.Equal(shown.TipNumber.ToString("D2"), tip._label_Tip_Number.text);
			Assert.Equal(shown.Description, tip._label_Tip_Description.text);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A stage quit from the back button's box, with a party whose second slot is empty (the
	/// knight, then the archer and a second archer at level 3): the run is sent as failed and each
	/// hero is set back to the exp and level it started the stage with, its own and no other's.
	/// </summary>
	[Fact]
	public void AStageQuitSetsEachHeroBackToItsOwnStart()
	{
		using (GameSession s = Session())
		{
			GameServer.Account account = s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			account.heroes = account.heroes.Append(new { uid = 903, hero_table_id = 1002, level = 3, exp = 7, skill_list = new System.Collections.Generic.Dictionary<int, int> { { 1102, 1 } } }).ToArray();
			StartKnightStage(s, (name, body) => null, null, 0, 902, 903);
			Assert.Equal(3, PlayerManager.Instance.Hero.Count);
			// The battle overlay, with its back button, shows once the opening camera has played.
			Assert.True(s.RunUntil(() => AdvQuestUI.Instance.gameObject.activeInHierarchy), string.Join("\n", s.Exceptions));

			AdvQuestUI.Instance.OnBackButtonClick();
			ExitMessageBoxUI exit = ExitMessageBoxUI.Instance;
			Assert.True(exit.gameObject.activeSelf);
			exit._okButtonMessage.SendMessage("OnClick");
			Assert.True(QuestManager.Instance.IsQuestFail);
			Assert.Equal(new[] { 1, 1, 3 }, new[] { 901, 902, 903 }.Select(uid => HeroInven.Instance.GetHeroInfo(uid).level));
			Assert.Equal(new[] { 0, 0, 7 }, new[] { 901, 902, 903 }.Select(uid => HeroInven.Instance.GetHeroInfo(uid).exp));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The sweep: on the ready screen of a stage won with three stars, the sweep button with
	/// a sweep ticket and the keys sends the stage and one run; the server's reply sets the keys
	/// left and the sweep's reward cards are dealt without a battle.
	/// </summary>
	[Fact]
	public void AWonStageIsSweptForItsRewards()
	{
		using (GameSession s = Session())
		{
			Answer(s, (name, body) =>
				name == "item_inven" ? new { item_inven_count = 50, item = new[] { new { uid = 7, item_table_id = 3501, stack_count = 2 } } }
				// No invasion boss comes out after this stage.
				: name == "invasionboss_trigger" ? new S2C_ReqHasInvasionBoss { result = 1 }
				: name == "adv_wipeout" ? new S2C_WipeOut
				{
					result = 0,
					advPlayPoint = 55,
					getExp = 30,
					getGold = 200,
					wipeOutReward = Enumerable.Range(0, 5).Select(i => new WipeOutReward { itemType = "item", itemID = 9002, itemCount = 1 }).ToArray()
				} : (object)null);
			AddHeroScreens();
			AddStory();
			AddStageScreens();
			OpenAdventure(s, 10002, new QuestInfo { questID = 10002, starLevels = 3 });
			ItemInven.Instance.Send_C2S_Item_Inven();
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetWipeOutTicket() == 2));
			QuestStagePanel.Instance._stageButton[1].OnQuestButtonClick();
			Assert.True(HeroUIStateAdv.Instance._uiAdv.activeSelf);

			AdvWipeOut.Instance.OnClickWipeOut();
			JObject sweep = s.Request("adv_wipeout");
			Assert.Equal(10002, (int)sweep["questID"]);
			Assert.Equal(1, (int)sweep["wipeOutTimes"]);
			// The reply sets the keys left (the user info the client then asks for answers as before).
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.adv_play_point == 55));
			// The cards are picked by themselves (three stars' worth), then the result screen shows
			// the won stage with the sweep's exp.
			Assert.True(s.RunUntil(() => AdvQuestResultUI.Instance != null && AdvQuestResultUI.Instance.gameObject.activeSelf));
			Assert.True(AdvQuestUI.Instance._bWipeOut);
			Assert.Equal("30", AdvQuestResultUI.Instance._label_Success_GetExp.text);
			Assert.Equal(Enumerable.Repeat(9002, 3), AdvQuestClear.Instance.getItemIDList);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The sweep's rule: ten runs need ten tickets, so with two the ten-times button says so and
	/// asks nothing.
	/// </summary>
	[Fact]
	public void TenSweepsNeedTenTickets()
	{
		using (GameSession s = Session())
		{
			string noTickets = Say("WipeOutKeyNotEnough");
			Answer(s, (name, body) => name == "item_inven" ? new { item_inven_count = 50, item = new[] { new { uid = 7, item_table_id = 3501, stack_count = 2 } } } : null);
			AddHeroScreens();
			OpenAdventure(s, 10002, new QuestInfo { questID = 10002, starLevels = 3 });
			ItemInven.Instance.Send_C2S_Item_Inven();
			Assert.True(s.RunUntil(() => ItemInven.Instance.GetWipeOutTicket() == 2));
			QuestStagePanel.Instance._stageButton[1].OnQuestButtonClick();

			AdvWipeOut.Instance.OnClickWipeOutTen();
			Assert.Equal(noTickets, MessageBoxUI.Instance._message.text);
			s.Frames(3);
			Assert.Equal(0, s.Count("adv_wipeout"));
			Assert.Empty(s.Exceptions);
		}
	}
}
