/// <summary>
/// Damage report: the client names attacker and target, whether each is a monster, the damage and
/// any summon involvement. The reply echoes these and adds target_hp.
/// </summary>
public class C2S_Transcript_Battle_SetDamage
{
    public bool AttackerIsMon;
    public bool TargetIsMon;
    public int target_uid;
    
    public int attacker_uid;
    public int damage;
    
    public bool attacker_SkillSummon;
    public bool attacker_SummonHero;
    public int attacker_SummonHeroId;

    public int UserID;
}

public class S2C_Transcript_Battle_SetDamage
{
    public int result;

    public bool TargetIsMon;
    public bool AttackerIsMon;
    public int attacker_uid;
    public int target_uid;
    public int damage;
    public int target_hp;

    public bool attacker_SkillSummon;
    public bool attacker_SummonHero;
    public int attacker_SummonHeroId;
}
