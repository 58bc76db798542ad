/// <summary>
/// Four fetter kinds: kNone at zero, then attack, defence and hit points.
/// </summary>
public enum FetterType
{
	kNone,
	kAttack,
	kDefence,
	kHp
}
