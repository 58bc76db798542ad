/// <summary>
/// States a Character switches between; Character.Awake adds one state component per value, in
/// this order.
/// </summary>
public enum CharacterStateType
{
	eIdle,
	eAttack,
	eDamaged,
	eDead,
	eHide,
	eShow,
	eSkill,
	eNextPosition,
	eMove,
	eStun,
	eWait,
	eKnockBack,
	eMoveBack,
	eTown
}
