/*
 * Deserializes rows that each give an item ID, an item count and a limit. The class adds no lookup
 * of its own and only exposes the row array for XML.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlRoot("DragonGuessSizeTable")]
public class DragonGuessSizeTable : Table<DragonGuessSizeTableData>
{

    [XmlArray("DragonGuessSize")]
    [XmlArrayItem("ExpUpGrade")]
    public DragonGuessSizeTableData[] DragonGuessTableDataList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

public class DragonGuessSizeTableData : BaseProperty
{
    [XmlAttribute("Item_ID")]
    public int Item_ID;

    [XmlAttribute("Item_Count")]
    public int Item_Count;

    [XmlAttribute("Limit")]
    public int Limit;
}
