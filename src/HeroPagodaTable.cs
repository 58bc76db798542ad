/*
 * Exposes this table's loaded rows and returns the first one. When the shared static DataList has
 * not been set, it logs and returns null.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("HeroPagodaTable")]
public class HeroPagodaTable : Table<HeroPagodaTableData>
{
    [XmlArray("HeroPagoda")]
    [XmlArrayItem("Pagoda")]
    public HeroPagodaTableData[] HeroPagodaTableList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    public static HeroPagodaTableData GetData()
    {
        if (DataList == null)
        {
            Debug.Log(string.Format("Not Found GlobalTable Data ID = " + 0.ToString()));
            return null;
        }
        return DataList[0];
    }
}
