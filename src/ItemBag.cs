/// <summary>
/// Holder of the bag kinds whose free room QuestManager checks before items are handed out.
/// </summary>
public class ItemBag
{
	public enum ItemBagType
	{
		kWaiting,
	}
}
