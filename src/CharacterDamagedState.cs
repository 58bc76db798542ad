/*
 * Waits while the damage animation plays, then returns the character to the attack state; Execute
 * adds nothing beyond the base state.
 */
using UnityEngine;

public class CharacterDamagedState : CharacterState
{
	public override void Awake()
	{
		base.Awake();
		StateType = CharacterStateType.eDamaged;
	}

	private void Update()
	{
		if (CharacterObj.IsPlayAnimation("damage") == false)
		{
			CharacterObj.ChangeState(CharacterStateType.eAttack);
		}
	}

	public override void Execute()
	{
		base.Execute();

		if (CharacterObj != null)
		{
		}
	}
}
