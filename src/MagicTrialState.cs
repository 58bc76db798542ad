/// <summary>
/// Trial states identical in order and values to GuildPVPState, kIdle through kEnd.
/// </summary>
public enum MagicTrialState
{
	kIdle,
	kWaitLoading,
	kPlaying,
	kWarping,
	kBossAppear,
	kMonsterAppear,
	kEnd
}
