/*
 * Binds guardian level rows, read from a GuardianLevelTable root with a GuardianLevels list of
 * GuardianLevel elements, to the Table base's DataList.
 */
using System.Xml.Serialization;
// GuardianLevelTable
[XmlRoot("GuardianLevelTable")]
public class GuardianLevelTable : Table<GuardianLevelTableData>
{
	public GuardianLevelTable() : base ()
	{
	
	}
	[XmlArray("GuardianLevels"), XmlArrayItem("GuardianLevel")]
	public GuardianLevelTableData[] GuardianLevelList
	{
		get { return DataList;}
		set { DataList=value; }
	}
}

/// <summary>
/// Each row pairs a guardian type and level with an item count and a jewel count. Any attribute
/// left out reads as 0.
/// </summary>
public class GuardianLevelTableData : BaseProperty
{
	#region columndefine
	[XmlAttribute("GuardianType")]
	public int GuardianType;
	[XmlAttribute("Level")]
	public int Level;
	[XmlAttribute("ItemCount")]
	public int ItemCount;
	[XmlAttribute("JewelCount")]
	public int JewelCount;
	#endregion columndefine
}
