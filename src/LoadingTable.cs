/*
 * Binds each Loading element inside Loadings to a LoadingTableData row kept in the inherited
 * DataList.
 */
using System.Xml.Serialization;

[XmlRoot("LoadingTable")]
public class LoadingTable : Table<LoadingTableData>
{
    [XmlArray("Loadings")]
    [XmlArrayItem("Loading")]
    public LoadingTableData[] LoadingList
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
