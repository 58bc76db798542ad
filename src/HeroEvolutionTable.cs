/*
 * Describes hero evolution rows loaded from HeroEvolution elements under a HeroEvolutions root and
 * kept in the inherited DataList. Each row holds two five-slot int arrays that the XML never sees
 * directly. Numbered attribute properties read and write single slots, so code can loop over the
 * arrays while the file keeps flat, numbered attributes.
 */
using UnityEngine;
using System.Xml.Serialization;

#region Structure

public class HeroEvolutionTableData : BaseProperty
{
    /// <summary>
    /// The field initializer allocates the array before the serializer runs, so every
    /// EvolutionItemNumN setter has a slot to write. An absent attribute leaves its slot at 0.
    /// </summary>
    [XmlIgnore()]
    public int[] EvolutionItemNums = new int[5];
    /// <summary>
    /// Each numbered property is a view onto one fixed index: EvolutionItemNum1 is slot 0 and
    /// EvolutionItemNum5 is slot 4. Adding a sixth attribute would also need a longer array.
    /// </summary>
    [XmlAttribute("EvolutionItemNum1")]
    public int EvolutionItemNum1 { get { return EvolutionItemNums[0]; } set { EvolutionItemNums[0] = value; } }
    [XmlAttribute("EvolutionItemNum2")]
    public int EvolutionItemNum2 { get { return EvolutionItemNums[1]; } set { EvolutionItemNums[1] = value; } }
    [XmlAttribute("EvolutionItemNum3")]
    public int EvolutionItemNum3 { get { return EvolutionItemNums[2]; } set { EvolutionItemNums[2] = value; } }
    [XmlAttribute("EvolutionItemNum4")]
    public int EvolutionItemNum4 { get { return EvolutionItemNums[3]; } set { EvolutionItemNums[3] = value; } }
    [XmlAttribute("EvolutionItemNum5")]
    public int EvolutionItemNum5 { get { return EvolutionItemNums[4]; } set { EvolutionItemNums[4] = value; } }

    /// <summary>
    /// Same scheme as EvolutionItemNums, with EvolutionItem1 to EvolutionItem5 mapped to indexes 0
    /// to 4.
    /// </summary>
    [XmlIgnore()]
    public int[] EvolutionItems = new int[5];
    [XmlAttribute("EvolutionItem1")]
    public int EvolutionItem1 { get { return EvolutionItems[0]; } set { EvolutionItems[0] = value; } }
    [XmlAttribute("EvolutionItem2")]
    public int EvolutionItem2 { get { return EvolutionItems[1]; } set { EvolutionItems[1] = value; } }
    [XmlAttribute("EvolutionItem3")]
    public int EvolutionItem3 { get { return EvolutionItems[2]; } set { EvolutionItems[2] = value; } }
    [XmlAttribute("EvolutionItem4")]
    public int EvolutionItem4 { get { return EvolutionItems[3]; } set { EvolutionItems[3] = value; } }
    [XmlAttribute("EvolutionItem5")]
    public int EvolutionItem5 { get { return EvolutionItems[4]; } set { EvolutionItems[4] = value; } }

    [XmlAttribute("HeroStep")]
    public int HeroStep;
    [XmlAttribute("HeroLevel")]
    public int HeroLevel;
    [XmlAttribute("HeroUpgrade")]
    public int HeroUpgrade;
    [XmlAttribute("EvolutionMoneyID")]
    public int EvolutionMoneyID;
    [XmlAttribute("EvolutionMoneyCount")]
    public int EvolutionMoneyCount;
    [XmlAttribute("HeroFragmentID")]
    public int HeroFragmentID;
    [XmlAttribute("HeroFragmentCount")]
    public int HeroFragmentCount;
    [XmlAttribute("SpecialMaterialID")]
    public int SpecialMaterialID;
    [XmlAttribute("SpecialMaterialCount")]
    public int SpecialMaterialCount;
    [XmlAttribute("GetHeroID")]
    public int GetHeroID;
    [XmlAttribute("EvolutionJewelCount")]
    public int EvolutionJewelCount;
}

#endregion
#region Table

[System.Xml.Serialization.XmlRootAttribute("HeroEvolutionTable")]
public class HeroEvolutionTable : Table<HeroEvolutionTableData>
{
    public HeroEvolutionTable()
        : base()
    {
    }

    [XmlArrayAttribute("HeroEvolutions")]
    [XmlArrayItem("HeroEvolution")]
    public HeroEvolutionTableData[] HeroEvolutionList
    {
        // Getter and setter share the inherited DataList, so deserializing replaces the whole
        // array at once.
        get { return DataList; }
        set { DataList = value; }
    }
}
#endregion HeroEvolutionTable
