/*
 * Maps per-level upgrade rows holding experience needs, gold, jewel and item costs, per-colour
 * totals, a returned item and enhance bonuses, and exposes them through the ExpUpGrades array.
 * GetPropertyFromLevel looks a row up by its Level value in m_table, which must be filled before
 * the lookup is called. It logs and returns null when no row matches.
 */
using System.Xml.Serialization;
using LitJson;
using UnityEngine;

//经验升级数据的类
public class ExpUpGradeTableData : BaseProperty
{
    [XmlAttribute("Level")]
    public int Level;

    [XmlAttribute("NeedExp")]
    public int NeedExp;

    [XmlAttribute("ProvideExp")]
    public int ProvideExp;

    [XmlAttribute("NeedGold")]
    public int NeedGold;

    [XmlAttribute("NeedJewel")]
    public int NeedJewel;

    [XmlAttribute("NeedItemID")]
    public int NeedItemID;

    [XmlAttribute("NeedItemNum")]
    public int NeedItemNum;

    /// <summary>
    /// TotalWhite through TotalBlack are nine per-colour totals read as independent integers;
    /// nothing here relates them to each other.
    /// </summary>
    [XmlAttribute("TotalWhite")]
    public int TotalWhite;

    [XmlAttribute("TotalGrag")]
    public int TotalGrag;

    [XmlAttribute("TotalGreen")]
    public int TotalGreen;

    [XmlAttribute("TotalBlue")]
    public int TotalBlue;

    [XmlAttribute("TotalViolet")]
    public int TotalViolet;

    [XmlAttribute("TotalOrange")]
    public int TotalOrange;

    [XmlAttribute("TotalGold")]
    public int TotalGold;

    [XmlAttribute("TotalRed")]
    public int TotalRed;

    [XmlAttribute("TotalBlack")]
    public int TotalBlack;

    [XmlAttribute("ReturnItem")]
    public int ReturnItem;

    [XmlAttribute("ReturnNum")]
    public int ReturnNum;

    [XmlAttribute("EnhanceAtkPlus")]
    public int EnhanceAtkPlus;

    [XmlAttribute("EnhanceDefencePlus")]
    public int EnhanceDefencePlus;

    [XmlAttribute("EnhanceHPPlus")]
    public int EnhanceHPPlus;
}




[XmlRoot("ExpUpGradeTable")]
public class ExpUpGradeTable : Table<ExpUpGradeTableData>
{
    [XmlArray("ExpUpGrades")]
    [XmlArrayItem("ExpUpGrade")]
    
    public ExpUpGradeTableData[] ExpUpGradeTableDataList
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
    /// Matches on Level through m_table.Find. When no row has that level, for example level 0 in a
    /// table whose rows start at 1, it logs and returns null, so callers must check the result
    /// before use.
    /// </summary>
    public static ExpUpGradeTableData GetPropertyFromLevel(int level)
    {
        ExpUpGradeTableData expUpGradeTableData = m_table.Find((ExpUpGradeTableData rhs) => rhs.Level == level);
        if (expUpGradeTableData == null)
        {
            // The message is built by concatenation and has no placeholders, so string.Format with
            // an empty argument array returns it unchanged.
            Debug.Log(string.Format("There isn't property of name" + level + " in ExpUpGradeTable", new object[0]));
        }

        return expUpGradeTableData;
    }
}
