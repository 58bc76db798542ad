/*
 * Loads rows that pair a day number with a required item ID and item count from XML, and finds a
 * row by its SetDay value through the table's shared static lookup.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("AttributeDungeonTable")]
public class AttributeDungeonTable : Table<AttributeDungeonTableData>
{
    [XmlArray("AttributeDungeon")]
    [XmlArrayItem("GamePluck")]
    public AttributeDungeonTableData[] AttributeDungeonTableDataList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    /// <summary>
    /// Returns the first row whose SetDay equals day, or null when no row has that day.
    /// </summary>
    public static AttributeDungeonTableData GetFromDay(int day)
    {
        AttributeDungeonTableData result = m_table.Find(delegate(AttributeDungeonTableData rhs) { return rhs.SetDay == day; });
        if (null == result)
        {
            return null;
        }
        return result;
    }
}

public class AttributeDungeonTableData : BaseProperty
{    
    [XmlAttribute("SetDay")]
    public int SetDay;
    
    [XmlAttribute("NeedItemID")]
    public int NeedItemID;
    
    [XmlAttribute("NeedItemNum")]
    public int NeedItemNum;
}
