/// <summary>
/// Matches HeroBeginSkillTypeEnum member for member, including its three aliases of kActiveRate.
/// </summary>
public enum MobBeginSkillTypeEnum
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
