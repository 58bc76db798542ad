/*
 * One row of the challenge integral table: a Number, monster and boss base values, six numbered
 * TimeMin, TimeMax and TimeFactor triples, and a tooltip, each read from the XML attribute of the
 * same name.
 */
using System.Xml.Serialization;


#region TableDataNode

public class ChallengeIntegralTableData : BaseProperty
{
    [XmlAttributeAttribute("Number")]
    public int Number;
    [XmlAttributeAttribute("MonsterBase")]
    public int MonsterBase;
    [XmlAttributeAttribute("BossBase")]
    public int BossBase;
    /// <summary>
    /// The six triples are flat fields, one XML attribute each, not an array; nothing here checks
    /// that a TimeMin is at most its TimeMax.
    /// </summary>
    [XmlAttributeAttribute("TimeMin1")]
    public int TimeMin1;
    [XmlAttributeAttribute("TimeMax1")]
    public int TimeMax1;
    [XmlAttributeAttribute("TimeFactor1")]
    public int TimeFactor1;
    [XmlAttributeAttribute("TimeMin2")]
    public int TimeMin2;
    [XmlAttributeAttribute("TimeMax2")]
    public int TimeMax2;
    [XmlAttributeAttribute("TimeFactor2")]
    public int TimeFactor2;
    [XmlAttributeAttribute("TimeMin3")]
    public int TimeMin3;
    [XmlAttributeAttribute("TimeMax3")]
    public int TimeMax3;
    [XmlAttributeAttribute("TimeFactor3")]
    public int TimeFactor3;
    [XmlAttributeAttribute("TimeMin4")]
    public int TimeMin4;
    [XmlAttributeAttribute("TimeMax4")]
    public int TimeMax4;
    [XmlAttributeAttribute("TimeFactor4")]
    public int TimeFactor4;
    [XmlAttributeAttribute("TimeMin5")]
    public int TimeMin5;
    [XmlAttributeAttribute("TimeMax5")]
    public int TimeMax5;
    [XmlAttributeAttribute("TimeFactor5")]
    public int TimeFactor5;
    [XmlAttributeAttribute("TimeMin6")]
    public int TimeMin6;
    [XmlAttributeAttribute("TimeMax6")]
    public int TimeMax6;
    [XmlAttributeAttribute("TimeFactor6")]
    public int TimeFactor6;
    /// <summary>
    /// Defaults to empty, so a row without a ToolTip attribute yields an empty string rather than
    /// null.
    /// </summary>
    [XmlAttributeAttribute("ToolTip")]
    public string ToolTip = string.Empty;
}
#endregion
