/*
 * Maps each AdventurePlunderBot XML element to a flat row of attributes: a map name and icon, six
 * numbered groups and a set of gates and guardians. Each group pairs an ObjID with hero id and
 * level pairs. There are four gate ids and six guardian id and level pairs.
 * AdventurePlunderBotTable binds these rows to the AdventurePlunderBots array and passes them
 * straight through to the static DataList shared for this row type.
 */
using System.Xml.Serialization;

public class AdventurePlunderBotTableData : BaseProperty
{
    [XmlAttribute("MapName")]
    public string MapName;
    [XmlAttribute("MapIcon")]
    public string MapIcon;

    /// <summary>
    /// Group 1 of six. Within a group, HeroIDg_n pairs with Levelg_n by matching suffix. Every
    /// group holds two hero slots except group 6, which holds three.
    /// </summary>
    [XmlAttribute("ObjID1")]
    public int ObjID1;
    [XmlAttribute("HeroID1_1")]
    public int HeroID1_1;
    [XmlAttribute("Level1_1")]
    public int Level1_1;
    [XmlAttribute("HeroID1_2")]
    public int HeroID1_2;
    [XmlAttribute("Level1_2")]
    public int Level1_2;

    [XmlAttribute("ObjID2")]
    public int ObjID2;
    [XmlAttribute("HeroID2_1")]
    public int HeroID2_1;
    [XmlAttribute("Level2_1")]
    public int Level2_1;
    [XmlAttribute("HeroID2_2")]
    public int HeroID2_2;
    [XmlAttribute("Level2_2")]
    public int Level2_2;

    [XmlAttribute("ObjID3")]
    public int ObjID3;
    [XmlAttribute("HeroID3_1")]
    public int HeroID3_1;
    [XmlAttribute("Level3_1")]
    public int Level3_1;
    [XmlAttribute("HeroID3_2")]
    public int HeroID3_2;
    [XmlAttribute("Level3_2")]
    public int Level3_2;

    [XmlAttribute("ObjID4")]
    public int ObjID4;
    [XmlAttribute("HeroID4_1")]
    public int HeroID4_1;
    [XmlAttribute("Level4_1")]
    public int Level4_1;
    [XmlAttribute("HeroID4_2")]
    public int HeroID4_2;
    [XmlAttribute("Level4_2")]
    public int Level4_2;

    [XmlAttribute("ObjID5")]
    public int ObjID5;
    [XmlAttribute("HeroID5_1")]
    public int HeroID5_1;
    [XmlAttribute("Level5_1")]
    public int Level5_1;
    [XmlAttribute("HeroID5_2")]
    public int HeroID5_2;
    [XmlAttribute("Level5_2")]
    public int Level5_2;

    /// <summary>
    /// Group 6 is the only group with a third hero and level pair, so code that loops over groups
    /// cannot assume two heroes each.
    /// </summary>
    [XmlAttribute("ObjID6")]
    public int ObjID6;
    [XmlAttribute("HeroID6_1")]
    public int HeroID6_1;
    [XmlAttribute("Level6_1")]
    public int Level6_1;
    [XmlAttribute("HeroID6_2")]
    public int HeroID6_2;
    [XmlAttribute("Level6_2")]
    public int Level6_2;
    [XmlAttribute("HeroID6_3")]
    public int HeroID6_3;
    [XmlAttribute("Level6_3")]
    public int Level6_3;

    /// <summary>
    /// Four gate ids with no levels, unlike the six guardian entries below, which pair GuardianID_n
    /// with GuardianLevel_n. Attributes missing from the XML stay 0.
    /// </summary>
    [XmlAttribute("GateID_1")]
    public int GateID_1;
    [XmlAttribute("GateID_2")]
    public int GateID_2;
    [XmlAttribute("GateID_3")]
    public int GateID_3;
    [XmlAttribute("GateID_4")]
    public int GateID_4;

    [XmlAttribute("GuardianID_1")]
    public int GuardianID_1;
    [XmlAttribute("GuardianLevel_1")]
    public int GuardianLevel_1;
    [XmlAttribute("GuardianID_2")]
    public int GuardianID_2;
    [XmlAttribute("GuardianLevel_2")]
    public int GuardianLevel_2;
    [XmlAttribute("GuardianID_3")]
    public int GuardianID_3;
    [XmlAttribute("GuardianLevel_3")]
    public int GuardianLevel_3;
    [XmlAttribute("GuardianID_4")]
    public int GuardianID_4;
    [XmlAttribute("GuardianLevel_4")]
    public int GuardianLevel_4;
    [XmlAttribute("GuardianID_5")]
    public int GuardianID_5;
    [XmlAttribute("GuardianLevel_5")]
    public int GuardianLevel_5;
    [XmlAttribute("GuardianID_6")]
    public int GuardianID_6;
    [XmlAttribute("GuardianLevel_6")]
    public int GuardianLevel_6;


}


[XmlRoot("AdventurePlunderBotTable")]
public class AdventurePlunderBotTable : Table<AdventurePlunderBotTableData>
{
    /// <summary>
    /// Getter and setter are plain pass-throughs, so setting this during deserialization replaces
    /// DataList as a whole.
    /// </summary>
    [XmlArray("AdventurePlunderBots")]
    [XmlArrayItem("AdventurePlunderBot")]
    public AdventurePlunderBotTableData[] AdventurePlunderBoteList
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
