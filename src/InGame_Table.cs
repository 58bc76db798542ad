/*
 * Defines XML-mapped data tables, each a Table<T> subclass paired with a BaseProperty row class
 * whose fields are bound to XML attributes. XmlSerializer builds a table from its root element,
 * creates each row through the row's default constructor and then assigns the parsed rows as one
 * array through a property that forwards to the inherited DataList. Several tables add static
 * lookups that search the inherited m_table by a column other than the row key and return the
 * matched row, or null when nothing matches. An attribute missing from a row leaves its field at 0
 * or null, while non-numeric text in an int attribute makes deserialization fail.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The expected XML is a GiftBagRewardTable root wrapping a GiftBagRewards element, which holds one
/// GiftBagReward element per row.
/// </summary>
[XmlRoot("GiftBagRewardTable")]
public class GiftBagRewardTable : Table<GiftBagRewardTableData>
{
	/// <summary>
	/// XmlSerializer can only create the table through a public parameterless constructor, so each
	/// table class declares one.
	/// </summary>
	public GiftBagRewardTable() : base() {}
	
	/// <summary>
	/// Only the XmlArray and XmlArrayItem names matter to the XML, not the property name; the
	/// setter hands the whole deserialized array to DataList in one assignment.
	/// </summary>
	[XmlArray("GiftBagRewards"), XmlArrayItem("GiftBagReward")]
	public GiftBagRewardTableData[] MagicTrialList
	{
		get { return DataList; }
		set { DataList = value; }
	}
}

/// <summary>
/// Up to five item rewards with counts and five hero rewards, unlocked by ConditionAccountLv, are
/// flattened into numbered attributes in the XML.
/// </summary>
public class GiftBagRewardTableData : BaseProperty
{
	[XmlAttribute("ConditionAccountLv")]
	public int    ConditionAccountLv;
	/// <summary>
	/// The arrays are hidden from the serializer and filled by the numbered properties below; they
	/// are allocated at construction, before any setter runs, so indexes 0 to 4 always exist.
	/// </summary>
	[XmlIgnore]
	public int[]   Heros = new int[5];
	[XmlIgnore]
	public int[]   Items = new int[5];
	[XmlIgnore]
	public int[]   ItemCounts = new int[5];
	/// <summary>
	/// Each numbered property reads and writes one array slot, so the attribute Item3_Count="10"
	/// stores ItemCounts[2] = 10, and Items[i] pairs with ItemCounts[i].
	/// </summary>
	[XmlAttribute("Item1_ID")]
	public int Item1_ID { get { return Items[0]; } set { Items[0] = value; } }
	[XmlAttribute("Item1_Count")]
	public int Item1_Count { get { return ItemCounts[0]; } set { ItemCounts[0] = value; } }
	[XmlAttribute("Item2_ID")]
	public int Item2_ID { get { return Items[1]; } set { Items[1] = value; } }
	[XmlAttribute("Item2_Count")]
	public int Item2_Count { get { return ItemCounts[1]; } set { ItemCounts[1] = value; } }
	[XmlAttribute("Item3_ID")]
	public int Item3_ID { get { return Items[2]; } set { Items[2] = value; } }
	[XmlAttribute("Item3_Count")]
	public int Item3_Count { get { return ItemCounts[2]; } set { ItemCounts[2] = value; } }
	[XmlAttribute("Item4_ID")]
	public int Item4_ID { get { return Items[3]; } set { Items[3] = value; } }
	[XmlAttribute("Item4_Count")]
	public int Item4_Count { get { return ItemCounts[3]; } set { ItemCounts[3] = value; } }
	[XmlAttribute("Item5_ID")]
	public int Item5_ID { get { return Items[4]; } set { Items[4] = value; } }
	[XmlAttribute("Item5_Count")]
	public int Item5_Count { get { return ItemCounts[4]; } set { ItemCounts[4] = value; } }
	/// <summary>
	/// Heroes carry only an ID attribute per slot; Hero1_ID to Hero5_ID fill Heros[0] to Heros[4]
	/// and there is no count array for them.
	/// </summary>
	[XmlAttribute("Hero1_ID")]
	public int Hero1_ID { get { return Heros[0]; } set { Heros[0] = value; } }
	[XmlAttribute("Hero2_ID")]
	public int Hero2_ID { get { return Heros[1]; } set { Heros[1] = value; } }
	[XmlAttribute("Hero3_ID")]
	public int Hero3_ID { get { return Heros[2]; } set { Heros[2] = value; } }
	[XmlAttribute("Hero4_ID")]
	public int Hero4_ID { get { return Heros[3]; } set { Heros[3] = value; } }
	[XmlAttribute("Hero5_ID")]
	public int Hero5_ID { get { return Heros[4]; } set { Heros[4] = value; } }
}

[XmlRoot("OutputPromoteTable")]
public class OutputPromoteTable : Table<OutputPromoteTableData> 
{
	public OutputPromoteTable() : base() {}
	
	[XmlArray("OutputPromotes"), XmlArrayItem("OutputPromote")]
	public OutputPromoteTableData[] MagicTrialList 
	{
		get { return DataList; }
		set { DataList = value; }
	}
}

/// <summary>
/// Rows describe an interval bounded by PowerLowerLimit and PowerTopLimit, together with two
/// coefficients, all read as plain integer attributes.
/// </summary>
public class OutputPromoteTableData : BaseProperty 
{
	[XmlAttribute("IntervalID")]
	public int IntervalID;
	[XmlAttribute("PowerLowerLimit")]
	public int PowerLowerLimit;
	[XmlAttribute("PowerTopLimit")]
	public int PowerTopLimit;
	[XmlAttribute("AdditionCoefficient1")]
	public int AdditionCoefficient1;
	[XmlAttribute("AdditionCoefficient2")]
	public int AdditionCoefficient2;
	/// <summary>
	/// No attribute-bound property writes these arrays, so after deserialization each holds five
	/// zeros unless other code fills it.
	/// </summary>
	[XmlIgnore]
	public int[] Heros = new int[5];
	[XmlIgnore]
	public int[] Items = new int[5];
	[XmlIgnore]
	public int[] ItemCounts = new int[5];
}

[XmlRoot("ChapterDekaronRewardTable")]
public class ChapterDekaronRewardTable : Table<ChapterDekaronRewardTableData> 
{
	public ChapterDekaronRewardTable() : base() {}
	
	/// <summary>
	/// The wrapper and the row elements share the name ChapterDekaronReward, so rows sit in a
	/// ChapterDekaronReward element inside an outer ChapterDekaronReward element.
	/// </summary>
	[XmlArray("ChapterDekaronReward"), XmlArrayItem("ChapterDekaronReward")]
	public ChapterDekaronRewardTableData[] MagicTrialList 
	{
		get {return DataList;}
		set {DataList = value;}
	}

	/// <summary>
	/// Matches the requested value against the inherited row ID; the null check returns the same
	/// value as the Find result, so callers must handle a null row themselves.
	/// </summary>
	public static ChapterDekaronRewardTableData GetPropertyFromChapterID (int rewardId)
	{
		ChapterDekaronRewardTableData tmpData = m_table.Find((rhs) => rhs.ID == rewardId);
		if (tmpData == null) {
			return null;
		}
		return tmpData;
	}
}

public class ChapterDekaronRewardTableData : BaseProperty
{
	/// <summary>
	/// 武将奖励1
	/// </summary>
	[XmlAttribute("HeroID_1")]
	public int HeroID_1;
	/// <summary>
	/// Each hero slot pairs an ID with a count, and item slots below follow the same ID and count
	/// pattern for slots 1 to 5.
	/// </summary>
	[XmlAttribute("HeroCount1")]
	public int HeroCount1;
	/// <summary>
	/// 武将奖励2
	/// </summary>
	[XmlAttribute("HeroID_2")]
	public int HeroID_2;
	[XmlAttribute("HeroCount2")]
	public int HeroCount2;
	/// <summary>
	/// 武将奖励3
	/// </summary>
	[XmlAttribute("HeroID_3")]
	public int HeroID_3;
	[XmlAttribute("HeroCount3")]
	public int HeroCount3;
	/// <summary>
	/// 武将奖励4
	/// </summary>
	[XmlAttribute("HeroID_4")]
	public int HeroID_4;
	[XmlAttribute("HeroCount4")]
	public int HeroCount4;
	/// <summary>
	/// 武将奖励5
	/// </summary>
	[XmlAttribute("HeroID_5")]
	public int HeroID_5;
	[XmlAttribute("HeroCount5")]
	public int HeroCount5;
	
	
	// Item
	[XmlAttribute("ItemID_1")]
	public int ItemID_1;
	[XmlAttribute("ItemCount_1")]
	public int ItemCount_1;

	[XmlAttribute("ItemID_2")]
	public int ItemID_2;
	[XmlAttribute("ItemCount_2")]
	public int ItemCount_2;

	[XmlAttribute("ItemID_3")]
	public int ItemID_3;
	[XmlAttribute("ItemCount_3")]
	public int ItemCount_3;

	[XmlAttribute("ItemID_4")]
	public int ItemID_4;
	[XmlAttribute("ItemCount_4")]
	public int ItemCount_4;
	
	[XmlAttribute("ItemID_5")]
	public int ItemID_5;
	[XmlAttribute("ItemCount_5")]
	public int ItemCount_5;
}

[XmlRoot("ChapterDekaronTable")]
public class ChapterDekaronTable : Table<ChapterDekaronTableData> 
{
	public ChapterDekaronTable() : base() {}
	
	/// <summary>
	/// Like the reward table, the wrapper and each row element are both named ChapterDekaron.
	/// </summary>
	[XmlArray("ChapterDekaron"), XmlArrayItem("ChapterDekaron")]
	public ChapterDekaronTableData[] MagicTrialList 
	{
		get {return DataList;}
		set {DataList = value;}
	}

	/// <summary>
	/// Despite the parameter name, the match is on the inherited ID column, and an unknown chapter
	/// returns null without logging.
	/// </summary>
	public static ChapterDekaronTableData GetPropertyFromChapterID (int chapterId)
	{
		ChapterDekaronTableData tmpData = m_table.Find((rhs) => rhs.ID == chapterId);
		if (tmpData == null) {
			return null;
		}
		return tmpData;
	}
}

/// <summary>
/// A chapter row holds its first and last quest, a star cap and five tiers, each tier pairing a
/// Star_Condition threshold with an int RewardSet value.
/// </summary>
public class ChapterDekaronTableData : BaseProperty 
{	
	/// <summary>
	/// 当前章节开启关卡id
	/// </summary>
	[XmlAttribute("StartQuestID")]
	public int StartQuestID;
	/// <summary>
	/// 当前章节所属最后关卡限定
	/// </summary>
	[XmlAttribute("LastQuestID")]
	public int LastQuestID;
	/// <summary>
	/// 章节说明
	/// </summary>
	[XmlAttribute("Explan")]
	public string Explan;
	/// <summary>
	/// 最大可取星数
	/// </summary>
	[XmlAttribute("Star_Max")]
	public int Star_Max;
	/// <summary>
	/// 奖励发送类型 
	/// </summary>
	[XmlAttribute("RewardSendType")]
	public int RewardSendType;
	/// <summary>
	/// 1号达成所需数量条件
	/// </summary>
	[XmlAttribute("Star_Condition1")]
	public int Star_Condition1;
	/// <summary>
	/// 1号奖励内容
	/// </summary>
	[XmlAttribute("RewardSet1")]
	public int RewardSet1;
	/// <summary>
	/// 2号达成所需数量条件
	/// </summary>
	[XmlAttribute("Star_Condition2")]
	public int Star_Condition2;
	/// <summary>
	/// 2号奖励内容
	/// </summary>
	[XmlAttribute("RewardSet2")]
	public int RewardSet2;
	/// <summary>
	/// 3号达成所需数量条件
	/// </summary>
	[XmlAttribute("Star_Condition3")]
	public int Star_Condition3;
	/// <summary>
	/// 3号奖励内容
	/// </summary>
	[XmlAttribute("RewardSet3")]
	public int RewardSet3;
	/// <summary>
	/// 4号达成所需数量条件
	/// </summary>
	[XmlAttribute("Star_Condition4")]
	public int Star_Condition4;
	/// <summary>
	/// 4号奖励内容
	/// </summary>
	[XmlAttribute("RewardSet4")]
	public int RewardSet4;
	/// <summary>
	/// 5号达成所需数量条件
	/// </summary>
	[XmlAttribute("Star_Condition5")]
	public int Star_Condition5;
	/// <summary>
	/// 5号奖励内容
	/// </summary>
	[XmlAttribute("RewardSet5")]
	public int RewardSet5;

}


[XmlRoot("GuildAuthorityTable")]
public class GuildAuthorityTable : Table<GuildAuthorityTableData> 
{
	public GuildAuthorityTable() : base() {}
	
	[XmlArray("GuildAuthoritys"), XmlArrayItem("GuildAuthority")]
	public GuildAuthorityTableData[] GuildAuthorityList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
}

/// <summary>
/// Every permission column is an int attribute; a row that omits one reads it as 0, and only Tip
/// and Icon are strings.
/// </summary>
public class GuildAuthorityTableData : BaseProperty 
{	
	[XmlAttribute("Type")]
	public int Type;
	[XmlAttribute("Tip")]
	public string Tip;
	[XmlAttribute("AcceptMember")]
	public int AcceptMember;
	[XmlAttribute("InviteMember")]
	public int InviteMember;
	[XmlAttribute("IsAppoint")]
	public int IsAppoint;
	[XmlAttribute("AppointMaster")]
	public int AppointMaster;
	[XmlAttribute("AppointSecondMaster")]
	public int AppointSecondMaster;
	[XmlAttribute("AppointElite")]
	public int AppointElite;
	[XmlAttribute("AppointMember")]
	public int AppointMember;
	[XmlAttribute("DismissGuild")]
	public int DismissGuild;
	[XmlAttribute("RegisterGuild")]
	public int RegisterGuild;
	[XmlAttribute("IsCondition")]
	public int IsCondition;
	[XmlAttribute("IsJoin")]
	public int IsJoin;
	[XmlAttribute("IsPush")]
	public int IsPush;
	[XmlAttribute("Icon")]
	public string Icon;
}

[XmlRoot("GuildLevelTable")]
public class GuildLevelTable : Table<GuildLevelTableData> 
{
	public GuildLevelTable() : base() {}

	[XmlArray("GuildLevels"), XmlArrayItem("GuildLevel")]
	public GuildLevelTableData[] GuildLevelList 
	{
		get {return DataList;}
		set {DataList = value;}
	}

		/// <summary>
		/// The search is on the Level column, not the row ID, so level 3 returns the row whose
		/// Level attribute is 3 whatever its ID is.
		/// </summary>
		public static GuildLevelTableData GetPropertyFromLevel (int level)
	{
		GuildLevelTableData tmpData = m_table.Find((rhs) => rhs.Level == level);
		if (tmpData == null) {
			// A missing level is written to the Unity console before null is returned, so a failed
			// lookup leaves a visible trace.
			Debug.Log (string.Format ("There isn't property of name" + level + " in GuildLevelTable"));
			return null;
		}
		return tmpData;
	}
}

public class GuildLevelTableData : BaseProperty 
{	
	[XmlAttribute("Level")]
	public int Level;
	[XmlAttribute("IsLevelUp")]
	public int IsLevelUp;
	[XmlAttribute("ToolTip")]
	public string ToolTip;
	[XmlAttribute("LevelUpEXP")]
	public int LevelUpEXP;
	[XmlAttribute("ViceChairmanNum")]
	public int ViceChairmanNum;
	[XmlAttribute("EliteNum")]
	public int EliteNum;
	[XmlAttribute("GuildMemberNum")]
	public int GuildMemberNum;
	[XmlAttribute("GuildInvitationCount")]
	public int GuildInvitationCount;
	[XmlAttribute("Icon")]
	public string Icon;
	[XmlAttribute("KeyNum")]
	public int KeyNum;

}

[XmlRoot("GuildMessageTable")]
public class GuildMessageTable : Table<GuildMessageTableData> 
{
	public GuildMessageTable() : base() {}
	
	[XmlArray("GuildMessages"), XmlArrayItem("GuildMessage")]
	public GuildMessageTableData[] GuildMessageList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
}

/// <summary>
/// Both columns are free strings, so rows are told apart only by the inherited ID.
/// </summary>
public class GuildMessageTableData : BaseProperty 
{	
	[XmlAttribute("MessageType")]
	public string MessageType;
	[XmlAttribute("Tip")]
	public string Tip;
}

[XmlRoot("GuildGoodTable")]
public class GuildGoodTable : Table<GuildGoodTableData> 
{
	public GuildGoodTable() : base() {}
	
	[XmlArray("GuildGoods"), XmlArrayItem("GuildGood")]
	public GuildGoodTableData[] GuildMessageList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
}

/// <summary>
/// Each good pairs what is sold (a hero or an item with a count) with what must be paid (BuyItemID
/// and BuyItemCount), gated by GuildLevel and limited by BuyTime.
/// </summary>
public class GuildGoodTableData : BaseProperty 
{	
	/// <summary>
	/// 长，影响工会等级
	/// </summary>
	[XmlAttribute("GuildLevel")]
	public int GuildLevel;
	/// <summary>
	/// 长，商店表对应兑换物品奖励武将ID
	/// </summary>
	[XmlAttribute("SellHeroID")]
	public int SellHeroID;
	
	/// <summary>
	/// 长，商店表对应出售物品索引
	/// </summary>
	[XmlAttribute("SellItemID")]
	public int SellItemID;
	/// <summary>
	/// 长，商店表出售物品数量
	/// </summary>
	[XmlAttribute("SellItemCount")]
	public int SellItemCount;
	/// <summary>
	/// 长，商店表对应兑换物品
	/// </summary>
	[XmlAttribute("BuyItemID")]
	public int BuyItemID;
	/// <summary>
	/// 长，商店表购买物品数量
	/// </summary>
	[XmlAttribute("BuyItemCount")]
	public int BuyItemCount;
	/// <summary>
	/// 长，商店兑换次数
	/// </summary>
	[XmlAttribute("BuyTime")]
	public int BuyTime;
	/// <summary>
	/// 长，商店里面物品图片
	/// </summary>
	[XmlAttribute("SellItemIcon")]
	public string SellItemIcon;
	/// <summary>
	/// 长，商店里面购买物品图片
	/// </summary>
	[XmlAttribute("BuyItemIcon")]
	public string BuyItemIcon;
	[XmlAttribute("Tip")]
	public string Tip;
	/// <summary>
	/// 长，图标类型
	/// </summary>
	[XmlAttribute("IconType")]
	public int IconType;
}

/// <summary>
/// The XML nests GuildContribute rows inside a GuildContributes wrapper under the
/// GuildContributeTable root.
/// </summary>
[XmlRoot("GuildContributeTable")]
public class GuildContributeTable : Table<GuildContributeTableData> 
{
	public GuildContributeTable() : base() {}
	
	[XmlArray("GuildContributes"), XmlArrayItem("GuildContribute")]
	public GuildContributeTableData[] GuildContributeList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
}

public class GuildContributeTableData : BaseProperty 
{	
	/// <summary>
	/// 使用贡献物品类别
	/// </summary>
	[XmlAttribute("UseItemType")]
	public int UseItemType;
	/// <summary>
	/// 使用贡献物品数量，单次向上限
	/// </summary>
	[XmlAttribute("UseItemNum")]
	public int UseItemNum;
	/// <summary>
	/// 战队经验，战队升级+战队积分
	/// </summary>
	[XmlAttribute("GuildLevelExp")]
	public int GuildLevelExp;
	/// <summary>
	/// 成员成员获得战队积分与战队等级无影响
	/// </summary>
	[XmlAttribute("GuildProdution")]
	public int GuildProdution;
	/// <summary>
	/// 图标
	/// </summary>
	[XmlAttribute("PictureIcon")]
	public string PictureIcon;
	/// <summary>
	/// 长，捐献物品图片
	/// </summary>
	[XmlAttribute("UseItemIcon")]
	public string UseItemIcon;
}

[XmlRoot("GuildBuffTable")]
public class GuildBuffTable : Table<GuildBuffTableData> 
{
	public GuildBuffTable() : base() {}
	
	[XmlArray("GuildBuffs"), XmlArrayItem("GuildBuff")]
	public GuildBuffTableData[] GuildBuffTableList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
}

/// <summary>
/// A buff row ties a Grade and its UpExp to a BuffType that gains a flat BuffPlus and a BuffRate,
/// gated by GuildLevelLimit.
/// </summary>
public class GuildBuffTableData : BaseProperty 
{	
	/// <summary>
	/// 长，影响玩家战队等级
	/// </summary>
	[XmlAttribute("GuildLevelLimit")]
	public int GuildLevelLimit;
	[XmlAttribute("Grade")]
	public int Grade;
	/// <summary>
	/// 长，升至下一阶段所需的经验
	/// </summary>
	[XmlAttribute("UpExp")]
	public int UpExp;
	/// <summary>
	/// 长，影响类别
	/// </summary>
	[XmlAttribute("BuffType")]
	public int BuffType;
	/// <summary>
	/// 长，buff 点数增加
	/// </summary>
	[XmlAttribute("BuffPlus")]
	public int BuffPlus;
	/// <summary>
	/// 长,buff千分比增加
	/// </summary>
	[XmlAttribute("BuffRate")]
	public int BuffRate;
	/// <summary>
	/// 玩家属性中相加
	/// </summary>
	[XmlAttribute("Tip")]
	public string Tip;
}

/// <summary>
/// The XML nests IntegralStore rows inside an IntegralStores wrapper under the IntegralStoreTable
/// root.
/// </summary>
[XmlRoot("IntegralStoreTable")]
public class IntegralStoreTable : Table<IntegralStoreTableData> 
{
	public IntegralStoreTable() : base() {}
	
	[XmlArray("IntegralStores"), XmlArrayItem("IntegralStore")]
	public IntegralStoreTableData[] IntegralStoreTableList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
}

/// <summary>
/// The root, the wrapper and each row element are all named Specialization, giving three nested
/// levels with the same name.
/// </summary>
[XmlRoot("Specialization")]
public class SpecializationTable : Table<SpecializationTableData> 
{
	public SpecializationTable() : base() {}
	
	[XmlArray("Specialization"), XmlArrayItem("Specialization")]
	public SpecializationTableData[] SpecializationTableList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
	
	/// <summary>
	/// Both SpeGrade and SpeType must match, so a grade of 2 with a type of 1 returns the row where
	/// SpeGrade is 2 and SpeType is 1, and null when no row has that pair.
	/// </summary>
	public static SpecializationTableData GetPropertyFromLevel (int level, int type)
	{
		SpecializationTableData tmpData = m_table.Find((rhs) => rhs.SpeGrade == level && rhs.SpeType == type);
		if (tmpData == null) {
			return null;
		}
		return tmpData;
	}
	
}

/// <summary>
/// The icon column is read from the SpeIcon attribute into the field IconNO, so XML and code use
/// different names for it.
/// </summary>
public class SpecializationTableData : BaseProperty 
{	
	[XmlAttribute("SpeGrade")]
	public int SpeGrade;
	[XmlAttribute("SpeType")]
	public int SpeType;
	[XmlAttribute("UseItemN")]
	public int UseItemN;
	[XmlAttribute("SuccessRate")]
	public int SuccessRate;
	[XmlAttribute("AttAmount1")]
	public int AttAmount1;
	[XmlAttribute("AttAmount2")]
	public int AttAmount2;
	/// <summary>
	/// 图标
	/// </summary>
	[XmlAttribute("SpeIcon")]
	public string IconNO;
	/// <summary>
	/// 长，成功返回卷轴
	/// </summary>
	[XmlAttribute("GiveBackScroll")]
	public int GiveBackScroll;
	/// <summary>
	/// 长,卷轴成功概率
	/// </summary>
	[XmlAttribute("ConstantRate")]
	public int ConstantRate;
}

[XmlRoot("TranScriptTable")]
public class TranScriptTable : Table<TranScriptTableData> 
{
	/// <summary>
	/// The parameterless constructor lets XmlSerializer create the table; it adds nothing to the
	/// base constructor.
	/// </summary>
	public TranScriptTable() : base() {
	}
	
	[XmlArray("TranScripts"), XmlArrayItem("TranScript")]
	public TranScriptTableData[] IntegralStoreTableList 
	{
		get {return DataList;}
		set {DataList = value;}
	}
	
	/// <summary>
	/// Searches on the BossID column and logs to the Unity console before returning null when no
	/// row carries that boss.
	/// </summary>
	public static TranScriptTableData GetPropertyFromBossID (int bossID)
	{
		TranScriptTableData tmpData = m_table.Find((rhs) => rhs.BossID == bossID);
		if (tmpData == null) {
			Debug.Log (string.Format ("There isn't property of name" + bossID + " in GuildLevelTable"));
			return null;
		}
		return tmpData;
	}
	
	/// <summary>
	/// Searches on the Type column; when more than one row matches, the result is whichever row
	/// Find returns.
	/// </summary>
	public static TranScriptTableData GetPropertyFromBossType(int type)
	{
		TranScriptTableData tmpData = m_table.Find((rhs) => rhs.Type == type);
		if (tmpData == null) {
			Debug.Log (string.Format ("There isn't property of name" + type + " in GuildLevelTable"));
			return null;
		}
		return tmpData;
	}
}
