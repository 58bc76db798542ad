/*
 * Stun state that halts the character when entered and clears its target. Each frame it counts
 * down the stun duration while looping the stun animation. When time runs out it sends the
 * character back to attack at run speed, or to dead if its hp hits zero first.
 */
using UnityEngine;

public class CharacterStunState : CharacterState {
    private float _duration = 0.0f;

    public override void Awake() {
        base.Awake();
        StateType = CharacterStateType.eStun;
    }

    private void Update() {
        _duration -= Time.deltaTime;

        if (CharacterObj != null) {
            // The death check runs before the timer, so a stunned character at 0 hp dies instead
            // of resuming its attack.
            if (CharacterObj._hp <= 0) {
                CharacterObj.ChangeState(CharacterStateType.eDead);
                return;
            }
        }

        if (_duration <= 0.0f) {
            CharacterObj.ChangeState(CharacterStateType.eAttack);
            CharacterObj.SetMoveSpeed(CharacterObj._runSpeed);
        }
        // check and loop animation
        else {
            if (!CharacterObj.IsPlayAnimation("stun")) {
                CharacterObj.PlayAnimation("stun");
            }
        }
    }

    public override void Execute() {
        base.Execute();

        if (CharacterObj != null) {
            CharacterObj.MoveStop();
            CharacterObj._target = null;
            CharacterObj.SetMoveSpeed(0);
        }
    }

    public void SetStunDurationTime(float time, EffectID effectID) {
        _duration = time;
        // The effect length is the duration times 30, truncated, so 1.5 seconds gives 45.
        CharacterObj.CharacterAddEffectOnTime(effectID, true, (int)(time * 30.0f));
    }
}
