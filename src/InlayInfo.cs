/// <summary>
/// One gem to set in an Item_Stone_Inlay request: the socket index and the gem's item table id.
/// </summary>
public class InlayInfo
{
	public int slot_id;
	public int stone_id;
}
