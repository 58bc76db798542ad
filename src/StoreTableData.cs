/*
 * Describes store entries loaded from Store elements under a Stores root and kept in the inherited
 * DataList. Most values map one-to-one from XML attributes. The six sell item ids and counts are
 * gathered into arrays through numbered properties. The sub name is stored in four language fields
 * and chosen at read time by Application.systemLanguage, and setting the SubName attribute also
 * records a hash of the stored value.
 */
using UnityEngine;
using System.Xml.Serialization;

#region Structure

public class StoreTableData : BaseProperty
{		
	/// <summary>
	/// Within this class only the SubName setter writes this field. Because it is public and has no
	/// Xml attribute, XmlSerializer also maps it as a child element by default.
	/// </summary>
	public int subNameHashCode;

	/// <summary>
	/// Excluded from XML. It receives its value through the SubName property, whose getter also
	/// returns it for Korean and for every unlisted language.
	/// </summary>
	[System.Xml.Serialization.XmlIgnoreAttribute()]
	public string subName = string.Empty;

	/// <summary>
	/// These three public fields are also serialized as child elements by default, while the
	/// SubEnglishName, SubJapaneseName and SubChineseName attribute properties write the same
	/// fields. They start empty, so a language with no attribute in the file reads as an empty
	/// string.
	/// </summary>
	public string subEnglishName = string.Empty;

	public string subJapaneseName = string.Empty;

	public string subChineseName = string.Empty;

	[XmlAttribute("SellCheck")]
	public int SellCheck;

	[XmlAttribute("Tap")]
	public int Tap;
	
	[XmlAttribute("Position")]
	public int Position;

	[XmlAttribute("SellType")]
	public int SellType;
	
	[XmlAttribute("StateType")]
	public int StateType;
	
	[XmlAttribute("StartPeriod")]
	public int StartPeriod;
	
	[XmlAttribute("OpenType")]
	public int OpenType;

	[XmlAttribute("OpenTypeNote")]
	public int OpenTypeNote;

	[XmlAttribute("LimitPeriod")]
	public int LimitPeriod;

	[XmlAttribute("BuyType")]
	public int BuyType;

	[XmlAttribute("BuyCount")]
	public int BuyCount;
		
	[XmlAttribute("BonusCount")]
	public int BonusCount;

	/// <summary>
	/// The fields are lowercase, but the file must use the attribute names PriceItemID and
	/// PriceItemCount.
	/// </summary>
	[XmlAttribute("PriceItemID")]
	public int priceItemID;
	
	[XmlAttribute("PriceItemCount")]
	public int priceItemCount;
			
	[XmlAttribute("CashWon")]
	public int CashWon; 
	
	[XmlAttribute("CashDollar")]
	public float CashDollar;

	/// <summary>
	/// Six slots are allocated up front so SellItemID_1 to SellItemID_6 can write indexes 0 to 5
	/// while deserializing. Unset slots stay 0.
	/// </summary>
	[XmlIgnoreAttribute()]
	public int[] SellItemID = new int[6];

	[XmlAttribute("SellItemID_1")]
	public int SellItemID_1 { get { return SellItemID[0]; } set { SellItemID[0] = value; } }
	[XmlAttribute("SellItemID_2")]
	public int SellItemID_2 { get { return SellItemID[1]; } set { SellItemID[1] = value; } }
	[XmlAttribute("SellItemID_3")]
	public int SellItemID_3 { get { return SellItemID[2]; } set { SellItemID[2] = value; } }
	[XmlAttribute("SellItemID_4")]
	public int SellItemID_4 { get { return SellItemID[3]; } set { SellItemID[3] = value; } }
	[XmlAttribute("SellItemID_5")]
	public int SellItemID_5 { get { return SellItemID[4]; } set { SellItemID[4] = value; } }
	[XmlAttribute("SellItemID_6")]
	public int SellItemID_6 { get { return SellItemID[5]; } set { SellItemID[5] = value; } }

	/// <summary>
	/// Parallel six-slot array for SellItemCount_1 to SellItemCount_6, using the same index mapping
	/// as SellItemID.
	/// </summary>
	[XmlIgnoreAttribute()]
	public int[] SellItemCount = new int[6];

	[XmlAttribute("SellItemCount_1")]
	public int SellItemCount_1 { get { return SellItemCount[0]; } set { SellItemCount[0] = value; } }
	[XmlAttribute("SellItemCount_2")]
	public int SellItemCount_2 { get { return SellItemCount[1]; } set { SellItemCount[1] = value; } }
	[XmlAttribute("SellItemCount_3")]
	public int SellItemCount_3 { get { return SellItemCount[2]; } set { SellItemCount[2] = value; } }
	[XmlAttribute("SellItemCount_4")]
	public int SellItemCount_4 { get { return SellItemCount[3]; } set { SellItemCount[3] = value; } }
	[XmlAttribute("SellItemCount_5")]
	public int SellItemCount_5 { get { return SellItemCount[4]; } set { SellItemCount[4] = value; } }
	[XmlAttribute("SellItemCount_6")]
	public int SellItemCount_6 { get { return SellItemCount[5]; } set { SellItemCount[5] = value; } }

	[XmlAttribute("ContinuePluckCount")]
	public int ContinuePluckCount;

	[XmlAttribute("UseDetailTip")]
	public int UseDetailTip;

	[XmlAttribute("PriceItemIcon")]
	public string PriceItemIcon = string.Empty;

	[XmlAttribute("SellItemIcon")]
	public string SellItemIcon = string.Empty;

	[XmlAttribute("SellItemIcon_2")]
	public string SellItemIcon_2 = string.Empty;

	[XmlAttribute("SellItemIcon_3")]
	public string SellItemIcon_3 = string.Empty;

	[XmlAttribute("AddIcon")]
	public string AddIcon = string.Empty;

	[XmlAttribute("EffectType")]
	public int EffectType;

	[XmlAttribute("EventType")]
	public int EventType;

	[XmlAttribute("FirstTimeGroup")]
	public int FirstTimeGroup;

	[XmlAttribute("FirstTimeType")]
    public int FirstTimeType;

	[XmlAttribute("FirstTimeStartPeriod")]
    public int FirstTimeStartPeriod;

	[XmlAttribute("FirstTimeLimitPeriod")]
    public int FirstTimeLimitPeriod;

	[XmlAttribute("FirstTimeItemID_1")]
	public int FirstTimeItemID_1;

	[XmlAttribute("FirstTimeItemID_2")]
    public int FirstTimeItemID_2;

	[XmlAttribute("FirstTimeItemID_3")]
    public int FirstTimeItemID_3;

	[XmlAttribute("FirstTimeItemID_4")]
    public int FirstTimeItemID_4;

	[XmlAttribute("FirstTimeItemID_5")]
    public int FirstTimeItemID_5;

	[XmlAttribute("FirstTimeItemID_6")]
    public int FirstTimeItemID_6;

	[XmlAttribute("FirstTimeItemID_7")]
    public int FirstTimeItemID_7;

	[XmlAttribute("FirstTimeItemIDCount_1")]
    public int FirstTimeItemIDCount_1;

	[XmlAttribute("FirstTimeItemIDCount_2")]
    public int FirstTimeItemIDCount_2;

	[XmlAttribute("FirstTimeItemIDCount_3")]
    public int FirstTimeItemIDCount_3;

	[XmlAttribute("FirstTimeItemIDCount_4")]
    public int FirstTimeItemIDCount_4;

	[XmlAttribute("FirstTimeItemIDCount_5")]
    public int FirstTimeItemIDCount_5;

	[XmlAttribute("FirstTimeItemIDCount_6")]
    public int FirstTimeItemIDCount_6;

	[XmlAttribute("FirstTimeItemIDCount_7")]
    public int FirstTimeItemIDCount_7;

	[XmlAttribute("FolderType")]
	public int FolderType;

	[XmlAttribute("FolderType_2")]
	public int FolderType_2;

	[XmlAttribute("FolderType_3")]
	public int FolderType_3;

	[XmlAttribute("DirectionType")]
	public int DirectionType;

	[XmlAttribute("DeleteCheck")]
	public int DeleteCheck;

	[XmlAttribute("AppearOrder")]
	public int AppearOrder;

	[XmlAttribute("ItemGroup")]
	public int ItemGroup;

	[XmlAttribute("ChapterCheck")]
	public int ChapterCheck;

	[XmlAttribute("Itemtype")]
	public int Itemtype;

	[XmlAttribute("PriceAddCount")]
	public int PriceAddCount;

	[XmlAttribute("ToolTip")]
	public string ToolTip = string.Empty;

	[XmlAttribute("IosGoodID")]
	public string IosGoodID = string.Empty;

	[XmlAttribute("GoogleID")]
	public int GoogleID;
	
	[XmlAttribute("AddWordIcon1")]
	public string AddWordIcon1 = string.Empty; 
	
	[XmlAttribute("AddWordIcon2")]
	public string AddWordIcon2 = string.Empty; 

	[XmlAttribute("SubName")]
	public string SubName
	{
		set
		{
			subName = value;
			// Hashes the raw assigned value, not the localized one the getter returns, so the hash
			// does not change with device language. A null value would throw here, but
			// XmlSerializer calls this setter only when the attribute is present.
			subNameHashCode = subName.GetHashCode();
		}
		get
		{
			// XmlSerializer also reads this getter when writing, so serializing on an English
			// device stores subEnglishName under SubName. For example, Korean returns subName,
			// Japanese returns subJapaneseName, and French matches no case and falls to subName.
			SystemLanguage sysLanguage = Application.systemLanguage;
			switch(sysLanguage)
			{
				case SystemLanguage.Korean:
					return subName;
				case SystemLanguage.English:
					return subEnglishName;
				// Only the exact Chinese enum value selects subChineseName; every value not listed
				// in this switch takes the default branch.
				case SystemLanguage.Chinese:
					return subChineseName;
				case SystemLanguage.Japanese:
					return subJapaneseName;
				default:
					return subName;
			}				
		}
	}	

	[XmlAttribute("SubEnglishName")]
	public string SubEnglishName
	{
		// A plain pass-through, unlike SubName: there is no hash and no language switch.
		get { return subEnglishName; }
		set { subEnglishName = value; }
	}

	[XmlAttribute("SubJapaneseName")]
	public string SubJapaneseName
	{
		get { return subJapaneseName; }
		set { subJapaneseName = value; }
	}

	[XmlAttribute("SubChineseName")]
	public string SubChineseName
	{
		get { return subChineseName; }
		set { subChineseName = value; }
	}
}

#endregion


#region Table

[System.Xml.Serialization.XmlRootAttribute("StoreTable")]
public class StoreTable : Table<StoreTableData>
{
	public StoreTable() : base(){}
	
	[XmlArrayAttribute("Stores")]
	[XmlArrayItem("Store")]
	public StoreTableData[] StoreTableDataList
	{
		// Returns the inherited DataList itself, so element changes are seen by every holder of
		// that array.
		get { return DataList; }
		set { DataList = value; }
	}
}

#endregion StoreTable
