/*
 * Keeps one persistent scene object that survives scene loads and handles global input and a few
 * app-wide actions. Awake sets up the static Instance and GameSaveData on the first copy and
 * destroys any later copy. Start applies the frame-rate and quality settings saved in PlayerPrefs.
 * LateUpdate clears the mouse-press flag that OnMouseDown sets. Other scripts reach it through
 * Instance for exit, the store update link and the tutorial prompts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class Main : MonoBehaviour 
{
	public static Main Instance;
	
	public int	currentPos = 1;		// 0 어드벤쳐   1 로비   2 타운  3 전투
	public UIRoot	_uiRoot;
	public UICamera	_uiCamera;
	public Character _targetCharacter;
	/// <summary>
	/// Set by OnMouseDown and cleared in LateUpdate when the left, right or middle button is
	/// released.
	/// </summary>
	public bool onLeftButtonDown;

	private float _curTime;
	
	public string responePosition;
	public string loadMapName;
	
	public float _mouseUpStartTime;
	
// MyNGUIRoot
	public GameObject uiRootNGUI;
	public	GameObject uiRootMsg;
	public GameObject LoginLoadingObj;
	public GameObject LoginObj;
	
	public UIAtlas	LoginAtlas;
	public UIAtlas PrologueAtlas;
	
	public Font loginFont;
	
	public bool		_isTutorialSecondBoxShow = false;
	
	void Awake() 
	{
		onLeftButtonDown = false;
		
		// Only the first copy sets up system options and GameSaveData, and only it survives scene
		// changes. A copy created by a later scene load is destroyed, so Instance keeps pointing
		// at the original.
		if (Instance == null)
		{
			SystemSaveType.Create(eSystemOption.TestOptionDisable);
			Instance = this;
			DontDestroyOnLoad(gameObject);
			gameObject.AddComponent<GameSaveData>();//保存重要数据
			Time.timeScale = 1f;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void OnDestroy()
	{
		// Clears the static only when the live Instance itself is destroyed; a duplicate's
		// destroy leaves it as is.
		if (Instance == this)
			Instance = null;
	}
	
	void Start()
	{
		SystemUtil.DeleteSavedPlayerData();//直接删除过去使用的playerdata
		
		// Without saved values, the game runs at 25 fps on quality level 1.
		int fps = PlayerPrefs.GetInt("TargetFPS",25);
		
		Application.targetFrameRate = fps;
		
		int quality = PlayerPrefs.GetInt("Quality",1);
		QualitySettings.SetQualityLevel(quality);
	}
	
	void Update()
	{
		_curTime += Time.deltaTime;
	}
	
	void LateUpdate()
	{
		if (Input.GetMouseButtonUp(0))
		{
      		onLeftButtonDown = false;
		}
		
		if (Input.GetMouseButtonUp(1))
		{
      		onLeftButtonDown = false;
		}
		
		if (Input.GetMouseButtonUp(2))
		{
      		onLeftButtonDown = false;
		}
		
		
		// F3 makes the current player character do a critical knock-back, but only when
		// PlayerManager and a play character both exist.
		if (Input.GetKeyUp("f3") && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			PlayerManager.Instance.GetPlayCharacter().CriticalKnockBack();
		}		
	}

	public void ShowLobby()
	{
		AdvQuestUI.Instance.ShowAllHide();
	}
	
	public void GameServerConfirmOK()
	{
	}
	
	public void OnExitGame()
	{
		Debug.Log("ExitGame");
		Application.Quit();
	}
	
	/// <summary>
	/// PurchaseType chooses the store link sent by the login server: 3 opens the other-store URL, 1
	/// the iOS one and 2 the Google one. Any other value opens nothing.
	/// </summary>
	public void OnOpenUpdataGame()
	{
		
		if(PlatformContext.Instance.PurchaseType == 3)
		{
			Application.OpenURL(ClientSocket.Instance.clientLoginInfo.stringOtherUpdataURL);
		}
		else if(PlatformContext.Instance.PurchaseType == 1)
		{
			Application.OpenURL(ClientSocket.Instance.clientLoginInfo.stringIOSUpdataURL);
		}
		else if(PlatformContext.Instance.PurchaseType == 2)
		{
			Application.OpenURL(ClientSocket.Instance.clientLoginInfo.stringGoogleUpdataURL);
		}
	
	}
	
	public Character GetPlayer()
	{
		return PlayerManager.Instance.GetPlayCharacter();
	}
	
	public void OnMouseDown()
	{
		onLeftButtonDown = true;
	}
	
	
	
	public void AddLogError(string str)
	{
		StartCoroutine("ErrorLog",str);
	}
	/// <summary>
	/// Logs the same message again every half second. The loop has no exit, so it runs until the
	/// coroutine is stopped or this object goes away.
	/// </summary>
	IEnumerator ErrorLog(string err)
	{
		while(true)
		{
			NativeDebug.LogError(err);
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	private void Tutorial_Start()
	{
		TutorialUI.Instance.Tutorial_Start();
		_isTutorialSecondBoxShow = false;
	}
	
	private void Tutorial_Skip()
	{
		TutorialUI.Instance.Tutorial_Skip();
		_isTutorialSecondBoxShow = false;
	}
	
	/// <summary>
	/// Asks for the second skip question one fixed-update tick later, through
	/// ShowTutorialSecondMessageBox.
	/// </summary>
	private void OnTutorialSkipSecondQuestion()
	{
		StopCoroutine(ShowTutorialSecondMessageBox());
		StartCoroutine(ShowTutorialSecondMessageBox());
	}
	
	IEnumerator ShowTutorialSecondMessageBox()
	{
		yield return new WaitForFixedUpdate();
		// The flag is raised before TutorialUI is called. Tutorial_Start and Tutorial_Skip lower
		// it again.
		_isTutorialSecondBoxShow = true;
			TutorialUI.Instance.OnTutorialSkipSecondQuestion();
		yield break;
	}
}
