/*
 * Loads limited-time activity rows and looks one up by activity ID; the root element name defaults
 * to the class name because there is no XmlRoot.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LimitTimeActivityTable: Table<LimitTimeActivityTableData>
{
    [XmlArray("LimitTimeActivitys")]
    [XmlArrayItem("LimitTimeActivity")]
    public LimitTimeActivityTableData[] ContryList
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
    /// The grade argument is compared with ActivityID; a miss logs through Debug.Log and returns
    /// null.
    /// </summary>
    public static LimitTimeActivityTableData GetPropertyFromGrade(int grade)
    {
        LimitTimeActivityTableData data = m_table.Find((rhs) => { return rhs.ActivityID == grade; });

        if (data == null)
        {
            Debug.Log(string.Format("There isn't property of Grade" + grade + " in VipTable"));
            return null;
        }
        return data;
    }
}
