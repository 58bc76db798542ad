/*
 * Loads store rows with an item ID, a count, an equipment class and an item count, and finds a row
 * by its ID.
 */
using System.Xml.Serialization;

[XmlRoot("MoveStoreTable")]
public class MoveStoreTable : Table<MoveStoreTableData>
{
    
    [XmlArray("MoveStores")]
    [XmlArrayItem("MoveStore")]
    public MoveStoreTableData[] MoveStoreTableDataList
    {
        get { return DataList; }
        set { DataList = value; }
    }
    /// <summary>
    /// Matches against the ID inherited from BaseProperty and returns the first matching row, or
    /// null when there is none.
    /// </summary>
    public static MoveStoreTableData GetMoveStoreTableData(int id)
    {
        MoveStoreTableData result = m_table.Find(delegate(MoveStoreTableData rhs) { return rhs.ID == id; });
        if (null == result)
        {
            return null;
        }
        return result;
    }
}

public class MoveStoreTableData : BaseProperty
{
    [XmlAttribute("ItemID")]
    public int ItemID;

    [XmlAttribute("Count")]
    public int Count;

    [XmlAttribute("EquipClass")]
    public int EquipClass;
    
    [XmlAttribute("ItemCount")]
    public int ItemCount;

}
