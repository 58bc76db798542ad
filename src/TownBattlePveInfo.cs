/*
 * A singleton detail panel shows one PvE plunder stage. SetInfo fills three reward cards, six
 * resource counts and the levels and icons of four gates and six town objects, all from table rows
 * keyed by the bot's IDs. Show enables the start button only for the stage right after the
 * player's recorded progress. Cancel rebuilds the mode and stage-list panels, and Ready hands off
 * to the lobby's PvE preparation flow.
 */
using UnityEngine;

public class TownBattlePveInfo : MonoBehaviour {
	public UILabel[] StaticLabels;
	public UILabel[] SourcesCounts;

	public UILabel Door1Level;
	public UILabel Door2Level;
	public UILabel Door3Level;
	public UILabel Door4Level;
	public UILabel KnighCityLevel;
	public UILabel SmithyLevel;
	public UILabel ManaLevel;
	public UILabel SkinneryLevel;
	public UILabel MineLevel;
	public UILabel StoneLevel;
	public UISprite Door1Sprite;
	public UISprite Door2Sprite;
	public UISprite Door3Sprite;
	public UISprite Door4Sprite;
	public UISprite[] ObjectsSprite;
	
	public UIButton StartButton;
	
	public HeroPortionCard[] ItemRewards;

	//====================================================================================
	// instance (singleton)
	//====================================================================================
	private static TownBattlePveInfo m_Instance = null;
	public static TownBattlePveInfo Instance {
		get { return m_Instance; }
	}

	//====================================================================================
	// MonoBehaviour 
	//====================================================================================
	void Awake() {
		if( m_Instance == null )
			m_Instance = this;
		else
			Destroy(this.gameObject);
	}
	
	// Use this for initialization
	void Start() {
		// Localization runs before Hide, so labels are filled even though the panel then stays
		// hidden until Show.
		Localization();
		Hide();
	}
	void Localization()
	{
		// Entries pair with StaticLabels by index, so that array must not hold more than these
		// seven labels.
		string[] stringArr = {
			"AdventurePlunderMessage_ClearReward",			
			"TownBattleEnemmyInfo_txtCastleInfo",			
			"AdventurePlunderMessage_Tip1",			
			"AdventurePlunderMessage_Tip2",			
			"TownBattleEnemmyInfo_txtBtnTownBattleCancle",			
			"AdventurePlunderMessage_ReadyButton",			
			"TownBattleEnemmyInfo_txtEnemyResource"			

		};
		for(int i=0; i<StaticLabels.Length; ++i)
		{
			if(StaticLabels[i] != null && stringArr[i] != null)
				StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(stringArr[i]);
			else
				Debug.Log("※ Localization Failed : Index [" + i + "]");
		}
	}

	public void Show() {
		this.gameObject.SetActive(true);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattlePveInfo);
		// Only the stage immediately after townBattleIndex may start. For example, with
		// townBattleIndex 50003 only a selected index of 50004 enables the button, and any other
		// selection logs an error and disables it.
		if (TownBattlePveUI.Instance.CurSelectQuestIndex != UserInfo.Instance.UserInfoData.townBattleIndex + 1)
		{
			NativeDebug.LogError("当前关卡与攻略关卡不同，请先攻略"+(UserInfo.Instance.UserInfoData.townBattleIndex+1) +"关卡");
			StartButton.isEnabled = false;
		}
		else
		{
			StartButton.isEnabled = true;
		}
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
	}
	
	public void SetInfo(AdventurePlunderBotTableData bot)
	{
		// The reward row is looked up with the same ID as the bot row. Its three items fill cards
		// 0 to 2, and each card is given its own position as the second UpdateCard argument.
		AdventurePlunderTableData table = Table<AdventurePlunderTableData>.GetProperty(bot.ID);
		ItemTableData t_data = ItemTable.GetProperty(table.Item1);
		ItemRewards[0].UpdateCard(t_data.ID, 0, 0);
		ItemRewards[0].SetCount(table.Item1Count);
		t_data = ItemTable.GetProperty(table.Item2);
		ItemRewards[1].UpdateCard(t_data.ID, 1, 0);
		ItemRewards[1].SetCount(table.Item2Count);
		t_data = ItemTable.GetProperty(table.Item3);
		ItemRewards[2].UpdateCard(t_data.ID, 2, 0);
		ItemRewards[2].SetCount(table.Item3Count);

		// Counts are assigned straight to label text, so SourcesCounts needs at least six labels
		// in gold, iron, cloth, water, crystal, rune order.
		SourcesCounts[0].text = table.GoldCount;
		SourcesCounts[1].text = table.IronCount;
		SourcesCounts[2].text = table.ClothCount;
		SourcesCounts[3].text = table.WaterCount;
		SourcesCounts[4].text = table.CrystalCount;
		SourcesCounts[5].text = table.RuneCount;
		
		// This one localized format string is filled with each building's Grade from
		// TownObjectTableData.
		string s = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderMessage_CityGateLevel");
		
		Door1Level.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.GateID_1).Grade);
		Door2Level.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.GateID_2).Grade);
		Door3Level.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.GateID_3).Grade);
		Door4Level.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.GateID_4).Grade);
		// Object levels are assigned in reverse ID order (ObjID6 to KnighCityLevel down to ObjID1
		// to StoneLevel), while ObjectsSprite[0..5] takes ObjID1 to ObjID6 in ascending order.
		KnighCityLevel.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.ObjID6).Grade);
		SmithyLevel.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.ObjID5).Grade);
		ManaLevel.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.ObjID4).Grade);
		SkinneryLevel.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.ObjID3).Grade);
		MineLevel.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.ObjID2).Grade);
		StoneLevel.text = string.Format(s,Table<TownObjectTableData>.GetProperty(bot.ObjID1).Grade);

		Door1Sprite.spriteName = Table<TownObjectTableData>.GetProperty(bot.GateID_1).IconID;
		Door2Sprite.spriteName = Table<TownObjectTableData>.GetProperty(bot.GateID_2).IconID;
		Door3Sprite.spriteName = Table<TownObjectTableData>.GetProperty(bot.GateID_3).IconID;
		Door4Sprite.spriteName = Table<TownObjectTableData>.GetProperty (bot.GateID_4).IconID;
		ObjectsSprite[0].spriteName = Table<TownObjectTableData>.GetProperty(bot.ObjID1).IconID;
		ObjectsSprite[1].spriteName = Table<TownObjectTableData>.GetProperty(bot.ObjID2).IconID;
		ObjectsSprite[2].spriteName = Table<TownObjectTableData>.GetProperty(bot.ObjID3).IconID;
		ObjectsSprite[3].spriteName = Table<TownObjectTableData>.GetProperty(bot.ObjID4).IconID;
		ObjectsSprite[4].spriteName = Table<TownObjectTableData>.GetProperty(bot.ObjID5).IconID;
		ObjectsSprite[5].spriteName = Table<TownObjectTableData>.GetProperty(bot.ObjID6).IconID;
	}

	/// <summary>
	/// Reopening the mode panel resends the battle info request and calls SetButtons(true). The
	/// later SetButtons(false) therefore has to come after both Show calls to take effect.
	/// </summary>
	public void OnCancelButtonClick()
	{
		Hide();
		TownBattleModeUI.Instance.Show();
		TownBattlePveUI.Instance.Show();
		TownBattleModeUI.Instance.SetButtons(false);
	}
	
	public void OnReadyButtonClick()
	{
		Hide();
		// The lobby enters its ready state with the PvE quest content type, and the top bar title
		// is then replaced with the localized back-button text.
		TownBattleLobbyUI.Instance.OnTownBattleReady(HeroUIConst.ContentType.kTownBattlePveQuest);
		TopInfoUI.Instance.SetTitleLabel(InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderReady_BackButton"));
	}
}
