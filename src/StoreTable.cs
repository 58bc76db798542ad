/*
 * Binds the StoreTable XML root, with its Stores list of Store elements, straight to the rows kept
 * by the Table base.
 */
using System.Xml.Serialization;

[XmlRoot("StoreTable")]
public class StoreTable : Table<StoreTableData>
{
    public StoreTable()
        : base()
    {
    }

    [XmlArray("Stores"), XmlArrayItem("Store")]
    public StoreTableData[] StoreList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}
