using System.Xml.Serialization;

/// <summary>
/// One limited-time activity. ToolTip picks the kind (1 boss, 2 hunting, 3 guild, 4 free battle),
/// ActivityTime holds "start-end" and ActivityDay the day of week (8 for every day).
/// </summary>
public class LimitTimeActivityTableData : BaseProperty
{
	[XmlAttribute("ActivityID")]
	public int ActivityID;

	[XmlAttribute("ActivityTime")]
	public string ActivityTime = string.Empty;

	[XmlAttribute("ActivityDay")]
	public int ActivityDay;

	[XmlAttribute("ToolTip")]
	public int ToolTip;
}
