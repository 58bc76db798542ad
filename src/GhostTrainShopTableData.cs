/*
 * One shop row read from XML attributes: the item sold with its count, icon and atlas, the price
 * item with its count, icon and atlas, a star condition and a buy time.
 */
using System.Xml.Serialization;

public class GhostTrainShopTableData : BaseProperty
{
    [XmlAttribute("SellItemID")]
    public int SellItemID;
    [XmlAttribute("SellItemName")]
    public string SellItemName;
    [XmlAttribute("SellItemCount")]
    public int SellItemCount;
    [XmlAttribute("ItemIcon")]
    public string ItemIcon;
    [XmlAttribute("ItemAtlas")]
    public string ItemAtlas;
    [XmlAttribute("PriceItemID")]
    public int PriceItemID;
    [XmlAttribute("PriceItemCount")]
    public int PriceItemCount;
    [XmlAttribute("PriceIcon")]
    public string PriceIcon;
    [XmlAttribute("PriceAtlas")]
    public string PriceAtlas;
    [XmlAttribute("StarCondition")]
    public int StarCondition;
    [XmlAttribute("BuyTime")]
    public int BuyTime;
}
