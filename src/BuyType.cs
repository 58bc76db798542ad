/// <summary>
/// StoreTable BuyType: kLimit products stop selling at their buy count, kLimitCount products
/// refresh the shop after each purchase.
/// </summary>
public enum BuyType
{
	kLimit = 1,
	kLimitCount = 2,
}
