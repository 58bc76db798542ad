/*
 * Declares the PvP grade table's XML. Each PvPGrade element becomes a PvPGradeTableData row
 * holding display names, per-mode icons and point ranges for the 3v3, 1v1 and plunder modes. Every
 * field except PvPTeamBattleType is read from an attribute of its row.
 */
using System.Xml.Serialization;

// 段位表
[XmlRoot("PvPGradeTable")]
public class PvPGradeTable : Table<PvPGradeTableData>
{

    [XmlArray("PvPGrades")]
    [XmlArrayItem("PvPGrade")]
    public PvPGradeTableData[] PvPGradeList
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
}

// 段位数据
public class PvPGradeTableData : BaseProperty
{
    /// <summary>
    /// The string fields have no initializer, so a row missing one of these attributes leaves that
    /// field null.
    /// </summary>
    [XmlAttribute("Name2")]
    public string Name2;

    [XmlAttribute("Name3")]
    public string Name3;

    [XmlAttribute("TeamBattleIcon")]
    public string TeamBattleIcon;  // 3V3图片

    [XmlAttribute("ScuffleIcon")]
    public string ScuffleIcon;     // 1V1图片

    [XmlAttribute("PlunderIcon")]
    public string PlunderIcon;     // 偷城段位

    [XmlAttribute("PlunderGrade")]
    public int PlunderGrade;       // 偷城战斗力等级

    /// <summary>
    /// The three MinPoint fields pair with the three MaxPoint fields below by mode prefix:
    /// TeamBattle, Scuffle and Plunder.
    /// </summary>
    [XmlAttribute("TeamBattleMinPoint")]
    public int TeamBattleMinPoint;         // 3V3最小分数

    [XmlAttribute("ScuffleMinPoint")]
    public int ScuffleMinPoint;            // 1V1最小分数

    [XmlAttribute("PlunderMinPoint")]
    public int PlunderMinPoint;            // 偷袭最小分数

    [XmlAttribute("TeamBattleMaxPoint")]
    public int TeamBattleMaxPoint;         // 3V3段位最大分数

    [XmlAttribute("ScuffleMaxPoint")]
    public int ScuffleMaxPoint;            // 1V1段位最大分数

    [XmlAttribute("PlunderMaxPoint")]
    public int PlunderMaxPoint;            // 偷袭段位最大分数

    [XmlAttribute("Name4")]
    public string Name4;

    [XmlAttribute("KnightIcon")]
    public string KnightIcon;        // 称号

    [XmlAttribute("KnightNum")]
    public int KnightNum;            // 勇士令牌最小需求值

    /// <summary>
    /// XmlIgnore keeps this field out of the XML, so it holds its type's default value until other
    /// code assigns it.
    /// </summary>
    [XmlIgnore]
    public RankOrIntegralType PvPTeamBattleType;
}
