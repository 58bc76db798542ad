/*
 * Loads DragonBuyTimes rows, each a purchase count with a VIP level and a jewel amount, and looks
 * a row up by that count.
 */
using System.Xml.Serialization;

[XmlRoot("DragonBuyTimesTable")]
public class DragonBuyTimesTable : Table<DragonBuyTimesTableData>
{
    [XmlArray("DragonBuyTimess")]
    [XmlArrayItem("DragonBuyTimes")]
    public DragonBuyTimesTableData[] PlunderList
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

    /// <summary>
    /// Matches on Times, not on an id field: GetPropertyFromId(2) returns the row whose Times is 2,
    /// and null when no row has that value.
    /// </summary>
    public static DragonBuyTimesTableData GetPropertyFromId(int times)
    {
        DragonBuyTimesTableData data = m_table.Find((rhs) => { return rhs.Times == times; });

        if (data == null)
        {
            return null;
        }
        return data;
    }
}


public class DragonBuyTimesTableData : BaseProperty
{
    [XmlAttribute("Times")]
    public int Times;
    [XmlAttribute("VipLevel")]
    public int VipLevel;
    [XmlAttribute("JewelNum")]
    public int JewelNum;
}
