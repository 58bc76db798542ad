/*
 * Overrides the table's child sort so that, under Custom sorting, rows follow the current screen:
 * PvP mode slots ascend by openLevel, and arena battle slots descend by killCount. In any other
 * case the list keeps the order it came in.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomTable : UITable
{
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	protected override void Sort(List<Transform> list)
	{
		if (this.sorting == Sorting.Custom)
		{
			if (TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpMode)
			{
				list.Sort(SortByLevelID);
			}
			else if (BattleManager.Instance != null && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
			{
				list.Sort(SortByKillCount);
			}
		}
	}

	private int SortByLevelID(Transform a, Transform b)
	{
		return (a.GetComponent<PvpModeSlotUI>().openLevel).CompareTo(b.GetComponent<PvpModeSlotUI>().openLevel);
	}

	private int SortByKillCount(Transform a, Transform b)
	{
		return (b.GetComponent<PvpArenaBattleSlotUI>().killCount).CompareTo(a.GetComponent<PvpArenaBattleSlotUI>().killCount);
	}
}
