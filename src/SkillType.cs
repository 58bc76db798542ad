/// <summary>
/// Eighteen skill kinds numbered 0 to 17, kNormalAttack zero through kLowHPRecoverHp seventeen.
/// </summary>
public enum SkillType
{
    kNormalAttack,
    kBuff,
    kDeBuff,
    kDot,
    kStun,
    kNotMove,
    kKnockBack,
    kReplay,
    kSummon,
    kHeal,
    kRush,
    kPull,
    kAssure,
    kAutotomy,
    kAutotoPeople,
    kObsolete,
    kHealAttack,
    kLowHPRecoverHp
}
