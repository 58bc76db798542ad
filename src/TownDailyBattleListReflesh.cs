/// <summary>
/// Refresh results numbered 0 to 3, with kSuccess as zero.
/// </summary>
public enum TownDailyBattleListReflesh
{
    kSuccess,
    kNotEnoughGem,
    kAllClear,
    kNotReflesh
}
