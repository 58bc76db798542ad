/*
 * Maps each CastleLevel element to an Accountlevel and CastleLevel pair, and binds the
 * CastleLevels array straight to the shared DataList.
 */
using System.Xml.Serialization;

public class CastleLevelTableData : BaseProperty
{
	[XmlAttribute("Accountlevel")]
	public int Accountlevel;
	[XmlAttribute("CastleLevel")]
	public int CastleLevel;
}
/// <summary>
/// Table
/// </summary>
[XmlRoot("CastleLevelTable")]
public class CastleLevelTable : Table<CastleLevelTableData>
{
	[XmlArray("CastleLevels")]
	[XmlArrayItem("CastleLevel")]
	public CastleLevelTableData[] CastleLevelList
	{
		get { return DataList; }
		set { DataList = value; }
	}
}
