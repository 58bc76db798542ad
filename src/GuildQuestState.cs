/// <summary>
/// Guild quest states in the same order as GuildPVPState, but with kReady inserted, which shifts
/// every later value up by one.
/// </summary>
public enum GuildQuestState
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
