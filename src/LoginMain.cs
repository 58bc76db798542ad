using System.Collections;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Runs the login scene from start to the move into the game:
/// 1. Start: the platform login starts (PreLogin.Login, unless the platform logs in only after the
///    server choice), and the login config (ipandport.xml, ClientLogin) is read into
///    ClientSocket.clientLoginInfo. The socket connects to the login server it names (address,
///    port; ClientSocket._loginIp/_loginPort when those are set) and sends CDNInfo; the reply
///    fills version, address, ui_coupon and ui_present of clientLoginInfo. With
///    ClientSocket._useLocalServer the login server is connected only in step 3.
/// 2. ResourceManager.StartBunddleLoad loads the bundles and calls OnBundleTableDownload, which
///    loads the game tables (DataTable.LoadTableFromPCIenumerator) once the bundles are there.
/// 3. With the tables loaded the state becomes kWaitServerIp, on which ClientSocket asks the login
///    server for the server list (CountPlayers) and ServerManagerUI shows it.
/// 4. After the server choice ClientSocket sends the pre-login (PreLoginByPlatform or
///    PreLoginByImei). Its reply carries the account key, which goes on to ClientSocket.SendLogin.
/// 5. After a successful Login, UserInfo reports the user info here; the hero inventory, the item
///    inventory and the achievements are then requested. Once user info, heroes and achievements
///    have all arrived, LoginLoadingUI loads the UI scene.
/// </summary>
public class LoginMain : MonoBehaviour
{
	public enum LoginState
	{
		kCDNInfoServerConnect,
		kWaitServerIp
	}

	public enum LoginRecvInfoType
	{
		kUserInfo,
		kHeroInven,
		kAchieve
	}

	/// <summary>
	/// Reply to PreLoginByPlatform and PreLoginByImei: the account key to log in with, or a result
	/// code when the server gives none.
	/// </summary>
	public class S2C_PreLogin
	{
		public int result;
		public string strAccountId;
	}

	/// <summary>
	/// Kept when the login scene goes (it then tests false): PlatformAction.LoginCB reads its state
	/// when the SDK logs in again in the game.
	/// </summary>
	public static LoginMain Instance;

	public LoginState _state = LoginState.kCDNInfoServerConnect;
	/// <summary>
	/// Loads the bundles from the download server even when ResourceManager does not use bundles.
	/// </summary>
	public bool loadBundleFromServer;
	/// <summary>
	/// The loading panel, shown while the config, bundles and tables load.
	/// </summary>
	public GameObject _loadPanelObj;
	/// <summary>
	/// The platform login buttons that some channels (MSDK) show before the login.
	/// </summary>
	public GameObject _loginPanelObj;
	public UISprite _progressBar;

	bool[] _recvLoginInfo = new bool[3];
	bool _isLoadUIScene;

	void Awake()
	{
		Instance = this;
	}

	IEnumerator Start()
	{
		_state = LoginState.kCDNInfoServerConnect;
		_loadPanelObj.SetActive(true);
		PacketManager.Instance.AddPacket(PacketType.CDNInfo, new EventHandler(Recv_S2C_CDNInfo));
		PacketManager.Instance.AddPacket(PacketType.PreLoginByPlatform, new EventHandler(Recv_S2C_PreLogin));
		PacketManager.Instance.AddPacket(PacketType.PreLoginByImei, new EventHandler(Recv_S2C_PreLogin));

		if (!PlatformContext.Instance.IsDelayLogin)
		{
			PreLogin.GetInstance().Login();
		}

		yield return StartCoroutine(LoadLoginConfig());
		if (ClientSocket.Instance.clientLoginInfo == null)
		{
			yield break;
		}

		if (!ClientSocket.Instance._useLocalServer)
		{
			ConnectLoginServer();
			StartCoroutine(SendCDNInfo());
		}

		ResourceManager.Instance.StartBunddleLoad();
	}

	/// <summary>
	/// Reads the login config from the platform's URL, or ClientSocket._ipAndPortTableURL when the
	/// platform gives none: an XML ClientLogin document (one element per field).
	/// </summary>
	IEnumerator LoadLoginConfig()
	{
		string url = PlatformContext.Instance.GetIpAndPortURL();
		if (string.IsNullOrEmpty(url))
		{
			url = ClientSocket.Instance._ipAndPortTableURL;
		}
		WWW www = new WWW(url);
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			NativeDebug.LogError("login config " + url + " : " + www.error);
			MessageBoxUI.Instance.PushMessageBox(www.error);
			yield break;
		}

		XmlSerializer serializer = new XmlSerializer(typeof(ClientLogin));
		using (StringReader reader = new StringReader(www.text))
		{
			ClientSocket.Instance.clientLoginInfo = (ClientLogin)serializer.Deserialize(reader);
		}
		www.Dispose();

		if (string.IsNullOrEmpty(ClientSocket.Instance._loginIp))
		{
			ClientSocket.Instance._loginIp = ClientSocket.Instance.clientLoginInfo.address;
			ClientSocket.Instance._loginPort = ClientSocket.Instance.clientLoginInfo.port;
		}
		ClientSocket.Instance.LoadedCdnConfig();
	}

	void ConnectLoginServer()
	{
		ClientSocket.Instance.SwichClientSocketState(ClientSocket.ClientState.ConnectSelectServer);
		ClientSocket.Instance.ConnectToServer(ClientSocket.Instance._loginIp, ClientSocket.Instance._loginPort);
	}

	/// <summary>
	/// Sends the build version and OS to the login server once it is connected.
	/// </summary>
	IEnumerator SendCDNInfo()
	{
		while (ClientSocket.Instance._SocketState != ClientSocket.SocketState.ConnectedState)
		{
			yield return null;
		}
		C2S_CDNInfo info = new C2S_CDNInfo();
		info.version = ResourceManager.Instance._buildVersion.ToString();
		info.os = SystemInfo.operatingSystem;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(info, PacketType.CDNInfo);
		ClientSocket.Instance.SendPacket(packet);
	}

	void Recv_S2C_CDNInfo(CPacket packet)
	{
		S2C_CDNInfo info = packet.GetBsonPacket<S2C_CDNInfo>();
		ClientLogin login = ClientSocket.Instance.clientLoginInfo;
		if (info == null || login == null)
		{
			return;
		}
		login.version = info.version;
		if (!string.IsNullOrEmpty(info.address))
		{
			login.address = info.address;
		}
		login.ui_coupon = info.ui_coupon;
		login.ui_present = info.ui_present;
	}

	/// <summary>
	/// Called by ResourceManager when the bundle table is read (or at once without bundles).
	/// </summary>
	public void OnBundleTableDownload()
	{
		StopCoroutine("LoadTables");
		StartCoroutine("LoadTables");
	}

	IEnumerator LoadTables()
	{
		while (!ResourceManager.Instance._bBundleLoaded)
		{
			if (_progressBar != null && ResourceManager.Instance._downloadEndCount > 0)
			{
				_progressBar.fillAmount = (float)ResourceManager.Instance._downloadCount / ResourceManager.Instance._downloadEndCount;
			}
			yield return null;
		}

		DataTable.Instance.LoadTableFromPCIenumerator();
		while (!DataTable.IsLoaded)
		{
			if (_progressBar != null && DataTable.Instance.tableTotalCount > 0)
			{
				_progressBar.fillAmount = (float)DataTable.Instance.tableCount / DataTable.Instance.tableTotalCount;
			}
			yield return null;
		}

		_loadPanelObj.SetActive(false);
		_state = LoginState.kWaitServerIp;
		// ClientSocket asks for the server list on the connection made for CDNInfo; with the local
		// server list the login server is connected only now.
		if (ClientSocket.Instance._useLocalServer)
		{
			ConnectLoginServer();
		}
	}

	public void ShowLoginPenal(bool show)
	{
		_loginPanelObj.SetActive(show);
	}

	void Recv_S2C_PreLogin(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_PreLogin info = packet.GetBsonPacket<S2C_PreLogin>();
		if (info == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(info.strAccountId))
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", info.result));
			return;
		}
		ClientSocket.Instance.SendLogin(info.strAccountId);
	}

	/// <summary>
	/// Marks one part of the login data as arrived. The first user info asks for the rest; when user
	/// info, heroes and achievements are all there the UI scene is loaded, once.
	/// </summary>
	public void OnRecvLoginInfo(LoginRecvInfoType type)
	{
		if (_isLoadUIScene)
		{
			return;
		}
		bool first = !_recvLoginInfo[(int)type];
		_recvLoginInfo[(int)type] = true;

		if (type == LoginRecvInfoType.kUserInfo && first)
		{
			HeroInven.Instance.Send_C2S_Hero_Inven();
			ItemInven.Instance.Send_C2S_Item_Inven();
			AchieveStorage.Instance.SetUserAchieve();
			if (!AchieveStorage.Instance.LoadData())
			{
				AchieveStorage.Instance.Send_C2S_Achieve_List(AchieveStorage.UpdateType.kBegin);
			}
		}

		if (_isLoadUIScene)
		{
			return;
		}
		for (int i = 0; i < _recvLoginInfo.Length; i++)
		{
			if (!_recvLoginInfo[i])
			{
				return;
			}
		}
		_isLoadUIScene = true;
		LoginLoadingUI.Instance.LoadSecene(LoginLoadingUI.UI_SCENE);
	}
}
