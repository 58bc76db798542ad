/*
 * Loads hero inherit rows, each a star count with two currency costs, an item cost and several
 * integer values, and looks a row up by Star. With no XmlRoot attribute, XmlSerializer expects the
 * root element to be named HeroInheritTable, after the class.
 */
using UnityEngine;
using System.Xml.Serialization;

public class HeroInheritTable : Table<HeroInheritTableData>
{
    /// <summary>
    /// The array wrapper and each of its items share the element name HeroInherit.
    /// </summary>
    [XmlArray("HeroInherit")]
    [XmlArrayItem("HeroInherit")]
    public HeroInheritTableData[] ContryList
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
    /// Compares star with each row's Star. On a miss it writes a Debug.Log message and returns
    /// null, so callers must check the result.
    /// </summary>
    public static HeroInheritTableData GetPropertyFromGrade(int star)
    {
        HeroInheritTableData data = m_table.Find((rhs) => { return rhs.Star == star; });

        if (data == null)
        {
            Debug.Log(string.Format("There isn't property of Grade" + star + " in VipTable"));
            return null;
        }
        return data;
    }
}

public class HeroInheritTableData : BaseProperty
{
    [XmlAttribute("Star")]
    public int Star;

    [XmlAttribute("Currency_ID1")]
    public int Currency_ID1;

    [XmlAttribute("Quantity1")]
    public int Quantity1;

    [XmlAttribute("Currency_ID2")]
    public int Currency_ID2;

    [XmlAttribute("Quantity2")]
    public int Quantity2;

    [XmlAttribute("Item_ID")]
    public int Item_ID;

    [XmlAttribute("ItemNumber")]
    public int ItemNumber;

    [XmlAttribute("Strengthen")]
    public int Strengthen;

    [XmlAttribute("Level")]
    public int Level;

    [XmlAttribute("Specialization")]
    public int Specialization;

    [XmlAttribute("Skill")]
    public int Skill;
}
