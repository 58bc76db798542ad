/*
 * Holds one help entry from XML attributes; the nested ID enum is declared new, hiding an ID
 * member of BaseProperty.
 */
using System.Xml.Serialization;

public class HelpTableData : BaseProperty
{
	[XmlAttribute("Group")]
	public int Group;
	[XmlAttribute("IconID")]
	public string IconID;
    [XmlAttribute("ImageName")]
	public string ImageName;
    [XmlAttribute("Description")]
	public string Description;

	public enum GROUP
	{
		COMMON = 0,
	}

	public new enum ID
	{
		GETTINGSTARTED_01 = 1,
	}
}
