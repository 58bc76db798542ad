/*
 * Drives the hero detail panel. It is a singleton MonoBehaviour that, on each Show, reads the
 * active hero from HeroInven.Instance and fills the labels, stats, equipment slots with grade
 * stars, skill icons, progress gauges, hint marks and the team and placement buttons. Setup is the
 * central refresh: it caches the hero in _aHero, which the button handlers, the skill-reset packet
 * handler and the fetter view read afterwards. Button clicks mostly arrive through OnClickInfo,
 * keyed by the clicked object's name. Confirmations are asynchronous: message boxes are given a
 * callback method name, and the skill reset result returns through the packet handler registered
 * in Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
/// <summary>
/// Hero UI Info Class
/// </summary>
public class HeroUIInfo : MonoBehaviour {

	private const int MARK_ENCHANT = 0;
	private const int MARK_EVOLUTION = 1;
	private const int MARK_MIX = 2;
	private const int MARK_MAX = 3;

	/// <summary>
	/// Empty-slot sprite names filled by IconName. SetEquipItem reads them at an EquipPosEnum value
	/// minus one, the same index it uses for _equipItems, so their order must follow that enum's
	/// numeric order.
	/// </summary>
	public string[] SlotIcon = new string[9];
	/// <summary>
	/// Which equipment list tab to open. The OnClickEquip handlers set it, and Show and ChangeType
	/// read it: WeaponList selects toggle 1, ArmorList toggle 2 and AccessoryList toggle 3 of
	/// HeroUIEquipList.
	/// </summary>
	public CanUseItemType Type;

	/// <summary>
	/// Labels that Localization fills, matched by index to its key list.
	/// </summary>
	public UILabel[] _staticLabels;
	public HeroUIStateInfo _state;
	public UILabel _heroName;
	public UILabel _heroTitle;
	public UITable _heroTitleRoot;
	public UILabel _heroType;
	public UILabel _heroLevel;
	public UILabel _heroLevelPercent;
	public UILabel _heroUP;
	public UILabel _heroAttack;
	public UILabel _heroDefence;
	public UILabel _heroHP;
	public HeroGrade grade;
	public UILabel _lbAwake;
	public UISprite[] _teamButtons;
	public UILabel[] _teamButtonTexts;
	public UISprite[] _skillSlots;
	/// <summary>
	/// Per-slot skill rows written by ShowSkills and read by OnClickSkill for tooltips. ShowSkills
	/// clears them on each call, so a slot without data stays null.
	/// </summary>
	public SkillTableData[] _skillDatas;
	public GameObject[] _skillPositions;
	/// <summary>
	/// Found and cached on the first OnClickSkill by looking for the camera named "UI Camera1".
	/// </summary>
	private Camera _mainCamera;
	public UIButton[] _equipItems;
	public UILabel[] _labelEquipStep;
	public UILabel[] _labelItemGrades;
	public UITable[] _tableEquipGrades;
	/// <summary>
	/// Star sprites for one equipment slot each; SetGradeStar picks the array that belongs to the
	/// slot and shows as many stars as the item grade.
	/// </summary>
	public UISprite[] _spriteEquip1Grade;
	public UISprite[] _spriteEquip2Grade;
	public UISprite[] _spriteEquip3Grade;
	public UISprite[] _spriteEquip4Grade;
	public UISprite[] _spriteEquip5Grade;
	public UISprite[] _spriteEquip6Grade;
	public UISprite[] _spriteEquip7Grade;
	public UISprite[] _spriteEquip8Grade;
	public UISprite[] _spriteEquip9Grade;
	public UIButton[] _buttonEquips;
	public UISprite[] _spriteEnchantGrades;
	public UISprite _expImage;
	public UISprite _teamMemberImage;
	public UISprite _EnchantExpSprite;
	public UISprite _imageAttribute;
	public UIButton _btnBackAttribute;
	public HeroInfo _aHero;
	public GameObject _rootTeamButtons;
	public GameObject _rootPlaceButtons;
	public UIButton[] _placeButtons;
	/// <summary>
	/// Hint marks: index 0 is set from the enchant check, 1 from the evolution check and 2 from the
	/// compound check. CheckMarkPossible works only when exactly three are assigned.
	/// </summary>
	public UISprite[] _markPossibles;
	public UISprite _spriteEvolMaterial;
	public UISprite _spriteEventEnchantUp;
	public UISprite _spriteEquipSetItem;
	/// <summary>
	/// Tracks how the panel was entered. Setup raises it to 1, the equipment button sets 2, and
	/// CloseUI and the exit button reset it to 0. OnClickSellConfirm reads it to decide
	/// HeroListUI._isRecovery.
	/// </summary>
	private int _backToInvenNum;
	public UILabel _label_FightRatio;
	public GameObject _heroUpButton;
	public GameObject _heroEvolutionButton;
	public GameObject _heroSkillUpButton;
	public GameObject _heroSpecializeButton;
	public GameObject _heroHeritButton;
	public UILabel[] SkillLevelLabel;
	public GameObject _heroEnchantMark;
	public GameObject _heroUIInfoSkillResetButton;
	public UIButton BtnHeroAwake;
	public UITable FriendTable;
	public UILabel[] LabelFriends;
	public UILabel[] LabelFriendsTitle;
	public GameObject HeroFriendUi;
	public GameObject[] HeroFriendList;
	public UILabel Label_EnterFriendButton;
	public UILabel Label_ExitFriendbutton;
	public UILabel LabelFriendTip;
	public UILabel LabelAptitude;
	public UILabel LabelRace;
	/// <summary>
	/// Set to true by the team add action, by the team change action when placement is not the
	/// castle, and by the place action.
	/// </summary>
	public bool IsShowFetter;
	public UILabel Lbl_Introduce;
	public UILabel Lbl_Motto;
	/// <summary>
	/// Plus icons per equipment slot, indexed like _equipItems; SetEquipItem hides the slot's icon
	/// whether or not an item is equipped.
	/// </summary>
	public UISprite[] _AddPlusIcon;
	public UIViewport viewport;
	public int[] count;
	/// <summary>
	/// Tab toggles; ChangeToggleState turns on the one at the index it maps from a state.
	/// </summary>
	public UIToggle[] toggles;
	/// <summary>
	/// Fallback background sprite for the attribute button, assigned inside Setup and used when the
	/// hero has no attribute item.
	/// </summary>
	private string _strDefaultBackAttribute = string.Empty;

	#region Unity Default Method
	/// <summary>
	/// Singleton handle; other panels and the OnInfoEquip path reach this component through it.
	/// </summary>
	public static HeroUIInfo Instance;
	void Awake()
	{
		// A later copy destroys its own GameObject, so the first instance stays the singleton.
		if(Instance){
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
		// Hiding here leaves the panel inactive until Show, and Unity runs Start only on that
		// first activation.
		Hide ();
	}
	
	/// <summary>
	/// Runs on first activation. It hides the fetter panel, localizes the static labels and the
	/// fetter button texts, registers Recv_S2C_Hero_Skill_Reset for skill reset replies, and points
	/// the viewport at the lobby camera. QuestLobbyUI.Instance and its UIStretch must exist by
	/// then.
	/// </summary>
	void Start()
	{
		HideHeroFriendSystem();
		Localization();
		PacketManager.Instance.AddPacket(PacketType.Hero_Skill_Reset , new EventHandler(Recv_S2C_Hero_Skill_Reset));
		ButtonText();
		viewport.sourceCamera = QuestLobbyUI.Instance.GetComponent<UIStretch>().uiCamera;
	}
	#endregion
	/// <summary>
	/// Fills SlotIcon with the placeholder sprite names for empty equipment slots. SetEquipItem
	/// calls it before every read, so the array is filled whenever it is used.
	/// </summary>
	public void IconName()
	{
		SlotIcon[0] = "window_slot_weapon";
		SlotIcon[1] = "window_slot_armor";
		SlotIcon[2] = "window_slot_shield";
		SlotIcon[3] = "window_slot_helmet";
		SlotIcon[4] = "window_slot_shoe";
		SlotIcon[5] = "window_slot_headwear";
		SlotIcon[6] = "window_slot_necklace";
		SlotIcon[7] = "window_slot_ring";
		SlotIcon[8] = "window_slot_bracelet";
	}
	#region Localization
	/// <summary>
	/// Writes the localized text of each key to the label with the same index. A null label or key
	/// is logged and skipped, and a key with no translation leaves that label's text unchanged.
	/// </summary>
	public void Localization()
	{
//		이 부분은 디자인에 영향을 멀리 끼치는 구문으로 수정시 반드시 기획에 문의 후 진행해야 합니다.
		string[] staticText = {
			"Type",//Info
			"Level",//Info
			"Enchant",//Info
			"Aptitude",//Info
			"Attack",//Info
			"Defense",//Info
			"HP",//Info
			"Equip",//Info
			"Enchant",//Info
			"HeroUI_Info_Tab",//Toggle
			"Text_Button_HeroUI_Info_Level",//Button
			"Sell",//Button
			"Text_Button_HeroUI_Info_TeamAdd",//Button
			"Text_Button_HeroUI_Info_TeamRemove",//Button
			"Text_Button_HeroUI_Info_TeamChange",//Button
			"_txt_HeroInfo_EnchantSkill",//Skill
			"_txt_HeroInfo_Evolution",//Evolution
			"_txtHeroInfoPartyMember",//Mark
			"HeroAttribute",//Attribute
			"HeroUIInfo_Place",//Herf
			"HeroUIInfo_PlaceLeave",//Herf
			"MaterialType",//Evolution
			"Specialization_Button",//Specialization_Button
			"HeroResolve",
			"HeroAwaken_tips1",
			"HeroIntroduce",
			"SkillIntroduce",
			"HeroRace",
			"HeroInherit",
			"Hero_Motto"
		};

		string strContent = string.Empty;
		string strBadLocalizedText = string.Empty;
		// Because staticText is indexed with the label index, _staticLabels may have no more
		// entries than the key list.
		for(int i=0; i<_staticLabels.Length; i++) 
		{
			if(_staticLabels[i] != null && staticText[i] != null) 
			{
				strContent = InGameMessageTable.GetPropertyFromLanguage(staticText[i]);
				if(!string.IsNullOrEmpty(strContent)) 
				{
					_staticLabels[i].text = strContent;
				}else 
				{
					strBadLocalizedText += string.Format("{0}\n", staticText[i]);
				}
			} else 
			{
				Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
			}
		}
	}
	#endregion
	#region Unity Custom Method
	/// <summary>
	/// Update runs only while the panel is active. Each Escape release closes just the topmost
	/// layer: an open message box first, then the item info popup, and only when neither is open,
	/// the whole panel. An open help UI swallows the key.
	/// </summary>
	void Update () 
	{
		//Hide
		if (Input.GetKeyUp(KeyCode.Escape)) 
		{
			if(MessageBoxUI.Instance != null && MessageBoxUI.Instance.gameObject.activeSelf == true)
			{ 
				MessageBoxUI.Instance.Hide();
				return;
			}else if(HelpUI.Instance != null && HelpUI.Instance.gameObject.activeSelf == true)
			{
				return;
			}
			else if(CommonUI.Instance != null && CommonUI.Instance._s4ItemInfoPopup != null 
				&& CommonUI.Instance._s4ItemInfoPopup.gameObject.activeSelf == true)
			{
				CommonUI.Instance._s4ItemInfoPopup.Hide();
				return;
			}
			CloseUI();
			return;
		}
	}
	
	/// <summary>
	/// Activates the panel, switches the equipment list tab to match Type, and then refreshes
	/// everything through Setup. A tab that is already on is left alone.
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive(true);
		
		if(Type==CanUseItemType.WeaponList)
		{
			if(!HeroUIEquipList.Instance._toggles[1].value)
			{
				HeroUIEquipList.Instance._toggles[1].value=true;
			}
		}
		else if(Type==CanUseItemType.ArmorList)
		{
			if(!HeroUIEquipList.Instance._toggles[2].value)
			{
				HeroUIEquipList.Instance._toggles[2].value=true;
			}
		}
		else if(Type==CanUseItemType.AccessoryList)
		{
			if(!HeroUIEquipList.Instance._toggles[3].value)
			{
				HeroUIEquipList.Instance._toggles[3].value=true;
			}
		}
		
		Setup();
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Closes the UI.
	/// </summary>
	public void CloseUI()
	{
		if(CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf == true)
		{
			CommonUI.Instance.Hide();
		}

		if(HeroUIUP.Instance != null) 
		{
			HeroUIUP.Instance.checkState = false;
			HeroUIUP.Instance.CheckUpItems();
		}
		
		if(HeroTeamUI.Instance != null && HeroUIManager.Instance != null)
		{
			HeroTeamUI.Instance.IsRecoveryShow = true;
			// Resetting to 0 makes a later OnClickSellConfirm take its _backToInvenNum < 2 branch.
			_backToInvenNum = 0;
			HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
			if(HeroListUI.Instance != null)
			{
				HeroListUI.Instance.UpdateSlotList();
			}
		}
		// Hide Skill Popup
		HeroSkillUpgradeUI.Instance.Hide();
	}
	
	
	#endregion
	
	#region Setup UI
	/// <summary>
	/// Setup the UI.
	/// </summary>
	public void Setup()
	{
		// Nothing refreshes unless _state is assigned and HeroInven has an active hero. The active
		// hero is cached in _aHero for every later handler.
		if(_state != null && HeroInven.Instance.ActiveHero != null)
		{
			_aHero = HeroInven.Instance.ActiveHero;
			// The skill upgrade panel is shown for the hero only when HeroUIUP is absent or not
			// both active and enabled.
			if (HeroUIUP.Instance == null || HeroUIUP.Instance.isActiveAndEnabled == false) {
				HeroSkillUpgradeUI.Instance.Show (_aHero);
			}
			// Entry from the team view counts as 1; a value of 2, set by the equipment button, is
			// kept.
			if(_backToInvenNum <= 0)
			{
				_backToInvenNum = 1;
			}
			if(_aHero != null)
			{
				// The name is drawn as a grade colour tag, the break name, a dot and the hero
				// name, closed by [-]. HeroBreakTable must return a row for the hero's breakLevel.
				HeroBreakData herobreakdata=HeroBreakTable.GetHeroBreakDataByBreakLevel(_aHero.breakLevel);
				_heroName.text = string.Format("{0}{1}.{2}[-]",
				                               HeroGradeColor.GetHeroGradeColor(_aHero.tableData.Colour),herobreakdata.BreakName,
				                               _aHero.tableData.name);
				_heroLevel.text = _aHero.level.ToString();
				_heroUP.text = "+" + _aHero.enchant.ToString();
				_heroTitle.text = _aHero.tableData.Title;
				LabelAptitude.text = InGameMessageTable.GetPropertyFromLanguage("HeroQuality_" + _aHero.tableData.Quality.ToString());
				LabelRace.text = _aHero.tableData.Race;
				Lbl_Introduce.text = _aHero.tableData.ToolTip;
				Lbl_Motto.text = _aHero.tableData.Motto;
				HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus( _aHero );

				// N0 prints group separators and no decimals; for example 12345 becomes "12,345"
				// under an English culture. A null status only logs and leaves the old numbers.
				if ( status != null ) {
					_heroAttack.text = status.attack.ToString("N0");
					_heroDefence.text = status.defense.ToString("N0");
					_heroHP.text = status.hp.ToString("N0");
				} else {
					Debug.Log("The Hero status null");
				}
			
				_heroType.text = _aHero.tableData.HeroTypeToString;

				// The evolution material badge is shown only for HeroType 3. The activeSelf checks
				// skip calls that would not change anything.
				if(_spriteEvolMaterial != null)
				{
					if(_aHero.tableData.HeroType == 3)
					{
						if(!_spriteEvolMaterial.gameObject.activeSelf)
						{
							_spriteEvolMaterial.gameObject.SetActive(true);
						}
					}else
					{
						if(_spriteEvolMaterial.gameObject.activeSelf)
						{
							_spriteEvolMaterial.gameObject.SetActive(false);
						}
					}
				}
				if(grade != null)
				{
					grade.Setup(_aHero.tableData.Grade);
				}
				
				if (_lbAwake != null)
				{
					// An AwakeLevel of zero or below shows as "0".
					if(_aHero.AwakeLevel > 0)
					{
						_lbAwake.text = _aHero.AwakeLevel.ToString();
					}else
					{
						_lbAwake.text = "0";
					}
				}
				if(_imageAttribute != null && _btnBackAttribute != null) {
					if(!string.IsNullOrEmpty (_strDefaultBackAttribute) && Table<GlobalTableData>.TableList != null) {
						GlobalTableData tableAttr = Table<GlobalTableData>.TableList.Find(data => { return data.Name == "AttributeDefaultBackImg";});
						
						if ( tableAttr != null ) _strDefaultBackAttribute = tableAttr.StringNote;
					} else {
						_strDefaultBackAttribute = "attribute_grade01";
					}
					// A positive attribute_id with a known item shows its icon and background,
					// choosing the atlas by the item's AtlasType. An id of 0 or an unknown item
					// hides the icon and uses the fallback background.
					if(0 < _aHero.attribute_id) {
						ItemTableData itemDatas = ItemTable.GetProperty(_aHero.attribute_id);
						if(itemDatas != null) {
							_imageAttribute.gameObject.SetActive(true);
							_btnBackAttribute.normalSprite = itemDatas.IconBackID;
							_imageAttribute.atlas = itemDatas.AtlasType? LinkObjects.Instance.ItemAtlasPlus: LinkObjects.Instance.ItemAtlas;
							_imageAttribute.spriteName = itemDatas.IconID;
						}else {
							_imageAttribute.gameObject.SetActive(false);
							_btnBackAttribute.normalSprite = _strDefaultBackAttribute;
						}
					}else {
						_imageAttribute.gameObject.SetActive(false);
						_btnBackAttribute.normalSprite = _strDefaultBackAttribute;
					}
				}
				// Team and place buttons are rebuilt only in the all-heroes list view; otherwise
				// they keep whatever state they had.
				if(HeroListUI.Instance.IsViewListAll) 
				{
					// In castle placement, an unplaced hero gets the team buttons, and a placed
					// one gets the place root with only the leave button.
					if(HeroTeamUI.Instance.PlacementStatus == HeroInven.PlacementEnum.kCastle)
					{
						if(0 >= _aHero.town_object_seq) 
						{
							_rootTeamButtons.SetActive(true);
							_rootPlaceButtons.SetActive(false);
							ShowTeamButton();
						}else if(0 < _aHero.town_object_seq) 
						{
							_rootTeamButtons.SetActive(false);
							_rootPlaceButtons.SetActive(true);
							_placeButtons[0].gameObject.SetActive(false);
							_placeButtons[1].gameObject.SetActive(true);
						}
					}
					else if(_aHero.IsPartyMember())
					{
						_rootTeamButtons.SetActive(true);
						_rootPlaceButtons.SetActive(false);
						ShowTeamButton();
					}
					else
					{
						_rootTeamButtons.SetActive(false);
						_rootPlaceButtons.SetActive(true);

						if(0 < _aHero.town_object_seq)
						{
							_placeButtons[0].gameObject.SetActive(false);
							_placeButtons[1].gameObject.SetActive(true);
						}
						else
						{
							if(JudgeTownGrade())
							{
								_placeButtons[0].gameObject.SetActive(true);
							}else
							{
								_placeButtons[0].gameObject.SetActive(false);
							}
							_placeButtons[1].gameObject.SetActive(false);
						}
					}
				}
				// The fetter tip, equipment, skills, reset button, team mark and level gauge
				// follow. SetSkillResetButton reads labels that ShowSkills writes, so those two
				// must stay in this order.
				SetLabelFriendTip();
				ShowEquipItems(_aHero);
				ShowSkills(_aHero);
				SetSkillResetButton();
				// GetSelectTeam returns a 1-based team number, as ShowTeamButton's
				// partyList[nowParty-1] also shows, hence the minus one.
				ShowTeamMember(_aHero.IsPartyMember(HeroTeamUI.Instance.GetSelectTeam() -1));
				ExpGuage();

				// The enchant gauge is enchantExp over the NeedExp of the row at index enchant+1,
				// stays 0 at max upgrade, and is capped at 1. For example, enchant 3, enchantExp
				// 30 and NeedExp 120 fill 0.25.
				float enchantExpPercent = 0.0f;
				if(_aHero.enchant < _aHero.tableData.MaxUpgrade) {
					enchantExpPercent = (float)_aHero.enchantExp / Table<ExpUpGradeTableData>.DataList[_aHero.enchant+1].NeedExp;
				}
				enchantExpPercent = enchantExpPercent > 1.0f ? 1.0f : enchantExpPercent;
				_EnchantExpSprite.fillAmount = enchantExpPercent;
				
				// CheckMarkPossible runs before checkEvolutionMark, so the value from
				// checkEvolutionMark is what mark 1 finally shows.
				CheckMarkPossible();
				checkEvolutionMark();
				CheckEventEnchantUp();
				
				//Button Setup
				if(Table<GlobalTableData>.GetProperty("HeroUpButton_Disable").Note > 0)
				{
					QuestInfo _info =  UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("HeroUpButton_Disable").Note);
					
					if(_info == null)
					{
						_heroUpButton.SetActive(false);
					}else {
						_heroUpButton.SetActive(true);
					}
				}
				else
				{
					_heroUpButton.SetActive(true);
				}
				
				// The same quest gate applies to the evolution button, keyed by
				// HeroEvolutionButton_Disable.
				if(Table<GlobalTableData>.GetProperty("HeroEvolutionButton_Disable").Note > 0)
				{
					QuestInfo _info =  UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("HeroEvolutionButton_Disable").Note);
					if(_info == null)
					{
						_heroEvolutionButton.SetActive(false);
					}else {
						_heroEvolutionButton.SetActive(true);
					}
				}
				else
				{
					_heroEvolutionButton.SetActive(true);
				}
				
				// HeroType 3 and 4 hide the up, evolution, specialize, team and place controls,
				// overriding the gates above. The herit button is hidden for every type.
				if(_aHero.tableData.HeroType == 3 || _aHero.tableData.HeroType == 4)
				{
					_heroUpButton.gameObject.SetActive(false);
					_heroEvolutionButton.gameObject.SetActive(false);
					_heroSpecializeButton.SetActive(false);
					_rootTeamButtons.SetActive(false);
					_rootPlaceButtons.SetActive(false);
					_heroHeritButton.SetActive(false);
				}else
				{
					_heroHeritButton.SetActive(false);
				}
				
				// Stopping by name first keeps at most one WaitReposition pending when Setup runs
				// repeatedly within a frame.
				StopCoroutine("WaitReposition");
				StartCoroutine("WaitReposition");
			}
		}
	}
	
	/// <summary>
	/// Town objects read by JudgeTownGrade; only that method uses it.
	/// </summary>
	TownObjectInfo[] tempTableInfo;
	/// <summary>
	/// Returns true when any town object of HeroTeamUI's objectType has a StationLevel1 at or below
	/// the grade of HeroTeamUI.tempCaslt. It returns false when tempCaslt is null or no type
	/// matches. For example, castle grade 3 and a matching object with StationLevel1 2 give true.
	/// </summary>
	bool JudgeTownGrade()
	{
		tempTableInfo = TownInfo.Instance.TownInfoData.town_objects;
		bool judge = false;

		for(int i = 0; i < tempTableInfo.Length; i++)
		{
			if(HeroTeamUI.Instance.objectType == tempTableInfo[i].tableData.TownObjectType)
			{
				if(HeroTeamUI.Instance.tempCaslt != null)
				{
					if(HeroTeamUI.Instance.tempCaslt.tableData.Grade >= tempTableInfo[i].tableData.StationLevel1)
					{
						judge = true;
					}
				}		
			} 
		}
		return judge;
	}

	/// <summary>
	/// Set the LabelFriendTip's Text
	/// </summary>
	public void SetLabelFriendTip()
	{
		// The fetter tip is refreshed on every Setup, so a language change shows up on the next
		// refresh.
		LabelFriendTip.text = InGameMessageTable.GetPropertyFromLanguage("HeroFetterTip1");
	}
	
	/// <summary>
	/// Recalculates Table and Backgroud
	/// </summary>
	/// <returns>The reposition.</returns>
	IEnumerator WaitReposition()
	{
		// Waiting for the end of the frame lets the labels written in Setup take their new size
		// before the title table lays them out again.
		yield return new WaitForEndOfFrame();
		_heroTitleRoot.Reposition();
	}
	
	/// <summary>
	/// Shows the team button.
	/// </summary>
	void ShowTeamButton()
	{
		// Rebuilds the team buttons for the active hero against the selected party: every button
		// is hidden first, then each index applies its own rule. It does nothing while the panel
		// is inactive, and only logs when the button and text arrays differ in length.
		if(gameObject.activeSelf) 
		{
			if(_teamButtons != null && _teamButtonTexts != null && _teamButtonTexts != null && HeroInven.Instance.ActiveHero != null) 
			{
				if(_teamButtons.Length == _teamButtonTexts.Length) 
				{
					int[][] partyList = HeroInven.Instance.HeroInvenData.party;
					int nowParty = HeroTeamUI.Instance.GetSelectTeam();
					// isMemeber is true when the hero's uid appears in any slot of the selected
					// party's array.
					bool isMemeber = Array.Exists(partyList[nowParty-1], memberUID => memberUID == HeroInven.Instance.ActiveHero.uid);
					
					for(int i=0; i<_teamButtons.Length; i++) 
					{
						//활성화 해제
						if(_teamButtons[i].gameObject.activeSelf) 
						{
							_teamButtons[i].gameObject.SetActive(false);
						}
						if(_teamButtonTexts[i].gameObject.activeSelf) 
						{
							_teamButtonTexts[i].gameObject.SetActive(false);
						}
						//버튼 활성화
						switch(i) 
						{
						// Index 0 is shown exactly when the hero is not in the selected party.
						case 0:
							if(!isMemeber) 
							{
								TurnOn(_teamButtons[i], _teamButtonTexts[i]);
							}else 
							{
								TurnOff(_teamButtons[i], _teamButtonTexts[i]);
							}
							break;
						// Index 1, for a member outside the castle: shown unless the hero is in
						// the party's first slot. In the castle, the first-slot hero gets it only
						// in a party other than 1 that has no other non-zero uid. For example,
						// party 2 = [7,0,0] with hero 7 shows it, and [7,9,0] does not.
						case 1:
							if(isMemeber) 
							{
								if(HeroTeamUI.Instance.PlacementStatus == HeroInven.PlacementEnum.kCastle) 
								{
									if(partyList[nowParty-1][0] != HeroInven.Instance.ActiveHero.uid)
									{
										TurnOn(_teamButtons[i], _teamButtonTexts[i]);
									}else 
									{
										if(nowParty != 1)
										{
											if(partyList[nowParty-1].Count(x => x != 0) == 1)
											{
												TurnOn(_teamButtons[i], _teamButtonTexts[i]);
											}else 
											{
												TurnOff(_teamButtons[i], _teamButtonTexts[i]);
											}
										}else 
										{
											TurnOff(_teamButtons[i], _teamButtonTexts[i]);
										}
									}
								}else 
								{
									if(partyList[nowParty-1][0] != HeroInven.Instance.ActiveHero.uid) 
									{
										TurnOn(_teamButtons[i], _teamButtonTexts[i]);
									}
								}
							}else 
							{
								TurnOff(_teamButtons[i], _teamButtonTexts[i]);
							}
							break;
						// Index 2 is shown only in the castle, for a member, unless that member
						// sits in the first slot with no other non-zero uid. For example, [7,9,0]
						// with hero 7 shows it, and [7,0,0] hides it.
						case 2:
							if(HeroTeamUI.Instance.PlacementStatus == HeroInven.PlacementEnum.kCastle) 
							{
								if(isMemeber) 
								{
									if(!(partyList[nowParty-1][0] == HeroInven.Instance.ActiveHero.uid && partyList[nowParty-1].Count(x => x != 0) <= 1))
									{
										TurnOn(_teamButtons[i], _teamButtonTexts[i]);
									}else 
									{
										TurnOff(_teamButtons[i], _teamButtonTexts[i]);
									}
								}else 
								{
									TurnOff(_teamButtons[i], _teamButtonTexts[i]);
								}
							}else 
							{
								TurnOff(_teamButtons[i], _teamButtonTexts[i]);
							}
							break;
						// Buttons past index 2 stay hidden after the reset above and only log.
						default:
							Debug.Log(string.Format("There is No Button Index [{0}]", i));
							break;
						}
					}
				}else 
				{
					Debug.Log(string.Format("Team Buttons and Veils number is not equal [{0} , {1}]", _teamButtons.Length, _teamButtonTexts.Length));
				}
			}
		}
	}
	
	/// <summary>
	/// Draws one equipment slot. An equipped item gets its icon and atlas, grade stars, grade text
	/// and enchant-grade sprite, and its button is enabled. An empty slot gets its SlotIcon
	/// placeholder from the plus atlas and no grade text. ePos is 1-based, so every array is read
	/// at ePos minus one.
	/// </summary>
	void SetEquipItem(ItemInfo item , EquipPosEnum ePos)
	{
		if(item != null)
		{
			_AddPlusIcon[(int)ePos - 1].gameObject.SetActive(false);
			_equipItems[(int)ePos-1].GetComponent<UISprite>().atlas = item.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
			_equipItems[(int)ePos-1].normalSprite = item.tableData.IconID;
			SetGradeStar(ePos , item.tableData.Grade , item.enchant);
			_buttonEquips[(int)ePos-1].enabled = true;
			_labelItemGrades[(int)ePos-1].text = item.GetItemGradeToString();
			if(_spriteEnchantGrades[(int)ePos-1] != null)
			{
				// Falls back to the default enchant sprite when the item reports none.
				string grade = item.GetEnchantGradeSpriteName();
				if(grade != null)
				{
					_spriteEnchantGrades[(int)ePos-1].spriteName  = grade;
				}else
				{
					_spriteEnchantGrades[(int)ePos-1].spriteName  = ItemInfo.DefaultEnchantGradeSpriteName();
				}
			}
			
		}
		else
		{
			// IconName refills SlotIcon before it is read. The stars stay hidden because
			// UnSetGradeStar already cleared them and this branch does not call SetGradeStar.
			IconName();
			_AddPlusIcon[(int)ePos - 1].gameObject.SetActive(false);
			_equipItems[(int)ePos-1].GetComponent<UISprite>().atlas = LinkObjects.Instance.ItemAtlasPlus;
			_equipItems[(int)ePos-1].normalSprite = SlotIcon[(int)ePos-1];
			_labelItemGrades[(int)ePos-1].text = string.Empty;
			if(_spriteEnchantGrades[(int)ePos-1] != null)
			{
				_spriteEnchantGrades[(int)ePos-1].spriteName  = ItemInfo.DefaultEnchantGradeSpriteName();
			}
		}
	}
	
	/// <summary>
	/// Clears all grade stars first, then draws the nine slots from the hero's equipment ids.
	/// TryGetValue leaves item null when an id is not a key of InfoLilsts, and that gives the
	/// placeholder. The set-item sprite is hidden on every call.
	/// </summary>
	private void ShowEquipItems(HeroInfo _aHero)
	{
		if(_aHero != null && _equipItems != null && ItemInven.Instance != null)
		{
			//Hide Equip Slots
			UnSetGradeStar();
			
			ItemInfo item;
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.accessory_id , out item);
			SetEquipItem(item,EquipPosEnum.KAccessory);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.helmet_id , out item);
			SetEquipItem(item,EquipPosEnum.KHelmet);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.necklace_id , out item);
			SetEquipItem(item,EquipPosEnum.KNecklace);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.ring_id , out item);
			SetEquipItem(item,EquipPosEnum.KRing);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.shield_id , out item);
			SetEquipItem(item,EquipPosEnum.kShield);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.shoes_id , out item);
			SetEquipItem(item,EquipPosEnum.KShoes);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.bracelet_id , out item);
			SetEquipItem(item,EquipPosEnum.KBracelet);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.weapon_id , out item);
			SetEquipItem(item,EquipPosEnum.KWeapon);
			
			ItemInven.Instance.InfoLilsts.TryGetValue(_aHero.armor_id , out item);
			SetEquipItem(item,EquipPosEnum.KAramor);
			
			_spriteEquipSetItem.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the stars and step label of one slot. It needs a grade above 0, a step of 0 or more
	/// and a slot value from 1 to 9, and it draws no stars when the grade exceeds that slot's
	/// sprite count.
	/// </summary>
	private void SetGradeStar(EquipPosEnum eEquipPos , int grade , int step)
	{
		if(0 < grade && 0 <= step) {
			if((int)eEquipPos > 0 && (int)eEquipPos <= 9)
			{
				if(_tableEquipGrades != null && _labelEquipStep != null && _buttonEquips != null)
				{
					UITable table = _tableEquipGrades[(int)eEquipPos-1];
					UISprite[] sprites;
					UILabel label = _labelEquipStep[(int)eEquipPos-1];
					
					if(eEquipPos == EquipPosEnum.KWeapon)
					{
						sprites = _spriteEquip1Grade;
					}
					else if(eEquipPos == EquipPosEnum.KAramor)
					{
						sprites = _spriteEquip2Grade;
					}
					else if(eEquipPos == EquipPosEnum.kShield)
					{
						sprites = _spriteEquip3Grade;
					}
					else if(eEquipPos == EquipPosEnum.KHelmet)
					{
						sprites = _spriteEquip4Grade;
					}
					else if(eEquipPos == EquipPosEnum.KShoes)
					{
						sprites = _spriteEquip5Grade;
					}
					else if(eEquipPos == EquipPosEnum.KAccessory)
					{
						sprites = _spriteEquip6Grade;
					}
					else if(eEquipPos == EquipPosEnum.KNecklace)
					{
						sprites = _spriteEquip7Grade;
					}
					else if(eEquipPos == EquipPosEnum.KRing)
					{
						sprites = _spriteEquip8Grade;
					}
					else if(eEquipPos == EquipPosEnum.KBracelet)
					{
						sprites = _spriteEquip9Grade;
					}
					else
					{
						sprites = null;
					}
					
					table.gameObject.SetActive(true);
					label.gameObject.SetActive(true);
					
					if(sprites[0] != null && grade <= sprites.Length)
					{
						UISprite star = sprites[0];
						// The star row shifts left in proportion to the grade and keeps its y. For
						// example, stars 20 wide at grade 3 give x = (20 - 2) * 3 * 0.6 * -1 =
						// -32.4.
						float ypos = table.gameObject.transform.localPosition.y;
						float xpos = (star.width - 2) * grade * 0.6f * -1f;
						table.transform.localPosition = new Vector3(xpos,ypos,0f);
						
						// The first grade sprites are shown and the rest hidden; grade 3 of 5
						// shows indices 0 to 2.
						for(int i=0; i<sprites.Length; i++)
						{
							if(i < grade)
							{
								sprites[i].gameObject.SetActive(true);
							}else
							{
								sprites[i].gameObject.SetActive(false);
							}
						}
						
						
						// The step label is blank for 0 or for a step above MaxEnchant, and
						// otherwise reads "+step"; step 4 shows "+4".
						if(step == 0 || Table<GlobalTableData>.GetProperty("MaxEnchant").Note < step) {
							label.text = string.Empty;
						} else if(0 < step) {
							label.text = string.Format("+{0}",step);
						}
						
						table.Reposition();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hides every step label and star table, and does nothing when the two arrays are absent or
	/// differ in length.
	/// </summary>
	private void UnSetGradeStar()
	{
		if(_labelEquipStep != null && _tableEquipGrades != null && _labelEquipStep.Length == _tableEquipGrades.Length)
		{
			for(int i=0; i<_labelEquipStep.Length; i++)
			{
				_labelEquipStep[i].gameObject.SetActive(false);
				_tableEquipGrades[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Enables the reset button when any of the hero's SkillCount labels reads something other than
	/// "+1", the text ShowSkills writes for a grade 1 skill. Otherwise it disables the collider and
	/// uses the off sprite. The labels must already be written for this hero.
	/// </summary>
	void SetSkillResetButton()
	{
		int skillLevelCount = 0;
		for(int i = 0; i < _aHero.tableData.SkillCount; i++)
		{
			if(SkillLevelLabel[i].text.Equals("+1") == false)
			{
				skillLevelCount++;
			}
		}

		if(skillLevelCount > 0)
		{
			_heroUIInfoSkillResetButton.GetComponent<BoxCollider>().enabled = true;
			_heroUIInfoSkillResetButton.GetComponent<UISprite>().spriteName = "popup_bt_br";
		}
		else
		{
			_heroUIInfoSkillResetButton.GetComponent<BoxCollider>().enabled = false;
			_heroUIInfoSkillResetButton.GetComponent<UISprite>().spriteName = "popup_bt_off";
		}
	}
	
	/// <summary>
	/// Fills the skill slots. For each slot below SkillCount, it reads the hero's level for that
	/// skill id from skill_list (0 when the id is absent), asks GetSkillDataFromGrade for the
	/// matching row, and shows its icon and "+Grade" label. Slots past SkillCount are hidden, and
	/// the fight ratio is refreshed at the end.
	/// </summary>
	void ShowSkills(HeroInfo info)
	{
		HeroTableData _heroData = info.tableData;
		
		if(_heroData != null && _skillSlots != null && SkillTable.Instance.Table != null)
		{
			int skillCount = _heroData.SkillCount;
			int skillSlots = _skillSlots.Length;
			int[] _skillId = new int[_heroData.SkillID.Length];
			for(int i=0; i<_heroData.SkillID.Length; i++ )
			{
				_skillId[i] = _heroData.SkillID[i];
			}

			// The array is allocated once to the slot count and cleared on every call, so a slot
			// without data stays null for OnClickSkill.
			if(_skillDatas == null)
			{
				_skillDatas = new SkillTableData[_skillSlots.Length];
			}
			Array.Clear(_skillDatas , 0 , _skillDatas.Length);
			
			SkillTableData skillData;

			// A hero without a skill_list gets one with level 0 for each of its skills before the
			// lookups.
			if ( info.skill_list == null ) {
				info.skill_list = new Dictionary<int, int>();
				for (int i = 0; i < info.tableData.SkillCount; i++) {
					info.skill_list.Add(info.tableData.SkillID[i], 0);
				}
			}

			for(int i=0; i<skillSlots; i++) 
			{
				if(i<skillCount) 
				{
					int skill_lvl = 0;
					info.skill_list.TryGetValue( _heroData.SkillID[i], out skill_lvl );
					skillData = info.GetSkillDataFromGrade( _heroData.SkillID[i], skill_lvl );
					if(skillData != null) {
						_skillId[i] = skillData.ID;
						_skillSlots[i].gameObject.SetActive(true);
						_skillSlots[i].spriteName = skillData.IconNO;
						SkillLevelLabel[i].text = "+" + skillData.Grade.ToString();
						_skillDatas[i] = skillData;
						showSkillEnchantMark(skillData);
						
					} else {
						Debug.Log(string.Format("Not found skill : [{0}]",_skillId[i]));
					}
				} else {
					_skillSlots[i].gameObject.SetActive(false);
				}
			}

			// This passes the _aHero field rather than info; Setup and the reset handler set that
			// field to the same hero before calling.
			SetupFightRatio( _aHero );
		}
	}

	/// <summary>
	/// Replaces _aHero with info and builds the label from the localized FightRatio prefix plus
	/// HeroUIDataManager's ratio. string.Format receives no arguments, so the combined text must
	/// not contain {n} placeholders.
	/// </summary>
	public void SetupFightRatio( HeroInfo info ) {
		_aHero = info;
		_label_FightRatio.text = string.Format( InGameMessageTable.GetPropertyFromLanguage( "FightRatio" ) + HeroUIDataManager.Instance.GetHeroFightRatio( _aHero), new object[] { } );
	}

	/// <summary>
	/// Called once per shown skill in slot order. Once the mark is on, a skill whose
	/// GradeLevelLimit the hero has reached keeps it on. Any other skill sets it to whether
	/// friendship points cover UseHeart_1 and the hero level has reached the limit.
	/// </summary>
	void showSkillEnchantMark(SkillTableData _data) 
	{
		if(_heroEnchantMark.activeSelf 
		   && SkillLevelTable.GetProperty(_data.ID).GradeLevelLimit <= _aHero.level)
		{
			return;
		}
		bool visible = (UserInfo.Instance.UserInfoData.friendship_point >= _data.UseHeart_1) 
				&& !(SkillLevelTable.GetProperty(_data.ID).GradeLevelLimit > _aHero.level);
		_heroEnchantMark.SetActive(visible);
	}
	
	/// <summary>
	/// Raises the click skill event.
	/// </summary>
	/// <param name="obj">Game Object</param>
	public void OnClickSkill(GameObject obj)
	{
		if(obj != null && !string.IsNullOrEmpty(obj.name) && _aHero != null)
		{
			int slotIndex = 0;
			
			if(_mainCamera == null) {
				_mainCamera = Array.Find(Camera.allCameras, cam=>cam.name == "UI Camera1" );
			}
			
			if(_mainCamera != null) 
			{
				switch(obj.name) 
				{
				case "HeroUI_Info_Skill1_Icon":
					slotIndex = 0;
					// Only slot 0 is bounds-checked here; the other cases index directly and need
					// both arrays to hold at least four entries.
					if(slotIndex < _skillDatas.Length && _skillDatas[slotIndex] != null 
					   && slotIndex < _skillPositions.Length && _skillPositions[slotIndex] != null) {
						if(CommonUI.Instance != null)
						{
							CommonUI.Instance.ToolTip(_skillDatas[slotIndex].Name, 
							                          _skillDatas[slotIndex].ToolTip ,
							                          _mainCamera.name,
							                          _mainCamera.WorldToScreenPoint(_skillPositions[slotIndex].transform.position));
						}
					}
					break;
				case "HeroUI_Info_Skill2_Icon":
					slotIndex = 1;
					if(_skillDatas[slotIndex] != null) 
					{
						if(CommonUI.Instance != null)
						{
							CommonUI.Instance.ToolTip(_skillDatas[slotIndex].Name, 
							                          _skillDatas[slotIndex].ToolTip ,
							                          _mainCamera.name,
							                          _mainCamera.WorldToScreenPoint(_skillPositions[slotIndex].transform.position));
						}
					}
					break;
				case "HeroUI_Info_Skill3_Icon":
					slotIndex = 2;
					if(_skillDatas[slotIndex] != null) 
					{
						if(CommonUI.Instance != null)
						{
							CommonUI.Instance.ToolTip(_skillDatas[slotIndex].Name, 
							                          _skillDatas[slotIndex].ToolTip ,
							                          _mainCamera.name,
							                          _mainCamera.WorldToScreenPoint(_skillPositions[slotIndex].transform.position));
						}
					}
					break;
				case "HeroUI_Info_Skill4_Icon":
					slotIndex = 3;
					if(_skillDatas[slotIndex] != null) 
					{
						if(CommonUI.Instance != null)
						{
							CommonUI.Instance.ToolTip(_skillDatas[slotIndex].Name, 
							                          _skillDatas[slotIndex].ToolTip ,
							                          _mainCamera.name,
							                          _mainCamera.WorldToScreenPoint(_skillPositions[slotIndex].transform.position));
						}
					}
					break;
				default:
					Debug.Log(string.Format("Not support name : [{0}]",obj.name));
					break;
				}
			}
		}else
		{
			Debug.Log("OnClick value is null or Object name is empty");
		}
	}
	
	void ShowTeamMember(bool isMember)
	{
		// Shows the party mark only when the hero is in the currently selected team.
		if(_teamMemberImage != null)
		{
			if(isMember)
			{
				_teamMemberImage.gameObject.SetActive(true);
			}else
			{
				_teamMemberImage.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Fills the level gauge and percent label. At MaxHeroLevel it shows full with "(Max)".
	/// Otherwise it reads the LevelTable row for the next level and takes its LevelUpExp entry for
	/// the hero's grade, with grade 1 at index 0.
	/// </summary>
	void ExpGuage() 
	{
		int needExp = 0;
		int heroGrade = _aHero.tableData.Grade;
		
		if(Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note <= _aHero.level)
		{
			_expImage.fillAmount = 1.0f;
			_heroLevelPercent.text = "(Max)";
			return;
		}
		
		LevelTableData _data = Table<LevelTableData>.DataList.FirstOrDefault(levelData => levelData.Level == _aHero.level+1);
		
		// For example, grade 2 with LevelUpExp {100,200} and exp 50 gives 50/200 = 0.25. Without a
		// row, or with a grade outside 1..MaxGrade or past the array, the gauge is empty with
		// "(-)".
		if(_data != null &&  0 < heroGrade && heroGrade <= Table<GlobalTableData>.GetProperty("MaxGrade").Note && heroGrade <= _data.LevelUpExp.Length) {
			needExp = _data.LevelUpExp[heroGrade-1];
			
			float expPercent = _aHero.exp / (float)needExp;
			
			
			_expImage.fillAmount = expPercent;
			
			// "(Max)" also appears when exp is needExp - 1 and either the hero level equals the
			// account level, or the hero is level 10 with an account level of 10 or less.
			if((_aHero.level == UserInfo.Instance.UserInfoData.accountInfo.level && _aHero.exp == needExp-1)
			   || (_aHero.level == 10 && UserInfo.Instance.UserInfoData.accountInfo.level <= 10 && _aHero.exp == needExp-1))
			{
				_heroLevelPercent.text = "(Max)";
			}else
			{	
				// The percent is truncated toward zero, so 0.259 shows "(25%)".
				_heroLevelPercent.text = string.Format("({0}%)",(int)(expPercent * 100.0f));
			}
		} else {
			_expImage.fillAmount = 0.0f;
			_heroLevelPercent.text = "(-)";
		}
	}
	
	/// <summary>
	/// Shows a button and its text together, and does nothing unless both exist; TurnOff below
	/// mirrors this.
	/// </summary>
	void TurnOn(UISprite button , UILabel text)
	{
		if(button != null && text != null)
		{
			button.gameObject.SetActive(true);
			text.gameObject.SetActive(true);
		}
	}
	
	void TurnOff(UISprite button , UILabel text)
	{
		if(button != null && text != null)
		{
			button.gameObject.SetActive(false);
			text.gameObject.SetActive(false);
		}
	}
	#endregion
	#region Button Action
	/// <summary>
	/// Action While Hero Change Timer.
	/// </summary>
	public void OnClickChangetype()
	{
		// Calls ChangeType at once and then every half second until ChangeType cancels itself.
		InvokeRepeating("ChangeType", 0, 0.5f);
	}
	/// <summary>
	/// Will be Called every half second.
	/// </summary>
	public void ChangeType()
	{
		// Turns on the list tab for Type if it is off. The first call that finds it already on
		// cancels the repeat, so at least two calls run when the tab starts off.
		switch(Type)
		{
		case CanUseItemType.ArmorList:
			if(!HeroUIEquipList.Instance._toggles[2].value)
			{
				HeroUIEquipList.Instance._toggles[2].value=true;
			}
			else
			{
				CancelInvoke("ChangeType");
			}
			break;
		case CanUseItemType.WeaponList:
			if(!HeroUIEquipList.Instance._toggles[1].value)
			{
				HeroUIEquipList.Instance._toggles[1].value=true;
			}
			else
			{
				CancelInvoke("ChangeType");
			}
			break;
		case CanUseItemType.AccessoryList:
			if(!HeroUIEquipList.Instance._toggles[3].value)
			{
				HeroUIEquipList.Instance._toggles[3].value=true;
			}
			else
			{
				CancelInvoke("ChangeType");
			}
			break;
		}
	}
	/// <summary>
	/// Raises the click info event.
	/// </summary>
	/// <param name="obj">Game Object name.</param>
	public void OnClickInfo(GameObject obj)
	{
		// Handles the panel's buttons by the clicked object's name. It always hides the fetter
		// panel, then closes HeroUIStateUP and HeroUIStateUpStar if open. Most cases either push a
		// message box explaining a refusal, or switch HeroUIManager's state and hand the hero to
		// another UI.
		HideHeroFriendSystem();
		
		if(obj != null)
		{
			string objName = obj.name;
			
			if(!string.IsNullOrEmpty(objName))
			{
				HeroUIManager uiManager = HeroUIManager.Instance;
				//중첩 레이어 들의 자식중 토글이 열려 있는 경우 닫아 준뒤 상태 변환을 해준다.
				if (HeroUIStateUP.Instance.gameObject.activeInHierarchy)
				{
					HeroUIStateUP.Instance.Hide();
				}
				if (HeroUIStateUpStar.Instance.gameObject.activeInHierarchy)
				{
					HeroUIStateUpStar.Instance.Hide();
				}

				switch(objName)
				{
				case "Button_HeroUI_Info_Equip":
					if(HeroUIEquipList.Instance != null)
					{
						HeroUIEquipList.Instance._equipListState = -1;
					}
					// Marks the panel as entered through equipment, which changes what
					// OnClickSellConfirm does.
					_backToInvenNum = 2;
					HeroListUI.Instance._isRecovery = false;
					Instance.ChangeToggleState(HeroUIConst.StateType.kStateEquip);
					uiManager.SwitchState(HeroUIConst.StateType.kStateEquip);
					HeroSkillUpgradeUI.Instance.Hide();
					break;
				case "Button_HeroUI_Info_UP":
					//강화 레벨 제한
					if(UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("AdvancedButtonMinLevel").Note)
					{
						MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("AdvancedMinLevel_ErrorTips"), Table<GlobalTableData>.GetProperty("AdvancedButtonMinLevel").Note));
					}else
					{
						HeroSkillUpgradeUI.Instance.Hide();
						_markPossibles[0].gameObject.SetActive(false);
						HeroUIStateUP.Instance.Show();
						break;
					}
					break;
				case "Button_HeroUI_Info_Mix":
					break;
				case "Button_HeroUI_Info_Level":
					HeroUIStateUP.Instance.ShowUpLevel();
					break;
				case "Button_HeroUI_Info_TeamAdd":
					// Team add is refused for a hero placed in a building that is not the castle,
					// and when a hero of the same Category is already placed or in a team.
					if(0 < _aHero.town_object_seq && HeroInven.Instance.GetTypeFromBuildingUid(_aHero.town_object_seq) != HeroInven.PlacementEnum.kCastle)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroInfoWarnJoinTeam"));
					}else if(HeroInven.Instance.IsPlaceUseHeroTableId(_aHero.tableData.Category)){
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("RejectPlaceSameID"));
					}else if(HeroInven.Instance.IsTeamUseHeroTableId(_aHero.tableData.Category)){
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("RejectPlaceSameID"));
					}else
					{
						if(HeroUIManager.Instance != null && HeroTeamUI.Instance != null)
						{
							HeroSkillUpgradeUI.Instance.Hide();
							HeroTeamUI.Instance.IsRecoveryShow = true;
							HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
							HeroTeamUI.Instance.MemberAdd(_aHero);
							IsShowFetter = true;
						}
						
						break;
					}
					break;
				case "Button_HeroUI_Info_TeamRemove":
					if(HeroUIManager.Instance != null && HeroTeamUI.Instance != null)
					{
						HeroTeamUI.Instance.IsRecoveryShow = true;
						HeroListUI.Instance._isRecovery = false;
						uiManager.SwitchState(HeroUIConst.StateType.kTeam);
						HeroTeamUI.Instance.MemberRemove(_aHero);
						HeroSkillUpgradeUI.Instance.Hide();
					}
					break;
				case "Button_HeroUI_Info_TeamChange":
					if(HeroUIManager.Instance != null && HeroTeamUI.Instance != null)
					{
						HeroSkillUpgradeUI.Instance.Hide();
						HeroTeamUI.Instance.IsRecoveryShow = true;
						uiManager.SwitchState(HeroUIConst.StateType.kTeam);
						HeroTeamUI.Instance.MemberChange(_aHero);
						if(HeroTeamUI.Instance.PlacementStatus != HeroInven.PlacementEnum.kCastle)
						{
							IsShowFetter = true;
						}
					}
					break;
				case "Button_HeroUI_Info_Sell":
					HeroInfo activeHero=HeroInven.Instance.ActiveHero;
					// Party members and placed heroes cannot be sold. Otherwise a confirm box
					// shows SellItemCount and calls OnClickSellConfirm on this object when
					// accepted.
					if (activeHero.IsPartyMember())
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_NoParty"));
						return;
					}
					else if (0<activeHero.town_object_seq)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroInfoWarnSellPlaceHero"));
						return;
					}
					MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_Ask"),activeHero.tableData.SellItemCount), gameObject,"OnClickSellConfirm",InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_Purchase"));
					
					break;
				case "Button_HeroUI_Info_Exit":
					// Exit runs CloseUI and then repeats the team-state switch. The tutorial gets
					// its top-info step when one is running, and TopInfoUI and HeroUIManager are
					// shown again only while HeroTeamUI is active.
					CloseUI();
					if(TutorialUI.Instance && TutorialUI.Instance.IsTutorial()) {
						TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTopinfor, this.gameObject);
					}
					HeroTeamUI.Instance.IsRecoveryShow = true;
					_backToInvenNum = 0;
					uiManager.SwitchState(HeroUIConst.StateType.kTeam);
					//topinfo
					if(HeroTeamUI.Instance != null && HeroTeamUI.Instance.gameObject.activeSelf)
					{
						TopInfoUI.Instance.Show();
						HeroUIManager.Instance.Show();
					}
					break;
				case "Button_HeroUI_Info_Herit":
					uiManager.SwitchState(HeroUIConst.StateType.kStateHerit);
					break;
				case "Button_HeroUI_Info_Evolution":
					if(Table<HeroEvolutionTableData>.DataList == null)
					{
						break;
					}
					
					// Evolution is refused when no evolution row has the active hero's
					// hero_table_id as its ID.
					HeroEvolutionTableData evolutionHero = Array.Find(Table<HeroEvolutionTableData>.DataList , evolutionData => evolutionData.ID == HeroInven.Instance.ActiveHero.hero_table_id);
					
					if(Table<HeroEvolutionTableData>.DataList != null && evolutionHero == null)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueEvolutionNotSupport"));
					}else
					{
						HeroSkillUpgradeUI.Instance.Hide();
						HeroListUI.Instance._isRecovery = false;
						HeroUIStateUpStar.Instance.Show();
						break;
					}
					break;

				case "Button_HeroUI_Info_Awake":
					// Awakening needs, in order, a row for the next awake level, an account level
					// of at least HeroAwakenCorpsLevel and a grade of at least
					// HeroAwakenStarsLevel. Each failure shows its own message and returns.
					if(HeroAwakenTable.GetPropertyFromAwakeLevel(_aHero.AwakeLevel + 1) == null)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips11"));
						return;
					}
					
					if(UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("HeroAwakenCorpsLevel").Note)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_Error1"));
						return;
					}
					
					if(_aHero.tableData.Grade < Table<GlobalTableData>.GetProperty("HeroAwakenStarsLevel").Note)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_Error3"));
						return;
					}

					HeroListUI.Instance._isRecovery = false;
					uiManager.SwitchState(HeroUIConst.StateType.kStateAwake);
					break;
				case "Button_HeroUI_Info_SkillUP":
					break;
				case "Button_HeroUI_Info_Specialize":
					// Specialization opens only at an account level of SpecializationLevel or
					// above; below that the level is shown in the message.
					if(UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("SpecializationLevel").Note)
					{
						HeroSpecializeUI.Instance.Show(_aHero);
						HeroSkillUpgradeUI.Instance.Hide();
					}
					else
					{
						MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), Table<GlobalTableData>.GetProperty("SpecializationLevel").Note));
					}
					break;
				case "Button_HeroUI_Info_Place":
					// Placing is refused for party members, while the guild PVP lock is on, for
					// heroes already placed, for a Category already used in a team or placement,
					// and for types GudgeHeroType rejects. Otherwise HeroTeamUI places the hero
					// after the switch to the team state.
					if(_aHero.IsPartyMember()) {
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroInfoWarnPlaceHero"));
					} else if( HeroInven.Instance.IsHeroGuildPVPLock() ) {
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_Error10"));
					} else if(0 < _aHero.town_object_seq) {
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroInfoWarnAlreadyPlace"));
					}else if(HeroInven.Instance.IsTeamUseHeroTableId(_aHero.tableData.Category)){
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("RejectPlaceSameID"));
					}else if(HeroInven.Instance.IsPlaceUseHeroTableId(_aHero.tableData.Category)){
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("RejectPlaceSameID"));
					}else if(GudgeHeroType())
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MaterialNotCollocate"));
					}else {
						HeroTeamUI.Instance.IsRecoveryShow = true;
						uiManager.SwitchState(HeroUIConst.StateType.kTeam);
						HeroTeamUI.Instance.OnPlaceHero(_aHero);
						IsShowFetter = true;
						HeroSkillUpgradeUI.Instance.Hide();
						break;
					}
					break;
				case "Button_HeroUI_Info_PlaceLeave":
					HeroTeamUI.Instance.IsRecoveryShow = true;
					HeroListUI.Instance._isRecovery = false;
					uiManager.SwitchState(HeroUIConst.StateType.kTeam);
					HeroTeamUI.Instance.OnPlaceLeaveHero(_aHero);
					HeroSkillUpgradeUI.Instance.Hide();
					break;
				case "Button_HeroUI_Info_Compound":
					break;
				case "Button_HeroUI_Info_SkillReset" : 
					OnClickSkillReset();
					break;
				case "Button_HeroUI_Info_Devide" :
					// Dismantling is refused for a hero with a non-zero mineId. The preview is
					// built as two parallel lists, itemData for the items and itemValue for their
					// counts at the same index.
					if(HeroInven.Instance.ActiveHero.mineId != 0) {
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ResStationNotDevide"));
						return;
					}
					
					List<int> itemValue = new List<int>();
					List<ItemTableData> itemData = new List<ItemTableData>();
					HeroInfo tempHeroInfo=HeroInven.Instance.ActiveHero;
					HeroTableData tempHeroData=tempHeroInfo.tableData;
					ItemTableData ResolvefragmentItem1= ItemTable.GetProperty(tempHeroData.ResolvefragmentID1);
					ItemTableData ResolvefragmentItem2= ItemTable.GetProperty(tempHeroData.ResolvefragmentID2);
					float ResetProportion=GlobalTable.GetNote("ResetProportion")/100;
					ExpUpGradeTableData upgradeReturnToKoi=ExpUpGradeTable.GetPropertyFromLevel(HeroInven.Instance.ActiveHero.enchant);
					
					// cost sums GetHeart over the current grade of each shown skill; grades
					// returning 5 and 10 give 15. OnClickSkillReset computes the same sum.
					int cost = 0;
					if(_state != null && HeroInven.Instance.ActiveHero != null) 
					{
						_aHero = HeroInven.Instance.ActiveHero;
						HeroTableData _heroData = _aHero.tableData;
						if(_heroData != null && _skillSlots != null && SkillTable.Instance.Table != null)
						{
							int skillCount = _heroData.SkillCount;
							int skillSlots = _skillSlots.Length;

							SkillTableData skillData;
							for(int i=0; i<skillSlots; i++) 
							{
								if(i<skillCount) 
								{
									int skill_lvl = 0;
									_aHero.skill_list.TryGetValue( _heroData.SkillID[i], out skill_lvl );
									skillData = _aHero.GetSkillDataFromGrade( _heroData.SkillID[i], skill_lvl );
									if(skillData != null) 
									{
										cost+=SkillLevelTable.GetProperty(skillData.ID).GetHeart;
									}
								}
							}
						}
					}

					//返還2心
					itemValue.Add(cost);
					//返還2心
					itemData.Add(ItemTable.GetProperty(3003));

						// After the checks for party membership, placement and bag room, the
						// preview is shown with OnClickHeroResolve as the confirm callback.
						if(tempHeroInfo.IsPartyMember()) 
						{
							MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TeamHeroNoResolve"));
						} 
						else if(0 < tempHeroInfo.town_object_seq) 
						{
							MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuildHeroNoResolve"));
						} 
						else if(!QuestManager.Instance.EnoughItemCntInBag(4, 0)) 
						{
							MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroResolveDefeat"));
						} 
						else if(tempHeroData.ResolvefragmentCount2 > 0)
						{
							int returnKoi=0;
							returnKoi = LevelTable.GetPropertyFromLevel(_aHero.level).GiveBackExp;
							if(returnKoi > 0) 
							{
								if(itemData.Contains(ItemTable.GetProperty(3101))) {
									int index = itemData.FindIndex(temp => temp.ID == 3101);
									itemValue[index] += returnKoi;
								} else {
									itemValue.Add(returnKoi);
									itemData.Add(ItemTable.GetProperty(3101));
								}
							}
							if (ResolvefragmentItem1 != null) 
								{
									itemData.Add(ResolvefragmentItem1);
									itemValue.Add(tempHeroInfo.tableData.ResolvefragmentCount1);
								}
							if (ResolvefragmentItem2 != null) 
								{
									itemData.Add(ResolvefragmentItem2);
									itemValue.Add(tempHeroInfo.tableData.ResolvefragmentCount2);
								}
							MessageBoxUI.Instance.PushMessageBoxDisplayItems(
								InGameMessageTable.GetPropertyFromLanguage("HeroResolveTips")
								, this.gameObject, "OnClickHeroResolve", InGameSystemMessage.GetPropertyFromLanguage("Ok")
								, itemData, itemValue, null, null);
						}
						else
						{
							if (ResolvefragmentItem1 != null) 
								{
									itemData.Add(ResolvefragmentItem1);
									itemValue.Add(tempHeroInfo.tableData.ResolvefragmentCount1);
								}
							
							
							MessageBoxUI.Instance.PushMessageBoxDisplayItems(
								InGameMessageTable.GetPropertyFromLanguage("HeroResolveTips")
								, this.gameObject, "OnClickHeroResolve", InGameSystemMessage.GetPropertyFromLanguage("Ok")
								, itemData, itemValue, null, null);
						}
					break;
				default:
					Debug.Log(string.Format("No Button Function : {0}",objName));
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// 配置狀態檢查
	/// </summary>
	/// <returns><c>true</c>, if hero type was gudged, <c>false</c> otherwise.</returns>
	private bool GudgeHeroType()
	{
		// Returns true for a HeroType that cannot be placed: 0, 1 and 2 give false, while 3, 4 and
		// any other value give true.
		bool isDeploy=false;
		switch(_aHero.tableData.HeroType)
		{
			case 0:
			case 1:
			case 2:
				isDeploy=false;
				break;
			case 3:
			case 4:
				isDeploy=true;
				break;
			default:
				isDeploy=true;
				break;
		}
		return isDeploy;
	}
	
	/// <summary>
	/// On Click SkillReset.
	/// </summary>
	public void OnClickSkillReset()
	{
		// Sums the hearts returned by the current skill grades and asks for confirmation, showing
		// the SkillResetNeedJewel note and that sum. The callback OnClickSkillResetConfirm is
		// looked up on HeroSkillUpgradeUI's object, not on this one.
		int heartCount=0;
		if(_state != null && HeroInven.Instance.ActiveHero != null) 
		{
			_aHero = HeroInven.Instance.ActiveHero;
			HeroTableData _heroData = _aHero.tableData;
			if(_heroData != null && _skillSlots != null && SkillTable.Instance.Table != null)
			{
				int skillCount = _heroData.SkillCount;
				int skillSlots = _skillSlots.Length;


				SkillTableData skillData;
				for(int i=0; i<skillSlots; i++) 
				{
					if(i<skillCount) 
					{
						int skill_lvl = 0;
						_aHero.skill_list.TryGetValue( _heroData.SkillID[i], out skill_lvl );
						skillData = _aHero.GetSkillDataFromGrade( _heroData.SkillID[i], skill_lvl );
						if(skillData != null) 
						{
							heartCount+=SkillLevelTable.GetProperty(skillData.ID).GetHeart;
						}
					}
				}
			}
		}
		List<int> resetCost = new List<int>();
		resetCost.Add(heartCount);
		
		List<ItemTableData> costJewel = new List<ItemTableData>();
		costJewel.Add(ItemTable.GetProperty(3003));
		
		MessageBoxUI.Instance.PushMessageBoxDisplayItems(string.Format(
		                                                 InGameMessageTable.GetPropertyFromLanguage("IsSkillReset"),
		                                                 Table<GlobalTableData>.GetProperty("SkillResetNeedJewel").Note,
		                                                 heartCount),
		                                                 HeroSkillUpgradeUI.Instance.gameObject, 
		                                                 "OnClickSkillResetConfirm", 
		                                                 InGameSystemMessage.GetPropertyFromLanguage("Ok"), 
		                                                 costJewel, resetCost, null, null);
	}
	
	void OnClickHeroResolve()
	{
		// Confirm callback of the dismantle preview; it closes the skill panel and sends the
		// resolve request through HeroTeamUI.
		HeroSkillUpgradeUI.Instance.Hide();
		HeroTeamUI.Instance.Send_Hero_Resolve(false);
	}
	
	public void Recv_S2C_Hero_Skill_Reset(CPacket packet)
	{
		// Handles the server's skill reset reply. Result 0 refreshes user info, resets the hero's
		// skill levels locally and redraws the skills; any other result opens the gem purchase.
		S2C_Hero_Skill_Reset bsonPacket = packet.GetBsonPacket<S2C_Hero_Skill_Reset>();
		if(bsonPacket != null)
		{
			int result = bsonPacket.result;
			if(result == 0)
			{
				UserInfo.Instance.SendUserInfo(false);
				SetSkillResetSuccess();
				ShowSkills(_aHero);
			}else {
				BuyGem();
			}
		}
	}
	
	void SetSkillResetSuccess()
	{
		// Resets skill_list to level 0 for every skill and writes "+1" to every skill label, so
		// SetSkillResetButton then disables the reset button. ShowSkills afterwards redraws from
		// the reset list.
		for(int i = 0; i < SkillLevelLabel.Length; i++)
		{
			_aHero.skill_list = new Dictionary<int, int>();
			for(int j = 0; j < _aHero.tableData.SkillCount; j++) {
				_aHero.skill_list.Add(_aHero.tableData.SkillID[j], 0);
			}

			SkillLevelLabel[i].text = "+1";
			SetSkillResetButton();
		}
	}

	public void BuyGem()
	{
		// Does nothing when there is no ShopUI instance.
		if(ShopUI.Instance != null)
		{
			ShopUI.Instance.BuyGem();
		}
	}
	
	public void OnClickSellConfirm()
	{
		// Sell confirm callback. Below 2, HeroListUI recovers its state; when entered through
		// equipment (2), recovery is off and the counter returns to 0. The sell request then goes
		// out for the active hero's uid.
		HeroTeamUI.Instance.IsRecoveryShow = true;
		if(_backToInvenNum < 2)
		{
			HeroListUI.Instance._isRecovery = true;
		}else
		{
			HeroListUI.Instance._isRecovery = false;
			_backToInvenNum = 0;
		}
		HeroTeamUI.Instance.Send_C2S_Hero_Sell(HeroInven.Instance.ActiveHero.uid , false);
	}

public void OnClickEquipAccessory()
{
	// Each slot handler hides the fetter panel, sets Type to the list the slot belongs to, and
	// then shows the equipped item's tooltip. For an id of 0 or below it offers to open the
	// equipment view instead. The id must be a key of InfoLilsts, because the dictionary indexer
	// throws otherwise.
	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.AccessoryList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.accessory_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.accessory_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipNecklace()
{

	HeroFriendUi.SetActive(false);
	// Necklace, ring and bracelet share the accessory list with the accessory slot.
	Type = CanUseItemType.AccessoryList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		
		if(0 < HeroInven.Instance.ActiveHero.necklace_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.necklace_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipRing()
{
	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.AccessoryList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.ring_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.ring_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipBracelet()
{

	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.AccessoryList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.bracelet_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.bracelet_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipWeapon()
{
	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.WeaponList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.weapon_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.weapon_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipArmor()
{
	HeroFriendUi.SetActive(false);
	// Armor, shield, helmet and shoes all open the armor list.
	Type = CanUseItemType.ArmorList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.armor_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.armor_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipShield()
{
	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.ArmorList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.shield_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.shield_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipHelmet()
{

	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.ArmorList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.helmet_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.helmet_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipShoe()
{

	HeroFriendUi.SetActive(false);
	Type = CanUseItemType.ArmorList;
	if(CommonUI.Instance != null && HeroInven.Instance != null && ItemInven.Instance != null)
	{
		if(0 < HeroInven.Instance.ActiveHero.shoes_id)
		{
			CommonUI.Instance.ToolTipItem(ItemInven.Instance.InfoLilsts[HeroInven.Instance.ActiveHero.shoes_id]);
		}else
		{
			CheckMsgInfoEquip();
		}
	}
}

public void OnClickEquipAttribute()
{
}
#endregion
	/// <summary>
	/// Sets the enchant and compound hint marks. Each checker starts at defaultNum and is settled
	/// to possibleNum, limitNum or eventMarkNum, and only an unsettled checker triggers the scan of
	/// other heroes. In this method, marks change only when the inventory holds at least one hero.
	/// </summary>
	private void CheckMarkPossible()
	{
		int defaultNum = 0;
		int possibleNum = 1;
		int limitNum = 2;
		int eventMarkNum = 3;

		bool[][] checkMatrix = null;
		
		int enchantChecker = defaultNum;
		int evolutionChecker = defaultNum;
		int compoundChecker = defaultNum;
		
		if(_aHero != null && _markPossibles != null 
		   && _markPossibles.Length == 3 && HeroInven.Instance != null 
		   && HeroInven.Instance.InfoLists != null) 
		{
			// Enchant is at its limit when enchant equals the hero table's MaxUpgrade.
			if(_aHero.enchant == HeroTable.GetProperty(_aHero.hero_table_id).MaxUpgrade) {
			
				enchantChecker = limitNum;
			}
			
			// Compound is at its limit at MaxGrade. It is settled as eventMarkNum when the hero is
			// below MaxEnchant or MaxHeroLevel, or is in a party or placed, so only an idle, maxed
			// hero stays open for the scan.
			if(_aHero.tableData.Grade == Table<GlobalTableData>.GetProperty("MaxGrade").Note) {
				compoundChecker = limitNum;
			}else if(_aHero.enchant != Table<GlobalTableData>.GetProperty("MaxEnchant").Note
			         || _aHero.level != Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note
			         || _aHero.IsPartyMember()
			         || 0 < _aHero.town_object_seq) {
				compoundChecker = eventMarkNum;
			}
			
			if(_aHero.EvolutionData == null) {
				evolutionChecker = limitNum;
			}else if(_aHero.enchant == Table<GlobalTableData>.GetProperty("MaxEnchant").Note
			         && _aHero.level == Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note
			         && !_aHero.IsPartyMember()
			         && _aHero.town_object_seq == 0) {
				if(checkMatrix == null) {
					checkMatrix = new bool[3][];
				}
			}else
			{
				evolutionChecker = eventMarkNum;
			}
			
			if( enchantChecker == defaultNum
			   || compoundChecker == defaultNum
			   || evolutionChecker == defaultNum) {
				List<HeroInfo> heroList = null;
				Dictionary<int,HeroInfo>.ValueCollection values = HeroInven.Instance.InfoLists.Values;
				
				
				if(values != null) {
					heroList = values.ToList();
				}
				
				//enchant
				if(enchantChecker == defaultNum) {
					// Enchant becomes possible when gold and the count of the needed item meet the
					// ExpUpGradeTable row for the current enchant.
					ExpUpGradeTableData upgradeData = ExpUpGradeTable.GetPropertyFromLevel(_aHero.enchant);
					if(upgradeData != null) {
						int haveItemCount = ItemInven.Instance.GetItemCountByTableID(upgradeData.NeedItemID);
						if( UserInfo.Instance.UserInfoData.gold >= upgradeData.NeedGold
						   && haveItemCount >= upgradeData.NeedItemNum) {
							enchantChecker = possibleNum;
						}
					}
				}
				
				if( heroList != null && 0 < heroList.Count) {
					for(int i=0; i<heroList.Count; i++) {
						HeroInfo targetHero = heroList[i];
						if(targetHero != null
						    && targetHero.uid != _aHero.uid) {
							if(!targetHero.IsPartyMember() && targetHero.town_object_seq <= 0)
							{
								// Compound becomes possible once another idle hero, one not in a
								// party and with a town_object_seq of 0 or below, has the same
								// grade at MaxEnchant and MaxHeroLevel.
								if(compoundChecker == defaultNum && targetHero.tableData.Grade == _aHero.tableData.Grade 
								   && targetHero.enchant == Table<GlobalTableData>.GetProperty("MaxEnchant").Note
								   && targetHero.level == Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note) {
									compoundChecker = possibleNum;
								}
								
								if(evolutionChecker == defaultNum && checkMatrix != null
								   && checkMatrix[0] != null && checkMatrix[1] != null && checkMatrix[2] != null) {
									int gradeMatrixIndex = 0;
									int heroMatrixIndex = 0;
									if(0 < checkMatrix[gradeMatrixIndex].Length
									   && !checkMatrix[gradeMatrixIndex][0]
									   && _aHero.hero_table_id == targetHero.hero_table_id){
										for(heroMatrixIndex = 1; heroMatrixIndex < checkMatrix[gradeMatrixIndex].Length; heroMatrixIndex++)
										{
											if(!checkMatrix[gradeMatrixIndex][heroMatrixIndex]) {
												checkMatrix[gradeMatrixIndex][heroMatrixIndex] = true;
												heroMatrixIndex++;
												break;
											}
										}
										if(heroMatrixIndex == checkMatrix[gradeMatrixIndex].Length) {
											checkMatrix[gradeMatrixIndex][0] = true;
										}
										continue;
									}
									
									gradeMatrixIndex = 1;
									if(0 < checkMatrix[gradeMatrixIndex].Length
									   && !checkMatrix[gradeMatrixIndex][0]) {
										for(heroMatrixIndex = 1; heroMatrixIndex < checkMatrix[gradeMatrixIndex].Length; heroMatrixIndex++)
										{
											if(!checkMatrix[gradeMatrixIndex][heroMatrixIndex])
											{
												checkMatrix[gradeMatrixIndex][heroMatrixIndex] = true;
												heroMatrixIndex++;
												break;
											}
										}
										if(heroMatrixIndex == checkMatrix[gradeMatrixIndex].Length){
											checkMatrix[gradeMatrixIndex][0] = true;
										}
										continue;
									}
									
									gradeMatrixIndex = 2;
									if(0 < checkMatrix[gradeMatrixIndex].Length) {
										if ((!checkMatrix[gradeMatrixIndex][0]) || (!checkMatrix[gradeMatrixIndex][1]))
										{
											if (_aHero.tableData.Grade == targetHero.tableData.Grade && targetHero.tableData.HeroType != 3)
											{
												for(heroMatrixIndex = 1; heroMatrixIndex < checkMatrix[gradeMatrixIndex].Length; heroMatrixIndex++)
												{
													if(!checkMatrix[gradeMatrixIndex][heroMatrixIndex]) {
														checkMatrix[gradeMatrixIndex][heroMatrixIndex] = true;
														heroMatrixIndex++;
														break;
													}
												}
												if(heroMatrixIndex == checkMatrix[gradeMatrixIndex].Length) {
													checkMatrix[gradeMatrixIndex][0] = true;
												}
												continue;
											}
										}
									}
									
									if(((checkMatrix[0][0] && checkMatrix[1][0]) && checkMatrix[2][0])) {
										evolutionChecker = possibleNum;
									}
								}
							}
						}
						// The scan stops as soon as all three checkers are settled.
						if(enchantChecker != defaultNum
						   && compoundChecker != defaultNum
						   && evolutionChecker != defaultNum)
						{
							break;
						}
					}
				
					int enchantItemTableID = HeroTable.GetProperty(_aHero.tableData.ID).EnhanceNeedItem;
					int enchantNeedItemCount = ItemInven.Instance.GetItemCountByTableID(enchantItemTableID);
					// % 10 takes the last decimal digit; 35 gives 5. Mark 0 also needs more than
					// one of the hero's EnhanceNeedItem and an enchant below MaxUpgrade.
					int minEvoGrade = _aHero.tableData.MinMaxEvolution % 10;
					
					if(enchantChecker == possibleNum 
					   && _aHero.enchant < _aHero.tableData.MaxUpgrade
					   && enchantNeedItemCount > 1
					   && _aHero.tableData.Grade == minEvoGrade //進化最小階段
					   ) 
					{
						_markPossibles[0].gameObject.SetActive(true);
					} else {
						_markPossibles[0].gameObject.SetActive(false);
					}
					
					if(evolutionChecker == possibleNum 
					   || (checkMatrix != null && checkMatrix[0] != null && checkMatrix[0][0] && 
					    checkMatrix[1] != null && checkMatrix[1][0] &&
					    checkMatrix[2] != null && checkMatrix[2][0])) {
						_markPossibles[1].gameObject.SetActive(true);
					} else {
						_markPossibles[1].gameObject.SetActive(false);
					}
					
					if(compoundChecker == possibleNum) {
						_markPossibles[2].gameObject.SetActive(true);
					} else {
						_markPossibles[2].gameObject.SetActive(false);
					}
				}
			} else if(_markPossibles != null && 0 < _markPossibles.Length)
			{
				// Reached when every checker was settled before the scan; all marks are hidden.
				for(int i=0; i<_markPossibles.Length; i++) {
					if(_markPossibles[i] != null) {
						_markPossibles[i].gameObject.SetActive(false);
					}
				}
			}
		} else if(_markPossibles != null && 0 < _markPossibles.Length)
		{
			// With no hero, no inventory, or a mark array other than three, every assigned mark is
			// hidden.
			for(int i=0; i<_markPossibles.Length; i++) {
				if(_markPossibles[i] != null) {
					_markPossibles[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	void checkEvolutionMark() {
		bool enableBtn=false;
		// Mark 1 takes HeroUIStateUpStar's own check; Setup calls this after CheckMarkPossible, so
		// this value is the one shown.
		enableBtn=HeroUIStateUpStar.Instance.CheckUpstarEnable();
		_markPossibles[1].gameObject.SetActive(enableBtn);
	}
	
	private void CheckEventEnchantUp() {
		if(_spriteEventEnchantUp != null) {
			// Shows the enchant event sprite only while UserInfo reports the kHeroEnchantUp event
			// active.
			if(UserInfo.Instance != null && UserInfo.Instance.IsActiveEvent(EventID.kHeroEnchantUp)) {
				_spriteEventEnchantUp.gameObject.SetActive(true);
			} else {
				_spriteEventEnchantUp.gameObject.SetActive(false);
			}
		}
	}
	
	private void CheckMsgInfoEquip()
	{
		// Asks whether to open the equipment view, calling OnInfoEquip on acceptance. The box is
		// skipped without notice when either text has no translation.
		if(MessageBoxUI.Instance != null)
		{
			string messageGetInfo = InGameMessageTable.GetPropertyFromLanguage("HeroInfoUI.CheckMsgInfoEquip");
			string messageOK = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK");
			
			if(!string.IsNullOrEmpty(messageGetInfo) && !string.IsNullOrEmpty(messageOK))
			{
				MessageBoxUI.Instance.PushMessageBox(messageGetInfo, gameObject, "OnInfoEquip" , messageOK);
			}
		}
	}

	public void OnInfoEquip() {
		// Reuses OnClickInfo's equipment branch by passing a new GameObject that carries that
		// button's name.
		GameObject equipButton = new GameObject();
		equipButton.name = "Button_HeroUI_Info_Equip";
		OnClickInfo(equipButton);
	}

	public void ShowHeroFriendSystem()
	{
		// Opens the fetter panel: it closes the star-up and UP panels if shown, selects the fetter
		// tab, fills the rows for _aHero and hides the skill upgrade panel.
		if(HeroUIStateUpStar.Instance.isShow)
		{
			HeroUIStateUpStar.Instance.Hide();
		}
		if(HeroUIUP.Instance !=null && HeroUIUP.Instance.gameObject.activeInHierarchy)
		{
			HeroUIUP.Instance.Hide();
		}
		ChangeToggleState(HeroUIConst.StateType.kStateHeroFriend);
		SetFormatHeroFetter(_aHero);
		HeroFriendUi.SetActive(true);
		HeroSkillUpgradeUI.Instance.Hide();
	}
	public void HideHeroFriendSystem()
	{
		// Closes the fetter panel and reactivates the skill upgrade panel's GameObject directly,
		// without going through its Show.
		HeroFriendUi.SetActive(false);
		HeroSkillUpgradeUI.Instance.gameObject.SetActive(true);
	}
	public void OnClickEnterHeroFriend()
	{
		ShowHeroFriendSystem();
	}
	public void OnClickExitHeroFriend()
	{
		HideHeroFriendSystem();
	}
	public void ButtonText()
	{
		Label_EnterFriendButton.text = InGameMessageTable.GetPropertyFromLanguage("Label_Fetter");
		Label_ExitFriendbutton.text = InGameMessageTable.GetPropertyFromLanguage("WantBack");
	}
	public void SetFormatHeroFetter(HeroInfo info)
	{
		// Fills one row per LabelFriends entry from the hero's Fetters ids. Id 0 clears and hides
		// the row; any other id is formatted by its active stage with NGUI colour tags. Fetters,
		// HeroFriendList and LabelFriendsTitle need at least as many entries as LabelFriends.
		FetterTableData _data = null;
		
		List<string> _list = new List<string>();
		for (int i =0; i<LabelFriends.Length;++i)
		{
			if(info.tableData.Fetters[i]!=0)
			{
				_list.Clear();
				_data=FetterTable.GetProperty(info.tableData.Fetters[i]);
				if(_data==null)
				{
					NativeDebug.LogError("the fettertabledata is null");
					// A FetterTable miss returns at once, leaving later rows and the table layout
					// as they were.
					return ;

				}
				HeroFriendList[i].SetActive(true);
				// stage is GetActiveFetterMinStar minus one. _list, cleared just before the call,
				// holds what the call adds and is split on in the stage 6 branch.
				int stage = HeroInven.Instance.GetActiveFetterMinStar(_data,_list)-1;
					if(stage==6)
					{
						if(!_list.Contains(info.tableData.name))
						{
							_list.Add(info.tableData.name);
						}
						// Stage 6 splits FetterTip around each entry of _list, including the
						// hero's own name, and rebuilds it with each name in its own colour. It
						// needs one more piece than names: names A and B in "x A y B z" give
						// pieces x, y and z.
						string[] split= _data.FetterTip.Split(_list.ToArray(),StringSplitOptions.RemoveEmptyEntries);
						string _formatstring="[817775]";
						for(int n=0;n<_list.Count;++n)
						{
							_formatstring += string.Format("{0}[612E2E]{1}[-]",split[n],_list[n]);
						}
						_formatstring += split[split.Length-1]+"[-]";

						// Only FetterEffect[0] is passed, divided by 100, so 1500 shows as 15.
						LabelFriends[i].text = string.Format(_formatstring,_data.FetterEffect[0]/100);

						List<int> _listGroup = new List<int>();
						_listGroup.AddRange(_data.FetterHeroGroup);
						HeroFriendList[i].GetComponent<HeroUi_Heroicon>().SetUp(_listGroup);
						LabelFriendsTitle[i].text =string.Format(_data.name);
					}
					else if(stage==0)
					{
						// Stage 0 keeps the text before the first "{0}%" and appends that
						// placeholder, filled with FetterEffect[0] / 100.
						string[] split= _data.FetterTip.Split(new string[]{"{0}%"},StringSplitOptions.RemoveEmptyEntries);

						LabelFriends[i].text =string.Format("[612E2E]"+split[0] + "{0}%[-][817775]",_data.FetterEffect[0]/100);
						List<int> _listGroup = new List<int>();
						_listGroup.AddRange(_data.FetterHeroGroup);
						HeroFriendList[i].GetComponent<HeroUi_Heroicon>().SetUp(_listGroup);
						LabelFriendsTitle[i].text =		string.Format("[612E2E]"+_data.name);
					}
					else if(stage==5)
					{
						// Stage 5 splits on "{0}%" and "{5}%" and needs two pieces. The six effect
						// values fill indices 0 to 5, so "{5}%" shows FetterEffect[5] / 100.
						string[] split= _data.FetterTip.Split(new string[]{"{0}%","{"+stage+"}%"},StringSplitOptions.RemoveEmptyEntries);
						LabelFriends[i].text = string.Format(
							"[612E2E]"+split[0] + "[-][817775]{0}%"
							+split[1]+"[-][612E2E]{"+stage+"}%[-]",
							_data.FetterEffect[0]/100,
							_data.FetterEffect[1]/100,
							_data.FetterEffect[2]/100,
							_data.FetterEffect[3]/100,
							_data.FetterEffect[4]/100,
							_data.FetterEffect[5]/100);
						List<int> _listGroup = new List<int>();
						_listGroup.AddRange(_data.FetterHeroGroup);
						HeroFriendList[i].GetComponent<HeroUi_Heroicon>().SetUp(_listGroup);
						LabelFriendsTitle[i].text =		string.Format("[612E2E]"+_data.name);
					}
					else
					{
					// Other stages also need a third piece after the stage placeholder. For
					// example, stage 2 splits on "{0}%" and "{2}%" and shows FetterEffect[2] / 100
					// in the second highlight.
					string[] split= _data.FetterTip.Split(new string[]{"{0}%","{"+stage+"}%"},StringSplitOptions.RemoveEmptyEntries);

						LabelFriends[i].text = string.Format("[612E2E]"+split[0] + "[-][817775]{0}%"+split[1]+"[-][612E2E]{"+stage+"}%[-][817775]"+split[2]+"[-]",
						                                     _data.FetterEffect[0]/100,
						                                     _data.FetterEffect[1]/100,
						                                     _data.FetterEffect[2]/100,
						                                     _data.FetterEffect[3]/100,
						                                     _data.FetterEffect[4]/100,
						                                     _data.FetterEffect[5]/100);
						List<int> _listGroup = new List<int>();
						_listGroup.AddRange(_data.FetterHeroGroup);
						HeroFriendList[i].GetComponent<HeroUi_Heroicon>().SetUp(_listGroup);
						LabelFriendsTitle[i].text =		string.Format("[612E2E]"+_data.name);
					}
				
			}
			else
			{
				LabelFriends[i].text="";
				HeroFriendList[i].SetActive(false);
				LabelFriendsTitle[i].text="";
			}
		}
		// Lays out the rows again once all of them are set.
		FriendTable.Reposition();
	}


	public void ChangeToggleState(HeroUIConst.StateType newState)
	{
		// Maps a state to its tab index, 0 for info up to 6 for specialize, and turns that toggle
		// on. States without a mapping leave the toggles unchanged.
		int index = -1;
		switch(newState)
		{
		case HeroUIConst.StateType.kStateInfo:
			index = 0;
			break;
		case HeroUIConst.StateType.kStateEquip:
			index = 1;
			break;
		case HeroUIConst.StateType.kStateLevelUp:
			index = 2;
			break;
		case HeroUIConst.StateType.kStateUP:
			index = 3;
			break;
		case HeroUIConst.StateType.kStateUpStar:
			index = 4;
			break;
		case HeroUIConst.StateType.kStateHeroFriend:
			index = 5;
			break;
		case HeroUIConst.StateType.kStateHeroSpecialize:
			index = 6;
			break;

		}
		if(index != -1)
		{
			toggles[index].value = true;
		}
	}
	
}
