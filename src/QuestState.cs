/// <summary>
/// Six quest states numbered 0 to 5, from kIdle to kEnd.
/// </summary>
public enum QuestState
{
    kIdle,
    kWaitLoading,
    kPlaying,
    kWarping,
    kBossAppear,
    kEnd
}
