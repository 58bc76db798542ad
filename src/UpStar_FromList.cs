/*
 * Sends the player from a material's list of sources to the source it names. OnClickItemFrom maps
 * the buttons From_1 to From_4 onto entries 0 to 3 of the evolution material's GetWay list, and
 * passes that entry to ClickQuestInfo as a quest ID. ClickQuestInfo checks the level, elite unlock
 * and star rules, points the stage panel and QuestManager at the quest, opens the adventure screen
 * and hides the screen named by IsMatrialModeEnum. OnClickItemFromInfo reads a GetWay entry as a
 * SceneType and opens the battle, shop, hero or shard screen. The public flags isFromUpstar and
 * isDynamicStore are set along the way.
 */
using UnityEngine;
public class UpStar_FromList : MonoBehaviour {
	public SceneType state;
	public static UpStar_FromList Instance;
	public bool isFromUpstar=false;
	public bool isDynamicStore=false;
	/// <summary>
	/// Zero-based position of the quest inside its chapter, worked out by ClickQuestInfo and passed
	/// to QuestManager and HeroUIStateAdv.
	/// </summary>
	private int idx;
	public MatrialMode IsMatrialModeEnum; 
	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
		// Hide runs for every copy, including one that did not become Instance.
		Hide ();
	}

	public void Show()
	{
			
	}
	
	/// <summary>
	/// Only the Get_Information panel is hidden, and only when one exists; this object stays
	/// active.
	/// </summary>
	public void Hide()
	{
		if (Get_Information.Instance!=null) {
			Get_Information.Instance.Hide();	
		}
	}


	public void OnClickItemFrom(GameObject obj)
	{
		// Any other button name does nothing. Each name reads a fixed GetWay slot, so the
		// material's GetWay list must have at least as many entries as that button's number.
		if (obj.name=="From_1") 
		{		
			ClickQuestInfo(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[0]);
		}
		else if(obj.name=="From_2")
		{
			ClickQuestInfo(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[1]);			
		}
		else if(obj.name=="From_3")
		{
			ClickQuestInfo(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[2]);			
		}
		else if(obj.name=="From_4")
		{
			ClickQuestInfo(ItemTable.GetProperty(HeroUIStateEvolution.Instance.MaterialId).GetWay[3]);			
		}
	}


	/// <summary>
	/// Records the GetWay entry as state. It then blocks the quest with a message if the previous
	/// quest has no stored info or if the account level is below the quest's LevelLimit.
	/// </summary>
	public void OnclickFromQuestInfo(int QuestID,string QuestName,int Index,int ItemId)
	{
		ItemTableData itemdata= ItemTable.GetProperty(ItemId);
		state=(SceneType) itemdata.GetWay[Index];
		int beforeQuestID=QuestListTable.GetPrevQuestID(QuestID);
		QuestInfo beforeadvinfo = UserInfo.Instance.UserInfoData.GetQuestInfo(beforeQuestID);
		// Quest 10001 is exempt because no earlier quest has to be cleared for it.
		if (beforeadvinfo==null && QuestID!=10001) 
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
			return;
		}
		QuestTableData questTableData = Table<QuestTableData>.GetProperty(QuestID);
		if(questTableData!=null && questTableData.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"),questTableData.LevelLimit));
			return;
		}
	}
	public void ClickQuestInfo(int QuestId)
	{
		// Common quests are 10001 and up, elite quests are 20001 and up. For example, 10023 gives
		// 23 - 1 = 22 and 20015 gives 14. An ID of 30000 or more leaves idx as the last call set
		// it.
		if (QuestId < 20000)
		{
			idx = (QuestId % 10000) - 1;
		}
		else if (QuestId < 30000)
		{
			idx = (QuestId % 20000) - 1;
		}
		// Nothing happens unless the adventure hero state exists and the stage panel is in its
		// NORMAL state.
		if (HeroUIStateAdv.Instance!=null && QuestStagePanel.Instance._state==QuestStagePanel.QuestStageState.NORMAL) 
		{		
			QuestTableData questTableData = Table<QuestTableData>.GetProperty(QuestId);
			if(questTableData!=null && questTableData.LevelLimit > UserInfo.Instance.UserInfoData.accountInfo.level)
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"),questTableData.LevelLimit));
				return;
			}
			if (AdvQuestUI.Instance == null)
			{
				// With no AdvQuestUI present, one is built under the UIManager object from the
				// prefab and its AddPacket is called.
				GameObject advQuestInstace = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
				AdvQuestUI advquest = advQuestInstace.GetComponent<AdvQuestUI>();
				advquest.AddPacket();
			}		
			
			int stageIdx = 0;
			int stageMaxCountPage = 0;
			
			if (QuestId < 20000)
			{
				stageIdx = 0;
				// There are ten quests to a chapter, so 10023 gives (23 - 1) / 10 = chapter 2.
				stageMaxCountPage = (QuestId % 10000 - 1)/10;
				QuestManager.Instance.questType = QuestType.Common;
				QuestLobbyUI.Instance.ChangeQuestType(QuestType.Common);
			}
			else if (QuestId < 30000)
			{
				// Elite quests are blocked until the account reaches the Note value of the global
				// EliteOpenLevel entry.
				if(UserInfo.Instance.UserInfoData.accountInfo.level < 
				   Table<GlobalTableData>.GetProperty("EliteOpenLevel").Note)
				{
					MessageBoxUI.Instance.PushMessageBox(
						string.Format(InGameMessageTable.GetPropertyFromLanguage(
							"EliteLevel_Account_Unlock"), 
						              Table<GlobalTableData>.GetProperty("EliteOpenLevel").Note));
					return;
				}
				
				stageIdx = 1;
				stageMaxCountPage = (QuestId % 20000 - 1)/10;
				int eliteIndex = (QuestId % 20000 - 1)/10;
				// Finds the first quest of the common chapter that matches this elite chapter. For
				// example, 20015 gives chapter 1 and so 10011, and the stars of that chapter's
				// quests are summed.
				int commonFirstQuestID = stageMaxCountPage * 10 + 10000 + 1;
				int commonQuestCount = QuestListTable.GetQuestCountFromQuestId(commonFirstQuestID);
				int totalStar = 0;
				for(int i = 0; i < commonQuestCount; i++)
				{
					if(UserInfo.Instance.UserInfoData.GetQuestInfo(commonFirstQuestID + i) != null)
					{
						totalStar += UserInfo.Instance.UserInfoData.GetQuestInfo(commonFirstQuestID + i).starLevels;
					}
				}
				
				// Two more gates apply: the account level must be at least 10, and the matching
				// common chapter must hold at least 10 stars in total.
				if(UserInfo.Instance.UserInfoData.accountInfo.level < 10)
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_CommonStage_NotOpen"));
					return;
				}
				if(totalStar < 10)
				{
					MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EliteOpenStar_Error"),10));
					return;
				}
				QuestManager.Instance.questType = QuestType.Elite;
				QuestLobbyUI.Instance.ChangeQuestType(QuestType.Elite);
			}
			
			if (stageMaxCountPage > 0)
			{
				// Reduces idx to a position inside the chapter. For example, 10023 has idx 22 and
				// chapter 2, so 22 % 20 = 2. In chapter 0, idx is already below 10.
				idx = idx % (stageMaxCountPage*10);
			}		
			
			QuestStagePanel.Instance.SetStage(stageMaxCountPage, stageIdx);
			QuestManager.Instance.SetCurQuestID(QuestStagePanel.Instance.GetStageIdx(), idx);
			QuestManager.Instance.CurCurQuestID = QuestId;
			QuestManager.Instance.SetCurQuestInfo();
			
			if (AdvWipeOut.Instance) {
					AdvWipeOut.Instance.OnEnable ();
			}
		// 엘리트 체크
		if(QuestManager.Instance.questType == QuestType.Elite && (QuestStagePanel.Instance.GetStageIdx()*10 + 10001 + idx) > UserInfo.Instance.UserInfoData.adv_clear_index)
			{
			
			// This check runs after QuestManager already points at the quest. It fires when the
			// elite quest's common counterpart (GetStageIdx() * 10 + 10001 + idx) is beyond
			// adv_clear_index.
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MustCommonLevelUnLock"));
				return;
			}
			
			// The flag is set before the adventure screen opens and the quest at idx is selected.
			isFromUpstar = true;
			HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdv);
			HeroUIStateAdv.Instance.OnClickQuestButton (idx);

			// Hides the screen the lookup came from and switches the top bar to match it. Any
			// other mode leaves the open screens as they are.
			switch (IsMatrialModeEnum) {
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
	/// <summary>
	/// Reads the GetWay entry at index as a SceneType. isDynamicStore becomes true for every entry,
	/// including ones no case handles.
	/// </summary>
	public void OnClickItemFromInfo(int itemId,int index)
	{
		ItemTableData itemdata= ItemTable.GetProperty(itemId);
		state=(SceneType) itemdata.GetWay[index];
		isDynamicStore=true;
		switch (state) {
		
			case SceneType.kAttributeBattle:
			// An account at level 12 or below is turned away with a message.
			if (UserInfo.Instance.UserInfoData.accountInfo.level <= 12)//원래 13레벨 이상
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptLevelLimit_Tip")));
				return;
			}
			PvpModeUI.Instance.Show ();
			PvpModeUI.Instance.OnClickAttributeBattle();
			HeroUIStateEvolution.Instance.Hide();
			Instance.isFromUpstar =true;
			break;
			
		case SceneType.kShop:
			TownLobbyUI.Instance.On_DynamicStore();
			Instance.isFromUpstar =true;
			HeroListUI.Instance.Hide();
			break;
		case SceneType.kHeroUI:
			HeroUIManager.Instance.Show();
			// Only this case clears isFromUpstar; the other handled cases set it.
			isFromUpstar=false;
			break;
		case SceneType.kShard:
			TownLobbyUI.Instance.OnAdventureLobbyClick();
			ShardUI.Instance.OnClickShardPanel();
			HeroListUI.Instance.Hide();
			Instance.isFromUpstar =true;
			break;
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
