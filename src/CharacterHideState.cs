/*
 * Hides a character: Execute stops its coroutines, drops its target, hides its bar UI and removes
 * its damage-over-time components, and Update then deactivates the object.
 */
using UnityEngine;

public class CharacterHideState : CharacterState
{
	public CharacterHideState()
		: base()
	{
	}

	public override void Awake()
	{
		base.Awake();

		StateType	= CharacterStateType.eHide;
	}

	/// <summary>
	/// Runs each frame this component is active and keeps the character object deactivated.
	/// </summary>
	void		Update()
	{
		CharacterObj.gameObject.SetActive(false);
	}

	public override void Execute()
	{
		base.Execute();
		if (CharacterObj != null)
		{
			CharacterObj.StopAllCoroutines();
			CharacterObj._target = null;

			if (CharacterObj._barUI != null)
			{
				CharacterObj._barUI.gameObject.SetActive(false);
			}

			DotDamage[] dotDamages = CharacterObj.GetComponents<DotDamage>();
			for (int i = 0; i < dotDamages.Length; ++i)
			{
				Destroy(dotDamages[i]);
			}
		}
	}
}
