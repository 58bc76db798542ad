/// <summary>
/// unknown is -1, so plundGrade takes 0 and plundReward takes 1.
/// </summary>
public enum PlundType
{
    unknown = -1,
    plundGrade,
    plundReward
}
