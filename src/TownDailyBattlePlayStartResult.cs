/// <summary>
/// Two results: kSuccess is 0 and kNotEnoughPP is 1.
/// </summary>
public enum TownDailyBattlePlayStartResult
{
    kSuccess,
    kNotEnoughPP
}
