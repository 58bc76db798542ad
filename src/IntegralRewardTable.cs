/*
 * Binds IntegralReward elements under IntegralRewards to DataList through a pass-through property,
 * so loading replaces the whole row set.
 */
using System.Xml.Serialization;

/// <summary>
/// Table
/// </summary>
[XmlRoot("IntegralRewardTable")]
public class IntegralRewardTable : Table<IntegralRewardTableData>
{
    [XmlArray("IntegralRewards")]
    [XmlArrayItem("IntegralReward")]
    public IntegralRewardTableData[] IntegralRewardList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}
