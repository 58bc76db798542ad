/*
 * Shows 3D hero models inside UI slots: up to three team models and two place models, each group
 * with its own slot objects. A load call builds the resource path from
 * ResourceManager.CharacterPath plus the data code, instantiates the prefab under the matching
 * slot, turns off its NavMeshAgent, adds a UICharacter with particle scale 200, and records the
 * code so a repeat call can reuse the model. Delete calls destroy one slot's model and clear its
 * reference, while the Show and Hide calls toggle every loaded model in a group. Awake destroys
 * any later copy, so Instance keeps the first one.
 */
using UnityEngine;



public class HeroBG : MonoBehaviour
{
    public static HeroBG Instance;

    public GameObject[] _characterSlot;
    public GameObject[] _PlaceCharacterSlot;

    private GameObject[] _heroObj = new GameObject[3];
    private GameObject[] _placeHeroObj = new GameObject[2];
    private string[] _heroDataCodes = new string[3];
    private string[] _placeHeroDataCodes = new string[2];

    void Awake()
    {
        // A second HeroBG destroys its own game object and leaves Instance pointing at the first.
        if (Instance != null) { Destroy(gameObject); return; }

        Instance = this;
    }



	// Use this for initialization
	void Start ()
    {

	}

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void LoadTeamHeroCharacter(string dataCode, int idx)
    {
        // Indexes of 3 or more are ignored, because both team arrays hold three entries.
        if (idx < _heroObj.Length && idx < _heroDataCodes.Length)
        {
            // A new model is built when the slot is empty or holds a different code. After
            // DeleteTeamCharacter nulls a slot, loading the same code builds it again. Otherwise
            // the existing model is only reactivated if it was hidden.
            if (_heroObj[idx] == null || _heroDataCodes[idx] != dataCode)
            {
                Destroy(_heroObj[idx]);
                string path = ResourceManager.CharacterPath() + dataCode;
                // RetrieveObject returns the prefab. NGUITools.AddChild then instantiates a copy
                // under the slot, and that copy replaces the prefab reference.
                _heroObj[idx] = ResourceManager.Instance.RetrieveObject<GameObject>(path);
                _heroObj[idx] = NGUITools.AddChild(_characterSlot[idx], _heroObj[idx]);

                UICharacter _characterTransform = _heroObj[idx].AddComponent<UICharacter>();
                // navmesh 비활성화
                _heroObj[idx].GetComponent<NavMeshAgent>().enabled = false;
                _characterTransform.SetParticleScale(200f);

                // The code is recorded only after the model exists, so the next call with the same
                // code skips reloading.
                _heroDataCodes[idx] = dataCode;
            }
            else if (_heroObj[idx].gameObject.activeSelf == false)
                _heroObj[idx].gameObject.SetActive(true);
        }
    }

    public void DeleteTeamCharacter(int idx)
    {
        if (idx < _heroObj.Length && _heroObj[idx] != null)
        {
            Destroy(_heroObj[idx]);
            _heroObj[idx] = null;
        }
    }

    public void HideTeamCharacter()
    {
        for (int i = 0; i < _heroObj.Length; ++i)
        {
            if (_heroObj[i] != null)
                _heroObj[i].SetActive(false);
        }
    }

    public void ShowTeamCharacter()
    {
        for (int i = 0; i < _heroObj.Length; ++i)
        {
            if (_heroObj[i] != null)
                _heroObj[i].SetActive(true);
        }
    }

    public void LoadPlaceHeroCharacter(string dataCode, int idx)
    {
        // A model is rebuilt when the slot is empty or its code differs. Unlike the team version,
        // a hidden model with the same code stays hidden until ShowPlaceCharacter runs.
        if ((idx < _placeHeroObj.Length && _placeHeroObj[idx] == null) || (idx < _placeHeroDataCodes.Length && _placeHeroDataCodes[idx] != dataCode))
        {
            Destroy(_placeHeroObj[idx]);
            string path = ResourceManager.CharacterPath() + dataCode;
            _placeHeroObj[idx] = ResourceManager.Instance.RetrieveObject<GameObject>(path);
            _placeHeroObj[idx] = NGUITools.AddChild(_PlaceCharacterSlot[idx], _placeHeroObj[idx]);

            // navmesh 비활성화
            _placeHeroObj[idx].GetComponent<NavMeshAgent>().enabled = false;

            UICharacter _characterTransform = _placeHeroObj[idx].AddComponent<UICharacter>();
            _characterTransform.SetParticleScale(200f);

            _placeHeroDataCodes[idx] = dataCode;
        }
    }

    public void DeletePlaceCharacter(int idx)
    {
        if (idx < _placeHeroObj.Length && _placeHeroObj[idx] != null)
        {
            // The reference is cleared so that the next load for this index rebuilds the model.
            Destroy(_placeHeroObj[idx]);
            _placeHeroObj[idx] = null;
        }
    }

    public void HidePlaceCharacter()
    {
        for (int i = 0; i < _placeHeroObj.Length; ++i)
        {
            if (_placeHeroObj[i] != null)
                _placeHeroObj[i].SetActive(false);
        }
    }

    public void ShowPlaceCharacter()
    {
        for (int i = 0; i < _placeHeroObj.Length; ++i)
        {
            if (_placeHeroObj[i] != null)
                _placeHeroObj[i].SetActive(true);
        }
    }
}
