/// <summary>
/// Scores of one challenge in S2C_ChallengeDataInfo: the best player's name and score, and the
/// player's own score.
/// </summary>
public class ChallengeServerDataStruct
{
	public string MaxChallengeName;
	public int MaxChallengeIntegral;
	public int CurChallengeIntegral;
}
