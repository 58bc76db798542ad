/*
 * Loads quest chapter rows, each covering the inclusive quest id range from StartQuestID to
 * LastQuestID, and walks those ranges. The chapter holding a quest is found in one of two ways.
 * One way scans for the first row whose LastQuestID covers the id. The other computes a chapter
 * number and type from the id itself: ids below 20000 give type 0, ids from 20000 to 29999 give
 * type 1, and chapters are ten ids wide. GetPrevQuestID and GetNextQuestID use the computed form
 * to step across chapter boundaries.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("QuestListTable")]
public class QuestListTable : Table<QuestListTableData>
{
    // QuestListTableData.QuestType and the ten-thousands digit of a quest id.
    public const int QUEST_TYPE_COMMON = 1;
    public const int QUEST_TYPE_ELITE = 2;

    public QuestListTable()
    {
    }

    [XmlArrayAttribute("QuestLists")]
    [XmlArrayItemAttribute("QuestList")]
    public QuestListTableData[] QuestListList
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
    /// Scans every row without stopping, so if several rows share the id and type, the last one in
    /// list order is returned; null when none match.
    /// </summary>
    static public QuestListTableData GetDataFromIdAndType(int id, int type)
    {
        QuestListTableData tmpData = null;

        for (int i = 0; i < TableList.Count; ++i )
        {
            if (TableList[i].ID == id && TableList[i].QuestType == type)
            {
                tmpData = TableList[i];
            }
        }

        return tmpData;
    }

    /// <summary>
    /// Returns the first row in list order whose LastQuestID is at least id. That is the id's own
    /// chapter only if rows are ordered by ascending LastQuestID. Returns null when id exceeds
    /// every LastQuestID.
    /// </summary>
    static public QuestListTableData GetDataFromQuestId(int id)
    {
        QuestListTableData tmpData = null;

        for (int i = 0; i < TableList.Count; ++i )
        {
            if (id <= TableList[i].LastQuestID)
            {
                tmpData = TableList[i];
                break;
            }
        }
        return tmpData;
    }

    /// <summary>
    /// Counts the quests in the chapter found the same way as in GetDataFromQuestId: StartQuestID
    /// 10001 and LastQuestID 10010 give 10010 - 10001 + 1 = 10. An id past every LastQuestID leaves
    /// tmpData null, and the final line throws NullReferenceException.
    /// </summary>
    static public int GetQuestCountFromQuestId(int id)
    {
        QuestListTableData tmpData = null;

        for (int i = 0; i < TableList.Count; ++i)
        {
            if (id <= TableList[i].LastQuestID)
            {
                tmpData = TableList[i];
                break;
            }
        }
        return tmpData.LastQuestID - tmpData.StartQuestID + 1;
    }

    static public int GetPrevQuestID(int questId)
    {
        // Ids 10001 and 20001 are returned unchanged, before any lookup.
        if( questId == 10001 || questId == 20001 )
        {
            return questId;
        }

        int id = 0; // comp id
        int type = 0;   // comp type
        // Derives the chapter number from the id's offset within its range, ten ids per chapter:
        // 10015 gives (15 - 1) / 10 = 1 with type 0, and 20010 gives (10 - 1) / 10 = 0 with type
        // 1. Ids of 30000 or more skip both branches and keep id 0 and type 0.
        if( questId < 20000 )
        {
            id = (questId % 10000 - 1) / 10;
            type = 0;
        }
        else if( questId < 30000 )
        {
            id = (questId % 20000 - 1) / 10;
            type = 1;
        }

        // comp data
        QuestListTableData compData = null;

        // Like GetDataFromIdAndType, this keeps the last matching row. If no row matches, compData
        // stays null and reading StartQuestID below throws.
        for( int i=0; i<TableList.Count; ++i )
        {
            if (TableList[i].ID == id && TableList[i].QuestType == type)
            {
                compData = TableList[i];
            }
        }

        // 같으면 이전 챕터에서 가장 마지막퀘스트번호 리턴
        if (questId == compData.StartQuestID)
        {
            // At a chapter's first quest, steps back to the row with chapter id - 1 and the same
            // type and returns its LastQuestID. For example, 10011 at the start of chapter 1
            // returns chapter 0's last id.
            compData = TableList.Find(rsh => rsh.id == id - 1 && rsh.QuestType == type);
            return compData.LastQuestID;
        }
        // 아니면 -1 해서 리턴
        return (questId - 1);
    }

    /// <summary>
    /// Mirrors GetPrevQuestID. The last quest of the last chapter has no next quest, so it
    /// returns itself.
    /// </summary>
    static public int GetNextQuestID(int questId)
    {
        int id = 0; // comp id
        int type = 0;   // comp type
        // Uses the same chapter and type derivation as GetPrevQuestID: 10010 gives (10 - 1) / 10 =
        // 0 with type 0.
        if (questId < 20000)
        {
            id = (questId % 10000 - 1) / 10;
            type = 0;
        }
        else if (questId < 30000)
        {
            id = (questId % 20000 - 1) / 10;
            type = 1;
        }

        // comp data
        QuestListTableData compData = null;

        for (int i = 0; i < TableList.Count; ++i)
        {
            if (TableList[i].ID == id && TableList[i].QuestType == type)
            {
                compData = TableList[i];
            }
        }

        // 같으면 다음 챕터의 첫 퀘스트번호 리턴
        if (questId == compData.LastQuestID)
        {
            // At a chapter's last quest, looks for chapter id + 1 of the same type and returns its
            // StartQuestID.
            compData = TableList.Find(rsh => rsh.id == id + 1 && rsh.QuestType == type);
            if (compData == null)
            {
                return questId;
            }
            return compData.StartQuestID;
        }
        // 아니면 +1 해서 리턴
        return (questId + 1);
    }
}
#endregion
