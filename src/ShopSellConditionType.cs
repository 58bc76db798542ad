/// <summary>
/// StoreTable SellType values whose daily buy limit comes from the product row (DayCumulativeUse)
/// or from the VIP row (key, team buff, arena and plunder counts). The values are the SellType
/// numbers that ShopUI.CheckBuyCount switches on.
/// </summary>
public enum ShopSellConditionType
{
	DayCumulativeUse = 2,
	Wich = 3,
	TeamBuff = 4,
	Arena = 5,
	Plunder = 6,
}
