/// <summary>
/// Values are all explicit; kHeroUI and kMax both hold 21, so they compare equal.
/// </summary>
public enum SceneType
{
    unkonw = -1,
    kShop = 36,
    kHeroUI = 21,
    kAttributeBattle = 15,
    kShard = 20,
    kMax = 21
}
