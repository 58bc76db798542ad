/// <summary>
/// String constants for character animation names; BaseAttack maps to attack1 and BaseAttack2 to
/// attack2, while Skill has no number and Skill1 to Skill6 carry theirs.
/// </summary>
public class CharacterAnimationName
{
    public const string Idle        = "idle";
    public const string Run         = "run";
    public const string Appear      = "appear";
    public const string Die         = "die";
    public const string Damaged     = "damage";
    public const string BaseAttack  = "attack1";
    public const string BaseAttack2 = "attack2";
    public const string Skill       = "skill";
    public const string Skill1      = "skill1";
    public const string Skill2      = "skill2";
    public const string Skill3      = "skill3";
    public const string Skill4      = "skill4";
    public const string Skill5      = "skill5";
    public const string Skill6      = "skill6";
    public const string Stun        = "stun";
    public const string Stand       = "stand";
    public const string Stand1      = "stand1";
    public const string Dash        = "dash";
}
