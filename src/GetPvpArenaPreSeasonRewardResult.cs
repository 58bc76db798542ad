/// <summary>
/// Arena pre-season reward results: kPreSeasonPlayCountZero is one, kAlreadGetRewrad is two.
/// </summary>
public enum GetPvpArenaPreSeasonRewardResult
{
	kSuccess,
	kPreSeasonPlayCountZero,
	kAlreadGetRewrad
}
