/*
 * Loads quest monster rows from a QuestMonsterTable document and looks up a row by
 * MonsterTableDataCode through the inherited m_table, giving null when no row has that code; when
 * codes repeat, Find decides which row comes back.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("QuestMonsterTable")]
public class QuestMonsterTable : Table<QuestMonsterTableData>
{
    public QuestMonsterTable()
    { }

    [XmlArrayAttribute("QuestMonsters")]
    [XmlArrayItemAttribute("QuestMonster")]
    public QuestMonsterTableData[] QuestMonsterList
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

    static public QuestMonsterTableData GetPropertyFromMonsterDataCode(int code)
    {
        QuestMonsterTableData findData = m_table.Find(rhs => rhs.MonsterTableDataCode == code);
        if (findData == null)
            return null;
        return findData;
    }
}

#endregion
