using UnityEngine;

/// <summary>
/// Someone 씬을 호출하고 제어하는 클래스.
/// </summary>
public class SomeoneUI : MonoBehaviour
{
	#region Member Variables
	/// <summary>
	/// Single instance; a second copy destroys itself in Awake.
	/// </summary>
	public static SomeoneUI Instance;
	
	private bool _isUpdate;
	public S2C_Someone_Hero _prSomeoneHero;

	public SomeoneHeroListUI _listUI;
	public SomeoneHeroInfoUI _infoUI;
	public Camera _someoneCamera;
	private bool _isEnable = false; //Someone 화면이 출력 중인 지 아닌지 알아내는 변수.

	//-- Text UI ------------------------------------------
	public UILabel _txtHeroInven;
	public UILabel _txtSortRank;
	public UILabel _txtSortLevel;
	public UILabel _txtRequestFriend;
	private string _userId;
	private string _userName;
	//-- Buttons ------------------------------------------
	public UIButton _btnRequestFriend;

	//-- Data Memorise ------------------------------------
	private string _memoTopInfoName;
	
	/// <summary>
	/// Each member is one bit of _memoStateUI; values start at 1 &lt;&lt; 1 because GetMemoStatus
	/// counts shifts from 1, and bit 0 is never used.
	/// </summary>
	public enum MemoState
	{
		kTownLobby = 1 << 1,
		kTownLobbyUI = 1 << 2,
		kTownLobbyMain = 1 << 3,
		kHeroLobby = 1 << 4,
		kHeroLobbyUI = 1 << 5,
		kChat = 1 << 6,
		kHeroBG = 1 << 7,
	}

	public Camera _scrollCamera;
	public HeroTableData[] AllData;
	#endregion
	
	#region Properties
	public bool IsUpdate
	{
		get
		{
			return this._isUpdate;
		}
	}

	public bool IsEnable
	{
		get
		{
			return this._isEnable;
		}
	}

	public string UserId
	{
		get
		{
			return this._userId;
		}
	}

	public string UserName
	{
		get
		{
			return this._userName;
		}
	}
	#endregion

	#region Override Methods
	/// <summary>
	/// Initializes the class of <see cref="SomeoneUI"/> or create new local variables. Don't call this
	/// function directly in other class. This function will automatically call at this object awaked. 
	/// </summary>
	private void Awake()
	{
		if (SomeoneUI.Instance != null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
			this.Hide();
		}
	}
	
	private void Start ()
	{
		PacketManager.Instance.AddPacket(PacketType.Someone_Hero, Recv_S2C_Someone_Hero);

		this.Localization();
	}

	private void Localization()
	{
		this._txtHeroInven.text = InGameMessageTable.GetPropertyFromLanguage("HeroInven");
		this._txtSortRank.text = InGameMessageTable.GetPropertyFromLanguage("OrderByGrade");
		this._txtSortLevel.text = InGameMessageTable.GetPropertyFromLanguage("OrderByLevel");
		this._txtRequestFriend.text = InGameMessageTable.GetPropertyFromLanguage ("_valueMessgeBoxRequestFriend");
	}
	#endregion

	/// <summary>
	/// 당신의 Someone 영웅 정보를 표시한다.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 당신의 Someone 영웅 정보를 숨긴다.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 서버에게 Someone의 영웅 정보를 송신한다.
	/// </summary>
	public void Send_C2S_Someone_Hero(string userId, string userName)
	{
		// Requests for the logged-in user's own id are ignored.
		if(string.IsNullOrEmpty(userId) == false 
			&& string.IsNullOrEmpty(userName) == false
			&& ClientSocket.Instance != null 
			&& ClientSocket.Instance._loginResult.userID != userId
		)
		{
			Show();
			OnUpdateStart();
			
			this._userId = userId;
			this._userName = userName;

			if (PacketManager.Instance != null &&
			    ClientSocket.Instance != null)
			{
				CPacket bsonPacket = new CPacket();
				C2S_Someone_Hero param = new C2S_Someone_Hero();
				param.user_id = userId;
				bsonPacket.AddBsonPacket(param, PacketType.Someone_Hero);
				ClientSocket.Instance.SendPacketWaitRequest(bsonPacket);	//reliable order by	
			}
		}
	}


	/// <summary>
	/// 서버로부터 Someone의 영웅 정보를 수신한다.
	/// </summary>
	private void Recv_S2C_Someone_Hero(CPacket packet)
	{
		if (packet != null)
		{			
			this._prSomeoneHero = null;
			this._prSomeoneHero = packet.GetBsonPacket<S2C_Someone_Hero>();
			// AllData is filled before the null check below; a packet that decodes to null or has
			// no hero array leaves it empty.
			this.AllData = new HeroTableData[(this._prSomeoneHero != null && this._prSomeoneHero.heros != null) ? this._prSomeoneHero.heros.Length : 0];
			for (int i = 0; i < this.AllData.Length; ++i)
			{
				this.AllData[i] = HeroTable.GetProperty(this._prSomeoneHero.heros[i].hero_table_id);
			}
			OnUpdateFinish();
		 	if(this._prSomeoneHero != null )
			{
				// Result 99 with no heroes ends here, so the screen is shown but no state is saved
				// and nothing is hidden.
				if (this._prSomeoneHero.result == 99 && (this._prSomeoneHero.heros == null || this._prSomeoneHero.heros.Length <= 0))
				{
			    	return;
		    	}

		    	if (this._btnRequestFriend != null)
		    	{
		    		// A positive flag hides the request button.
		    		if (0 < this._prSomeoneHero.friend_request_possible)
					{
						this._btnRequestFriend.gameObject.SetActive (false);
					}
					else
					{
						this._btnRequestFriend.gameObject.SetActive (true);
					}
				}

				this.StatusMemorise();
			}
		}
	}

	public void DisableRequestFriend ()
	{
		if (gameObject.activeSelf && this._btnRequestFriend != null)
		if (this._btnRequestFriend.gameObject.activeSelf)
		{
			this._btnRequestFriend.gameObject.SetActive (false);
		}
	}


	public void OnHeroInfo(int uid)
	{
		if (0 < uid && _listUI != null && _infoUI != null)
		{
			_infoUI.Show();
			_infoUI.Setup(uid);
		}
	}

	private void OnUpdateStart()
	{
		this._isUpdate = false;
	}
	private void OnUpdateFinish()
	{
		this._isUpdate = true;
	}


	public SomeoneInfo GetProperty(int uid)
	{
		SomeoneInfo ret = null;
		if (0 < uid && this._prSomeoneHero != null && this._prSomeoneHero.heros != null)
		{
			ret = System.Array.Find(this._prSomeoneHero.heros, (data)=>{ return data.uid == uid;} );
		}

		return ret;
	}
	
	/// <summary>
	/// Memorises the status of the current game before the SomeoneUI is loaded.
	/// </summary>
	public void StatusMemorise()
	{
		// Each save starts from cleared state; -1 means no TopInfo state to restore since the enum
		// has no member 0.
		_memoCameras = null;
		_memoTopInfoNum = -1; //0번 항목이 없으므로 enum 형식과 충돌하지 않는다 (println 0)
		_memoStateUI = 0;
		
		this._isEnable = true;
		this._memoCameras = Camera.allCameras;
		// Scene name decides the route: from "town_main" a scene load is made, from "HeroBG" the
		// heroes are shown in place.
		this._memoSceneName = LoadingUI.Instance._loadSceneName;
		if (this._memoSceneName == "town_main")
		{
			// Adding works like OR only because each bit is added at most once per save.
			_memoStateUI += (int)MemoState.kTownLobby;
			if (TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
			{
				_memoStateUI += (int)MemoState.kTownLobbyUI;
				if (TownLobbyUI.Instance._townLobbyUI != null && TownLobbyUI.Instance._townLobbyUI.activeSelf)
				{
					_memoStateUI += (int)MemoState.kTownLobbyMain;
				}
			}
		}
		else if (this._memoSceneName == "HeroBG")
		{
			_memoStateUI += (int)MemoState.kHeroLobby;
		}
		if (HeroUIManager.Instance != null && HeroUIManager.Instance.gameObject.activeSelf)
		{
			_memoStateUI += (int)MemoState.kHeroLobbyUI;
		}

		if (ChattingUI.Instance != null && ChattingUI.Instance._chatWindows[(int)ChattingUI.ChatType.kCommon].activeSelf)
		{
			_memoStateUI += (int)MemoState.kChat;
			if (TopInfoUI.Instance != null && ChattingUI.Instance.GetShowState == ChattingUI.ShowType.kTopInfo)
			{
				_memoTopInfoNum = (int)TopInfoUI.Instance._state;
				if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownObjectInfo && TopInfoUI.Instance._label_TopInfoTitle != null)
				{
					this._memoTopInfoName = TopInfoUI.Instance._label_TopInfoTitle.text;
				}
			}
			// else -1
		}
		else if (TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf)
		{
			_memoTopInfoNum = (int)TopInfoUI.Instance._state;
		}

		//-- hero bg 보이는 중?
		if (HeroBG.Instance != null && HeroBG.Instance.gameObject.activeSelf)
		{
			_memoStateUI += (int)MemoState.kHeroBG;
		}

		//-- Set the state of this Ui.
		this.StatusLoadScene();
	}
	
	/// <summary>
	/// Sets the status of the game to show this UI.
	/// </summary>
	public void StatusLoadScene()
	{
		if (this.GetMemoStatus(MemoState.kChat))
		{
			ChattingUI.Instance._chatWindows[(int)ChattingUI.ChatType.kCommon].SetActive(false);
		}
		// Every camera but "UI Camera3" is turned off before "HeroBG" is loaded; recovery
		// re-enables that set.
		if (this.GetMemoStatus(MemoState.kTownLobby))
		{
			TownLobbyUI.Instance.Hide();
			UICamera uiCamera = null;
			for (int i = 0; i < this._memoCameras.Length; ++i)
			{
				if (this._memoCameras[i] != null && this._memoCameras[i].name != "UI Camera3")
				{
					this._memoCameras[i].enabled = false;
					uiCamera = this._memoCameras[i].GetComponent<UICamera>();
					if (uiCamera != null)
					{
						uiCamera.enabled = false; //카메라 작동 중지
					}
				}
			}
			
			LoadingUI.Instance.LoadSecene("HeroBG", LoadingUI.LoadingUIState.kSomeoneHeroBG, string.Empty);
		}
		else if(this.GetMemoStatus(MemoState.kHeroLobby))
		{
			if (this.GetMemoStatus(MemoState.kHeroLobbyUI))
			{
				HeroUIManager.Instance.gameObject.SetActive(false);
			}
			
			this.StatusShowHeros();
		}
	}

	/// <summary>
	/// 영웅 대기실에서 화면 전환없이 호출되는 함수로 Townlobbyui에 표시된 카메라 화각을
	/// 그대로 유지한 채, 당신의 영웅을 표시한다.
	/// </summary>
	public void StatusShowHeros()
	{
		Camera[] cameras = Camera.allCameras;
		UICamera uiCamera = null;

		//-- 카메라에 따른 출력, 위치를 조정한다.
		for (int i = 0; i < cameras.Length; ++i)
		{
			if (cameras[i] != null)
			{
				if (cameras[i].name == "HeroBG Camera")
				{
					cameras[i].enabled = true;
					uiCamera = cameras[i].GetComponent<UICamera>();
					if (uiCamera != null)
					{
						uiCamera.enabled = true; //카메라 작동 시작
					}
				}
				else
				{
					cameras[i].enabled = false; //감춘다
					uiCamera = cameras[i].GetComponent<UICamera>();
					if (uiCamera != null)
					{
						uiCamera.enabled = false; //카메라 작동 중지
					}
				}
			}
		}
		
		TownPositionInfo.Instance.ShowHeroBG();
		
		this._someoneCamera.gameObject.SetActive(true);

		//-- Show on UI Canvas.
		_listUI.Show();
		// TopInfo is placed on this object's position before its state switches to this screen.
		TopInfoUI.Instance.transform.localPosition = this.gameObject.transform.localPosition;
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kSomeoneUI);

		this._scrollCamera.transform.localPosition = Vector3.zero;
	}

	public void StatusRecoveryScene()
	{
		_listUI.Hide();
		this._someoneCamera.gameObject.SetActive(false);
		
		// From town the scene is loaded again; the rest of the restore is left to
		// StatusRecoveryMemorise, which is not called on this path.
		if (this.GetMemoStatus(MemoState.kTownLobby))
		{
			UICamera uiCamera = null;
			for (int i = 0; i < this._memoCameras.Length; ++i)
			{
				if (this._memoCameras[i] != null && this._memoCameras[i].name == "UI Camera3")
				{
					this._memoCameras[i].enabled = true;
					uiCamera = this._memoCameras[i].GetComponent<UICamera>();
					if (uiCamera != null)
					{
						uiCamera.enabled = true; //카메라 작동 시작
						break;
					}
				}
			}
			
			LoadingUI.Instance.LoadSecene("town_main", LoadingUI.LoadingUIState.kSomeoneTownBG, string.Empty);
		}
		else if(this.GetMemoStatus(MemoState.kHeroLobby))
		{
			this.StatusRecoveryMemorise();
		}
	}
	
	public void StatusRecoveryMemorise()
	{
		if (this._memoCameras != null)
		{
			UICamera uiCamera = null;
			for (int i = 0; i < this._memoCameras.Length; ++i)
			{
				if (this._memoCameras[i] != null)
				{
					this._memoCameras[i].enabled = true;
					uiCamera = this._memoCameras[i].GetComponent<UICamera>();
					if (uiCamera != null)
					{
						uiCamera.enabled = true; //카메라 작동 시작
					}
				}
			}
		}

		if (this.GetMemoStatus(MemoState.kTownLobby))	// 1. Town Lobby
		{
			if (this.GetMemoStatus(MemoState.kTownLobbyUI))	// 1-1 TownLobbyUI
			{
				TownLobbyUI.Instance.Show();
				if (this.GetMemoStatus(MemoState.kTownLobbyMain))	// 1-1-1 Town Lobby Part
				{
					TownLobbyUI.Instance.TownSceneLoadComplete();
					TownLobbyUI.Instance._townLobbyUI.SetActive(true);
				}
				else	// 1-13 다른 Part
				{
					TownLobbyUI.Instance.Hide();
				}
			}
			else	// 1-2
			{
				TownLobbyUI.Instance.Hide();
			}
		}
		else if (this.GetMemoStatus(MemoState.kHeroLobby))	// Heroes
		{
			if (this.GetMemoStatus(MemoState.kHeroLobbyUI))	// 2-1 보유영웅의 각각의 부분의 UI와 같이 이용중?
			{
				HeroUIManager.Instance.gameObject.SetActive(true);
				//Hero team 화면의 대표 UI를 표시한다.
				if (HeroUIManager.Instance.GetState() == HeroUIConst.StateType.kTeam)
				{
					HeroTeamUI.Instance.UpdateHeroSlot();
				}
			}

			if (HeroBG.Instance != null)	// 2-2 영웅 BG가 보이는 중?
			{
				if (this.GetMemoStatus(MemoState.kHeroBG))
				{
					HeroBG.Instance.gameObject.SetActive (true);
				} 
				else 
				{
					HeroBG.Instance.gameObject.SetActive (false);
				}
			}
		}

		//TopInfo 복구
		if (0 <= _memoTopInfoNum && TopInfoUI.Instance != null)
		{
			TopInfoUI.Instance.ChangeState((TopInfoUI.TopInfoUIState)this._memoTopInfoNum);
			if (!string.IsNullOrEmpty(this._memoTopInfoName))
			{
				TopInfoUI.Instance.SetTitleLabel(this._memoTopInfoName);
				this._memoTopInfoName = string.Empty;
			}
		}

		//마지막으로 채팅 관련 상태를 복구한다.
		if (this.GetMemoStatus(MemoState.kChat))
		{
			ChattingUI.Instance._chatWindows[(int)ChattingUI.ChatType.kCommon].SetActive(true);
			ChattingUI.Instance.Show(ChattingUI.ShowType.kTopInfo);

			if (TopInfoUI.Instance != null)
			{
				TopInfoUI.Instance.Hide();
			}
		}

		//-- 더이상 보지 않는다.
		this._isEnable = false;
		this.Hide();
	}
	#region Hidden Methods
	/// <summary>
	/// Counts how many doublings of 1 reach the flag, e.g. kChat = 64 gives 6, then tests that bit;
	/// a value that is not a single power of two loops forever.
	/// </summary>
	private bool GetMemoStatus(MemoState state)
	{
		int i = 1;
		int cnt = 0;
		while(state != (MemoState)i)
		{
			i *= 2;
			cnt++;			
		}
		
		return ((this._memoStateUI >> cnt) & 1) == 1; //i번째 항목이 0인지 1인지 알아낸다
	}
	#endregion
	#region InspectorComponent Properties
	//-- 타운 UI를 관리하는 카메라를 보관한다.
	Camera[] _memoCameras;
	//-- 이전 씬 이름을 저장한다.
	string _memoSceneName;
	//-- 이전 TopInfo 상태를 저장한다.
	int _memoTopInfoNum;
	int _memoStateUI;
	#endregion
}
