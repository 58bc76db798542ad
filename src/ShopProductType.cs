/// <summary>
/// Product kinds HERO 0, GEM 1, KEY 2, GOLD 3.
/// </summary>
public enum ShopProductType
{
    HERO = 0,
    GEM,
    KEY,
    GOLD
}
