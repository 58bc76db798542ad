/// <summary>
/// Progress of a challenge-mode battle in ChallengeBattleManager.
/// </summary>
public enum ChallengeState
{
	kIdle,
	kWaitLoading,
	kPlaying,
	kMonsterAppear,
	kBossAppear,
	kEnd
}
