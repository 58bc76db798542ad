/*
 * Loads level rows from a LevelTable document, wrapped in Levels with one Level element each, and
 * looks up a row by its Level value through the inherited m_table, giving null when none matches.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("LevelTable")]
public class LevelTable : Table<LevelTableData>
{
    public LevelTable()
    {
    }

    [XmlArrayAttribute("Levels")]
    [XmlArrayItemAttribute("Level")]
    public LevelTableData[] LevelList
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

    static public LevelTableData GetPropertyFromLevel(int level)
    {
        LevelTableData findData = m_table.Find(rhs => rhs.Level == level);
        if (findData == null)
            return null;
        return findData;
    }
}

#endregion
