/// <summary>
/// Six battle states numbered 0 to 5, kIdle through kEnd.
/// </summary>
public enum TownBattleState
{
    kIdle,
    kWaitLoading,
    kWaitStart,
    kPlaying,
    kPause,
    kEnd
}
