/*
 * XML-mapped table of ghost train shop rows, where the GhostTrainShop element's Shop items fill
 * the shared DataList.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("GhostTrainShopTable")]
public class GhostTrainShopTable : Table<GhostTrainShopTableData>
{
    [XmlArray("GhostTrainShop"), XmlArrayItem("Shop")]
    public GhostTrainShopTableData[] GhostTrainShopTableList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    /// <summary>
    /// Returns only the first row; when no table has been loaded it logs the miss and returns null.
    /// </summary>
    public static GhostTrainShopTableData GetData()
    {
        if (DataList == null)
        {
            //let the engineer know that table data is missing
            Debug.Log(
                string.Format("Not Found GhostTrainShopTable Data ID = 0", 0));
            return null;
        }
        return DataList[0]; ;
    }
}
