/*
 * Decides whether to show an evaluation prompt. Rows from XML give a trigger type, a completion
 * value and an on/off switch. A flag kept in PlayerPrefs makes each prompt fire once per device.
 */
using System.Xml.Serialization;
using LitJson;

[XmlRoot("EvaluateTable")]
public class EvaluateTable : Table<EvaluateTableData>
{
    [XmlArray("EvaluateTables")] [XmlArrayItem("Evaluate")]
    public EvaluateTableData[] EvaluateList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    public static class AchievementIndex
    {
        public const int ACHIEVEMENT_1004 = 1004;
    }

    /// <summary>
    /// Returns the first row with this ConditionType whether or not IsOpen is set. When no row
    /// matches, it logs and returns null.
    /// </summary>
    public static EvaluateTableData GetPropertyFromConditionType(int ConditionType)
    {
        EvaluateTableData ret = m_table.Find(delegate (EvaluateTableData rhs) { return rhs.ConditionType == ConditionType; });
        if (null == ret)
        {
            UnityEngine.Debug.Log(string.Format("There isn't property of ConditionType" + ConditionType + " in EvaluateTable"));
            return null;
        }
        return ret;
    }
    /// <summary>
    /// 是否弹出评价
    /// </summary>
    /// <param name="ConditionType"></param>
    /// <param name="ConditionComplete">根据类型而定</param>
    /// <returns></returns>
    public static bool CanShowEvaluate(int ConditionType, int ConditionComplete = 0)
    {
        // With the default ConditionComplete of 0, only open rows whose ConditionComplete is 0 can
        // match.
        EvaluateTableData ret =
            m_table.Find(delegate(EvaluateTableData rhs)
            {
                return rhs.ConditionType == ConditionType && rhs.ConditionComplete == ConditionComplete && rhs.IsOpen;
            });
        if (null == ret)
        {
            UnityEngine.Debug.Log(string.Format("There isn't property of ConditionType" + ConditionType + " in EvaluateTable"));
            return false;
        }
        // The flag is set to 1 before returning true, so later calls for any row with this
        // ConditionType return false.
        if (ret.hasEvoluated == 0)
        {
           
            ret.hasEvoluated = 1;
            return true;
        }
        return false;
    }
}


public class EvaluateTableData : BaseProperty
{
    //是否开启
    [XmlAttribute("IsOpen")]
    public bool IsOpen;

    //触发类型
    [XmlAttribute("ConditionType")]
    public int ConditionType;

    //触发条件
    [XmlAttribute("ConditionComplete")]
    public int ConditionComplete;

    //获取是否评价过
    public int hasEvoluated {
        get {
            // Stored in PlayerPrefs under the ConditionType as a string, so type 3 uses key "3",
            // and reads 0 when unset. Rows that share a ConditionType therefore share one flag,
            // and it outlives the loaded table.
            return  UnityEngine.PlayerPrefs.GetInt(ConditionType.ToString(),0);
        }
        set { UnityEngine.PlayerPrefs.SetInt(ConditionType.ToString(), value); } }

}
