/*
 * Holds one base skill row. ReadInfo reads the identity, animation, targeting, missile, option
 * type and begin-skill columns, and parses the type columns into enums regardless of case. Range
 * and MissileSpeed are divided by 100 when set. Distance, MissileDistance, HPRecovery,
 * SupportTime, cool time, damage, grade, option points and upgrade fields are not read here;
 * SkillTable.GetProperty fills them from SkillLevelTableData. GetOptionPointWithType adds up the
 * option points whose type matches.
 */
using UnityEngine;
using System;

public class SkillTableData : TableInfo
{
	public int ID;

	public string name = string.Empty;
	public string nameType;
	public string Name
	{
		get { return name; }
	}
	public string NameType
	{
		get { return nameType; }
	}

	public int AnimationNumber;
	public int SkillKind;

	public SkillType SkillType;

	public SkillTargetType TargetType;

	public int StartType;
	
	public int UseAttack;
	public int UseBuff;

	public string MissileEffectCode = string.Empty;
	public string IconNO = string.Empty;
	public string ToolTip = string.Empty;
	public string BuffTip = string.Empty;
	public string SimpleIcon = string.Empty;
	public string UPIcon_1 = string.Empty;
	public string UPIcon_2 = string.Empty;
	public string UPText_1 = string.Empty;
	public string UPText_2 = string.Empty;

	private float fDistance;
	/// <summary>
	/// Stored without scaling, unlike SkillLevelTableData.Distance. The value
	/// SkillTable.GetProperty writes here has already been divided by 100.
	/// </summary>
	public float Distance
	{
		get { return fDistance; }
		set { fDistance = value; }
	}

	private float fRange;
	/// <summary>
	/// Divided by 100 when set, so a Range column of 150 becomes 1.5.
	/// </summary>
	public float Range
	{
		get { return fRange; }
		set { fRange = value / 100f; }
	}

	public MissileTypeEnum MissileType;

	private float fMissileDistance;
	
	/// <summary>
	/// Stored as given. GetProperty copies it in from the level row, where it was already divided
	/// by 100.
	/// </summary>
	public float MissileDistance
	{
		get { return fMissileDistance; }
		set { fMissileDistance = value; }
	}

	private float fMissileSpeed;
	
	/// <summary>
	/// Divided by 100 when set, so 1200 becomes 12.
	/// </summary>
	public float MissileSpeed
	{
		get { return fMissileSpeed; }
		set { fMissileSpeed = value / 100f; }
	}


	public int TargetNo;    
	public int DamageRate;
	public int DamagePlus;
	
	private float fHPRecovery;
	/// <summary>
	/// Stored as given. Values copied from the level table have already been divided by 10000.
	/// </summary>
	public float HPRecovery
	{
		get { return fHPRecovery; }
		set { fHPRecovery = value; }
	}
	
	public int SkillNo;
	public int DotTime;

	public int OptionRate;

	/// <summary>
	/// Two type and point pairs. ReadInfo sets the types, and the points come from the level row.
	/// </summary>
	public OptionTypeEnum OptionType_1;
	public int OptionPoint_1;
	public OptionTypeEnum OptionType_2;
	public int OptionPoint_2;

	private float fSupportTime;
	public float SupportTime
	{
		get { return fSupportTime; }
		// Stored as given. The level row has already divided it by 100.
		set { fSupportTime = value; }
	}

	public HeroBeginSkillTypeEnum BeginSkillType;
	public int BeginSkillNo;
	public int BeginSkillNote;

	public MobBeginSkillTypeEnum MobBeginSkillType;
	public int MobBeginSkillNo;
	public int MobBeginSkillNote;
	
	public int CoolTime;

	public bool UseHitAny;
	public int AttackSpeed;
	
	public EffectID StateEffectID;
	public EffectID BuffEffectCode;
	public string ApplyEffectCode;

	public EffectID HitEffectID;

	public int Grade;
	public int UseHeart_1;
	public int UseHeart_2;
	
	public int UpSkillID_1;
	public int UpSkillID_2;

	/// <summary>
	/// Adds the point of every slot whose type equals optionType. With types (A, A) and points (5,
	/// 3) it returns 8; with types (A, B) and a query for B it returns 3; with no match it returns
	/// 0. ReadInfo does not set the points, so they hold only what was assigned to them after
	/// reading.
	/// </summary>
	public int GetOptionPointWithType( OptionTypeEnum optionType )
	{
		int value = 0;

		if( OptionType_1 == optionType )
		{
			value += OptionPoint_1;
		}

		if( OptionType_2 == optionType )
		{
			value += OptionPoint_2;
		}

		return value;
	}

	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		name = table.GetString(index, "Name");
		nameType = table.GetString(index, "NameType");
		AnimationNumber = table.GetInt (index, "AnimationNumber");
		SkillKind = table.GetInt (index, "SkillKind");

		// Enum.Parse throws on an empty cell or an unknown name. Each enum column in this method
		// must therefore hold a member name, in any letter case.
		SkillType = (SkillType)System.Enum.Parse(typeof(SkillType), table.GetString(index, "SkillType"), true);

		TargetType = (SkillTargetType)System.Enum.Parse(typeof(SkillTargetType), table.GetString(index, "TargetType"), true);

		StartType = table.GetInt (index, "StartType");
		UseAttack = table.GetInt (index, "UseAttack");
		UseBuff = table.GetInt (index, "UseBuff");
		Range = table.GetInt (index, "Range");

		MissileType = (MissileTypeEnum)System.Enum.Parse(typeof(MissileTypeEnum), table.GetString(index, "MissileType"), true);
		MissileSpeed = table.GetInt(index, "MissileSpeed");
		MissileEffectCode = table.GetString(index, "MissileEffectCode");
		TargetNo = table.GetInt(index, "TargetNo");
		SkillNo = table.GetInt(index, "SkillNo");
		DotTime = table.GetInt (index, "DotTime");
		OptionRate = table.GetInt (index, "OptionRate");
		OptionType_1 = (OptionTypeEnum)System.Enum.Parse(typeof(OptionTypeEnum), table.GetString(index, "OptionType_1"), true);
		OptionType_2 = (OptionTypeEnum)System.Enum.Parse(typeof(OptionTypeEnum), table.GetString(index, "OptionType_2"), true);
		BeginSkillType = (HeroBeginSkillTypeEnum)System.Enum.Parse(typeof(HeroBeginSkillTypeEnum), table.GetString(index, "BeginSkillType"), true);
		BeginSkillNo = table.GetInt (index, "BeginSkillNo");
		BeginSkillNote = table.GetInt (index, "BeginSkillNote");
		MobBeginSkillType = (MobBeginSkillTypeEnum)System.Enum.Parse(typeof(MobBeginSkillTypeEnum), table.GetString(index, "MobBeginSkillType"), true);
		MobBeginSkillNo = table.GetInt (index, "MobBeginSkillNo");
		MobBeginSkillNote = table.GetInt (index, "MobBeginSkillNote");
		// Non-zero means true.
		UseHitAny = System.Convert.ToBoolean(table.GetInt(index, "UseHitAny"));
		IconNO = table.GetString(index, "IconNO");
		AttackSpeed = table.GetInt (index, "AttackSpeed");
		SimpleIcon = table.GetString(index, "SimpleIcon");
		HitEffectID = (EffectID)System.Enum.Parse(typeof(EffectID), table.GetString(index, "HitEffectID"), true);
		UPIcon_1 = table.GetString (index, "UPIcon_1");
		UPIcon_2 = table.GetString (index, "UPIcon_2");
		ApplyEffectCode = table.GetString(index, "ApplyEffectCode");
		BuffEffectCode = (EffectID)System.Enum.Parse(typeof(EffectID), table.GetString(index, "BuffEffectCode"), true);
	}

}
