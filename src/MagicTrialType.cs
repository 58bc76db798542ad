/// <summary>
/// Trial tiers: Common zero, Elite one, Unknow two.
/// </summary>
public enum MagicTrialType
{
	Common,
	Elite,
	Unknow
}
