/*
 * Hides every scene object on Awake. When no ScenarioTutorialManager exists, a coroutine plays the
 * scenes in order: each is shown, the Animation on its child named Root plays until it stops, and
 * the scene is hidden again. GetSceneFromName lets other code fetch a scene by object name.
 */
using UnityEngine;
using System.Collections;

public class TutorialSceneManager : MonoBehaviour
{
    public static TutorialSceneManager Instance;

    public GameObject[] _scene_List;

    void Awake()
    {
        Instance = this;
        for(int i = 0; i < _scene_List.Length; i++)
            _scene_List[i].SetActive(false);
    }

	// Use this for initialization
	void Start () {
        if(!ScenarioTutorialManager.Instance)
        {
            StartCoroutine("PlayScene");
        }
	}

    IEnumerator PlayScene()
    {
        for(int i = 0; i < _scene_List.Length; i++)
        {
            _scene_List[i].SetActive(true);

            // A scene without a Root child is shown and hidden within the same frame.
            GameObject aniRoot = SystemUtil.FindChild(_scene_List[i].transform, "Root");

            if(aniRoot != null)
            {
                Animation aniComponent = aniRoot.GetComponent<Animation>();
                aniComponent.Play();

                while(aniComponent.isPlaying)
                    yield return new WaitForSeconds(0.01f);
            }

            _scene_List[i].SetActive(false);
        }
        yield break;
    }

    public GameObject GetSceneFromName(string sceneName)
    {
        for(int i = 0; i < _scene_List.Length; i++)
        {
            if(this._scene_List[i].name.Equals(sceneName))
                return _scene_List[i];
        }
        return null;
    }
}
