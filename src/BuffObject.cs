/*
 * Marks a buff pickup spot in PVP arena play: on each frame, when the living played character
 * stands within range of this object, it asks PvpArenaManager to grant the buff.
 */
using UnityEngine;

public class BuffObject : MonoBehaviour {

    public GameObject _target;
    private float _radius = 1.0f;
    public int _buffID;

    private BoxCollider _boxCollider;

    void Awake()
    {
        _boxCollider = gameObject.GetComponent<BoxCollider>();
        if (_boxCollider != null)
        {
            // The collider's x size becomes the pickup distance; without a BoxCollider the
            // distance stays 1.
            _radius = _boxCollider.size.x;
        }
    }

    public void SetBuffID(int buff_table_id)
    {
        _buffID = buff_table_id;
    }

	// Update is called once per frame
	void Update ()
    {
        if (PlayerManager.Instance)
        {
            Character playCharacter = PlayerManager.Instance.GetPlayCharacter();
            if (playCharacter != null && playCharacter._currentState != null && playCharacter._currentState.StateType != CharacterStateType.eDead)
            {
                // The request repeats on every frame the character stays in range.
                if (Vector3.Distance(gameObject.transform.position, playCharacter.gameObject.transform.position) <= _radius)
                {
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_GetBuff(playCharacter._pvpUID,
                        ((HeroCharacter)playCharacter)._heroInfo.uid);
                }
            }
        }
    }
}
