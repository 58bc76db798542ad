/*
 * Loads rows that name the reward items to show for a quest type and type detail. Each row has
 * seven reward slots, each an item ID and an item type. Callers look a row up either by quest type
 * alone or by quest type plus type detail. The numbered RewardItemIDn and RewardItemTypen
 * attributes feed index n-1 of two parallel arrays, so code can loop over the slots.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("QuestRewardShowTable")]
public class QuestRewardShowTable : Table<QuestRewardShowTableData>
{
    [XmlArray("QuestRewardShows")]
    [XmlArrayItem("QuestRewardShow")]
    public QuestRewardShowTableData[] QuestRewardShowTableList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    /// <summary>
    /// 获取奖励显示属性
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static QuestRewardShowTableData GetPropertyFromQuestType(int id)
    {
        var result = m_table.Find(delegate (QuestRewardShowTableData rhs) { return rhs.QuestType == id; });
        if (null == result)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// Both values must match: questType 2 with typeDetail 5 passes over a row of type 2 and detail
    /// 1. Returns null when no row has both.
    /// </summary>
    public static QuestRewardShowTableData GetProperyFromTypeDetail(int questType, int typeDetail)
    {
        var result = m_table.Find(delegate(QuestRewardShowTableData rhs)
        {
            return rhs.QuestType == questType && rhs.TypeDetail == typeDetail;
        });

        if (null == result)
            return null;
        return result;
    }
}

public class QuestRewardShowTableData : BaseProperty
{
    //云锋龘
    [XmlAttribute("QuestType")]
    public int QuestType;

    //类型明细
    [XmlAttribute("TypeDetail")]
    public int TypeDetail;

    /// <summary>
    /// The array size fixes seven slots. These XmlIgnore arrays hold what the numbered properties
    /// read and write, with RewardItemID[i] pairing with RewardItemType[i], and a slot whose
    /// attribute is absent keeps 0.
    /// </summary>
    [XmlIgnore] public int[] RewardItemID = new int[7];
    [XmlIgnore] public int[] RewardItemType = new int[7];

    //龗1
    [XmlAttribute("RewardItemID1")]
    public int RewardItemID1
    {
        get { return RewardItemID[0]; }
        set { RewardItemID[0] = value; }
    }

    //龗类到1
    [XmlAttribute("RewardItemType1")]
    public int RewardItemType1
    {
        get { return RewardItemType[0]; }
        set { RewardItemType[0] = value; }
    }

    //龗2
    [XmlAttribute("RewardItemID2")]
    public int RewardItemID2
    {
        get { return RewardItemID[1]; }
        set { RewardItemID[1] = value; }
    }

    //龗类到2
    [XmlAttribute("RewardItemType2")]
    public int RewardItemType2
    {
        get { return RewardItemType[1]; }
        set { RewardItemType[1] = value; }
    }

    //龗3
    [XmlAttribute("RewardItemID3")]
    public int RewardItemID3
    {
        get { return RewardItemID[2]; }
        set { RewardItemID[2] = value; }
    }

    //龗类到3
    [XmlAttribute("RewardItemType3")]
    public int RewardItemType3
    {
        get { return RewardItemType[2]; }
        set { RewardItemType[2] = value; }
    }

    //龗4
    [XmlAttribute("RewardItemID4")]
    public int RewardItemID4
    {
        get { return RewardItemID[3]; }
        set { RewardItemID[3] = value; }
    }

    //龗类到4
    [XmlAttribute("RewardItemType4")]
    public int RewardItemType4
    {
        get { return RewardItemType[3]; }
        set { RewardItemType[3] = value; }
    }

    //龗5
    [XmlAttribute("RewardItemID5")]
    public int RewardItemID5
    {
        get { return RewardItemID[4]; }
        set { RewardItemID[4] = value; }
    }

    //龗类到5
    [XmlAttribute("RewardItemType5")]
    public int RewardItemType5
    {
        get { return RewardItemType[4]; }
        set { RewardItemType[4] = value; }
    }

    //龗6
    [XmlAttribute("RewardItemID6")]
    public int RewardItemID6
    {
        get { return RewardItemID[5]; }
        set { RewardItemID[5] = value; }
    }

    //龗类到6
    [XmlAttribute("RewardItemType6")]
    public int RewardItemType6
    {
        get { return RewardItemType[5]; }
        set { RewardItemType[5] = value; }
    }
    
    //龗7
    [XmlAttribute("RewardItemID7")]
    public int RewardItemID7
    {
        // The last slot: index 6 is the highest index either array holds.
        get { return RewardItemID[6]; }
        set { RewardItemID[6] = value; }
    }
    
    //龗类到7
    [XmlAttribute("RewardItemType7")]
    public int RewardItemType7
    {
        get { return RewardItemType[6]; }
        set { RewardItemType[6] = value; }
    }
}
