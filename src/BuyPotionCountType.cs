/// <summary>
/// StoreTable SellType from which a product's buy limit is a VIP limit (the key count and above).
/// </summary>
public enum BuyPotionCountType
{
	kKeyCount = 3,
}
