/*
 * Holds the Android hooks for the persistent PlatformHelper scene object. Awake caches
 * UnityPlayer's currentActivity and keeps the object alive across scenes. ReStartGame tears down
 * the network, bundles and every other GameObject, then reloads the first scene. Its static
 * helpers return fixed answers or quit.
 */
using UnityEngine;

public class PlatformHelper : MonoBehaviour {
	private static PlatformHelper instance;
	public static PlatformHelper Instance
	{
		get{
			if(instance == null)
			{
				// Needs a scene GameObject named exactly "PlatformHelper" that carries this
				// component. The result is cached after the first lookup.
				instance = GameObject.Find("PlatformHelper").GetComponent<PlatformHelper>();
			}
			return instance;
		}
	}
	
	static string androidJavaClassName = "com.unity3d.player.UnityPlayer";
    AndroidJavaClass _androidJavaClass;
    AndroidJavaObject _androidInstance;

    public System.Text.UTF8Encoding _encoding = new System.Text.UTF8Encoding();
	
    void Awake()
	{
		_androidJavaClass = new AndroidJavaClass(androidJavaClassName);
		if(_androidJavaClass != null)
		{
 			_androidInstance = _androidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
		}
		DontDestroyOnLoad(gameObject);
	}
	
	void OnApplicationPause(bool pauseStatus)
	{

	}

    void Start()
    {
        SetCrittercism();
    }
	
	public void InitCashSlide()
	{
			AndroidJavaClass androidJavaClass = new AndroidJavaClass("com.evlerel.SKCOH.UnityPlayerNativeActivity");
			if(androidJavaClass != null)
			{
			 	// The cached Android activity is handed to the native InitCashSlide method.
			 	androidJavaClass.CallStatic("InitCashSlide",_androidInstance);
			}
	}

    public void SetCrittercism()
    {
    }

    public static int GetBuildVersion()
    {
	    int  Version = 300; 
        return Version;
    }
	
	
	public static bool IsInternetOk()
	{
		return true;

	}
	
	public static void Logout()
	{
		Application.Quit();
	}

    public void ReStartGame()
    {
		// The socket is shut down and bundles are unloaded before objects are destroyed. The loop
		// spares this object, which is destroyed last, and then scene index 0 loads again.
		ClientSocket.Instance.Shutdown();
        if (ResourceManager.Instance._bUseBundle)
        {
                ResourceManager.Instance.BunndleUnload();
        }
        foreach (GameObject gmobj in GameObject.FindObjectsOfType(typeof(GameObject)))
        {
            if (gameObject != gmobj)//不删除坚守物体
                GameObject.Destroy(gmobj);
        }
		GameObject.Destroy(gameObject);
        Application.LoadLevel(0);
    }
	
	public void SendHSPUserLevel(string sendType)
	{
		
	}
}
