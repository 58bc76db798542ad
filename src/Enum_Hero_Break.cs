/// <summary>
/// Result codes of the Hero_Break reply; kSuccess is 0.
/// </summary>
public enum Enum_Hero_Break
{
	kSuccess = 0,
	kNotExit,
	kFailNotSameLevelHero,
	kFailNotSameGradeHero,
	kFailNotSameBallHero,
	kLessInvenSpace,
	kLessEnchantLevel,
}
