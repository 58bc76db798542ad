/*
 * Holds crafting rows deserialized from MakeItemData elements inside a MakeItemDatas root. Each
 * row is filled only from XML attributes and stored in the inherited DataList through
 * MakeItemList. The class adds no lookup logic of its own.
 */
using UnityEngine;
using System.Xml.Serialization;

#region Structure

public class MakeItemTableData : BaseProperty
{
    /// <summary>
    /// XmlSerializer parses enum-typed attributes by member name. A value in the file that matches
    /// no member of MakeItemTypeEnum or TownObjectTypeEnum makes deserialization fail, and an
    /// absent attribute leaves the enum's zero value.
    /// </summary>
    [XmlAttribute("MakeType")]
    public MakeItemTypeEnum MakeType;

    [XmlAttribute("TownObjectType")]
    public TownObjectTypeEnum TownObjectType;

    [XmlAttribute("MakeLevel")]
    public int MakeLevel;

    [XmlAttribute("MakeItemID")]
    public int MakeItemID;

    [XmlAttribute("TreeCount")]
    public int TreeCount;

    [XmlAttribute("MineralCount")]
    public int MineralCount;

    [XmlAttribute("SkinCount")]
    public int SkinCount;

    [XmlAttribute("MagicCount")]
    public int MagicCount;

    [XmlAttribute("PieceCount")]
    public int PieceCount;

    [XmlAttribute("TreeBuyCount")]
    public int TreeBuyCount;

    [XmlAttribute("MineralBuyCount")]
    public int MineralBuyCount;

    [XmlAttribute("SkinBuyCount")]
    public int SkinBuyCount;

    [XmlAttribute("MagicBuyCount")]
    public int MagicBuyCount;

    [XmlAttribute("GetExp")]
    public int GetExp;

    [XmlAttribute("BaseMakeRate")]
    public int BaseMakeRate;

    [XmlAttribute("MakeRate_1")]
    public int MakeRate_1;

    [XmlAttribute("MakeRate_2")]
    public int MakeRate_2;

    [XmlAttribute("MakeRate_3")]
    public int MakeRate_3;    

    /// <summary>
    /// Unlike the numeric fields, these strings have no initializer. ToolTip, Text_1 and Text_2
    /// therefore stay null for rows whose XML omits them.
    /// </summary>
    [XmlAttribute("ToolTip")]
    public string ToolTip;

    [XmlAttribute("Text_1")]
    public string Text_1;

    [XmlAttribute("Text_2")]
    public string Text_2;

    [XmlAttribute("SpecialItemID")]
    public int SpecialItemID;

    [XmlAttribute("SpecialID")]
    public int SpecialID;

    [XmlAttribute("SpecialItemNum")]
    public int SpecialItemNum;

    [XmlAttribute("GodItemID1")]
    public int GodItemID1;

    [XmlAttribute("GodItemID2")]
    public int GodItemID2;

    [XmlAttribute("GodItemNum1")]
    public int GodItemNum1;

    [XmlAttribute("GodItemNum2")]
    public int GodItemNum2;       

}

#endregion Structure

#region Table

[System.Xml.Serialization.XmlRootAttribute("MakeItemTable")]
public class MakeItemTable : Table<MakeItemTableData>
{
    public MakeItemTable()
        : base()
    {
    }

    [XmlArrayAttribute("MakeItemDatas")]
    [XmlArrayItem("MakeItemData")]
    public MakeItemTableData[] MakeItemList
    {
        // Returns the inherited DataList reference itself; the array is not copied.
        get { return DataList; }
        set { DataList = value; }
    }
}

#endregion MakeItemTable
