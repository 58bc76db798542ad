/*
 * Shows the player's heroes as a horizontal strip of reusable card slots inside a scrolling camera
 * view. UpdateSlotList copies heroes from HeroInven, drops invalid entries and sorts by grade or
 * level. It then moves team or placement members to the front, or filters the list for the active
 * screen (equip, team, evolution, inheritance, battle resources), and fills the cards. Update
 * watches the camera offset and, each time it passes a card width, destroys the card at one end
 * and adds one at the other, so _curStartSlot and _curLastSlot follow the list. Sort tabs,
 * jump-to-start/end coroutines, hero removal and the inventory extension purchase all lead back to
 * UpdateSlotList or the count labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using UnityEngine;


public class HeroListUI : HeroUIStateBase
{
	private const int Team1	= 0;
	private const int Team2	= 1;
	private const int Team3	= 2;
	
	/// <summary>
	/// Values of _tabStateSort; UpdateTeamState also uses them as indexes into _tabSorts.
	/// </summary>
	public const int SORT_GRADE	= 0;
	public const int SORT_LEVEL	= 1;
	public const int SORT_ALL		= 2;
	
	/// <summary>
	/// Number of cards CreateBasicSlot makes. RemoveHeroCard uses it as a threshold, and with 3 or
	/// 4 subtracted it is the visible-card count above which scrolling and arrows turn on.
	/// </summary>
	private const int MaxSlot		= 11;
	private const int TeamMember1	= 0;
	private const int TeamMember2	= 1;
	private const int TeamMember3	= 2;
	
	public const int SEARCH_TABLE_ID	= 1;
	public const int SEARCH_GRADE		= 2;
	
	/// <summary>
	/// Single live instance; Awake destroys any later copy.
	/// </summary>
	public static HeroListUI Instance;

	/// <summary>
	/// Element 0 shows once the camera is at least a card width minus 5 from the origin. Element 1
	/// hides only when the final hero is in the window and the camera has reached the end.
	/// </summary>
	public UISprite[] _teamArrows;

	/// <summary>
	/// Selected team minus one, so -1 means no team; UpdateSlotList then reads party[0].
	/// </summary>
	private int _tabStateTeam;
	/// <summary>
	/// While true, the sort tab handlers only clear it and skip the rebuild, so the first toggle-on
	/// event after load does not re-sort the list.
	/// </summary>
	private bool _tabSortFirst		= true;
	public UIToggle[] _tabSorts;
	private bool _isViewListAll;
	private int _tabStateSort;
	
	/// <summary>
	/// Filtered and sorted working copy of the heroes; slot i shows _heroList[_curStartSlot + i].
	/// </summary>
	private List<HeroInfo> _heroList		= new List<HeroInfo>();
	/// <summary>
	/// 0 when idle, 1 while ListStart runs, 2 while ListEnd runs; clicking the same button again
	/// while its coroutine runs stops it.
	/// </summary>
	private int _statePlayStarEndList		= 0;
	public UIDraggableCamera _heroCardCamera;
	private List<HeroCard> _slotList		= new List<HeroCard>();
	
	/// <summary>
	/// Indexes into _heroList of the heroes in the first and last active slots; Update shifts both
	/// by one per recycled card.
	/// </summary>
	private int _curStartSlot		= 0;
	private int _curLastSlot		= 0;
	/// <summary>
	/// Spacing between cards: the card background width plus 5, or 145 if it cannot be measured;
	/// zero means not yet measured.
	/// </summary>
	private float _prefabWidth;
	public GameObject _slotRoot;
	public GameObject _slotPrefab;
	
	public UILabel _textMyHeroCount;
	public UILabel _textMyHeroCount2;
	public UILabel _textTotalHeroCount;
	public UILabel _textTotalHeroCount2;
	public bool	_isRecovery		= false;
	public int	_recoveryHeroCount = 0;
	private int	_displayCardNum;
	/// <summary>
	/// Enables the card recycling in Update; UpdateSlotList and RefreshSlotList set it, Hide clears
	/// it.
	/// </summary>
	private bool _isUpdateScroll;
	
	public UISprite _spriteSortGrade;
	public UISprite _spriteSortLevel;
	public UISprite _spriteSortAll;
	/// <summary>
	/// Set by the IsForwardSort setters, so the next UpdateSlotList keeps the scroll position and
	/// fills from _curStartSlot instead of going back to the first hero.
	/// </summary>
	private bool _isForwardSortChanged;
	private bool _isForwardSortGrade;
	private bool _isForwardSortLevel;
	
	public UILabel _txtHeroInven;
	public UILabel _txtHeroInven2;
	public UILabel _txtSortGrade;
	public UILabel _txtSortLevel;
	public UILabel _txtSortAll;
	
	/// <summary>
	/// Time from HeroInven; heroes whose create_time is later count as new.
	/// </summary>
	private long _updateTimeNewSign;
	private bool _isNewSign;
	
	public GameObject _viewPortBottomRight;
	public GameObject _objExtendInven;
	/// <summary>
	/// Camera x positions used as the start and end targets; both move half a card while the
	/// extend-inventory button is shown.
	/// </summary>
	private float _zeroPosition;
	private float _lastPosition;
	private StoreTableData _extendInvenStoreData;
	
	/// <summary>
	/// -1 before the first check, 0 while the extend button is shown, 1 once the inventory is
	/// extended. UpdateSlotList and RemoveHeroCard add it to their visible-card threshold.
	/// </summary>
	private int _checkExtendInven		= -1;
	public UILabel _lblExtendInvenPrice;
	
	/// <summary>
	/// Maps each placement type to a building image name; LoadPlaceImageString fills it once, in
	/// _placeOrder order.
	/// </summary>
	private Dictionary<HeroInven.PlacementEnum, string> _placeImagedic = new Dictionary<HeroInven.PlacementEnum, string>();
	private HeroInven.PlacementEnum[] _placeOrder = {HeroInven.PlacementEnum.kCastle, HeroInven.PlacementEnum.kAttribute, HeroInven.PlacementEnum.kLeather, HeroInven.PlacementEnum.kElixir, HeroInven.PlacementEnum.kMine, HeroInven.PlacementEnum.kSmith};
	
	public UISprite _sellHeroChooseMaskBg;
	public GameObject _sellHeroChooseBtn;
#region ACCESSOR
	/// <summary>
	/// IsViewListAll 계획에 있던 기능
	/// 후에 타입을 프로퍼티 추가 갱신 기능을 위한 변화는 어렵지 않으나
	/// 전체보기 모드의 정책이 완료 되지 않아 필드로 처리 하여 놓는다
	/// </summary>
	public bool IsViewListAll
	{
		get { return _isViewListAll; }
		set { _isViewListAll = value; }
	}	
	
	public int TabStateSort
	{
		get
		{
			return _tabStateSort;
		}
	}
	
	public HeroInfo[] HeroList
	{
		get
		{
			// ToArray returns a new array, so callers cannot change the working list through it.
			return _heroList.ToArray();
		}
	}
	
	/// <summary>
	/// Gets the hero count.
	/// </summary>
	/// <value>
	/// HeroList GameObject 과 다른 부분
	/// 실제 자료상의 숫자로 틀린 정보
	/// </value>
	public int HeroCount
	{
		get
		{
			// Counts the filtered list, not HeroInven's full inventory.
			return _heroList.Count;
		}
	}
	
	public List<HeroCard> SlotList
	{
		get
		{
			// Returns the live slot list, not a copy.
			return _slotList;
		}
	}
	
	private bool IsForwardSortGrade
	{
		get
		{
			return _isForwardSortGrade;
		}
		set
		{
			// Raising the flag keeps the scroll position on the rebuild that follows a direction
			// change.
			_isForwardSortGrade = value;
			_isForwardSortChanged = true;
		}
	}
	
	private bool IsForwardSortLevel
	{
		get
		{
			return _isForwardSortLevel;
		}
		set
		{
			_isForwardSortLevel = value;
			_isForwardSortChanged = true;
		}
	}
	
	public bool IsNewSign
	{
		get
		{
			return _isNewSign;
		}
	}
#endregion ACCESSOR
	
#region MONO_FUNCTION
	private void Awake()
	{
		// A second instance destroys its own object and leaves the first one in place.
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance	= this;
		// -1 means no team is selected until UpdateTeamState or UpdateSlotList reads the current
		// one.
		_tabStateTeam = -1;
		_tabStateSort = SORT_GRADE;
		_isForwardSortChanged = false;
		_isViewListAll = true;
	}
	
	private void OnEnable()
	{
		// Measures the card width once by spawning a temporary card and reading its background
		// size; the temporary card is destroyed afterwards.
		if (_prefabWidth == 0.0f)
		{
			GameObject tempGo	= NGUITools.AddChild(_slotRoot, _slotPrefab);
			if (tempGo != null)
			{
				HeroCard tempCard	= tempGo.GetComponent<HeroCard>();
				if (tempCard != null)
				{
					_prefabWidth	= tempCard._backgroundImg.localSize.x + 5.0f;
					tempCard		= null;
				}
			}
			// Falls back to 145 when the prefab has no HeroCard or its background has zero width.
			if (_prefabWidth == 0.0f)
			{
				_prefabWidth	= 145.0f;
			}
			Destroy(tempGo);
		}
		
		// The layout check runs only until the inventory is known to be extended, when
		// _checkExtendInven becomes 1.
		if (_checkExtendInven < 1 && ItemInven.Instance != null)
		{
			if (ItemInven.Instance.IsExtendInventory)
			{
				if (_objExtendInven != null)	_objExtendInven.SetActive(false);
				_zeroPosition		= 0.0f;
				// With no extend button, the end target is 2.7 card widths; with width 145 that is
				// 391.5.
				_lastPosition		= _prefabWidth * 2.7f;
				// Coming from the button-shown state (0), the viewport edge moved in earlier is
				// moved back by one card and the list is rebuilt for the wider view.
				if (_checkExtendInven == 0)
				{
					Vector3 tempPosition	= _viewPortBottomRight.transform.localPosition;
					_viewPortBottomRight.transform.localPosition	= new Vector3(tempPosition.x + _prefabWidth, tempPosition.y, tempPosition.z);
					UpdateSlotList();
				}
				if (_txtHeroInven != null && !_txtHeroInven.gameObject.activeSelf)
				{
					_txtHeroInven.gameObject.SetActive(true);
				}
				if (_txtHeroInven2 != null && _txtHeroInven2.gameObject.activeSelf)
				{
					_txtHeroInven2.gameObject.SetActive(false);
				}
				_checkExtendInven		= 1;
				return;
			}
			else if (_checkExtendInven < 0)
			{
				// First check with the inventory not extended: the viewport is narrowed by one
				// card to make room for the extend button, and both targets move half a card. With
				// width 145, zero is -72.5 and last is 464.
				Vector3 tempPosition	= _viewPortBottomRight.transform.localPosition;
				_viewPortBottomRight.transform.localPosition	= new Vector3(tempPosition.x - _prefabWidth, tempPosition.y, tempPosition.z);
				if (_objExtendInven != null)	_objExtendInven.SetActive(true);
				_zeroPosition		= -(_prefabWidth / 2.0f);
				_lastPosition		= _prefabWidth * 2.7f + (_prefabWidth / 2.0f);
				_checkExtendInven	= 0;
			}
			// Reached only while the inventory is not extended, because the extended branch
			// returns; shows the current gem price.
			if (HeroUIManager.Instance != null && _lblExtendInvenPrice != null) _lblExtendInvenPrice.text = HeroUIManager.Instance.GetCurExtendGem().ToString();
		}
	}
	
	private void Start()
	{
		Localization();
		LoadPlaceImageString();
		_isForwardSortGrade	= true;
		_isForwardSortLevel	= true;
		// Points the card viewport at the UI camera found on HeroUIDataManager's object.
		_heroCardCamera.GetComponent<UIViewport>().sourceCamera = HeroUIDataManager.Instance.gameObject.GetComponent<UIStretch>().uiCamera;
	}
		
	private void Localization()
	{
		string	message	= string.Empty;
		
		message	= InGameMessageTable.GetPropertyFromLanguage("HeroInven");
		// The labels are changed only when both exist and the message was found; otherwise they
		// keep their prefab text.
		if (_txtHeroInven != null && _txtHeroInven2 != null && !string.IsNullOrEmpty(message))
		{
			_txtHeroInven.gameObject.SetActive(true);
			_txtHeroInven2.gameObject.SetActive(false);
			_txtHeroInven.text	= message;
		}
		
		message	= InGameMessageTable.GetPropertyFromLanguage("OrderByGrade");
		if (_txtSortGrade != null && !string.IsNullOrEmpty(message))
		{
			_txtSortGrade.text	= message;
		}
		
		message	= InGameMessageTable.GetPropertyFromLanguage("OrderByLevel");
		if (_txtSortLevel != null && !string.IsNullOrEmpty(message))
		{
			_txtSortLevel.text	= message;
		}
		
		message	= InGameMessageTable.GetPropertyFromLanguage("HeroListUI_txtSortAll");
		if (_txtSortAll != null && !string.IsNullOrEmpty(message))
		{
			_txtSortAll.text	= message;
		}
		
		// Unlike the labels above, this is assigned without a null or empty check.
		_sellHeroChooseBtn.transform.Find("label").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("SellAllStar");
	}
	
	private void LoadPlaceImageString()
	{
		// Skipped once the table is filled, so Add never meets a duplicate key. If HeroTeamUI is
		// not there yet, UpdateSlotList calls this again later.
		if (HeroTeamUI.Instance != null && _placeImagedic.Count == 0)
		{
			string	strImg	= string.Empty;
			for (int i=0; i<_placeOrder.Length; i++)
			{
				strImg		= HeroTeamUI.Instance.GetBuidlingImgStrFromType(_placeOrder[i]);
				_placeImagedic.Add(_placeOrder[i], strImg);
			}
		}
	}
#endregion MONO_FUNCTION
	
#region INHERITED_FUNCTION
	public override void Show()
	{
		gameObject.SetActive(true);
		
		// Stops any jump-to-start/end animation before the list is rebuilt.
		StopCoroutine("ListStart");
		StopCoroutine("ListEnd");
		
		_statePlayStarEndList	= 0;
		// Cards are created on the first Show only and reused after that.
		if (_slotList.Count == 0)
		{
			CreateBasicSlot();
		}
		
		// If HideBefore recorded the same hero count as now, the list is taken as unchanged: only
		// the card contents are refreshed, keeping order and scroll position.
		if (_isRecovery && _recoveryHeroCount == HeroInven.Instance.InfoLists.Count)
		{
			RefreshSlotList();
			_isRecovery = false;
			return;
		}
		
		UpdateTeamState();
		UpdateSlotList();
	}
	
	public override void Hide()
	{
		gameObject.SetActive(false);
		// Stops Update from recycling cards while hidden.
		_isUpdateScroll = false;
	}
	
#endregion INHERITED_FUNCTION
	
#region EXTERNAL_CALL_FUNCTION
	public void HideBefore()
	{
		// Records the inventory size so the next Show can skip a full rebuild if it has not
		// changed.
		_recoveryHeroCount = HeroInven.Instance.InfoLists.Count;
	}
#endregion EXTERNAL_CALL_FUNCTION
	
#region LIST_CONTROL_FUNCTION
	/// <summary>
	/// Invariable slot count
	/// Add slot only once.
	/// </summary>
	private void CreateBasicSlot()
	{
		// Makes eleven inactive cards named 0HeroCard to 10HeroCard; UpdateSlotList activates the
		// ones it needs.
		for (int i=0; i<MaxSlot; i++)
		{
			GameObject tempGo	= NGUITools.AddChild(_slotRoot, _slotPrefab);
			tempGo.name			= string.Format("{0}HeroCard", i);
			HeroCard tempCard	= tempGo.GetComponent<HeroCard>();
			_slotList.Add(tempCard);
			tempCard.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 이전 소팅 형태 기억후 해당 소팅 UI 변경하기
	///   Ready for Sorting
	/// </summary>
	private void UpdateTeamState()
	{
		if (HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null)
		{
			// Stores the selected team minus one, the index UpdateSlotList uses into party.
			_tabStateTeam	= HeroTeamUI.Instance.GetSelectTeam() - 1;
			// Before any sort tab click, the grade tab is forced on as the default.
			if (_tabSortFirst == true)
			{
				_tabStateSort	= SORT_GRADE;
				_tabSorts[_tabStateSort].value	= true;
			}
		}
	}
	
	/// <summary>
	/// Comparer that puts higher grade first, then higher enchant, level and table id. It returns 0
	/// only when all four match; a null hero or table data returns 1. Example: grades 5 and 3 give
	/// -1, so the grade 5 hero comes first. UpdateSlotList swaps the arguments for the reverse
	/// order.
	/// </summary>
	private int HeroSortGrade(HeroInfo src, HeroInfo dest)
	{
		if (src != null && src.tableData != null && dest != null && dest.tableData != null)
		{
			if (src.tableData.Grade > dest.tableData.Grade)
			{
				return -1;
			}
			else if (src.tableData.Grade == dest.tableData.Grade)
			{
				if (src.enchant > dest.enchant)
				{
					return -1;
				}
				else if (src.enchant == dest.enchant)
				{
					if (src.level > dest.level)
					{
						return -1;
					}
					else if (src.level == dest.level)
					{
						if (src.hero_table_id > dest.hero_table_id)
						{
							return -1;
						}
						else if (src.hero_table_id == dest.hero_table_id)
						{
							return 0;
						}
					}
				}
			}
		}
		return 1;

	}
	
	/// <summary>
	/// Same pattern as HeroSortGrade with the keys in the order level, enchant, grade, table id.
	/// </summary>
	private int HeroSortLevel(HeroInfo src, HeroInfo dest)
	{
		if (src != null && src.tableData != null && dest != null && dest.tableData != null)
		{
			if (src.level > dest.level)
			{
				return -1;
			}
			else if (src.level == dest.level)
			{
				if (src.enchant > dest.enchant)
				{
					return -1;
				}
				else if (src.enchant == dest.enchant)
				{
					if (src.tableData.Grade > dest.tableData.Grade)
					{
						return -1;
					}
					else if (src.tableData.Grade == dest.tableData.Grade)
					{
						if (src.hero_table_id > dest.hero_table_id)
						{
							return -1;
						}
						else if (src.hero_table_id == dest.hero_table_id)
						{
							return 0;
						}
					}
				}
			}
		}
		return 1;
	}
	
	/// <summary>
	/// Invariable slot count
	/// Update slot infomation.
	/// </summary>
	public void UpdateSlotList()
	{
		// A rebuild changes which hero each slot holds, so any running jump animation is stopped
		// first.
		StopCoroutine("ListStart");
		StopCoroutine("ListEnd");
		
		_statePlayStarEndList	= 0;
		// Counts and scroll only matter while visible. With no slots yet, Show creates them and
		// normally calls back into this method.
		if (gameObject.activeSelf)
		{
			if (_slotList.Count == 0)
			{
				Show();
				return;
			}
			
			_isUpdateScroll			= true;
			UpdateHeroCount();
		}
		
		Dictionary<int, HeroInfo>.ValueCollection recList	= HeroInven.Instance.InfoLists.Values;
		
		_tabStateTeam			= HeroTeamUI.Instance.GetSelectTeam() - 1;
		
		if (recList != null)
		{
			_heroList.Clear();
			_heroList	= recList.ToList();
			// Drops entries without a positive uid, a positive table id, or table data, so later
			// code can read tableData directly.
			_heroList.RemoveAll(
				delegate(HeroInfo hero)
				{
					if (hero == null || hero.uid <= 0 || hero.hero_table_id <= 0 || hero.tableData == null)
					{
						return true;
					}
					return false;
				}
			);
			
			// The equip screen always sorts by grade, highest first, whatever tab is chosen.
			if (HeroUIEquip.Instance != null && HeroUIEquip.Instance.gameObject.activeSelf )
			{
				if (1 < _heroList.Count)
				{
					_heroList.Sort((x, y) => HeroSortGrade(x, y));
				}
			}
			else
			{
				if (1 < _heroList.Count)
				{
					// Sorts by grade or level. The reverse direction swaps the comparer's
					// arguments and turns the arrow sprite 180 degrees about y. SORT_ALL leaves
					// the order from InfoLists.
					if (_tabStateSort == SORT_GRADE)
					{
						if (_isForwardSortGrade == true)
						{
							_heroList.Sort((x, y) => HeroSortGrade(x, y));
							if (_spriteSortGrade != null)
							{
								_spriteSortGrade.transform.rotation = Quaternion.Euler(Vector3.zero);
							}
						}
						else
						{
							_heroList.Sort((x, y) => HeroSortGrade(y, x));
							if (_spriteSortGrade != null)
							{
								Vector3 vecRot	= new Vector3(0.0f, 180.0f, 0.0f);
								_spriteSortGrade.transform.rotation = Quaternion.Euler(vecRot);
							}
						}
					}
					else if (_tabStateSort == SORT_LEVEL)
					{
						if (_isForwardSortLevel == true)
						{
							_heroList.Sort((x, y) => HeroSortLevel(x, y));
							if (_spriteSortLevel != null)
							{
								_spriteSortLevel.transform.rotation = Quaternion.Euler(Vector3.zero);
							}
						}
						else
						{
							_heroList.Sort((x, y) => HeroSortLevel(y, x));
							if (_spriteSortLevel != null)
							{
								Vector3 vecRot	= new Vector3(0.0f, 180.0f, 0.0f);
								_spriteSortLevel.transform.rotation = Quaternion.Euler(vecRot);
							}
						}
					}
				}
			}

			int userNo	= 0;
			int foundIdx	= 0;
			HeroInfo findHeroInfo = null;
			
			// Holds members taken out of the list, by their position, so they can be put back at
			// the front in that order; its size is the MaxTeamMember table value.
			HeroInfo[] teamHeroList = new HeroInfo[Table<GlobalTableData>.GetProperty("MaxTeamMember").Note];
			if (HeroTeamUI.Instance != null && HeroTeamUI.Instance.gameObject.activeSelf)
			{
				if (1 < _heroList.Count)
				{
					if (_isViewListAll == true)
					{
						// With no placement or the castle, the selected team's members (team 0
						// when none is selected) move to the front; for any other placement, that
						// building's heroes do.
						if (HeroTeamUI.Instance.PlacementStatus == HeroInven.PlacementEnum.kNone || HeroTeamUI.Instance.PlacementStatus == HeroInven.PlacementEnum.kCastle)
						{
							for (int idx=0; idx<Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; idx++)
							{
								if (_tabStateTeam < 0)
								{
									userNo	= HeroInven.Instance.HeroInvenData.party[0][idx];
								}
								else
								{
									userNo	= HeroInven.Instance.HeroInvenData.party[_tabStateTeam][idx];
								}
								
								if (0 < userNo)
								{
									foundIdx	= _heroList.FindIndex(aUser => aUser.uid == userNo);
									if (0 <= foundIdx)
									{
										findHeroInfo		= _heroList[foundIdx];
										if (findHeroInfo != null)
										{
											_heroList.RemoveAt(foundIdx);
											teamHeroList[idx]	= findHeroInfo;
											findHeroInfo		= null;
										}
									}
								}
							}
							
							// Inserting at 0 from the last position back keeps party order.
							// Example: party [7, 0, 9] with heroes 7 and 9 present gives a list
							// starting 7, 9.
							for (int revIdx=Table<GlobalTableData>.GetProperty("MaxTeamMember").Note - 1; 0<=revIdx; revIdx--)
							{
								if (teamHeroList[revIdx] != null)
								{
									_heroList.Insert(0, teamHeroList[revIdx]);
								}
							}
						}
						else
						{
							int[] placeHeroIds	= HeroInven.Instance.GetPlaceHerosFromType(HeroTeamUI.Instance.PlacementStatus);
							for (int idx=0; idx<placeHeroIds.Length; idx++)
							{
								userNo		= placeHeroIds[idx];
								if (0 < userNo)
								{
									foundIdx	= _heroList.FindIndex(aUser => aUser.uid == userNo);
									if (0 <= foundIdx)
									{
										findHeroInfo		= _heroList[foundIdx];
										if (findHeroInfo != null)
										{
											_heroList.RemoveAt(foundIdx);
											teamHeroList[idx]	= findHeroInfo;
											findHeroInfo		= null;
										}
									}
								}
							}
							
							for (int revIdx=(placeHeroIds.Length - 1); 0<=revIdx; revIdx--)
							{
								if (teamHeroList[revIdx] != null)
								{
									_heroList.Insert(0, teamHeroList[revIdx]);
								}
							}
						}
					}
					else
					{
						// When IsViewListAll is false, the sorted order is kept and only the
						// placement image table is loaded if it is still empty.
						if (_placeImagedic.Count == 0)
						{
							LoadPlaceImageString();
						}
					}
				}
			}
			else if (HeroUIEquip.Instance != null && HeroUIEquip.Instance.gameObject.activeSelf)
			{
				if (1 < _heroList.Count)
				{
					// The equip screen also moves the selected team's members (team 0 if none) to
					// the front, in party order.
					for (int idx=0; idx<Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; idx++)
					{
						if (_tabStateTeam < 0)
						{
							userNo	= HeroInven.Instance.HeroInvenData.party[0][idx];
						}
						else
						{
							userNo	= HeroInven.Instance.HeroInvenData.party[_tabStateTeam][idx];
						}
						
						if (0 < userNo)
						{
							foundIdx	= _heroList.FindIndex(aUser => aUser.uid == userNo);
							if (0 <= foundIdx)
							{
								findHeroInfo		= _heroList[foundIdx];
								if (findHeroInfo != null)
								{
									_heroList.RemoveAt(foundIdx);
									teamHeroList[idx]	= findHeroInfo;
									findHeroInfo		= null;
								}
							}
						}
					}
					
					for (int revIdx=Table<GlobalTableData>.GetProperty("MaxTeamMember").Note - 1; 0<=revIdx; revIdx--)
					{
						if (teamHeroList[revIdx] != null)
						{
							_heroList.Insert(0, teamHeroList[revIdx]);
						}
					}
				}
			}
			else if (HeroUIStateEvolution.Instance != null && HeroUIStateEvolution.Instance._ui.activeSelf)
			{
				// Keeps only heroes that are in no town object, none of the three party slots and
				// no mine. For awakening, a candidate must share the active hero's table ID, have
				// awake level 0 and not be the active hero. Otherwise it must share the active
				// hero's category, not be HeroType 3 or 4, and not be the active hero itself.
				List<HeroInfo> tempInfoList	= new List<HeroInfo>();
				for (int i=0; i<_heroList.Count; i++)
				{
					if (_heroList[i].town_object_seq == 0 && _heroList[i].partyData[0] == 0 && _heroList[i].partyData[1] == 0 && _heroList[i].partyData[2] == 0)
					{
						if (HeroUIStateEvolution.Instance.IsHeroAwake == true)
						{
							if (HeroInven.Instance.ActiveHero.tableData.ID == _heroList[i].tableData.ID && _heroList[i].AwakeLevel == 0 && HeroInven.Instance.ActiveHero.uid != _heroList[i].uid && _heroList[i].mineId == 0)
							{
								tempInfoList.Add(_heroList[i]);
							}
						}
						else
						{
							if (_heroList[i].tableData.HeroType != 3 && _heroList[i].tableData.HeroType != 4 && HeroInven.Instance.ActiveHero.tableData.Category == _heroList[i].tableData.Category && HeroInven.Instance.ActiveHero.uid != _heroList[i].uid && _heroList[i].mineId == 0)
							{
								tempInfoList.Add(_heroList[i]);
							}
						}
					}
				}
				_heroList.Clear();
				_heroList = tempInfoList;
			}
			else if (HeroUIStateHerit.Instance != null && HeroUIStateHerit.Instance._ui.activeSelf)
			{
				// Keeps heroes of the active hero's grade or lower that are not HeroType 3 or 4,
				// have a different table ID and are not in a mine.
				List<HeroInfo> tempInfoList	= new List<HeroInfo>();
				for (int i=0; i<_heroList.Count; i++)
				{
					if (_heroList[i].tableData.Grade <= HeroInven.Instance.ActiveHero.tableData.Grade && _heroList[i].tableData.HeroType != 3 && _heroList[i].tableData.HeroType != 4 && _heroList[i].tableData.ID != HeroInven.Instance.ActiveHero.tableData.ID && _heroList[i].mineId == 0)
					{
						tempInfoList.Add(_heroList[i]);
					}
				}
				_heroList.Clear();
				_heroList = tempInfoList;
			}
			else if (BattleResourcesMannger.Instance != null && BattleResourcesMannger.Instance.gameObject.activeSelf)
			{
				List<HeroInfo> tempInfoList	= new List<HeroInfo>();
				// Rebuilt from the full InfoLists, so the validity filter and sort above do not
				// apply here; only heroes not assigned to a mine are kept.
				_heroList = new List<HeroInfo>(HeroInven.Instance.InfoLists.Values);
				for (int i=0; i<_heroList.Count; i++)
				{
					if (_heroList[i].mineId == 0)
					{
						tempInfoList.Add(_heroList[i]);
					}
				}
				_heroList.Clear();
				_heroList = tempInfoList;
			}
			else
			{
				// On any other screen, the slots and the HeroInven new-sign time are left
				// untouched.
				return;
			}

			if (gameObject.activeSelf)
			{
				// A plain rebuild goes back to the first hero. The counters are reset, any spring
				// is removed so it cannot pull the camera, and the camera is placed at
				// _zeroPosition.
				if (_isForwardSortChanged == false)
				{
					_curStartSlot			= 0;
					_curLastSlot			= 0;
					if (_heroCardCamera != null)
					{
						SpringPosition	spring	= _heroCardCamera.GetComponent<SpringPosition>();
						if (spring != null)
						{
							GameObject.DestroyImmediate(spring);
						}
						_heroCardCamera.transform.localPosition	= new Vector3(_zeroPosition, 0.0f, 0.0f);
					}
				}
				
				// After a direction change, filling starts from the hero already at the window
				// start, so the view does not jump.
				int setSlotIdx	= 0;
				if(_isForwardSortChanged){
					setSlotIdx = _curStartSlot;
					_isForwardSortChanged = false;
				}
				
				// Refreshes the new-hero flag before the cards are filled.
				UpdateTimeNewSign();
				CheckNewSign();
				// Slot i shows hero setSlotIdx, which is the start index plus i, and slots past
				// the end are hidden. Example: 4 heroes fill slots 0-3, hide slots 4-10 and leave
				// _curLastSlot at 3.
				for (int i=0; i<_slotList.Count; i++)
				{
					if (i < _heroList.Count)
					{
						if (0 < i)
						{
							setSlotIdx++;
						}
						if (setSlotIdx < _heroList.Count && _heroList[setSlotIdx] != null)
						{
							_slotList[i].gameObject.SetActive(true);
							_slotList[i].transform.localPosition	= new Vector3(i * _prefabWidth, 0.0f, 0.0f);
							
							_slotList[i].UpdateCard(_heroList[setSlotIdx]);
							_slotList[i].SetTeamMember();
							
							// Evolution picks are marked again, so a rebuild does not lose the
							// selection highlight.
							if (HeroUIStateEvolution.Instance._ui.gameObject.activeSelf == true && HeroUIStateEvolution.Instance.IsSelectCard(_heroList[setSlotIdx].uid) == true)
							{
								_slotList[i].SelectedCard();
							}
							else
							{
								_slotList[i].UnSelectedCard();
							}
							continue;
						}
					}
					
					_slotList[i].gameObject.SetActive(false);
				}
				_curLastSlot = setSlotIdx;
				
				// Dragging is turned on by setting the camera's x scale to 1 only when more cards
				// are in the window than fit: more than 7 while the extend button is shown, 8 once
				// extended, 6 before the first check.
				int curShowHeroNum	= _curLastSlot - _curStartSlot + 1;
				if (MaxSlot - 4 + _checkExtendInven < curShowHeroNum)
				{
					if (_heroCardCamera.scale.x == 0.0f) _heroCardCamera.scale.x = 1.0f;
				}
				else
				{
					if (_heroCardCamera.scale.x == 1.0f) _heroCardCamera.scale.x = 0.0f;
				}
			}
		}

		// Tells HeroInven the heroes have been shown; the early return above skips this.
		HeroInven.Instance.SetUpdateTimeNewSign();
	}
	
	public void RefreshSlotList()
	{
		StopCoroutine("ListStart");
		StopCoroutine("ListEnd");
		
		_statePlayStarEndList	= 0;
		
		UpdateTimeNewSign();
		CheckNewSign();
		// Refreshes only the visible cards in place; order, slot count and scroll position stay as
		// they were.
		for (int i=0; i<_slotList.Count; i++)
		{
			if (_slotList[i].gameObject.activeSelf)
			{
				_slotList[i].RefreshCard();
				_slotList[i].SetTeamMember();
			}
		}
		_isUpdateScroll	= true;
		
		HeroInven.Instance.SetUpdateTimeNewSign();
	}
	
	public void Update()
	{
		if (_isUpdateScroll == true)
		{
			HeroCard tempCard	= null;
			
			// Moving forward: once the camera reaches two card widths, the first card is destroyed
			// and a card for the next hero is added. The camera steps back one width and the cards
			// are repositioned, so the window slides one hero without visible movement. With width
			// 145, at x 290 the camera goes back to 145 and both indexes rise by one.
			if (_curLastSlot < (_heroList.Count - 1))
			{
				if (_heroCardCamera.transform.localPosition.x >= _prefabWidth * 2.0f)
				{
					Vector3 tempPosition	= _heroCardCamera.transform.localPosition;
					_heroCardCamera.transform.localPosition	= new Vector3(tempPosition.x - _prefabWidth, 0.0f, 0.0f);
					Destroy(_slotList[0].gameObject);
					_slotList.RemoveAt(0);
					_curStartSlot++;
					_curLastSlot++;
					GameObject tempGo	= NGUITools.AddChild(_slotRoot, _slotPrefab);
					tempCard	= tempGo.GetComponent<HeroCard>();
					tempCard.UpdateCard(_heroList[_curLastSlot]);
					tempCard.SetTeamMember();
					_slotList.Add(tempCard);
					for (int i=0; i<_slotList.Count; i++)
					{
						_slotList[i].transform.localPosition	= new Vector3(i * _prefabWidth, 0.0f, 0.0f);
					}
					
					if (HeroUIStateEvolution.Instance._ui.gameObject.activeSelf == true && HeroUIStateEvolution.Instance.IsSelectCard(_heroList[_curLastSlot].uid) == true)
					{
						tempCard.SelectedCard();
					}
					else
					{
						tempCard.UnSelectedCard();
					}
				}
			}
			
			if (_curStartSlot > 0)
			{
				// Mirror of the forward case: at one card width or less, the last card is
				// destroyed, a card for hero _curStartSlot is put in front, and the camera moves
				// forward one width.
				if (_heroCardCamera.transform.localPosition.x <= (_prefabWidth))
				{
					Vector3 tempPosition	= _heroCardCamera.transform.localPosition;
					_heroCardCamera.transform.localPosition	= new Vector3(tempPosition.x + _prefabWidth, 0.0f, 0.0f);
					Destroy(_slotList[_slotList.Count - 1].gameObject);
					_slotList.RemoveAt(_slotList.Count - 1);
					_curStartSlot--;
					_curLastSlot--;
					GameObject tempGo	= NGUITools.AddChild(_slotRoot, _slotPrefab);
					tempCard	= tempGo.GetComponent<HeroCard>();
					tempCard.UpdateCard(_heroList[_curStartSlot]);
					tempCard.SetTeamMember();
					_slotList.Insert(0, tempCard);
					for (int i=0; i<_slotList.Count; i++)
					{
						_slotList[i].transform.localPosition	= new Vector3(i * _prefabWidth, 0.0f, 0.0f);
					}
					
					if (HeroUIStateEvolution.Instance._ui.gameObject.activeSelf == true && HeroUIStateEvolution.Instance.IsSelectCard(_heroList[_curStartSlot].uid) == true)
					{
						tempCard.SelectedCard();
					}
					else
					{
						tempCard.UnSelectedCard();
					}
				}
			}
			
			// Arrows are shown only when more than 8 cards are in the window; otherwise both are
			// hidden.
			_displayCardNum	= (_curLastSlot - _curStartSlot + 1);
			if (MaxSlot -3  < _displayCardNum)
			{
				if (_heroCardCamera.transform.localPosition.x < (_prefabWidth - 5.0f))
				{
					if (_teamArrows[0].gameObject.activeSelf)
					{
						_teamArrows[0].gameObject.SetActive(false);
					}
				}
				else
				{
					if (_teamArrows[0].gameObject.activeSelf == false)
					{
						_teamArrows[0].gameObject.SetActive(true);
					}
				}
				
				// The end arrow hides once the last hero is in the window and 8 plus the camera
				// offset, counted in card widths less 5, reaches the last card. For 11 cards at
				// width 145 the offset must be at least 280.
				if (_curLastSlot == (_heroList.Count - 1) && (MaxSlot - 3 + ((_heroCardCamera.transform.localPosition.x) / (_prefabWidth - 5.0f))) >= (_displayCardNum - 1.0f))
				{
					if (_teamArrows[1].gameObject.activeSelf)
					{
						_teamArrows[1].gameObject.SetActive(false);
					}
				}
				else
				{
					if (_teamArrows[1].gameObject.activeSelf == false)
					{
						_teamArrows[1].gameObject.SetActive(true);
					}
				}
			}
			else
			{
				if (_teamArrows[0].gameObject.activeSelf)
				{
					_teamArrows[0].gameObject.SetActive(false);
				}
				
				if (_teamArrows[1].gameObject.activeSelf)
				{
					_teamArrows[1].gameObject.SetActive(false);
				}
			}
		}
	}
#endregion LIST_CONTROL_FUNCTION
	
	public void OnClickSortRank()
	{
		// Reacts only when the grade tab turns on; the first such event only clears _tabSortFirst.
		if (_tabSorts[0].value == true)
		{
			if (_tabSortFirst == false)
			{
				_tabStateSort	= SORT_GRADE;
				UpdateSlotList();
			}
			else
			{
				_tabSortFirst	= false;
			}
		}
	}
	public void OnClickSortRankRe()
	{
		// Goes through the property so the rebuild keeps the scroll position.
		IsForwardSortGrade	= !_isForwardSortGrade;
		UpdateSlotList();
	}
	
	public void OnClickSortLevel()
	{
		if (_tabSorts[1].value == true)
		{
			if (_tabSortFirst == false)
			{
				_tabStateSort	= SORT_LEVEL;
				UpdateSlotList();
			}
			else
			{
				_tabSortFirst	= false;
			}
		}
	}
	public void OnClickSortLevelRe()
	{
		IsForwardSortLevel	= !_isForwardSortLevel;
		UpdateSlotList();
	}
	
	public void OnClickSortAll()
	{
		// Goes back to full-list view, rebuilds, and hides HeroTeamUI's first team/placement panel
		// if it is open.
		if (_tabSorts[2].value == true)
		{
			_isViewListAll		= true;		// 전체 보기 옵션 되돌리기
			if (_tabSortFirst == false)
			{
				UpdateSlotList();
				// 활성화 되어 있던 출전 목록 비활성화 처리
				if (HeroTeamUI.Instance != null && HeroTeamUI.Instance._teamAndPlaceObjs != null && 0 < HeroTeamUI.Instance._teamAndPlaceObjs.Length && HeroTeamUI.Instance._teamAndPlaceObjs[0] != null && HeroTeamUI.Instance._teamAndPlaceObjs[0].gameObject.activeSelf == true)
				{
					HeroTeamUI.Instance._teamAndPlaceObjs[0].gameObject.SetActive(false);
				}
			}
			else
			{
				_tabSortFirst	= false;
			}
		}
	}
	public void OnClickSortALLRe()
	{
		// Passes the current placement back to HeroTeamUI's placement message handler.
		if (HeroTeamUI.Instance != null)
		{
			HeroTeamUI.Instance.OnClickPlaceMessage(HeroTeamUI.Instance.PlacementStatus);
		}
	}
	
	public void OnClickListEnd()
	{
		// A second click while ListEnd runs stops it instead of starting again.
		if (_statePlayStarEndList == 2)
		{
			StopCoroutine("ListStart");
			StopCoroutine("ListEnd");
			_statePlayStarEndList	= 0;
			return;
		}
		
		if (_heroCardCamera != null)
		{
			// After DestroyImmediate, Unity's equality treats the old reference as null, so a
			// fresh SpringPosition is added each time.
			SpringPosition	spring	= _heroCardCamera.GetComponent<SpringPosition>();
			GameObject.DestroyImmediate(spring);
			if (spring == null)
			{
				spring	= _heroCardCamera.gameObject.AddComponent("SpringPosition") as SpringPosition;
			}
			spring.enabled	= false;
			// 1.7 card widths lies between the recycling limits of one and two widths (246.5 for
			// width 145), so Update does not shift a card right away.
			_heroCardCamera.transform.localPosition	= new Vector3(_prefabWidth * 1.7f, 0.0f, 0.0f);
			StopCoroutine("ListStart");
			StopCoroutine("ListEnd");
			StartCoroutine("ListEnd", spring);
		}
	}
	
	private IEnumerator ListEnd(SpringPosition spring)
	{
		_statePlayStarEndList	= 2;
		// Every 0.1 s the camera is put at _lastPosition, past the two-width limit, so Update
		// recycles one card forward, and the spring is aimed at that spot. The loop ends when the
		// last hero is in the window.
		while (_curLastSlot != (_heroList.Count - 1))
		{
			yield return new WaitForSeconds(0.1f);
			spring.worldSpace		= true;
			spring.ignoreTimeScale	= true;
			spring.strength			= 30.0f;
			_heroCardCamera.transform.localPosition	= new Vector3(_lastPosition, 0.0f, 0.0f);
			spring.target			= _heroCardCamera.transform.position;
			spring.enabled			= true;
		}
		_statePlayStarEndList	= 0;
	}
	
	public void OnClickListStart()
	{
		// A second click while ListStart runs stops it instead of starting again.
		if (_statePlayStarEndList == 1)
		{
			StopCoroutine("ListStart");
			StopCoroutine("ListEnd");
			_statePlayStarEndList	= 0;
			return;
		}
		
		if (_heroCardCamera != null)
		{
			SpringPosition	spring	= _heroCardCamera.GetComponent<SpringPosition>();
			GameObject.DestroyImmediate(spring);
			if (spring == null)
			{
				spring	= _heroCardCamera.gameObject.AddComponent("SpringPosition") as SpringPosition;
			}
			spring.enabled	= false;
			_heroCardCamera.transform.localPosition	= new Vector3(_prefabWidth * 1.7f, 0.0f, 0.0f);
			StopCoroutine("ListStart");
			StopCoroutine("ListEnd");
			StartCoroutine("ListStart", spring);
		}
	}
	
	private IEnumerator ListStart(SpringPosition spring)
	{
		_statePlayStarEndList	= 1;
		// Mirror of ListEnd: _zeroPosition is below the one-width limit, so each pass makes Update
		// bring back one earlier hero until the first hero is in the window.
		while (_curStartSlot != 0)
		{
			yield return new WaitForSeconds(0.1f);
			spring.worldSpace		= true;
			spring.ignoreTimeScale	= true;
			spring.strength			= 30.0f;
			_heroCardCamera.transform.localPosition	= new Vector3(_zeroPosition, 0.0f, 0.0f);
			spring.target			= _heroCardCamera.transform.position;
			spring.enabled			= true;
		}
		// Leaves the spring holding the camera at its final spot.
		spring.target			= _heroCardCamera.transform.position;
		spring.enabled			= true;

		_statePlayStarEndList	= 0;
	}

	public HeroInfo GetInfoFromUid(int uid)
	{
		// Returns null when no listed hero has this uid.
		return _heroList.Find(info => info.uid == uid);
	}
	
	public void RefreshSelectCard()
	{
		if (HeroUIStateEvolution.Instance != null && _slotList != null && 0 < _slotList.Count)
		{
			for (int i=0; i<_slotList.Count; i++)
			{
				if (_slotList[i].gameObject.activeSelf == true)
				{
					// Cards with isSpecificHero keep their current look when they are not
					// selected.
					if (HeroUIStateEvolution.Instance.IsSelectCard(_slotList[i].Info.uid) == true)
					{
						_slotList[i].SelectedCard();
					}
					else if (_slotList[i].Info.isSpecificHero == false)
					{
						_slotList[i].UnSelectedCard();
					}
				}
			}
		}
	}
	
	public List<HeroInfo> GetHeroList()
	{
		if (_heroList == null)
		{
			_heroList	= new List<HeroInfo>();
		}
		
		// Returns the live list, so callers' changes affect what the slots show.
		return _heroList;
	}
	
	public bool ExistHeroList(int table_id)
	{
		return _heroList.Exists(hero => hero.hero_table_id == table_id);
	}
	
	public int GetSlotHeroIdx(int table_id)
	{
		// Returns -1 when no slot holds a hero with this table id.
		return _slotList.FindIndex(slot => slot.Info.hero_table_id == table_id);
	}
	
	public void RemoveHeroCard(int uid)
	{
		// Acts only when the uid is both on a card and in the list.
		if (0 < uid && _slotList != null && _slotList.Exists(slot => slot.Info.uid == uid) == true && _heroList.Exists(hero => hero.uid == uid) == true)
		{
			int curSelectedSlotNum	= _slotList.FindIndex(slot => slot.Info.uid == uid);
			// When the whole list fits in the slots, slot index equals list index, so later cards
			// shift left and slots past the new end are hidden. Example: with 5 heroes, removing
			// slot 2 leaves heroes in slots 0-3 and hides slot 4.
			if (_heroList.Count <= MaxSlot)
			{
				if (_heroList[curSelectedSlotNum].uid == _slotList[curSelectedSlotNum].Info.uid)
				{
					_curLastSlot--;
					_heroList.RemoveAt(curSelectedSlotNum);
					for (int i=curSelectedSlotNum; i<MaxSlot; i++)
					{
						if (i <= _curLastSlot)
						{
							_slotList[i].UpdateCard(_heroList[i]);
						}
						else if (i < _slotList.Count && _slotList[i].gameObject != null && _slotList[i].gameObject.activeSelf == true)
						{
							_slotList[i].gameObject.SetActive(false);
						}
					}
				}
			}
			else
			{
				// For a longer list: if the window's last slot now points past the end, cards from
				// the chosen slot back are refilled with earlier heroes and the window moves back
				// one. Otherwise cards from the chosen slot onward take the following heroes.
				int removeHeroNo	= _heroList.FindIndex(hero => hero.uid == uid);
				_heroList.RemoveAt(removeHeroNo);
				if (_heroList.Count == _curLastSlot)
				{
					for (int i=curSelectedSlotNum; 0<=i; i--)
					{
						_slotList[i].UpdateCard(_heroList[--removeHeroNo]);
					}
					_curStartSlot--;
					_curLastSlot--;
				}
				else
				{
					for (int i=curSelectedSlotNum; i<MaxSlot; i++)
					{
						_slotList[i].UpdateCard(_heroList[removeHeroNo++]);
					}
				}
			}
			UpdateHeroCount();
			
			// Same threshold as UpdateSlotList; when dragging is turned off, the camera is also
			// sent back to _zeroPosition.
			int curShowHeroNum	= _curLastSlot - _curStartSlot + 1;
			if (MaxSlot - 4 + _checkExtendInven < curShowHeroNum)
			{
				if (_heroCardCamera.scale.x == 0.0f) _heroCardCamera.scale.x = 1.0f;
			}
			else
			{
				if (_heroCardCamera.scale.x == 1.0f)
				{
					_heroCardCamera.scale.x = 0.0f;
					_heroCardCamera.transform.localPosition	= new Vector3(_zeroPosition, 0.0f, 0.0f);
				}
			}
		}
	}
	
	public void UpdateHeroCount()
	{
		// Needs all four labels. Shows owned heroes and capacity with group separators (N0), e.g.
		// 1234 as 1,234 in an English culture.
		if (_textMyHeroCount != null && _textTotalHeroCount != null && _textMyHeroCount2 != null && _textTotalHeroCount2 != null)
		{
			int curHeroCnt	= HeroInven.Instance.InfoLists.Count;
			_textMyHeroCount.text	= _textMyHeroCount2.text	= curHeroCnt.ToString("N0");
			
			_textTotalHeroCount.text = _textTotalHeroCount2.text = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount.ToString("N0");
		}
	}
	
	private void UpdateTimeNewSign()
	{
		_updateTimeNewSign = HeroInven.Instance.GetUpdateTimeNewSign();
	}
	
	/// <summary>
	/// Sets _isNewSign if any hero was created after the stored time, except heroes both in a town
	/// object and in a party. It stops at the first match and uses HeroInvenData.hero when the
	/// filtered list is empty.
	/// </summary>
	private void CheckNewSign()
	{
		long time			= 0L;
		_isNewSign			= false;
		HeroInfo tempHero	= null;
		
		if (_updateTimeNewSign == 0L) UpdateTimeNewSign();
		
		List<HeroInfo> tempList;
		if (0 < _heroList.Count)
		{
			tempList = _heroList;
		}
		else
		{
			tempList = HeroInven.Instance.HeroInvenData.hero.ToList();
		}
		
		for (int i=0; i<tempList.Count; i++)
		{
			tempHero = tempList[i];
			if (0 < tempHero.town_object_seq && tempHero.IsPartyMember() == true)
			{
				continue;
			}
			time = tempHero.create_time;
			if (_updateTimeNewSign < time)
			{
				_isNewSign = true;
				return;
			}
		}
	}
	
	/// <summary>
	/// Per-hero check used only while the summary flag is set and the UI is in team state; a
	/// create_time of 0 never counts as new.
	/// </summary>
	public bool CheckNewSign(HeroInfo aHero)
	{
		bool bRet	= false;
		
		if (_isNewSign == true && aHero != null && HeroUIManager.Instance.GetState() == HeroUIConst.StateType.kTeam)
		{
			if (ItemInven.Instance != null)
			{
				_updateTimeNewSign = HeroInven.Instance.GetUpdateTimeNewSign();
			}
			long createSec	= aHero.create_time;
			if (0L < createSec && _updateTimeNewSign < createSec)
			{
				bRet = true;
			}
		}
		return bRet;
	}
	
	public void OnClickExtendInven()
	{
		// Extending is blocked while sell-all is being prepared.
		if (isHeroSellReadyState())
		{
			return;
		}
		
		if (MessageBoxUI.Instance != null) MessageBoxUI.Instance.PushMessageBoxForExtendInven(HeroUIManager.Instance.GetCurExtendGem(), HeroUIManager.Instance.GetCurExtendCount());
	}
	
	public void OnExtendInventory()
	{
		if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && ShopUI.Instance != null)
		{
			// Too few gems: shows a buy prompt, delayed by WaitOnExtendInventory if another
			// message box is still open. Enough gems: sends the extend request.
			if (UserInfo.Instance.UserInfoData.gem < HeroUIManager.Instance.GetCurExtendGem())
			{
				if (MessageBoxUI.Instance != null)
				{
					//Pushmessage 중앙에서 박스 사라지는 시간에 겹치지 않게 처리
					if (MessageBoxUI.Instance.gameObject.activeSelf == true)
					{
						StopCoroutine("WaitOnExtendInventory");
						StartCoroutine("WaitOnExtendInventory");
					}
					else
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject, "BuyGem", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_Buy"));	
					}
				}
			}
			else
			{
				ShopUI.Instance.Send_C2S_Inventory_Extend();
				ShopUI.Instance.SetExtendInventoryState();
			}
		}
	}
	
	private IEnumerator WaitOnExtendInventory()
	{
		// Waits one frame, then checks every 0.5 s; if the box is still open after four waits
		// (about 2 s) it gives up without showing the prompt.
		yield return new WaitForEndOfFrame();
		
		int count	= 0;
		while (MessageBoxUI.Instance.gameObject.activeSelf == true)
		{
			if (count++ < 4)
			{
				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				yield break;
			}
		}
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject, "BuyGem", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_Buy"));
	}
	
	public void OnPurchaseExtendInventory()
	{
		// Requests a user info refresh, then waits for it before updating the layout.
		UserInfo.Instance.SendUserInfo(false);
		StopCoroutine("WaitPurchaseExtendInventory");
		StartCoroutine("WaitPurchaseExtendInventory");
	}
	
	private IEnumerator WaitPurchaseExtendInventory()
	{
		// Checks IsUpdate every 0.1 s until the refreshed user info has arrived.
		while (UserInfo.Instance.IsUpdate == false)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		// Running OnEnable again switches to the extended layout if ItemInven now reports the
		// inventory extended.
		OnEnable();
		if (MessageBoxUI.Instance != null)
		{
			string getStr	= InGameMessageTable.GetPropertyFromLanguage("HeroListUI_PurchaseExtendInven");
			if (!string.IsNullOrEmpty(getStr))
			{
				MessageBoxUI.Instance.PushMessageBox(getStr);
			}
		}
		
		if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && UserInfo.Instance.UserInfoData.accountInfo != null)
		{
			// Updates the stored capacity, then the labels show the new total.
			UserInfo.Instance.UserInfoData.accountInfo.UpdateInvenCountBefore();
			UpdateHeroCount();
		}
	}
	
	public void BuyGem()
	{
		if (ShopUI.Instance != null)
		{
			// Named as the message box callback for the not-enough-gems prompt; opens the shop's
			// gem purchase.
			ShopUI.Instance.OnClickTopJewelButton();
		}
	}
	
	public void OnClickSellHeroChoose()
	{
        // Hero selling opens only during sell-all preparation or on the hero team top screen.
        if (HeroTeamUI.Instance && (isHeroSellReadyState() || TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUITeam))
        {
            HeroTeamUI.Instance.DevideHeroChoose();
            HeroSellUI.Instance.Show();
		}
	}
	private bool isHeroSellReadyState()
	{
		return (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady);
	}

	public void ChangeSellAllBtnState(bool isChoose)
	{
		// Shows the mask behind the sell-all button while choosing is active.
		_sellHeroChooseMaskBg.gameObject.SetActive(isChoose);
	}
} // class
