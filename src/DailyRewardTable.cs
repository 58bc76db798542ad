/*
 * Maps an XML document rooted at DailyRewardTable, whose DailyRewards list holds DailyReward
 * elements, onto rows kept by the Table base class. The list property reads and writes the
 * inherited DataList directly. Each row column comes from an XML attribute, so numeric columns an
 * element leaves out stay 0 and the two image ids stay empty.
 */
using System.Xml.Serialization;

// 출석 리스트 보상
[XmlRoot("DailyRewardTable")]
public class DailyRewardTable : Table<DailyRewardTableData>
{
    public DailyRewardTable()
        : base()
    {
    }

    [XmlArray("DailyRewards"), XmlArrayItem("DailyReward")]
    public DailyRewardTableData[] DailyRewardList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

public class DailyRewardTableData : BaseProperty
{
    #region columndefine
    [XmlAttribute("Monthly")]
    public int Monthly;
    [XmlAttribute("Main_IconID")]
    public string Main_IconID = string.Empty;
    [XmlAttribute("BG_ImgID")]
    public string BG_ImgID = string.Empty;
    [XmlAttribute("LoginCount")]
    public int LoginCount;
    [XmlAttribute("AccrueNeedCount")]
    public int AccrueNeedCount;
    [XmlAttribute("ItemID")]
    public int ItemID;
    [XmlAttribute("ItemCount")]
    public int ItemCount;
    [XmlAttribute("HeroID")]
    public int HeroID;
    [XmlAttribute("UseData")]
    public int UseData;
    #endregion columndefine
}
