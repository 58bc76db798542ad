/*
 * Wraps the static DataList of magic trial rows with a lookup by RoomID and a scan for the highest
 * RoomLevel. Both read DataList directly, so rows must be loaded through MagicTrialList first.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("MagicTrialTable")]
public class MagicTrialTable : Table<MagicTrialTableData>
{
    /// <summary>
    /// Array.Find returns the first row whose RoomID matches, or the default value when none does,
    /// so callers should check the result.
    /// </summary>
    public static MagicTrialTableData GetPropertyFromRoomId(int roomId)
    {
        return Array.Find<MagicTrialTableData>(Table<MagicTrialTableData>.DataList, delegate (MagicTrialTableData rhs)
        {
            return rhs.RoomID == roomId;
        });
    }

    /// <summary>
    /// The scan starts at 0, so an empty table, or one whose levels are all 0 or below, yields 0.
    /// For levels 3, 7, 5 it returns 7.
    /// </summary>
    public static int maxRoomLevel
    {
        get
        {
            int maxLevel = 0;
            for (int i = 0; i < Table<MagicTrialTableData>.DataList.Length; ++i)
            {
                MagicTrialTableData data = Table<MagicTrialTableData>.DataList[i];
                if (data.RoomLevel > maxLevel)
                {
                    maxLevel = data.RoomLevel;
                }
            }
            return maxLevel;
        }
    }

    [XmlArray("MagicTrials")]
    [XmlArrayItem("MagicTrial")]
    public MagicTrialTableData[] MagicTrialList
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
