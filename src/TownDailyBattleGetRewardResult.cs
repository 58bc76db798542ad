/// <summary>
/// Reward results 0 to 2; both success values precede kAlreadyGetReward.
/// </summary>
public enum TownDailyBattleGetRewardResult
{
    kSuccess_Harf_Reward,
    kSuccess_AllClear_Reward,
    kAlreadyGetReward
}
