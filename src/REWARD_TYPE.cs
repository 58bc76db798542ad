/// <summary>
/// Kind of a reward column in AdventureRewardTable (RewardType1..3); any other value is a hero.
/// </summary>
public enum REWARD_TYPE
{
	ITEM
}
