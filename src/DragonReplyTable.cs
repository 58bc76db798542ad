/*
 * Loads DragonReply rows, each an IntervalID with HP lower and upper values and two coefficients,
 * and looks a row up by IntervalID.
 */
using System.Xml.Serialization;

[XmlRoot("DragonReplyTable")]
public class DragonReplyTable : Table<DragonReplyTableData>
{
    [XmlArray("DragonReplyTables")]
    [XmlArrayItem("DragonReply")]
    public DragonReplyTableData[] PlunderList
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
    /// Compares id with IntervalID; GetPropertyFromId(4) returns the row whose IntervalID is 4, and
    /// null when no row carries it, so callers must check for null.
    /// </summary>
    public static DragonReplyTableData GetPropertyFromId(int id)
    {
        DragonReplyTableData data = m_table.Find((rhs) => { return rhs.IntervalID == id; });

        if (data == null)
        {
            return null;
        }
        return data;
    }
}

public class DragonReplyTableData : BaseProperty
{
    [XmlAttribute("IntervalID")]
    public int IntervalID;
    [XmlAttribute("HPLower")]
    public int HPLower;
    [XmlAttribute("HPTop")]
    public int HPTop;
    [XmlAttribute("HPCoefficient1")]
    public int HPCoefficient1;
    [XmlAttribute("HPCoefficient2")]
    public int HPCoefficient2;
}
