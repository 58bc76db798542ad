/// <summary>
/// Six target kinds numbered 0 to 5, kEnemmy first, kPosition last.
/// </summary>
public enum SkillTargetType
{
    kEnemmy,
    kOwner,
    kParty,
    kPet,
    kSummon,
    kPosition
}
