/*
 * Loads one row per zone from XML elements named Vip inside GuildAltarBattle. Each row has an icon
 * name, the icon's X and Y placement, a base reward number and a time value. The class adds no
 * lookup methods.
 */
using System.Xml.Serialization;
using UnityEngine;

//公会神坛战
[XmlRoot("GuildAltarBattleTable")]
public class GuildAltarBattleTable : Table<GuildAltarBattleTableData>
{
    [XmlArray("GuildAltarBattle")]
    [XmlArrayItem("Vip")]
    public GuildAltarBattleTableData[] GuildAltarBattleTableDataList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

public class GuildAltarBattleTableData : BaseProperty
{    
    [XmlAttribute("Zone")]
    public int Zone;

    [XmlAttribute("ResourseIcon")]
    public string ResourseIcon;  
    
    [XmlAttribute("IconX")]
    public float IconX;
    
    [XmlAttribute("IconY")]
    public float IconY;
    
    [XmlAttribute("BaseRewardNum")]
    public int BaseRewardNum;
    
    [XmlAttribute("Time")]
    public int Time;
}
