/// <summary>
/// One entry of an Item_Decompose request: the uid of the equipment to break down.
/// </summary>
public class Item_Equip_Sell_Info
{
	public int uidBase;
}
