/// <summary>
/// Upgrade cancel results: kSuccess zero, kNotUpgrade one, kLevelUpping two.
/// </summary>
public enum GuardianUpgradeCancelResult
{
	kSuccess,
	kNotUpgrade,
	kLevelUpping
}
