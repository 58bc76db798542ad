/*
 * Starts a tutorial scenario once when the player's own character enters this object's trigger
 * collider, then destroys the object. Other colliders, including other characters, are ignored.
 */
using UnityEngine;

public class TutorialEventObject : MonoBehaviour
{
    public enum TutorialEventObjectType : int
    {
        kCollision              = 0,        // 충돌 시.
    }

    public int _toturialTableID             = 0;
    public TutorialEventObjectType _eventType = TutorialEventObjectType.kCollision;

    /// <summary>
    /// Guards against a second Play from trigger events that arrive before the deferred Destroy
    /// removes the object.
    /// </summary>
    private bool _isEventActive             = false;

    void OnTriggerEnter(Collider other)
    {
        if(_isEventActive == false)
        {
            Character tmChar = other.GetComponent<Character>();
            if(tmChar != null &&
                PlayerManager.Instance != null &&
                PlayerManager.Instance.GetPlayCharacter() != null &&
                PlayerManager.Instance.GetPlayCharacter() == tmChar)
            {
                _isEventActive = true;
                ScenarioTutorialManager.Instance.Play(_toturialTableID);
                Destroy(gameObject);
            }
        }
    }
}
