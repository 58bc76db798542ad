/// <summary>
/// Reply to Challenge_Reset; ResultChallengeReset holds a ResetChallengeTimes value, and on
/// success the gem balance and the new attempt and reset counts.
/// </summary>
public class S2C_ResetChallengeTime
{
    public int ResultChallengeReset;
    public int gem;
    public int ChallengeTimes;
    public int ChallengeResetTime;
}
