/*
 * Loads VIP rows keyed by Grade and answers three lookups on them: a row by grade, the grade whose
 * GhostTrain is one higher, and a row with a larger GragonRefreshMax. Each lookup first finds the
 * row for the given grade and logs through Debug.Log when that row is missing.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("VipTable")]
public class VipTable : Table<VipTableData>
{
    [XmlArray("Vips")]
    [XmlArrayItem("Vip")]
    public VipTableData[] VipList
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

    #region 非默认函数
    public static VipTableData GetPropertyFromGrade(int grade)
    {
        VipTableData data = m_table.Find((rhs) => { return rhs.Grade == grade; });

        if (data == null)
        {
            Debug.Log(string.Format("There isn't property of Grade" + grade + " in VipTable"));
            return null;
        }
        return data;
    }

    /// <summary>
    /// Returns 0 when grade has no row. Returns grade itself when no row has a GhostTrain one above
    /// the current row's. Otherwise it returns that row's Grade; for example, grade 3 with
    /// GhostTrain 2 returns the grade of the row whose GhostTrain is 3, such as 5.
    /// </summary>
    public static int GetNextGhostTrainGrade(int grade)
    {
        VipTableData currVipData = m_table.Find((rhs) => { return rhs.Grade == grade; });

        if (currVipData == null)
        {
            Debug.Log(string.Format("There isn't property of Grade" + grade + " in VipTable"));
            return 0;
        }

        VipTableData nextVipData = m_table.Find((rhs) => { return rhs.GhostTrain == (currVipData.GhostTrain + 1); });

        if (nextVipData == null)
        {
            return grade;
        }

        return nextVipData.Grade;
    }

    /// <summary>
    /// Returns null both when grade has no row and when no row has a strictly larger
    /// GragonRefreshMax. Equal values never match, so a grade already at the highest value gets
    /// null.
    /// </summary>
    public static VipTableData GetNextDynamicRefresh(int grade)
    {
        VipTableData currVipData = m_table.Find((rhs) => { return rhs.Grade == grade; });

        if (currVipData == null)
        {
            Debug.Log(string.Format("There isn't property of Grade" + grade + " in VipTable"));
            return null;
        }

        VipTableData nextVipData = m_table.Find((rhs) => { return rhs.GragonRefreshMax > currVipData.GragonRefreshMax; });

        if(nextVipData ==  null)
        {
            return null;
        }

        return nextVipData;
    }
    #endregion
}
