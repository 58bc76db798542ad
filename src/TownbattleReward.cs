/*
 * Shows PvP rank reward tiers in a grid panel. ShowAward and ShowAllAward each activate the panel
 * and pick PvPRankRewardTableData rows by battle type, 17 or 10. They fill the grid's existing
 * children first, hide the children left over, and clone tempObj for any extra rows. Each row gets
 * its items from getRewardItem and is drawn by TownbattlevRewardSlot.RefreshView, and then the
 * grid is repositioned and the rule label set. Awake hides the panel, so it stays hidden until
 * Show or one of these methods activates it. Hide resets the toggle and the reward objects and
 * also hides TownBattleRankUI.
 */
using UnityEngine;

public class TownbattleReward:MonoBehaviour
{
	public static TownbattleReward Instance;
    public UIGrid gridAll;
    public GameObject gridKill;

    public GameObject[] rewardObj;
    public GameObject tempObj;

    public UIViewport dragCamera;

    public UILabel Lab_1;
    public UILabel Lab_2;
    public UILabel Labinfo;
    public UIToggle toggle;

    // Use this for initialization
    void Awake ()
    {
		// Only the first instance is stored; any later instance keeps the earlier reference but
		// still hides itself.
		if (Instance == null){
			Instance = this;
		}
			
			gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on the first activation, because Awake deactivated the object; QuestLobbyUI.Instance
    /// must exist by then.
    /// </summary>
    void Start ()
    {
        Lab_1.text = InGameMessageTable.GetPropertyFromLanguage("NewStarcraft_EveryDayReward");
        Lab_2.text = InGameMessageTable.GetPropertyFromLanguage("NewStarcraft_EveryWeekReward");
        dragCamera.sourceCamera = QuestLobbyUI.Instance.GetComponent<UIStretch>().uiCamera;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void TextShow()
    {
    }
   
	public void ShowAward(){
        gameObject.SetActive(true);

		int rewardCount=0;
		PvPRankRewardTableData[] rewardTableDatas=System.Array.FindAll(Table<PvPRankRewardTableData>.DataList, rhs=>rhs.BattleType==17);

		// rewardCount is 0 at this point, so it becomes the number of matching tiers.
		if(rewardCount==0)rewardCount=rewardTableDatas==null?0:rewardTableDatas.Length;
		
		rewardObj[0].SetActive(true);
		rewardObj[1].SetActive(false);
		
		if(rewardTableDatas==null)
		{
			gridAll.gameObject.SetActive(false);
			return;
		}
		else
		{
			gridAll.gameObject.SetActive(true);
		}
		// Existing children are reused. With 5 tiers and 3 children, children 0-2 are filled and
		// the second loop clones 2 more. With 2 tiers and 3 children, child 2 is hidden and the
		// second loop does not run.
		int childCount = gridAll.transform.childCount;
		string rangeStr = "";
		string fmtRank = InGameMessageTable.GetPropertyFromLanguage("RankName");

		for(int i=0;i<childCount;i++)
        {
			if(i<rewardCount)
			{
				gridAll.transform.GetChild(i).gameObject.SetActive(true);
				// When min and max rank are equal, RankName is formatted with that single rank;
				// otherwise it gets a range text such as "4-10".
				if (rewardTableDatas[i].MinRanking == rewardTableDatas[i].MaxRanking)
				    rangeStr = string.Format(fmtRank, rewardTableDatas[i].MinRanking);
				else
				    rangeStr = string.Format(fmtRank, rewardTableDatas[i].MinRanking.ToString()
				        + "-" + rewardTableDatas[i].MaxRanking.ToString());
				gridAll.transform.GetChild(i).GetComponent<TownbattlevRewardSlot>().RefreshView(
                    getRewardItem(rewardTableDatas[i].RewardItems), rewardTableDatas[i].RewardNums, rangeStr);
		    }
			else
			{
				gridAll.GetChild(i).gameObject.SetActive(false);
			}
        }
		// The count is zero or negative when the tiers fit in the existing children, so the loop
		// is skipped.
		for(int j=0;j<rewardCount-childCount;j++)
		{
			int index=childCount+j;
			// New rows are cloned from tempObj under the grid and activated before being filled.
			GameObject go=NGUITools.AddChild(gridAll.gameObject,tempObj);
			go.SetActive(true);
			if (rewardTableDatas[index].MinRanking == rewardTableDatas[index].MaxRanking)
			    rangeStr = string.Format(fmtRank, rewardTableDatas[index].MinRanking);
			else
			    rangeStr = string.Format(fmtRank, rewardTableDatas[index].MinRanking.ToString()
			        + "-" + rewardTableDatas[index].MaxRanking.ToString());
			go.GetComponent<TownbattlevRewardSlot>().RefreshView(
                getRewardItem(rewardTableDatas[index].RewardItems), rewardTableDatas[index].RewardNums, rangeStr);
		}
		
        // Lays out the grid again after children were shown, hidden or added.
        gridAll.Reposition();
		Labinfo.text=InGameMessageTable.GetPropertyFromLanguage("NewStarcraft_EveryWeekRewardTips");
	
	}

    /// <summary>
    /// Same flow as ShowAward, but for battle type 10 and with the TownBattle_RewardRule text.
    /// </summary>
    public void ShowAllAward()
    {
        gameObject.SetActive(true);
        int rewardCount = 0;
        PvPRankRewardTableData[] rewardTableDatas = System.Array.FindAll(Table<PvPRankRewardTableData>.DataList, rhs => rhs.BattleType == 10);

        if (rewardCount == 0) rewardCount = rewardTableDatas == null ? 0 : rewardTableDatas.Length;

        rewardObj[0].SetActive(true);
        rewardObj[1].SetActive(false);

        if (rewardTableDatas == null)
        {
            gridAll.gameObject.SetActive(false);
            return;
        }
        else
        {
            gridAll.gameObject.SetActive(true);
        }
        int childCount = gridAll.transform.childCount;
        string rangeStr = "";
        string fmtRank = InGameMessageTable.GetPropertyFromLanguage("RankName");

        for (int i = 0; i < childCount; i++)
        {
            if (i < rewardCount)
            {
                gridAll.transform.GetChild(i).gameObject.SetActive(true);
                if (rewardTableDatas[i].MinRanking == rewardTableDatas[i].MaxRanking)
                    rangeStr = string.Format(fmtRank, rewardTableDatas[i].MinRanking);
                else
                    rangeStr = string.Format(fmtRank, rewardTableDatas[i].MinRanking.ToString()
                        + "-" + rewardTableDatas[i].MaxRanking.ToString());
                gridAll.transform.GetChild(i).GetComponent<TownbattlevRewardSlot>().RefreshView(
                    getRewardItem(rewardTableDatas[i].RewardItems), rewardTableDatas[i].RewardNums, rangeStr);
            }
            else
            {
                gridAll.GetChild(i).gameObject.SetActive(false);
            }
        }
        for (int j = 0; j < rewardCount - childCount; j++)
        {
            int index = childCount + j;
            GameObject go = NGUITools.AddChild(gridAll.gameObject, tempObj);
            go.SetActive(true);
            if (rewardTableDatas[index].MinRanking == rewardTableDatas[index].MaxRanking)
                rangeStr = string.Format(fmtRank, rewardTableDatas[index].MinRanking);
            else
                rangeStr = string.Format(fmtRank, rewardTableDatas[index].MinRanking.ToString()
                    + "-" + rewardTableDatas[index].MaxRanking.ToString());
            go.GetComponent<TownbattlevRewardSlot>().RefreshView(
                getRewardItem(rewardTableDatas[index].RewardItems), rewardTableDatas[index].RewardNums, rangeStr);
        }

        gridAll.Reposition();
        Labinfo.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_RewardRule");

    }

    /// <summary>
    /// Returns one entry per item id in the same order; a null lookup stays null, and RefreshView
    /// hides that slot.
    /// </summary>
    ItemTableData[] getRewardItem(int[] items)
    {
        ItemTableData[] data = new ItemTableData[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            ItemTableData item = ItemTable.GetProperty(items[i]);
            data[i]=item;
        }
        return data;
    }
    
    /// <summary>
    /// Maps item ids to icon names, using an empty string where the lookup is null.
    /// </summary>
    string[] getRewardIcon(int[] items)
    {
        string[] data=new string[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            ItemTableData item=ItemTable.GetProperty(items[i]);
            data[i]=item==null?string.Empty:item.IconID;
        }
        return data;
    }
    /// <summary>
    /// Maps item ids to item names, using an empty string where the lookup is null.
    /// </summary>
    string[] getRewardName(int[] items)
    {
        string[] data=new string[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            ItemTableData item = ItemTable.GetProperty(items[i]);
            data[i]=item==null?string.Empty:item.Name;
        }
        return data;
    }

	/// <summary>
	/// Sets the toggle back to true and deactivates this panel and both reward objects before
	/// hiding TownBattleRankUI.
	/// </summary>
	public void Hide(){

		toggle.value=true;
		gameObject.SetActive(false);
		rewardObj[0].SetActive(false);
		rewardObj[1].SetActive(false);
		TownBattleRankUI.Instance.Hide();
	}
}
