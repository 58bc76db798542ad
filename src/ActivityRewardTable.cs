/*
 * Describes one activity reward row read from XML by XmlSerializer. Plain attributes map straight
 * onto public fields. The numbered hero, item and count attributes go through properties into
 * fixed five-slot arrays, so code can loop over them. ActivityRewardTable exposes the rows as an
 * XmlArray of Activity elements and reads and writes the DataList it inherits from Table, so
 * deserializing the root element replaces that list.
 */
using System.Xml.Serialization;
using UnityEngine;
/// <summary>
/// data
/// </summary>
public class ActivityRewardTableData : BaseProperty
{
    [XmlAttribute("ActivityDescription")]
    public string ActivityDescription;
    [XmlAttribute("ActivityNotice")]
    public string ActivityNotice;

    [XmlAttribute("ServeSend")]
    public int ServeSend;
    [XmlAttribute("Corner")]
    public int Corner;

    /// <summary>
    /// The start moment is stored both as five separate integer parts here and as the BeginTime
    /// string below. These are separate attributes, and nothing in this class keeps them in step.
    /// </summary>
    [XmlAttribute("BeginYear")]
    public int BeginYear;
    [XmlAttribute("BeginMonth")]
    public int BeginMonth;
    [XmlAttribute("BeginDay")]
    public int BeginDay;
    [XmlAttribute("BeginHour")]
    public int BeginHour;
    [XmlAttribute("BeginMinute")]
    public int BeginMinute;

    [XmlAttribute("EndYear")]
    public int EndYear;
    [XmlAttribute("EndMonth")]
    public int EndMonth;
    [XmlAttribute("EndDay")]
    public int EndDay;
    [XmlAttribute("EndHour")]
    public int EndHour;
    [XmlAttribute("EndMinute")]
    public int EndMinute;


    /// <summary>
    /// Text forms of the start and end moments, kept as given; this class does no parsing of them.
    /// </summary>
    [XmlAttribute("BeginTime")]
    public string BeginTime;
    [XmlAttribute("EndTime")]
    public string EndTime;



    /// <summary>
    /// Typed view of activityType. XmlIgnore keeps it out of serialization, so only the raw integer
    /// attribute is read and written. An integer with no matching enum member still casts without
    /// error.
    /// </summary>
    [XmlIgnore]
	public ActivityUIConst.ActivityType ActivityType
	{
		get
		{
            return (ActivityUIConst.ActivityType)activityType;
		}
	}
    [XmlAttribute("ActivityType")]
    public int activityType;

    [XmlAttribute("ConditionType1")]
    public int ConditionType1;
    [XmlAttribute("ConditionValue1")]
    public int ConditionValue1;
    [XmlAttribute("ConditionType2")]
    public int ConditionType2;
    [XmlAttribute("ConditionValue2")]
    public int ConditionValue2;

    [XmlAttribute("RewardSendType")]
    public int RewardSendType;
    [XmlAttribute("ResetReward")]
    public int ResetReward;
    
    /// <summary>
    /// Backing store for HeroID_1 to HeroID_5. It is allocated in the initializer so the property
    /// setters have slots to write into when the serializer fills the object. Slot n-1 holds
    /// HeroID_n, and an absent attribute leaves its slot at 0.
    /// </summary>
    [XmlIgnore]
    public int[] HeroLists = new int[5];
    [XmlAttribute("HeroID_1")]
	public int HeroID_1
	{
		get { return HeroLists[0]; }
		set { HeroLists[0] = value; }
	}
	[XmlAttribute("HeroID_2")]
	public int HeroID_2
	{
		get { return HeroLists[1]; }
		set { HeroLists[1] = value; }
	}
	[XmlAttribute("HeroID_3")]
	public int HeroID_3
	{
		get { return HeroLists[2]; }
		set { HeroLists[2] = value; }
	}
	[XmlAttribute("HeroID_4")]
	public int HeroID_4
	{
		get { return HeroLists[3]; }
		set { HeroLists[3] = value; }
	}
	[XmlAttribute("HeroID_5")]
	public int HeroID_5
	{
		get { return HeroLists[4]; }
		set { HeroLists[4] = value; }
	}

    /// <summary>
    /// ItemLists and ItemCounts are parallel arrays: slot i of each holds the id and count of the
    /// same reward, filled by ItemID_(i+1) and ItemCount_(i+1). For example, ItemID_3 and
    /// ItemCount_3 both land in slot 2.
    /// </summary>
    [XmlIgnore]
    public int[] ItemLists = new int[5];
    [XmlAttribute("ItemID_1")]
    public int ItemID_1
	{
        get { return ItemLists[0]; }
        set { ItemLists[0] = value; }
    }
    [XmlIgnore]
    public int[] ItemCounts = new int[5];
	[XmlAttribute("ItemCount_1")]
    public int ItemCount_1
	{
        get { return ItemCounts[0]; }
        set { ItemCounts[0] = value; }
    }
    [XmlAttribute("ItemID_2")]
    public int ItemID_2
    {
        get { return ItemLists[1]; }
        set { ItemLists[1] = value; }
    }
    [XmlAttribute("ItemCount_2")]
    public int ItemCount_2
    {
        get { return ItemCounts[1]; }
        set { ItemCounts[1] = value; }
    }
    [XmlAttribute("ItemID_3")]
    public int ItemID_3
    {
        get { return ItemLists[2]; }
        set { ItemLists[2] = value; }
    }
    [XmlAttribute("ItemCount_3")]
    public int ItemCount_3
    {
        get { return ItemCounts[2]; }
        set { ItemCounts[2] = value; }
    }
    [XmlAttribute("ItemID_4")]
    public int ItemID_4
    {
        get { return ItemLists[3]; }
        set { ItemLists[3] = value; }
    }
    [XmlAttribute("ItemCount_4")]
    public int ItemCount_4
    {
        get { return ItemCounts[3]; }
        set { ItemCounts[3] = value; }
    }
    [XmlAttribute("ItemID_5")]
    public int ItemID_5
    {
        get { return ItemLists[4]; }
        set { ItemLists[4] = value; }
    }
    [XmlAttribute("ItemCount_5")]
    public int ItemCount_5
    {
        get { return ItemCounts[4]; }
        set { ItemCounts[4] = value; }
    }
}

[XmlRoot("ActivityRewardTable")]
public class ActivityRewardTable : Table<ActivityRewardTableData>
{    
    /// <summary>
    /// Pure pass-through to DataList under ActivityRewardTables/Activity elements. The setter runs
    /// when the root is deserialized, so loading replaces DataList as a whole rather than merging
    /// rows.
    /// </summary>
    [XmlArray("ActivityRewardTables")]
    [XmlArrayItem("Activity")]
    public ActivityRewardTableData[] AdventurePlunderList
    {
        get
        {
            return DataList;
        }
        set
        {
            DataList = value;
        }
    }
}
