/*
 * Holds one monster row read from a text data table. ReadInfo is given a table and a row index and
 * copies each column into the field of the same name. Numbered properties such as BaseAttackID_1
 * or SkillID_3 read and write slots of fixed-size arrays. Some columns are converted as they are
 * read: sight distance is divided by 100, the appear type is parsed into an enum, and space- or
 * comma-separated text is split into arrays.
 */
using UnityEngine;

public class MonsterTableData : TableInfo
{
	public int ID;
	public string name = string.Empty;
	public string DataCode = string.Empty;
	public string IconID = string.Empty;
	public int Level;
	public int MonsterType;
	public int BuildingType;
	public string Name
	{
		get { return name; }
	}
	
	//시야 거리
	public float fSightDistance;
	
	public float SightDistance
	{
		get { return fSightDistance; }
		// The setter divides by 100, so writing 250 reads back as 2.5. Assigning the getter's
		// result back through this setter would divide it a second time.
		set { fSightDistance = value / 100f; }
	}
	
	public int DieType;
	public int RoutingTime;
	public int RunSpeed;
	public int DashSpace;
	public int DashSpeed;
	
	public int Attack;
	public int Defense;
	public int HP;
	public int BaseAttackRate;
	
	/// <summary>
	/// Backing store for BaseAttackID_1 and BaseAttackID_2. Its length of 2 limits those properties
	/// to indexes 0 and 1.
	/// </summary>
	public int[] BaseAttackID = new int[2];
	
	public int BaseAttackID_1
	{
		get { return BaseAttackID[0]; }
		set { BaseAttackID[0] = value; }
	}
	
	public int BaseAttackID_2
	{
		get { return BaseAttackID[1]; }
		set { BaseAttackID[1] = value; }
	}
	
	public int SkillCount;
	/// <summary>
	/// Backing store for SkillID_1 to SkillID_4 at indexes 0 to 3. SkillCount is read separately
	/// and is not checked against this length.
	/// </summary>
	public int[] SkillID = new int[4];
	
	public int SkillID_1
	{
		get { return SkillID[0]; }
		set { SkillID[0] = value; }
	}
	
	public int SkillID_2
	{
		get { return SkillID[1]; }
		set { SkillID[1] = value; }
	}
	
	public int SkillID_3
	{
		get { return SkillID[2]; }
		set { SkillID[2] = value; }
	}
	
	public int SkillID_4
	{
		get { return SkillID[3]; }
		set { SkillID[3] = value; }
	}
	
	public string SkillName_1 = string.Empty;
	public string SkillName_2 = string.Empty;
	public string SkillName_3 = string.Empty;
	public string SkillName_4 = string.Empty;
	
	public int RandomDamageRate;
	public int CriticalRate;
	public int CriticalDamage;
	
	public int StiffTime;
	public int FxScale;
	public int IsCollision;
	public int ColliderSize;
	public int HPGauge;
	
	public int DropItemRate;
	public int DropItemID;
	
	public AppearTypeEnum AppearType;
	
	/// <summary>
	/// Stays null unless the AppearNote column holds text.
	/// </summary>
	public int[] AppearNote;
	
	public int AppearDelay;
	
	public int SkillGCooltime;
	
	public string DamageSound = string.Empty;
	
	public int ResponCount;
	public int ResponTime;
	
	public int Exp;
	public int DropGold;
	
	public int AttributeID;
	
	/// <summary>
	/// Each stays null when its column is exactly "0".
	/// </summary>
	public string[] EffectList;
	public string[] SoundList;
	
	/// <summary>
	/// Reads row index of the table, looking up every value by its column header name.
	/// </summary>
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		name = table.GetString(index, "Name");
		DataCode = table.GetString(index, "DataCode");
		IconID = table.GetString(index, "IconID");
		
		Level = table.GetInt(index, "Level");
		MonsterType = table.GetInt(index, "MonsterType");
		BuildingType = table.GetInt(index, "BuildingType");
		
		// Goes through the SightDistance setter, so a column value of 500 is stored as 5.
		SightDistance = table.GetFloat(index, "SightDistance");
		
		RunSpeed = table.GetInt(index, "RunSpeed");
		Attack = table.GetInt(index, "Attack");
		Defense = table.GetInt(index, "Defense");
		HP = table.GetInt(index, "HP");
		BaseAttackRate = table.GetInt(index, "BaseAttackRate");
		BaseAttackID_1 = table.GetInt(index, "BaseAttackID_1");
		BaseAttackID_2 = table.GetInt(index, "BaseAttackID_2");
		SkillCount = table.GetInt(index, "SkillCount");
		SkillID_1 = table.GetInt(index, "SkillID_1");
		SkillID_2 = table.GetInt(index, "SkillID_2");
		SkillID_3 = table.GetInt(index, "SkillID_3");
		SkillID_4 = table.GetInt(index, "SkillID_4");
		
		RandomDamageRate = table.GetInt(index, "RandomDamageRate");
		CriticalRate = table.GetInt(index, "CriticalRate");
		CriticalDamage = table.GetInt(index, "CriticalDamage");
		
		StiffTime = table.GetInt(index, "StiffTime");
		FxScale = table.GetInt(index, "FxScale");
		IsCollision = table.GetInt(index, "IsCollision");
		ColliderSize = table.GetInt(index, "ColliderSize");
		// An empty cell leaves AppearType at its default value. Any other text is matched to an
		// enum name regardless of case, and Enum.Parse throws if the name is not a member.
		string appearType = table.GetString(index, "AppearType");
		if(!string.IsNullOrEmpty(appearType))
		{
			AppearType = (AppearTypeEnum)System.Enum.Parse(typeof(AppearTypeEnum), appearType, true);
		}
		// The text is split on single spaces and each piece is converted with Convert.ToInt32, so
		// "3 7 12" gives {3, 7, 12}. A doubled space produces an empty piece, and Convert.ToInt32
		// throws a FormatException on it.
		string appearNote = table.GetString(index, "AppearNote");
		if(appearNote.Length > 0)
		{
			string[] appearNoteList = appearNote.Split(' ');
			if(appearNoteList.Length > 0)
			{
				AppearNote = new int[appearNoteList.Length];
				for(int i = 0; i < appearNoteList.Length; i++)
				{
					AppearNote[i] = System.Convert.ToInt32(appearNoteList[i]);
				}
			}
		}
		AppearDelay = table.GetInt(index, "AppearDelay");
		SkillGCooltime = table.GetInt(index, "SkillGCooltime");
		
		ResponCount = table.GetInt(index, "ResponCount");
		ResponTime = table.GetInt(index, "ResponTime");
		
		Exp = table.GetInt(index, "Exp");
		DropGold = table.GetInt(index, "DropGold");
		
		DamageSound = table.GetString(index, "DamageSound");
		
		AttributeID = table.GetInt(index, "AttributeID");
		string effectList = table.GetString(index, "EffectList");
		string soundList = table.GetString(index, "SoundList");

		// Any value other than "0" is split on commas without trimming, so "x,y" gives two entries
		// and "x, y" keeps the leading space on the second.
		if(!effectList.Equals("0"))
			EffectList = effectList.Split(',');
		if(!soundList.Equals("0"))
			SoundList = soundList.Split(',');
	}

}
