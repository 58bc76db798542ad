/*
 * Describes the guardian table's XML: each Guardian element becomes a GuardianTableData row of
 * combat, upgrade and display values. Most attributes bind straight to public fields. RunSpeed is
 * rescaled as it is set. The attack and skill IDs are stored in small arrays that numbered
 * properties fill.
 */
using System.Xml.Serialization;

[XmlRoot("GuardianTable")]
public class GuardianTable : Table<GuardianTableData>
{
    [XmlArray("Guardians")]
    [XmlArrayItem("Guardian")]
    public GuardianTableData[] GuardianList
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

public class GuardianTableData : BaseProperty
{
    [XmlAttribute("GuardianType")]
    public int GuardianType;

    [XmlAttribute("Rare")]
    public bool Rare;

    [XmlAttribute("Grade")]
    public int Grade;

    [XmlAttribute("LevelCheck")]
    public int LevelCheck;

    [XmlAttribute("BattleLevel")]
    public int BattleLevel;

    [XmlAttribute("AttributeID")]
    public int AttributeID;

    [XmlAttribute("SightDistance")]
    public int SightDistance;

    [XmlIgnore]
    private float fRunSpeed = 0;

    [XmlAttribute("Attack")]
    public int Attack;

    /// <summary>
    /// The field is spelled Defence but reads the XML attribute Defense.
    /// </summary>
    [XmlAttribute("Defense")]
    public int Defence;

    [XmlAttribute("HP")]
    public int HP;

    [XmlAttribute("BaseAttackRate")]
    public int BaseAttackRate;

    [XmlAttribute("SkillCount")]
    public int SkillCount;

    [XmlAttribute("RandomDamageRate")]
    public int RandomDamageRate;

    [XmlAttribute("CriticalRate")]
    public int CriticalRate;

    [XmlAttribute("CriticalDamage")]
    public int CriticalDamage;

    [XmlAttribute("SummonTime")]
    public int SummonTime;

    [XmlAttribute("UpGradeID")]
    public int UpGradeID;

    [XmlAttribute("UpTime")]
    public int UpTime;

    [XmlAttribute("UpGoldCount")]
    public int UpGoldCount;

    [XmlAttribute("FxScale")]
    public int FxScale;

    [XmlAttribute("ColliderSize")]
    public int ColliderSize;

    [XmlAttribute("GradeCheck")]
    public int GradeCheck;

    [XmlAttribute("UpNeedJewelCount")]
    public int UpNeedJewelCount;

    [XmlAttribute("DataCode")]
    public string DataCode = string.Empty;

    /// <summary>
    /// Both arrays are allocated at construction, before XmlSerializer calls the numbered setters
    /// below, so those setters have slots to write into.
    /// </summary>
    [XmlIgnore]
    public int[] BaseAttackID = new int[2];

    /// <summary>
    /// Only SkillID_1 and SkillID_2 are bound to XML, filling indexes 0 and 1; indexes 2 and 3 stay
    /// 0 unless other code sets them.
    /// </summary>
    [XmlIgnore]
    public int[] SkillID = new int[4];

    [XmlAttribute("IconID")]
    public string IconID = string.Empty;

    [XmlAttribute("DamageSound")]
    public string DamageSound = string.Empty;

    /// <summary>
    /// The setter divides by 100, so an XML value of 350 yields 3.5. The getter returns the scaled
    /// value, so assigning RunSpeed to itself divides again: 3.5 becomes 0.035.
    /// </summary>
    [XmlAttribute("RunSpeed")]
    public float RunSpeed
    {
        get { return fRunSpeed; }
        set
        {     
            fRunSpeed = value / 100.0f;
        }
    }

    [XmlAttribute("BaseAttackID_1")]
    public int BaseAttackID_1
    {
        get { return BaseAttackID[0]; }
        set { BaseAttackID[0] = value; }
    }

    [XmlAttribute("BaseAttackID_2")]
    public int BaseAttackID_2
    {
        get { return BaseAttackID[1]; }
        set { BaseAttackID[1] = value; }
    }

    [XmlAttribute("SkillID_1")]
    public int SkillID_1
    {
        get { return SkillID[0]; }
        set { SkillID[0] = value; }
    }

    [XmlAttribute("SkillID_2")]
    public int SkillID_2
    {
        get { return SkillID[1]; }
        set { SkillID[1] = value; }
    }
}
