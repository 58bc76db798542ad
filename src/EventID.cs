/// <summary>
/// Event ids in explicit numbered groups; unassigned members count up from the prior one, so
/// kItemGachaUp is 202.
/// </summary>
public enum EventID
{
	kTownBattleBonusGold = 101,
	kTownBattleBonusMeteriel,
	kHeroGachaUp = 201,
	kItemGachaUp,
	kMeterielGachaUp,
	kTargetHeroGachaUp,
	kHeroEnchantUp = 211,
	kItemEnchantUp,
	kBillingBonusGem = 221,
	kShopSale = 231,
	kTownObjectMakeUp = 301,
	kMakeItemUp = 401,
	kTicketTime = 501,
	kAdventureGold = 601,
	kAdventureHeroExp,
	kAdventureAccountExp,
	kEventShop = 1001
}
