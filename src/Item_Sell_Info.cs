/// <summary>
/// One entry of an Item_Sell request: the item uid and how many of its stack to sell.
/// </summary>
public class Item_Sell_Info
{
	public int sell_uid;
	public int count;
}
