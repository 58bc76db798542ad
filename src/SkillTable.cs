/*
 * Loads the base skill rows and builds the skill for a given level. It combines a base row from
 * this table with the matching SkillLevelTable row. Awake sets the static Instance and the file
 * name before base.Awake runs.
 */
using UnityEngine;
using System;

public class SkillTable : InfoTable 
	{
	
	public static SkillTable Instance;

	public SkillTableData[] Table { get { return (SkillTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "SkillTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new SkillTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new SkillTableData();
	}
	
	/// <summary>
	/// An ID below 999999 is treated as a base skill ID and mapped to its first level, so 12
	/// becomes 12001. The base row ID is the level ID divided by 1000, so 12001 and 12003 both find
	/// row 12. When a level row exists, the base row is deep-copied into a new object, and the
	/// level fields are written onto that object. When no level row exists, the base row from the
	/// table, or null, is returned as it is.
	/// </summary>
	public static SkillTableData GetProperty(int id)
	{
		if( id < 999999)
		{
			id = (id*1000) + 1;
		}
		
		SkillLevelTableData skillLevel = SkillLevelTable.GetProperty(id);
		int skillTableID = (id / 1000);
		
		SkillTableData skill = System.Array.Find(Instance.Table, (rsh) => rsh != null && rsh.ID == skillTableID);
		SkillTableData skillResult = new SkillTableData();
		
		if(skillLevel != null )
		{
			SystemUtil.DeepCopy<SkillTableData>(skill, skillResult);
			
			skillResult.ID = skillLevel.ID;
			skillResult.CoolTime = skillLevel.CoolTime;
			skillResult.DamageRate = skillLevel.DamageRate;
			skillResult.DamagePlus = skillLevel.DamagePlus;
			// SkillTableData's Distance, HPRecovery, MissileDistance and SupportTime setters store
			// the value without change. The level row's already divided values therefore carry
			// over as they are, so 3.5 stays 3.5.
			skillResult.Distance = skillLevel.Distance;
			skillResult.Grade = skillLevel.Grade;
			skillResult.HPRecovery = skillLevel.HPRecovery;
			skillResult.MissileDistance = skillLevel.MissileDistance;
			skillResult.OptionPoint_1 = skillLevel.OptionPoint_1;
			skillResult.OptionPoint_2 = skillLevel.OptionPoint_2;
			skillResult.SupportTime = skillLevel.SupportTime;
			skillResult.ToolTip = skillLevel.ToolTip;
			skillResult.UpSkillID_1 = skillLevel.UpSkillID_1;
			skillResult.UPText_1 = skillLevel.UPText_1;
			skillResult.UseHeart_1 = skillLevel.UseHeart_1;
			skillResult.BuffTip = skillLevel.BuffTip;
			
			return skillResult;
		}
		
		return skill;
	}
}
