/// <summary>
/// Skill range anchor: kTarget is 0 and kOwner is 1.
/// </summary>
public enum SkillRangeType
{
    kTarget,
    kOwner
}
