/*
 * Unity component that loads the skill level rows, which SkillTable.GetProperty merges onto base
 * skills. Awake sets the static Instance and the file name before base.Awake runs.
 */
using UnityEngine;
using System;

public class SkillLevelTable : InfoTable 
	{
	
	public static SkillLevelTable Instance;

	public SkillLevelTableData[] Table { get { return (SkillLevelTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "SkillLevelTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new SkillLevelTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new SkillLevelTableData();
	}
	
	public static SkillLevelTableData GetProperty(int id)
	{
		// Null slots are skipped rather than dereferenced, so Table may contain empty entries. The
		// method returns null when no row has this ID.
		SkillLevelTableData data = System.Array.Find(Instance.Table, (rsh)=> rsh != null && rsh.ID == id);
		
		return data;
	   }
	}
