/// <summary>
/// Type of ChallengeBattleManager.questType. No caller names a value.
/// </summary>
public enum ChallengeType
{
}
