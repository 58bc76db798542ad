/*
 * Shows the heroes that can be sold: those with no town building, no party and no mine assignment,
 * one card each. Show rebuilds the hero list, then CreateSlot replaces the cards, then Setup fills
 * them in the same order, so card i always shows hero i. The sort buttons reorder that shared list
 * in place and Refresh redraws the existing cards rather than creating new ones. The chosen heroes
 * are kept in HeroInven's SellHeroUidList, which the OK button reads to decide whether to pass the
 * choice on to the team screen or just go back.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSellUI : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; any later instance leaves it unchanged.
	/// </summary>
	public static HeroSellUI Instance;

	public GameObject Obj_Root;
	public GameObject Obj_Slot;
	public HeroCard Card_Slot;

	public UILabel StaticLbl_Title;
	public UILabel StaticLbl_Choose;
	public UILabel BtnLbl_SortLevel;
	public UILabel BtnLbl_SortGrade;
	public UILabel BtnLbl_Ok;
	public UILabel BtnLbl_Cancle;
	public UILabel Lbl_AllCount;
	public UILabel Lbl_ChooseCnt;
	
	private List<HeroCard> _listCard = new List<HeroCard>();
	
	private int _slotCount;
	private int _allCount;

	/// <summary>
	/// Each flag starts false, so the first click on a sort button sorts in ascending order. Every
	/// click flips it, so the next click on the same button sorts the other way.
	/// </summary>
	private bool _sortUp_Grade;
	private bool _sortUp_Level;

	private HeroInfo[] info;

	public GameObject obj_sortLevel;
	public GameObject obj_sortGrade;

	public UIViewport viewport;
	public UIViewport viewportBg;

	/// <summary>
	/// Heroes eligible for sale, rebuilt on every Show; each entry is matched by index with the
	/// card at the same position in _listCard.
	/// </summary>
	private List<HeroInfo> herolist = new List<HeroInfo>();
	/// <summary>
	/// After Setup this is the same list object as herolist, not a copy, so sorting it also
	/// reorders herolist.
	/// </summary>
	private List<HeroInfo> _info = new List<HeroInfo>();

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	// Use this for initialization
	void Start()
	{
		StaticLbl_Title.text = InGameMessageTable.GetPropertyFromLanguage("SellAllStar");
		BtnLbl_Cancle.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxCancle");
		BtnLbl_Ok.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK");
		BtnLbl_SortGrade.text = InGameMessageTable.GetPropertyFromLanguage("OrderByGrade");
		BtnLbl_SortLevel.text = InGameMessageTable.GetPropertyFromLanguage("OrderByLevel");

		Hide();

		// QuestLobbyUI.Instance must already exist when Start runs, because both viewports take
		// their UI camera from its UIStretch.
		viewport.sourceCamera = QuestLobbyUI.Instance.GetComponent<UIStretch>().uiCamera;
		viewportBg.sourceCamera = QuestLobbyUI.Instance.GetComponent<UIStretch>().uiCamera;
	}

	public void Show()
	{
		gameObject.SetActive(true);
		transform.FindChild("ScrollWindow").gameObject.SetActive(true);

		herolist.Clear();

		// Puts the viewport back at the same local position on every opening.
		viewport.transform.localPosition = new Vector3(3071f, 48.47f, -1425f);

		foreach (var hero in HeroInven.Instance.InfoLists.Values)
		{
			// A hero qualifies only if all three hold: it is in no town building (seq 0), in no
			// party, and in no mine (id 0).
			if (hero.town_object_seq == 0 && hero.IsPartyMember() == false && hero.mineId == 0)
			{
				herolist.Add(hero);
			}
		}

		_slotCount = herolist.Count;
		// The cards are rebuilt even with no heroes, so the old cards go and Setup sets the total
		// count to 0.
		CreateSlot();

		Setup();
	}

	public bool IsTeamMember(HeroInfo heroInfo)
	{

		bool result = false;
		int party = 0;

		if (HeroUIManager.Instance != null &&
			HeroTeamUI.Instance != null &&
			HeroInven.Instance != null &&
			heroInfo != null)
		{
			HeroInven.PlacementEnum ePlacement = HeroTeamUI.Instance.PlacementStatus;

			// In the castle, a hero counts only if it is in the selected party; the team number
			// from the open team screen is 1-based, so 1 is taken off it.
			if (ePlacement == HeroInven.PlacementEnum.kCastle)
			{
				if (HeroTeamUI.Instance.gameObject.activeSelf == true)
				{
					//update정보가 서버로부터 전송되지 않았을 가능성에 대비.
					party = HeroTeamUI.Instance.GetSelectTeam() - 1;
				}
				else
				{
					party = HeroInven.Instance.HeroInvenData.selectPartyNumber;
				}

				if (heroInfo.IsPartyMember(party))
				{
					result = true;
				}
			}
			else
			{
				// For other buildings, the hero's town_object_seq must be set (above 0) and match
				// the uid of the building of this placement type.
				if (0 < heroInfo.town_object_seq && heroInfo.town_object_seq == HeroInven.Instance.GetBuildingUidFromType(ePlacement))
				{
					result = true;
				}
			}
		}

		// 출정 상태 체크
		if (heroInfo.IsPartyMember())
		{
		}
		else if (0 < heroInfo.town_object_seq && HeroInven.Instance != null && HeroInven.PlacementEnum.kCastle != HeroInven.Instance.GetTypeFromBuildingUid(heroInfo.town_object_seq))
		{
		}

		return result;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
	public void Setup()
	{
		// The labels show the total and a choice count of 0, whatever SellHeroUidList holds.
		Lbl_AllCount.text = herolist.Count.ToString();
		Lbl_ChooseCnt.text = "0";


		int i = 0;
		foreach (var hero in herolist)
		{
			// Relies on CreateSlot having just made one card per hero in herolist; otherwise the
			// index runs past _listCard.
			_listCard[i].UpdateCard(hero);
			i++;
		}

		_info = herolist;
	}

	private void Refresh()
	{
		// Stops at the shorter of the two lists, so a size mismatch leaves extra cards as they
		// were instead of throwing.
		for (int j = 0; j < _listCard.Count && j < _info.Count; j++)
		{
			_listCard[j].UpdateCard(_info[j]);
		}
	}

	public void UpdateChooseCount()
	{
		// Shows the size of the shared sell list kept in HeroInven rather than a count kept here.
		Lbl_ChooseCnt.text = HeroInven.Instance.SellHeroUidList.Count.ToString();
	}
	
	private void CreateSlot()
	{
		foreach (var card in _listCard)
		{
			Destroy(card.gameObject);
		}
		_listCard.Clear();

		foreach (var hero in herolist)
		{
			GameObject cardObj = NGUITools.AddChild(Obj_Root, Obj_Slot);
			// Each card object is named after its hero's uid.
			cardObj.name = hero.uid.ToString();
			if (cardObj != null)
			{
				_listCard.Add(cardObj.GetComponent<HeroCard>());
			}
		}
		
		// Asks the NGUI table to lay out the new cards again.
		Obj_Root.GetComponent<UITable>().repositionNow = true;
	}

	public void OnClickOk()
	{
		// With heroes chosen, the choice goes to HeroTeamUI; with none, this acts like the back
		// button.
		if (HeroInven.Instance.SellHeroUidList.Count > 0)
		{
			HeroTeamUI.Instance.DevideHeroChoose();
			Hide();
		}
		else if (HeroInven.Instance.SellHeroUidList.Count == 0)
		{
			TopInfoUI.Instance.OnBackButtonClick();
			Hide();
		}
	}

	public void OnClickCancle()
	{
		TopInfoUI.Instance.OnBackButtonClick();

		// Clears the sell choice on every card before closing.
		for (int i = 0; i < _listCard.Count; i++)
		{
			_listCard[i].CancelSellSelect();
		}
		Hide();
	}

	public void OnClickSortLevel()
	{
		// When the flag is true, SortLevelUp puts higher levels first and the arrow turns to 90
		// degrees. Otherwise SortLevelDown puts lower levels first and the arrow turns to -90
		// degrees.
		if (_sortUp_Level)
		{
			_info.Sort(delegate(HeroInfo x, HeroInfo y)
					   {
					       return SortLevelUp(x, y);
					   });

			Vector3 tempDir = new Vector3(0, 0, 90);
			obj_sortLevel.transform.rotation = Quaternion.Euler(tempDir);
		}
		else
		{
			_info.Sort(delegate(HeroInfo x, HeroInfo y)
					   {
						   return SortLevelDown(x, y);
					   });

			Vector3 tempDir = new Vector3(0, 0, -90);
			obj_sortLevel.transform.rotation = Quaternion.Euler(tempDir);
		}

		// The gold colour marks the sort in use; the other button goes back to white.
		BtnLbl_SortLevel.color = new Color32(255, 214, 115, 255);
		BtnLbl_SortGrade.color = new Color32(255, 255, 255, 255);

		_sortUp_Level = !_sortUp_Level;
		
		Refresh();
	}

	public void OnClickSortStar()
	{
		// Works like the level sort, but grade is the first key.
		if (_sortUp_Grade)
		{
			_info.Sort(delegate(HeroInfo x, HeroInfo y)
					   {
					   	return SortGradeUp(x, y);
					   });

			Vector3 tempDir = new Vector3(0, 0, 90);
			obj_sortGrade.transform.rotation = Quaternion.Euler(tempDir);
		}
		else
		{
			_info.Sort(delegate(HeroInfo x, HeroInfo y)
					   {
						   return SortGradeDown(x, y);
					   });

			Vector3 tempDir = new Vector3(0, 0, -90);
			obj_sortGrade.transform.rotation = Quaternion.Euler(tempDir);
		}

		BtnLbl_SortLevel.color = new Color32(255, 255, 255, 255);
		BtnLbl_SortGrade.color = new Color32(255, 214, 115, 255);

		_sortUp_Grade = !_sortUp_Grade;
		
		Refresh();
	}

	/// <summary>
	/// Returning -1 when src is greater gives a descending order. Keys are level, then enchant,
	/// then grade, then hero_table_id. For example, levels 5 and 3 put the level 5 hero first, and
	/// at equal level an enchant of 2 goes ahead of 1. A hero with a smaller value falls through to
	/// the final 1 and goes after.
	/// </summary>
	private int SortLevelUp(HeroInfo src, HeroInfo dest)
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
	/// Descending like SortLevelUp, but the keys are grade, then enchant, then level, then
	/// hero_table_id.
	/// </summary>
	private int SortGradeUp(HeroInfo src, HeroInfo dest)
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
	/// The signs are flipped from SortGradeUp, so the smaller grade comes first: grade 2 goes
	/// before grade 4, returning -1 at the end.
	/// </summary>
	private int SortGradeDown(HeroInfo src, HeroInfo dest)
	{
		if (src != null && src.tableData != null && dest != null && dest.tableData != null)
		{
			if (src.tableData.Grade > dest.tableData.Grade)
			{
				return 1;
			}
			else if (src.tableData.Grade == dest.tableData.Grade)
			{
				if (src.enchant > dest.enchant)
				{
					return 1;
				}
				else if (src.enchant == dest.enchant)
				{
					if (src.level > dest.level)
					{
						return 1;
					}
					else if (src.level == dest.level)
					{
						if (src.hero_table_id > dest.hero_table_id)
						{
							return 1;
						}
						else if (src.hero_table_id == dest.hero_table_id)
						{
							return 0;
						}
					}
				}
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Ascending order on level, enchant, grade and hero_table_id. A lower level drops to the final
	/// -1 and goes first; for example, level 3 before level 5.
	/// </summary>
	private int SortLevelDown(HeroInfo src, HeroInfo dest)
	{
		if (src != null && src.tableData != null && dest != null && dest.tableData != null)
		{
			if (src.level > dest.level)
			{
				return 1;
			}
			else if (src.level == dest.level)
			{
				if (src.enchant > dest.enchant)
				{
					return 1;
				}
				else if (src.enchant == dest.enchant)
				{
					if (src.tableData.Grade > dest.tableData.Grade)
					{
						return 1;
					}
					else if (src.tableData.Grade == dest.tableData.Grade)
					{
						if (src.hero_table_id > dest.hero_table_id)
						{
							return 1;
						}
						else if (src.hero_table_id == dest.hero_table_id)
						{
							return 0;
						}
					}
				}				
			}
		}
		
		return -1;
	}
}
