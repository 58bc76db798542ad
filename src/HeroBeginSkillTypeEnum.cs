/// <summary>
/// Skill trigger kinds; kNone, kPropability and kNormal alias kActiveRate, so all three are zero.
/// </summary>
public enum HeroBeginSkillTypeEnum
{
	kActiveRate,
	kHitPoint,
	kAttackDistanceOut,
	kAttackDistanceIn,
	kAgroTime,
	kMePoint,
	kNone = kActiveRate,
	kPropability = kActiveRate,
	kNormal = kActiveRate,
}
