/// <summary>
/// kMax at 7 follows kNone through kCastle, and gates take 8 to 11; aliases reuse values, e.g.
/// kCount equals kGateMax, 12.
/// </summary>
public enum TownObjectTypeEnum
{
    kNone,
    kTree,
    kMine,
    kSkin,
    kMagic,
    kForge,
    kCastle,
    kMax,
    kGate1,
    kGate2,
    kGate3,
    kGate4,
    kGateMax,
    kTypeMax = kMax,
    kReward_TopRank = kMax,
    kSmall = kCastle,
    kCount = kGateMax,
    kWeaponShop = kForge,
}
