/*
 * A singleton paged list of PvE stages uses bot table IDs starting at 50001, ten per page. Show
 * opens the page containing the player's progress index and counts whole pages of ten.
 * OnRefershQuest toggles the paging buttons, sets the map name and background from the page's
 * first row, and fills each slot with its bot row plus a flag that is true for stages at or below
 * townBattleIndex.
 */
using UnityEngine;

public class TownBattlePveUI : MonoBehaviour {
	public UILabel[] _staticLabels;
	public TownBattleDailyEnemmySlot[] _enemmySlot;
	public UIButton _prePageButton;
	public UIButton _nextPageButton;
	public UILabel _sectionName;
	public UISprite _sectionBG;
	//====================================================================================
	// instance (singleton)
	//====================================================================================
	private static TownBattlePveUI m_Instance = null;
	
	public static TownBattlePveUI Instance {
		get { return m_Instance; }
	}
	/// <summary>
	/// This page index is zero-based; CurSectionIndex is its one-based counterpart.
	/// </summary>
	int _CurPageIndex = 0; // 主要用于实现 上下页功能
	int _MaxPage = 0; // 最大页数	
	public int CurSectionIndex { get; set; } 
	public int CurSelectQuestIndex { get; set; }
	void Awake() {
		if( m_Instance == null )
			m_Instance = this;
		else
			Destroy(this.gameObject);
		
		CurSectionIndex = 1;
		CurSelectQuestIndex = 1;
		_CurPageIndex = 0;
		Hide();
	}
	
	// Use this for initialization
	void Start() {
		Localization();
	}

	void Localization()
	{
		string[] stringArr = {
			"PlunderMode_Title2",			
			"AdventurePlunder_Chapter1",			
			"AdventurePlunder_MapTip1",			
			"AdventurePlunder_MapTip2"			
		};

		for(int i=0; i<_staticLabels.Length; ++i)
		{
			if(_staticLabels[i] != null && stringArr[i] != null)
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(stringArr[i]);
			else
				Debug.Log("※ Localization Failed : Index [" + i + "]");
		}
	}

	public void OnPrePageButton()
	{
		_CurPageIndex--;
		if (_CurPageIndex < 0)
		{
			_CurPageIndex = 0;
		}
		OnRefershQuest();
	}
	
	public void OnNextPageButton()
	{
		_CurPageIndex++;
		// The index is clamped so it never passes the last page, _MaxPage - 1.
		if (_CurPageIndex >= _MaxPage)
		{
			_CurPageIndex = _MaxPage - 1;
		}
		OnRefershQuest();
		
	}

	public void Show() {
		// Progress maps to a page by integer division. For example, townBattleIndex 50023 gives
		// (23)/10 = 2, the page holding IDs 50021 to 50030. _MaxPage counts whole pages only, so
		// 35 rows give 3.
		_CurPageIndex = (UserInfo.Instance.UserInfoData.townBattleIndex - 50000) / 10;
		_MaxPage = Table<AdventurePlunderBotTableData>.Count/10;
		this.gameObject.SetActive(true);
		OnRefershQuest();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattlePve);
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
	}
	public void OnRefershQuest()
	{

		CurSectionIndex = _CurPageIndex + 1;
		// Middle pages show both buttons, the first page hides Prev, and the last page hides Next.
		if (_CurPageIndex > 0 && _CurPageIndex  < _MaxPage - 1)
		{
			_nextPageButton.gameObject.SetActive(true);
			_prePageButton.gameObject.SetActive(true);
		}
		else if (_CurPageIndex == 0)
		{
			_prePageButton.gameObject.SetActive(false);
			_nextPageButton.gameObject.SetActive(true);
		}
		else if (_CurPageIndex == _MaxPage - 1)
		{
			_prePageButton.gameObject.SetActive(true);
			_nextPageButton.gameObject.SetActive(false);
		}
		
		
		AdventurePlunderBotTableData t_data = Table<AdventurePlunderBotTableData>.GetProperty(_CurPageIndex * 10 + 50000 + 1);
		if(t_data != null)
		{
			_sectionName.text = t_data.MapName;
			_sectionBG.spriteName = t_data.MapIcon;
		}
		
		for (int i = 0; i < _enemmySlot.Length; ++i)
		{
			// Slot i shows ID 50001 + page*10 + i. It is flagged true when i is below
			// townBattleIndex - 50000 - page*10. With townBattleIndex 50023 on page 2, that
			// threshold is 3, so slots 0 to 2 (IDs 50021 to 50023) get true and the rest get
			// false.
			if (i >= UserInfo.Instance.UserInfoData.townBattleIndex - 50000 - _CurPageIndex * 10)
			{
				_enemmySlot[i].SetPveInfo(Table<AdventurePlunderBotTableData>.GetProperty(i + 50001 + _CurPageIndex * 10),false);
			}
			else
			{
				_enemmySlot[i].SetPveInfo(Table<AdventurePlunderBotTableData>.GetProperty(i + 50001 + _CurPageIndex * 10),true);
			}

		}
	}
}
