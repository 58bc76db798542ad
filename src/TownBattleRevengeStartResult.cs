/// <summary>
/// kSuccess through kActiveProtection take 0 to 3; kNotEnoughSource is 98.
/// </summary>
public enum TownBattleRevengeStartResult
{
    kSuccess,
    kRevenged,
    kTargetUserConnecting,
    kActiveProtection,
    kNotEnoughSource = 98
}
