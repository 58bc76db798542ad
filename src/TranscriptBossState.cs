/// <summary>
/// Eight boss stage states numbered 0 to 7, kIdle through kEnd.
/// </summary>
public enum TranscriptBossState
{
    kIdle,
    kWaitLoading,
    kReady,
    kPlaying,
    kWarping,
    kBossAppear,
    kMonsterAppear,
    kEnd
}
