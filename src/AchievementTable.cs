/*
 * Holds the single loaded table of achievement rows, which InfoTable fills through the two factory
 * overrides, and answers static lookups over it. Rows with MissionType 3 form a chain. MinLimitId
 * finds the row with TaskRank 1, each row's NextMission names the next ID, and MaxLimitId finds
 * the row whose NextMission is 0. Every lookup is a linear Array.Find over Instance.Table, so
 * Awake must run before any static member is used.
 */
using System;
using UnityEngine;

/// <summary>
/// 업적 + 일일임무 + 면재된 보스 사냥
/// </summary>
public class AchievementTable : InfoTable
{
    public static AchievementTable Instance;
    public AchievementTableData[] Table
    {
        get
        {
            return (AchievementTableData[])_infoes;
        }
    }


    static public int MaxLimitId
    {
        get
        {
            // If no type-3 row has NextMission 0, Array.Find returns null and reading ID throws.
            AchievementTableData tableData = Array.Find(Instance.Table, (AchievementTableData rsh) => rsh.MissionType == 3 && rsh.NextMission == 0);
            return tableData.ID;
        }
    }

    static public int MinLimitId
    {
        get
        {
            AchievementTableData tableData = Array.Find(Instance.Table, (AchievementTableData rsh) => rsh.MissionType == 3 && rsh.TaskRank == 1);
            return tableData.ID;
        }
    }

    static public int GetNextLimitId(int id)
    {
        // An id of -1 returns the first link of the chain instead of looking up a row.
        if (id == -1)
        {
            return MinLimitId;
        }
        else
        {
            AchievementTableData achievemtnTableData = GetProperty(id);
            return achievemtnTableData.NextMission;
        }
    }

    static public AchievementTableData GetNextLimitMission(int id)
    {
        if (id == -1)
        {
            return GetProperty(MinLimitId);
        }
        else
        {
            return GetProperty(GetProperty(id).NextMission);
        }
    }

    public override void Awake()
    {
        // Only the first instance registers and loads its file; later copies skip base.Awake and
        // leave Instance unchanged.
        if (Instance == null)
        {
            Instance = this;
            InfoFileName = "AchievementTable";
            base.Awake();
        }
    }

    public override TableInfo[] CreateInfoContainer(int size)
    {
        return new AchievementTableData[size];
    }

    public override TableInfo CreateInfoInstance()
    {
        return new AchievementTableData();
    }

    static public AchievementTableData GetProperty(int id)
    {
        AchievementTableData achievementTableData = Array.Find(Instance.Table, (AchievementTableData rsh) => rsh.ID == id);
        return achievementTableData;
    }
}
