/*
 * Shows a direction arrow at the player's position, turned toward this component's monster, while
 * that monster is alive, visible and farther away than a fixed distance. SetMonster must be called
 * before any arrow can appear. A static counter shared by every instance limits how many arrows
 * are active at once. Each path that turns an arrow on or off adjusts that counter.
 */
using UnityEngine;

public class MonsterDirectionEffect : MonoBehaviour {
    const float kShowDistance = 7.0f;
    Character _owner;
    GameObject _effect;

    /// <summary>
    /// Shared count of currently active arrows across all instances; LateUpdate shows a new arrow
    /// only while it is below 4.
    /// </summary>
    public static int ShowCount = 0;

    public void SetMonster(Character monster)
    {
        _owner = monster;
    }

    void OnDestroy()
    {
        // Gives back this arrow's slot in the shared count if the component is destroyed while its
        // arrow is still showing.
        if (_effect != null && _effect.activeSelf)
            ShowCount--;
    }

    public void HideEffect()
    {
        if (_effect != null && _effect.activeSelf)
        {
            _effect.SetActive(false);
            ShowCount--;
        }
    }

    void LateUpdate()
    {
        if (PlayerManager.Instance == null)
            return;

        if (PlayerManager.Instance.GetPlayCharacter() == null)
            return;

        // A dead player hides a showing arrow and stops the update; an already hidden arrow lets
        // the update continue.
        if (PlayerManager.Instance.GetPlayCharacter().IsDead)
        {
            if(_effect != null && _effect.activeSelf)
            {
                _effect.SetActive(false);
                ShowCount--;
                return;
            }
        }

        // With no monster set, outside the PvP arena the arrow object is destroyed, while in the
        // arena or with no battle manager it is only hidden.
        if (_owner == null)
        {
            if (_effect != null)
            {
                if (BattleManager.Instance != null && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena)
                {
                    // Releases a slot only when the arrow was still active before it is destroyed.
                    if (_effect.activeSelf)
                        ShowCount--;
                    Destroy(_effect);
                }
                else 
                {
                    if (_effect.activeSelf)
                    {
                        _effect.SetActive(false);
                        ShowCount--;
                    }
                }
            }

            return;
        }     
        else
        {
            if (!_owner.gameObject.activeSelf)
            {
                if (_effect != null && _effect.activeSelf)
                {
                    _effect.SetActive(false);
                    ShowCount--;
                    return;
                }
            }
        }

        float distance = Vector3.Distance( PlayerManager.Instance.GetPlayCharacter().transform.position, _owner.transform.position);
        // Example: with 4 arrows already active, a fifth monster 10 units away gets no arrow until
        // another arrow hides.
        if (_owner.gameObject.activeSelf &&
            distance > kShowDistance &&
            ShowCount < 4 &&
            _owner._currentState != null && 
            _owner._currentState.StateType != CharacterStateType.eHide &&
            _owner._currentState.StateType != CharacterStateType.eDead
            )
        {
            if (_effect == null)
            {
                 _effect =_owner.CharacterAddEffect(EffectID.kDirection_Sign, false);
            }
            if (_effect != null && !_effect.activeSelf)
            {
                _effect.SetActive(true);
                ShowCount++;
            }
        }
        else if (BattleManager.Instance != null && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena)
        {
            if (_effect != null && distance <= kShowDistance && _effect.activeSelf)
            {
                _effect.SetActive(false);
                ShowCount--;
                return;
            }
        }

        if (_effect != null && _effect.activeSelf)
        {
            // Each frame the arrow is moved to the player and turned to face the monster.
            _effect.transform.position = PlayerManager.Instance.GetPlayCharacter().transform.position;
            _effect.transform.LookAt(_owner.transform.position);
        }
    }
}
