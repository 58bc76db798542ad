/// <summary>
/// Seven guild PvP states, from kIdle at zero to kEnd at six.
/// </summary>
public enum GuildPVPState
{
	kIdle,
	kWaitLoading,
	kPlaying,
	kWarping,
	kBossAppear,
	kMonsterAppear,
	kEnd
}
