/// <summary>
/// Seven boss fight states numbered 0 to 6, kIdle through kEnd.
/// </summary>
public enum WorldBossState
{
    kIdle,
    kWaitLoading,
    kPlaying,
    kWarping,
    kBossAppear,
    kMonsterAppear,
    kEnd
}
