/*
 * Runs a tabbed hero collection screen. Slot grids per tab are built from HeroCollectionTableData
 * rows grouped by GroupType, and owned heroes from the server book packet lift their slot veils. A
 * detail view shows stats, skills, an evolution row and a 3D model. Start registers both packet
 * handlers and builds the per-tab lists; Recv_S2C_Book_Hero_Info then fills _getHeroData and calls
 * Show, which goes through SwitchState to CreateSlotObject, SetupSlotObject and ShowGetHistory.
 * _state indexes every per-tab array, and _heroData holds the hero that nearly every detail method
 * reads. Compounding goes from the attribute dialog through ShowHeroCompoundInfo to a request
 * whose reply rewrites the item and hero inventories.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PictureBookUI : MonoBehaviour
{
	/// <summary>
	/// Tutorial targets are pairs of tab index and hero ID, read from GlobalTableData in Start when
	/// a TutorialUI exists. The value -1 keeps them from matching any tab in SetupSlotObject.
	/// </summary>
	private int m_TutorialSelectIndex = -1;
	private int m_TutorialSelectHeroID = -1;
	private int m_TutorialSelectIndex1 = -1;
	private int m_TutorialSelectHeroID1 = -1;

	public static PictureBookUI Instance;

	/// <summary>
	/// Tab values double as indexes into _slotTable, _tabs and every per-tab array. kMax sizes
	/// those arrays, and SwitchState, CreateSlotObject and SetupSlotObject reject kUnkown.
	/// </summary>
	public enum PictureBookTabState
	{
		kUnkown = -1,
		kFairyForest = 0,
		kBurningLabyrinth,
		kOldTemple,
		kDesolace,
		kTemple,
		kIceValley,
		kHero,
		kMax,
	};

	public UILabel[]		_staticLabels;
	public UILabel[]		_staticTabLabels;
	public GameObject[]		_stages;

	public S2C_Book_Hero_Info _prPictureBook;
	public bool				_isUpdate;

	public UIToggle[]		_tabs;
	public PictureBookTabState _state = PictureBookTabState.kUnkown;


	/// <summary>
	/// True until the first Show completes. The first Show switches to kFairyForest, while later
	/// ones only run SetupSlotObject again for _state. OnClickTab1 ignores its toggle while this is
	/// set.
	/// </summary>
	bool _isFirstShow;

	public UITable[]		_slotTable;
	public GameObject		_slotPrefab;
	public UIDraggableCamera	_draggableCamera;
	public SpringPosition	_springPosition;
	public UILabel			_groupBonusAttack;
	public UILabel			_groupBonusDefence;
	public UILabel			_groupBonusHp;

	/// <summary>
	/// Indexed by tab. Slot order within a list follows SetupSlotObject's walk through the tab's
	/// collections.
	/// </summary>
	private List<PictureBookUISlotCharacter>[] _slotObjectChars;		////> slot 에 들어갈 영웅 오브젝트들
	/// <summary>
	/// One list per tab, filled once in SetTabListData with the collection rows whose GroupType
	/// equals the tab index, in table order.
	/// </summary>
	private List<HeroCollectionTableData>[]	_heroCollectionTabList;
	/// <summary>
	/// Rebuilt from every book packet. ShowGetHistory matches these IDs by ID % 10000,
	/// PrcGetHeroYesNo matches them exactly.
	/// </summary>
	public List<int>[]		_getHeroData;							////> 강림중인(있는) hero 들
	/// <summary>
	/// Per-tab flag checked by SetupSlotObject; while it is false, the tab's slots are bound again
	/// on every call.
	/// </summary>
	private bool[]			_prcAreaCharacter;


	////hero infomation part///

	public UISprite[]	_infoButtons;

	public GameObject _characterPosition;
	public UITable _characterTitleRoot;

	public UILabel _characterName;              
	public UILabel _characterTitle;             
	public UILabel _characterLevel;             
	public UILabel _characterAttack;            
	public UILabel _characterDefence;           
	public UILabel _characterHP;                
	public UILabel _characterStep;              
	public UILabel _characterType;
	public UILabel _characterQuality;
	public UILabel _characterKind;

	public UILabel _characterQualityDes;
	public UILabel _characterKindDes;

	public  UILabel _lblGrade;
	public UILabel _infoGet;

	public UILabel _evolutionBonusType;
	public UILabel _evolutionBonusNum;
	public UILabel _evolutionBonusUiText;
	public UISprite _evolutionBonusTypeImage;

	public GameObject[]		_evolutionStep;
	public GameObject[]		_evolutionCharStep2;
	public GameObject[]		_evolutionCharStep3;
	public GameObject[]		_evolutionCharStep4;
	public GameObject[]		_evolutionCharStep5;
	public GameObject[]		_evolutionCharStep6;

	public GameObject _getHeroGroupSp;

	public HeroTableData _heroData;

	/// <summary>
	/// Level and step shown in the detail view. TurnOnInfo sets them to the hero's maxima, and the
	/// add and subtract buttons keep them in 1..kMaxCharacterLevel and 0..kMaxCharacterStep.
	/// </summary>
	private int _characterLevelNum;
	private int _characterStepNum;
	public int _collectionHeroCount;

	public GameObject _characterModelObject;

	////hero puls part ////

	public GameObject				_assessmentPanel;
	public GameObject[]				_heroInfoObjects;
	public UISprite[]				_assessmentGradeStars;
	public GameObject				_gradePointInputPanel;
	public UILabel					_label_button_assessment;
	public UILabel					_label_assessmentPanel_grade;
	public UIButton					_button_merge_hero;
	public UIButton					_button_compond_hero;
	public UILabel					_label_hero_merge;
	public UILabel					_label_hero_merge_material1;
	public UILabel					_label_hero_merge_material2;

	public GameObject				_composeBtn;

	public UIButton					_assessmentBtn;

	public UILabel					_label_hero_certain_info;

	private ItemTableData			mergeMaterialModel1;
	private ItemTableData			mergeMaterialModel2;

	/// <summary>
	/// Inventory entries that setMergeItemMaterial chooses for the two material item IDs, or null
	/// when it keeps none. LabelHeroMergeMaterial and refreshCompondMaterial read them.
	/// </summary>
	ItemInfo						mergeMaterialItem1;
	ItemInfo						mergeMaterialItem2;

	/// <summary>
	/// Holds the last compound reply received by Recv_S2C_Book_Hero_Compound.
	/// </summary>
	public S2C_Hero_Compound _prHeroCompound = new S2C_Hero_Compound();

	public int wood = 1;
	public int water = 2;
	public int lights = 3;
	public int dark = 4;
	public int fire;
	public GameObject _hero_compond_ui;
	public UILabel[] _hero_compond_title;
	public UISprite _hero_compond_icon;
	public UISprite _hero_compond_edge;
	public UILabel _compond_name1;
	public UILabel _compond_name2;
	public GameObject[] _compond_star_obj;
	public UILabel _compound_discription;
	public UILabel _compound_motto;
	public UILabel _compound_material_disc;
	public UILabel _compound_getnoway_disc;
	public UILabel _compound_getnocard_disc;
	public GameObject _compound_material_specific;
	public GameObject _compound_material_normal;
	public GameObject _compound_getway_obj;
	/// <summary>
	/// When set, closing the detail view leaves for the hero UI, while cancelling compounding or
	/// closing the compound result goes back to its fragment list. Each of these paths clears the
	/// flag.
	/// </summary>
	public bool IsFragmentSwitchPicture = false;		////> 조각 더미에서 으로 이동 여부 판단
	/// <summary>
	/// When set, closing the detail view or finishing compounding returns to the hero UI evolution
	/// page, and a successful compound does not request the book again. Each return clears the
	/// flag.
	/// </summary>
	public bool IsEvolutionSwitchPicture = false;		////> 진화 단계에서 으로 이동 여부 판단

	public UILabel Label_Combine_Confirm;
	public UILabel Label_Combine_Cancel;

	[Header("attribute")]
	public GameObject[] attributes;
	public UIGrid attriGrid;
	/// <summary>
	/// Position of _heroData within the current evolution row, set by EvolutionCharStep.
	/// OnClickType uses it to pick the same position in another attribute type's ID array.
	/// </summary>
	private int curSlot;
	public GameObject Hero_Attribute_Ui;
	public UILabel _Label_Title;
	public UILabel _Label_info;
	public UILabel _Label_Okbutton;
	public UILabel _label_Closebutton;

	public UIToggle startToggle;
	
	public enum heroMergeState
	{
		none = 0,
		btnOff = 1,
		btnOn = 2,
		btnHide = 3
	}
	
	public heroMergeState mergeState = heroMergeState.btnOn;





	// Use this for initialization
	void Awake()
	{
		// Keeps one instance: a later copy destroys its own GameObject and leaves Instance
		// pointing at the first.
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
	}

	void Start()
	{
		ShowHeroAttributeLabel();
		Localization();
		PacketManager.Instance.AddPacket(PacketType.Book_Hero_Info, new EventHandler(Recv_S2C_Book_Hero_Info));
		PacketManager.Instance.AddPacket(PacketType.Hero_Compound, new EventHandler(Recv_S2C_Book_Hero_Compound));

		_isFirstShow = true;
		_prcAreaCharacter = new bool[(int)PictureBookTabState.kMax];

		// Must run before any Show. SwitchState, CreateSlotObject and SetupSlotObject index
		// _heroCollectionTabList and _slotObjectChars, which stay null until here, and
		// _prcAreaCharacter is sized just above.
		SetTabListData();

		if (TutorialUI.Instance != null)
		{
			// Each tutorial value comes from the Note column of its GlobalTableData row. All four
			// stay -1 when no TutorialUI exists at start.
			m_TutorialSelectIndex = Table<GlobalTableData>.GetProperty("NoviceGuideHeroSynthesis").Note;
			m_TutorialSelectHeroID = Table<GlobalTableData>.GetProperty("NoviceGuideHeroSynthesis1").Note;

			m_TutorialSelectIndex1 = Table<GlobalTableData>.GetProperty("NoviceGuideHeroSynthesis2").Note;
			m_TutorialSelectHeroID1 = Table<GlobalTableData>.GetProperty("NoviceGuideHeroSynthesis3").Note;
		}

	}

	void OnEnable()
	{

	}
	private void Localization()
	{
		// Keys are matched to _staticLabels by index, so _staticLabels must not have more than
		// these twelve entries. An empty or null lookup result leaves the label's text unchanged.
		string[] _idString = {
								"Text_PictureBookUI1_Explain",
								"Text_PictureBookUI2_Level",
								"Text_PictureBookUI2_Attack",
								"Text_PictureBookUI2_Defense",
								"Text_PictureBookUI2_HP",
								"Text_PictureBookUI2_Step",
								"Text_PictureBookUI2_Skill",
								"Text_PictureBookUI2_InfoGet",
								"HeroUIAdvItemAttack",
								"HeroUIAdvItemDefense",
								"Text_PictureBookUI2_HP",
								"Type"
							  };

		for (int i = 0; i < _staticLabels.Length; ++i)
		{
			if (_staticLabels[i] != null && _idString[i] != null)
			{
				string _tableString = InGameMessageTable.GetPropertyFromLanguage(_idString[i]);

				if (!string.IsNullOrEmpty(_tableString))
				{
					_staticLabels[i].text = _tableString;
				}
			}
			else
			{
				Debug.Log("※ Localization Failed : Index [" + i + "]");
			}
		}
		////////
		for (int j = 0; j < _staticTabLabels.Length; ++j)
		{
			// Each tab label j takes the name of the first collection row whose GroupType is j. A
			// tab with no such row keeps its text.
			for (int k = 0; k < Table<HeroCollectionTableData>.Count; ++k)
			{
				if (j == Table<HeroCollectionTableData>.DataList[k].GroupType && _staticTabLabels[j] != null)
				{
					_staticTabLabels[j].text = Table<HeroCollectionTableData>.DataList[k].name;
					break;
				}
			}
		}

		if (_evolutionBonusUiText != null)
		{
			_evolutionBonusUiText.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemIncrese");
		}

		if (_label_button_assessment != null)
		{
			_label_button_assessment.text = InGameMessageTable.GetPropertyFromLanguage("TextHeroAssessment");
		}

		if (_label_hero_merge != null)
		{
			_label_hero_merge.text = InGameMessageTable.GetPropertyFromLanguage("Mix");
		}

		// Titles of the compound panel, matched by index like the static labels, so
		// _hero_compond_title must not have more than five entries.
		string[] _heroCompond = {
			"Hero_Compose",
			"Hero_Introduce",
			"Hero_Motto",
			"Hero_ComposeMaterial",
			"HeroFragment_GetWay"
		};
		for (int i = 0; i < _hero_compond_title.Length; ++i)
		{
			if (_hero_compond_title[i] != null && _heroCompond[i] != null)
			{
				string _tableString = InGameMessageTable.GetPropertyFromLanguage(_heroCompond[i]);
				if (!string.IsNullOrEmpty(_tableString))
				{
					_hero_compond_title[i].text = _tableString;
				}
			}
		}

		Label_Combine_Confirm.text = InGameMessageTable.GetPropertyFromLanguage("Picture_Book_Hero_Combine");
		Label_Combine_Cancel.text = InGameMessageTable.GetPropertyFromLanguage("Picture_Book_Hero_Combine_Cancel");
	}

	/// <summary>
	/// Buckets collection rows by GroupType, so a row with GroupType 2 lands in the kOldTemple
	/// list. Rows with a GroupType outside 0..kMax-1 go to no tab. Also creates the empty slot
	/// lists that CreateSlotObject fills.
	/// </summary>
	void SetTabListData()
	{
		_heroCollectionTabList = new List<HeroCollectionTableData>[(int)PictureBookTabState.kMax];
		_slotObjectChars = new List<PictureBookUISlotCharacter>[(int)PictureBookTabState.kMax];
		for (int i = 0; i < _heroCollectionTabList.Length; ++i)
		{
			_heroCollectionTabList[i] = new List<HeroCollectionTableData>();

			_slotObjectChars[i] = new List<PictureBookUISlotCharacter>();

			for (int j = 0; j < Table<HeroCollectionTableData>.Count; ++j)
			{
				if (Table<HeroCollectionTableData>.DataList[j].GroupType == i)
				{
					_heroCollectionTabList[i].Add(Table<HeroCollectionTableData>.DataList[j]);
				}
			}
		}
	}

	public void Show()
	{
		ClearStages();
		if (!CommonUI.Instance.gameObject.activeInHierarchy)
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPictureBookUI);

		gameObject.SetActive(true);

		// The first opening builds and binds kFairyForest. Later openings keep the last tab and
		// only refresh its slots.
		if (_isFirstShow == true)
		{
			SwitchState(PictureBookTabState.kFairyForest);
		}
		else
		{
			SetupSlotObject(_state);
		}

		SetGroupBonus();

		if (HeroTeamUI.Instance != null && HeroTeamUI.Instance._arrowState != 0)
		{
			HeroTeamUI.Instance.MemberClear();
		}

		_isFirstShow = false;

		_draggableCamera.gameObject.SetActive(true);

		// A model left from a detail view is removed together with its sibling named shadow under
		// the same parent.
		if (_characterModelObject != null)
		{
			Transform _currentTempShadow = _characterModelObject.transform.parent.FindChild("shadow");

			if (_currentTempShadow != null)
			{
				Destroy(_currentTempShadow.gameObject);
			}

			NGUITools.DestroyImmediate(_characterModelObject);
		}

		if (TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
		{
			TownLobbyUI.Instance.Hide();
		}
	}

	/// <summary>
	/// Fills the three bonus labels from the user's attack, defence and HP. Without user data, the
	/// labels keep their previous text.
	/// </summary>
	void SetGroupBonus()
	{
		if (UserInfo.Instance.UserInfoData != null)
		{
			_groupBonusAttack.text = UserInfo.Instance.UserInfoData.attackPoint.ToString();
			_groupBonusDefence.text = UserInfo.Instance.UserInfoData.defencePoint.ToString();
			_groupBonusHp.text = UserInfo.Instance.UserInfoData.hp.ToString();
		}
		else
		{
			Debug.Log("GroupBonusData is Null!!");
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides every stage and the compound panel. _stages[0] is the tab view and _stages[1] the
	/// detail view; Recv_S2C_Book_Hero_Info or TurnOffInfo turn the tab view back on.
	/// </summary>
	void ClearStages()
	{
		for (int i = 0; i < _stages.Length; ++i)
		{
			_stages[i].SetActive(false);
		}
		_hero_compond_ui.SetActive(false);
	}

	////////////////////////////
	/// Packet 송,수신 part  ///
	////////////////////////////
	public void Send_C2S_Book_Hero_Info()
	{
		// _isUpdate marks an outstanding request. Recv_S2C_Book_Hero_Info clears it only for a
		// non-null packet.
		_isUpdate = true;

		CPacket kPacket = new CPacket();
		C2S_Book_Hero_Info kPacketInfo = new C2S_Book_Hero_Info();
		kPacket.AddBsonPacket<C2S_Book_Hero_Info>(kPacketInfo, PacketType.Book_Hero_Info);
		ClientSocket.Instance.SendPacketWaitRequest(kPacket);
	}

	void Recv_S2C_Book_Hero_Info(CPacket packet)
	{
		if (packet != null)
		{
			_isUpdate = false;

			_prPictureBook = packet.GetBsonPacket<S2C_Book_Hero_Info>();

			// Ownership must be rebuilt before Show, since Show and ShowGetHistory read
			// _getHeroData.
			SetPrPictureBookData();

			Show();
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}

		// This layout refresh runs even for a null packet, as long as TopInfoUI and TownInfo
		// exist. ShowGetHistory then applies the veils again from the last ownership data.
		if (TopInfoUI.Instance != null && TownInfo.Instance != null)
		{
			if (HeroTeamUI.Instance != null && HeroListUI.Instance != null)
			{
				HeroTeamUI.Instance.Hide();
				HeroListUI.Instance.Hide();
			}

			_stages[0].gameObject.SetActive(true);

			SlotReposition();

			ShowGetHistory();

			SlotHeightCal();
		}
		else
		{
			Debug.Log("Not found TopinfoUI, LobbyUI");
		}
	}

	/// <summary>
	/// Each inner array of take_hero_ids starts with a collection key whose GroupType picks the
	/// tab, and the rest are owned hero IDs. For {501, 10012, 10013}, both IDs go to the tab of
	/// collection 501. Empty arrays are skipped, and one-element arrays add nothing.
	/// </summary>
	void SetPrPictureBookData()
	{
		_getHeroData = new List<int>[(int)PictureBookTabState.kMax];

		for (int i = 0; i < _getHeroData.Length; i++)
		{
			_getHeroData[i] = new List<int>();
		}

		for (int i = 0; i < _prPictureBook.take_hero_ids.Length; i++)
		{
			if (_prPictureBook.take_hero_ids[i].Length > 0)
			{
				int _typeNum = Table<HeroCollectionTableData>.GetProperty(_prPictureBook.take_hero_ids[i][0]).GroupType;

				for (int j = 1; j < _prPictureBook.take_hero_ids[i].Length; j++)
				{
					_getHeroData[_typeNum].Add(_prPictureBook.take_hero_ids[i][j]);
				}
			}
		}
	}

	private float _slotsHeight;

	public UIScrollBar _slotScrollBar;
	private float _cameraPositionY;

	public float SlotsHeight()
	{
		return _slotsHeight;
	}

	/// <summary>
	/// The scroll range is the grid height minus 560, the part that does not fit: a grid 1560 high
	/// gives _slotsHeight 1000. The bounds are taken from _slotTable[0] whichever tab is shown.
	/// </summary>
	void SlotHeightCal()
	{
		Bounds _slotBounds = NGUIMath.CalculateRelativeWidgetBounds(_slotTable[0].transform);

		_slotsHeight = (_slotBounds.size.y - 560);

		_slotScrollBar.value = 0;
	}

	void Update()
	{
		// Escape closes the innermost open layer: first the assessment panel, then the detail
		// view, then the compound panel, and otherwise the whole screen. Nothing happens while a
		// tutorial is active.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (!TutorialUI.Instance || !TutorialUI.Instance.gameObject.activeSelf)
			{
				if (_stages[1].activeSelf)
				{
					if (AssessmentUI.Instance && AssessmentUI.Instance.gameObject.activeSelf)
					{
						AssessmentUI.Instance.Hide();
					}
					else
					{
						OnClickInfoClose();
					}
				}
				else if (_hero_compond_ui.activeSelf)
				{
					OnClickCancelCompound();
				}
				else
				{
					Hide();
				}
			}
		}

		// Mirrors the drag camera onto the scrollbar as value = -y / _slotsHeight: with
		// _slotsHeight 1000, a camera y of -250 gives 0.25. _cameraPositionY is compared here but
		// not changed.
		if (_draggableCamera)
		{
			float _curPositionY = _draggableCamera.transform.localPosition.y;
			if (!_cameraPositionY.Equals(_curPositionY))
			{
				_curPositionY = _curPositionY / _slotsHeight * -1;
				_slotScrollBar.value = _curPositionY;
			}
		}
	}

	/// <summary>
	/// Shows only the target tab's table, builds and binds its slots, records _state, lifts the
	/// veils of owned heroes, and resets the layout and camera.
	/// </summary>
	private void SwitchState(PictureBookTabState state)
	{
		if (PictureBookTabState.kUnkown == state)
			return;

		for (int i = 0; i < _slotTable.Length; ++i)
		{
			_slotTable[i].gameObject.SetActive(false);
		}

		_slotTable[(int)state].gameObject.SetActive(true);


		// Slot creation and binding are skipped only when the previous and the new tab are both
		// kBurningLabyrinth.
		if (_state != PictureBookTabState.kBurningLabyrinth || state != PictureBookTabState.kBurningLabyrinth)
		{
			CreateSlotObject(state);

			SetupSlotObject(state);
		}

		// _state must be set before ShowGetHistory, which reads the owned list and slots of
		// _state.
		_state = state;

		ShowGetHistory();

		SlotReposition();
	}

	/// <summary>
	/// Adds one slot per hero position, the sum of MaxCount over the tab's collections: MaxCounts 3
	/// and 4 add 7 slots.
	/// </summary>
	void CreateSlotObject(PictureBookTabState state)
	{
		if (PictureBookTabState.kUnkown == state)
		{
			Debug.Log("Unknown State : [" + state.ToString() + "]");
			return;
		}

		int _listCount = 0;
		_listCount = _heroCollectionTabList[(int)state].Count;

		int[] _maxCount = new int[_listCount];

		for (int i = 0; i < _listCount; ++i)
		{
			_maxCount[i] = _heroCollectionTabList[(int)state][i].MaxCount;

		}

		int _arraySum = 0;
		for (int j = 0; j < _maxCount.Length; ++j)
		{
			_arraySum += _maxCount[j];
		}

		// Slots are added only while the table has fewer children than that sum, so a second visit
		// to a filled tab adds none.
		if (_slotTable[(int)state].GetChildList().Count < _arraySum)
		{
			for (int i = 0; i < _arraySum; ++i)
			{
				_slotObjectChars[(int)state].Add(NGUITools.AddChild(_slotTable[(int)state].gameObject, _slotPrefab).GetComponent<PictureBookUISlotCharacter>());
			}
		}

	}

	/// <summary>
	/// Binds slots in order: character j of collection i takes the slot after all positions of
	/// earlier collections. With MaxCounts 2 and 3, the second character (j = 1) of collection 1
	/// goes to slot 3. Each collection's _CharacterID must hold at least MaxCount entries.
	/// </summary>
	void SetupSlotObject(PictureBookTabState state)
	{
		if (PictureBookTabState.kUnkown == state)
		{
			Debug.Log("Unknown State : [" + state.ToString() + "]");
			return;
		}

		if (!_prcAreaCharacter[(int)state])
		{
			int slotObjIndex = 0;

			for (int i = 0; i < _heroCollectionTabList[(int)state].Count; ++i)
			{
				for (int j = 0; j < _heroCollectionTabList[(int)state][i].MaxCount; ++j)
				{
					_slotObjectChars[(int)state][slotObjIndex].Setup(_heroCollectionTabList[(int)state][i], _heroCollectionTabList[(int)state][i]._CharacterID[j], _draggableCamera);

					++slotObjIndex;
				}
			}
		}

		// During a tutorial, the slot holding the target hero is renamed to that hero ID as a
		// string. If both index pairs name the same tab, only the first pair applies.
		if (TutorialUI.Instance != null)
		{
			if (m_TutorialSelectIndex == (int)state)
			{
				PictureBookUISlotCharacter tutorialSlot = _slotObjectChars[(int)state].Find(slot => slot._heroData.ID == m_TutorialSelectHeroID);
				if (tutorialSlot) tutorialSlot.name = m_TutorialSelectHeroID.ToString();
			}
			else if (m_TutorialSelectIndex1 == (int)state)
			{
				PictureBookUISlotCharacter tutorialSlot = _slotObjectChars[(int)state].Find(slot => slot._heroData.ID == m_TutorialSelectHeroID1);
				if (tutorialSlot) tutorialSlot.name = m_TutorialSelectHeroID1.ToString();
			}
		}
	}

	/// <summary>
	/// Lifts the veil of each slot whose hero matches an owned ID by ID % 10000, so a slot hero
	/// 20012 matches owned 10012 (both give 12). When several slots match one owned ID, only the
	/// last one found is unveiled. Veils are never turned back on here.
	/// </summary>
	void ShowGetHistory()
	{
		Debug.Log("show get history call!!");
		PictureBookUISlotCharacter matchedSlot = null;

		if (_getHeroData != null && _getHeroData[(int)_state].Count != 0)
		{
			for (int j = 0; j < _getHeroData[(int)_state].Count; ++j)
			{
				for (int i = 0; i < _slotObjectChars[(int)_state].Count; ++i)
				{
					if (_slotObjectChars[(int)_state][i]._heroData.ID % 10000 == _getHeroData[(int)_state][j] % 10000)
					{
						Debug.Log("_slotObjectChars Count : " + _slotObjectChars[(int)_state].Count);
						Debug.Log("hero ID : " + _slotObjectChars[(int)_state][i]._heroData.ID);
						matchedSlot = _slotObjectChars[(int)_state][i];
					}
				}

				// matchedSlot is not reset between owned ids, so when an owned id matches no slot the veil
				// of the previously matched slot is turned off again; the result is the same, only
				// repeated.
				if (matchedSlot != null)
				{
					matchedSlot._veil.enabled = false;
				}
			}
		}
		else
		{
			Debug.Log("getHeroNoData");
		}
	}

	/// <summary>
	/// Lays out every tab's table, stops the spring animation and puts the drag camera back at the
	/// origin.
	/// </summary>
	public void SlotReposition()
	{
		for (int i = 0; i < _slotTable.Length; ++i)
		{
			_slotTable[i].Reposition();
		}
		_springPosition.enabled = false;
		_draggableCamera.transform.localPosition = Vector3.zero;
	}

	///public의 이런식으로 고정형의 Method는 반드시 기능을 고정시킴으로 상당 부분 주의 요함
	#region button event

	public void OnClickTab1()
	{
		// The toggle callback is ignored while _isFirstShow is set or kFairyForest is already
		// shown. The other tabs switch whenever their toggle turns on, even if they are already
		// current.
		if (_tabs[0].value == true && _isFirstShow == false && _state != PictureBookTabState.kFairyForest)
		{
			SwitchState(PictureBookTabState.kFairyForest);
			SlotHeightCal();
		}
		_isFirstShow = false;
	}

	public void OnClickTab2()
	{
		if (_tabs[1].value == true)
		{
			SwitchState(PictureBookTabState.kBurningLabyrinth);
			SlotHeightCal();
		}

	}

	public void OnClickTab3()
	{
		if (_tabs[2].value == true)
		{
			SwitchState(PictureBookTabState.kOldTemple);
			SlotHeightCal();
		}

	}

	public void OnClickTab4()
	{
		if (_tabs[3].value == true)
		{
			SwitchState(PictureBookTabState.kDesolace);
			SlotHeightCal();
		}

	}

	public void OnClickTab5()
	{
		if (_tabs[4].value == true)
		{
			SwitchState(PictureBookTabState.kTemple);
			SlotHeightCal();
		}

	}

	public void OnClickTab6()
	{
		if (_tabs[5].value == true)
		{
			SwitchState(PictureBookTabState.kIceValley);
			SlotHeightCal();
		}

	}

	public void OnClickTab7()
	{
		if (_tabs[6].value == true)
		{
			SwitchState(PictureBookTabState.kHero);
			SlotHeightCal();
		}

	}

	//// info button part
	public void OnClickInfo(HeroTableData data, HeroCollectionTableData heroCollectionData)
	{
		// TurnOnInfo must run before _heroData is set, because it nulls _heroData and sets level
		// and step to the hero's maxima. OnClickInfoChange then shows those maximum stats.
		currCollectiontableData = heroCollectionData;
		TurnOnInfo(data);
		_heroData = data;
		_characterName.text = data.Name;
		_characterTitle.text = data.Title;
		OnClickInfoChange(_characterLevelNum, _characterStepNum);
		SetGrade(data.Grade);
		DisplayModel();
		ShowSkills(data.SkillID);
		ShowGetWay(data.GetWay);

		_collectionHeroCount = 0;
		// Updates AssessmentUI's ownership flag for this hero before the attribute icons and the
		// evolution row are rebuilt.
		PrcGetHeroYesNo();

		RefreshAttributeIcon(heroCollectionData);

		_composeBtn.SetActive(true);

		SoundManager.Instance.PlayHeroSound(data.DataCode);

		// Restarted by name, so only one reposition is pending. The title table is laid out after
		// the frame ends, once the new name and title texts are set.
		StopCoroutine("WaitReposition");
		StartCoroutine("WaitReposition");
	}

	/// <summary>
	/// Lighter refresh of the detail view: no stat labels, model, skills, get-way text or sound.
	/// </summary>
	public void OnClickInfoForUi(HeroTableData data, HeroCollectionTableData heroCollectionData)
	{
		currCollectiontableData = heroCollectionData;
		TurnOnInfo(data);
		_heroData = data;

		_collectionHeroCount = 0;
		PrcGetHeroYesNo();

		SetGrade(data.Grade);

		RefreshAttributeIcon(heroCollectionData);

		_composeBtn.SetActive(true);

	}

	public HeroCollectionTableData currCollectiontableData;
	private int currType;
	public int CurrType
	{
		get
		{
			return currType;
		}
		set
		{
			currType = value;
		}
	}
	/// <summary>
	/// Shows all attribute toggles, then hides each type whose ID array is exactly a single 0. The
	/// evolution row is then rebuilt for currType.
	/// </summary>
	private void RefreshAttributeIcon(HeroCollectionTableData heroCollectionData)
	{
		foreach (GameObject g in attributes)
		{
			g.SetActive(true);
		}

		if (heroCollectionData._CharacterID.Length == 1 && heroCollectionData._CharacterID[0] == 0)
		{
			attributes[(int)CommonInfoUI.AttributeType.kAttack].SetActive(false);
		}
		if (heroCollectionData._CharacterID2.Length == 1 && heroCollectionData._CharacterID2[0] == 0)
		{
			attributes[(int)CommonInfoUI.AttributeType.kDefense].SetActive(false);
		}
		if (heroCollectionData._CharacterID3.Length == 1 && heroCollectionData._CharacterID3[0] == 0)
		{
			attributes[(int)CommonInfoUI.AttributeType.kSupport].SetActive(false);
		}
		if (heroCollectionData._CharacterID4.Length == 1 && heroCollectionData._CharacterID4[0] == 0)
		{
			attributes[(int)CommonInfoUI.AttributeType.kAssistance].SetActive(false);
		}
		if (heroCollectionData._CharacterID5.Length == 1 && heroCollectionData._CharacterID5[0] == 0)
		{
			attributes[(int)CommonInfoUI.AttributeType.kOriginality].SetActive(false);
		}

		SetEvolutionData(heroCollectionData, currType);
	}

	IEnumerator WaitReposition()
	{
		yield return new WaitForEndOfFrame(); // 다음 프레임까지 대기한다.
		_characterTitleRoot.Reposition();
	}

	/// <summary>
	/// Which exit runs depends on the two return flags. Fragment goes back to the hero UI with
	/// CommonUI, evolution opens the evolution page again, and otherwise startToggle is turned on
	/// and the tab view returns.
	/// </summary>
	public void OnClickInfoClose()
	{
		Hide_Hero_Attribute_Ui();
		if (IsFragmentSwitchPicture)
		{
			IsFragmentSwitchPicture = false;

			gameObject.SetActive(false);
			HeroUIManager.Instance.gameObject.SetActive(true);

			CommonUI.Instance.Show();
			TopInfoUI.Instance.Show();
		}
		else if (IsEvolutionSwitchPicture)
		{
			IsEvolutionSwitchPicture = false;

			gameObject.SetActive(false);
			HeroUIManager.Instance.gameObject.SetActive(true);
			HeroUIInfo.Instance.OnClickInfo(HeroUIInfo.Instance._heroEvolutionButton);

			TopInfoUI.Instance.Show();
		}
		else
		{
			startToggle.value = true;
			TurnOffInfo();
		}
	}

	#endregion

	/// <summary>
	/// Hides the tab view and shows the detail stage. It nulls _heroData, so callers must assign it
	/// afterwards, and it seeds level and step with the hero's MaxLevel and MaxUpgrade.
	/// </summary>
	private void TurnOnInfo(HeroTableData _data)
	{
		_draggableCamera.gameObject.SetActive(false);
		TopInfoUI.Instance.Hide();

		_stages[0].SetActive(false);
		_stages[1].SetActive(true);
		_assessmentPanel.SetActive(false);

		_heroData = null;
		_characterLevelNum = _data.MaxLevel;
		_characterStepNum = _data.MaxUpgrade;

		_hero_compond_ui.SetActive(false);
	}

	/// <summary>
	/// Reverses TurnOnInfo and removes the displayed model. The shadow is looked up before the
	/// model is destroyed, because it is found through the model's parent.
	/// </summary>
	private void TurnOffInfo()
	{
		_draggableCamera.gameObject.SetActive(true);

		TopInfoUI.Instance.Show();

		if (_characterModelObject != null)
		{
			Transform _currentTempShadow = _characterModelObject.transform.parent.FindChild("shadow");
			NGUITools.DestroyImmediate(_characterModelObject);

			if (_currentTempShadow != null)
			{
				Destroy(_currentTempShadow.gameObject);
			}
		}

		_stages[0].SetActive(true);
		_stages[1].SetActive(false);

		_hero_compond_ui.SetActive(false);
	}

	/// <summary>
	/// Makes the compound panel the only visible stage, for ShowHeroCompoundInfo.
	/// </summary>
	private void TurnOnCompondInfo()
	{
		gameObject.SetActive(true);

		_draggableCamera.gameObject.SetActive(false);

		TopInfoUI.Instance.Hide();

		_stages[0].SetActive(false);
		_stages[1].SetActive(false);
		_assessmentPanel.SetActive(false);

		_hero_compond_ui.SetActive(true);
	}

	/// <summary>
	/// Switching type keeps the evolution position: a hero at slot 2 of the attack array opens
	/// entry 2 of the defence array. A 0 entry only rebuilds the row and leaves _heroData
	/// unchanged. curSlot must lie within the new array.
	/// </summary>
	public void OnClickType(int type)
	{
		currType = type;

		int[] character = null;

		character = HeroCollectionDataForType(currCollectiontableData, type);
		if (character[curSlot] != 0)
		{
			HeroTableData heroData = HeroTable.GetProperty(character[curSlot]);

			OnClickInfo(heroData, currCollectiontableData);
		}
		else
		{
			SetEvolutionData(currCollectiontableData, currType);
		}
	}

	/// <summary>
	/// Same as OnClickType, but refreshes through OnClickInfoForUi.
	/// </summary>
	public void OnClickTypeForUi(int type)
	{
		currType = type;

		int[] character = null;
		character = HeroCollectionDataForType(currCollectiontableData, type);
		if (character[curSlot] != 0)
		{
			HeroTableData heroData = HeroTable.GetProperty(character[curSlot]);

			OnClickInfoForUi(heroData, currCollectiontableData);
		}
		else
		{
			SetEvolutionData(currCollectiontableData, currType);
		}
	}


	/// <summary>
	/// UItoggle에 none값으로 인해서 하나의 현상이존재하는데
	/// 초기화 값은 존재 하지만 한번 toggle이 클릭이 될 때,
	/// 첫항목이 none이되는 이상한 현상이 발생되므로 
	/// value값의 기초 문제로 존재
	/// </summary>
	public void ResetHeroType()
	{
		// optionCanBeNone is raised only while each toggle is switched off, so grouped toggles
		// accept false, and then lowered again. Attack is then selected, and currType is matched
		// to it.
		foreach (GameObject g in attributes)
		{
			g.GetComponent<UIToggle>().optionCanBeNone = true;
			g.GetComponent<UIToggle>().value = false;
			g.GetComponent<UIToggle>().optionCanBeNone = false;
		}
		attributes[(int)CommonInfoUI.AttributeType.kAttack].GetComponent<UIToggle>().value = true;
		currType = (int)CommonInfoUI.AttributeType.kAttack;
	}

	/// <summary>
	/// MaxCount picks the row layout: values 2 to 6 map to _evolutionStep[MaxCount - 2] and the
	/// matching _evolutionCharStep array, hiding the other four. Any other MaxCount leaves the step
	/// objects as they were, but the bonus text still updates.
	/// </summary>
	private void SetEvolutionData(HeroCollectionTableData heroCollectionData, int type)
	{
		int[] character = null;
		character = HeroCollectionDataForType(heroCollectionData, type);

		if (heroCollectionData != null)
		{
			if (heroCollectionData.MaxCount == 2 && _evolutionStep[0] != null)
			{
				_evolutionStep[0].gameObject.SetActive(true);
				_evolutionStep[1].gameObject.SetActive(false);
				_evolutionStep[2].gameObject.SetActive(false);
				_evolutionStep[3].gameObject.SetActive(false);
				_evolutionStep[4].gameObject.SetActive(false);

				EvolutionCharStep(_evolutionCharStep2, heroCollectionData, type, character);

			}
			else if (heroCollectionData.MaxCount == 3 && _evolutionStep[1] != null)
			{
				_evolutionStep[0].gameObject.SetActive(false);
				_evolutionStep[1].gameObject.SetActive(true);
				_evolutionStep[2].gameObject.SetActive(false);
				_evolutionStep[3].gameObject.SetActive(false);
				_evolutionStep[4].gameObject.SetActive(false);

				EvolutionCharStep(_evolutionCharStep3, heroCollectionData, type, character);
			}
			else if (heroCollectionData.MaxCount == 4 && _evolutionStep[2] != null)
			{
				_evolutionStep[0].gameObject.SetActive(false);
				_evolutionStep[1].gameObject.SetActive(false);
				_evolutionStep[2].gameObject.SetActive(true);
				_evolutionStep[3].gameObject.SetActive(false);
				_evolutionStep[4].gameObject.SetActive(false);

				EvolutionCharStep(_evolutionCharStep4, heroCollectionData, type, character);
			}
			else if (heroCollectionData.MaxCount == 5 && _evolutionStep[3] != null)
			{
				_evolutionStep[0].gameObject.SetActive(false);
				_evolutionStep[1].gameObject.SetActive(false);
				_evolutionStep[2].gameObject.SetActive(false);
				_evolutionStep[3].gameObject.SetActive(true);
				_evolutionStep[4].gameObject.SetActive(false);

				EvolutionCharStep(_evolutionCharStep5, heroCollectionData, type, character);
			}
			else if (heroCollectionData.MaxCount == 6 && _evolutionStep[4] != null)
			{
				_evolutionStep[0].gameObject.SetActive(false);
				_evolutionStep[1].gameObject.SetActive(false);
				_evolutionStep[2].gameObject.SetActive(false);
				_evolutionStep[3].gameObject.SetActive(false);
				_evolutionStep[4].gameObject.SetActive(true);

				EvolutionCharStep(_evolutionCharStep6, heroCollectionData, type, character);
			}

			SetEvolutionTextData(heroCollectionData);
		}
		else
		{
			Debug.Log("heroCollectionData Null!!");
		}
	}

	/// <summary>
	/// EvolutionCharStep overwrites this on each slot, so afterwards it holds the last slot's hero.
	/// </summary>
	public HeroTableData _heroTableData;

	/// <summary>
	/// Fills one slot per element of charStep from the type's ID array, so characters must be at
	/// least as long as charStep. curSlot becomes the index whose hero ID equals _heroData.ID and
	/// keeps its old value when no index matches. _heroData must be non-null.
	/// </summary>
	void EvolutionCharStep(GameObject[] charStep, HeroCollectionTableData heroCollectionData, int type, int[] characters)
	{
		for (int i = 0; i < charStep.Length; i++)
		{
			_heroTableData = HeroTable.GetProperty(characters[i]);

			PictureBookUISlotCharacter pictureBook = charStep[i].GetComponent<PictureBookUISlotCharacter>();
			pictureBook.SetupEvolutionHeroData(_heroTableData.ID, heroCollectionData, type);

			pictureBook.SetEvolutionGradeStar(_heroTableData.Grade);
			pictureBook.SetChoiceImage(_heroData.ID, _heroTableData.ID, (int)_state, heroCollectionData);

			if (_heroData.ID == _heroTableData.ID)
			{
				curSlot = i;
			}

			pictureBook.HeroCollectionImgSlot(_heroTableData);

			UISprite[] charFrame = charStep[i].GetComponentsInChildren<UISprite>();
			foreach (UISprite sprite in charFrame)
			{
				// Only child sprites whose name contains SlotCharacter_Char_Image get the hero
				// icon.
				if (sprite.name.Contains("SlotCharacter_Char_Image"))
				{
					sprite.spriteName = _heroTableData.IconID;
				}
			}
		}
	}

	/// <summary>
	/// Each of the five attribute types selects one of the _CharacterID arrays in order, from
	/// kAttack to _CharacterID through kOriginality to _CharacterID5. Any other type returns null.
	/// </summary>
	public int[] HeroCollectionDataForType(HeroCollectionTableData heroCollectionData, int type)
	{
		int[] character = null;
		if (type == (int)CommonInfoUI.AttributeType.kAttack)
		{
			character = heroCollectionData._CharacterID;
		}
		else if (type == (int)CommonInfoUI.AttributeType.kDefense)
		{
			character = heroCollectionData._CharacterID2;
		}
		else if (type == (int)CommonInfoUI.AttributeType.kSupport)
		{
			character = heroCollectionData._CharacterID3;
		}
		else if (type == (int)CommonInfoUI.AttributeType.kAssistance)
		{
			character = heroCollectionData._CharacterID4;
		}
		else if (type == (int)CommonInfoUI.AttributeType.kOriginality)
		{
			character = heroCollectionData._CharacterID5;
		}

		return character;
	}

	/// <summary>
	/// An OptionType other than the three listed leaves the bonus name and sprite empty, while the
	/// point value still shows.
	/// </summary>
	void SetEvolutionTextData(HeroCollectionTableData heroCollectionData)
	{
		string optionName = string.Empty;
		string optionSprite = string.Empty;

		switch (heroCollectionData.OptionType)
		{
			case "kATTACK_PLUS":
				optionName = InGameMessageTable.GetPropertyFromLanguage("Attack"); //"공격력";
				optionSprite = "icon_AP";
				break;
			case "kDEFENCE_PLUS":
				optionName = InGameMessageTable.GetPropertyFromLanguage("Defense");//"방어력";
				optionSprite = "icon_DF";
				break;
			case "kMAX_HP_PLUS":
				optionName = InGameMessageTable.GetPropertyFromLanguage("HP");//"체력";
				optionSprite = "icon_HP";
				break;
		}

		_evolutionBonusTypeImage.spriteName = optionSprite;
		_evolutionBonusType.text = optionName;
		_evolutionBonusNum.text = heroCollectionData.OptionPoint.ToString();
	}

	/// <summary>
	/// Acts only when level is in 1..kMaxCharacterLevel, step is in 0..kMaxCharacterStep and
	/// HeroUIDataManager exists. The stats come from DisplayHeroStatusGet for that level and step.
	/// </summary>
	void OnClickInfoChange(int level, int step)
	{
		if (0 < level && level <= GlobalConst.kMaxCharacterLevel &&
				0 <= step && step <= GlobalConst.kMaxCharacterStep &&
				HeroUIDataManager.Instance != null)
		{
			if (_heroData != null)
			{
				HeroUIConst.HeroStatus heroStatus = HeroUIDataManager.Instance.DisplayHeroStatusGet(_heroData, level, step);

				_characterLevel.text = level.ToString();
				_characterAttack.text = heroStatus.attack.ToString("N0");
				_characterDefence.text = heroStatus.defense.ToString("N0");
				_characterHP.text = heroStatus.hp.ToString("N0");

				_characterQuality.text = _heroData.Quality.ToString();
				_characterKind.text = _heroData.Race;

				if (_staticLabels[7].gameObject.activeSelf == false)
				{
					_staticLabels[7].gameObject.SetActive(true);
				}

				// The step is shown with a plus sign, so step 3 appears as +3.
				_characterStep.text = string.Format("+{0}", step);

				_characterType.text = LabelCharacterType(_heroData.HeroType, _heroData.AttackType);

				LabelHeroMergeMaterial();

				// All four adjust buttons are shown first. Then the first hides at level 1, the
				// second at the maximum level, the third at step 0 and the fourth at the maximum
				// step. The array needs at least four entries.
				if (_infoButtons != null && _infoButtons[0] != null && _infoButtons[1] != null && _infoButtons[2] != null && _infoButtons[3] != null)
				{
					for (int i = 0; i < _infoButtons.Length; ++i)
					{
						if (_infoButtons[i].gameObject.activeSelf == false)
						{
							_infoButtons[i].gameObject.SetActive(true);
						}
					}

					if (level == 1)
					{
						_infoButtons[0].gameObject.SetActive(false);
					}
					else if (level == GlobalConst.kMaxCharacterLevel)
					{
						_infoButtons[1].gameObject.SetActive(false);
					}

					if (step == 0)
					{
						_infoButtons[2].gameObject.SetActive(false);
					}
					else if (step == GlobalConst.kMaxCharacterStep)
					{
						_infoButtons[3].gameObject.SetActive(false);
					}

				}
			}
			else
			{
				Debug.Log("Not found data of hero");
			}
		}
	}

	/// <summary>
	/// The compound button's enabled state comes from setMergeItemMaterial, which also refreshes
	/// mergeMaterialItem1 and mergeMaterialItem2.
	/// </summary>
	void LabelHeroMergeMaterial()
	{
		bool _heroMergeBtnEnable = setMergeItemMaterial();

		mergeMaterialModel1 = ItemTable.GetProperty(_heroData.soulid1);
		mergeMaterialModel2 = ItemTable.GetProperty(_heroData.soulid2);

		if (mergeMaterialItem1 != null)
		{
			_label_hero_merge_material1.text =
				mergeMaterialItem1.tableData.Name + "\n" +
				mergeMaterialItem1.stack_count + "/" + _heroData.soulnum1;
		}
		else if (_heroData.soulid1 != 0 && _heroData.soulnum1 != 0)
		{
			_label_hero_merge_material1.text =
				mergeMaterialModel1.name + "\n" +
				0 + "/" + _heroData.soulnum1;
		}
		else
		{
			_label_hero_merge_material1.text = string.Empty;
		}

		if (mergeMaterialItem1 != null && mergeMaterialItem2 != null)
		{
			_label_hero_merge_material2.text =
				mergeMaterialItem2.tableData.Name + "\n" +
				mergeMaterialItem2.stack_count + "/" + _heroData.soulnum2;
		}
		else if (_heroData.soulid2 != 0 && _heroData.soulnum2 != 0 && mergeMaterialItem2 != null)
		{
			_label_hero_merge_material2.text =
				mergeMaterialModel2.name + "\n" +
				mergeMaterialItem2.stack_count + "/" + _heroData.soulnum2;

		}
		else if (_heroData.soulid2 != 0 && _heroData.soulnum2 != 0)
		{
			_label_hero_merge_material2.text =
				mergeMaterialModel2.name + "\n" +
				0 + "/" + _heroData.soulnum2;

		}
		else
		{
			_label_hero_merge_material2.text = string.Empty;
		}

		_button_compond_hero.gameObject.GetComponent<UIButton>().isEnabled = _heroMergeBtnEnable;

		_label_hero_merge_material1.text = string.Empty;
		_label_hero_merge_material2.text = string.Empty;

		_label_hero_merge.text = InGameMessageTable.GetPropertyFromLanguage("Mix");
	}

	/// <summary>
	/// Builds the type text as a range part followed by a role part. attackType 1 gives
	/// AttackDistance_1 and any other value AttackDistance_2; the HeroType then adds its role text,
	/// with AttackType as fallback. For example, attackType 2 with kSupport gives AttackDistance_2
	/// followed by SupportType.
	/// </summary>
	string LabelCharacterType(int type, int attackType)
	{
		string altertype = string.Empty;

		if (attackType == 1)
		{
			altertype = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_1");
		}
		else
		{
			altertype = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_2");
		}

		if (type == (int)CommonInfoUI.AttributeType.kAttack)
		{
			altertype += InGameMessageTable.GetPropertyFromLanguage("AttackType");
		}
		else if (type == (int)CommonInfoUI.AttributeType.kDefense)
		{
			altertype += InGameMessageTable.GetPropertyFromLanguage("DefenseType");
		}
		else if (type == (int)CommonInfoUI.AttributeType.kSupport)
		{
			altertype += InGameMessageTable.GetPropertyFromLanguage("SupportType");
		}
		else if (type == (int)CommonInfoUI.AttributeType.kAssistance)
		{
			altertype += InGameMessageTable.GetPropertyFromLanguage("MaterialType");
		}
		else if (type == (int)CommonInfoUI.AttributeType.kOriginality)
		{
			altertype += InGameMessageTable.GetPropertyFromLanguage("IntensityType");
		}
		else
		{
			altertype += InGameMessageTable.GetPropertyFromLanguage("AttackType");
		}

		return altertype;
	}

	/// <summary>
	/// Loads the hero prefab from CharacterPath plus DataCode. The previous model and its shadow
	/// are removed only when the new prefab exists, so a missing prefab leaves the old model shown.
	/// </summary>
	void DisplayModel()
	{

		string heroPath = ResourceManager.CharacterPath() + _heroData.DataCode;

		GameObject heroPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(heroPath);

		if (heroPrefab != null)
		{
			if (_characterModelObject != null)
			{
				Transform _currentTempShadow = _characterModelObject.transform.parent.FindChild("shadow");

				if (_currentTempShadow != null)
				{
					Destroy(_currentTempShadow.gameObject);
				}

				NGUITools.DestroyImmediate(_characterModelObject);
			}

			_characterModelObject = NGUITools.AddChild(_characterPosition, heroPrefab);

			UICharacter uiCharacter = _characterModelObject.AddComponent<UICharacter>();

			////그림자 보이기 문제 설정 란 
			uiCharacter._showShadow = false;
			uiCharacter.SetParticleScale(200);

		}
		else
		{
			Debug.Log("Not found heroPrefab");
		}
	}

	/// <summary>
	/// Non-positive grades show 0.
	/// </summary>
	void SetGrade(int grade)
	{
		if (_lblGrade != null)
		{
			if (0 < grade)
			{
				_lblGrade.text = grade.ToString();
			}
			else
			{
				_lblGrade.text = 0.ToString();
			}
		}
	}

	/// <summary>
	/// Pre-increment updates the stored level before it is passed, so the shown and stored values
	/// match. The guards in these four handlers keep level in 1..kMaxCharacterLevel and step in
	/// 0..kMaxCharacterStep.
	/// </summary>
	public void OnClickAddLevel()
	{
		if (_characterLevelNum < GlobalConst.kMaxCharacterLevel)
		{
			OnClickInfoChange(++_characterLevelNum, _characterStepNum);
		}
	}

	public void OnClickSubtractLevel()
	{
		if (1 < _characterLevelNum)
		{
			OnClickInfoChange(--_characterLevelNum, _characterStepNum);
		}
	}

	public void OnClickAddStep()
	{
		if (_characterStepNum < GlobalConst.kMaxCharacterStep)
		{
			OnClickInfoChange(_characterLevelNum, ++_characterStepNum);
		}
	}

	public void OnClickSubtractStep()
	{
		if (0 < _characterStepNum)
		{
			OnClickInfoChange(_characterLevelNum, --_characterStepNum);
		}
	}

	public UISprite[] _skills;
	public List<SkillTableData> _skillInfos = new List<SkillTableData>();
	/// <summary>
	/// With skills {101, 0, 103} and four sprites, _skillInfos becomes [data for 101, null, data
	/// for 103], and sprites 2 and 4 hide. An empty skills array returns early and leaves the
	/// previous _skillInfos and sprites.
	/// </summary>
	private void ShowSkills(int[] skills)
	{
		if (0 < skills.Length && 0 < _skills.Length)
		{
			_skillInfos.Clear();

			for (int i = 0; i < _skills.Length; ++i)
			{
				if (i < skills.Length && 0 < skills[i])
				{
					_skills[i].gameObject.SetActive(true);

					_skillInfos.Add(SkillTable.GetProperty(skills[i]));

					// _skillInfos is indexed by i; a null entry holds the place of each skill id
					// that is not positive, so later entries stay aligned.
					_skills[i].spriteName = _skillInfos[i].IconNO;
				}
				else
				{
					if (i < skills.Length)
					{
						_skillInfos.Add(null);
					}
					_skills[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// kNone, a null _infoGet or an empty localized string leaves the previous get-way text.
	/// </summary>
	private void ShowGetWay(CommonInfoUI.GetWayEnum getWay)
	{
		if (getWay != CommonInfoUI.GetWayEnum.kNone && _infoGet != null)
		{
			string _getWayString = InGameMessageTable.GetPropertyFromLanguage(getWay.ToString());

			if (!string.IsNullOrEmpty(_getWayString))
			{
				_infoGet.text = _getWayString;
			}
		}
	}

	private Camera _mainCamera;

	public GameObject[] _skillPositions;

	/// <summary>
	/// The camera named UI Camera1 is found once and cached. The skill number is lowered by one to
	/// index _skillInfos and _skillPositions. The tooltip opens at that skill position's screen
	/// point only if the hero has a name for the skill and its info entry is non-null.
	/// </summary>
	private void ShowToolTip(int skill)
	{
		if (_mainCamera == null)
		{
			_mainCamera = System.Array.Find(Camera.allCameras, cam => cam.name == "UI Camera1");
		}

		if (_heroData != null && _mainCamera != null)
		{
			string _skillName = null;

			if (skill == (int)CommonInfoUI.SkillEnum.kSKILL01)
			{
				_skillName = _heroData.SkillName_1;
			}
			else if (skill == (int)CommonInfoUI.SkillEnum.kSKILL02)
			{
				_skillName = _heroData.SkillName_2;
			}
			else if (skill == (int)CommonInfoUI.SkillEnum.kSKILL03)
			{
				_skillName = _heroData.SkillName_3;
			}
			else if (skill == (int)CommonInfoUI.SkillEnum.kSKILL04)
			{
				_skillName = _heroData.SkillName_4;
			}

			--skill;

			if (skill < _skillInfos.Count && _skillInfos[skill] != null && skill < _skillPositions.Length && _skillPositions[skill] != null && CommonUI.Instance != null)
			{
				if (!string.IsNullOrEmpty(_skillName))
				{
					CommonUI.Instance.ToolTip(_skillInfos[skill].Name, _skillInfos[skill].ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skill].transform.position));
				}
			}

		}
	}

	/// <summary>
	/// Asks for a tooltip only when _skillInfos reaches this skill's number.
	/// </summary>
	public void OnclickSkill1()
	{
		if ((int)CommonInfoUI.SkillEnum.kSKILL01 <= _skillInfos.Count)
		{
			ShowToolTip((int)CommonInfoUI.SkillEnum.kSKILL01);
		}
	}

	public void OnclickSkill2()
	{
		if ((int)CommonInfoUI.SkillEnum.kSKILL02 <= _skillInfos.Count)
		{
			ShowToolTip((int)CommonInfoUI.SkillEnum.kSKILL02);
		}
	}

	public void OnclickSkill3()
	{
		if ((int)CommonInfoUI.SkillEnum.kSKILL03 <= _skillInfos.Count)
		{
			ShowToolTip((int)CommonInfoUI.SkillEnum.kSKILL03);
		}
	}

	public void OnclickSkill4()
	{
		if ((int)CommonInfoUI.SkillEnum.kSKILL04 <= _skillInfos.Count)
		{
			ShowToolTip((int)CommonInfoUI.SkillEnum.kSKILL04);
		}
	}

	/// <summary>
	/// Swaps the hero info objects for the assessment panel, sets the ownership flag, fills the
	/// panel and requests assessment data for _heroData.ID.
	/// </summary>
	public void OnClickAssessmentButton()
	{
		for (int i = 0; i < _heroInfoObjects.Length; ++i)
		{
			_heroInfoObjects[i].gameObject.SetActive(false);
		}

		if (_assessmentPanel != null)
		{
			_assessmentPanel.gameObject.SetActive(true);
		}

		PrcGetHeroYesNo();

		SetAssessmentPanelHeroData();

		AssessmentUI.Instance.Send_C2S_Book_Hero_Assess_Data(_heroData.ID);
	}


	/// <summary>
	/// Compares _heroData.ID exactly with the current tab's owned IDs and stops at the first match,
	/// with _isHaveHero true. With no match, the last comparison leaves it false, and a null or
	/// empty owned list leaves it unchanged.
	/// </summary>
	public void PrcGetHeroYesNo()
	{
		if (_getHeroData != null && _getHeroData[(int)_state].Count > 0)
		{
			for (int i = 0; i < _getHeroData[(int)_state].Count; i++)
			{
				Debug.Log("have hero num : " + _getHeroData[(int)_state][i]);

				if (_heroData.ID == _getHeroData[(int)_state][i])
				{
					Debug.Log("true hero num : " + _getHeroData[(int)_state][i]);

					if (AssessmentUI.Instance != null)
					{
						AssessmentUI.Instance._isHaveHero = true;
					}
					break;
				}
				else
				{
					if (AssessmentUI.Instance != null)
					{
						AssessmentUI.Instance._isHaveHero = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the panel's HeroUI child by name: descendants whose name contains HeroImage get the
	/// icon, and those containing HeroName get the name. GetComponentsInChildren includes HeroUI
	/// itself.
	/// </summary>
	public void SetAssessmentPanelHeroData()
	{
		GameObject _heroUiObj = _assessmentPanel.transform.Find("HeroUI").gameObject;

		Transform[] _child = _heroUiObj.GetComponentsInChildren<Transform>();
		foreach (Transform child in _child)
		{
			if (child.name.Contains("HeroImage"))
			{
				child.GetComponent<UISprite>().spriteName = _heroData.IconID;
			}
			else if (child.name.Contains("HeroName"))
			{
				child.GetComponent<UILabel>().text = _heroData.name;
			}

			SetAssessmentGrade(_heroData.Grade);
		}
	}

	public void SetAssessmentGrade(int grade)
	{
		if (_lblGrade != null)
		{
			if (0 < grade)
			{
				_lblGrade.text = grade.ToString();
			}
			else
			{
				_lblGrade.text = 0.ToString();
			}
		}

		if (_label_assessmentPanel_grade != null)
		{
			if (0 < grade)
			{
				_label_assessmentPanel_grade.text = grade.ToString();
			}
			else
			{
				_label_assessmentPanel_grade.text = 0.ToString();
			}
		}
	}

	/// <summary>
	/// Makes two passes over the item inventory. The first keeps entries matching soulid1 and stops
	/// once a stack holds soulnum1. The second returns at the first entry matching soulid2: true
	/// when the first material passed or soulnum1 is 0, and that stack holds soulnum2. If soulid2
	/// is 0 and the first material passed, it returns true at the first non-matching entry;
	/// otherwise the last entry returns false. An empty inventory gives false.
	/// </summary>
	private bool setMergeItemMaterial()
	{
		bool bCanHeroMerge = false;

		mergeMaterialItem1 = null;

		for (int i = 0; i < ItemInven.Instance.InfoLilsts.Count; i++)
		{
			ItemInfo _iteminfo = ItemInven.Instance.InfoLilsts.ElementAt(i).Value;

			if (_iteminfo.item_table_id == _heroData.soulid1)
			{
				mergeMaterialItem1 = _iteminfo;
			}

			if (_iteminfo.item_table_id == _heroData.soulid1 &&
				_iteminfo.stack_count >= _heroData.soulnum1)
			{
				bCanHeroMerge = true;
				break;
			}
		}

		mergeMaterialItem2 = null;

		for (int i = 0; i < ItemInven.Instance.InfoLilsts.Count; i++)
		{
			ItemInfo _iteminfo = ItemInven.Instance.InfoLilsts.ElementAt(i).Value;

			if (_iteminfo.item_table_id == _heroData.soulid2)
			{
				mergeMaterialItem2 = _iteminfo;
				// Stacks are not summed here. If 5 of the second material are needed, held as
				// stacks of 3 and 4, and the stack of 3 is seen first, the result is false.
				return ((bCanHeroMerge || _heroData.soulnum1 == 0) && _iteminfo.stack_count >= _heroData.soulnum2);
			}
			else if (bCanHeroMerge && _heroData.soulid2 == 0)
			{
				mergeMaterialItem2 = null;
				return true;
			}
			else if (_heroData.soulid2 != 0 && bCanHeroMerge && _iteminfo.item_table_id == _heroData.soulid2 && _iteminfo.stack_count >= _heroData.soulnum2)
			{
				return true;
			}
			else if (i == ItemInven.Instance.InfoLilsts.Count - 1)
			{
				mergeMaterialItem2 = null;
				return false;
			}
		}

		return bCanHeroMerge;

	}

	/// <summary>
	/// Checks materials locally before sending; on a shortage it shows a message box and sends no
	/// packet. The request carries only _heroData.ID.
	/// </summary>
	public void Send_C2S_Book_Hero_Compound()
	{
		_isUpdate = true;

		bool canMerge = setMergeItemMaterial();

		if (!canMerge)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughHeroMaterial"));
			return;
		}

		if (canMerge)
		{
			CPacket kPacket = new CPacket();
			C2S_Hero_Compound kPacketInfo = new C2S_Hero_Compound();
			kPacketInfo.hero_id = _heroData.ID;
			kPacket.AddBsonPacket<C2S_Hero_Compound>(kPacketInfo, PacketType.Hero_Compound);
			ClientSocket.Instance.SendPacketWaitRequest(kPacket);
		}

	}

	/// <summary>
	/// Looks for owned heroes among table IDs from _heroData.ID + max - grade down to _heroData.ID:
	/// for grade 3 and max 6, that is ID+3, ID+2, ID+1 and ID. Returns true at the first one held
	/// in HeroInven, and false if none is held or grade exceeds max.
	/// </summary>
	public bool HideFragmentEffect(int _maxGride, int _herograde)
	{
		bool bCanHeroMerge = false;

		for (int i = _herograde - 1; i < _maxGride; i++)
		{
			if (!HeroInven.Instance.GetHeroByTableID(_heroData.ID + (_maxGride - 1) - i))
			{
				bCanHeroMerge = false;
			}
			else
			{
				bCanHeroMerge = true;
				break;
			}
		}

		return bCanHeroMerge;
	}

	/// <summary>
	/// HeroType 3 and 4 use a maximum grade of 5; every other type uses 6.
	/// </summary>
	private bool JudgeSameHero()
	{
		bool fragOff = false;
		int _herograde = _heroData.Grade;
		int _maxGride = 0;

		if (_heroData.HeroType != 3 && _heroData.HeroType != 4)
		{
			_maxGride = 6;
			fragOff = HideFragmentEffect(_maxGride, _herograde);
		}
		else
		{
			_maxGride = 5;
			fragOff = HideFragmentEffect(_maxGride, _herograde);
		}

		return fragOff;
	}

	/// <summary>
	/// Result 0 is success. Codes 1, 2, 4, and 3 or 5 each show a message, and any other code does
	/// nothing.
	/// </summary>
	void Recv_S2C_Book_Hero_Compound(CPacket packet)
	{
		if (packet != null)
		{
			_isUpdate = false;

			_prHeroCompound = packet.GetBsonPacket<S2C_Hero_Compound>();

			switch (_prHeroCompound.result)
			{
				case 0:
					{
						CommonUI.Instance.CloseCommonuiWithTopInfoui = true;

						// This local _heroData is the compounded hero and hides the field only
						// inside this block. LabelHeroMergeMaterial and refreshCompondMaterial
						// below still read the field.
						HeroTableData _heroData = HeroTable.GetProperty(_prHeroCompound.hero_id);

						if (CommonUI.Instance != null)
						{
							CommonUI.Instance.CloseCommonuiWithTopInfoui = true;
							// CommonUI gets the model data along with this component and the name
							// hideCommonUI.
							CommonUI.Instance.DisplayCharacterModel(_heroData.DataCode, _heroData.Title, _heroData.Name, _heroData.Grade, this, "hideCommonUI");
							CommonUI.Instance.TurnOffLight();
						}

						// A local HeroInfo at level 1, with every skill at level 0, is added
						// unless its uid is already present. The hero inventory request below is
						// sent as well.
						HeroInfo _compoundHero = new HeroInfo();
						_compoundHero.uid = _prHeroCompound.uid;
						_compoundHero.level = 1;
						_compoundHero.hero_table_id = _prHeroCompound.hero_id;
						_compoundHero.skill_list = new Dictionary<int, int>();

						for (int i = 0; i < _compoundHero.tableData.SkillCount; i++)
						{
							_compoundHero.skill_list.Add(_compoundHero.tableData.SkillID[i], 0);
						}

						if (HeroInven.Instance.InfoLists.ContainsKey(_compoundHero.uid) == false)
						{
							HeroInven.Instance.InfoLists.Add(_compoundHero.uid, _compoundHero);
						}

						// The reply's counts are remaining amounts: zero or less removes the item,
						// otherwise the stack is overwritten. uids not in the inventory are
						// ignored.
						HeroCompoundUse[] usedItems = _prHeroCompound.item_info;
						for (int i = 0; i < usedItems.Length; ++i)
						{
							if (ItemInven.Instance.InfoLilsts.ContainsKey(usedItems[i].uid))
							{
								ItemInfo useItem = ItemInven.Instance.InfoLilsts[usedItems[i].uid];
								if (useItem != null && usedItems[i].count <= 0)
								{
									ItemInven.Instance.RemoveItem(useItem.uid);
								}
								else if (useItem != null)
								{
									useItem.stack_count = usedItems[i].count;
								}
							}

						}

						LabelHeroMergeMaterial();
						refreshCompondMaterial();

						UserInfo.Instance.SendUserInfo(false);
						HeroInven.Instance.Send_C2S_Hero_Inven(true);

						// After a compound that came from the evolution page, the book is not
						// requested again.
						if (IsEvolutionSwitchPicture == false)
						{
							Send_C2S_Book_Hero_Info();
						}


					}
					break;

				case 1:
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroSynthesis_Does_not_exist"));
					}
					break;

				case 2:
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Fragment_Not_enough"));
					}
					break;
				case 3:
				case 5:
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelMailHeroInvenOver"));
					}
					break;
				case 4:
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Synthesis_Failure"));
					}
					break;
			}
		}
	}

	/// <summary>
	/// Unlike setMergeItemMaterial, this sums every stack with the material's table ID: stacks of 3
	/// and 4 with soulnum1 10 show 7/10. A null material item shows 0 against the required count.
	/// </summary>
	private void refreshCompondMaterial()
	{
		int total_1_count = 0;
		int total_2_count = 0;

		foreach (KeyValuePair<int, ItemInfo> info in ItemInven.Instance.InfoLilsts)
		{
			if (mergeMaterialItem1 != null && info.Value.tableData.ID == mergeMaterialItem1.tableData.ID)
			{
				total_1_count += info.Value.stack_count;
			}
			if (mergeMaterialItem2 != null && info.Value.tableData.ID == mergeMaterialItem2.tableData.ID)
			{
				total_2_count += info.Value.stack_count;
			}
		}

		_compound_material_normal.transform.Find("count").GetComponent<UILabel>().text = total_1_count + "/" + _heroData.soulnum1.ToString();
		_compound_material_specific.transform.Find("count").GetComponent<UILabel>().text = total_2_count + "/" + _heroData.soulnum2.ToString();
	}

	/// <summary>
	/// Chooses the return path after the compound result display: the fragment list, the evolution
	/// page, or TopInfoUI here. CommonUI is hidden in every case.
	/// </summary>
	private void hideCommonUI()
	{
		if (IsFragmentSwitchPicture)
		{
			returnBagFragment();

		}
		else if (IsEvolutionSwitchPicture)
		{
			returnHeroEvolution();
		}
		else
		{
			TopInfoUI.Instance.Show();
		}
		CommonUI.Instance.Hide();
	}

	/// <summary>
	/// First step of compounding: the attribute dialog opens. OnYesButtonClick then shows the
	/// compound panel, and OnClickHeroCompound sends the request.
	/// </summary>
	public void OnClickHeroMerge()
	{
		Show_Hero_Attribute_Ui();
	}

	/// <summary>
	/// Fills the compound panel from _heroData. Stars with index below Grade show, so grade 4
	/// lights the first four, and each material row shows only when its required count is non-zero.
	/// </summary>
	public void ShowHeroCompoundInfo()
	{
		TurnOnCompondInfo();
		_hero_compond_icon.spriteName = _heroData.IconID;
		_hero_compond_edge.spriteName = _heroData.GetGradeSpriteName();
		_compond_name1.text = _heroData.Title;
		_compond_name2.text = _heroData.Name;
		for (int i = 0; i < _compond_star_obj.Length; ++i)
		{
			_compond_star_obj[i].gameObject.SetActive(i < _heroData.Grade);
		}
		_compound_discription.text = _heroData.Tooltip;
		_compound_motto.text = _heroData.Motto;
		_compound_material_normal.SetActive(_heroData.soulnum1 != 0);
		_compound_material_specific.SetActive(_heroData.soulnum2 != 0);
		ItemTableData materialData = ItemTable.GetProperty(_heroData.soulid1);
		if (materialData != null)
		{
			// The material item's first OptionPoint is read as a hero table ID, whose icon and
			// grade frame stand for the material.
			HeroTableData heroData = HeroTable.GetProperty(materialData.OptionPoint[0]);

			if (heroData != null)
			{
				_compound_material_normal.transform.Find("icon").GetComponent<UISprite>().spriteName = heroData.IconID;
				_compound_material_normal.transform.Find("HERO_K").GetComponent<UISprite>().spriteName = heroData.GetGradeSpriteName();
			}
		}
		materialData = ItemTable.GetProperty(_heroData.soulid2);
		if (materialData != null)
		{
			HeroTableData heroData = HeroTable.GetProperty(materialData.OptionPoint[0]);

			if (heroData != null)
			{
				_compound_material_specific.transform.Find("icon").GetComponent<UISprite>().spriteName = heroData.IconID;
				_compound_material_specific.transform.Find("HERO_K").GetComponent<UISprite>().spriteName = heroData.GetGradeSpriteName();
			}
		}
		refreshCompondMaterial();
		bool IsHaveDropOut = false;
		QuestTableData questData = null;
		// Child i of the get-way object shows drop-out entry i when its ID is non-zero, so it
		// needs at least as many children as DropOutId has entries.
		for (int i = 0; i < _heroData.DropOutId.Length; ++i)
		{
			if (_heroData.DropOutId[i] != 0)
			{
				IsHaveDropOut = true;
				questData = System.Array.Find(Table<QuestTableData>.DataList, rhs => rhs.id == _heroData.DropOutId[i]);
			}
			_compound_getway_obj.transform.GetChild(i).gameObject.SetActive(_heroData.DropOutId[i] != 0);
			if (questData != null)
			{
				_compound_getway_obj.transform.GetChild(i).GetComponent<PictureBoolUISlotCompond>().Show(_heroData.DropOutId[i], _heroData.DropOutName[i], questData.QuestIcon);
			}
			else
			{
				_compound_getway_obj.transform.GetChild(i).GetComponent<PictureBoolUISlotCompond>().Show(_heroData.DropOutId[i], _heroData.DropOutName[i], string.Empty);
			}
		}
		// A hero is special when MinMaxEvolution ends in 6, as in 36 % 10 == 6. With no drop-out
		// source, special heroes get the no-way text and the others the common-compose text.
		bool isSpecialHero = _heroData.MinMaxEvolution % 10 == 6;
		bool isNoSpecialCard = (_heroData.soulnum1 == 0 && _heroData.soulnum2 == 0);
		_compound_getnoway_disc.gameObject.SetActive(!IsHaveDropOut);
		_compound_getnocard_disc.gameObject.SetActive(isNoSpecialCard);
		_compound_material_disc.gameObject.SetActive(!isNoSpecialCard);
		_compound_material_disc.text = InGameMessageTable.GetPropertyFromLanguage("CommonFragment_GetWay");
		_compound_getnocard_disc.text = InGameMessageTable.GetPropertyFromLanguage("Hero_NotCompose");
		if (!IsHaveDropOut)
		{
			if (isSpecialHero)
			{
				_compound_getnoway_disc.text = InGameMessageTable.GetPropertyFromLanguage("HeroFragment_GetNoWay");
			}
			else
			{
				_compound_getnoway_disc.text = InGameMessageTable.GetPropertyFromLanguage("Hero_CommonCompose");
			}
		}
	}

	public void OnClickHeroCompound()
	{
		Send_C2S_Book_Hero_Compound();
	}

	/// <summary>
	/// Uses the same return flags as OnClickInfoClose, but the fragment case goes to the fragment
	/// list. Otherwise the tab view returns, and the displayed model and its shadow are removed.
	/// </summary>
	public void OnClickCancelCompound()
	{
		Hide_Hero_Attribute_Ui();
		if (IsFragmentSwitchPicture)
		{
			returnBagFragment();
			return;
		}
		else if (IsEvolutionSwitchPicture)
		{
			returnHeroEvolution();
			return;
		}
		else
		{
			_hero_compond_ui.SetActive(false);
			_draggableCamera.gameObject.SetActive(true);

			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPictureBookUI);

			_stages[0].SetActive(true);
			_stages[1].SetActive(false);
			_assessmentPanel.SetActive(false);

			if (_characterModelObject != null)
			{
				Transform _currentTempShadow = _characterModelObject.transform.parent.FindChild("shadow");
				NGUITools.DestroyImmediate(_characterModelObject);

				if (_currentTempShadow != null)
				{
					Destroy(_currentTempShadow.gameObject);
				}
			}

			TopInfoUI.Instance.Show();
		}
	}

	/// <summary>
	/// Opens the detail view through the static Instance rather than this component. _heroData is
	/// set first, but TurnOnInfo nulls it and OnClickInfo sets it again.
	/// </summary>
	public void ShowFragmentHero(HeroTableData heroData, HeroCollectionTableData heroCollectData)
	{
		_heroData = heroData;
		Instance.gameObject.SetActive(true);
		Instance.OnClickInfo(heroData, heroCollectData);

	}

	/// <summary>
	/// Leaves for the hero UI equip content and closes an open achievement screen, then selects the
	/// fragment list toggle and runs its click handler.
	/// </summary>
	private void returnBagFragment()
	{
		////bool 값으로 기능을 구분하고 존재하는 방향을 시각화 해준다.

		IsFragmentSwitchPicture = false;

		gameObject.SetActive(false);
		HeroUIManager.Instance.gameObject.SetActive(true);

		CommonUI.Instance.Show();

		TopInfoUI.Instance.Show();

		if (AchievementUI.Instance != null)
		{
			if (AchievementUI.Instance.gameObject.activeSelf)
			{
				AchievementUI.Instance.Hide();
			}
		}

		HeroUIManager.Instance.Show(HeroUIConst.ContentType.kTownEquip);
		HeroUIEquipList.Instance._toggles[HeroUIEquipList.FragmentList].value = true;
		HeroUIEquipList.Instance.OnClickFragmentList();
	}

	/// <summary>
	/// Leaves for the hero UI evolution page and, when a hero list exists, reopens it and refreshes
	/// its slots.
	/// </summary>
	private void returnHeroEvolution()
	{
		IsEvolutionSwitchPicture = false;

		gameObject.SetActive(false);

		HeroUIManager.Instance.gameObject.SetActive(true);

		TopInfoUI.Instance.Show();

		if (AchievementUI.Instance != null)
		{
			if (AchievementUI.Instance.gameObject.activeSelf)
			{
				AchievementUI.Instance.Hide();
			}
		}

		HeroUIInfo.Instance.OnClickInfo(HeroUIInfo.Instance._heroEvolutionButton);

		if (HeroListUI.Instance != null)
		{
			HeroListUI.Instance.gameObject.SetActive(true);

			HeroListUI.Instance.UpdateSlotList();
		}
	}

	public void Show_Hero_Attribute_Ui()
	{
		Hero_Attribute_Ui.SetActive(true);
	}

	public void Hide_Hero_Attribute_Ui()
	{
		Hero_Attribute_Ui.SetActive(false);
	}

	public void OnYesButtonClick()
	{
		ShowHeroCompoundInfo();
	}
	public void OnNoButtonClick()
	{
		Hide_Hero_Attribute_Ui();
	}
	/// <summary>
	/// Runs first in Start, localizing the attribute dialog and the aptitude and race captions.
	/// </summary>
	public void ShowHeroAttributeLabel()
	{
		_Label_Title.text = InGameMessageTable.GetPropertyFromLanguage("Attribute_Title");
		_Label_info.text = InGameMessageTable.GetPropertyFromLanguage("Attribute_Tip");
		_Label_Okbutton.text = InGameMessageTable.GetPropertyFromLanguage("Picture_Book_Hero_Combine");
		_label_Closebutton.text = InGameMessageTable.GetPropertyFromLanguage("Picture_Book_Hero_Combine_Cancel");

		_characterQualityDes.text = InGameMessageTable.GetPropertyFromLanguage("Aptitude");
		_characterKindDes.text = InGameMessageTable.GetPropertyFromLanguage("HeroRace");
	}
}
