/// <summary>
/// S2C_ChallengeClear.ChallengeClearResult: 0 success, 1 failure.
/// </summary>
public enum ChallengeClearResult
{
	kChallengeClearSuccess,
	kChallengeClearFail
}
