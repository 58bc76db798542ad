/*
 * Describes town-mode entries read from a TownModeTable root whose TownModes list holds TownMode
 * elements. Each row carries a place id, level, time and success rate, pet experience and heart
 * values, and two item rewards. It also holds two pet level and id pairs, drop data, twenty fixed
 * placement object slots and a tooltip. The list property forwards to the inherited DataList, so
 * loaded rows live in the base table.
 */
using System.Xml.Serialization;

/// <summary>
/// 타운 모드에서 탐색에 관련된 테이블
/// </summary>
[XmlRoot("TownModeTable")]
public class TownModeTable : Table<TownModeTableData>
{
    public TownModeTable()
        : base()
    {
    }

    [XmlArray("TownModes"), XmlArrayItem("TownMode")]
    public TownModeTableData[] TownModeList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

/// <summary>
/// Integer columns default to 0 when an element omits the attribute, and callers can't tell that
/// apart from an explicit 0.
/// </summary>
public class TownModeTableData : BaseProperty
{
    #region columndefine
    [XmlAttribute("TownPlaceID")]
    public int TownPlaceID;
    [XmlAttribute("ModeLev")]
    public int ModeLev;
    [XmlAttribute("ModeTime")]
    public int ModeTime;
    [XmlAttribute("SuccessRate")]
    public int SuccessRate;
    [XmlAttribute("PetExp")]
    public int PetExp;
    [XmlAttribute("Heart")]
    public int Heart;
    [XmlAttribute("GetItemID_1")]
    public int GetItemID_1;
    [XmlAttribute("GetItemCount_1")]
    public int GetItemCount_1;
    [XmlAttribute("GetItemID_2")]
    public int GetItemID_2;
    [XmlAttribute("GetItemCount_2")]
    public int GetItemCount_2;
    [XmlAttribute("PeteLev_1")]
    public int PeteLev_1;
    [XmlAttribute("PeteID_1")]
    public int PeteID_1;
    [XmlAttribute("PeteLev_2")]
    public int PeteLev_2;
    [XmlAttribute("PeteID_2")]
    public int PeteID_2;
    [XmlAttribute("DropPet")]
    public int DropPet;
    /// <summary>
    /// XmlSerializer reads an array bound to a single attribute as a whitespace-separated list, so
    /// "3 7 9" gives {3, 7, 9}. When the attribute is absent the field stays null.
    /// </summary>
    [XmlAttribute("DropObj")]
    public int[] DropObj;
    /// <summary>
    /// These are twenty separate columns rather than an array, so code that walks the slots has to
    /// name each field.
    /// </summary>
    [XmlAttribute("PlaceObjID_1")]
    public int PlaceObjID_1;
    [XmlAttribute("PlaceObjID_2")]
    public int PlaceObjID_2;
    [XmlAttribute("PlaceObjID_3")]
    public int PlaceObjID_3;
    [XmlAttribute("PlaceObjID_4")]
    public int PlaceObjID_4;
    [XmlAttribute("PlaceObjID_5")]
    public int PlaceObjID_5;
    [XmlAttribute("PlaceObjID_6")]
    public int PlaceObjID_6;
    [XmlAttribute("PlaceObjID_7")]
    public int PlaceObjID_7;
    [XmlAttribute("PlaceObjID_8")]
    public int PlaceObjID_8;
    [XmlAttribute("PlaceObjID_9")]
    public int PlaceObjID_9;
    [XmlAttribute("PlaceObjID_10")]
    public int PlaceObjID_10;
    [XmlAttribute("PlaceObjID_11")]
    public int PlaceObjID_11;
    [XmlAttribute("PlaceObjID_12")]
    public int PlaceObjID_12;
    [XmlAttribute("PlaceObjID_13")]
    public int PlaceObjID_13;
    [XmlAttribute("PlaceObjID_14")]
    public int PlaceObjID_14;
    [XmlAttribute("PlaceObjID_15")]
    public int PlaceObjID_15;
    [XmlAttribute("PlaceObjID_16")]
    public int PlaceObjID_16;
    [XmlAttribute("PlaceObjID_17")]
    public int PlaceObjID_17;
    [XmlAttribute("PlaceObjID_18")]
    public int PlaceObjID_18;
    [XmlAttribute("PlaceObjID_19")]
    public int PlaceObjID_19;
    [XmlAttribute("PlaceObjID_20")]
    public int PlaceObjID_20;

    /// <summary>
    /// Defaults to an empty string, not null, when the element has no Tooltip attribute.
    /// </summary>
    [XmlAttribute("Tooltip")]
    public string Tooltip = string.Empty;
    #endregion columndefine
}
