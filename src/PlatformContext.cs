/*
 * Bridges the game to an Android-side platform SDK object fetched in Awake. Awake also publishes
 * this component as the static Instance and registers its GameObject name with that object. Each
 * member that calls into Java forwards to a named Java method on m_sdkobj; when that object is
 * null, it returns a fixed fallback or does nothing. InitContext stores the game's delegates, and
 * the private handlers then receive JSON strings, parse them, read an integer Status with a
 * per-handler default and pass both on to the matching delegate. LoginCallback also caches the
 * session, account and extra info read by the properties, so those are only filled after a
 * successful login reply.
 */
using System;
using UnityEngine;
using LitJson;
using System.Reflection;

public class PlatformContext : MonoBehaviour
{
    /// <summary>
    /// Shape shared by every platform reply: a status code plus the parsed JSON reply.
    /// </summary>
    public delegate void Callback(PlatformStatus code, JsonData result);

    /// <summary>
    /// Assigned in Awake and null until this component has awakened.
    /// </summary>
    static private PlatformContext m_instance;
    private Callback m_initCallback = null;
    private Callback m_exitCallback = null;
    private Callback m_loginCallback = null;
    private Callback m_logoutCallback = null;
    private Callback m_buyProductCallback = null;
    private Callback m_requestOrderCallback = null;
    private Callback m_switchAccountCallback = null;
    private Callback m_registerGuestAccountCallback = null;
    private Callback m_hotUpdateCallback = null;

    /// <summary>
    /// Java-side singleton object; each member that calls into Java checks it for null first.
    /// </summary>
    private AndroidJavaObject m_sdkobj = null;
    private string m_configStr = null;

    /// <summary>
    /// Filled only by LoginCallback on a Success status; nothing in this class clears these values.
    /// </summary>
    private string m_session = null;
    private string m_account = null;
    private string m_extraInfo = null;

    //平台SUBTYPE
    private Int32 m_nPlatformSubType;
    private PlatformContext()
    { }

    static public PlatformContext Instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Resolves a type name in three steps. It first tries Type.GetType, which searches the calling
    /// assembly and the core library, then this class's assembly, then the UnityEngine assembly. It
    /// returns null if none of them has the type.
    /// </summary>
    static public System.Type GetType(string name)
    {
        System.Type type = System.Type.GetType(name);
        if (type == null)
        {
            Assembly assembly = typeof(PlatformContext).Assembly;
            type = assembly.GetType(name);
            if (type == null)
            {
                assembly = typeof(UnityEngine.Object).Assembly;
                type = assembly.GetType(name);
            }
        }

        return type;
    }

	//平台
	static public string GetBuildVersion()
	{
		// Packs major.minor.patch into one integer as major times 1,000,000 plus minor times 1,000
		// plus patch. For example, "1.0.3" gives 1000000 + 0 + 3 = 1000003. Each part must stay
		// below 1000 for the packing to stay unambiguous, and a non-numeric part makes
		// Convert.ToInt32 throw.
		string strVer = "1.0.3";
        string[] vers = strVer.Split('.');
        int nVer = 0;
        if (vers.Length >= 3)
        {
            nVer += Convert.ToInt32(vers[2]);
        }
        if (vers.Length >= 2)
        {
            nVer += Convert.ToInt32(vers[1]) * 1000;
        }
        if (vers.Length >= 1)
        {
            nVer += Convert.ToInt32(vers[0]) * 1000 * 1000;
        }
		string resultversion = nVer.ToString();
        return resultversion;
	}


    /// <summary>
    /// Set by Login, and 0 until Login has run with the SDK object present.
    /// </summary>
    public Int32 platformSubType
    {
        get { return m_nPlatformSubType; }
    }
    public string Session
    {
        get { return m_session; }
    }

    public string Account
    {
        get { return m_account; }
    }

    public string ExtraInfo
    {
        get { return m_extraInfo; }
    }

    public string GetIpAndPortURL()
    {
        if (m_sdkobj != null)
        {
            return m_sdkobj.Call<string>("GetIpAndPortURL");
        }
        return string.Empty;
    }

    public string ChannelName
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<string>("getChannelName");
            }
            return null;
        }
    }

    /// <summary>
    /// Returns -1 when no SDK object exists.
    /// </summary>
    public int ChannelId
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<int>("getChannelId");
            }
            return -1;
        }
    }

    public string ChannelSid
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<string>("getChannelSid");
            }
            return null;
        }
    }

    public string GetstrOsVer()
    {
        return "1.0";
    }


    public string GetAdudid()
    {
        // Uses Unity's device identifier, which works without the Java object.
        return SystemInfo.deviceUniqueIdentifier;
    }

    public string MacAddress
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<string>("getMacAddress");
            }
            return null;
        }
    }

    public string DeviceId
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<string>("getDeviceId");
            }
            return null;
        }
    }

    public string IMEI
    {
        get
        {
            string id = DeviceId;
            // Falls back to MacAddress only when DeviceId is null; an empty string is returned as
            // it is.
            return id == null ? MacAddress : id;
        }
    }

    public bool NetworkConnected
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<bool>("isNetworkConnected");
            }
            return false;
        }
    }

    public bool WifiConnected
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<bool>("isWifiConnected");
            }
            return false;
        }
    }

    public bool MobileConnected
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<bool>("isMobileConnected");
            }
            return false;
        }
    }

    public string OsName
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<string>("getOsName");
            }
            return "ANDK";
        }
    }

    public string OsVersion
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<string>("getOsVersion");
            }
            return "1.0";
        }
    }

    public bool IsLogin
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<bool>("isLogin");
            }
            return false;
        }
    }

    public bool IsGuest
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<bool>("isGuest");
            }
            return false;
        }
    }

    public bool IsDelayLogin
    {
        get
        {
            if (m_sdkobj != null)
            {
                return m_sdkobj.Call<bool>("isDelayLogin");
            }
            return false;
        }
    }

    void Awake()
    {
        // Instance is published before the Java lookup, so it is set even if that lookup fails.
        m_instance = this;

        // AndroidJavaClass needs the Android runtime, so this lookup only succeeds in an Android
        // player.
        AndroidJavaClass sdkjava = new AndroidJavaClass("com.tellanor.wormhole.PlatformContext");
        m_sdkobj = sdkjava.CallStatic<AndroidJavaObject>("getInstance");

        if (m_sdkobj != null)
        {
            m_sdkobj.Call("setGameObject", name); // 设置游戏GameObject, 供各SDK回调
        }

        // Keeps this GameObject alive across scene loads, so the object named to the SDK above
        // still exists after a scene change.
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Reads a text asset from Resources; it logs an error and returns null when the asset is
    /// missing.
    /// </summary>
    string LoadConfig(string path)
    {
        TextAsset textson = Resources.Load<TextAsset>(path);
        // 判断资源是否存在
        if (textson == null)
        {
            Debug.LogError(string.Format("Platform Config file {0} not exist!", path));
            return null;
        }

        return textson.text;
    }

    public void SetUserInfo(string id, string nickname,string channelUserInfo)
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("setUserInfo", id, nickname, channelUserInfo);
        }
    }
    public void SetDevilerUrl(string url)
    {
        if(m_sdkobj != null)
        {
            m_sdkobj.Call("setDevilerUrl",url);
        }
    }
    public void SetOrderUrl(string url)
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("SetOrderUrl",url);
        }
    }
    public void Set185ServerId(string serverId)
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("Set185ServerId",serverId);
        }
    }
    public void SetServerInfo(string id, string name)
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("setServerInfo", id, name);
        }
    }

    public void SetGameInfo(string data)
    {
        if (m_sdkobj != null)
        {
            // Null or empty data is sent as "{}", so the Java side always receives JSON object
            // text.
            m_sdkobj.Call("setGameInfo", (string.IsNullOrEmpty (data))?"{}":data);
        }
    }
    public void CheckTokenResult(bool bSucces)
    {
    }
    public string GetIPv6(string mHost, string mPort)
    {
        // Appends a fixed "&&ipv4" marker to the host and does not use the port.
        return mHost + "&&ipv4";
    }

    /// <summary>
    /// Must run after Awake. The delegates are stored before the Java call, so they are already in
    /// place when the private handlers below receive replies. Any exception from the Java call is
    /// caught and discarded, so the caller gets no error signal from this method.
    /// </summary>
    public void InitContext(Callback initCB, Callback destroyCB, Callback loginCB, Callback logoutCB, Callback buyCB, Callback requestOrderCB, Callback switchAccountCB, Callback registerGuestAccountCB)
    {
        m_initCallback = initCB;
        m_exitCallback = destroyCB;
        m_loginCallback = loginCB;
        m_logoutCallback = logoutCB;
        m_buyProductCallback = buyCB;
        m_requestOrderCallback = requestOrderCB;
        m_switchAccountCallback = switchAccountCB;
        m_registerGuestAccountCallback = registerGuestAccountCB;

        try
        {
            if (m_sdkobj != null)
            {
                m_sdkobj.Call<bool>("initContext");
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void ExitContext()
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call<bool>("destroyContext");
        }
    }

    public void Login(int nParam)
    {
        if (m_sdkobj != null)
        {
            // Records subtype 24 for parameter 0 and 25 for any other value before passing the
            // parameter to Java. Without the SDK object, the subtype is left unchanged.
            if(nParam==0)
            {
                m_nPlatformSubType = 24;
            }
            else
            {
                  m_nPlatformSubType = 25;
            }
            m_sdkobj.Call("login", nParam);
        }
    }

    public void Logout()
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("logout");
        }
    }

    public void SwitchAccount()
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("switchAccount");
        }
    }
    public void RegisterGuestAccount()
    {
        if(m_sdkobj != null)
        {
            m_sdkobj.Call("registerGuestAccount");
        }
    }
    public void ShowToolbar()
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("showToolbar");
        }
    }
    public void HideToolbar()
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("hideToolbar");
        }
    }

    #region Callback

    /// <summary>
    /// None of these handlers is called from C# in this class; each one takes the reply as a single
    /// JSON string.
    /// </summary>
    private void InitContextCallback(string values)
    {
        // Always reports Success; no Status field is read for init replies.
        JsonData result = JsonMapper.ToObject(values);
        if (m_initCallback != null)
        {
            m_initCallback(PlatformStatus.Success, result);
        }
    }

    private void DestroyContextCallback(string values)
    {
        // Parses only when a delegate exists, so a reply with no listener is dropped unparsed.
        if (m_exitCallback != null)
        {
            JsonData result = JsonMapper.ToObject(values);

            PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.Unkown);
            m_exitCallback(status, result);
        }
    }

    private void LoginCallback(string values)
    {
        // Parsed even when no delegate is set, because a successful reply still has to update the
        // cached session fields.
        JsonData result = JsonMapper.ToObject(values);

        // LoginFinish is passed to JSONUtil.GetIntValue as the default when the reply's Status is
        // read.
        PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.LoginFinish);
        if (status == PlatformStatus.Success)
        {
            m_session = JSONUtil.GetStringValue(result, "Session");
            m_account = JSONUtil.GetStringValue(result, "Account");
            m_extraInfo = JSONUtil.GetStringValue(result, "ExtraInfo");
        }


        if (m_loginCallback != null)
        {
            m_loginCallback(status, result);
        }
    }

    private void LogoutCallback(string values)
    {
		
        JsonData result = JsonMapper.ToObject(values);

        // A logout reply does not touch the cached session, account or extra info.
        PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.LogoutFinish);
        if (m_logoutCallback != null)
        {
            m_logoutCallback(status, result);
        }
    }

    /// <summary>
    /// The result arrives later through BuyProductCallback. count defaults to 0 and sync to true.
    /// </summary>
    public void BuyProduct(string name, string productId, string price, string desc, string gameInfo, int count= 0,bool sync=true)
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("purchase", name, productId, price, desc, gameInfo, count,sync);
        }
    }

    private void RequestOrderCallback(string values)
    {
        if (m_requestOrderCallback != null)
        {
            JsonData result = JsonMapper.ToObject(values);
            
            PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.OrderError);
			m_requestOrderCallback(status, result);
        }
    }

    private void BuyProductCallback(string values)
    {
        JsonData result = JsonMapper.ToObject(values);
       
        PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.PurchaseError);

        if (m_buyProductCallback != null)
        {
            m_buyProductCallback(status, result);
        }
    }
    private void SwitchAccountCallback(string values)
    {
        Debug.Log("SwitchAccountCallback");
        if(m_switchAccountCallback != null)
        {
            JsonData result = JsonMapper.ToObject(values);
            PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.SwitchAccountError);
            m_switchAccountCallback(status, result);
        }
    }
    private void RegisterGuestAccountCallback(string values)
    {
        Debug.Log("RegisterGuestAccount");
        if (m_registerGuestAccountCallback != null)
        {
            JsonData result = JsonMapper.ToObject(values);
            PlatformStatus status = (PlatformStatus)JSONUtil.GetIntValue(result, "Status", (int)PlatformStatus.RegisterGuestAccountError);
            m_registerGuestAccountCallback(status, result);
        }
    }

    #endregion

    /// <summary>
    /// Replaces the exit delegate set by InitContext, so later destroy replies go to this one
    /// instead.
    /// </summary>
    public void ExitCallBack(Callback callback)
    {
        m_exitCallback = callback;
    }

    public void ShareGame(string type, string title, string desc, string link, string image)
    {
        if (m_sdkobj != null)
        {
			
            m_sdkobj.Call("ShareGame", type, title, desc, link, image);
        }
    }
    /// <summary>
    /// Returns 0 when no SDK object exists.
    /// </summary>
    public int PurchaseType
    {
        get
        {
            if (m_sdkobj != null)
            {
                int mPurchaseType = m_sdkobj.Call<int>("getPurchaseType");
                return mPurchaseType;
            }
            return 0;
        }
    }
    public void Buy9sPlaySmall()
    {
        if (m_sdkobj != null)
        {

            m_sdkobj.Call("Buy9sPlaySmall");
        }
    }
    public void Buy9sPlayCard()
    {
        if (m_sdkobj != null)
        {

            m_sdkobj.Call("Buy9sPlayCard");
        }
    }

    public void Get9sPlayWebAcount()
    {
        if (m_sdkobj != null)
        {

            m_sdkobj.Call("Get9sPlayWebAcount");
        }
    }
    public void CopyText(string text)
    {
        if (m_sdkobj != null)
        {
            m_sdkobj.Call("CopyText",text);
        }
    }
    public void Show9sPlayEvaluate(int id)
    {
        if (m_sdkobj != null)
        {

            m_sdkobj.Call("Show9sPlayEvaluate",id);
        }
    }
    public void Binding9sPlayAcount()
    {
        if (m_sdkobj != null)
        {

            m_sdkobj.Call("Binding9sPlayAcount");
        }
    }
    public void Transfer9sPlayAcount()
    {
        if (m_sdkobj != null)
        {

            m_sdkobj.Call("Transfer9sPlayAcount");
        }
    }

    /// <summary>
    /// Handles the reply to the web-account request above: reads Account and Password and passes
    /// both to GameOptionsUI.Instance.
    /// </summary>
    private void GetWebAcountCallback(string values)
    {
        JsonData result = JsonMapper.ToObject(values);
        string id = JSONUtil.GetStringValue(result, "Account");
        string passwrd = JSONUtil.GetStringValue(result, "Password");
        GameOptionsUI.Instance.ShowMycardAcccount(id, passwrd);
    }
}
