/*
 * Loads summon rows from a SummonTable document, wrapped in Summons with one Summon element each,
 * into the inherited DataList.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("SummonTable")]
public class SummonTable : Table<SummonTableData>
{
	
	public SummonTable()
	{}

	[XmlArrayAttribute("Summons")]
    [XmlArrayItemAttribute("Summon")]
    public SummonTableData[] SummonList
    {
        get
        {
            return DataList;
        }

        set
        {
            DataList = value;
        }
    }
	
}
#endregion
