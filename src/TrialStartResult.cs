/// <summary>
/// Seven start results numbered 0 to 6; kChallengeStartSuccess is zero.
/// </summary>
public enum TrialStartResult
{
    kChallengeStartSuccess,
    kTeamGradeLimit,
    kNotEnoughTimes,
    kNotEnoughHero,
    kNotEnoughtChallengePoints,
    kInvalidChallengeID,
    kNotProtion
}
