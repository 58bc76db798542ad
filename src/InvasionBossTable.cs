/*
 * Holds the invasion boss rows under a static Instance and looks rows up by their ID.
 */
using System;
using UnityEngine;

/// <summary>
/// Invasion bosses, looked up by the boss id the server reports (InvasionBossInfo.bossid).
/// </summary>
public class InvasionBossTable : InfoTable
{
	public static InvasionBossTable Instance;

	public InvasionBossTableData[] Table
	{
		get
		{
			return (InvasionBossTableData[])_infoes;
		}
	}

	public override void Awake()
	{
		Instance = this;
		InfoFileName = "InvasionBossTable";
		// Instance and InfoFileName are set before base.Awake runs.
		base.Awake();
	}

	public override TableInfo[] CreateInfoContainer(int size)
	{
		// A typed array here is what lets Table cast _infoes back to InvasionBossTableData[].
		return new InvasionBossTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new InvasionBossTableData();
	}

	static public InvasionBossTableData GetProperty(int id)
	{
		// Linear search; Array.Find gives null when no row has this ID.
		return Array.Find(Instance.Table, (InvasionBossTableData rsh) => rsh.ID == id);
	}
}
