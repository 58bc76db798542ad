/*
 * Holds one hero row read from a text data table and derives display strings from it. ReadInfo
 * takes a table and a row index and copies each field from its named column, scaling the speed,
 * dash and sight columns through their property setters. Name, HeroTypeToString and
 * GetGradeSpriteName then build UI text or a sprite name from the loaded HeroType, AttackType and
 * Colour, using the message table and the global table.
 */
using UnityEngine;

public class HeroTableData : TableInfo
{
	public int		ID					= 0;
	public string	name				= "";
	public int		PublicNotice		= 0;
	public string 	DataCode			= "";
	public int 		HeroType			= 0;
	public int 		HeroGroup			= 0;
	public int 		Grade				= 0;

	/// <summary>
	/// Backing fields for RunSpeed, DashDistance and DashSpeed; they hold the column value already
	/// divided by 100 and are written only through the setters below.
	/// </summary>
	private float 	fRunSpeed			= 0;
	private float 	fDashDistance		= 0;
	private float 	fDashSpeed			= 0;

	public int 	Attack					= 0;
	public int 	Defence					= 0;
	public int 	HP						= 0;
	public int 	EnchantRate				= 0;
	public int 	BaseAttackRate			= 0;
	public int 	Category				= 0;

	//-- 스킬 관련 데이타.
	public int		SkillCount			= 0;

	/// <summary>
	/// Two-slot array behind the BaseAttackID_1 and BaseAttackID_2 properties, so code can use
	/// either the indexed form or the per-column names; only indexes 0 and 1 exist.
	/// </summary>
	public int[]	BaseAttackID		= new int[2];
	public int		BaseAttackID_1		{ 
		get{ return BaseAttackID[0];}
		set{ BaseAttackID[0] = value;} }
	public int		BaseAttackID_2		{
		get{ return BaseAttackID[1]; }
		set{ BaseAttackID[1] = value;} }



	/// <summary>
	/// Four-slot array behind SkillID_1 through SkillID_4; ReadInfo fills it through those
	/// properties, one column per slot.
	/// </summary>
	public int[]	SkillID				= new int[4];
	public int		SkillID_1			{
		get{ return SkillID[0]; }
		set{ SkillID[0] = value;}}
	public int		SkillID_2			{
		get{ return SkillID[1];}
		set{ SkillID[1] = value;}}
	public int		SkillID_3			{
		get{ return SkillID[2];}
		set{ SkillID[2] = value;}}
	public int		SkillID_4			{
		get{ return SkillID[3];}
		set{ SkillID[3] = value;}}

	public string		SkillName_1	   	= "";
	public string		SkillName_2	   	= "";
	public string		SkillName_3	   	= "";
	public string		SkillName_4	   	= "";
	//-- 스킬 관련끝.

	public int 		HeroUpExp			= 0;

	public int 		SkillGCooltime		= 0;
	public int 		RandomDamageRate	= 0;
	public int 		CriticalRate		= 0;
	public int 		CriticalDamage		= 0;
	public int 		HPRecover			= 0;
	public int 		RecoverTime			= 0;
	public int 		ChangeCoolTime		= 0;
	public int 		AttributeType		= 0;
	public int 		MaxUpgrade			= 0;
	public int 		SellItem			= 0;
	public int 		SellItemCount		= 0;
	public int 		FxScale				= 0;
	public int 		IsCollision	 		= 0;
	public int 		ColliderSize		= 0;
	public string 	IconID				= "";
	public string 	Tooltip				= "";
	public string	DamageSound			= "";
	public CommonInfoUI.GetWayEnum GetWay;


	/// <summary>
	/// Wraps the raw name in a color prefix from HeroGradeColor for this hero's Colour and a
	/// trailing "[-]" closing tag, whatever HeroType is, so the result is markup and not the plain
	/// name. The setter stores its value unwrapped, so reading it back gives the wrapped form.
	/// </summary>
	public string 	Name				
	{ 
		get
		{
			string heroname = name;
			if(HeroType != 4 &&  HeroType != 3)
			{
				heroname = string.Format( "{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(Colour), heroname);
			}
			else
			{
				heroname = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(Colour) ,heroname);
			}
			return heroname;
		}
		set{ name = value; }	// set은 혹시몰라 만들어둠.
	}
	
	/// <summary>
	/// Builds a localized label as a range prefix plus a type suffix. AttackType 1 selects the
	/// AttackDistance_1 message and any other value selects AttackDistance_2, then HeroType 0 to 4
	/// appends its type message. For example, AttackType 1 with HeroType 2 gives the
	/// AttackDistance_1 text followed by the SupportType text.
	/// </summary>
	public string	HeroTypeToString
	{
		get
		{
			string typeText = string.Empty;

            if (AttackType == 1)
                typeText = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_1");
            else
                typeText = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_2");

			switch(HeroType) 
			{
			case 0: // attack
				typeText += InGameMessageTable.GetPropertyFromLanguage("AttackType");
				break;
			case 1: // defense
				typeText += InGameMessageTable.GetPropertyFromLanguage("DefenseType");
				break;
			case 2: // Suppoer
				typeText += InGameMessageTable.GetPropertyFromLanguage("SupportType");
				break;
			case 3:
				typeText += InGameMessageTable.GetPropertyFromLanguage("MaterialType");
				break;
			case 4:
				typeText += InGameMessageTable.GetPropertyFromLanguage("IntensityType");
				break;
			// An unknown HeroType discards the range prefix already built, so the caller gets an
			// empty string and a log line.
			default:
				typeText = string.Empty;
				Debug.Log(string.Format("There is No Herotype of [{0}]", HeroType));
				break;
			}
			return typeText;
		}
	}
	
	public int	soulid1					= 0;
	public int	soulid2					= 0;
	public int	soulnum1				= 0;
	public int	soulnum2				= 0;

	/// <summary>
	/// Each setter divides by 100 while its getter returns the stored value, so ReadInfo passing a
	/// column value of 250 yields 2.5f. Assigning a getter's result back through the setter divides
	/// again, turning 2.5 into 0.025.
	/// </summary>
	public float RunSpeed
	{
		get{ return fRunSpeed; }
		set{ fRunSpeed = value / 100f;}
	}
	public float DashDistance
	{
		get{ return fDashDistance; }
		set{ fDashDistance = value / 100f; }
	}
	public float DashSpeed
	{
		get{ return fDashSpeed; }
		set{ fDashSpeed = value / 100f; }
	}

	public string	Motto				= null;
	public string	Title				= "";
	public string	ToolTip				= "";

	public int[]	DropOutId			= new int[5];
	public string[] DropOutName			= new string[5];

	public int		MinMaxEvolution	   	= 0;

	//-- 시야거리 관련
	public float 	fSightDistance		= 0;
	/// <summary>
	/// Uses the same divide-by-100 setter as the speed properties; a SightDistance column of 1200
	/// is stored as 12.
	/// </summary>
	public  float	SightDistance
	{
		get{ return fSightDistance; }
		set{ fSightDistance = value / 100f;}
	}
	//-- 시야거리 관련 끝.
	//-- 분해 관련
	public int		ResolvefragmentID1		= 0;
	public int		ResolvefragmentCount1	= 0;
	public int		ResolvefragmentID2		= 0;
	public int		ResolvefragmentCount2	= 0;
	//-- 분해 관련 끝.
	//--히어로도감, 호감도 그룹.
	public int      BookGroup              = 0;
    //--히어로도감, 호감도 그룹끝.
    //--전장 히어로 색상 지정.
    public int      HeroColour             = 0;
    public string[] EffectList = null;
    public string[] SoundList = null;

	/// <summary>
	/// Five fetter IDs, filled from columns Fetter1 to Fetter5 in ReadInfo.
	/// </summary>
	public int[]	Fetters				= new int[5];
    public int Quality = 0;
	public int Colour = 0;
    public string Race = null;
	public int AttackType = 0;
    public int EnhanceNeedItem = 0;
    public int EnhanceReturnItem = 0;
    public int MaxBreak = 0;
    public int StarAtkPlus = 0;
    public int StarAtkRate = 0;
    public int StarDefencePlus = 0;
    public int StarDefenceRate = 0;
    public int StarHPPlus = 0;
    public int StarHPRate = 0;
	/// <summary>
	/// Starts at -1 rather than 0 until ReadInfo copies the MaxLevel column.
	/// </summary>
	public int MaxLevel				= -1;

    /// <summary>
    /// Fills this instance from the given row of the table, one named column per field. The int
    /// columns for RunSpeed, DashDistance, DashSpeed and SightDistance go through their properties
    /// and are stored scaled by 1/100. Both Tooltip and ToolTip are read from the "Tooltip" column.
    /// </summary>
    public override void ReadInfo(TextDataTable table, int index)
	{
		ID 					= table.GetInt(index 		, "ID");
		name 				= table.GetString(index 	, "Name");
		PublicNotice		= table.GetInt(index 		, "PublicNotice");
		DataCode			= table.GetString(index 	, "DataCode");
		HeroType			= table.GetInt(index 		, "HeroType");
		HeroGroup			= table.GetInt(index 		, "HeroGroup");
		Grade				= table.GetInt(index 		, "Grade");
		RunSpeed			= table.GetInt(index 		, "RunSpeed");
		DashDistance		= table.GetInt(index 		, "DashDistance");
		DashSpeed			= table.GetInt(index 		, "DashSpeed");
		Attack				= table.GetInt(index 		, "Attack");
		Defence				= table.GetInt(index 		, "Defence");
		HP					= table.GetInt(index 		, "HP");
		EnchantRate			= table.GetInt(index 		, "EnchantRate");
		HeroUpExp 			= table.GetInt(index 		, "HeroUpExp");

		BaseAttackRate		= table.GetInt(index 		, "BaseAttackRate");
		BaseAttackID_1		= table.GetInt(index 		, "BaseAttackID_1");
		BaseAttackID_2		= table.GetInt(index 		, "BaseAttackID_2");
		SkillCount			= table.GetInt(index 		, "SkillCount");

		SkillID_1			= table.GetInt(index 		, "SkillID_1");
		SkillID_2			= table.GetInt(index 		, "SkillID_2");
		SkillID_3			= table.GetInt(index 		, "SkillID_3");
		SkillID_4			= table.GetInt(index 		, "SkillID_4");


		SkillName_1			= table.GetString(index 	, "SkillName_1");
		SkillName_2			= table.GetString(index 	, "SkillName_2");
		SkillName_3			= table.GetString(index 	, "SkillName_3");
		SkillName_4			= table.GetString(index 	, "SkillName_4");


		SkillGCooltime		= table.GetInt(index 		, "SkillGCooltime");
		RandomDamageRate	= table.GetInt(index 		, "RandomDamageRate");
		CriticalRate		= table.GetInt(index 		, "CriticalRate");
		CriticalDamage		= table.GetInt(index 		, "CriticalDamage");
		HPRecover			= table.GetInt(index 		, "HPRecover");
		RecoverTime			= table.GetInt(index 		, "RecoverTime");
		ChangeCoolTime		= table.GetInt(index 		, "ChangeCoolTime");
		AttributeType		= table.GetInt(index 		, "AttributeType");
		MaxUpgrade			= table.GetInt(index 		, "MaxUpgrade");
		SellItem			= table.GetInt(index 		, "SellItem");
		SellItemCount		= table.GetInt(index 		, "SellItemCount");
		FxScale				= table.GetInt(index 		, "FxScale");
		IsCollision			= table.GetInt(index 		, "IsCollision");
		ColliderSize		= table.GetInt(index 		, "ColliderSize");
		IconID				= table.GetString(index 	, "IconID");
		Tooltip				= table.GetString(index 	, "Tooltip");
		DamageSound			= table.GetString(index 	, "DamageSound");

		// Enum.Parse ignores case here and throws if the GetWay cell names no member of
		// GetWayEnum, which stops the rest of this row from being read.
		GetWay=(CommonInfoUI.GetWayEnum)System.Enum.Parse(typeof(CommonInfoUI.GetWayEnum), table.GetString(index, "GetWay"), true);
		Title				= table.GetString(index 	, "Title");
		ToolTip				= table.GetString(index 	, "Tooltip");

		soulid1				= table.GetInt(index 		, "Soulid1");
		soulid2				= table.GetInt(index 		, "Soulid2");
		soulnum1			= table.GetInt(index 		, "Soulnum1");
		soulnum2			= table.GetInt(index 		, "Soulnum2");
		Motto				= table.GetString(index 	, "Motto");

		DropOutId[0]		= table.GetInt(index 		, "DropOutID1");
		DropOutId[1]		= table.GetInt(index 		, "DropOutID2");
		DropOutId[2]		= table.GetInt(index 		, "DropOutID3");
		DropOutId[3]		= table.GetInt(index 		, "DropOutID4");
		DropOutId[4]		= table.GetInt(index 		, "DropOutID5");

		DropOutName[0]		= table.GetString(index 	, "DropOutName1");
		DropOutName[1]		= table.GetString(index 	, "DropOutName2");
		DropOutName[2]		= table.GetString(index 	, "DropOutName3");
		DropOutName[3]		= table.GetString(index 	, "DropOutName4");
		DropOutName[4]		= table.GetString(index 	, "DropOutName5");

		MinMaxEvolution		= table.GetInt(index 		, "MinMaxEvolution");
		SightDistance		= table.GetInt(index 		, "SightDistance");
		ResolvefragmentID1	= table.GetInt(index 		, "ResolvefragmentID1");
		ResolvefragmentCount1= table.GetInt(index 		, "ResolvefragmentCount1");
		ResolvefragmentID2	= table.GetInt(index 		, "ResolvefragmentID2");
		ResolvefragmentCount2= table.GetInt(index 		, "ResolvefragmentCount2");
		BookGroup			= table.GetInt(index 		, "BookGroup");
		HeroColour			= table.GetInt(index 		, "HeroColour");
		// The EffectList and SoundList cells use "0" for none, which leaves the arrays null; any
		// other text is split on '|', so "a|b" becomes two entries.
		string strEffectList= table.GetString(index 	, "EffectList");
		string strSoundList	= table.GetString(index 	, "SoundList");
		if (!strEffectList.Equals("0"))
		{
			EffectList = strEffectList.Split(new char[] { '|' });
		}

		if (!strSoundList.Equals("0"))
		{
			SoundList = strSoundList.Split(new char[] { '|' });
		}

		Fetters[0]		= table.GetInt(index 		, "Fetter1");
		Fetters[1]		= table.GetInt(index 		, "Fetter2");
		Fetters[2]		= table.GetInt(index 		, "Fetter3");
		Fetters[3]		= table.GetInt(index 		, "Fetter4");
		Fetters[4]		= table.GetInt(index 		, "Fetter5");
        Quality = table.GetInt(index, "Quality");
		Colour = table.GetInt(index, "Colour");
        // This column name is lower-case, unlike the other columns read here.
        Race = table.GetString(index, "race");
		AttackType = table.GetInt(index, "AttackType");
		Category		= table.GetInt(index		, "Category");
        EnhanceNeedItem = table.GetInt(index, "EnhanceNeedItem");
        EnhanceReturnItem = table.GetInt(index, "EnhanceReturnItem");
		MaxLevel 		= table.GetInt(index 		, "MaxLevel");
		MaxBreak        = table.GetInt(index, "MaxBreak");
        StarAtkPlus = table.GetInt(index, "StarAtkPlus");
        StarAtkRate = table.GetInt(index, "StarAtkRate");
        StarDefencePlus = table.GetInt(index, "StarDefencePlus");
        StarDefenceRate = table.GetInt(index, "StarDefenceRate");
        StarHPPlus = table.GetInt(index, "StarHPPlus");
        StarHPRate = table.GetInt(index, "StarHPRate");
	}

    public string GetGradeSpriteName()
    {
        // "ItemEnchantLine1"
        string spriteName = string.Empty;
        int itemEnchantLine = 0;
        switch (Colour)
        {
            case 1: itemEnchantLine = 0; break;
            case 2: itemEnchantLine = 1; break;
            case 3: itemEnchantLine = 2; break;
            case 4: itemEnchantLine = 5; break;
            case 5: itemEnchantLine = 3; break;
            default: itemEnchantLine = 4; break;
        }

        GlobalTableData globalTable = Table<GlobalTableData>.GetProperty("ItemEnchantLine" + itemEnchantLine);

        if (globalTable != null
            && !string.IsNullOrEmpty(globalTable.StringNote))
        {
            spriteName = globalTable.StringNote;
        }

        return spriteName;
    }
 
}
