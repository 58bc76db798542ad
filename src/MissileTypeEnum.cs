/// <summary>
/// Missile behaviours from kNone at zero to kMultiShot at four.
/// </summary>
public enum MissileTypeEnum
{
	kNone,
	kGuidance,
	kDirection,
	kArrow,
	kMultiShot
}
