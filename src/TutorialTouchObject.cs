/*
 * Makes a clicked object drive the tutorial: it notifies ScenarioTutorialManager, then either sets
 * the clicked monster as the player's target or walks the player to the object and removes it.
 */
using UnityEngine;

public class TutorialTouchObject : MonoBehaviour
{
    /// <summary>
    /// Stays false when there is no MonsterCharacter, so such objects take the move-and-destroy
    /// path.
    /// </summary>
    private bool _isMonster = false;

    void Awake()
    {
        MonsterCharacter monster = gameObject.GetComponent<MonsterCharacter>();
        if(monster != null)
            _isMonster = (monster.Data.MonsterType == 8) ? false : true;    // 8 : object
    }

    void OnMouseDown()
    {
        ScenarioTutorialManager.Instance.OnClickTouchObject();

        if(_isMonster)
        {
            PlayerManager.Instance.GetPlayCharacter()._target = gameObject.GetComponent<MonsterCharacter>();
            Destroy(this);
        }
        else
        {
            PlayerManager.Instance.GetPlayCharacter().MoveToPoint(gameObject.transform.localPosition);
            Destroy(gameObject);
        }
    }
}
