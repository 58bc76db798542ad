/*
 * Lists one quest as a material source and, on click, jumps to that quest in the adventure screen.
 * Show stores the quest ID and its stage index before ClickQuestInfo runs. The click checks that
 * the previous quest is recorded and that the account level is high enough, then sets up
 * QuestManager and the stage panel for the common or elite track. Finally it hides the screen
 * named by IsMatrialModeEnum.
 */
using UnityEngine;

public class PictureBoolUISlotCompond : MonoBehaviour {
	public int				QuestId;
	/// <summary>
	/// Stage index set by Show: quest 10023 gives 22, which ClickQuestInfo reduces to a place
	/// within its chapter.
	/// </summary>
	int	idx;
	// matrialModeType
	public bool				IsMatrialMode;
	public MatrialMode		IsMatrialModeEnum;

	public enum MatrialMode
	{
		heroPic,
		heroUp,
		townUp,
		itemUp,
	}

	void Start () {

	}

	public void Hide() {
		gameObject.SetActive (false);
	}
	
	public void Show(int questId, string desc, string icon = "") {
		QuestId = questId;

		// IDs of 30000 or more leave idx at its previous value.
		if( QuestId < 20000 )
		{
			idx = (QuestId % 10000) - 1;
		}
		else if( 20000 <= QuestId && QuestId < 30000 )
		{
			idx = (QuestId % 20000) - 1;
		}

		transform.Find ("icon").GetComponent<UISprite> ().spriteName = icon;
		transform.Find ("desc").GetComponent<UILabel> ().text = desc;

	}


	public void ClickQuestInfo()
	{
		if(HeroUIStateAdv.Instance != null && QuestStagePanel.Instance._state == QuestStagePanel.QuestStageState.NORMAL)
		{
			int prevQuestId = QuestListTable.GetPrevQuestID(QuestId);

			QuestInfo prevInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(prevQuestId);

			// Quests 10001 and 20001 are exempt from the previous-quest check.
			if(prevInfo == null && QuestId != 10001 && QuestId != 20001)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
				return;
			}

			QuestTableData questData = Table<QuestTableData>.GetProperty(QuestId);

			if(questData != null && questData.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), questData.LevelLimit));
				return;
			}

			if (AdvQuestUI.Instance == null)
			{
				GameObject advQuestObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
				advQuestObj.GetComponent<AdvQuestUI>().AddPacket();
			}
			int eliteIdx = 0;
			int chapter = 0;

			// The chapter is the tens part of the stage number: 10023 gives 22 / 10 = 2, and idx
			// 22 % 20 becomes 2, the third stage of chapter 2.
			if( QuestId < 20000 )
			{
				eliteIdx = 0;
				chapter = (QuestId % 10000 - 1) / 10;
				QuestManager.Instance.questType = QuestType.Common;
				QuestLobbyUI.Instance.ChangeQuestType(QuestType.Common);
			}
			else if( 20000 <= QuestId && QuestId < 30000 )
			{
				
				if(QuestLobbyUI.Instance.CheckGotoElite(QuestId) == false)
				{
					return;
				}
				eliteIdx = 1;
				chapter = (QuestId % 20000 - 1) / 10;
				QuestManager.Instance.questType = QuestType.Elite;
				QuestLobbyUI.Instance.ChangeQuestType(QuestType.Elite);
			}

			// Chapter 0 skips the modulo, which would otherwise divide by zero, and its idx is
			// already below 10.
			if(chapter > 0)	idx %= chapter * 10;

			QuestStagePanel.Instance.SetStage(chapter, eliteIdx);
			QuestManager.Instance.SetCurQuestID(QuestStagePanel.Instance.GetStageIdx(), idx);
			QuestManager.Instance.CurCurQuestID = QuestId;

			QuestManager.Instance.SetCurQuestInfo();

			if(AdvWipeOut.Instance)	AdvWipeOut.Instance.OnEnable();

			// Runs after the current quest is set. With stage index 2 and idx 2, an elite quest
			// needs an adv_clear_index of at least 10023.
			if(QuestManager.Instance.questType == QuestType.Elite && QuestStagePanel.Instance.GetStageIdx() * 10 + 10001 + idx > UserInfo.Instance.UserInfoData.adv_clear_index)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MustCommonLevelUnLock"));
				return;
			}

			

			HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdv);
			HeroUIStateAdv.Instance.OnClickQuestButton(idx);
			// heroUp and itemUp both return to the same top-bar state, but each hides a different
			// screen first.
			switch(IsMatrialModeEnum)
			{
				case MatrialMode.townUp:
					TownObjectInfoUI.Instance.Hide();
					TownObjectUpgradeUI.Instance.Hide();
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownUpgradeCompoundUI);
					break;
				case MatrialMode.heroPic:
					PictureBookUI.Instance.Hide();
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroPictureCompound);
					break;
				case MatrialMode.heroUp:
					HeroUIUP.Instance.Hide();
					TownPositionInfo.Instance.ShowHeroBG();
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUpCompound);
					break;
				case MatrialMode.itemUp:
					HeroUIStateUpStar.Instance.Hide();
					TownPositionInfo.Instance.ShowHeroBG();
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUpCompound);
					break;
			}
		}
	}

}
