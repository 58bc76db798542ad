/*
 * Drives the world boss reward popup, which has two modes chosen by toggling the two rewardObj
 * panels. The kill view is filled from the current boss table row, and the ranking view is built
 * from the rank reward rows tagged for world boss battles. Each mode switches the top bar to its
 * award state and shows the window. CloseWindow hides both panels, restores the ranking display on
 * the world boss screen and returns the top bar to its world boss state. Item IDs are turned into
 * item rows before WorldBossRewardSlotUI draws them.
 */
using System;
using UnityEngine;

public class WorldBossRewardList : MonoBehaviour
{
    public static WorldBossRewardList Instance;

    public UIGrid gridAll;
    public GameObject gridKill;

    public GameObject[] rewardObj;
    public GameObject tempObj;

    public Camera dragCamera;

    #region unity
    /// <summary>
    /// Only the first instance is stored in Instance, but every instance deactivates itself so the
    /// window starts hidden until a Show call.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        gameObject.SetActive(false);
    }

    #endregion

    public void ShowKillAward()
    {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kWorldBossAward);

        gameObject.SetActive(true);
        WorldBossTableData _wbtd = WorldBossManager.Instance.CurBossTable;

        rewardObj[0].SetActive(false);
        rewardObj[1].SetActive(true);

        if (_wbtd == null)
        {
            gridKill.gameObject.SetActive(false);
            return;
        }

        gridKill.gameObject.SetActive(true);

        // The first two children of gridKill are used as slots: child 0 gets the regular reward
        // items and counts, and child 1 gets the kill reward ones, both without a title.
        gridKill.transform.GetChild(0).GetComponent<WorldBossRewardSlotUI>().RefreshView(getRewardItem(_wbtd.RewardItems), _wbtd.RewardNums, "");
        gridKill.transform.GetChild(1).GetComponent<WorldBossRewardSlotUI>().RefreshView(getRewardItem(_wbtd.KillRewardItems), _wbtd.KillRewardNums, "");
    }

    public void ShowAllAward()
    {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kWorldBossAward);

        gameObject.SetActive(true);

        int m_rewardLength = 0;
        // Rows are kept in table order, one slot per row.
        var _list = System.Array.FindAll<PvPRankRewardTableData>(Table<PvPRankRewardTableData>.DataList, rhs => rhs.BattleType == (int)BattleBuffToolTip.BattleType.kWorldBoss);
        if (m_rewardLength == 0)
        {
            m_rewardLength = _list == null ? 0 : _list.Length;
        }

        rewardObj[0].SetActive(true);
        rewardObj[1].SetActive(false);

        if (_list == null)
        {
            gridAll.gameObject.SetActive(false);
            return;
        }
        gridAll.gameObject.SetActive(true);

        int _c = gridAll.transform.childCount;

        string _titlename = "";

        string _fromat = InGameMessageTable.GetPropertyFromLanguage("RankName");

        // Existing children are reused, one per row up to the row count, and surplus children are
        // hidden rather than destroyed; with 5 children and 3 rows, children 3 and 4 are hidden.
        for (int i = 0; i < _c; i++)
        {
            if (i < m_rewardLength)
            {
                gridAll.transform.GetChild(i).gameObject.SetActive(true);

                // A single-rank row shows just that rank, while a range shows "min-max"; both are
                // inserted into the localized RankName format.
                if (_list[i].MinRanking == _list[i].MaxRanking)
                {
                    _titlename = string.Format(_fromat, _list[i].MinRanking);
                }
                else
                {
                    _titlename = string.Format(_fromat, _list[i].MinRanking.ToString() + "-" + _list[i].MaxRanking.ToString());
                }

                gridAll.transform.GetChild(i).GetComponent<WorldBossRewardSlotUI>().RefreshView(getRewardItem(_list[i].RewardItems), _list[i].RewardNums, _titlename);
            }
            else
            {
                gridAll.GetChild(i).gameObject.SetActive(false);
            }
        }

        // Runs only when there are more rows than children; with 3 children and 5 rows it adds two
        // copies of tempObj for rows 3 and 4, and these stay in the grid for later calls.
        for (int j = 0; j < (m_rewardLength - _c); j++)
        {
            GameObject _go = NGUITools.AddChild(gridAll.gameObject, tempObj);
            _go.SetActive(true);
            int _idx = _c + j;
            if (_list[_idx].MinRanking == _list[_idx].MaxRanking)
            {
                _titlename = string.Format(_fromat, _list[_idx].MinRanking);
            }
            else
            {
                _titlename = string.Format(_fromat, _list[_idx].MinRanking.ToString() + "-" + _list[_idx].MaxRanking.ToString());
            }
            _go.GetComponent<WorldBossRewardSlotUI>().RefreshView(getRewardItem(_list[_idx].RewardItems), _list[_idx].RewardNums, _titlename);
        }


        // Re-lays out the grid after children were shown, hidden or added.
        gridAll.Reposition();
    }

    /// <summary>
    /// Maps item IDs to table rows one to one; an ID with no row leaves a null entry, and the slot
    /// hides that entry.
    /// </summary>
    ItemTableData[] getRewardItem(int[] items)
    {
        ItemTableData[] _tabArray = new ItemTableData[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            ItemTableData _itd = ItemTable.GetProperty(items[i]);
            _tabArray[i] = _itd;
        }

        return _tabArray;
    }

    /// <summary>
    /// Returns the icon ID for each item, or an empty string where the item has no row.
    /// </summary>
    string[] getRewardIcon(int[] items)
    {
        string[] _tabArray = new string[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            ItemTableData _itd = ItemTable.GetProperty(items[i]);
            _tabArray[i] = _itd == null ? "" : _itd.IconID;
        }

        return _tabArray;
    }

    /// <summary>
    /// Returns the name for each item, or an empty string where the item has no row.
    /// </summary>
    string[] getRewardName(int[] items)
    {
        string[] _tabArray = new string[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            ItemTableData _itd = ItemTable.GetProperty(items[i]);
            _tabArray[i] = _itd == null ? "" : _itd.Name;
        }

        return _tabArray;
    }

    public void CloseWindow()
    {
        gameObject.SetActive(false);
        rewardObj[0].SetActive(false);
        rewardObj[1].SetActive(false);
        WorldBossUI.Instance.RankShowOrNot(true);
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kWorldBoss);
    }
}
