/*
 * One hero break level read from XML attributes: its number and name, upgrade and level caps, the
 * hero, BoQiu, jewel and gold counts it needs, a success rate, and attack, defence and HP bonuses.
 */
using System.Xml.Serialization;

public class HeroBreakData : BaseProperty
{
    /// <summary>
    /// Key that HeroBreakTable matches against when looking a level up.
    /// </summary>
    [XmlAttribute("Break")]
    public int Break;
    [XmlAttribute("BreakName")]
    public string BreakName;
    [XmlAttribute("BreakMaxUpgrade")]
    public int BreakMaxUpgrade;
    [XmlAttribute("LevelLimit")]
    public int LevelLimit;
    [XmlAttribute("BreakNeedHeroNum")]
    public int BreakNeedHeroNum;
    [XmlAttribute("BreakNeedBoQiuNum")]
    public int BreakNeedBoQiuNum;
    [XmlAttribute("BreakNeedJewelNum")]
    public int BreakNeedJewelNum;
    [XmlAttribute("BreakNeedGoldNum")]
    public int BreakNeedGoldNum;
    [XmlAttribute("BreakSuccessRate")]
    public int BreakSuccessRate;
    [XmlAttribute("BreakAtkPlus")]
    public int BreakAtkPlus;
    [XmlAttribute("BreakDefencePlus")]
    public int BreakDefencePlus;
    [XmlAttribute("BreakHPPlus")]
    public int BreakHPPlus;

    [XmlAttribute("BreakRate")]
    public int BreakRate;
}
