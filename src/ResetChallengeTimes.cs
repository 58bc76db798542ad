/// <summary>
/// Reset outcomes numbered 0 to 2; KResetChallengeSuccess is zero.
/// </summary>
public enum ResetChallengeTimes
{
    KResetChallengeSuccess,
    KNotEnoughDiamond,
    KNotEnoughResetTime
}
