using System.Xml.Serialization;

/// <summary>
/// One product of the honour shop. Tap is the tab (1 buy now, 2 paid with honour, 3 transcend
/// exchange) and Positon the order inside it. SellType tells what is sold, as the Shop_Honor reply's
/// table_type does: 1 an account value, 2 a hero, 3 an item; SellItemCount of SellItemID costs
/// PriceItemCount points.
/// </summary>
public class IntegralStoreTableData : BaseProperty
{
	[XmlAttribute("Tap")]
	public int Tap;
	[XmlAttribute("Positon")]
	public int Positon;
	[XmlAttribute("SellType")]
	public int SellType;
	[XmlAttribute("SellItemID")]
	public int SellItemID;
	[XmlAttribute("SellItemCount")]
	public int SellItemCount;
	[XmlAttribute("PriceItemCount")]
	public int PriceItemCount;
}
