/// <summary>
/// Three codes for an immediate guardian upgrade, with kSuccess at zero.
/// </summary>
public enum GuardianUpgradeImmediate
{
	kSuccess,
	kNotEnoughGem,
	kNotUpgrade
}
