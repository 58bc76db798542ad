/*
 * Keeps one persistent TCP connection to the game servers and runs the login over it. Update
 * drives a state machine on two values: the ClientState phase (picking a server, logging in, in
 * game) and the SocketState of the link. It reconnects when the link drops and, while connected,
 * passes received packets to PacketManager. Connect starts an asynchronous connect whose result
 * arrives in OnConnect, which starts a receive loop. RecvOnePacket splits the byte stream into
 * length-prefixed frames on a socket callback thread and queues them for the main thread. Handlers
 * registered in Start react to the login, kick and server-list replies, and SendPing keeps an
 * in-game session alive.
 */
using UnityEngine;
using System;
using System.Text;
using System.Net.Sockets;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
public class ClientSocket : MonoBehaviour {
	/// <summary>
	/// Connection status that Update reads each frame. Connect sets ConnecttingState, OnConnect
	/// sets ConnectedState on success, and Shutdown (through OnDisconnect) sets DisConnectState.
	/// </summary>
	public enum SocketState {
		ConnectedState	= 0,
		CONNECT = ConnectedState,
		DisConnectState,
		ConnecttingState,
		ConnecttingServerIp,
	}
	/// <summary>
	/// Login phase that decides what Update does with the connection status. Waitting makes Update
	/// do nothing until a reply handler or another caller changes the phase.
	/// </summary>
	public enum ClientState {
		ClientStateStart = 0,
		ConnectSelectServer,
		LoginToServer,
		InGame,
		Waitting,
		ConnectServer,
	}
	
	public ClientLogin clientLoginInfo;

	/// <summary>
	/// Upper bound on one frame. RecvOnePacket rejects any length prefix at or above this value,
	/// and it is also the size of one receive.
	/// </summary>
	const int MAX_PACKET_BUFFER_SIZE = (655350);
	private Socket		sock;
	public  int count = 0;
    private int _recvPos = 0;
    /// <summary>
    /// Each BeginReceive fills this buffer from offset 0. RecvOnePacket then appends the bytes to
    /// curBuffer.
    /// </summary>
    private byte[] recvBuffer = new byte[MAX_PACKET_BUFFER_SIZE];
	/// <summary>
	/// Holds received bytes until they form whole frames. After parsing, less than one frame (under
	/// MAX_PACKET_BUFFER_SIZE) can remain, and one receive adds at most MAX_PACKET_BUFFER_SIZE
	/// more, so twice that size always fits.
	/// </summary>
	private byte[] curBuffer = new byte[MAX_PACKET_BUFFER_SIZE *2];
	/// <summary>
	/// Filled by RecvOnePacket on the socket callback thread and emptied by PushPacket in Update on
	/// the main thread, hence the synchronized wrapper.
	/// </summary>
	Queue _QueuePacket = Queue.Synchronized(new Queue());
	public static ClientSocket Instance;
	int _packetSequenceNumber = 0;
	/// <summary>
	/// Each read pre-increments the counter. After the setter stores 0, the next read returns 1,
	/// then 2.
	/// </summary>
	public int PacketSequenceNumber{ get { return ++_packetSequenceNumber; } set { _packetSequenceNumber = value;}}
	bool _bPause = false;
	private IPEndPoint _currenEndPoint;
	private SocketAsyncEventArgs _socketAsyncEventArgs;
	public bool _isTellanor = false;
	public bool isDebug = false;
	public bool isCheckRecvTime = false;
	public bool bUseSubTable = true;
	/// <summary>
	/// Keeps a single instance that survives scene loads. Any later copy destroys its own
	/// GameObject before it can register handlers in Start.
	/// </summary>
	void Awake(){
		if (Instance) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		GameObject.DontDestroyOnLoad(gameObject);
		_isTellanor = true;
	}
	/// <summary>
	/// Registers the reply handlers for login, kick and the server list with PacketManager.
	/// </summary>
	IEnumerator Start() {
		if (ClientSocket.Instance == null) {
			ClientSocket.Instance = this;
		}
		PacketManager.Instance.AddPacket(PacketType.Login, new EventHandler(this.Recv_S2C_Login));
		PacketManager.Instance.AddPacket(PacketType.Kick, new EventHandler(this.Recv_S2C_Kick));
		PacketManager.Instance.AddPacket(PacketType.CountPlayersReturn, new EventHandler(this.Recv_S2C_ServerInfo));
	
		
		yield break;
	}
	
	public void LoadedCdnConfig(){
		PacketManager.Start();
	}

	/// <summary>
	/// Stores the address before connecting, so ReConnect and WaitConnectPlunder can reconnect to
	/// the same server later.
	/// </summary>
	public void ConnectToServer(string ip, int port) {
		NativeDebug.LogError("IP = " + ip + "PORT = " + port);
		_curIp = ip;
		_curPort = port;
		Connect(ip, port);
	}

    public void ConnectGameServer()
    {
        Debug.Log("coonect try gamse server");
        
    }
	
    /// <summary>
    /// The flag lets SendPing skip pings while the application is paused.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        _bPause = pauseStatus;
    }
	
	/// <summary>
	/// ip must be a literal address, because IPAddress.Parse throws on anything else, such as a
	/// host name. State becomes ConnecttingState before the socket is built, so Update's
	/// DisConnectState branch does not start a second attempt on the next frame.
	/// </summary>
	void Connect(string ip, int port) {
		string newServerIp = "";
		AddressFamily addrType = AddressFamily.InterNetwork;
                
		getIPType(ip, port.ToString (), out newServerIp, out addrType);
                
		if (!string.IsNullOrEmpty(newServerIp))
		{
			ip = newServerIp;
		}
		
		NativeDebug.LogError("Socket AddressFamily :" + addrType + "ServerIp:" + ip);
		
        _SocketState = SocketState.ConnecttingState; 
		// Any previous socket is closed first. RecvOnePacket then sees a different sock and drops
		// late data from the old connection.
		if (sock != null) {
			sock.Close();
			sock = null;
		}
		sock = new System.Net.Sockets.Socket(addrType, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
		// A fresh SocketAsyncEventArgs per attempt means OnConnect is attached exactly once to the
		// args in use.
		if (_socketAsyncEventArgs != null) {
			_socketAsyncEventArgs.Dispose();
			_socketAsyncEventArgs = null;
		}
		if (_socketAsyncEventArgs == null) {
			_socketAsyncEventArgs = new SocketAsyncEventArgs();
			_socketAsyncEventArgs.Completed += this.OnConnect;
		}
		if (_currenEndPoint == null) {
			_currenEndPoint = new IPEndPoint (System.Net.IPAddress.Parse (ip), port);
		} else {
			_currenEndPoint.Address = System.Net.IPAddress.Parse (ip);
			_currenEndPoint.Port = port;
		}
		_socketAsyncEventArgs.RemoteEndPoint = _currenEndPoint;
		// A connect that completes at once raises no Completed event.
		if (!sock.ConnectAsync (_socketAsyncEventArgs))
		{
			OnConnect(sock, _socketAsyncEventArgs);
		}
		
	}
	
	string loginKakaoKey = string.Empty;
    private string _curIp;
    private int _curPort;
    public string _ipAndPortTableURL = "http://203.0.113.114/ipandport.xml";
	public bool _useLocalServer = false;
	public string _loginIp;
	public int _loginPort;
	public S2C_Login _loginResult;
	public bool _isTutorial = false;
	public bool IsChangeLoginState = false;
	public bool IsJapen = false;
	public bool IsSEA = false;
	public int InAppType = 0;
	public void InputKaKaoKey(string kakaokey){
		loginKakaoKey = kakaokey;
	}
	
	public string GetKaKaoKey(){
		string key = string.Empty;
		
		if(string.IsNullOrEmpty(loginKakaoKey))
			key = PlayerPrefs.GetString("KakaoKey");
		else
			key = loginKakaoKey;
		
		NativeDebug.LogError("kakaokey : " + key);
		 
		return key;
	}
	
	
	 
	
	/// <summary>
	/// Asks the platform layer for an IPv6 form of the address, which comes back as
	/// "address&amp;&amp;type". Only when the second part is exactly "ipv6" are the address and
	/// family replaced. On an empty reply, a short reply or an exception, the original ip and
	/// InterNetwork are kept.
	/// </summary>
	public void getIPType(string serverIp,string serverPorts, out string newServerIp, out AddressFamily mIPType) {
        mIPType = AddressFamily.InterNetwork;
        newServerIp = serverIp;
		try{
			
        string test = PlatformContext.Instance.GetIPv6(serverIp, serverPorts);
        if (!string.IsNullOrEmpty(test))
        {
            string[] newstrs = Regex.Split(test, "&&");
            if (newstrs != null && newstrs.Length >= 2)
            {
                string newType = newstrs[1];
				
                if (newType == "ipv6")
                {
                    newServerIp = newstrs[0];
                    mIPType = AddressFamily.InterNetworkV6;
                }
            }
        }
		}catch(Exception e){
			NativeDebug.LogError("GetIPv6 error:" + e);
		}
    }
	
	/// <summary>
	/// Can run on a socket thread when the connect finishes asynchronously, or directly from
	/// Connect. On success it clears _recvPos so no partial frame from an earlier connection is
	/// joined to new data. It also resets the retry counter and starts receiving. If the phase is
	/// already InGame, it logs back in through PreLogin.ReLogin.
	/// </summary>
	void OnConnect(object sender, SocketAsyncEventArgs e) {
		switch (e.LastOperation)
		{
			case SocketAsyncOperation.Connect:
				{
					SocketError err = e.SocketError;
					if (err == SocketError.Success)
					{
						NativeDebug.LogError("OnConnect Success");
						_SocketState = SocketState.ConnectedState;
                     
						_recvPos = 0;
                        ResetReConnectTimes();
						StartRecvPacket();
						if (_clientState == ClientState.InGame)
						{
							PreLogin.GetInstance().ReLogin();
						}
					}
					else
					{
						NativeDebug.LogError("OnConnect Error : " + e.SocketError);
						Shutdown();
					}
				}
				break;
			
			case SocketAsyncOperation.Disconnect:
				Shutdown();
				break;
			default:
				Shutdown();
				break;
		}
	}
	

    /// <summary>
    /// Only marks the state. Update's reconnect branches then act on it in the next frame.
    /// </summary>
    public void OnDisconnect()
    {
        Debug.Log("OnDisconnect");
        _SocketState = SocketState.DisConnectState; 
    }

    public void SwichClientSocketState(ClientState state)
    {
        _clientState = state; 
    }
   
    public bool IsClientSocketStateInGame()
    {
        return _clientState == ClientState.InGame;
    }
    public SocketState _SocketState = ClientSocket.SocketState.DisConnectState;
	private ClientState _clientState = ClientState.ClientStateStart;
    public S2C_ServerInfo _serverInfo = new S2C_ServerInfo();
    private int reConnectTimes = 0;


	/// <summary>
	/// Runs the phase and status switch once per frame. Packets are handed on only while connected;
	/// any still queued after a disconnect wait until a later connection.
	/// </summary>
	void Update()
	{
        switch (_clientState)
        {
            case ClientState.ConnectSelectServer:
                {
                    switch (_SocketState)
					{
						// Also reached after ConnectCertainServer, which sets _curIp and _curPort,
						// so ReConnect connects to the chosen server.
						case SocketState.DisConnectState:
							ReConnect(); 
						break;
						case SocketState.ConnecttingState:
						break;
						case SocketState.ConnectedState:
							// Asks the connected server for its server list, shows the connect UI
							// and waits. Recv_S2C_ServerInfo ends the wait.
							if(LoginMain.Instance && LoginMain.Instance._state == LoginMain.LoginState.kWaitServerIp &&  _useLocalServer == false){
								Send_ServerIP();
								_clientState = ClientState.Waitting;
								ConnectUI.Instance.ShowConectUI(true);	
							}else if(LoginMain.Instance && _useLocalServer == true){
								_clientState = ClientState.Waitting;
								string[] tmp_name = new string[]{"北方1", "北方2","奶粉1","美女1", "北方3","北方4","奶粉2","美女2", "美女3","美女4"};
								int[] tmp_states = new int[]{0,1,2,3,4,2,0,3,3,3};
								string[] tmp_ipaddress = new string[]{_loginIp,_loginIp,_loginIp,_loginIp,_loginIp,_loginIp,_loginIp,_loginIp,_loginIp,_loginIp};
								int[] tmp_ports = new int[]{_loginPort,_loginPort,_loginPort,_loginPort,_loginPort,_loginPort,_loginPort,_loginPort,_loginPort,_loginPort};
								int[] tmp_serverIDs = new int[10];
								string[] tmp_Areas = new string[]{"北方","北方","奶粉","美女","北方","北方","奶粉","美女","美女","美女"};
								
								S2C_ServerInfo info = new S2C_ServerInfo();
								info.count = tmp_name.Length;
								info.name = tmp_name;
								info.ipaddress = tmp_ipaddress;
								info.states = tmp_states;
								info.ports = tmp_ports;
								info.serverIDs = tmp_serverIDs;
								info.Areas = tmp_Areas;
								
								Shutdown();
								ServerManagerUI.instance.RefreshTable(info);
							}
						break;
					}
                }
                break;
            case ClientState.LoginToServer:
                {
                    switch (_SocketState)
                    {
                        case SocketState.DisConnectState:
                            ReConnect(); 
                        break;
						case SocketState.ConnecttingState:
						break;
						// Once the socket to the chosen server is up, the login request is sent
						// once, and the phase moves to Waitting until Recv_S2C_Login answers.
						case SocketState.ConnectedState:
						if (ConnectUI.Instance)
						{
							ConnectUI.Instance.Hide();
						}
                        Debug.LogError("开始登陆");
                        PreLogin.GetInstance().OfficialLogin();
						_clientState = ClientState.Waitting;
						break;   
                    }
                }
                break;
            case ClientState.InGame:              
                {
                    switch (_SocketState)
                    {
                        case SocketState.DisConnectState:
                            ReConnect();
                        break;
                    }                 
                }
                break;
			case ClientState.Waitting:
			break;
        }
		
        if(_SocketState == SocketState.ConnectedState)
        {
            PushPacket();
		}
	}
    /// <summary>
    /// Allows ten attempts in a row. The counter is reset only by a successful connect or by the
    /// message box calling ResetReConnectTimes by name. Each attempt restarts CheckConnect so only
    /// one watchdog runs.
    /// </summary>
    private void ReConnect() 
    {
        if (reConnectTimes >= 10)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NetBreak"), this.gameObject
                , "ResetReConnectTimes", InGameMessageTable.GetPropertyFromLanguage("Yes"));
        }
        else 
        {
            reConnectTimes++;
            ConnectToServer(_curIp, _curPort); 
            StopCoroutine("CheckConnect");
            StartCoroutine("CheckConnect");
        }
    }

	/// <summary>
	/// Polls the state once a second. The loop ends on the fifth check, about four seconds after
	/// starting, if the state is still ConnecttingState. It then hides the connect UI and offers a
	/// message box whose callback is ReConnect.
	/// </summary>
	IEnumerator CheckConnect()
	{
		ConnectUI.Instance.ShowConectUI(true);	
			int connectWaitCount = 0;
			while(_SocketState == SocketState.ConnecttingState)
			{
				connectWaitCount ++;
				if(connectWaitCount > 4)
				{
					 ConnectUI.Instance.ShowConectUI(false);			
                     MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NetBreak"), this.gameObject
                      , "ReConnect");
					yield break;
				}
				yield return new WaitForSeconds(1);
			}
		 ConnectUI.Instance.ShowConectUI(false);	
		yield break;
	}

    private void ResetReConnectTimes() 
    {
        reConnectTimes = 0;
    }
	
	void OnDestroy(){
			if (ClientSocket.Instance == this)
				ClientSocket.Instance = null;
	}
	
	void ReStartGame(){
			PlatformHelper.Instance.ReStartGame();
	}

	/// <summary>
	/// Does nothing for an empty key. The key fills uid, OpenUDID, deviceID and macAdress. The
	/// resolution is sent as "width*height", for example "1280*720". When both IsSEA and IsJapen
	/// are set, the language is 4 because that check runs second.
	/// </summary>
	public void  SendLogin(string kakaoKey) {
		if(kakaoKey.Length > 0)
		{
			RoleInfoManager.Instance().serverinfo = ServerManagerUI.instance.ServerItemInfo;
			
			
			loginKakaoKey = kakaoKey;
			CPacket pkt = new CPacket();
			
			C2S_Login info = new C2S_Login();
			
			info.uid = kakaoKey;
			info.serverID = ServerManagerUI.instance.ServerItemInfo.serverID;
			
			info.OpenUDID = kakaoKey;
			info.country = (int) CountryManager.GetCountry();
			info.channelID = PlatformContext.Instance.ChannelSid;
			info.deviceID = kakaoKey;
			info.deviceType = SystemInfo.deviceName;
			info.deviceOS = SystemInfo.operatingSystem;
			info.deviceOSVer = PlatformContext.Instance.GetstrOsVer();
			info.deviceResolution = Screen.width.ToString() +"*"+ Screen.height.ToString();
			info.macAdress = kakaoKey;
			info.version = ResourceManager.Instance._buildVersion;
            if (Instance.IsSEA)
            {
                info.language = 1;
            }
            if (Instance.IsJapen)
            {
                info.language = 4;
            }
			pkt.AddBsonPacket<C2S_Login>(info, PacketType.Login);
			// Goes through SendPacketWaitRequest, so nothing is queued unless the socket is
			// already connected.
			Instance.SendPacketWaitRequest(pkt);
			ConnectUI.Instance.Show();
		}
	}
	
	public void SendLoginInfo () {
		
		if(UserInfo.Instance != null) {
			UserInfo.Instance.SendUserInfo(false);
		}
	}
	
	public void Logout(){
		PlayerPrefs.SetString("KakaoKey", string.Empty);
		PlayerPrefs.Save();
		PlatformHelper.Logout();
	}
	/// <summary>
	/// Clears both the stored KakaoKey and DeviceID preferences. The account ID argument is not
	/// written anywhere.
	/// </summary>
	public void SaveLoginID (string accountID) {
			
		PlayerPrefs.SetString("KakaoKey", string.Empty);
		PlayerPrefs.SetString("DeviceID", string.Empty);
		PlayerPrefs.Save();

	}
	

	void Recv_S2C_Kick(CPacket packet) {
		MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("UserKick"), Main.Instance.gameObject, "OnExitGame");	
	}
	
	/// <summary>
	/// Called through PacketManager with the login reply. The reply is kept in _loginResult for
	/// IsClearTutorialStep and WaitConnectPlunder. The channel check reports the token as bad only
	/// when the result code is 94.
	/// </summary>
	public void Recv_S2C_Login(CPacket packet) {
		NativeDebug.LogError("收到登陆返回值");
		ConnectUI.Instance.Hide();
		_loginResult = packet.GetBsonPacket<S2C_Login>();
		
        if (_loginResult._tutorial >= 2)
            _loginResult._tutorial++;

        MessageBoxUI.Instance.Hide();
		NativeDebug.LogError("服务器返回值 = " + _loginResult.result);
		
		if(_loginResult.result == 94){
			if (string.Equals(PlatformContext.Instance.ChannelName, "pp"))
			{
                PlatformContext.Instance.CheckTokenResult(false);
			}
		}else{
            if (string.Equals(PlatformContext.Instance.ChannelName, "pp"))
			{
                PlatformContext.Instance.CheckTokenResult(true);
			}
		}
		
		switch ((LoginResult)_loginResult.result) {
			// On success the phase becomes InGame, which stops Update's login branch and keeps
			// SendPing looping. Stopping by name before starting leaves one ping loop.
			case LoginResult.kLoginSuccess:
				{
					NativeDebug.LogError("登陆成功");
					_clientState = ClientState.InGame;
					SaveLoginID(_loginResult.strAccountId);
					SendLoginInfo ();
					C2S_BuyGem info = new C2S_BuyGem();
					CPacket pack = new CPacket();
					pack.AddBsonPacket(info, PacketType.Shop_buyGem);
					
					SendPacket(pack);
					if (ChattingUI.Instance != null)
					{
						ChattingUI.Instance.FirstChannelJoin();
					}
					StopCoroutine("SendPing");
				    StartCoroutine("SendPing");
				}
				break;
			case LoginResult.kEmptyNickname:
				{
					NativeDebug.LogError("起名字");
					_clientState = ClientState.InGame;
					StopCoroutine("SendPing");
				    StartCoroutine("SendPing");
					SaveLoginID(_loginResult.strAccountId);
					if(LoginUI.Instance)
                        LoginUI.Instance.Hide();
					if(MakeNicknameUI.Instance)
                        MakeNicknameUI.Instance.Show();
				}
				break;
			// The server asks the client to wait. WaitConnectPlunder counts down and then
			// reconnects.
			case LoginResult.kWaitConnectPlunder:
				{			
					StopCoroutine("WaitConnectPlunder");
					StartCoroutine("WaitConnectPlunder");
				}
			break;
            case LoginResult.kLimitedBlock:
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameSystemMessage.GetPropertyFromLanguage("LoginResult.kLimitedBlock"), GameUtil.GetTimeString(_loginResult.block_unlock_time)), Main.Instance.gameObject,
                        "QuitGame");
                }
                break;
            case LoginResult.kUnLimitedBlock:
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("LoginResult.kUnLimitedBlock"), Main.Instance.gameObject,
                        "QuitGame");
                }
                break;
			case LoginResult.kVerifyLogin:
				
			   	if(string.Equals(PlatformContext.Instance.ChannelName, "MSDK")){
					LoginMain.Instance._loadPanelObj.SetActive(false);
					LoginMain.Instance.ShowLoginPenal(true);
			   	}
			   
				break;
			default:
				{
					MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code : {0}", _loginResult.result));
				}
				break;
		}
	}
	 /// <summary>
	 /// Counts unlock_time_seconds down by one each second and shows the remaining time. For
	 /// example, with 3 seconds it ticks three times and, if not yet InGame, closes the socket and
	 /// reconnects. With 30 seconds, the eleventh tick (count 11, 19 left) reconnects and leaves
	 /// the loop.
	 /// </summary>
	 IEnumerator WaitConnectPlunder () {
		    int count = 0; 
			StopCoroutine(SendPing());
			StartCoroutine(SendPing());
			while(_loginResult.unlock_time_seconds > 0)
			{
				count++;
				_loginResult.unlock_time_seconds -=1;
				MessageBoxUI.Instance.PushMessageBoxOffButton(string.Format(InGameMessageTable.GetPropertyFromLanguage("unlock_time_seconds"), GameUtil.GetTimeString(_loginResult.unlock_time_seconds)));
				
				if(count>10)
				{
					Shutdown();
					ConnectToServer(_curIp, _curPort);
					break;
				}
				
				yield return new WaitForSeconds(1);
			}
			
			if(_clientState != ClientState.InGame){
					Shutdown();
					ConnectToServer(_curIp, _curPort);
			}
			
		 yield break;
	}
	/// <summary>
	/// Packets of type Pvp_Arena_Battle_ChangeTarget and Pvp_Arena_Battle_Move are not written. Any
	/// exception from BeginSend closes the connection.
	/// </summary>
	public void SendPacket(CPacket pack) { 
        if (sock != null)
        {
            try
            {
				
				NativeDebug.LogError("SendPacket:" + pack.getType());
				if(pack.getType() != PacketType.Pvp_Arena_Battle_ChangeTarget)
				{
					if(pack.getType() != PacketType.Pvp_Arena_Battle_Move)
						sock.BeginSend(pack.GetBuffer(), 0, pack.Size, System.Net.Sockets.SocketFlags.None, new AsyncCallback(SendComplete), pack);
				}		
            }
            catch (Exception e)
            {
                Shutdown();
                Debug.Log("Exception : " + e.Message);  
            }
        }
	}

	/// <summary>
	/// Does not write to the socket. It stamps the next sequence number and hands the packet to
	/// PacketManager's wait list. RecvOnePacket later matches replies by that number.
	/// </summary>
	public void SendPacketWaitRequest(CPacket pack) {		
		if (Instance._SocketState != SocketState.ConnectedState) {
			return;
        }

	  	pack.SetSequenceNumber(Instance.PacketSequenceNumber);	  	
		PacketManager.Instance.AddRecvWaitPacket(pack);
    }
	
	void OnApplicationQuit(){
		Shutdown();
	}
	
	/// <summary>
	/// Completion callback from BeginSend. _firstSendTime is set here, after the send finishes, and
	/// RecvOnePacket measures reply delay from it.
	/// </summary>
	void SendComplete(IAsyncResult ia){
		CPacket pack = (CPacket) ia.AsyncState;
		if(NativeDebug.CheckRecvTime){
			pack._firstSendTime = DateTime.Now;
		}
        try
        {
            if (sock == null) return;
            int bytesSend = sock.EndSend(ia);
        }
        catch (Exception e)
        {
            NativeDebug.LogError("Send Exception: " + e.Message); 
			Shutdown();
        }
	}
	
	/// <summary>
	/// Shared teardown for errors, a zero-byte receive, quit and finished server-list requests. It
	/// always ends in DisConnectState, which Update may answer with ReConnect.
	/// </summary>
	public void Shutdown() {
		if (sock != null) sock.Close();
		sock = null;
		OnDisconnect ();
	}

	void StartRecvPacket() {
		SocketError error;
		// Taken once: Shutdown on the main thread may close the socket while a receive runs.
		Socket s = sock;
		if (s == null)
			return;
		try {
			s.BeginReceive(recvBuffer, 0, MAX_PACKET_BUFFER_SIZE, SocketFlags.None, out error,new AsyncCallback(RecvOnePacket), s);
		} catch (ObjectDisposedException) {
			return;
		}
		
		if (error != SocketError.Success) {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FailSetPacketErrcode") + error.ToString());
		}
	}
	/// <summary>
	/// Runs on a socket callback thread. Each frame starts with a 4-byte length, read by
	/// BitConverter in machine byte order, that counts the whole frame including the length itself.
	/// For example, 10 new bytes whose first length is 6 queue one 6-byte packet. If the next
	/// length is 20 with only 4 bytes left, parsing stops and those 4 bytes move to the front, so
	/// _recvPos becomes 4.
	/// </summary>
	void RecvOnePacket(IAsyncResult ar) {
		// A receive on a socket that Shutdown or a reconnect has closed since ends here.
		Socket s = (Socket)ar.AsyncState;
		if (s != sock) 
			return;
			
		SocketError err;
		int handle;
		try {
			handle = s.EndReceive(ar, out err);
		} catch (ObjectDisposedException) {
			return;
		}
		// A zero-byte receive means the peer closed the connection, so the else branch shuts down.
		if (handle > 0) {
			Array.Copy(recvBuffer, 0, curBuffer, _recvPos, handle);
			_recvPos += handle;
			int pos = 0;
			while (_recvPos - pos >= 4) {
				int packSize = BitConverter.ToInt32(curBuffer, pos);
                // A length under 4 could never move pos forward. A length at or above the buffer
                // size could not be held, so either one drops the connection.
                if (packSize < 4 || packSize >= MAX_PACKET_BUFFER_SIZE)
				{
                    Debug.LogError("invalid package size: " + packSize);
					Shutdown ();
					return;
				}else{
                    if (packSize <= (_recvPos - pos))
                    {
                        CPacket pack = new CPacket();
                        pack.SetBuffer(curBuffer, pos, packSize);
						_QueuePacket.Enqueue(pack);		
                        pos += packSize;
						if(NativeDebug.CheckRecvTime){
							NativeDebug.LogMsgRecvTime("Recv:" + pack.getType());
							CPacket sendPacket;
							PacketManager.Instance._recvWaitPacket.TryGetValue(pack._sequenceNumber, out sendPacket);
							if(sendPacket != null)
							{
								DateTime now = DateTime.Now;
								// Delay in milliseconds from minutes, seconds and milliseconds.
								// Sent at 3:02.100 (182100) and received at 3:02.700 (182700)
								// gives 600, which is over 500 and is logged.
								float millisecond = now.Minute * 60 * 1000 + now.Second * 1000 + now.Millisecond
									- (sendPacket._firstSendTime.Minute * 60 * 1000 + sendPacket._firstSendTime.Second * 1000 + sendPacket._firstSendTime.Millisecond);
								if(millisecond > 500f){
									NativeDebug.LogMsgRecvTime("Recv:" + pack.getType() + "     Millisecond=" + millisecond);
								}
							}
						}
                    }
                    else
                        break;
				}
			}
			//remainder the data
			if (pos == _recvPos)
				_recvPos = 0;
			else if (pos != 0)
			{
                Debug.Log("package not complete pos!=0");
				Array.Copy(curBuffer, pos, curBuffer, 0, _recvPos - pos);
				_recvPos -= pos;
			}
            else
            {
                Debug.Log("package not complete pos==0");
            }
			StartRecvPacket();
		}
		else {
			Shutdown();
		}
	}

	/// <summary>
	/// Runs on the main thread, so PacketManager sees packets in arrival order, outside the socket
	/// thread.
	/// </summary>
	void PushPacket(){
		while(_QueuePacket.Count > 0){
			CPacket pack = _QueuePacket.Dequeue() as CPacket;
			PacketManager.Instance.PushPacket(pack);
		}
	}
	
	/// <summary>
	/// Sends one ping every ten seconds while the phase is InGame and the application is not
	/// paused. The phase is checked only once per interval. For each town object type from kTree
	/// through kSmall it reads two placed-hero slots. Zero IDs and heroes without info are skipped,
	/// and the rest are packed from index 0 with their fight ratio.
	/// </summary>
	IEnumerator SendPing() {
		while (_clientState == ClientState.InGame) {
			if (!this._bPause) {
                int pingHeroCount = 0;
                CPacket pingPacket = new CPacket();
                C2S_Ping ping = new C2S_Ping();
                ping.heroID = new int[13];
                ping.heroPower = new int[13];
                if (HeroInven.Instance != null && HeroInven.Instance.InfoLists != null && HeroUIDataManager.Instance != null)
                {
                    for (TownObjectTypeEnum i = TownObjectTypeEnum.kTree; i <= TownObjectTypeEnum.kSmall; i++)
                    { 
                        int[] placeHeroIds = HeroInven.Instance.GetPlaceHerosFromTownObjectType(i);
                        for (int j = 0; j < 2; j++)
                        {
                            if (placeHeroIds != null && placeHeroIds[j] != 0)
                            {
                                HeroInfo tempInfo = HeroInven.Instance.GetHeroInfo(placeHeroIds[j]);
                                if (tempInfo != null)
                                {
                                    ping.heroID[pingHeroCount] = placeHeroIds[j];
                                    ping.heroPower[pingHeroCount] = HeroUIDataManager.Instance.GetHeroFightRatio(tempInfo);
                                    pingHeroCount++;
                                }
                            }                          
                           
                        }                    
                    }
                }
                pingPacket.AddBsonPacket(ping, PacketType.Ping);
				SendPacket(pingPacket);
			}

			yield return new WaitForSeconds(10f);
		}

		yield break;	
	}
	/// <summary>
	/// False until a login reply has arrived. Otherwise a step counts as cleared when the reply's
	/// tutorial value is greater than it.
	/// </summary>
	public bool IsClearTutorialStep(int scenarioStep){
		if(_loginResult != null){
			return _loginResult.tutorial > scenarioStep;
		}
		
		return false;
	}
	
	public void Send_TutorialUI(int scenarioStep)
	{
		CPacket pack = new CPacket();
		C2S_Tutorial info = new C2S_Tutorial();
		info.scenarioStep = scenarioStep;
		pack.AddBsonPacket(info, PacketType.Tutorial);
		Instance.SendPacket(pack);
	}

    /// <summary>
    /// Request with an empty body. The server answers with CountPlayersReturn, which Start routes
    /// to Recv_S2C_ServerInfo.
    /// </summary>
    public void Send_ServerIP()
    {
        CPacket pack = new CPacket();
        C2S_ServerInfo info = new C2S_ServerInfo();
        pack.AddBsonPacket(info, PacketType.CountPlayers);
        Instance.SendPacket(pack);
    }

    /// <summary>
    /// The list server's job ends with this reply, so the socket is closed first. The later
    /// connection to a chosen server comes from ConnectCertainServer.
    /// </summary>
    void Recv_S2C_ServerInfo(CPacket packet) {
        Shutdown();
        _serverInfo = packet.GetBsonPacket<S2C_ServerInfo>();
        ConnectUI.Instance.ShowConectUI(false);	
		LoginLoadingUI.Instance.gameObject.SetActive(false);
        ServerManagerUI.instance.RefreshTable(_serverInfo);
    }

    /// <summary>
    /// Only records the target and switches the phase. Update then reconnects to it while the
    /// socket is disconnected and sends the login once connected.
    /// </summary>
    public void ConnectCertainServer(string ip, int port)
    {
        NativeDebug.LogError("ip= " + ip + "prot = " + port.ToString());
        _curIp = ip;
        _curPort = port;
        _clientState = ClientState.LoginToServer;
    }
	
	/// <summary>
	/// Unlike the other three addresses built from login_server, this one uses http.
	/// </summary>
	public string GetVisitorURL(){
		return string.Format("http://{0}/users/account.php", clientLoginInfo.login_server);
	}
	
	
	public string GetBindURL(){
		return string.Format("https://{0}/users/bind_request.php", clientLoginInfo.login_server);
	}
	
	
	public string GetChangePasswordURL(){
		return string.Format("https://{0}/users/reset_request.php", clientLoginInfo.login_server);
	}
	
	
	public string GetLoginURL(){
		
		return string.Format("https://{0}/users/login.php", clientLoginInfo.login_server);
		
	}
	

}
