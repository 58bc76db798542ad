/*
 * Loads join event rows from a JoinEventTable document and offers static lookups over the
 * inherited m_table by GroupID, optionally narrowed by JoinNO.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("JoinEventTable")]
public class JoinEventTable : Table<JoinEventTableData>
{
    public JoinEventTable()
    { }

    [XmlArrayAttribute("JoinEvents")]
    [XmlArrayItemAttribute("JoinEvent")]
    public JoinEventTableData[] JoinEventList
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

    static public JoinEventTableData GetPropertyFromGroup(int groupID)
    {
        JoinEventTableData findData = m_table.Find(rhs => rhs.GroupID == groupID);
        if (findData == null)
            return null;
        return findData;
    }

    /// <summary>
    /// Matches on both GroupID and JoinNO. The one-argument overload above matches on GroupID
    /// alone, so when a group has several rows it returns whichever one Find picks. Both overloads
    /// return null when nothing matches.
    /// </summary>
    static public JoinEventTableData GetPropertyFromGroup(int groupID, int joinNO)
    {
        JoinEventTableData findData = m_table.Find(rhs => rhs.GroupID == groupID && rhs.JoinNO == joinNO);
        if (findData == null)
            return null;
        return findData;
    }
}

#endregion
