/*
 * Shows a progress bar while the client leaves the login scene. LoadSecene activates the panel and
 * starts LoadStart, which clears loaded resources, waits a frame, destroys the login UI layers and
 * starts loading the requested scene asynchronously. Update copies the load progress into the bar
 * and label until the load is done, then starts WaitStart, which logs the time taken, hides the
 * root and loads LobbyBridge.
 */
using System;
using UnityEngine;
using System.Collections;

public class LoginLoadingUI : MonoBehaviour
{
	public static string UI_SCENE = "UIScene";

	private static LoginLoadingUI _instance;

    public static LoginLoadingUI Instance { get { return _instance; } }

    public GameObject _progressPanel;

    public UISprite _progressBar;
    public UILabel _loadingLabel;
	private AsyncOperation _asyncOperation;

    public string _loadSceneName;
	
	private bool _bLoading;

    public UIRoot _root;
    public UIRoot _loginNGUILayer;
    public UIRoot _loginMssageBoxLayer;

    public Font _loginFont;

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

	void Awake()
	{
		// A later copy destroys itself; the first one keeps its root across scene loads and stays
		// hidden until LoadSecene.
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}

	    _instance = this;

        DontDestroyOnLoad(_root.gameObject);
	    gameObject.SetActive(false);
	}

    private float _startTime;

	public void LoadSecene(string sceneName)
    {
        gameObject.SetActive(true);

        _progressPanel.SetActive(true);
        _startTime = Time.realtimeSinceStartup;
        _loadSceneName = sceneName;
        // Update also needs _asyncOperation, which LoadStart sets only after its end-of-frame
        // wait, so progress shows from then on.
        _bLoading = true;
        StartCoroutine("LoadStart");
	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (_bLoading && (_asyncOperation != null))
		{
			if (!_asyncOperation.isDone)
			{
			    // Example: progress 0.45 fills the bar to 0.45 and passes 45 to the label format.
			    if (_progressBar.fillAmount != 1f)
			    {
                    _progressBar.fillAmount = _asyncOperation.progress;
                    _loadingLabel.text = string.Format(InGameSystemMessage.GetPropertyFromLanguage("_loginLoadinLabel"), ((int)(_asyncOperation.progress * 100)).ToString());
			    }
			}
            else
            {
                _progressBar.fillAmount = 1f;
                _loadingLabel.text = string.Format(InGameSystemMessage.GetPropertyFromLanguage("_loginLoadinLabel"), 100);
                // _bLoading is cleared so WaitStart starts only once.
                StartCoroutine("WaitStart");
                _bLoading = false;
            }
		}

	}

    private void LoginSceneClear()
    {
        // Called after the end-of-frame wait in LoadStart; drops the login layers and font, then
        // unloads unused assets and forces a garbage collection.
        DestroyImmediate(_loginNGUILayer.gameObject);
        DestroyImmediate(_loginMssageBoxLayer);
        _loginNGUILayer = null;
        _loginMssageBoxLayer = null;

        UILabel.ClearFont();
        _loginFont = null;
        
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

	private IEnumerator LoadStart()
	{
        _progressBar.fillAmount = 0f;
        ResourceManager.Instance.ClearRes();
        yield return new WaitForEndOfFrame();
        LoginSceneClear();
        
		_asyncOperation = Application.LoadLevelAsync(_loadSceneName);
		_bLoading = true;
	}

    private IEnumerator WaitStart()
    {
        _loadingLabel.text = string.Format(InGameSystemMessage.GetPropertyFromLanguage("_loginLoadinLabel"), 100);
        _progressBar.fillAmount = 1f;
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        NativeDebug.LogError("UIScene loadtime = " + (Time.realtimeSinceStartup - _startTime));
        _asyncOperation = null;
        NGUITools.SetActive(_root.gameObject, false);
        Application.LoadLevel("LobbyBridge");
        Resources.UnloadUnusedAssets();
        System.GC.Collect();  
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
