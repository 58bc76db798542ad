/*
 * Singleton MonoBehaviour that owns the hero screen's state objects, keyed by StateType and
 * gathered once in Awake. The Show overloads activate the object and then either switch straight
 * to a state or start the SendPacket coroutine. SendPacket requests the hero inventory, polls
 * until it arrives, caches it and sets IsUpdate, then loads or shows the HeroBG background and
 * switches to the team state. SwitchState hides the old state object, shows the new one and
 * records its type for GetState. The extend-inventory helpers derive prices from global table rows
 * and cache one store row.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class HeroUIManager : MonoBehaviour
{
#region UseVariables
    /// <summary>
    /// Set by the first instance to run Awake. Any later copy destroys its own GameObject, so this
    /// keeps pointing at the first.
    /// </summary>
    public static HeroUIManager Instance;

	/// <summary>
	/// Filled only by InitStates. A lookup with a type that was never added throws
	/// KeyNotFoundException in SwitchState and GetState(type).
	/// </summary>
	private Dictionary<HeroUIConst.StateType, HeroUIStateBase> _stateDic = new Dictionary<HeroUIConst.StateType, HeroUIStateBase>();

    private HeroUIStateBase _activeState;

	/// <summary>
	/// Reference captured after SendPacket's inventory refresh; GetHeros reads it.
	/// </summary>
	private CHeroInvenData _heroInvenData;

	/// <summary>
	/// Starts false and is cleared again whenever SendPacket sends a request. It turns true only
	/// after HeroInven reports the update, which gates GetHeros.
	/// </summary>
	private bool _isUpdate = false;

	/// <summary>
	/// Index 0 must carry every HeroUI* state component, because InitStates reads them from there.
	/// ClearInitFolder turns all entries on or off together.
	/// </summary>
	public GameObject[] _initFolders;

	/// <summary>
	/// Searched by the child names "List(OFF)" and "Team" in InitStates, and all turned off when
	/// the UI resets.
	/// </summary>
	public GameObject[] _initStates;
#endregion

	public HeroUIConst.ContentType _contentType;
	public GameObject _lightObj;
	public GameObject _eventImageObj;

	/// <summary>
	/// Lazily filled by GetExtendInvenData and emptied by ClearExtendInvenData.
	/// </summary>
	private StoreTableData _extendInvenStoreData = null;

	private HeroUIConst.StateType m_StateType = HeroUIConst.StateType.Unknown;

    public bool isFromHeroDuel = false;

///////////////////////////////////////////////////////////////
	#region Init
	void Awake ()
	{
		// Singleton guard: a second manager removes itself before InitStates, so the state table
		// is built only once.
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;

		InitStates();
	}

	void Start ()
	{

	}
	
	void OnEnable ()
	{

	}

	private void InitStates()
	{
		// Each name X yields the key kX and the component HeroUIX on _initFolders[0]; for example,
		// "StateMix" gives kStateMix and HeroUIStateMix. A name with no enum member makes
		// Enum.Parse throw, and a repeated name makes Add throw. A missing component is stored as
		// null.
		string[] stateName =
			{"StateBegin", "StateInfo", "StateEquip", "StateMix", "StateUP", "StateRandomLv", "StateTeam","StateAdv",
				"StatePvpTeam","StatePvpArena","StateTownBattle", "ShareList", "StateEvolution",
				"StateChallenge",
				"StateMagicTrial", "StateGuildQuest", "StateGuildPVP", "StateGuildTrial","StateHerit","StateUpStar"};

		foreach (string item in stateName)
		{
			HeroUIConst.StateType type = (HeroUIConst.StateType)System.Enum.Parse(typeof(HeroUIConst.StateType), "k" + item);
			HeroUIStateBase state = _initFolders[0].GetComponent("HeroUI" + item) as HeroUIStateBase;
			_stateDic.Add(type, state);
		}

		GameObject stateObject;
		// Array.Find returns null when no child has this name, so kList (and kTeam below) simply
		// stay unregistered.
		stateObject = System.Array.Find(_initStates, delegate(GameObject data)
		{
			return data.name == "List(OFF)";
		});
		if (stateObject != null)
		{
			_stateDic.Add(HeroUIConst.StateType.kList, stateObject.GetComponent<HeroListUI>());
		}

		stateObject = System.Array.Find(_initStates, delegate(GameObject data)
		{
			return data.name == "Team";
		});
		if (stateObject != null)
		{
			_stateDic.Add(HeroUIConst.StateType.kTeam, stateObject.GetComponent<HeroTeamUI>());
		}
		// Uses the same component type that "StateEvolution" resolves to, so on a folder with one
		// such component kStateAwake and kStateEvolution share a state object.
		_stateDic.Add( HeroUIConst.StateType.kStateAwake, _initFolders[0].GetComponent<HeroUIStateEvolution>() );
	}
	#endregion // Init

	public void ShowWipeOut()
	{
		gameObject.SetActive ( true );
	}

	public void Show ()
	{
        NativeDebug.LogError("HeroUImanager.Show");

        // Both inventories must already be loaded; otherwise this only logs a message.
        if (HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null && ItemInven.Instance != null && ItemInven.Instance.ItemInvenData != null)
		{
			if(_eventImageObj!= null)
			{
				if(UserInfo.Instance != null)
				{
					// The event image shows when at least one event is active.
					_eventImageObj.SetActive( 0 < UserInfo.Instance.IsActiveEventCount() );
				}
			}
			_contentType = HeroUIConst.ContentType.kHero;
			_lightObj.SetActive ( true );

			gameObject.SetActive ( true );
			// Turns all folders and states off so nothing is visible until SendPacket finishes.
			ClearInitFolder ( false );

			// Stopping by name before starting restarts the refresh instead of running two polling
			// loops at once.
			StopCoroutine("SendPacket");
			StartCoroutine("SendPacket");

		}
		else
		{
			Debug.Log("LobbyUI or HeroUI Show() Problem");
		}
	}

	public void Show ( HeroUIConst.ContentType contentType )
	{
		if ( HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null && ItemInven.Instance != null && ItemInven.Instance.ItemInvenData != null )
		{
			if ( contentType == HeroUIConst.ContentType.Unknown )
				return;

			_contentType = contentType;
			_lightObj.SetActive ( true );

			// Entries follow one of two patterns. The ready or screen types turn the folders on
			// and switch directly to a state. The team and place types reset the UI and go through
			// SendPacket, which ends in kTeam or a HeroBG scene load.
			switch ( contentType )
			{
				case HeroUIConst.ContentType.kHero:
					Show();
					break;

				case HeroUIConst.ContentType.kAdv:
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateAdv );
					break;

				case HeroUIConst.ContentType.kChallengeReady:
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateChallenge );
					break;

				case HeroUIConst.ContentType.kChallengeTeam:
					_contentType = HeroUIConst.ContentType.kChallengeTeam;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine ( "SendPacket" );
					StartCoroutine ( "SendPacket" );
					break;

				case HeroUIConst.ContentType.kAdvTeam:
					_contentType = HeroUIConst.ContentType.kAdvTeam;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine( "SendPacket" );
					StartCoroutine( "SendPacket" );
					break;

				case HeroUIConst.ContentType.kMagicTrialTeam:
					_contentType = HeroUIConst.ContentType.kMagicTrialTeam;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine ( "SendPacket" );
					StartCoroutine ( "SendPacket" );
					break;

				case HeroUIConst.ContentType.kPvpTeam:
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStatePvpTeam );
					break;

				case HeroUIConst.ContentType.kPvpTeamTeam:
					_contentType = HeroUIConst.ContentType.kPvpTeamTeam;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine( "SendPacket" );
					StartCoroutine( "SendPacket" );
					break;

				case HeroUIConst.ContentType.kPvpArena:
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStatePvpArena );
					break;

				case HeroUIConst.ContentType.kPvpArenaTeam:
					_contentType = HeroUIConst.ContentType.kPvpArenaTeam;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine( "SendPacket" );
					StartCoroutine( "SendPacket" );
					break;

				case HeroUIConst.ContentType.kTownBattle:
					// The town battle entries turn the light off, unlike the other direct-state
					// entries.
					_lightObj.SetActive ( false );

					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateTownBattle );
					break;

				case HeroUIConst.ContentType.kTownBattleDaily:
				case HeroUIConst.ContentType.kTownBattleRevenge:
					_lightObj.SetActive ( false );

					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateTownBattle );
					break;

				case HeroUIConst.ContentType.kTownBattleTeam:
					_contentType = HeroUIConst.ContentType.kTownBattleTeam;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine( "SendPacket" );
					StartCoroutine( "SendPacket" );
					break;

				case HeroUIConst.ContentType.kTownEquip:
					// Opens equipment for the first hero of the selected party. If that hero is
					// not found, the UI is shown with folders on but no state is switched.
					HeroInfo hero = null;
					{
						gameObject.SetActive ( true );
						ClearInitFolder ( true );
					}

					if ( HeroInven.Instance != null )
					{
						CHeroInvenData invenData = HeroInven.Instance.HeroInvenData;
						// party[selectPartyNumber] must hold at least one id. TryGetValue leaves
						// hero null when the id has no entry in InfoLists.
						HeroInven.Instance.InfoLists.TryGetValue ( invenData.party[invenData.selectPartyNumber][0], out hero );
					}

					if ( hero != null )
					{
						HeroInven.Instance.ActiveHero = hero;
						SwitchState ( HeroUIConst.StateType.kStateEquip );

						if ( HeroUIEquipList.Instance != null )
						{
							HeroUIEquipList.Instance._equipListState = -1;
						}
					}
					break;

				case HeroUIConst.ContentType.kPlaceHeroObject:
				case HeroUIConst.ContentType.kPlaceHeroCastle:
					_contentType = contentType;
					_lightObj.SetActive ( true );

					gameObject.SetActive ( true );
					ClearInitFolder ( false );

					StopCoroutine( "SendPacket" );
					StartCoroutine( "SendPacket" );
					break;
				case HeroUIConst.ContentType.kTownBattlePveQuest:
					_lightObj.SetActive ( false );

					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateTownBattle );
					break;

				case HeroUIConst.ContentType.kMagicTrialReady:
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateMagicTrial );
					break;

				case HeroUIConst.ContentType.kGuildQuestReady:
					_lightObj.SetActive ( true );
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateGuildQuest );
					break;

				case HeroUIConst.ContentType.kGuildQuestPVP:
					_lightObj.SetActive ( true );
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateGuildPVP );
					break;

				case HeroUIConst.ContentType.kGuildTrail:
					_lightObj.SetActive ( true );
					gameObject.SetActive ( true );
					ClearInitFolder ( true );

					SwitchState ( HeroUIConst.StateType.kStateGuildTrial );
					break;

				default:
					Debug.Log ( string.Format ( "Not support type : [{0}]", contentType.ToString() ) );
					break;
			}
		}
	}

	public void Hide()
	{
		if (HeroBG.Instance != null && HeroBG.Instance.gameObject.activeSelf == true)
		{
			HeroBG.Instance.Hide();
		}

		if (this.gameObject.activeSelf == true)
		{
			this.gameObject.SetActive ( false ); 
		}
	}

#region Swtich Ui State
	void ClearInitFolder (bool on)
	{
		// true turns folders on but leaves _initStates as they are; false turns both folders and
		// states off.
		if (on) // UI On
		{
			for (int i = 0; i < _initFolders.Length; i++)
			{
				_initFolders[i].gameObject.SetActive(true);
			}
		}
		else // UI Reset
		{
			for (int i = 0; i < _initFolders.Length; i++) // 키는게 있으면 끈다.
			{
				_initFolders[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < _initStates.Length; i++) // 특이한 glow처리가 있을 수 있으므로 모두 다 끈다
			{
				_initStates[i].SetActive(false);
			}
		}
	}

	public void SwitchState (HeroUIConst.StateType newState)
	{
		// State components live on _initFolders[0], so it is reactivated before any state is
		// shown.
		if ( _initFolders[0] != null && !_initFolders[0].activeSelf )
		{
			NGUITools.SetActiveSelf ( _initFolders[0], true );
		}

		// Switching to kStateEquip does not hide the current state, so the equip state is shown on
		// top of it. Re-selecting the active state skips Hide and only calls Show again.
		if ( _activeState != null && newState != HeroUIConst.StateType.kStateEquip )
		{
			if ( _activeState != _stateDic[newState] )
			{
				_activeState.Hide();
			}
		}

		HeroUIConst.StateType prevState = m_StateType;
		m_StateType = newState;
		_activeState = _stateDic[newState];
		_activeState.Show();

		// The info toggle is reset unless the switch comes back from the equip state.
		if ( newState == HeroUIConst.StateType.kStateInfo && prevState != HeroUIConst.StateType.kStateEquip )
		{
			HeroUIInfo.Instance.ChangeToggleState ( newState );
		}
	}
	#endregion // Swtich Ui State

	IEnumerator SendPacket ()
	{
		// The request is sent only while the socket is in game; otherwise the UI is closed and the
		// town lobby is reloaded.
		if (ClientSocket.Instance.IsClientSocketStateInGame())
		{
			_isUpdate = false;
			HeroInven.Instance.Send_C2S_Hero_Inven( true );
			// Checks every 0.1 seconds and waits for as long as HeroInven.IsUpdate stays false.
			while (HeroInven.Instance.IsUpdate == false)
			{
				yield return new WaitForSeconds(0.1f);
			}
			_heroInvenData = HeroInven.Instance.HeroInvenData;

			_isUpdate = true;
		}
		else
		{
			Debug.Log("There is NO Instance of UserDataManager or Before Login.");
			Hide();
			TownLobbyUI.Instance.Hide();
			TownInfo.Instance.LoadTownLobby();
			string message = InGameSystemMessage.GetPropertyFromLanguage ( "CantConnect" );
			MessageBoxUI.Instance.PushMessageBox ( message );
			yield return false;
		}

		ClearInitFolder (true);

		// If the background object is missing or inactive, the HeroBG scene is loaded through the
		// loading UI. Otherwise the existing background is shown and the team state is switched
		// in.
		if ( TownPositionInfo.Instance.HeroBGObj == null || !TownPositionInfo.Instance.HeroBGObj.activeInHierarchy )
		{
			LoadingUI.Instance.LoadSecene ( "HeroBG", LoadingUI.LoadingUIState.kHeroBG, string.Empty );
		}
		else
		{
			HeroBG.Instance.Show ( );
			SwitchState ( HeroUIConst.StateType.kTeam );
		}
		yield return true;
	}

	public HeroUIConst.StateType GetState ()
	{
		return m_StateType;
	}

	public HeroUIStateBase GetState ( HeroUIConst.StateType type )
	{
		if ( type == HeroUIConst.StateType.Unknown )
			return null;

		// Unknown returns null; any other type not in the table throws KeyNotFoundException.
		return _stateDic[type];
	}

	public void GetHeros ( out HeroInfo[] heroDatas )
	{
		// Returns null until SendPacket has finished at least once. After that, each call gives a
		// new array.
		if ( _heroInvenData != null && IsUpdate == true )
		{
			heroDatas = _heroInvenData.hero.ToArray();
		}
		else
		{
			heroDatas = null;
		}
	}

	public bool IsUpdate
	{
		get { return _isUpdate; }
	}

	public int GetCurExtendGem()
	{
		// Base price plus the addition per previous extension. For example, base 100, addition 50
		// and InvenTimes 2 give 100 + 50 × 2 = 200.
		int cost = Table<GlobalTableData>.GetProperty ( "BuyPacksackJewelBase" ).Note
			+ Table<GlobalTableData>.GetProperty ( "BuyPacksackJewelAddition" ).Note * UserInfo.Instance.UserInfoData.accountInfo.InvenTimes;

		return cost;
	}

	public int GetCurExtendCount()
	{
		// Same base-plus-addition-times-InvenTimes formula, applied to the slot count.
		int count = Table<GlobalTableData>.GetProperty ( "BuyPacksackBase" ).Note
			+ Table<GlobalTableData>.GetProperty ( "BuyPacksackAddition" ).Note * UserInfo.Instance.UserInfoData.accountInfo.InvenTimes;

		return count;
	}

	public StoreTableData GetExtendInvenData()
	{
		// The row id is the table's base id plus ExtendInventoryGrade; for example, Note 5000 and
		// grade 3 look up row 5003. A non-positive Note or a missing row returns null without
		// caching, so the next call tries again.
		if ( _extendInvenStoreData == null )
		{
			GlobalTableData globalTable = Table<GlobalTableData>.GetProperty ( "ExtendInventoryItemID" );

			if ( globalTable != null )
			{
				int i = globalTable.Note;

				if ( 0 < i )
				{
					i += ItemInven.Instance.ExtendInventoryGrade;

					StoreTableData temp = Table<StoreTableData>.GetProperty ( i );

					if ( temp != null )
					{
						_extendInvenStoreData = temp;
					}
				}
			}
		}

		return _extendInvenStoreData;
	}

	public void ClearExtendInvenData ()
	{
		// Must be called after ExtendInventoryGrade changes, because the cached row was chosen
		// with the old grade.
		_extendInvenStoreData = null;
	}
}
