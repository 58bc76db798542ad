/*
 * Declares resource rows read from ResourceTable elements nested in a ResourceTables root and
 * stores them in the inherited DataList. It also offers a static lookup by ID.
 */
using UnityEngine;
using System.Xml.Serialization;

#region Structure

public class ResourceTableData : BaseProperty
{
    [XmlAttribute("Zone")]
    public int Zone;

    [XmlAttribute("ResourseIcon")]
    public string ResourseIcon;

    [XmlAttribute("IconX")]
    public int IconX;

    [XmlAttribute("IconY")]
    public int IconY;

    [XmlAttribute("ResourseType")]
    public int ResourseType;

    [XmlAttribute("BaseRewardItem")]
    public int BaseRewardItem;

    [XmlAttribute("BaseRewardNum")]
    public int BaseRewardNum;       

    [XmlAttribute("IconType")]
    public int IconType;   

}

#endregion

#region Table

[System.Xml.Serialization.XmlRootAttribute("ResourceTable")]
public class ResourceTable : Table<ResourceTableData>
{
	public ResourceTable() : base(){}

    /// <summary>
    /// Whatever its name, this property binds the ResourceTables array of this table.
    /// </summary>
    [XmlArrayAttribute("ResourceTables")]
    [XmlArrayItem("ResourceTable")]
    public ResourceTableData[] PlunderList
	{
        get { return DataList; }
		set{ DataList = value; }
	}
    public static ResourceTableData GetPropertyFromId(int id)
    {
        // The lookup goes through the inherited m_table, not the DataList array bound above, and
        // yields null when no row's ID equals id. Both branches return the same value, so callers
        // must test for null.
        ResourceTableData resourceInfo = m_table.Find((rhs) => rhs.ID == id);

        if (null == resourceInfo)
        {            
            return null;
        }

        return resourceInfo;
    }
}
#endregion ResourceTable
