/*
 * Holds one item row read from a text data table, plus helpers that derive option values, frame
 * sprite names and bag membership from it. ReadInfo fills the fields from named columns, parsing
 * enum names without regard to case and resolving each option type to its OptionTable entry.
 * GetOptionPointWithType scales a value using the EquipUpAttributeTable row for an enchant level,
 * and GetGradeSpriteName maps ItemColour to a sprite name from the global table.
 */
using UnityEngine;
using System.Collections.Generic;


public class ItemTableData : TableInfo
{
	public int 			ID						= 0;
	public ItemTypeEnum ItemType;
	public string 		name					= string.Empty;
	public int 			Grade					= 0;
	public int			ItemGrade				= 0;
	public int			UseItem					= 0;
	public int			Stack					= 0;		// 최대 누적가능갯수. (1이면 누적불가능)
	public string 		IconID					= string.Empty;
	public string 		IconBackID				= string.Empty;
	public int			SellItem				= 0;
	public int			SellItemNO				= 0;
	public int			OptionNO				= 0;

	/// <summary>
	/// Six option slots, indexed in step with OptionData and OptionPoint; a slot whose OptionType
	/// column is empty keeps the enum default and a null OptionData entry.
	/// </summary>
	public OptionTypeEnum[] OptionType			= new OptionTypeEnum[6];
	public OptionTableData[] OptionData			= new OptionTableData[6];

    /// <summary>
    /// Filled only when the first option is kWeek_Acquire; in that case it takes the place of
    /// OptionPoint[0], which stays 0.
    /// </summary>
    public Dictionary<int, int> OptionPointDic_1 = new Dictionary<int, int>();
    public int[] OptionPoint                = new int[6];
    string OptionPointString_1 = null;
    /// <summary>
    /// Sized for 21 entries, while ReadInfo fills only the first four, from GetWay1 to GetWay4.
    /// </summary>
    public int[] GetWay                     = new int[21];

	public int			EquipUpExp				= 0;
	public int			MaxUpgrade				= 0;
	public int			Atlas					= 0;
	public int			UseLevel				= 0;

	public int			ItemColour				= 0;
	public TownObjectTypeEnum	TownObjectType;

	public int			EquipType				= 0;
	public string 		Note					= null;
	
	public int			SupportType				= 0;

	public int			MissionCheck			= 0;
	public int			SupportTime				= 0;
	public int			SkillID					= 0;
	public string 		SkillName				= string.Empty;	
	public int			SkillGaugeTime			= 0;

	public int			GetGaugeTime			= 0;
	public int			GetGaugeDie				= 0;
	public int			MaxGauge				= 0;
	
	public string		BuffEffectCode			= string.Empty;
	
	public int			MixPoint				= 0;
	public int			DivestID				= 0;
	public int			DivestCount				= 0;

	public string		ToolTip					= string.Empty;

	public int			AttributeID				= 0;
	public int			UpStepID				= 0;

	public int			GroupID					= 0;
	
	// ITEM_TYPE_DRAW_EQUIP 에 해당하는 정보
	public EquipPosEnum	eEquipPos;

	public int			SetID					= 0;
	public int			SetCount				= 0;
	public OptionTypeEnum[] SetOptionType		= new OptionTypeEnum[3];
	public int[] 		SetOptionPoint			= new int[3];


	public string Name
	{
		get { return name; }
	}

	/// <summary>
	/// Starts from optionValue and, for any type other than kNONE_OPTION, applies each matching
	/// entry of the enchant level's attribute row in order: a nonzero rate multiplies by
	/// rate/10000, then a nonzero plus is added. For example, value 100 with rate 12000 and plus 50
	/// gives 100 × 1.2 + 50 = 170. The int cast truncates toward zero, and kNONE_OPTION returns
	/// optionValue unchanged.
	/// </summary>
	public int GetOptionPointWithType(OptionTypeEnum optionType, int optionValue, int enchant)
	{
		float fPoint = 0f;

		fPoint += optionValue;

		if (optionType != OptionTypeEnum.kNONE_OPTION)
		{
			EquipUpAttributeTableData attributeInfo = EquipUpAttributeTable.GetProperty(enchant);

			for (int i = 0; i < attributeInfo.eOptionType.Length; ++i)
			{
				if (attributeInfo.eOptionType[i] == optionType)
				{
					if (attributeInfo.nOptionRate[i] != 0f)
						fPoint *= (attributeInfo.nOptionRate[i] / 10000f);

					if (attributeInfo.nOptionPlus[i] != 0f)
						fPoint += attributeInfo.nOptionPlus[i];
				}
			}
		}

        return (int)fPoint;
	}

	/// <summary>
	/// Any nonzero AtlasType column reads as true and zero reads as false.
	/// </summary>
	public bool AtlasType
	{
		get
		{
			return System.Convert.ToBoolean(Atlas);
		}
	}
	
	/// <summary>
	/// Fills this instance from the given row of the table. Enum columns are parsed by name without
	/// regard to case, and Enum.Parse throws on a name the enum lacks. OptionPoint_1 and
	/// OptionPoint_2 are read according to the option types parsed just before, so the option loop
	/// has to run first.
	/// </summary>
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID					= table.GetInt(index, "ID");
		name				= table.GetString(index, "Name");
		ItemType			= (ItemTypeEnum)System.Enum.Parse(typeof(ItemTypeEnum), table.GetString(index, "ItemType"), true);
		Grade				= table.GetInt(index, "Grade");
		ItemGrade			= table.GetInt(index, "ItemGrade");
		UseItem				= table.GetInt(index, "UseItem");
		Stack				= table.GetInt(index, "Stack");
		IconID				= table.GetString(index, "IconID");
		IconBackID			= table.GetString(index, "IconBackID");
		EquipUpExp			= table.GetInt(index, "EquipUpExp");
		MaxUpgrade			= table.GetInt(index, "MaxUpgrade");
		SellItem			= table.GetInt(index, "SellItem");
		SellItemNO			= table.GetInt(index, "SellItemNO");
		OptionNO			= table.GetInt(index, "OptionNO");

		Atlas				= table.GetInt(index, "AtlasType");
		UseLevel			= table.GetInt(index, "UseLevel");

		ItemColour			= table.GetInt(index, "ItemColour");
		TownObjectType		= (TownObjectTypeEnum)System.Enum.Parse(typeof(TownObjectTypeEnum), table.GetString(index, "TownObjectType"), true);

		string optionType	= null;

		EquipType			= table.GetInt(index, "EquipType");
		Note				= table.GetString(index, "Note");

		for (int i = 0; i < 6; ++i)
		{
			optionType		= table.GetString(index, "OptionType_" + (i + 1));

			if (!string.IsNullOrEmpty(optionType))
			{
				OptionType[i]	= (OptionTypeEnum)System.Enum.Parse(typeof(OptionTypeEnum), optionType, true);
				OptionData[i]	= OptionTable.GetPropertyFromOptionType(OptionType[i]);
			}
		}
		
        // For kWeek_Acquire the cell is a list of key:value pairs joined by '|', parsed only when
        // it is longer than four characters. Repeated keys add up, so "1:10|2:5|1:3" gives {1: 13,
        // 2: 5}; a cell of four characters or fewer leaves the dictionary empty.
        if (OptionType[0] == OptionTypeEnum.kWeek_Acquire)
        {
            OptionPointString_1 = table.GetString(index, "OptionPoint_1");
            if (OptionPointString_1.Length > 4)
            {
                string[] OptionPointStringArr = OptionPointString_1.Split('|');
                for (int i = 0; i < OptionPointStringArr.Length; i++)
                {
                    string[] OptionPointStringSplit = OptionPointStringArr[i].Split(':');
                    int key = int.Parse(OptionPointStringSplit[0]);
                    int value = int.Parse(OptionPointStringSplit[1]);
                    if (OptionPointDic_1.ContainsKey(key))
                    {
                        OptionPointDic_1[key] += value;
                    } else {
                        OptionPointDic_1.Add(key, value);
                    }
                }
            }
        }
        else
        {
            OptionPoint[0] = table.GetInt(index, "OptionPoint_1");
        }

        // When the second option is kGIFT_Time, the OptionPoint_2 column is not read and
        // OptionPoint[1] keeps its prior value, which is 0 on a new instance.
        if (OptionType[1] != OptionTypeEnum.kGIFT_Time)
        {
            OptionPoint[1] = table.GetInt(index, "OptionPoint_2");
        }
        OptionPoint[2] = table.GetInt(index, "OptionPoint_3");
        OptionPoint[3] = table.GetInt(index, "OptionPoint_4");
        OptionPoint[4] = table.GetInt(index, "OptionPoint_5");
        OptionPoint[5] = table.GetInt(index, "OptionPoint_6");

		SupportType			= table.GetInt(index, "SupportType");

		MissionCheck		= table.GetInt(index, "MissionCheck");
		SupportTime			= table.GetInt(index, "SupportTime");
		SkillID				= table.GetInt(index, "SkillID");
		SkillName			= table.GetString(index, "SkillName");

		SkillGaugeTime		= table.GetInt(index, "SkillGaugeTime");
		GetGaugeTime		= table.GetInt(index, "GetGaugeTime");
		GetGaugeDie			= table.GetInt(index, "GetGaugeDie");
		MaxGauge			= table.GetInt(index, "MaxGauge");
		
		BuffEffectCode		= table.GetString(index, "BuffEffectCode");
		
		MixPoint			= table.GetInt(index, "MixPoint");
		DivestID			= table.GetInt(index, "DivestID");
		DivestCount			= table.GetInt(index, "DivestCount");

		ToolTip				= table.GetString(index, "ToolTip");

		AttributeID			= table.GetInt(index, "AttributeID");
		UpStepID			= table.GetInt(index, "UpStepID");
		GroupID				= table.GetInt(index, "GroupID");

		GetWay[0]			= table.GetInt(index, "GetWay1");
		GetWay[1]			= table.GetInt(index, "GetWay2");
		GetWay[2]			= table.GetInt(index, "GetWay3");
		GetWay[3]			= table.GetInt(index, "GetWay4");

		// The EquipPosition column holds the enum's numeric value rather than its name, so it is
		// cast instead of parsed.
		eEquipPos			= (EquipPosEnum)table.GetInt(index, "EquipPosition");
		SetID				= table.GetInt(index, "SetID");
		SetCount			= table.GetInt(index, "SetCount");
        
        // Each set option column may be empty, which leaves that slot at the enum default.
        optionType = table.GetString(index, "SetOptionType_1");
        if (!string.IsNullOrEmpty(optionType))
        {
            SetOptionType[0] = (OptionTypeEnum)System.Enum.Parse(typeof(OptionTypeEnum), optionType, true);
        }

		optionType = table.GetString(index, "SetOptionType_2");
		if (!string.IsNullOrEmpty(optionType))
		{
			SetOptionType[1] = (OptionTypeEnum)System.Enum.Parse(typeof(OptionTypeEnum), optionType, true);
		}

		optionType = table.GetString(index, "SetOptionType_3");
		if (!string.IsNullOrEmpty(optionType))
		{
			SetOptionType[2] = (OptionTypeEnum)System.Enum.Parse(typeof(OptionTypeEnum), optionType, true);
		}

		SetOptionPoint[0]	= table.GetInt(index, "SetOptionPoint_1");
		SetOptionPoint[1]	= table.GetInt(index, "SetOptionPoint_2");
		SetOptionPoint[2]	= table.GetInt(index, "SetOptionPoint_3");
	}


	public string GetGradeSpriteName(bool hasAnotherEdge = false)
    {
        // "ItemEnchantLine1"
        string spriteName = string.Empty;
        int itemEnchantLine = 0;
        switch (ItemColour)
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

		if (hasAnotherEdge && this.ItemColour == 1)
			spriteName = string.Empty;

        return spriteName;
    }
 
	/// <summary>
	/// Returns true for the item types listed in either group of cases and false for any type not
	/// listed; both groups return the same value.
	/// </summary>
	public bool CheckInBag()
	{
		switch (ItemType)
		{
		case ItemTypeEnum.kWeapon:
		case ItemTypeEnum.kArmor:
		case ItemTypeEnum.kAccessory:
		case ItemTypeEnum.kDrawEquip:
		case ItemTypeEnum.kDrawHero:
		case ItemTypeEnum.kDrawPet:
		case ItemTypeEnum.kBuff:
		case ItemTypeEnum.kAttribute:
		case ItemTypeEnum.kDrawMaterial:
		case ItemTypeEnum.kEvolution:
		case ItemTypeEnum.kShield:
		case ItemTypeEnum.kExp:
			return true;

		case ItemTypeEnum.kUniversalFragment:
		case ItemTypeEnum.kHeroFragment:
		case ItemTypeEnum.kBuildMaterial:
		case ItemTypeEnum.kMopUp:
		case ItemTypeEnum.kPhysicalPower:
		case ItemTypeEnum.kGiftBag:
		case ItemTypeEnum.kNoFight:
		case ItemTypeEnum.kGuildCoin:
		case ItemTypeEnum.kGuildFeed:
		case ItemTypeEnum.KSpecialization:		// 전문화.
		case ItemTypeEnum.KSpecialScroll:		// 전문화 주문서.
		case ItemTypeEnum.kDrawItem:			// 아이템 상자
		case ItemTypeEnum.kEquipIntensify:
		case ItemTypeEnum.kAlterName:	// 닉네임 변경카드
		case ItemTypeEnum.kAlterGuildName:	//길드명 변경카드
		case ItemTypeEnum.StoreDraw:
		case ItemTypeEnum.HeroStrongStone:
		case ItemTypeEnum.kHeroInheritStone:
		case ItemTypeEnum.kZorbBox:
		case ItemTypeEnum.DragonRefresh:		//드래곤 전직 주문서
		case ItemTypeEnum.kEvolutionItem:
			return true;
			
		default:
			return false;
		}
	}
}
