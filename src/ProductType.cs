/// <summary>
/// StoreTable DirectionType of a single hero (HERO) or a single item (ITEM) product; the values are
/// those of ShopUI.PurchaseDirectionType.kHeroNormal and kItemNormal.
/// </summary>
public enum ProductType
{
	HERO = 1,
	ITEM = 3,
}
