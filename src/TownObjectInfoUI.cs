/*
 * Shows the info panel for one town production building: its name, grade, upgrade state, stored
 * points, combined defence, attack and HP, skill, 3D model, placed heroes and the make-item lists
 * grouped by level tab. Show or Refresh stores the TownObjectInfo in _info and then redraws
 * through UpdateTopInfo, UpdateUI and UpdateMakeItemTable; UpdateUI in turn runs
 * UpdateMakeItemTable, UpdateUpgradeTime and UpdatePlaceHero, which ends in
 * CalculateCurrentObjectInfo. Slot widgets are created once in Awake and only switched on or off
 * afterwards. Button handlers send save, immediate-upgrade and cancel packets keyed by _info.uid,
 * or move to the next or previous unlocked building type.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownObjectInfoUI : MonoBehaviour
{
	private const int MAX_SHOW_LEVEL_COUNT = 6;
	private const int MAX_MAKE_ITEM_COUNT = 20;
	
	public static TownObjectInfoUI Instance;
	public TownObjectInfo _info;
	
	private ItemTableData _makeItemData;
	/// <summary>
	/// Rows are level tabs and columns are item positions within a tab, all filled in Awake, so
	/// drawing never instantiates.
	/// </summary>
	private MakeItemSlotUI[,] _makeItemSlotList = new MakeItemSlotUI[MAX_SHOW_LEVEL_COUNT, MAX_MAKE_ITEM_COUNT];
	private GameObject _townObjectModel;
	
	private List<int> _levelList = new List<int>();
	private List<MakeItemTableData> _makeItemDataList = new List<MakeItemTableData>();

	public UILabel _label_TownObjectName;
	public UILabel _staticLabel_MakeTime;
	public UILabel _staticLabel_SaveItem;
	public UILabel _label_MakeTime;
	public UILabel _label_SaveCount;
	public UILabel _label_Defence;
	public UILabel _label_HP;
	
	public GameObject _townObjectModelDummy;
	public UISprite _objectIcon;
	
	public GameObject _makeItemSlotRes;
	public UITable[] _makeItemTables;
	public UILabel[] _makeItemTableLevelLabel;
	public UIDraggableCamera _draggableCamera;
	public UIToggle[] _tabToggle;
	public UIButton _immediateButton;
	public UIButton _upgradeButton;
	public UIButton _upgradeCancelButton;
	public UILabel _staticLabel_Upgrading;
	public UILabel _label_UpgradingTime;
	public UILabel _label_MakeListTitle;
	public UILabel _label_Tooltip;
	
	public 	UISprite[]		_spritePlaceHeros;				// <<!-- 랭크
	public 	UISprite[]		_spritePlaceHeroSlot1Grades;	// <<!-- 랭크

	public 	UISprite[]		_spritePlaceHeroSlot2Grades;	// <<!-- 랭크
	
	public UITable _tableHeroSlot1Grade;
	
	public UITable _tableHeroSlot2Grade;

	public 	UISprite		_fiiledSprite_SavePoint;		/// <!--보관용
	
	public UILabel _txtHeroManage;
	public UILabel _txtObjDefense;
	public UILabel _txtObjHP;
	public UILabel _txtObjAttack;
	public UILabel _txtObjType;
	
	public UILabel _txtBtnUpgrade;
	
	public UILabel _txtBtnUpgradeImmediate;
	
	public UILabel _texBtnUpgradeCancel;
	
	public UILabel _txtBtnUpgrading;
	
	public GameObject _itemMakeEventObj;
	
	/// <summary>
	/// Level of the tab currently being filled while UpdateMakeItemTable walks the rows.
	/// </summary>
	private int _lastShowMakeItemLevel = 0;
		
	/// <summary>
	/// Table ID whose model is currently shown; starting at 0 makes the first UpdateUI with a
	/// non-zero ID load a model.
	/// </summary>
	private int _lastUpdateTableID = 0;

	public UILabel		_label_MakeMaterielItem;	/// <!--	제조 재료 아이템 이름
	public UISprite		_sprite_MakeMaterielItem;	/// <!--	제조 재료 아이템 아이콘
	
	public UILabel FightPointLabel;
	public UILabel PlusPercentageLabel;
	public UILabel StaticFightPointLabel;
	
	public UISprite PercentageItemSprite;
	
	public UILabel		_label_Attack;
	public UILabel		_label_Lx;	// 스킬 레벨

	/// <summary>
	/// Sum of fight ratios of the heroes in the first two placement slots, written by
	/// UpdatePlaceHero and read by CalculateCurrentObjectInfo.
	/// </summary>
	private int m_CurrentObjectFightPoint;
	
	public UILabel _txtHeroChangeBtn;
	void Awake()
	{
		
		// The first instance to wake keeps the static reference; later ones leave it unchanged.
		if(Instance == null)
		{
			Instance = this;
		}
		
		// Hidden straight away so the panel only appears through Show.
		gameObject.SetActive(false);
		
		GameObject slotObj = null;
		for(int i = 0; i < MAX_SHOW_LEVEL_COUNT; ++i)
		{
			for(int j = 0; j < MAX_MAKE_ITEM_COUNT; ++j)
			{
				// A missing prefab or table leaves that row's slots null, so later drawing expects
				// both to be assigned for all six rows.
				if(_makeItemSlotRes != null && _makeItemTables[i] != null)	
				{
					slotObj = NGUITools.AddChild(_makeItemTables[i].gameObject, _makeItemSlotRes);
					_makeItemSlotList[i, j] = slotObj.GetComponent<MakeItemSlotUI>();
					_makeItemSlotList[i, j].SetDraggableCamera(_draggableCamera);
					_makeItemSlotList[i, j].gameObject.SetActive(false);
					// Strips the clone suffix, then appends row and column, so slot 3 of tab 1
					// becomes "<prefab>_1_3" until UpdateMakeItemTable renames it.
					_makeItemSlotList[i, j].name = _makeItemSlotList[i, j].name.Replace("(Clone)", string.Empty);
					_makeItemSlotList[i, j].name = string.Format("{0}_{1}_{2}", _makeItemSlotList[i, j].name, i, j);
					_makeItemTables[i].Reposition();
				}
			}
		}
	}
	
	void Start ()
	{
		Localization();
		
		// Refresh runs on each town info callback so the panel follows server-side changes to the
		// building.
		TownInfo.Instance.TowninfoCallBack.AddRecvCallBack(Refresh);
	}
	
	void Localization()
	{
		string text = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoHeroManage");
		// Each label is overwritten only when it exists and the lookup is non-empty, keeping the
		// prefab's text otherwise; the last two labels are set unconditionally.
		if(_txtHeroManage != null && !string.IsNullOrEmpty(text))
			_txtHeroManage.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_Defence");
		if(_txtObjDefense != null && !string.IsNullOrEmpty(text))
			_txtObjDefense.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_HP");
		if(_txtObjHP != null && !string.IsNullOrEmpty(text))
			_txtObjHP.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_Attack");
		if(_txtObjAttack != null && !string.IsNullOrEmpty(text))
			_txtObjAttack.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_Type");
		if(_txtObjType != null && !string.IsNullOrEmpty(text))
			_txtObjType.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgrade");
		if(_txtBtnUpgrade != null && !string.IsNullOrEmpty(text))
			_txtBtnUpgrade.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgradeImmediate");
		if(_txtBtnUpgradeImmediate != null && !string.IsNullOrEmpty(text))
			_txtBtnUpgradeImmediate.text = text;

		text = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgrading");
		if(_txtBtnUpgrading != null && !string.IsNullOrEmpty(text))
			_txtBtnUpgrading.text = string.Format("{0}...", text);

		text = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgradeCancel");
		if(_texBtnUpgradeCancel != null && !string.IsNullOrEmpty(text))
			_texBtnUpgradeCancel.text = text;
		
		StaticFightPointLabel.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio");
		_txtHeroChangeBtn.text = InGameMessageTable.GetPropertyFromLanguage("Castle_Skill_Change");
	}
	
	void OnEnable()
	{
		if(TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownObjectInfoUI, this.gameObject);
		}
	}
	
	public void Hide()
	{
		// The castle and gate info panels are closed together with this one.
		TownCastleInfoUI.Instance.gameObject.SetActive(false); //차제에서 꺼지도록
		TownGateInfoUI.Instance.gameObject.SetActive(false); //차제에서 꺼지도록
		gameObject.SetActive(false);
	}
	
	public void Show(TownObjectInfo info)
	{
		// The event marker follows whether the make-item event is active on the user.
		if(UserInfo.Instance.IsActiveEvent(EventID.kMakeItemUp) == true)
			_itemMakeEventObj.SetActive(true);
		else
			_itemMakeEventObj.SetActive(false);
		
		TownLobbyUI.Instance.TownLobbyUIObjectHide();
		// Activating here runs OnEnable, and so the tutorial check, before _info is replaced with
		// the new building.
		gameObject.SetActive(true);
		
		
		
		_info = info;
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownObjectInfo);
		
		UpdateTopInfo();
		UpdateUI();
		UpdateMakeItemTable();
	}
	
	void Refresh()
	{
		// Finds the entry with the same building type in the fresh town data and takes it as the
		// new _info; if none matches, the old _info is redrawn.
		foreach(TownObjectInfo info in TownInfo.Instance.TownInfoData.town_objects)
		{
			if(info.tableData.TownObjectType == _info.tableData.TownObjectType)
			{
				_info = info;
				
				// Sent only when a matching building was found, before the redraw.
				AchieveStorage.Instance.Send_C2S_Achieve_List(AchieveStorage.UpdateType.kButton);
				
				break;
			}
		}
		UpdateTopInfo();
		UpdateUI();
		UpdateMakeItemTable();
	}
	
	public void UpdateTopInfo()
	{
		// The title is written only while the top bar is in this panel's state, so a late callback
		// does not retitle another screen.
		if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownObjectInfo)
		{
			TopInfoUI.Instance.SetTitleLabel(_info.tableData.name);
		}
	}
	
	private void UpdateMakeItemTable()
	{
		// Returns the draggable camera to its fixed start position and resets scrolling before the
		// lists change.
		_draggableCamera.gameObject.transform.localPosition = new Vector3(2000, 0, 0);
		_draggableCamera.Scroll(0);
		
		int tempTypeLevel = -1;
		
		/// 데이터 삽입
		_levelList.Clear();
		_makeItemDataList.Clear();
		// Collects every make-item row for this building type with a non-zero MakeLevel; a new
		// level is added each time MakeLevel differs from the previous kept row, so rows must be
		// grouped by level, e.g. levels 1,1,5,5,10 give _levelList [1,5,10].
		for(int i = 0; i < Table<MakeItemTableData>.TableList.Count; ++i)
		{
			if(Table<MakeItemTableData>.TableList[i].TownObjectType == _info.tableData.TownObjectType &&
			   Table<MakeItemTableData>.TableList[i].MakeLevel != 0)
			{
				if(Table<MakeItemTableData>.TableList[i].MakeLevel != tempTypeLevel)
				{
					tempTypeLevel = Table<MakeItemTableData>.TableList[i].MakeLevel;
					_levelList.Add(tempTypeLevel);
				}
			
				_makeItemDataList.Add(Table<MakeItemTableData>.TableList[i]);
			}
		}
		
		// Expects at least one matching row, since the first level is read without a count check.
		_lastShowMakeItemLevel = _levelList[0];
		
		/// 데이터 표시
		int showTypeCount = 0;
		int showItemCount = 0;

		MakeItemTableData data = null;
		for(int k = 0; k < _makeItemDataList.Count; ++k)
		{
			data = _makeItemDataList[k];
			
			// A row with a higher level closes the current tab: its unused slots from
			// showItemCount to 19 are hidden and filling moves to the next row of the slot array.
			// Example with [1,5,10]: two level-1 items fill row 0 slots 0 and 1, the first level-5
			// item hides row 0 slots 2 to 19 and starts row 1.
			if(data.MakeLevel > _lastShowMakeItemLevel)
			{
				for(int m = showItemCount; showTypeCount < MAX_SHOW_LEVEL_COUNT && m < MAX_MAKE_ITEM_COUNT; ++m)
				{
					_makeItemSlotList[showTypeCount, m].gameObject.SetActive(false);
				}
				showItemCount = 0;
				++showTypeCount;
				
				// Stops once no further level exists, which leaves the remaining rows untouched by
				// this loop.
				if(showTypeCount >= _levelList.Count)
					break;
				
				_lastShowMakeItemLevel = _levelList[showTypeCount];
			}
			
			// Items beyond 20 in a tab or beyond the sixth tab are counted but not drawn.
			if(showTypeCount < MAX_SHOW_LEVEL_COUNT && showItemCount < MAX_MAKE_ITEM_COUNT)
			{
				_makeItemSlotList[showTypeCount, showItemCount].SetMakeItemSlot(data, _info.tableData.Grade);
				_makeItemSlotList[showTypeCount, showItemCount].gameObject.SetActive(true);
				// Renaming to MakeItemSlot_row_col replaces the Awake name with the row and column
				// currently shown.
				_makeItemSlotList[showTypeCount, showItemCount].gameObject.name = string.Format("MakeItemSlot_{0}_{1}", showTypeCount, showItemCount);
			}
			
			++showItemCount;
		}
		
		// The loop can leave showTypeCount at 6 or more when the levels fill every tab. It is pulled
		// back to the last valid row of the slot array, whose trailing slots were already hidden
		// when its tab closed.
		if(showTypeCount >= MAX_SHOW_LEVEL_COUNT)
		{
			showTypeCount = MAX_SHOW_LEVEL_COUNT - 1;
			showItemCount = MAX_MAKE_ITEM_COUNT;
		}
		
		// Hides the unused tail of the last tab that received items.
		for(int l = showItemCount; l < MAX_MAKE_ITEM_COUNT; ++l)
		{
			_makeItemSlotList[showTypeCount, l].gameObject.SetActive(false);
		}
		
		int tabShowCount = 0;
		for(int i = 0; i < MAX_SHOW_LEVEL_COUNT; ++i)
		{
			// A tab is shown only for an existing level of 30 or below; its label reads
			// "LV.<level>", e.g. "LV.5".
			if(i < _levelList.Count && _levelList[i] <= 30)
			{
				_makeItemTableLevelLabel[i].text = string.Format("LV.{0}", _levelList[i]);
				_tabToggle[i].gameObject.SetActive(true);
				tabShowCount++;
			}
			else
			{
				// While the sixth table is still visible, the last shown tab's table is activated
				// and its toggle selected before unused tabs are hidden, moving the selection onto
				// a tab that exists.
				if(tabShowCount < MAX_SHOW_LEVEL_COUNT
				   && _makeItemTables[5].gameObject.activeSelf == true)
				{
					_makeItemTables[tabShowCount-1].gameObject.SetActive(true);
					_tabToggle[tabShowCount-1].value = true;
				}
				
				_makeItemTables[i].gameObject.SetActive(false);
				_tabToggle[i].gameObject.SetActive(false);
			}
			
			// Each table is repositioned after its children changed visibility.
			_makeItemTables[i].Reposition();
		}
	}
	
	/// <summary>
	/// Replaces the shown building and redraws the panel body without refreshing the top bar state.
	/// </summary>
	public void UpdateInfo(TownObjectInfo info)
	{
		_info = info;
		
		UpdateUI();
	}
	
	public void UpdateUpgradeTime()
	{
		// Remaining upgrade time is formatted only while positive; the label itself is hidden once
		// it reaches zero.
		if(_info.build_end_time_seconds > 0)
		{
			_label_UpgradingTime.text = GameUtil.GetTimeString(_info.build_end_time_seconds);
		}
		
		_label_UpgradingTime.gameObject.SetActive(_info.build_end_time_seconds > 0);
	}
	
	public void UpdateUI()
	{
		// Nothing is drawn until an info with table data is set.
		if(_info != null && _info.tableData != null)
		{
			TopInfoUI.Instance.SetTitleLabel(_info.tableData.name);
			
			// A positive remaining build time means an upgrade is running: the timer, immediate
			// and cancel buttons show and the upgrade button hides.
			if(_info.build_end_time_seconds > 0)
			{
				_staticLabel_Upgrading.gameObject.SetActive(true);
				_label_UpgradingTime.gameObject.SetActive(true);
				_immediateButton.gameObject.SetActive(true);
				_upgradeCancelButton.gameObject.SetActive(true);
				_upgradeButton.gameObject.SetActive(false);
			}
			else
			{
				_staticLabel_Upgrading.gameObject.SetActive(false);
				_label_UpgradingTime.gameObject.SetActive(false);
				_immediateButton.gameObject.SetActive(false);
				_upgradeCancelButton.gameObject.SetActive(false);
				
				// A GradeUpID of 0 marks a building with no further grade, so no upgrade button is
				// offered.
				if (_info.tableData.GradeUpID != 0)
				{
					_upgradeButton.gameObject.SetActive(true);
				}
				else
				{
					_upgradeButton.gameObject.SetActive(false);
				}
					
			}
			
			// Stored versus capacity, e.g. save_point 30 and MaxKeep 120 give "30/120" and a fill
			// of 0.25.
			_label_SaveCount.text = string.Format("{0}/{1}", _info.save_point, _info.tableData.MaxKeep);
			_fiiledSprite_SavePoint.fillAmount = _info.save_point / ((float)_info.tableData.MaxKeep);

			// Heroes placed in the castle and in this building each contribute defence, attack and
			// HP; the displayed values are the two sums.
			int[] place1Heroes = HeroInven.Instance.GetPlaceHerosFromTownObjectType(TownObjectTypeEnum.kCastle);
			int place1Defence = TownBattleManager.Instance.GetCastelHeroAtt(place1Heroes, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "defense");
			int place1Attack = TownBattleManager.Instance.GetCastelHeroAtt(place1Heroes, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "attack");
			int place1Hp = TownBattleManager.Instance.GetCastelHeroAtt(place1Heroes, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "hp");
			
			int[] place2Heroes = HeroInven.Instance.GetPlaceHerosFromTownObjectType(_info.tableData.TownObjectType);
			int place2Defence = TownBattleManager.Instance.GetTownObjHeroAtt(place2Heroes, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "defense");
			int place2Attack = TownBattleManager.Instance.GetTownObjHeroAtt(place2Heroes, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "attack");
			int place2Hp = TownBattleManager.Instance.GetTownObjHeroAtt(place2Heroes, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "hp");
			
			int defence = place1Defence + place2Defence;
			int attack = place1Attack + place2Attack;
			int hp = place1Hp + place2Hp;
			
			_label_Defence.text = string.Format("{0}", defence);
			_label_HP.text = string.Format("{0}", hp);
			_label_Attack.text = string.Format("{0}", attack);
			
			int skillID = 0;
			// A skill_index of 0 or less uses the first configured skill and the normal-skill
			// caption; otherwise the index is 1-based into SkillID.
			if(_info.skill_index <= 0)
			{
				skillID = _info.tableData.SkillID[0];//기본 스킬 첫번째
				_label_Lx.text = string.Format("{0}", InGameMessageTable.GetPropertyFromLanguage("NormalSkill"));
			}
			else
			{
				skillID = _info.tableData.SkillID[_info.skill_index - 1];
				// The skill row key combines skill ID and building grade, e.g. skill 12 at grade 3
				// looks up 12003.
				SkillTableData data = SkillTable.GetProperty(skillID * 1000 + _info.tableData.Grade);
				_label_Lx.text = string.Format("{0}", data.NameType);
			}

			///인게임 UI 아이콘 표시
			_objectIcon.spriteName = _info.tableData.IconID;
			// The icon sprite is assigned but the icon object is kept hidden.
			_objectIcon.gameObject.SetActive(false);
			/// 툴팁 표시
			_label_Tooltip.text = _info.tableData.Tooltip;
			
			_label_TownObjectName.text = string.Format("LV.{0}", _info.tableData.Grade);
	
			_makeItemData = ItemTable.GetProperty(_info.tableData.MakeItem);
			// The material name, make-time and storage captions and list title are updated only
			// when the make item exists in the item table; otherwise they keep their previous
			// text.
			if(_makeItemData != null)
			{
				_label_MakeMaterielItem.text = _makeItemData.Name;
				_sprite_MakeMaterielItem.spriteName = _info.tableData.MakeItemIconID;
				
				_staticLabel_MakeTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_MakeTime"), GetTownObjectTypeString(_info.tableData.TownObjectType));
				_staticLabel_SaveItem.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_SaveItem"), GetTownObjectTypeString(_info.tableData.TownObjectType));
			
				_label_MakeListTitle.text = string.Format("{0} {1}", GetMakeTypeString(_info.tableData.MakeType), InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Make"));
			}
			
			// The model is rebuilt only when the building's table ID changes, so redraws of the
			// same grade keep the existing instance.
			if(_lastUpdateTableID != _info.tableData.ID)
			{
				string path = string.Format("{0}{1}", "Resources/Arts/Town/Objects/", _info.tableData.DataCode);
				
				if(_townObjectModel != null)
				{
					// The previous model is destroyed before the new one is created under the
					// dummy.
					Object.Destroy(_townObjectModel);
				}
				
				// The loaded prefab is instantiated as a child of the dummy; the field then holds
				// the instance, not the prefab.
				_townObjectModel = ResourceManager.Instance.RetrieveObject<GameObject>(path);
				_townObjectModel = NGUITools.AddChild(_townObjectModelDummy, _townObjectModel);
				_townObjectModel.transform.localScale = new Vector3(_info.tableData.UIScale, _info.tableData.UIScale, _info.tableData.UIScale);
				
				UICharacter character = _townObjectModel.AddComponent<UICharacter>();
				// Moves the model and all its children to the NGUI layer so it renders with the
				// UI.
				character.gameObject.layer = LayerMask.NameToLayer("NGUI");
				NGUITools.SetChildLayer(character.transform, LayerMask.NameToLayer("NGUI"));
				
				character.SetParticleScale(_info.tableData.UIScale);
				character.animation.Play("idle");
				
				_lastUpdateTableID = _info.tableData.ID;
			}
			// Runs after the captions above; CalculateCurrentObjectInfo, reached through
			// UpdatePlaceHero, reads the material sprite set here.
			UpdateMakeItemTable();
			UpdateUpgradeTime();
			UpdatePlaceHero();
		}
	}
	
	// 보관
	public void SavePoint()
	{
		// Sends a save request only when the building has produced points; ConnectUI is shown
		// while the reply is awaited.
		if(_info.current_make_point > 0)
		{
			CPacket pakcet = new CPacket();
			C2S_Town_Object_SavePoint sendPacket = new C2S_Town_Object_SavePoint();
			sendPacket.uid = _info.uid;
			
			pakcet.AddBsonPacket(sendPacket, PacketType.Town_Object_SavePoint);
			ClientSocket.Instance.SendPacket(pakcet);
			ConnectUI.Instance.Show();
		}
	}
	
	// 생산
	public void Protuction()
	{
	}
	
	// 개량
	public void Upgrade()
	{
		// Opens the upgrade dialog with the current building.
		TownObjectUpgradeUI.Instance.Show(_info);
	}
	
	// 개량 즉시
	public void UpgradeImmediateClick()
	{
		int value = 0;
		// Gem cost scales with the remaining time as a share of UpTime/100 and is rounded up, e.g.
		// UpJewelCount 50, UpTime 360000 and 1800 seconds left give 50 × 1800 / 3600 = 25.
		value = (int)System.Math.Ceiling(_info.tableData.UpJewelCount * (_info.build_end_time_seconds / (_info.tableData.UpTime / 100d)));
		
		// The confirm target is named by the string "SendUpgradeImmediate" on this object, so it
		// must stay in step with the method name.
		MessageBoxUI.Instance.PushMessageBox(
			string.Format(InGameMessageTable.GetPropertyFromLanguage("TownObjectImmediateInfo"), value),
				this.gameObject, "SendUpgradeImmediate", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Immediate"));
	}
	
	private void SendUpgradeImmediate()
	{
		CPacket pakcet = new CPacket();
		C2S_ImmediateUpgradeTownObject sendPacket = new C2S_ImmediateUpgradeTownObject();
		sendPacket.uid = _info.uid;
		
		pakcet.AddBsonPacket(sendPacket, PacketType.Town_Object_Upgrade_Cash);
		// Unlike SavePoint, this uses SendPacketWaitRequest.
		ClientSocket.Instance.SendPacketWaitRequest(pakcet);
		ConnectUI.Instance.Show();
	}

	public void UpgradeCancelClick()
	{
		// The confirm target is named by the string "SendUpgradeCancel" on this object, so it must
		// stay in step with the method name.
		MessageBoxUI.Instance.PushMessageBox(
			string.Format(InGameMessageTable.GetPropertyFromLanguage("TownObjectUpgradeCancelInfo")), 
				this.gameObject, "SendUpgradeCancel", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
	}
	
	// 개량 취소
	private void SendUpgradeCancel()
	{
		CPacket pakcet = new CPacket();
		C2S_TownObjectUpgradeCancel sendPacket = new C2S_TownObjectUpgradeCancel();
		sendPacket.uid = _info.uid;
		
		pakcet.AddBsonPacket(sendPacket, PacketType.Town_Object_Upgrade_Cancel);
		ClientSocket.Instance.SendPacketWaitRequest(pakcet);
		ConnectUI.Instance.Show();
	}
	
	public void OnClickPetPlace()
	{
		// Acts only when all three hero singletons and _info exist.
		if(HeroUIManager.Instance != null && HeroTeamUI.Instance != null && HeroInven.Instance != null&& _info != null)
		{
			// The placement slot type is derived from the building's uid; the six listed types
			// close this panel and the lobby and open the hero screen for placement, any other
			// type is only logged.
			HeroInven.PlacementEnum slotType = HeroInven.Instance.GetTypeFromBuildingUid(_info.uid); ////<--건물 UID에 따른 슬롯 타입을 구한다
			switch(slotType)
			{
				case HeroInven.PlacementEnum.kSmith:
				case HeroInven.PlacementEnum.kLeather:
				case HeroInven.PlacementEnum.kMine:
				case HeroInven.PlacementEnum.kAttribute:
				case HeroInven.PlacementEnum.kElixir:
				case HeroInven.PlacementEnum.kCastle:
					base.gameObject.SetActive(false);

					TownLobbyUI.Instance.Hide();
					HeroUIManager.Instance.Show(HeroUIConst.ContentType.kPlaceHeroObject);
					break;
				default:
					Debug.Log(string.Format("There is no place type : [{0}]", slotType));
				break;
			}
		}
	}
	
	private void UpdatePlaceHero(){
		if(HeroInven.Instance != null && _spritePlaceHeros != null)
		{
			
		
			///////// heroInven 에서 배치된 성주, 펫을 붙인다/////
			
			HeroInven.PlacementEnum slotType = HeroInven.Instance.GetTypeFromBuildingUid(_info.uid); ////<--건물 UID에 따른 슬롯 타입을 구한다
			// Heroes placed in this building's slot; an entry of 0 or less means an empty slot.
			int[] currentHeroes = HeroInven.Instance.GetPlaceHerosFromType(slotType);       /////<--슬롯타입에 배치된 애들을 가져온다
			
			// Reset before summing so each redraw recomputes the fight point.
			m_CurrentObjectFightPoint = 0;
			for(int i = 0; i < currentHeroes.Length; i++)
			{
				// Slots beyond the sprite array or with a null sprite are skipped entirely.
				if(i < _spritePlaceHeros.Length && _spritePlaceHeros[i] != null){
				
					if(0 < currentHeroes[i])
					{
						HeroInfo info = HeroInven.Instance.GetHeroInfo(currentHeroes[i]);  ////<--- 배치된 애들의 정보를 HeroInfo class형태로 가져온다.
						
						if(info != null)
						{
							_spritePlaceHeros[i].spriteName = info.tableData.IconID;    ////<--배치된 캐릭 정보 중 IconID
							
							if( i == 0 && 0 < _spritePlaceHeroSlot1Grades.Length )
							{
								for(int k = 0; k < _spritePlaceHeroSlot1Grades.Length; k++)
								{	
									if(_spritePlaceHeroSlot1Grades[k] != null)
									{
										// Grade stars: star k shows when k is below the hero
										// grade, e.g. grade 3 with five stars shows stars 0 to 2.
										if( k < info.tableData.Grade )
										{
											_spritePlaceHeroSlot1Grades[k].gameObject.SetActive(true);
										}
										else
										{
											_spritePlaceHeroSlot1Grades[k].gameObject.SetActive(false);
										}
									}
								}
								
								if(_tableHeroSlot1Grade != null)
								{
									// Requests a table layout on its next update so the visible
									// stars close up.
									_tableHeroSlot1Grade.repositionNow = true;
								}
								
								// Only the first two slots add to the fight point, and only when
								// their star arrays are non-empty.
								m_CurrentObjectFightPoint += HeroUIDataManager.Instance.GetHeroFightRatio( info );
								
							}		
							else if( i == 1 && 0 < _spritePlaceHeroSlot2Grades.Length )
							{
								for(int k = 0; k < _spritePlaceHeroSlot2Grades.Length; k++)
								{	
									if(_spritePlaceHeroSlot2Grades[k] != null)
									{
										if( k < info.tableData.Grade )
										{
											_spritePlaceHeroSlot2Grades[k].gameObject.SetActive(true);
										}
										else
										{
											_spritePlaceHeroSlot2Grades[k].gameObject.SetActive(false);
										}
									}
								}
								
								if(_tableHeroSlot2Grade != null)
								{
									_tableHeroSlot2Grade.repositionNow = true;
								}
								
								m_CurrentObjectFightPoint += HeroUIDataManager.Instance.GetHeroFightRatio( info );
							}
							
															
						}
						else
						{
							// A placed id with no hero info is drawn as an empty slot with all
							// stars hidden.
							_spritePlaceHeros[i].spriteName = string.Empty;
							
							if( i == 0 && 0 < _spritePlaceHeroSlot1Grades.Length )
							{
								for(int k = 0; k < _spritePlaceHeroSlot1Grades.Length; k++)
								{
									if(_spritePlaceHeroSlot1Grades[k] != null)
									{
										_spritePlaceHeroSlot1Grades[k].gameObject.SetActive(false);
									}
								}
								
								if(_tableHeroSlot1Grade != null)
								{
									_tableHeroSlot1Grade.repositionNow = true;
								}
								
							}		
							else if( i == 1 && 0 < _spritePlaceHeroSlot2Grades.Length )
							{
								for(int k = 0; k < _spritePlaceHeroSlot2Grades.Length; k++)
								{
									if(_spritePlaceHeroSlot2Grades[k] != null)
									{
										_spritePlaceHeroSlot2Grades[k].gameObject.SetActive(false);
									}
								}
								
								if(_tableHeroSlot2Grade != null)
								{
									_tableHeroSlot2Grade.repositionNow = true;
								}
							}
						}
					}
					else
					{
						// Empty slot: icon cleared and stars of slot 0 or 1 hidden.
						_spritePlaceHeros[i].spriteName = string.Empty;
						
						if( i == 0 && 0 < _spritePlaceHeroSlot1Grades.Length )
						{
							for(int k = 0; k < _spritePlaceHeroSlot1Grades.Length; k++)
							{
								if(_spritePlaceHeroSlot1Grades[k] != null)
								{
									_spritePlaceHeroSlot1Grades[k].gameObject.SetActive(false);
								}
							}
							
							if(_tableHeroSlot1Grade != null)
							{
								_tableHeroSlot1Grade.repositionNow = true;
							}
							
						}		
						else if( i == 1 && 0 < _spritePlaceHeroSlot2Grades.Length )
						{
							for(int k = 0; k < _spritePlaceHeroSlot2Grades.Length; k++)
							{
								if(_spritePlaceHeroSlot2Grades[k] != null)
								{
									_spritePlaceHeroSlot2Grades[k].gameObject.SetActive(false);
								}
							}
							
							if(_tableHeroSlot2Grade != null)
							{
								_tableHeroSlot2Grade.repositionNow = true;
							}
						}
					}
				}
			}
		}
				
		// Runs even when the hero inventory or sprite array is missing, then using the fight point
		// left from the previous pass.
		CalculateCurrentObjectInfo();
	}
	
	/// <summary>
	/// Unlisted make types give an empty string.
	/// </summary>
	public static string GetMakeTypeString(MakeItemTypeEnum makeType)
	{
		switch(makeType)
		{
		case MakeItemTypeEnum.kAccessory: return InGameMessageTable.GetPropertyFromLanguage("MakeType_kAccessory");
		case MakeItemTypeEnum.kArmor: return InGameMessageTable.GetPropertyFromLanguage("MakeType_kArmor");
		case MakeItemTypeEnum.kAttribute: return InGameMessageTable.GetPropertyFromLanguage("MakeType_kAttribute");
		case MakeItemTypeEnum.kBuff: return InGameMessageTable.GetPropertyFromLanguage("MakeType_kBuff");
		case MakeItemTypeEnum.kWeapon: return InGameMessageTable.GetPropertyFromLanguage("MakeType_kWeapon");
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Only the five listed building types have a caption; others give an empty string.
	/// </summary>
	public static string GetTownObjectTypeString(TownObjectTypeEnum objType)
	{
		switch(objType)
		{
			case TownObjectTypeEnum.kSkin:
				return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kSkin");
			case TownObjectTypeEnum.kTree:
				return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kTree");
			case TownObjectTypeEnum.kMine:
				return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kMine");
			case TownObjectTypeEnum.kMagic:
				return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kMagic");
			case TownObjectTypeEnum.kForge:
				return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kForge");
		}
		return string.Empty;
	}
	
	public void OnNextButtonClick()
	{
		TownObjectTypeEnum nextType = _info.tableData.TownObjectType;
		// Steps to the next type and wraps from kCastle to kTree, so the castle is never reached
		// this way.
		nextType++;
		if(nextType == TownObjectTypeEnum.kCastle)
			nextType = TownObjectTypeEnum.kTree;
		
		TownObjectInfo nextObj = TownInfo.Instance.GetTownObjectFromType(nextType);
		
		if(nextObj != null)
		{
			// A building unlocks when its AccountLevel is at or below the user's level; otherwise
			// a message shows the required level.
			if(nextObj.tableData.AccountLevel <= UserInfo.Instance.UserInfoData.accountInfo.level)
			{
				this.Show(nextObj);
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(
				string.Format(InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), nextObj.tableData.AccountLevel));
			}
		}
		
	}
	
	public void OnPrevButtonClick()
	{
		TownObjectTypeEnum prevType = _info.tableData.TownObjectType;
		prevType--;
		
		// Stepping below the first value wraps to kForge.
		if(prevType == 0)
			prevType = TownObjectTypeEnum.kForge;
		
		TownObjectInfo prevObj = TownInfo.Instance.GetTownObjectFromType(prevType);
		
		if(prevObj != null)
		{
			if(prevObj.tableData.AccountLevel <= UserInfo.Instance.UserInfoData.accountInfo.level)
			{
				this.Show(prevObj);
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(
				string.Format(InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), prevObj.tableData.AccountLevel));
			}
		}
		
	}
	
	public void OnSelectTab()
	{
		// Table visibility follows the toggles index by index, so _makeItemTables must be at least
		// as long as _tabToggle.
		for(int i = 0; i < _tabToggle.Length; ++i)
		{
			_makeItemTables[i].gameObject.SetActive(_tabToggle[i].value);
			
			if(_tabToggle[i].value == true)
			{
				// Only the selected table resets the camera and re-lays out its slots.
				_draggableCamera.gameObject.transform.localPosition = new Vector3(2000, 0, 0);
				_draggableCamera.Scroll(0);
				_makeItemTables[i].Reposition();
			}
		}
	}
	
	public void CalculateCurrentObjectInfo()
	{
		// Bonus percentage derived from the summed fight point of placed heroes.
		int PlusPercentage = HeroUIDataManager.Instance.GetHeroFightRatioPlus( m_CurrentObjectFightPoint );
			
		PlusPercentageLabel.text = PlusPercentage.ToString() + "%";
		// Format arguments are the base make count, the cycle divided by 100 and 60, and the bonus
		// count floored, e.g. MakeCycle 360000 gives 60 and 15% of MakeCount 40 gives 6.
		_label_MakeTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TownUpUpCount"), 
			_info.tableData.MakeCount, 
			_info.tableData.MakeCycle / 100f / 60f, 
			Mathf.FloorToInt( PlusPercentage * 0.01f * _info.tableData.MakeCount ) );
		
		FightPointLabel.text = m_CurrentObjectFightPoint.ToString();
		// Copies the material icon set in UpdateUI, so UpdateUI must have run first for the
		// current building.
		PercentageItemSprite.spriteName = _sprite_MakeMaterielItem.spriteName;
	}
	
}
