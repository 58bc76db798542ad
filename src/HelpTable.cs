/*
 * Loads Help rows and returns the rows that belong to one group number.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("HelpTable")]
public class HelpTable : Table<HelpTableData>
{
    [XmlArray("Helps")]
    [XmlArrayItem("Help")]
    public HelpTableData[] HelpList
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
    /// Returns null when DataList is null or empty. Otherwise Array.FindAll returns an array, which
    /// is empty if no row's Group equals groupNum. This static method reads DataList, so DataList
    /// is a static member.
    /// </summary>
    public static HelpTableData[] GetCategoryDatasFromGroup(int groupNum)
    {
        HelpTableData[] GroupData = null;

        if (DataList != null && DataList.Length > 0)
        {
            GroupData = Array.FindAll(DataList, data => data.Group == groupNum);
        }

        return GroupData;
    }
}
