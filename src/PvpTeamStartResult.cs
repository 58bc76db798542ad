/// <summary>
/// Six start results numbered 0 to 5, kSuccess zero, kOverTime five.
/// </summary>
public enum PvpTeamStartResult
{
    kSuccess,
    kEnemyLocked,
    kNotFindItem,
    kNotEnoughPlaypoint,
    kNoMatchPlayer,
    kOverTime
}
