/*
 * Loads HeroBreak rows from the HeroBreaks XML array into DataList and finds one by its break
 * level.
 */
using UnityEngine;
using System.Xml.Serialization;

[XmlRoot("HeroBreakTable")]
public class HeroBreakTable : Table<HeroBreakData>
{
    [XmlArray("HeroBreaks"), XmlArrayItem("HeroBreak")]
    public HeroBreakData[] EvaluateList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    public static HeroBreakData GetHeroBreakDataByBreakLevel(int BreakLevel)
    {
        // Matches on the Break field; when no row matches, the miss is logged and null is
        // returned, so callers must check the result.
        HeroBreakData Property = m_table.Find(delegate(HeroBreakData rhs) { return rhs.Break == BreakLevel; });
        if (Property == null)
        {
            //let the engineer know that table data is missing
            Debug.Log(
                string.Format("There isn't property of HeroBreakData" + BreakLevel + " in HeroBreakTable"));
            return null;
        }
        return Property;
    }

}
