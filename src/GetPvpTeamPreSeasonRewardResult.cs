/// <summary>
/// Same member names as the arena version, but here kAlreadGetRewrad is one and
/// kPreSeasonPlayCountZero two.
/// </summary>
public enum GetPvpTeamPreSeasonRewardResult
{
	kSuccess,
	kAlreadGetRewrad,
	kPreSeasonPlayCountZero
}
