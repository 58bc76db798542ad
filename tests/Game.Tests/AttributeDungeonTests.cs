using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Screens;

/// <summary>
/// The attribute dungeon of the day, from the PvP mode screen, and the story dialogue that
/// plays around a stage.
/// </summary>
public class AttributeDungeonTests
{
	/// <summary>
	/// The screens of an attribute stage start: the hero and adventure screens, and the dungeon's
	/// map with its four stage buttons (three stars each) and their names, as the UI scene holds it.
	/// </summary>
	static AttributeBattleUI OpenDungeon(GameSession s, params QuestInfo[] stars)
	{
		Answer(s, (name, body) =>
			name == "adv_friendlist" ? new S2C_AdvFriendList { friends = new AdvFriendInfo[0] }
			: name == "adv_start" ? new S2C_AdvStart { advStartResult = (int)AdvStartResult.kAdvStartSuccess, advIdx = (int)body["advIdx"] }
			: name == "adv_clear" ? new S2C_AdvClear
			{
				advClearResult = (int)AdvClearResult.kAdvClearSuccess,
				getExp = 30,
				getGold = 100,
				starRating = 2,
				reward_items = Enumerable.Range(0, 5).Select(i => new RewardItems { itemType = "item", itemID = 9002, itemCount = 1, uid = 10 + i }).ToArray()
			} : (object)null);
		AddHeroScreens();
		StageArt();
		AddStory();
		AddStageScreens();
		Progress(s, 10001, QuestManager.FIRST_ELITE_QUEST_INDEX, stars);
		GiveHero(s);
		AddBattleBase();
		AddQuestLobby();
		AttributeBattleUI ui = Scenes.Add<AttributeBattleUI>(Ngui, "AttributeBattleUI", a =>
		{
			a.Btns_Stage = Enumerable.Range(0, 4).Select(i => Scenes.Add<AttributeBattleSlotUI>(a.gameObject, "Stage" + i, b => b.Obj_Star = Objects(b.gameObject, "Star", 3)).gameObject).ToArray();
			a.Lbls_Stage = Children<UILabel>(a.gameObject, "StageName", 4).Select(l => l.gameObject).ToArray();
		});
		s.Frames(1);
		// The mode screen's Show lays out the day's page before the dungeon's button opens it (its
		// other modes are the PvP tests' and need their own rows).
		ui.Setup((int)GameUtil.GetDayOfWeek());
		PvpModeUI.Instance.OnClickAttributeBattle();
		return ui;
	}

	/// <summary>
	/// The day's first attribute quest id: Monday's page is the first, Sunday's the last.
	/// </summary>
	static int Today { get { return 82001 + 10 * (((int)GameUtil.GetDayOfWeek() + 6) % 7); } }

	/// <summary>
	/// The dungeon button opens the day's page of four stages with the stars the player has;
	/// a stage's start opens its ready screen with the keys that stage takes (the second stage's
	/// eight, which no other stage of the day or the common stages take), and the start sends the
	/// stage and loads its scene, where the party fights the stage to its clear and the result
	/// shows the server's stars.
	/// </summary>
	[Fact]
	public void TheDaysStageStartsFromTheDungeon()
	{
		using (GameSession s = Session())
		{
			AttributeBattleUI ui = OpenDungeon(s, new QuestInfo { questID = Today, starLevels = 2 });
			Assert.True(ui.gameObject.activeSelf);
			Assert.False(PvpModeUI.Instance.gameObject.activeSelf);
			string day = GameUtil.GetDayOfWeek().ToString();
			Assert.Equal(day + " trial", ui.Lbl_StageName.text);
			Assert.Equal(Enumerable.Range(1, 4).Select(i => day + " trial " + i), ui.Lbls_Stage.Select(l => l.GetComponent<UILabel>().text));
			Assert.Equal(new[] { true, true, false }, ui.Btns_Stage[0].GetComponent<AttributeBattleSlotUI>().Obj_Star.Select(o => o.activeSelf));

			ui.Btns_Stage[1].GetComponent<AttributeBattleSlotUI>().OnClickStart();
			Assert.False(ui.gameObject.activeSelf);
			Assert.Equal(QuestType.Attribute, QuestManager.Instance.questType);
			Assert.True(HeroUIStateAdv.Instance._uiAdv.activeSelf);
			Assert.Equal("-8", HeroUIStateAdv.Instance._keyMinusLable.text);
			HeroUIStateAdv.Instance.OnClickStarAdv();
			s.Request("adv_friendlist");
			Assert.True(s.RunUntil(() => AdvFriendListUI.Instance.gameObject.activeSelf));
			AdvFriendListUI.Instance.OnAdvStartButtonClick();
			Assert.Equal(Today + 1, (int)s.Request("adv_start")["advIdx"]);
			Assert.True(s.RunUntil(() => Application.loadedLevelName == "Quest_Attribute"));
			Assert.True(s.RunUntil(() => QuestManager.Instance.IsLoadQusetComplete), string.Join("\n", s.Exceptions));

			AdvQuestUI.Instance.OnToggleAuto();
			AdventureTests.Fight(s, () => s.Count("adv_clear") > 0);
			JObject clear = s.Request("adv_clear");
			Assert.Equal(1, (int)clear["killBoss"]);
			Assert.True(s.RunUntil(() => AdvQuestClear.Instance != null && AdvQuestClear.Instance.gameObject.activeSelf));
			Assert.Equal(2, UserInfo.Instance.UserInfoData.GetQuestInfo(Today + 1).starLevels);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// The story after the forest's first stage: its dialogue plays line by line, speaker by
	/// speaker, and its skip ends it; it is shown once on a device.
	/// </summary>
	[Fact]
	public void TheStoryDialoguePlaysLineByLineAndSkips()
	{
		using (GameSession s = Session())
		{
			Progress(s, 10001, QuestManager.FIRST_ELITE_QUEST_INDEX);
			AddBattleBase();
			AddQuestLobby();
			AdvScenarioUI story = AddStory();
			PlayerPrefs.DeleteKey("ShowAdvScenario_10001_kAdventureClear");
			QuestManager.Instance.questType = QuestType.Common;
			QuestManager.Instance.SetCurQuestID(0, 0);

			story.PlayStart(AdvScenarioConditionType.kAdventureClear);
			Assert.True(story.gameObject.activeSelf && story._dialogObj.activeSelf && story._button_Skip.gameObject.activeSelf);
			Assert.Equal("Elder", story._label_LeftName.text);
			Assert.Equal("The forest is quiet again.", story._label_Dialog_Text_Left.text);
			Assert.False(story._sprite_RightImg.gameObject.activeSelf);
			story.SendMessage("OnDialogClick");
			Assert.Equal("But the slimes will return.", story._label_Dialog_Text_Left.text);
			story.SendMessage("OnDialogClick");
			Assert.Equal("Ranger", story._label_RightName.text);
			Assert.Equal("Then we keep watch.", story._label_Dialog_Text_Right.text);
			Assert.False(story._leftNameObj.activeSelf);

			story.OnSkilButtonClick();
			Assert.False(story.gameObject.activeSelf);
			Assert.False(story._isScenarioTutorialPlay);
			story.PlayStart(AdvScenarioConditionType.kAdventureClear);
			Assert.False(story.gameObject.activeSelf);
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// An attribute stage takes its own count of keys: with one key short its start is refused
	/// with the key box and asks for no friend helpers; with just enough it goes on.
	/// </summary>
	[Fact]
	public void AStageStartNeedsTheStagesKeys()
	{
		using (GameSession s = Session())
		{
			string noKeys = Say("kNotEnoughPP");
			AttributeBattleUI ui = OpenDungeon(s);
			ui.Btns_Stage[2].GetComponent<AttributeBattleSlotUI>().OnClickStart();
			int need = Table<AttributeDungeonTableData>.GetProperty(Today + 2).NeedItemNum;

			UserInfo.Instance.UserInfoData.adv_play_point = need - 1;
			HeroUIStateAdv.Instance.OnClickStarAdv();
			Assert.Equal(noKeys, MessageBoxUI.Instance._message.text);
			s.Frames(3);
			Assert.Equal(0, s.Count("adv_friendlist"));

			UserInfo.Instance.UserInfoData.adv_play_point = need;
			HeroUIStateAdv.Instance.OnClickStarAdv();
			s.Request("adv_friendlist");
			Assert.Empty(s.Exceptions);
		}
	}
}
