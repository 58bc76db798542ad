/*
 * Holds one AdventurePlunder row: six resource kinds, each an integer attribute paired with a
 * string count attribute, then three item id and integer count pairs. AdventurePlunderTable binds
 * the rows to the AdventurePlunders array and forwards them to DataList.
 */
using LitJson;
using System.Xml.Serialization;

public class AdventurePlunderTableData : BaseProperty
{
    [XmlAttribute("Water")]
    public int Water;
    /// <summary>
    /// Each resource count is kept as raw attribute text, unlike the integer Item counts below; no
    /// parsing happens in this class.
    /// </summary>
    [XmlAttribute("WaterCount")]
    public string WaterCount;

    [XmlAttribute("Iron")]
    public int Iron;
    [XmlAttribute("IronCount")]
    public string IronCount;

    [XmlAttribute("Rune")]
    public int Rune;
    [XmlAttribute("RuneCount")]
    public string RuneCount;

    [XmlAttribute("Crystal")]
    public int Crystal;
    [XmlAttribute("CrystalCount")]
    public string CrystalCount;

    [XmlAttribute("Cloth")]
    public int Cloth;
    [XmlAttribute("ClothCount")]
    public string ClothCount;

    [XmlAttribute("Gold")]
    public int Gold;
    [XmlAttribute("GoldCount")]
    public string GoldCount;

    [XmlAttribute("Item1")]
    public int Item1;
    [XmlAttribute("Item1Count")]
    public int Item1Count;
    [XmlAttribute("Item2")]
    public int Item2;
    [XmlAttribute("Item2Count")]
    public int Item2Count;
    [XmlAttribute("Item3")]
    public int Item3;
    [XmlAttribute("Item3Count")]
    public int Item3Count;
}




[XmlRoot("AdventurePlunderTable")]
public class AdventurePlunderTable : Table<AdventurePlunderTableData>
{
    [XmlArray("AdventurePlunders")]
    [XmlArrayItem("AdventurePlunder")]
    public AdventurePlunderTableData[] AdventurePlunderList
    {
        get
        {
            return DataList;
        }
        // Assigning replaces DataList as a whole.
        set
        {
            DataList = value;
        }
    }
}
