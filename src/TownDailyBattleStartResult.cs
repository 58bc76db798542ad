/// <summary>
/// kSuccess 0, kNotEnoughPP 1, kAreayTownBattlePlaying 3; no name holds 2.
/// </summary>
public enum TownDailyBattleStartResult
{
    kSuccess,
    kNotEnoughPP,
    kAreayTownBattlePlaying = 3
}
