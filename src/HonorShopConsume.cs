/// <summary>
/// Honour shop tab, by what it is paid with. The tab objects are named with these numbers, and the
/// IntegralStoreTable Tap of a tab's rows is the value plus 1 (Tap 2: bought with honour).
/// </summary>
public enum HonorShopConsume
{
	ConsumeHonor = 1,
}
