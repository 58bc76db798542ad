/*
 * Drives the star array panel, which has a main view of four category slots and a detail view that
 * lists table rows for one selected tab. UpdateUI asks HeroStarArrayManager to recompute the party
 * totals and fills the slot widgets. A tab click switches to the detail view, where ShowDetail
 * lists the matching StarArrayTableData rows in a pool of 30 slots created on first use. The
 * detail rows read the type counts left on the manager by the last GetStarArrayList call, so
 * UpdateUI must run before a tab is opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroStarArray : MonoBehaviour
{
	
	public enum SpecializeState
	{
		Main = 0,
		Detail
	}
	
	/// <summary>
	/// Slots at or past this index are hidden by UpdateUI.
	/// </summary>
	private const int ATTRIBUTE_MAX = 4;

	public static HeroStarArray Instance;

	public SpecializeState state;

    /// <summary>
    /// Tab indexes are parsed from the tab objects' names, and index + 1 is the StarType that
    /// ShowDetail lists, so Attack lists type 1 and StarArray lists type 5. None means no tab is
    /// highlighted yet.
    /// </summary>
    private enum StarDetailState
    {
        None = -1,
        Attack = 0,
        Defense,
        Hp,
        StarFit,
        StarArray
    }

    private StarDetailState lastDetailState = StarDetailState.None;

    private StarDetailState detailState;
	
	private SpecializationTableData nextSpecializeTable;

	public GameObject[] obj;

	public UILabel _label_NameTitle;

	public UILabel _staticLabel_Tip1;

	public UILabel _staticLabel_Tip2;

	public UILabel _staticLabel_Tip3;

	public UILabel _staticLabel_Tip4;
	
	public UILabel _btnLabel_info;

    public GameObject DetailParent;

    public GameObject DetailModel;

    public HeroStarArraySlotUI[]    _starSlotUI;

    public GameObject[]             DetailToggle;

    public UILabel[]                DetailToggleLbl;

    public UIDraggableCamera        _draggableCamera;

    /// <summary>
    /// Holds row IDs for the four categories plus the combined-type row at index 4, and is replaced
    /// on each UpdateUI.
    /// </summary>
    private int[] starArrayId = new int[5];
	
	/// <summary>
	/// Pool of detail rows built on the first ShowDetail and reused by showing and hiding entries.
	/// </summary>
	List<HeroStarArrayTempSlot> detailSlotList = new List<HeroStarArrayTempSlot>();

    private const int MaxDetailCount = 30;
	
	private bool _bFirst = true;
	
	/// <summary>
	/// Splits the global entry's StringNote on '|' into an array one element longer than its Note
	/// count. Empty parts stay 0, and the last element is never written. Example: Note 3 and "5||7"
	/// give [5, 0, 7, 0].
	/// </summary>
	public int[] SpeciaAttrs{
        get{
		    int[] _atts = new int[Table<GlobalTableData>.GetProperty ("SpecializationTips").Note + 1];
		
		    string[] _values = Table<GlobalTableData>.GetProperty ("SpecializationTips").StringNote.Split('|');
		
		    for (int i = 0;i < _atts.Length - 1;i++){
			    if (!string.IsNullOrEmpty(_values[i])){
				    _atts[i] = int.Parse(_values[i]);
			    }
		    }
            return _atts;
        }
	}

    /// <summary>
    /// Registers the singleton and starts the panel hidden.
    /// </summary>
    private void Awake()
    {
		Instance = this;
        gameObject.SetActive(false);

    }

    private void Start()
    {
        _label_NameTitle.text = InGameMessageTable.GetPropertyFromLanguage("StarArray");
        _staticLabel_Tip1.text = InGameMessageTable.GetPropertyFromLanguage("ArrayTip1");
        _staticLabel_Tip2.text = InGameMessageTable.GetPropertyFromLanguage("ArrayTip2");
        _staticLabel_Tip3.text = InGameMessageTable.GetPropertyFromLanguage("ArrayTip3");
        _staticLabel_Tip4.text = InGameMessageTable.GetPropertyFromLanguage("ArrayTip4");
        _btnLabel_info.text = InGameMessageTable.GetPropertyFromLanguage("ArrayMethod");
        DetailToggleLbl[0].text = InGameMessageTable.GetPropertyFromLanguage("StarAtk");
        DetailToggleLbl[1].text = InGameMessageTable.GetPropertyFromLanguage("StarDef");
        DetailToggleLbl[2].text = InGameMessageTable.GetPropertyFromLanguage("StarHP");
        DetailToggleLbl[3].text = InGameMessageTable.GetPropertyFromLanguage("StarOrange");
        DetailToggleLbl[4].text = InGameMessageTable.GetPropertyFromLanguage("ArrayMethod");
    }

    public void Show()
    {
    }
    
    /// <summary>
    /// Returns to the main view and recomputes every total through the manager. The first four
    /// slots get the row for their category's ID, and any later slot, including the combined-type
    /// one, is hidden. This call also refreshes the type counts that ShowDetail reads.
    /// </summary>
    public void UpdateUI()
    {
        switchState(SpecializeState.Main);
        starArrayId = HeroStarArrayManager.Instance.GetStarArrayList();
        for (int i = 0; i < _starSlotUI.Length; i++)
        {
            if (i < ATTRIBUTE_MAX)
            {
                StarArrayTableData m = Table<StarArrayTableData>.GetProperty( starArrayId[i] );
                _starSlotUI[i].gameObject.SetActive(true);
                _starSlotUI[i].SetData(i, m);
            }
            else
            {
                _starSlotUI[i].gameObject.SetActive(false);
            }
        }
    }
    
    public void Hide()
    {
    }

    public void OnClickTabExtern(GameObject go)
    {
        detailState = (StarDetailState)(int.Parse(go.name));
        OnClickTab(go);
    }

    /// <summary>
    /// Switches to the detail view, greys the previously highlighted tab, highlights this one,
    /// hides the top info bar and rebuilds the list. The object's name must parse as an integer
    /// that is a valid DetailToggle index, or the parse or the array access fails.
    /// </summary>
    public void OnClickTab(GameObject go)
    {
        switchState(SpecializeState.Detail);
        // old selected
        if (lastDetailState != StarDetailState.None)
            starTabStateControl((int)lastDetailState, false);

        // this selected
        detailState = (StarDetailState)(int.Parse(go.name));
        starTabStateControl((int)detailState, true);
        lastDetailState = detailState;
        TopInfoUI.Instance.Hide();
        RefreshDetail();
    }

    private void starTabStateControl(int index, bool show)
    {
        DetailToggle[index].transform.Find("light").gameObject.SetActive(show);
        DetailToggle[index].transform.Find("gray").gameObject.SetActive(!show);
    }

    public void OnClockButtonClick()
    {
        Hide();
    }

    public void RefreshDetail()
    {
            ShowDetail();
    }
	
    /// <summary>
    /// Lists each row of the selected StarType whose StarLevel is above 0, one per pooled slot.
    /// Slots past the row count are hidden, and rows past the pool size are not shown.
    /// </summary>
    public void ShowDetail()
	{
        ResetTopCamera();

        StarArrayTableData[] starTables = System.Array.FindAll(Table<StarArrayTableData>.DataList, rhs =>(rhs.StarType == (int)(detailState + 1) && rhs.StarLevel > 0));
        int iListCount = starTables.Length;
		// Builds the pool once under DetailParent. Each slot is tied to the scroll camera, so
		// dragging a row scrolls the list, and each slot starts hidden.
		if(_bFirst) {
			// Detail Init
            for (int i = 0; i < MaxDetailCount; ++ i)
            {
                GameObject goSlot = NGUITools.AddChild(DetailParent, DetailModel);
                if (goSlot)
                {
                    HeroStarArrayTempSlot SlotWnd = goSlot.GetComponent<HeroStarArrayTempSlot>();
                    if (SlotWnd)
                    {
                        SlotWnd.SetDraggableCamera(_draggableCamera);
                        detailSlotList.Add(SlotWnd);
                        SlotWnd.gameObject.SetActive(false);
                    }
                }
            }

			_bFirst = false;
		}

		string targetString = null;
        int value = 0;

        for (int i = 0; i < MaxDetailCount; ++ i)
        {
            // Skips pool entries whose object has been destroyed, since Unity reports destroyed
            // objects as null.
            if (detailSlotList[i] == null)
                continue;

            if (i < iListCount)
            {
                bool isSatisfy = false;
                if (detailSlotList[i].gameObject.activeSelf == false)
                {
                    detailSlotList[i].gameObject.SetActive(true);
                }

                // Combined-type rows (StarType 5) compare against the sum of their three options,
                // and other rows against StarOption1. For example, options 2, 1 and 0 give 3.
                value = starTables[i].StarType == 5 ? (starTables[i].StarOption1 + starTables[i].StarOption2 + starTables[i].StarOption3) : starTables[i].StarOption1;

                // 5001 needs every type count to reach its own option and shows three "have/need"
                // pairs. 5002 to 5004 compare one type count with the summed value, so
                // typeHeroSum1 = 2 against 3 shows "2/3" and is not satisfied.
                if (starTables[i].ID == 5001)
                {
                    targetString = string.Format(InGameMessageTable.GetPropertyFromLanguage("ArrayType"), (HeroStarArrayManager.Instance.typeHeroSum1.ToString() + "/" + starTables[i].StarOption1), (HeroStarArrayManager.Instance.typeHeroSum2.ToString() + "/" + starTables[i].StarOption2), (HeroStarArrayManager.Instance.typeHeroSum3.ToString() + "/" + starTables[i].StarOption3));
                    isSatisfy = (HeroStarArrayManager.Instance.typeHeroSum1 >= starTables[i].StarOption1 && HeroStarArrayManager.Instance.typeHeroSum2 >= starTables[i].StarOption2 && HeroStarArrayManager.Instance.typeHeroSum3 >= starTables[i].StarOption3);
                }
                else if (starTables[i].ID == 5002)
                {
                    targetString = string.Format(InGameMessageTable.GetPropertyFromLanguage("Attack") +  "{0}/{1}", HeroStarArrayManager.Instance.typeHeroSum1, value);
                    isSatisfy = HeroStarArrayManager.Instance.typeHeroSum1 >= value;
                }
                else if (starTables[i].ID == 5003)
                {
                    targetString = string.Format(InGameMessageTable.GetPropertyFromLanguage("Defense") + "{0}/{1}", HeroStarArrayManager.Instance.typeHeroSum2, value);
                    isSatisfy = HeroStarArrayManager.Instance.typeHeroSum2 >= value;
                }
                else if (starTables[i].ID == 5004)
                {
                    targetString = string.Format(InGameMessageTable.GetPropertyFromLanguage("Assist") + "{0}/{1}", HeroStarArrayManager.Instance.typeHeroSum3, value);
                    isSatisfy = HeroStarArrayManager.Instance.typeHeroSum3 >= value;
                }

                if (starTables[i].StarType != 5)
                {
                    detailSlotList[i].Show(starTables[i].StarName, starTables[i].StarTip, starTables[i].StarLevelTip);
                }
                else
                {
                    detailSlotList[i].Show(starTables[i].StarName, starTables[i].StarTip, starTables[i].StarLevelTip, targetString, isSatisfy);
                }

            }
            else
            {
                if (detailSlotList[i].gameObject.activeSelf == true)
                    detailSlotList[i].gameObject.SetActive(false);
            }
        }

        DetailParent.GetComponent<UITable>().Reposition();
	}

    /// <summary>
    /// Disables any SpringPosition so it cannot move the camera after the jump. Then it resets the
    /// scroll by setting local y to -40 while keeping x and z.
    /// </summary>
    private void ResetTopCamera()
    {
        SpringPosition spPos = _draggableCamera.GetComponent<SpringPosition>();
        if (spPos != null)
        {
            spPos.enabled = false;
        }
        _draggableCamera.gameObject.transform.localPosition = new Vector3(_draggableCamera.gameObject.transform.localPosition.x, -40f, _draggableCamera.gameObject.transform.localPosition.z);
    }
	
	/// <summary>
	/// 升阶
	/// </summary>
    public void Send_C2S_Specialize_Upgrade()
	{
		
		// Only refreshes FightRatioUI's fight ratio for the active hero, and only when that UI
		// exists.
		if(FightRatioUI.Instance != null)
		{
			FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero);
		}
	}
	
	/// <summary>
    /// 重置
	/// </summary>
	public void Reset()
	{
	}

    #region CallBack
    private void Send_Hero_SpecializeReset()
    {

    }
    #endregion

    private void cancelUpgrade()
	{
		switchState (SpecializeState.Main);
	}

	/// <summary>
	/// The parameter shadows the field, hence this.state. obj[0] is the main view and obj[1] the
	/// detail view, and exactly one of them is active.
	/// </summary>
	private void switchState(SpecializeState state)
	{
		this.state = state;
		obj[0].SetActive(state == SpecializeState.Main);
		obj[1].SetActive(state == SpecializeState.Detail);
	}	
}
