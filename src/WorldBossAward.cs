/// <summary>
/// Award kinds: DamageAward 0, KillAward 1, with MaxAward 2 last.
/// </summary>
public enum WorldBossAward
{
    DamageAward,
    KillAward,
    MaxAward
}
