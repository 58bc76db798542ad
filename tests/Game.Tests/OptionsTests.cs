using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The options screen (settings, push, country and language, codes), help and the
/// tutorial.
/// </summary>
public class OptionsTests
{
	static UIToggle[] Toggles(GameObject parent, string name, int count, int group)
	{
		UIToggle[] toggles = new UIToggle[count];
		for (int i = 0; i < count; i++)
		{
			toggles[i] = Scenes.Add<UIToggle>(parent, name + i, t => t.group = group);
		}
		return toggles;
	}

	/// <summary>
	/// The options window as the UI scene holds it (each option's toggles a group, the message
	/// boxes, the option list, the country slot prefab).
	/// </summary>
	static GameOptionsUI Options()
	{
		GameObject slot = Screens.Prefab<GameOptionSlotRegion>("GameOptionSlotRegion");
		return Scenes.Add<GameOptionsUI>(UIManager.Instance._nguiLayerUIRoot.gameObject, "GameOptionsUI", ui =>
		{
			GameObject go = ui.gameObject;
			ui._toggleOptionGraphic = Toggles(go, "Graphic", 3, 1);
			ui._toggleOptionFrame = Toggles(go, "Frame", 3, 2);
			ui._toggleOptionBgm = Toggles(go, "Bgm", 2, 3);
			ui._toggleOptionSound = Toggles(go, "Sound", 2, 4);
			ui._toggleOptionScreen = Toggles(go, "Screen", 2, 5);
			ui._toggleOptionAlertPush = Toggles(go, "AlertPush", 2, 6);
			ui._toggleOptionAlertPushGameServer = Toggles(go, "AlertPushGameServer", 2, 7);
			ui._toggleOptionAlertEndBattle = Toggles(go, "AlertEndBattle", 2, 8);
			ui._toggleOptionJoyStick = Toggles(go, "JoyStick", 2, 9);
			ui._msgBoxObjType = new GameObject[8];
			for (int i = 0; i < 8; i++)
			{
				ui._msgBoxObjType[i] = Scenes.Inactive(go, "MsgBox" + i);
			}
			ui.Lbl_options = Screens.Children<UILabel>(go, "OptionLabel", 15);
			ui.Sprite_options = Screens.Children<UISprite>(go, "Option", 15);
			ui.accountPanel = Scenes.Add<mycardWebUI>(go, "AccountPanel");
			ui._prefabMsgCountrySlot = slot;
		});
	}

	/// <summary>
	/// The options window opens from the lobby; quality (after its confirm box), frame rate,
	/// music, sleep, end-of-battle alert and joystick are set at once and kept in PlayerPrefs, a
	/// cancelled quality change keeps the old one, and the window shows the kept settings when it
	/// opens again.
	/// </summary>
	[Fact]
	public void GameSettingsAreAppliedAndKept()
	{
		using (GameSession s = new GameSession())
		{
			GameOptionsUI ui = Options();
			TownLobbyUI.Instance.OnStartGameOption();
			Assert.True(ui.gameObject.activeSelf);

			ui._toggleOptionGraphic[2].value = true;
			ui.OnQualityHigh();
			Assert.True(ui._msgBoxObjType[7].activeSelf);
			ui.OnQualityChange();
			Assert.Equal(2, PlayerPrefs.GetInt("Quality"));
			Assert.Equal(2, QualitySettings.GetQualityLevel());
			ui._toggleOptionGraphic[0].value = true;
			ui.OnQualityLow();
			ui.OnQualityDontChange();
			Assert.Equal(2, PlayerPrefs.GetInt("Quality"));
			Assert.True(ui._toggleOptionGraphic[2].value);

			ui._toggleOptionFrame[0].value = true;
			ui.OnTargetFpsLow();
			Assert.Equal(15, Application.targetFrameRate);
			ui._toggleOptionBgm[0].value = true;
			ui.OnBGMTurnOff();
			ui._toggleOptionScreen[0].value = true;
			ui.OnScreenTurnOff();
			Assert.Equal(-2, Screen.sleepTimeout);
			ui._toggleOptionAlertEndBattle[1].value = true;
			ui.OnAlertEndBattleOn();
			ui.OnJoystickStateChange(false);
			Assert.Equal(15, PlayerPrefs.GetInt("TargetFPS"));
			Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
			Assert.Equal(-2, PlayerPrefs.GetInt("ScreenSleep"));
			Assert.Equal(1, PlayerPrefs.GetInt("AlertEndBattle"));
			Assert.Equal(0, PlayerPrefs.GetInt("IsJoystick"));

			ui.Hide();
			foreach (UIToggle toggle in ui.GetComponentsInChildren<UIToggle>(true))
			{
				toggle.value = false;
			}
			ui.Show();
			Assert.True(ui._toggleOptionGraphic[2].value);
			Assert.True(ui._toggleOptionFrame[0].value);
			Assert.True(ui._toggleOptionBgm[0].value);
			Assert.True(ui._toggleOptionScreen[0].value);
			Assert.True(ui._toggleOptionAlertEndBattle[1].value);
		}
	}

	/// <summary>
	/// The game server's push switch starts from the login's ui_push and sends Change_Push
	/// once per change; the country box lists the country table, and a picked country is kept and
	/// sent; a picked language is kept and restarts the game.
	/// </summary>
	[Fact]
	public void PushCountryAndLanguageAreSentAndKept()
	{
		using (GameSession s = new GameSession())
		{
			GameOptionsUI ui = Options();
			ui.Show();
			Assert.True(ui._toggleOptionAlertPushGameServer[0].value);

			ui._toggleOptionAlertPushGameServer[1].value = true;
			ui.OnAlertPushGameServerOn();
			ui.OnAlertPushGameServerOn();
			Assert.True((bool)s.Request("change_push")["on_off"]);
			ui._toggleOptionAlertPushGameServer[0].value = true;
			ui.OnAlertPushGameServerOff();
			Assert.False((bool)s.Request("change_push", 1)["on_off"]);
			Assert.Equal(2, s.Count("change_push"));

			ui.MsgBoxForContry();
			Assert.True(ui._msgBoxObjType[5].activeSelf);
			Assert.Equal(Table<CountryTableData>.Count, GameOptionSlotRegion.SlotList.Count);
			GameOptionSlotRegion japan = GameOptionSlotRegion.SlotList.Find(slot => slot._lblRegion.text == "Japan");
			japan.OnClick();
			ui.OnCountrySet();
			Assert.Equal((int)CountryTypeEnum.kJapan, (int)s.Request("changecountry")["country"]);
			Assert.Equal(CountryTypeEnum.kJapan, CountryManager.GetCountry());

			ui.MsgBoxForLanguage();
			GameOptionSlotRegion.SlotList.Find(slot => slot._lblRegion.text == "Chinese").OnClick();
			ui.OnLanguageSet();
			Assert.Equal(LanguageEnum.kChinese, LanguageManager.GetLanguage());
			Assert.Equal("Resources/XML/Chinese/", LanguageManager.GetXmlPath());
			Assert.True(s.RunUntil(() => Application.loadedLevel == 0, 5));
		}
	}

	/// <summary>
	/// A gift code goes out as Activity_PackageCode and its result is shown; an empty code
	/// sends nothing and says so.
	/// </summary>
	[Fact]
	public void AGiftCodeIsSentAndItsResultShown()
	{
		using (GameSession s = new GameSession())
		{
			s.Server.Reply = (name, body) => name == "activity_packagecode"
				? new S2C_ActivityPackageCode { result = (string)body["package_code"] == "2024GIFT" ? (int)ActivityPackageResult.kSuccess : (int)ActivityPackageResult.kUselessCoupon }
				: null;
			GameOptionsUI ui = Options();
			ui.Show();

			ui.OnCouponClick();
			Assert.True(ui._msgBoxObjType[3].activeSelf);
			ui.OnClickCouponOK();
			Assert.True(ui._msgBoxObjType[2].activeSelf);
			Assert.Equal("Please enter a code", ui._lblMsgComMain.text);

			ui.OnCouponClick();
			ui._inputMsgCouponCode.value = "2024GIFT";
			ui.OnClickCouponOK();
			Assert.Equal("2024GIFT", (string)s.Request("activity_packagecode")["package_code"]);
			Assert.True(s.RunUntil(() => MessageBoxUI.Instance._message.text == "The gift has been sent to your mailbox"));
			MessageBoxUI.Instance.OnCloseButtonClick();

			ui.OnCouponClick();
			ui._inputMsgCouponCode.value = "1111";
			ui.OnClickCouponOK();
			s.Request("activity_packagecode", 1);
			Assert.True(s.RunUntil(() => ui._lblMsgComMain.text == "This code is no longer valid"));
		}
	}

	/// <summary>
	/// The lobby's long help button opens the dragon help; a tab shows its three questions
	/// and each answer's lines joined until the first missing line.
	/// </summary>
	[Fact]
	public void TheLongHelpJoinsEachAnswersLines()
	{
		using (GameSession s = new GameSession())
		{
			GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
			HelpUI_long help = Scenes.Add<HelpUI_long>(ngui, "HelpUI_long", ui =>
			{
				ui._txtHelpTags = Screens.Children<UILabel>(ui.gameObject, "Tag", 3);
				ui._txtHelpSubTitles = Screens.Children<UILabel>(ui.gameObject, "Question", 3);
				ui._txtHelpDetails = Screens.Children<UILabel>(ui.gameObject, "Answer", 3);
			});

			TownLobbyUI.Instance.OnHelpLongButtonClick();
			Assert.True(help.gameObject.activeSelf);
			s.Frames(1);
			help.OnClickTag2();
			Assert.Equal(HelpUI_long.HelpTagType.kResource, help._tagType);
			Assert.Equal("How do I get ore?", help._txtHelpSubTitles[0].text);
			Assert.Equal("The mine makes it.\nCollect it from the mine's icon.", help._txtHelpDetails[0].text);
			Assert.Equal("How do I get wood?", help._txtHelpSubTitles[1].text);
			Assert.Equal("The lumber mill makes it.", help._txtHelpDetails[1].text);
		}
	}

	/// <summary>
	/// A help button opens the help on its page: the main categories list with the page's
	/// category picked, its group's pages list with the page picked, and the page's text shows; a
	/// main category opens its first page.
	/// </summary>
	[Fact]
	public void HelpOpensOnItsPageAndACategoryOnItsFirstPage()
	{
		using (GameSession s = new GameSession())
		{
			GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
			HelpUI help = Scenes.Add<HelpUI>(ngui, "HelpUI", ui =>
			{
				ui._mainSlotPrefab = Screens.Prefab<HelpMainCategorySlot>("HelpMainCategorySlot");
				ui._subSlotPrefab = Screens.Prefab<HelpSubCategorySlot>("HelpSubCategorySlot");
				ui._helpImage = Scenes.Add<DownloadSprite>(ui.gameObject, "HelpImage");
			});
			HelpEnableObject button = Scenes.Add<HelpEnableObject>(ngui, "HelpButton", b => b._helpTableID = 102);

			button.PlayView();
			Assert.True(help.gameObject.activeSelf);
			HelpMainCategorySlot[] mains = help.GetComponentsInChildren<HelpMainCategorySlot>(false);
			Assert.Equal(new[] { 100, 200 }, Array.ConvertAll(mains, m => m.GetID()));
			Assert.True(mains[0]._spriteSelect.gameObject.activeSelf);
			Assert.False(mains[1]._spriteSelect.gameObject.activeSelf);
			HelpSubCategorySlot[] subs = help.GetComponentsInChildren<HelpSubCategorySlot>(false);
			Assert.Equal(new[] { 101, 102 }, Array.ConvertAll(subs, m => m.GetID()));
			Assert.True(s.RunUntil(() => help._helpDescription.text == "Clear stages to move on in the adventure.", 2));

			mains[1].OnClickSlot();
			Assert.True(mains[1]._spriteSelect.gameObject.activeSelf);
			Assert.True(s.RunUntil(() => help._helpDescription.text == "Buildings make materials over time.", 2));
			Assert.Single(help.GetComponentsInChildren<HelpSubCategorySlot>(false));
		}
	}

	/// <summary>
	/// With the tutorial on (the scene's setting) a new account has every step to play; the
	/// second skip question's yes skips it: Tutorial_Skip goes out with scenario 100, every step
	/// counts as done and the progress is kept.
	/// </summary>
	[Fact]
	public void SkippingTheTutorialClearsEveryStep()
	{
		using (GameSession s = new GameSession())
		{
			TutorialUI tutorial = Tutorial();
			Assert.True(tutorial.IsTutorial());
			Assert.False(tutorial.IsClearTutorial());

			tutorial.OnTutorialSkipSecondQuestion();
			Assert.Same(Main.Instance.gameObject, MessageBoxUI.Instance._okButtonMessage.target);
			MessageBoxUI.Instance._okButtonMessage.gameObject.SendMessage("OnClick");
			MessageBoxUI.Instance.OnCloseButtonClick();

			Assert.Equal(100, (int)s.Request("tutorial_skip")["scenarioStep"]);
			Assert.False(tutorial.IsTutorial());
			Assert.True(tutorial.IsClearTutorial());
			Assert.Equal("100", PlayerPrefs.GetString("TutorialScenario"));
		}
	}

	static bool Reported(GameSession s, int scenario)
	{
		lock (s.Server.Received)
		{
			return s.Server.Received.Exists(r => r.Key == "tutorial" && (int)r.Value["scenarioStep"] == scenario);
		}
	}

	/// <summary>
	/// The tutorial as the UI scene holds it, with the scene's tutorial setting on.
	/// </summary>
	static TutorialUI Tutorial()
	{
		ClientSocket.Instance._isTutorial = true;
		GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
		Scenes.Add<RequestMessageUI>(ngui, "RequestMessageUI");
		return Scenes.Add<TutorialUI>(ngui, "TutorialUI");
	}

	/// <summary>
	/// The first scenario's step plays on the lobby; its end reports the scenario to the
	/// server, whose answer moves the progress on to the next scenario (kept, and read by
	/// IsClearTutorialStep); the next scenario's step then waits for its own screen (the mine's),
	/// where it plays and reports in turn.
	/// </summary>
	[Fact]
	public void ATutorialStepReportsItsScenarioAndMovesOn()
	{
		using (GameSession s = new GameSession())
		{
			s.Server.Reply = (name, body) => name == "tutorial" ? new S2C_Tutorial() : null;
			TutorialUI tutorial = Tutorial();

			tutorial.Play(TutorialUI.StartUIEnum.kTownLobbyUI, TownLobbyUI.Instance.gameObject);
			Assert.Equal(1, (int)s.Request("tutorial")["scenarioStep"]);
			Assert.True(s.RunUntil(() => ClientSocket.Instance._loginResult.tutorial == 2));
			Assert.True(ClientSocket.Instance.IsClearTutorialStep(1));
			Assert.False(ClientSocket.Instance.IsClearTutorialStep(2));
			Assert.Equal("2", PlayerPrefs.GetString("TutorialScenario"));
			Assert.True(tutorial.IsTutorial());
			s.Frames(5);
			tutorial.Play(TutorialUI.StartUIEnum.kTownLobbyUI, TownLobbyUI.Instance.gameObject);
			Assert.False(s.RunUntil(() => Reported(s, 2), 1));
			tutorial.Play(TutorialUI.StartUIEnum.kTownObjectInfoUI, TownLobbyUI.Instance.gameObject);
			Assert.True(s.RunUntil(() => Reported(s, 2)));
			Assert.True(s.RunUntil(() => ClientSocket.Instance._loginResult.tutorial == 3));
		}
	}

	/// <summary>
	/// What the UI scene holds for the story beside its managers: the request box and the town
	/// battle screen it reads.
	/// </summary>
	static void StoryScene(string level)
	{
		if (level != "UIScene")
		{
			return;
		}
		GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
		Scenes.Add<RequestMessageUI>(ngui, "RequestMessageUI");
		Scenes.Add<TownBattleUI>(ngui, "TownBattleUI");
	}

	/// <summary>
	/// With the tutorial on and its first step not cleared, the bridge to the town plays the
	/// story instead of asking for the town; with the story switched off (the shipped FirstStoryOpen
	/// 1: the build holds none of the story battles) its first step ends it at
	/// once: step 1 is reported done and the town info then brings the new player to the town.
	/// </summary>
	[Fact]
	public void WithTheStoryOffANewPlayerGoesFromTheStoryToTheTown()
	{
		using (GameSession s = new GameSession(false))
		{
			Engine.LevelLoaded += StoryScene;
			try
			{
				ClientSocket.Instance._isTutorial = true;
				Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading, 30));
				Assert.Equal(1, (int)s.Request("tutorial")["scenarioStep"]);
				List<KeyValuePair<string, JObject>> sent = s.Requests();
				int tutorial = sent.FindIndex(r => r.Key == "tutorial");
				Assert.Equal(-1, sent.FindLastIndex(tutorial, r => r.Key == "town_info"));
				Assert.True(sent.FindIndex(tutorial, r => r.Key == "town_info") > tutorial);
				Assert.False(ScenarioTutorialManager.Instance._isScenarioTutorialPlay);
				Assert.False(ScenarioTutorialManager.Instance.gameObject.activeSelf);
			}
			finally
			{
				Engine.LevelLoaded -= StoryScene;
			}
		}
	}

	/// <summary>
	/// The prologue plays its rows from the first: a text row fades its line in on its
	/// label, a clear row hides the lines after the text row's wait, and past the last row it
	/// starts over, now marked as looping.
	/// </summary>
	[Fact]
	public void TheProloguePlaysItsRowsAndStartsOver()
	{
		using (GameSession s = new GameSession())
		{
			PrologueUI prologue = Scenes.Add<PrologueUI>(null, "PrologueUI", ui => ui._labels = Screens.Children<UILabel>(ui.gameObject, "Line", 2));

			prologue.Show();
			Assert.True(prologue._labels[0].gameObject.activeSelf);
			Assert.Equal("Long ago, the towns of the valley stood in peace.", prologue._labels[0].text);
			Assert.False(prologue._skipButton.activeSelf);
			Assert.False(prologue.LoopPlay);
			Assert.True(s.RunUntil(() => !prologue._labels[0].gameObject.activeSelf, 5));
			Assert.True(s.RunUntil(() => prologue.LoopPlay, 5));
			Assert.True(prologue._labels[0].gameObject.activeSelf);
		}
	}

	/// <summary>
	/// The options list's three law entries open the licence screen on their own text; the
	/// account entry, with the platform's account display off, opens the game's ID binding screen
	/// and leaves the options.
	/// </summary>
	[Fact]
	public void TheLawEntriesShowTheirTextsAndTheAccountEntryTheBinding()
	{
		using (GameSession s = new GameSession())
		{
			GameObject ngui = UIManager.Instance._nguiLayerUIRoot.gameObject;
			LicenesUI licences = Scenes.Add<LicenesUI>(ngui, "LicenesUI");
			IDBindingUI binding = Scenes.Add<IDBindingUI>(ngui, "IDBindingUI");
			TownLobbyUI.Instance.UIBinding = binding;
			binding.Hide();
			GameOptionsUI ui = Options();
			ui.Show();

			ui.OnClickOption7();
			Assert.True(licences.gameObject.activeSelf);
			Assert.Equal("Privacy policy", licences._textLabel.text);
			ui.OnClickOption8();
			Assert.Equal("Payment terms", licences._textLabel.text);
			licences.Hide();

			ui.OnClickOption4();
			Assert.True(binding.gameObject.activeSelf);
			Assert.False(ui.gameObject.activeSelf);
		}
	}
}
