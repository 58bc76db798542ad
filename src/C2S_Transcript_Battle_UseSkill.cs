/// <summary>
/// Skill use relay: the request names attacker, target, skill number and summon details along with
/// the sender's UserID. The reply echoes these with a result but no UserID.
/// </summary>
public class C2S_Transcript_Battle_UseSkill
{
    public bool AttackerIsMon;
    public bool TargetIsMon;
    public int attacker_uid;
    public int target_uid;
    public int skill_number;
    public bool isSummonHero;
    public int isSummonHeroUID;

    public int UserID;
}

public class S2C_Transcript_Battle_UseSkill
{
    public bool AttackerIsMon;
    public bool TargetIsMon;

    public int result;
    public int attacker_uid;
    public int skill_number;
    public int target_uid;
    public bool isSummonHero;
    public int isSummonHeroUID;
}
