/*
 * Loads quest rows from a QuestTable document, wrapped in Quests with one Quest element each, into
 * the inherited DataList; this class adds no lookups of its own.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("QuestTable")]
public class QuestTable : Table<QuestTableData>
{
	public QuestTable()
	{}

    [XmlArrayAttribute("Quests")]
    [XmlArrayItemAttribute("Quest")]
    public QuestTableData[] QuestList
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
}
#endregion
