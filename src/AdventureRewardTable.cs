/*
 * Declares the XML shape of the adventure reward table. Each AdventureReward element inside
 * AdventureRewards becomes an AdventureRewardTableData row. The list property only forwards to the
 * inherited DataList. Each row holds three reward slots as separate fields, plus two six-slot int
 * arrays that numbered attribute properties read and write.
 */
using System.Xml.Serialization;

// 奇遇奖励表
[XmlRoot("AdventureRewardtable")]
public class AdventureRewardtable : Table<AdventureRewardTableData>
{
    [XmlArray("AdventureRewards")]
    [XmlArrayItem("AdventureReward")]
    public AdventureRewardTableData[] AdventureRewardList
    {
        // The getter and setter pass straight through to DataList, so whatever XmlSerializer
        // assigns here becomes the table's row data.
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

public class AdventureRewardTableData : BaseProperty
{
    /// <summary>
    /// The XML attribute numbers start at 1 while the field suffixes start at 0: attribute
    /// RewardType1 fills RewardType0, and ClearItem3 fills ClearItem2.
    /// </summary>
    [XmlAttribute("RewardType1")]
    public int RewardType0;

    [XmlAttribute("ClearItem1")]
    public int ClearItem0;

    [XmlAttribute("ClearItemCount1")]
    public int ClearItemCount0;

    [XmlAttribute("RewardType2")]
    public int RewardType1;

    [XmlAttribute("ClearItem2")]
    public int ClearItem1;

    [XmlAttribute("ClearItemCount2")]
    public int ClearItemCount1;

    [XmlAttribute("RewardType3")]
    public int RewardType2;

    [XmlAttribute("ClearItem3")]
    public int ClearItem2;

    [XmlAttribute("ClearItemCount3")]
    public int ClearItemCount2;

    [XmlAttribute("FriendHeroTime")]
    public int FriendHeroTime;

    /// <summary>
    /// The initializer runs when XmlSerializer constructs the row, so the array exists before the
    /// attribute setters below write into it; a row missing an attribute leaves that slot at 0.
    /// </summary>
    [XmlIgnore]
    public int[] RewardIconType = new int[6];

    /// <summary>
    /// Attribute RewardIconTypeN maps to index N-1; for example, RewardIconType4 reads and writes
    /// RewardIconType[3].
    /// </summary>
    [XmlAttribute("RewardIconType1")]
    public int RewardIconType1
    {
        get { return RewardIconType[0];}
        set { RewardIconType[0] = value;}
    }

    [XmlAttribute("RewardIconType2")]
    public int RewardIconType2
    {
        get { return RewardIconType[1];}
        set { RewardIconType[1] = value;}
    }

    [XmlAttribute("RewardIconType3")]
    public int RewardIconType3
    {
        get { return RewardIconType[2];}
        set { RewardIconType[2] = value;}
    }

    [XmlAttribute("RewardIconType4")]
    public int RewardIconType4
    {
        get { return RewardIconType[3];}
        set { RewardIconType[3] = value;}
    }

    [XmlAttribute("RewardIconType5")]
    public int RewardIconType5
    {
        get { return RewardIconType[4];}
        set { RewardIconType[4] = value;}
    }

    [XmlAttribute("RewardIconType6")]
    public int RewardIconType6
    {
        get { return RewardIconType[5];}
        set { RewardIconType[5] = value;}
    }

    /// <summary>
    /// This array has no XmlIgnore, so XmlSerializer also maps it as a RewardIcon child element;
    /// the RewardIcon1 to RewardIcon6 attributes below fill indexes 0 to 5.
    /// </summary>
    public int[] RewardIcon = new int[6];

    [XmlAttribute("RewardIcon1")]
    public int RewardIcon1
    {
        get { return RewardIcon[0];}
        set { RewardIcon[0] = value;}
    }

    [XmlAttribute("RewardIcon2")]
    public int RewardIcon2
    {
        get { return RewardIcon[1];}
        set { RewardIcon[1] = value;}
    }

    [XmlAttribute("RewardIcon3")]
    public int RewardIcon3
    {
        get { return RewardIcon[2];}
        set { RewardIcon[2] = value;}
    }

    [XmlAttribute("RewardIcon4")]
    public int RewardIcon4
    {
        get { return RewardIcon[3];}
        set { RewardIcon[3] = value;}
    }

    [XmlAttribute("RewardIcon5")]
    public int RewardIcon5
    {
        get { return RewardIcon[4];}
        set { RewardIcon[4] = value;}
    }

    [XmlAttribute("RewardIcon6")]
    public int RewardIcon6
    {
        get { return RewardIcon[5];}
        set { RewardIcon[5] = value;}
    }
}
