/*
 * Runs a singleton popup that lists the PvPRankRewardTableData rows whose BattleType equals 7.
 * Show collects those rows, and CreateSlotObject grows a pool of GuildRewardListItem children
 * under the UITable until there is one slot per row. SetupSlotObject then fills and activates the
 * slots that have a row and hides the rest. SlotReposition asks the table to lay out again and
 * resets the drag camera. Slots persist between opens and are reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildRewardList : MonoBehaviour {
    /// <summary>
    /// Holds the first live instance; Awake destroys any later copy.
    /// </summary>
    public static GuildRewardList Instance;

    public UILabel lbl_Title;

    public UITable _slotRoot;
    public GameObject _slotPrefab;
    public SpringPosition _springPosition;
    public UIDraggableCamera _draggableCamera;

    /// <summary>
    /// Slot pool that only grows here, so after a shorter list the extra slots are hidden instead
    /// of removed.
    /// </summary>
    List<GuildRewardListItem> itemList = new List<GuildRewardListItem>();
    PvPRankRewardTableData[] rewardTables;
	public UIStretch guildStrech;
    #region function
    void Awake()
    {
        if (Instance)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        Instance = this;
        // Starts hidden; Show is what activates the popup and builds the list.
        Hide();
    }

    // Use this for initialization
    void Start () {
        lbl_Title.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_RewardTitle");
    }
    
    // Update is called once per frame
    void Update () {
    
    }

    public void Show()
    {
        gameObject.SetActive(true);
        GetRewardList();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickBackBtn()
    {
        Hide();
        GuildUIRank.Instance.OnClickPvpRankClick();
        // Polls every 0.1 s until the rank UI opened by OnClickPvpRankClick has the PvP rank
        // toggle active in the hierarchy; setToggleValue then sets the toggle and cancels its own
        // repeat.
        InvokeRepeating("setToggleValue", 0.1f, 0.1f);
        TopInfoUI.Instance.Show();
        
    }
    void setToggleValue()
    {
        if (GuildUIRank.Instance.ToggleGuildPVPRank.gameObject.activeInHierarchy)
        {
            GuildUIRank.Instance.ToggleGuildPVPRank.value = true;
            CancelInvoke("setToggleValue");
        }
    }

    void GetRewardList()
    {
        // The whole table is filtered again on each open, and the table's row order sets the slot
        // order.
        rewardTables = System.Array.FindAll(Table<PvPRankRewardTableData>.DataList, rhs => rhs.BattleType == 7);
        CreateSlotObject(rewardTables.Length);
    }

    void CreateSlotObject(int slotDataCnt)
    {
        if (0 < slotDataCnt && rewardTables != null)
        {
            int slotObjCnt = itemList.Count;
            // Only the shortfall is created; for example, 3 existing slots and 5 rows add 2 new
            // slots.
            if (slotObjCnt < slotDataCnt)
            {
                GuildRewardListItem newObj = null;
                for (int i = 0; i < (slotDataCnt - slotObjCnt); i++)
                {
                    newObj = NGUITools.AddChild(_slotRoot.gameObject, _slotPrefab).GetComponent<GuildRewardListItem>();
                    newObj.gameObject.name = "GuildRewardListItem" + i;
                    itemList.Add(newObj);
                }
            }
        }
        // This also runs when no rows match, in which case slots keep their old data and
        // visibility but the layout is still refreshed.
        SetupSlotObject();
    }

    void SetupSlotObject()
    {
        if (rewardTables != null && itemList != null)
        {
            int rankDataCount = rewardTables.Length;
            int slotObjCount = itemList.Count;

            // After CreateSlotObject the pool is at least as large as the row count, so this guard
            // only skips the case with no rows.
            if (0 < rankDataCount && 0 < slotObjCount && rankDataCount <= slotObjCount)
            {
                for (int i = 0; i < slotObjCount; i++)
                {
                    if (i < rankDataCount)
                    {
                        itemList[i].gameObject.SetActive(true);
                        itemList[i].Setup(rewardTables[i]);
                    }
                    else
                    {
                        itemList[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        SlotReposition();
    }

    public void SlotReposition()
    {
        // repositionNow makes the UITable lay out its children again, and the spring is disabled
        // before the draggable camera is put back at its fixed start position.
        _slotRoot.repositionNow = true;        
        _springPosition.enabled = false;
        _draggableCamera.GetComponent<UIViewport>().sourceCamera = guildStrech.uiCamera;
        _draggableCamera.transform.localPosition = new Vector3(2810f,-390f,0f);
    }
    #endregion

	
}
