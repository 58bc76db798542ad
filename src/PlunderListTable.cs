/*
 * Declares plunder reward rows, each read from the attributes of a PlunderList element under
 * PlunderLists, and binds the array to the inherited DataList. No method here reads the values;
 * they are plain data.
 */
using UnityEngine;
using System.Xml.Serialization;

#region Structure

public class PlunderListTableData : BaseProperty
{   
    [XmlAttribute("WinCount_1")]
    public int WinCount_1;

    [XmlAttribute("RewardID_1")]
    public int RewardID_1;

	[XmlAttribute("RewardCount_1")]
    public int RewardCount_1;

    [XmlAttribute("WinCount_2")]
    public int WinCount_2;

    [XmlAttribute("RewardID_2")]
    public int RewardID_2;

    [XmlAttribute("RewardCount_2")]
    public int RewardCount_2;

    [XmlAttribute("ChangeGold")]
    public int ChangeGold;

    [XmlAttribute("PlunderHonor5")]
    public int PlunderHonor5;
}

#endregion

#region Table

[System.Xml.Serialization.XmlRootAttribute("PlunderListTable")]
public class PlunderListTable : Table<PlunderListTableData>
{
	public PlunderListTable() : base(){}

    [XmlArrayAttribute("PlunderLists")]
    [XmlArrayItem("PlunderList")]
    public PlunderListTableData[] PlunderList
	{
        // Assigning this property during deserialization replaces the inherited DataList.
        get { return DataList; }
		set{ DataList = value; }
	}	
}
#endregion PlunderListTable
