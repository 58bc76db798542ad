/*
 * Show looks up the current boss's table row, grows the row pool from the template only as needed,
 * fills the first rows and hides the rest before repositioning the grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rewards for beating the invasion boss shown in InvasionBossDetailUI, from its table row. Item
/// rows are cloned from the template and reused.
/// </summary>
public class InvasionReward : MonoBehaviour
{
	public static InvasionReward instance;

	public UIGrid grid;
	public InvasionRewardItem rewardItem;

	private List<InvasionRewardItem> items = new List<InvasionRewardItem>();

	void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);

		InvasionBossTableData data = InvasionBossTable.GetProperty(InvasionBossDetailUI.instance.currBossinfo.bossid);
		// Pairs stop at the shorter list, so 3 item ids with 2 counts give 2 rows; no matching row
		// gives 0 and hides every row.
		int count = data == null ? 0 : Mathf.Min(data.RewardItems.Length, data.RewardNums.Length);

		// The template itself is row 0, so clones start at index 1.
		if (items.Count == 0)
		{
			items.Add(rewardItem);
		}
		for (int i = 0; i < count; i++)
		{
			if (i > items.Count - 1)
			{
				GameObject itemObj = NGUITools.AddChild(grid.gameObject, rewardItem.gameObject);
				items.Add(itemObj.GetComponent<InvasionRewardItem>());
			}
			items[i].gameObject.SetActive(true);
			items[i].Init(data.RewardItems[i], data.RewardNums[i]);
		}
		// Hides rows left over from a boss with more rewards.
		for (int i = count; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(false);
		}

		grid.Reposition();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
