/*
 * Holds the values of one skill level, read from a table row. SkillTable.GetProperty copies these
 * onto a copy of the base skill. Several integer columns are scaled by their setters as they are
 * read: distances and support time are divided by 100, and HP recovery by 10000.
 */
using UnityEngine;

public class SkillLevelTableData : TableInfo
{
	public int ID;
	public string ToolTip = string.Empty;
	public string UPText_1 = string.Empty;
	public string BuffTip = string.Empty;

	private float fMissileDistance;
	/// <summary>
	/// A stored column value of 800 reads back as 8.
	/// </summary>
	public float MissileDistance
	{
		get { return fMissileDistance; }
		set { fMissileDistance = value / 100f; }
	}

	public int DamageRate;
	
	private float fHPRecovery;
	/// <summary>
	/// Divided by 10000, so a column value of 2500 becomes 0.25.
	/// </summary>
	public float HPRecovery
	{
		get { return fHPRecovery; }
		set { fHPRecovery = value / 10000f; }
	}
	public int OptionPoint_1;
	public int OptionPoint_2;
	private float fSupportTime;
	/// <summary>
	/// Divided by 100, so 300 becomes 3.
	/// </summary>
	public float SupportTime
	{
		get { return fSupportTime; }
		set { fSupportTime = value / 100f; }
	}

	public int CoolTime;

	private float fDistance;
	/// <summary>
	/// Divided by 100, so a column value of 350 becomes 3.5.
	/// </summary>
	public float Distance
	{
		get { return fDistance; }
		set { fDistance = value / 100f; }
	}
	
	public int GradeLevelLimit;
	public int DamagePlus;

	public int Grade;
	public int UseHeart_1;
	public int UpSkillID_1;

	public int GetHeart;

	/// <summary>
	/// The scaled properties are assigned through their setters, so each integer column is divided
	/// exactly once as it is read.
	/// </summary>
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		Distance = table.GetInt (index, "Distance");
		MissileDistance = table.GetInt (index, "MissileDistance");
		DamageRate = table.GetInt (index, "DamageRate");
		HPRecovery = table.GetInt (index, "HPRecovery");
		OptionPoint_1 = table.GetInt (index, "OptionPoint_1");
		OptionPoint_2 = table.GetInt (index, "OptionPoint_2");
		SupportTime = table.GetInt (index, "SupportTime");
		CoolTime = table.GetInt (index, "CoolTime");
		ToolTip = table.GetString(index, "ToolTip");
		Grade = table.GetInt(index, "Grade");
		UPText_1 = table.GetString(index, "UPText_1");
		UseHeart_1 = table.GetInt(index, "UseHeart_1");
		UpSkillID_1 = table.GetInt(index, "UpSkillID_1");
		GradeLevelLimit = table.GetInt(index, "GradeLevelLimit");
		DamagePlus = table.GetInt(index, "DamagePlus");
		GetHeart = table.GetInt(index, "GetHeart");
		BuffTip = table.GetString(index, "BuffTip");
	}

}
