/// <summary>
/// kSuccess 0, kNotEnoughPP 1 with alias NotEnoughPP, kNotFoundEnemy 3; no name holds 2.
/// </summary>
public enum TownBattleStartResult
{
    kSuccess,
    kNotEnoughPP,
    kNotFoundEnemy = 3,
    NotEnoughPP = kNotEnoughPP,
}
