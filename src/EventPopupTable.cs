/*
 * Describes event popup rows, each with three event store id slots, an image name and an
 * AppearOrder value. EventPopupTable binds the rows to DataList through the EventPopups array.
 */
using System.Xml.Serialization;

public class EventPopupTableData : BaseProperty
{
    [XmlAttribute("EventPopupCheck")]
    public int EventPopupCheck;
    [XmlAttribute("PopupOpenType")]
    public int PopupOpenType;
    [XmlAttribute("EventPopupType")]
    public int EventPopupType;
    /// <summary>
    /// Three fixed store id slots; an attribute missing from the XML leaves its slot at 0.
    /// </summary>
    [XmlAttribute("EventStoreID_1")]
    public int EventStoreID_1;
    [XmlAttribute("EventStoreID_2")]
    public int EventStoreID_2;
    [XmlAttribute("EventStoreID_3")]
    public int EventStoreID_3;
    [XmlAttribute("EventImage")]
    public string EventImage;
    [XmlAttribute("AppearOrder")]
    public int AppearOrder;
}
/// <summary>
/// Table
/// </summary>
[XmlRoot("EventPopupTable")]
public class EventPopupTable : Table<EventPopupTableData>
{
    [XmlArray("EventPopups")]
    [XmlArrayItem("EventPopup")]
    public EventPopupTableData[] EventPopupList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}
