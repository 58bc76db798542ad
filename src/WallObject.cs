/*
 * Steers any Character that enters or stays inside this trigger toward the child object named
 * "Target" by setting its NavAgent destination. The child is looked up once in Awake, and its
 * position is read again on every trigger event.
 */
using UnityEngine;

public class WallObject : MonoBehaviour {

    public GameObject _target;
    // ターゲットのモンスターテーブルID
    public int _monsterTableID = 0;

    public void SetMonsterTableID( int id )
    {
        _monsterTableID = id;
    }

    private void Awake()
    {
        // The trigger handlers below rely on this lookup finding a child named "Target".
        _target = SystemUtil.GetChildObjectByName( this.gameObject, "Target" );
    }

    // Collider
    private void OnTriggerEnter( Collider other )
    {
        Character target = other.GetComponent<Character>();
        // Character
        if( target != null )
        {
            Vector3 targetPos = _target.gameObject.transform.position;
            // 目的値をターゲットへ
            target.NavAgent.destination = targetPos;
        }
    }
    /// <summary>
    /// The stay handler repeats the enter logic, so the destination is reapplied each physics step
    /// while the character remains inside.
    /// </summary>
    private void OnTriggerStay( Collider other )
    {
        Character target = other.GetComponent<Character>();
        // Character
        if( target != null )
        {
            Vector3 targetPos = _target.gameObject.transform.position;
            // 目的値をターゲットへ
            target.NavAgent.destination = targetPos;
        }
    }
}
