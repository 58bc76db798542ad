/*
 * Binds the ItemUpTable XML root, with its ItemUps list of ItemUp elements, to the rows stored in
 * the Table base.
 */
using System.Xml.Serialization;


[XmlRoot("ItemUpTable")]
public class ItemUpTable : Table<ItemUpTableData>
{
    public ItemUpTable()
        : base()
    {
    }

    [XmlArray("ItemUps"), XmlArrayItem("ItemUp")]
    public ItemUpTableData[] ItemUpList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}
