/// <summary>
/// Skill upgrade results: kSuccess zero, kNotEnoughHeart one, kMaxGrade two.
/// </summary>
public enum HeroSkillUpgradeResult
{
	kSuccess,
	kNotEnoughHeart,
	kMaxGrade
}
