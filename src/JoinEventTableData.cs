/*
 * Table row read from XML attributes GroupID and JoinNO.
 */
using System.Xml.Serialization;

public class JoinEventTableData : BaseProperty
{
	[XmlAttribute("GroupID")]
	public int GroupID;

	[XmlAttribute("JoinNO")]
	public int JoinNO;
}
