/*
 * Town wandering state for pets. On entry the character stops, drops its target and idles with no
 * obstacle avoidance. Each LateUpdate idles it once its path ends, and after a random wait sends
 * it to a random point near its assigned town spot.
 */
using UnityEngine;

public class CharacterTownState : CharacterState {
    private float moveTime = 0;
    private float moveChangeInterval = 0;

    public override void Awake() {
        base.Awake();
        StateType = CharacterStateType.eTown;
    }

    private void Update() {

    }

    public override void Execute() {
        base.Execute();

        if (CharacterObj != null) {
            CharacterObj.SetAvoidance(UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance);
            CharacterObj.PlayAnimation("idle");
            CharacterObj.MoveStop();
            CharacterObj._target = null;
        }
    }

    // 타운 내에서 펫이 돌아다니다가 이동을 멈췄을 때 다시 제한 시간 후에 돌아다니게 만든다.
    private void ChangeMoveTarget() {
        // Both timers start at 0, so the first check passes at once and a target is picked on the
        // first frame with no path.
        if (Time.realtimeSinceStartup - moveTime > moveChangeInterval) {
            if (CharacterObj != null) {
                if (CharacterObj.HasPath() == false) {
                    // Integer Random.Range excludes the top, so the wait is 3.00 to 7.99 seconds
                    // in steps of 0.01.
                    moveChangeInterval = UnityEngine.Random.Range(300, 800) / 100.0f;
                    moveTime = Time.realtimeSinceStartup;

                    TownCharacter tcharacter = (TownCharacter)CharacterObj;
                    if (tcharacter != null) {
                        GameObject townObj = TownPositionInfo.Instance.PetPositionObj[tcharacter._townPlaceIndex];
                        if (townObj != null) {
                            // Offsets run from -10.00 to 9.99 on x and z around the spot's local
                            // position.
                            tcharacter.MoveToPoint(townObj.transform.localPosition + new Vector3(Random.Range(-1000, 1000) / 100.0f, 0, Random.Range(-1000, 1000) / 100.0f));
                        }
                    }
                }
            }
        }
    }

    private void LateUpdate() {
        if(CharacterObj != null && !CharacterObj.HasPath()) {
            CharacterObj.MoveStop();
            CharacterObj.PlayAnimation("idle");
        }

        ChangeMoveTarget();
    }
}
