/*
 * Components that advance the tutorial. Group monsters share a static list, and destroying the
 * last one calls NextTutorial. A single tutorial monster re-enables monster clicks and advances
 * the tutorial when destroyed. TutorialObject caches its "Target" child, and
 * TutorialStartConditionUI plays its step when enabled if no step is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialGroupMonsterObject : MonoBehaviour {
    public static List<TutorialGroupMonsterObject> _tutorialGroupMonsters;

    void Awake() {
        if (_tutorialGroupMonsters == null) {
            _tutorialGroupMonsters = new List<TutorialGroupMonsterObject>();
        }
        _tutorialGroupMonsters.Add(this);
    }

    void OnDestroy() {
        if (_tutorialGroupMonsters.Contains(this)) {
            _tutorialGroupMonsters.Remove(this);
        }
        // When TutorialUI exists, the emptied list is set to null so the next group's first Awake
        // builds a new one. Without TutorialUI the empty list is kept and the tutorial does not
        // advance.
        if (_tutorialGroupMonsters.Count == 0 && TutorialUI.Instance != null) {
            _tutorialGroupMonsters.Clear();
            _tutorialGroupMonsters = null;
            TutorialUI.Instance.NextTutorial();
        }
    }
}

public class TutorialMonsterObject : MonoBehaviour {
    void OnDestroy() {
        if (TutorialUI.Instance != null && CharacterManager.Instance != null) {
            CharacterManager.Instance.PreventClickMonster(false);
            TutorialUI.Instance.NextTutorial();
        }
    }

    void OnMouseDown() {
        if (TutorialUI.Instance != null && TutorialUI.Instance._MonsterRoot != null) {
            TutorialUI.Instance._MonsterRoot.SetActive(false);
        }
    }
}

public class TutorialObject : MonoBehaviour {
    public GameObject _target = null;

    public int _monsterTableID = 0;

    public void SetMonsterTableID(int id) {
        _monsterTableID = id;
    }

    void Awake() {
        _target = SystemUtil.GetChildObjectByName(gameObject, "Target");
    }

    void OnTriggerEnter(Collider other) {
    }
}

public class TutorialStartConditionUI : MonoBehaviour {
    public TutorialUI.StartUIEnum _startUI;
    
    void OnEnable() {
        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying) {
            TutorialUI.Instance.Play(_startUI, this.gameObject);
        }
    }
}
