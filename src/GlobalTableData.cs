/*
 * One global setting row, holding an integer Note and a text StringNote, each read from an XML
 * attribute.
 */
using System.Xml.Serialization;
public class GlobalTableData : BaseProperty
{
	#region columndefine
	[XmlAttribute("Note")]
	public int Note;
	[XmlAttribute("StringNote")]
    public string StringNote = string.Empty;
	#endregion columndefine
}
