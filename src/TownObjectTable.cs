/*
 * Describes objects placed in town, loaded from a TownObjectTable root whose TownObjects list
 * holds TownObject elements. A row gathers type, grade and combat stats, item production settings,
 * upgrade costs and materials, icon, sound and scale ids, and skill ids. The skill columns are
 * stored through wrapper properties into two arrays, SkillID and BaseAttackID. Callers can then
 * index skills while the XML keeps one attribute per skill.
 */
using System.Xml.Serialization;

/// <summary>
/// 타운 모드에서 설치되는 가디언들 관련 테이블
/// </summary>
[XmlRoot("TownObjectTable")]
public class TownObjectTable : Table<TownObjectTableData>
{
    public TownObjectTable()
        :base()
    {
    }

    [XmlArray("TownObjects"), XmlArrayItem("TownObject")]
    public TownObjectTableData[] TownObjectList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

public class TownObjectTableData : BaseProperty
{
    [XmlAttribute("DataCode")]
    public string DataCode = string.Empty;
    [XmlAttribute("SubDataCode")]
    public string SubDataCode = string.Empty;
    /// <summary>
    /// XmlSerializer parses enum columns from the member name in the attribute text, and a name
    /// with no matching member fails the load.
    /// </summary>
    [XmlAttribute("TownObjectType")]
    public TownObjectTypeEnum TownObjectType;
    [XmlAttribute("Grade")]
    public int Grade;
    [XmlAttribute("Defense")]
    public int Defense;
    [XmlAttribute("HP")]
    public int HP;
    [XmlAttribute("MakeItem")]
    public int MakeItem;
    [XmlAttribute("MakeCount")]
    public int MakeCount;
    [XmlAttribute("MakeCycle")]
    public int MakeCycle;
    [XmlAttribute("MakeKeep")]
    public int MakeKeep;
    [XmlAttribute("MaxKeep")]
    public int MaxKeep;
    [XmlAttribute("Tooltip")]
    public string Tooltip = string.Empty;
    [XmlAttribute("FxScale")]
    public int FxScale;
    [XmlAttribute("ColliderSize")]
    public int ColliderSize;
    /// <summary>
    /// These icon ids have no initializer, so they are null when absent, unlike Tooltip and the
    /// other string columns that start empty.
    /// </summary>
    [XmlAttribute("IconID")]
    public string IconID;
    [XmlAttribute("IconSmallID")]
    public string IconSmallID;
    [XmlAttribute("MaterielIconID")]
    public string MaterielIconID;
    [XmlAttribute("UpTime")]
    public int UpTime;
    [XmlAttribute("RansomGold")]
    public int RansomGold;
    [XmlAttribute("UpMoneyCount")]
    public int UpMoneyCount;
    [XmlAttribute("UpJewelCount")]
    public int UpJewelCount;
    [XmlAttribute("GradeUpID")]
    public int GradeUpID;
    [XmlAttribute("DamageSound")]
    public string DamageSound = string.Empty;
    [XmlAttribute("UIScale")]
    public int UIScale;
    [XmlAttribute("LobbyScale")]
    public int LobbyScale;
    [XmlAttribute("MakeType")]
    public MakeItemTypeEnum MakeType;
    /// <summary>
    /// Read as an XML boolean, so "true", "false", "1" and "0" are accepted.
    /// </summary>
    [XmlAttribute("ProductionType")]
    public bool ProductionType;
    [XmlAttribute("AccountLevel")]
    public int AccountLevel;
    [XmlAttribute("ProductionItem")]
    public string ProductionItem = string.Empty;
    [XmlAttribute("ProductionIcon")]
    public string ProductionIcon = string.Empty;
    [XmlAttribute("MakeItemIconID")]
    public string MakeItemIconID;
    /// <summary>
    /// The C# names differ from the attribute names. UpMaterialID1 fills Material1 and
    /// UpMaterial1Count fills MaterialCount1, and likewise for 2 and 3. Search by the attribute
    /// name when matching XML.
    /// </summary>
    [XmlAttribute("UpMaterialID1")]
    public int Material1;
    [XmlAttribute("UpMaterialID2")]
    public int Material2;
    [XmlAttribute("UpMaterialID3")]
    public int Material3;
    [XmlAttribute("UpMaterial1Count")]
    public int MaterialCount1;
    [XmlAttribute("UpMaterial2Count")]
    public int MaterialCount2;
    [XmlAttribute("UpMaterial3Count")]
    public int MaterialCount3;
    [XmlAttribute("UpNeedJewelCount")]
    public int UpNeedJewelCount;
    [XmlAttribute("SkillType")]
    public string SkillType;
    [XmlAttribute("SightDistance")]
    public float SightDistance;
    [XmlAttribute("Attack")]
    public int Attack;
    [XmlAttribute("SkillCount")]
    public int SkillCount;
    [XmlAttribute("BaseAttackRate")]
    public int BaseAttackRate;
    /// <summary>
    /// Allocated in the initializer so the Skill properties below can write into slots 0 to 3 as
    /// the serializer sets them. SkillCount is a separate column and is not tied to this length.
    /// </summary>
    [XmlIgnore]
    public int[] SkillID = new int[4];
    /// <summary>
    /// One-slot array that backs the BaseSkill attribute.
    /// </summary>
    [XmlIgnore]
    public int[] BaseAttackID = new int[1];

    /// <summary>
    /// Skill1ID through Skill4ID map to SkillID[0] through SkillID[3], and an omitted attribute
    /// leaves its slot at 0.
    /// </summary>
    [XmlAttribute("Skill1ID")]
    public int SkillID_1
    {
        get { return SkillID[0]; }
        set { SkillID[0] = value; }
    }
    [XmlAttribute("Skill2ID")]
    public int SkillID_2
    {
        get { return SkillID[1]; }
        set { SkillID[1] = value; }
    }
    [XmlAttribute("Skill3ID")]
    public int SkillID_3
    {
        get { return SkillID[2]; }
        set { SkillID[2] = value; }
    }
    [XmlAttribute("Skill4ID")]
    public int SkillID_4
    {
        get { return SkillID[3]; }
        set { SkillID[3] = value; }
    }
    [XmlAttribute("BaseSkill")]
    public int BaseSkill
    {
        get { return BaseAttackID[0]; }
        set { BaseAttackID[0] = value; }
    }
    /// <summary>
    /// These attribute names, MatetialPrice included, must match the XML spelling exactly.
    /// </summary>
    [XmlAttribute("MatetialPrice1")]
    public int MatetialPrice1;
    [XmlAttribute("MatetialPrice2")]
    public int MatetialPrice2;
    [XmlAttribute("StationLevel1")]
    public int StationLevel1;
    [XmlAttribute("StationLevel2")]
    public int StationLevel2;
}
