/*
 * Wait state that stops the character and stands it idle. It remembers the target on entry and
 * puts it back when the state stops.
 */
using UnityEngine;

public class CharacterWaitState : CharacterState {
    private Character _saveTarget;

    public override void Awake() {
        base.Awake();
        StateType = CharacterStateType.eWait;
    }

    private void Update() {
    }

    public override void StateStop() {
        CharacterObj._target = _saveTarget;
    }

    public override void Execute() {
        base.Execute();

        if (CharacterObj != null) {
            // With no current state it only sets eWait as the default, skipping the stop and the
            // target save.
            if (CharacterObj._currentState == null) {
                CharacterObj.SetDefaultState(CharacterStateType.eWait);
            }
            else {
                CharacterObj.MoveStop();

                _saveTarget = CharacterObj._target;
                CharacterObj._realTarget = null;

                if (CharacterObj._animation)             {
                    CharacterObj.PlayAnimation("stand");
                }
            }
        }
    }
}
