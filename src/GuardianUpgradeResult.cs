/// <summary>
/// Guardian upgrade results, six values from zero with kSuccess first.
/// </summary>
public enum GuardianUpgradeResult
{
	kSuccess,
	kNotEnoughGold,
	kAlreadyUpgrade,
	kMaxGrade,
	kHeroCavalierError,
	kHeroCavalierLevelMax
}
