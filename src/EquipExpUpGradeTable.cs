/*
 * Reads per-level equipment experience rows and binds them to DataList through the
 * EquipExpUpGrades array.
 */
using LitJson;
using System.Xml.Serialization;
using UnityEngine;
/// <summary>
/// data
/// </summary>
public class EquipExpUpGradeTableData : BaseProperty
{
	[XmlAttribute("Level")]
	public int Level;
	/// <summary>
	/// XML is matched on the attribute string, not the field name, so NeedExp reads EquipNeedExp.
	/// EquipNeedJewel keeps the prefix in both.
	/// </summary>
	[XmlAttribute("EquipNeedExp")]
	public int NeedExp;
	[XmlAttribute("EquipProvideExp")]
	public int ProvideExp;
	[XmlAttribute("EquipNeedGold")]
	public int NeedGold;
	[XmlAttribute("EquipNeedJewel")]
	public int EquipNeedJewel;
}
/// <summary>
/// table
/// </summary>
[XmlRoot("EquipExpUpGradeTable")]
public class EquipExpUpGradeTable : Table<EquipExpUpGradeTableData>
{
	[XmlArray("EquipExpUpGrades")]
	[XmlArrayItem("EquipExpUpGrade")]
	public EquipExpUpGradeTableData[] equipExpUpGradeList
	{
		get { return DataList; }
		set { DataList = value; }
	}
}
