/*
 * Runs a world boss or invasion boss battle from a persistent singleton. StartAdventure or
 * StartInvasionBossAdventure resets the per-battle counters and asks LoadingUI to load the quest
 * scene. The matching SceneLoadComplete method then rebuilds the cameras, spawns the single boss
 * hidden and inactive from table data, and creates the player party one frame later. _state drives
 * Update, FixedUpdate and LateUpdate: a player death starts the fail coroutine, coming near the
 * boss plays a camera cutscene, and mouse clicks become movement or targeting while the camera
 * orbits the player. CheckClear starts SendClear, which sends one end packet, applies the stacked
 * exp and gold rates and returns to town.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class WorldBossBattleManager : MonoBehaviour {
	
	/// <summary>
	/// Singleton reference set by the first Awake; OnDestroy clears it only if it still points at
	/// this object.
	/// </summary>
	public static WorldBossBattleManager	Instance;

	WorldBossState _state;
	WorldBossType questtype;

	bool		_isAutoNomal = true;//정기적 자동 전용
	bool		_isAuto= false;//일반적인 경우의 자동 전용

	/// <summary>
	/// Reads WorldBossManager's current step on every access and stores no copy, so KillBoss and
	/// GetChallengeStepName always see the manager's live value.
	/// </summary>
	public int	_currentStep{get{return WorldBossManager.Instance.CurrentMonsterStep;}}
	/// <summary>
	/// Counts KillMonster calls since the last KillBoss or MonsterAppear. KillBoss multiplies it by
	/// the step's MonsterBase and then resets it to zero.
	/// </summary>
	public int	_CurStepKillMonsterMun= 0;
	/// <summary>
	/// KillMonster stops incrementing _killMonster once it reaches this total. FixedUpdate only
	/// requests kMonsterAppear while fewer monsters than this have been killed.
	/// </summary>
	int			_totalMonsterCount = 0;
	/// <summary>
	/// Incremented by the loaders when the spawned monster's type is kBoss, and it caps _killBoss
	/// in KillBoss.
	/// </summary>
	int			_totalBossCount = 0;

	/// <summary>
	/// _getGold is written only by AddGoldExp at the end of a battle. _getExp collects raw exp
	/// during the fight and is replaced by the rate-adjusted total in AddExpRate. All four are set
	/// back to zero at each adventure start.
	/// </summary>
	public SecureInt	_getGold = new SecureInt();
	public SecureInt	_getExp = new SecureInt();
	public SecureInt	_killMonster = new SecureInt();
	public SecureInt	_killBoss = new SecureInt();

	SecureInt			_monsterGold = new SecureInt();
	SecureInt			_bossGold = new SecureInt();

	/// <summary>
	/// Filled by AddCoin and cleared at each adventure start.
	/// </summary>
	List<InstantCoin>					_coinList = new List<InstantCoin>();
	/// <summary>
	/// Monsters waiting for an appear condition. FixedUpdate, HideMonsterAppear and
	/// CheckAppearMonsterWithOtherMonsterStepAllDead remove an entry when they start its
	/// ShowHideAppearTypeMonster coroutine.
	/// </summary>
	List<MonsterCharacter>				_appearMonsterList = new List<MonsterCharacter>();
	/// <summary>
	/// Kill count per monster table id, covering both normal kills and boss kills. Cleared when an
	/// adventure starts.
	/// </summary>
	Dictionary<int, int>				_killMonsterDic = new Dictionary<int, int>();
	/// <summary>
	/// SendClear sets this to whole real seconds since _startTime. Example: a load at 100.2 and a
	/// clear at 190.9 gives 90. Real time is used, so the slow motion during the clear does not
	/// stretch it.
	/// </summary>
	public int _playTime = 0;
	float _startTime = 0;

	/// <summary>
	/// Set to true at the end of either load-complete method.
	/// </summary>
	public bool AdvStart
	{
		get { return advStart;}
		set { advStart = value;}
	}
	/// <summary>
	/// Set to true by MonsterAppear.
	/// </summary>
	public bool ChallengeCountDownStart
	{
		get{ return _challengeCountDownStart;}
		set{ _challengeCountDownStart = value;}
	}
	/// <summary>
	/// Reset to 0 when an adventure starts and refreshed from AdvQuestUI in KillBoss.
	/// </summary>
	public int CurChallengeTime
	{
		get{ return _CurTrialTime;}
		set{ _CurTrialTime = value;}
	}
	public bool IsAuto
	{
		get{ return _isAuto;}
		set{ _isAuto = value;}
	}
	public bool IsAutoNomal
	{
		get{ return _isAutoNomal;}
		set{ _isAutoNomal = value;}
	}
	/// <summary>
	/// Written only through SetPause, which both Start methods call with false.
	/// </summary>
	public bool IsPause
	{
		get{ return _isPause;}
	}

	/// <summary>
	/// Found by quest id when an adventure starts. It supplies the scene name, the BGMs, the boss
	/// dialogue and the start camera suffix. The load-complete methods read it without a null
	/// check, so they rely on that lookup having found a row.
	/// </summary>
	QuestTableData					_curQuestTableData;
	/// <summary>
	/// Guard that lets CheckClear start SendClear only once per battle.
	/// </summary>
	public bool						_bQuestClear = false;
	/// <summary>
	/// Set once the player or the friend hero comes within 15 units of the boss, so the boss
	/// cutscene plays at most once per battle.
	/// </summary>
	public  bool					_isBossAppearPlay=false;
	/// <summary>
	/// True while BossAppear runs. ShowHideAppearTypeMonster waits on it so monsters do not pop in
	/// during the cutscene.
	/// </summary>
	public	bool					_isBossAppearPlaing=false;
	/// <summary>
	/// Set only when the spawned monster's type is kBoss. While it is null, FixedUpdate never
	/// triggers the boss cutscene.
	/// </summary>
	Character						_boss = null;
	public  GameObject				_mainCameraObj = null;
	/// <summary>
	/// Instantiated inactive on scene load and shown only by BossAppear and BossDeadCamPlay.
	/// SendClear also checks whether its Animation is playing.
	/// </summary>
	GameObject							_bossCam;
	int accountLevel = 0;
	/// <summary>
	/// Built as "Battle_start_" plus the table's StartCam, so StartCam 3 gives "Battle_start_3".
	/// PlayCameraAni lets this clip override any other clip.
	/// </summary>
	public string _playStartCameraAniName = string.Empty;
	bool advStart =false;
	bool _challengeCountDownStart =false;
	int _CurTrialTime;
	public int _CurChallengeIntegral = 0;
	/// <summary>
	/// Copied from the table's BornCreationPos by the loaders, which run before CreatePlayerParty
	/// moves the player here one frame later.
	/// </summary>
	private Vector3 playerStartPosition;
	public int _currentQuestIdx = 0;
	public Character WorldBossCharacter;
	/// <summary>
	/// Orbit pitch, yaw and distance used by LateUpdate. Awake changes pitch to 45 and zoom to -10.
	/// LateUpdate sets them to 40 and -10 once the start camera clip is not playing.
	/// </summary>
	public float _cameraX = 0;
	public float _cameraY = 20f;
	public float _cameraZoom = -15f;
	/// <summary>
	/// Captured in Awake before the zoom is changed, so it holds the initializer's -15. The fail
	/// and clear coroutines restore _cameraZoom to -15 after their zoomed slow motion.
	/// </summary>
	float _tempCameraZoom;
	/// <summary>
	/// Marker placed at the clicked ground point. Update hides it 0.5 real seconds after the left
	/// button is released.
	/// </summary>
	GameObject _moveTargetEffect;

	List<GameObject> _warpZoneObjList = new List<GameObject>();

	bool _isPause = false;
	public bool ShowTrialRewardTime = false;
	/// <summary>
	/// Destroy is deferred until the end of the frame, so the setup below still runs on a
	/// duplicate. Only the first instance is kept and carried across scene loads.
	/// </summary>
	void Awake()
	{
        if(Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            _state = WorldBossState.kIdle;
            DontDestroyOnLoad( gameObject );
        }

		// This must happen before _cameraZoom is overwritten two lines below, or the restore value
		// would be -10.
		_tempCameraZoom = _cameraZoom;
		_isAutoNomal = true;
		advStart = false;
		_baseExp = 0;
		_baseGold = 0;
		_cameraY =45f;
		_cameraZoom =-10f;
	}
	
	// Use this for initialization
	void Start()
	{
		_isAutoNomal = true;
	}

	/// <summary>
	/// The kNormal sub-state set here is what SendWorldBossEnd later checks to choose the world
	/// boss end packet over the invasion one.
	/// </summary>
	public void StartAdventure()
	{
		GameOptionsUI.Instance.OnJoystickStateChange(false);
		BattleManager.Instance.StartBattle(BattleTypeEnum.kWorldBoss);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kWorldBoss;
		_killMonsterDic.Clear();

		_currentQuestIdx = WorldBossManager.Instance.CurQuestId;

		_CurTrialTime =0;
		_CurStepKillMonsterMun =0;
		_CurChallengeIntegral=0;
		_getGold = 0;
		_getExp = 0;
		_killMonster = 0;
		_killBoss = 0;	
		_bQuestClear = false;
		_isBossAppearPlay = false;
		_isBossAppearPlaing = false;
		_boss = null;
		_isAuto = false;
		// kWaitLoading keeps Update's death check and FixedUpdate's boss trigger idle until the
		// load-complete method switches to kPlaying.
		_state = WorldBossState.kWaitLoading;
		_monsterAppearEnd = true;
		LoadingUI.Instance._bQuestScene = true;
		_curQuestTableData = Table<QuestTableData>.GetProperty( WorldBossManager.Instance.CurQuestId);
		_coinList.Clear();
		// The rates are zeroed first and then SetExpRate and SetGoldRate add 1, so each battle
		// starts at 1. Later calls stack on this: a +0.5 bonus gives 1.5.
		_expRate = 0;
		_goldRate = 0;
		SetExpRate(1);
		SetGoldRate(1);

		if ( _curQuestTableData != null) 
		{
			LoadingUI.Instance.worldBossSubState = LoadingUI.WorldBossSubState.kNormal;
			LoadingUI.Instance.LoadSecene(_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kWorldBoss, string.Empty);
		}
		SetPause(false);
	}
	/// <summary>
	/// Same reset as StartAdventure. It uses invasionbossQuestid for the table row and the
	/// kInvasion sub-state, so SendWorldBossEnd sends the invasion end packet instead.
	/// </summary>
	public void StartInvasionBossAdventure()
	{
		GameOptionsUI.Instance.OnJoystickStateChange(false);
		BattleManager.Instance.StartBattle(BattleTypeEnum.kWorldBoss);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kWorldBoss;
		_killMonsterDic.Clear();
		
		_currentQuestIdx = invasionbossQuestid;
		
		_CurTrialTime =0;
		_CurStepKillMonsterMun =0;
		_CurChallengeIntegral=0;
		_getGold = 0;
		_getExp = 0;
		_killMonster = 0;
		_killBoss = 0;	
		_bQuestClear = false;
		_isBossAppearPlay = false;
		_isBossAppearPlaing = false;
		_boss = null;
		_isAuto = false;
		_state = WorldBossState.kWaitLoading;
		_monsterAppearEnd = true;
		LoadingUI.Instance._bQuestScene = true;
		_curQuestTableData = Table<QuestTableData>.GetProperty( invasionbossQuestid);
		_coinList.Clear();
		_expRate = 0;
		_goldRate = 0;
		SetExpRate(1);
		SetGoldRate(1);
		
		if ( _curQuestTableData != null) 
		{
			LoadingUI.Instance.worldBossSubState = LoadingUI.WorldBossSubState.kInvasion;
			LoadingUI.Instance.LoadSecene(_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kWorldBoss, string.Empty);
		}
		SetPause(false);
	}
	/// <summary>
	/// The start clip always plays. Any other clip plays only when the start clip is not running,
	/// so the opening camera move cannot be cut off.
	/// </summary>
	public void PlayCameraAni(string aniName)
	{
		if(_playStartCameraAniName.Equals(aniName))
		{
			_mainCameraAni.Play(aniName);
		}
		else if(_mainCameraAni.IsPlaying(_playStartCameraAniName) == false)
		{
			_mainCameraAni.Play(aniName);
		}
	}
	public void StopCameraAni()
	{
		_mainCameraAni.Stop();
	}
	public bool IsPlayCameraAni()
	{
		if(_mainCameraAni != null)
			return _mainCameraAni.isPlaying;
		
		return false;
	}
	/// <summary>
	/// Taken from the newly instantiated battle camera in the load-complete methods. PlayCameraAni
	/// and StopCameraAni use it without a null check.
	/// </summary>
	Animation _mainCameraAni;
	
	void OnDestroy()
	{
        if(Instance == this)
            Instance = null;
	}

	/// <summary>
	/// Caches the account level into accountLevel.
	/// </summary>
	public void GetAccountLevel()
	{
		accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
	}

	/// <summary>
	/// The scene's own camera is replaced by the battle camera. Its background color is read before
	/// the destroy and applied again afterwards through Camera.main.
	/// </summary>
	public void WorldBossSceneLoadComplete()
	{
		_mainCameraObj = Camera.main.gameObject;
		Color color = Camera.main.backgroundColor;

		GameObject.Destroy(_mainCameraObj);

		WorldBossDamage = 0;
		_warpZoneObjList.Clear();
		
		ChallengeBattleManager.Instance.CastleHero.Clear();
		
		if ( CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance )
		{
			// Resetting this lets SendWorldBossEnd send an end packet again for the new battle.
			haveFailed = false;

			GameObject cahracterObj = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
			_moveTargetEffect = (GameObject)GameObject.Instantiate(cahracterObj);
			_moveTargetEffect.SetActive(false);
			
			SoundManager.Instance.PlayMusic( _curQuestTableData.Step1BGM );
			CharacterManager.Instance.StartQuest();
			_totalMonsterCount = 0;
			_totalBossCount = 0;

			// The boss is spawned before the party so that playerStartPosition is already set when
			// CreatePlayerParty runs.
			LoadRoomMonster();
			CalcMonsterGold();

			StartCoroutine( CreatePlayerParty() );

			NGUITools.SetActiveChildren(AdvQuestUI.Instance._autoEffect.gameObject, _isAuto);
			PlayerManager.Instance.ResetAutoSkill();

			// kPlaying and the play timer start only when all three managers exist. Otherwise the
			// state stays kWaitLoading.
			_state = WorldBossState.kPlaying;
			Instance.enabled = true;

			_startTime =  Time.realtimeSinceStartup;
		}
		
		GameObject cameraObj = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		// This pose (pitch 40 at 0,12,-9) holds only until LateUpdate starts orbiting the player.
		_mainCameraObj = (GameObject)GameObject.Instantiate(cameraObj, new Vector3(0,12,-9), Quaternion.Euler(40,0,0));
		Camera.main.backgroundColor = color;
		_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();
		
		_playStartCameraAniName = string.Format("Battle_start_{0}", _curQuestTableData.StartCam);

		AdvStart = true;

		GameObject boassCamObj = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
		_bossCam = (GameObject)GameObject.Instantiate(boassCamObj, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
		_bossCam.SetActive(false);
		BattleStartUI.Instance.Show();
	}
	/// <summary>
	/// Same steps as WorldBossSceneLoadComplete, except that user info is sent first and the boss
	/// comes from the invasion table through LoadInvasionRoomMonster.
	/// </summary>
	public void InvasionBossSceneLoadComplete()
	{
		UserInfo.Instance.SendUserInfo(false);

		_mainCameraObj = Camera.main.gameObject;
		Color color = Camera.main.backgroundColor;

		GameObject.Destroy(_mainCameraObj);

		WorldBossDamage = 0;
		_warpZoneObjList.Clear();
		
		ChallengeBattleManager.Instance.CastleHero.Clear();
		
		if ( CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance )
		{
			haveFailed = false;

			GameObject cahracterObj = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
			_moveTargetEffect = (GameObject)GameObject.Instantiate(cahracterObj);
			_moveTargetEffect.SetActive(false);
			
			SoundManager.Instance.PlayMusic( _curQuestTableData.Step1BGM );
			CharacterManager.Instance.StartQuest();
			_totalMonsterCount = 0;
			_totalBossCount = 0;
			
			LoadInvasionRoomMonster();
			CalcMonsterGold();
			
			StartCoroutine( CreatePlayerParty() );
			
			NGUITools.SetActiveChildren(AdvQuestUI.Instance._autoEffect.gameObject, _isAuto);
			PlayerManager.Instance.ResetAutoSkill();
			
			_state = WorldBossState.kPlaying;
			Instance.enabled = true;
			
			_startTime =  Time.realtimeSinceStartup;
		}
		
		GameObject cameraObj = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		_mainCameraObj = (GameObject)GameObject.Instantiate(cameraObj, new Vector3(0,12,-9), Quaternion.Euler(40,0,0));
		Camera.main.backgroundColor = color;
		_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();
		
		_playStartCameraAniName = string.Format("Battle_start_{0}", _curQuestTableData.StartCam);
		
		AdvStart = true;
		
		GameObject boassCamObj = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
		_bossCam = (GameObject)GameObject.Instantiate(boassCamObj, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
		_bossCam.SetActive(false);
		BattleStartUI.Instance.Show();
	}
	/// <summary>
	/// Waits until the end of the frame before creating the party, then places the play character
	/// at playerStartPosition.
	/// </summary>
	IEnumerator CreatePlayerParty()
	{
		yield return new WaitForEndOfFrame();

		PlayerManager.Instance.CreatePlayerParty();
		PlayerManager.Instance.GetPlayCharacter().MoveSet( playerStartPosition );
	}

	/// <summary>
	/// Takes the first WorldBossTableData row whose Level matches the boss level and spawns monster
	/// BossID at that row's position, rotation and scale. Portal, wall and tutorial types return
	/// early after only the room marker object is created. The boss gets the remaining hp held by
	/// WorldBossUI. It is left hidden and inactive until ShowAdvQuestUIWaitCamera shows it.
	/// </summary>
	public	void	LoadRoomMonster()
	{
		int bossLevel = WorldBossManager.Instance.BossLevel;
        WorldBossTableData questMap = System.Array.Find<WorldBossTableData>(Table<WorldBossTableData>.DataList, rhs => rhs.Level == bossLevel);
		
		playerStartPosition = questMap.BornCreationPos;
		int questMapId = WorldBossManager.Instance.BossID;
		MonsterTableData monData = MonsterTable.GetProperty(questMapId);
		
		if ( monData != null )
		{
			// An empty object named after Main.Instance.responePosition and placed at the player's
			// birth position.
			GameObject roomGameObject = new GameObject();
			roomGameObject.transform.name = Main.Instance.responePosition;
			roomGameObject.transform.position = questMap.BornCreationPos;
			
			MONSTER_TYPE monType = (MONSTER_TYPE)monData.MonsterType;
			if ( monType == MONSTER_TYPE.kPortalStart || monType == MONSTER_TYPE.kPortalEnd ||
			    monType == MONSTER_TYPE.kWallObject || monType == MONSTER_TYPE.kTutorialObject)
				return;
			
			string path = ResourceManager.CharacterPath() + monData.DataCode;
			GameObject cahracterObj = ResourceManager.Instance.RetrieveObject<GameObject>( path );
			
			if ( cahracterObj != null )
			{
				
				GameObject monsterObj = (GameObject)GameObject.Instantiate(cahracterObj, questMap.BossCreationPos, questMap.BossCreationRotate);
				MonsterCharacter mon = monsterObj.AddComponent<MonsterCharacter>();
				
				mon._groupID = 1;
				mon._step = 1;
				mon.LoadMonster( questMapId );
				mon.UID = 0;
				mon._bAuto = true;	//_bAuto 만악의 근원이다
				mon._isAutoSkill = true;
				mon._isEnemy = true;

				monsterObj.transform.localScale = questMap.BossCreationScale;

				if( monType != MONSTER_TYPE.kWallObject && monType != MONSTER_TYPE.kTutorialObject)
					CharacterManager.Instance.AddCharacter( mon );
				
				if (mon._monsterType == MONSTER_TYPE.kBoss)
				{
					_totalBossCount++;
					_boss = mon;
					_boss.CharacterAddEffect(EffectID.kBoss_mark, true);
				}

				// WorldBossCharacter is the monster whose hp SendWorldBossEnd reports as
				// bossLeftHP in invasion battles.
				WorldBossCharacter = mon;

				//새로운 월드보스 정보에서 몬스터의 hp를 업뎃 해줍니다.
				WorldBossCharacter._hp = WorldBossUI.Instance.bossInfo.leftHp;

				WorldBossCharacter.ChangeState(CharacterStateType.eHide);
				WorldBossCharacter.gameObject.SetActive( false );
			}
		}
	}
	/// <summary>
	/// The quest row id used as _currentQuestIdx and for the table lookup in every invasion battle.
	/// </summary>
	int invasionbossQuestid = 81001;
	/// <summary>
	/// Works like LoadRoomMonster, but the boss row comes from InvasionBossDetailUI's current boss.
	/// The scale comes from CreationScale and the starting hp from that boss info's bossHP.
	/// </summary>
	public	void	LoadInvasionRoomMonster()
	{
		InvasionBossTableData questMap = InvasionBossTable.GetProperty(InvasionBossDetailUI.instance.currBossinfo.bossid);
		
		playerStartPosition = questMap.BornCreationPos;
		int questMapId = questMap.BossID;
		MonsterTableData monData = MonsterTable.GetProperty(questMapId);
		
		if ( monData != null )
		{
			GameObject roomGameObject = new GameObject();
			roomGameObject.transform.name = Main.Instance.responePosition;
			roomGameObject.transform.position = questMap.BornCreationPos;
			
			MONSTER_TYPE monType = (MONSTER_TYPE)monData.MonsterType;
			if ( monType == MONSTER_TYPE.kPortalStart || monType == MONSTER_TYPE.kPortalEnd ||
			    monType == MONSTER_TYPE.kWallObject || monType == MONSTER_TYPE.kTutorialObject)
				return;
			
			string path = ResourceManager.CharacterPath() + monData.DataCode;
			GameObject cahracterObj = ResourceManager.Instance.RetrieveObject<GameObject>( path );
			
			if ( cahracterObj != null )
			{
				
				GameObject monsterObj = (GameObject)GameObject.Instantiate(cahracterObj, questMap.BossCreationPos, questMap.BossCreationRotate);
				MonsterCharacter mon = monsterObj.AddComponent<MonsterCharacter>();
				
				mon._groupID = 1;
				mon._step = 1;
				mon.LoadMonster( questMap.BossID );
				mon.UID = 0;
				mon._bAuto = true;	//_bAuto 만악의 근원이다
				mon._isAutoSkill = true;
				mon._isEnemy = true;
				
				monsterObj.transform.localScale = questMap.CreationScale;
				
				if( monType != MONSTER_TYPE.kWallObject && monType != MONSTER_TYPE.kTutorialObject)
					CharacterManager.Instance.AddCharacter( mon );
				
				if (mon._monsterType == MONSTER_TYPE.kBoss)
				{
					_totalBossCount++;
					_boss = mon;
					_boss.CharacterAddEffect(EffectID.kBoss_mark, true);
				}
				
				WorldBossCharacter = mon;
				
				//새로운 월드보스 정보에서 몬스터의 hp를 업뎃 해줍니다.
				WorldBossCharacter._hp = InvasionBossDetailUI.instance.currBossinfo.bossHP;
				
				WorldBossCharacter.ChangeState(CharacterStateType.eHide);
				WorldBossCharacter.gameObject.SetActive( false );
			}
		}
	}
	/// <summary>
	/// Replays the start camera clip and shows the battle start UI again.
	/// </summary>
	public void StartBattleFromScenario()
	{
		PlayCameraAni(_playStartCameraAniName);
		BattleStartUI.Instance.Show();
	}


	void CalcMonsterGold()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( _state == WorldBossState.kPlaying && PlayerManager.Instance.GetPlayCharacter())
		{
			if ( PlayerManager.Instance.GetPlayCharacter()._bDead )
			{
                _state = WorldBossState.kEnd;

				if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
					StartCoroutine( "ShowAdvTrialFail");
				else
					StartCoroutine( "ShowAdvQuestFail");
            }
		}

		if ( Main.Instance && !Main.Instance.onLeftButtonDown && 
		    Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime > 0.5f && 
		    _moveTargetEffect )
		{
			_moveTargetEffect.SetActive(false);
		}
	}

	/// <summary>
	/// Time.timeScale 0.3 also scales WaitForSeconds, so the one second wait lasts about 3.3 real
	/// seconds.
	/// </summary>
	IEnumerator ShowAdvQuestFail()
	{
		Time.timeScale = 0.3f;
		_cameraZoom = -5;
		yield return new WaitForSeconds(1f);
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		
		SoundManager.Instance.MusicStop();
		AdvQuestFail.Instance.Show();
	}
	/// <summary>
	/// Besides the slowed death view, this applies the exp and gold rates to what was earned and
	/// zeroes the base totals. The fail panel is shown only if it is not already open.
	/// </summary>
	IEnumerator ShowAdvTrialFail()
	{
		Time.timeScale = 0.3f;
		_cameraZoom = -5;
		yield return new WaitForSeconds(1f);
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		
		SoundManager.Instance.MusicStop();
		AdvQuestUI.Instance.StopShowTime();
		_state = WorldBossState.kEnd;
		
		AddExpRate();
		AddGoldExp();
		
		_baseGold = 0;
		_baseExp = 0;

		if(!AdvQuestFail.Instance.gameObject.activeSelf)
			AdvQuestFail.Instance.Show();
	}
	
	/// <summary>
	/// Sends an empty trial enter packet through SendPacketWaitRequest.
	/// </summary>
	public	void	SendTrialEnterRoom( )
	{
		CPacket send = new CPacket();
		C2S_TrialEnter gPacket = new C2S_TrialEnter();
		send.AddBsonPacket(gPacket, PacketType.Adv_Trial_Enter);
		ClientSocket.Instance.SendPacketWaitRequest( send );
	}
	/// <summary>
	/// Only kBossAppear and kMonsterAppear start coroutines. Other states are just stored.
	/// </summary>
	public	void	SetQuestState(WorldBossState state)
	{
		_state = state;
		switch (_state) 
		{
		case WorldBossState.kBossAppear:
			StartCoroutine("BossAppear");
			break;
		case WorldBossState.kMonsterAppear:
			StartCoroutine("MonsterAppear");
			break;
		}
	}

	/// <summary>
	/// Hides the UI and every character, shows the boss, and runs the boss camera clip attached to
	/// the boss until the clip ends. Then it restores the previous character states, swaps the main
	/// camera back and returns to kPlaying.
	/// </summary>
	IEnumerator BossAppear()
	{
		_isBossAppearPlaing = true;
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance.PlaceInfoHide();

		BossAppearUI.Instance.Show();

		BossAppearUI.Instance.SetBossString( _curQuestTableData.BossAppearDialogue );

		MonsterCharacter bossCharacter = _boss as MonsterCharacter;
		if ( bossCharacter != null )
		{
			BossAppearUI.Instance.SetBossName( bossCharacter.Data.Name );
			BossAppearUI.Instance.SetBossIcon( bossCharacter.Data.IconID );

			SoundManager.Instance.PlayHeroSound(bossCharacter.Data.IconID.Remove(0,2));
		}
		
		// Characters pass through eWait before eHide, and SetAllCharacterPrevState after the
		// cutscene brings them back.
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eWait );
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eHide );
		if(PlayerManager.Instance.FriendHero != null)
			PlayerManager.Instance.FriendHero.gameObject.SetActive(false);

		SoundManager.Instance.PlayMusic( _curQuestTableData.BossBGM );

		if ( _boss != null )
		{
			_boss.ChangeState( CharacterStateType.eShow );
			_boss.ChangeState( CharacterStateType.eWait );
			
			_mainCameraObj.SetActive(false);
			_bossCam.SetActive(true);
			
			_bossCam.transform.parent = _boss.gameObject.transform;
			_bossCam.transform.localPosition = new Vector3(0,0,0);
			_bossCam.transform.rotation = new Quaternion(0,0,0,0);
			
			Animation camAni = _bossCam.GetComponent<Animation>();
			string aniName ="MiddleBoss_A";
			// A quest index ending in 0 picks a final boss clip. Example: 10050 gives
			// (10050-10000)/10 = 5, so "FinalBoss_05". An index like 81001 falls back to
			// "MiddleBoss_A".
			if ( _currentQuestIdx % 10 == 0 && _currentQuestIdx / 10 > 0 )
			{
				aniName = string.Format("FinalBoss_0{0}", (_currentQuestIdx-10000)/10); 
			}
			
			camAni.Play( aniName );
			_boss.PlayAnimation("appear");
			
			// Polls every 0.01 seconds until the clip has finished.
			while(camAni.IsPlaying(aniName))
			{
				yield return new WaitForSeconds(0.01f);
			}
		}

		CharacterManager.Instance.SetAllCharacterPrevState();
		_boss._bossHpBar.Show();
		_bossCam.SetActive(false);
		_mainCameraObj.SetActive(true);
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );

		SetQuestState( WorldBossState.kPlaying );
		
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);

		BossAppearUI.Instance.Hide();
		_isBossAppearPlaing = false;
		
		AdvQuestUI.Instance.UpdateAutoPlayEffect();

		// Cleared here and set to true again by ShowAdvQuestUIWaitCamera.
		ShowTrialRewardTime = false;
	}
	
	/// <summary>
	/// Polls every 0.1 seconds until a play character exists, then adds the battle start effect and
	/// returns everyone to idle in kPlaying.
	/// </summary>
	IEnumerator ShowCharacterEffect()
	{
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
		
		//재생이 끌리는 문제가 있어서 대기타임을 조정한다
		while(PlayerManager.Instance.GetPlayCharacter() == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
			
		PlayerManager.Instance.GetPlayCharacter().CharacterAddEffect(EffectID.kBattle_start, true);
		
		CharacterManager.Instance.SetAllCharacterPrevState();
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
		
		SetQuestState( WorldBossState.kPlaying );
		
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Guard that makes FixedUpdate request kMonsterAppear once. It is true at adventure start and
	/// set to false when the request is made.
	/// </summary>
	bool			_monsterAppearEnd = true;
	/// <summary>
	/// Zeroes the per-step kill count, refreshes the integral label, starts the challenge countdown
	/// and puts the battle back into kPlaying.
	/// </summary>
	IEnumerator MonsterAppear()
	{
		//진행도  update가 여기서 이루어진다
		_CurStepKillMonsterMun = 0; 
		AdvQuestUI.Instance.updateShowIntegralLable();

		_challengeCountDownStart = true;	
		_state = WorldBossState.kPlaying;
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
		yield break;
	}

	public void ChangeBossDeadCam()
	{
		StartCoroutine("BossDeadCamPlay");
	}
	/// <summary>
	/// Plays the boss death clip and waits until the boss is gone or inactive before showing the
	/// main camera again. The boss camera is left active.
	/// </summary>
	IEnumerator BossDeadCamPlay()
	{
		_bossCam.SetActive(true);
		_mainCameraObj.SetActive(false);
		Animation camAni = _bossCam.GetComponent<Animation>();
		
		camAni.Play( "MiddleBoss_Die01" );
		while(_boss !=null && _boss.gameObject != null && _boss.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		if(_mainCameraObj != null)
			_mainCameraObj.SetActive(true);
	}
	/// <summary>
	/// Once-per-battle guard for SendWorldBossEnd. It is reset in each load-complete method.
	/// </summary>
	bool haveFailed=false;
	/// <summary>
	/// Clear and fail both end here, so only one end packet goes out per battle. The normal world
	/// boss packet carries the user id and WorldBossDamage. The invasion packet carries the boss
	/// id, seq, owner, remaining boss hp and the damage.
	/// </summary>
	public void SendWorldBossEnd() 
	{
		if(!haveFailed)
			haveFailed = true;
		else	return;
		if( LoadingUI.Instance.worldBossSubState == LoadingUI.WorldBossSubState.kNormal)
		{
			CPacket st = new CPacket();
			C2S_WorldBossEnd packet = new C2S_WorldBossEnd();
			packet.uid = ClientSocket.Instance._loginResult.userID;
			packet.damage = WorldBossDamage;
			st.AddBsonPacket(packet, PacketType.WorldBoss_End);//월드 보스는  이 프로토콜을  보냄 
			ClientSocket.Instance.SendPacketWaitRequest(st);
		}
		else
		{
			CPacket st = new CPacket();
			C2S_InvasionBossBattleEnd packet = new C2S_InvasionBossBattleEnd();
			packet.bossid = InvasionBossDetailUI.instance.currBossinfo.bossid;
			packet.seq = InvasionBossDetailUI.instance.currBossinfo.seq;
			packet.boss_userid = InvasionBossDetailUI.instance.currBossinfo.boss_userid;
			packet.bossLeftHP = WorldBossCharacter._hp;
			packet.harm = WorldBossDamage;
			st.AddBsonPacket(packet, PacketType.invasionboss_end);
			ClientSocket.Instance.SendPacketWaitRequest(st);
		}
	}
	public	WorldBossState GetWorldBossState()
	{
		return _state;
	}

	public	int GetCurrentStep()
	{
		return _currentStep;
	}
	
	/// <summary>
	/// Ignored unless the battle is in kPlaying. StopCoroutine before StartCoroutine keeps at most
	/// one SendClear running.
	/// </summary>
	public	void CheckClear( )
	{
		if ( _state != WorldBossState.kPlaying )
		{
			return;
		}
		
		{
			if ( !_bQuestClear )
			{
				_bQuestClear = true;
				_isAutoNomal = true;
				StopCoroutine("SendClear");
				StartCoroutine("SendClear");
			}
		}
	}
	/// <summary>
	/// Reset to 0 on each scene load and reported as damage or harm in the end packet.
	/// </summary>
	public int WorldBossDamage = 0;
	/// <summary>
	/// Returns at once while the boss camera clip is playing. Otherwise it sends the end packet,
	/// records play time, runs the death camera and slow motion, and waits for the clear panel to
	/// close. After that it applies the rates, marks kEnd and loads the town.
	/// </summary>
	IEnumerator SendClear()
	{
		if(_bossCam.GetComponent<Animation>().isPlaying)
		{
			yield break;
		}
		ExitMessageBoxUI.Instance.Hide();
		if(MessageBoxUI.Instance.gameObject.activeSelf)
			MessageBoxUI.Instance.OnCloseButtonClick();

		AdvQuestUI.Instance.HideQuestUI();

		AdvQuestUI.Instance.StopShowTime();

		SendWorldBossEnd();

		_playTime = (int)(Time.realtimeSinceStartup - _startTime);

		ChangeBossDeadCam();
		
		// At 0.25 time scale the 1.3 second wait lasts about 5.2 real seconds.
		Time.timeScale = 0.25f;
		_cameraZoom = -5;
		yield return new WaitForSeconds(1.3f);
		
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		
		PlayerManager.Instance.GetPlayCharacter()._target = null;
		
		AdvQuestClearPanel.Instance.Show();
		// Polls every 0.01 seconds until the player closes the clear panel.
		while(true)
		{
			if(!AdvQuestClearPanel.Instance.gameObject.activeSelf)
				break;

			yield return new WaitForSeconds(0.01f);
		}
			
		SoundManager.Instance.MusicStop();

		AddExpRate();
		AddGoldExp();

		_state = WorldBossState.kEnd;

		UserInfo.Instance.SendUserInfo(false);
		
		TownInfo.Instance.LoadTownWithWorldBossUI();

		if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kInvasionBossDetailUI)
			TopInfoUI.Instance.OnBackButtonClick();

		AdvQuestUI.Instance.Hide();
		_baseGold = 0;
		_baseExp = 0;
	}

	/// <summary>
	/// Sets the heroes to dead and runs the same slowed fail sequence as a player death.
	/// </summary>
	public void ShowChallengeFailEffect()
	{
		ExitMessageBoxUI.Instance.Hide();
		if(MessageBoxUI.Instance.gameObject.activeSelf)
			MessageBoxUI.Instance.OnCloseButtonClick();

		CharacterManager.Instance.SetHeroState(CharacterStateType.eDead);
		
		StartCoroutine( "ShowAdvTrialFail");
	}
	

	public void SendChallengeFail()
	{
		SendWorldBossEnd();
	}



	
	/// <summary>
	/// Example: a base of 200 gold with a gold rate of 1.5 gives 300.
	/// </summary>
	void AddGoldExp()
	{
		_getGold = (int)(_baseGold * _goldRate.Get());
	}

	int _baseGold = 0;
	/// <summary>
	/// Adds to the raw total and shows that raw total in the quest UI. The gold rate is applied
	/// only by AddGoldExp.
	/// </summary>
	public void GetGold(int gold)
	{
		_baseGold = _baseGold + gold;
		
		if(AdvQuestUI.Instance)
		{
			AdvQuestUI.Instance.SetGetGold(_baseGold);
		}
	}
	/// <summary>
	/// Rates are additive, not multiplicative, so two +0.5 bonuses on the base 1 give 2.
	/// </summary>
	public void SetExpRate(float rate)
	{
		_expRate = _expRate + rate;
	}
	public void SetGoldRate(float rate)
	{
		_goldRate = _goldRate + rate;
	}

	/// <summary>
	/// Base exp is granted to the player immediately. AddExpRate later applies the rate to the
	/// running total.
	/// </summary>
	public void GetExp( int exp )
	{
		//sec coding 성능 이슈로 임시 사용함
		_getExp += exp;
		
		// Only the raw amount is granted here. AddExpRate later grants the difference between the
		// rated total and this raw total.
		PlayerManager.Instance.AddExp( exp, UserInfo.Instance.UserInfoData.accountInfo.level );
	}

	/// <summary>
	/// These getters return the secure gold fields cast to int.
	/// </summary>
	public int GetMonsterGold()
	{
		return (int)_monsterGold;
	}
	
	public int GetBossGold()
	{
		return (int)_bossGold;
	}
	
	public int GetBossGoldCount()
	{
		return (int)_bossGold / (int)_monsterGold;
	}
	
	public void AddCoin( InstantCoin coin )
	{
		_coinList.Add( coin );
	}
	
	/// <summary>
	/// Both rates are set to 1 at each adventure start.
	/// </summary>
	SecureFloat _expRate = new SecureFloat();
	SecureFloat _goldRate = new SecureFloat();

	/// <summary>
	/// Holds the last string built by QuestShowTime.
	/// </summary>
	string timeSpan = string.Empty;
	
	/// <summary>
	/// Casts a ray from the mouse and moves the player to the hit point when the hit is not a
	/// Character. A ray that misses leaves hit_info.point at zero, so the check fails before the
	/// collider is read.
	/// </summary>
	public	void	MovePlayerCharacter()
	{
		RaycastHit hit_info;
		
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Physics.Raycast(ray, out hit_info);
		if ( hit_info.point != Vector3.zero && hit_info.collider.GetComponent<Character>() == null )
		{
			PlayerManager.Instance.GetPlayCharacter().MoveToPoint( hit_info.point );
			PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);
			PlayerManager.Instance.GetPlayCharacter()._target = null;

			if ( _moveTargetEffect )
			{
				_moveTargetEffect.SetActive(true);
				_moveTargetEffect.transform.position = hit_info.point;
			}
		}
	}
	
	/// <summary>
	/// Runs only in world boss battles. A held left button is ignored during kBossAppear and while
	/// the player is waiting, casting, dead, stunned or knocked back. Clicks closer than 0.3 units
	/// to the player are also ignored.
	/// </summary>
	void	LateUpdate()
	{
		if ( BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kWorldBoss)
			return;

		if ( BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss && Main.Instance.onLeftButtonDown && _state != WorldBossState.kBossAppear )
		{
			Character player = PlayerManager.Instance.GetPlayCharacter();
			if ( player == null )
				return;
			
			if ( player._currentState.StateType == CharacterStateType.eWait ||
			    player._currentState.StateType == CharacterStateType.eSkill ||
			    player._currentState.StateType == CharacterStateType.eDead ||
			    player._currentState.StateType == CharacterStateType.eStun ||
			    player._currentState.StateType == CharacterStateType.eKnockBack ||
			    player._currentState.StateType == CharacterStateType.eMoveBack )
			    return;
			
			RaycastHit hit_info;
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Physics.Raycast(ray, out hit_info);
			if(null != hit_info.collider)
			{
				Character target = hit_info.collider.GetComponent<Character>();
				// In joystick mode a click only changes the target to an enemy. Movement stays
				// with the joystick.
				if(GameOptionsUI.Instance.IsJoystick)
				{
					if ( hit_info.point != Vector3.zero && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit_info.point) > 0.3f)
					{
						if (target != null && target._isEnemy && PlayerManager.Instance.GetPlayCharacter()._target!= target)
						{
							PlayerManager.Instance.GetPlayCharacter()._target = target;
						}
					}
				}
				else
				{
					if (hit_info.point != Vector3.zero && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit_info.point) > 0.3f)
					{
						// Without the joystick, clicking ground moves the player and shows the
						// marker. Clicking an enemy targets it and switches to attack.
						if (target == null)
						{
							{
								PlayerManager.Instance.GetPlayCharacter().MoveToPoint( hit_info.point );
								PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);
								PlayerManager.Instance.GetPlayCharacter()._target = null;
								
								if ( _moveTargetEffect )
								{
									_moveTargetEffect.SetActive(true);
									_moveTargetEffect.transform.position = hit_info.point;
								}
							}
						}
						else if (target != null && target._isEnemy )
						{
							PlayerManager.Instance.GetPlayCharacter()._target = target;
							PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eAttack);
						}
					}
				}
			}
		}

		//카메라만 움직임
		if(PlayerManager.Instance!=null && PlayerManager.Instance.GetPlayCharacter() !=null) 
		{
			if(_state != WorldBossState.kBossAppear)
			{
				// Rotates the offset (0, -0.5, zoom) by the pitch and yaw, then adds one unit of
				// height. Example: pitch 40 and zoom -10 put the camera about 7 units above and 8
				// units behind the player.
				Quaternion rotation = Quaternion.Euler(_cameraY, _cameraX, 0);
				Vector3 position =	rotation * new Vector3 ( 0.0f, -0.5f, _cameraZoom) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
				position.y++;
				
				_mainCameraObj.transform.rotation = rotation ;
				_mainCameraObj.transform.position = position ;
			}

			// Once the start clip is not playing, pitch and zoom are set to 40 and -10 on every
			// frame.
			if (_mainCameraAni.IsPlaying(_playStartCameraAniName) == false)
			{
				_cameraY = 40;
				_cameraZoom =-10;
			}
		}
	}
	
	/// <summary>
	/// Releases every kHide monster in the caller's group. The index stays put when an entry is
	/// removed because the next entry shifts into it.
	/// </summary>
	void HideMonsterAppear(MonsterCharacter callMonster)
	{
		for ( int i = 0 ; i < _appearMonsterList.Count;)
		{
			if ( _appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHide && _appearMonsterList[i]._groupID == callMonster._groupID )
			{
				StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));

				if(_appearMonsterList.Contains(_appearMonsterList[i]))
				{
					_appearMonsterList.Remove( _appearMonsterList[i] );
				}
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// AppearDelay is divided by 100, so 150 waits 1.5 seconds. After that it waits for any boss
	/// cutscene to finish before registering and showing the monster.
	/// </summary>
	IEnumerator ShowHideAppearTypeMonster(MonsterCharacter mon)
	{
		yield return new WaitForSeconds( mon.Data.AppearDelay / 100f );
		while( _isBossAppearPlaing )
		{
			yield return new WaitForSeconds(0.01f);
		}
		CharacterManager.Instance.AddCharacter( mon );
		mon.SetDefaultState(CharacterStateType.eShow);
		mon.gameObject.SetActive( true );
	}
	
	void	FixedUpdate()
	{
		// Returns early only outside world boss battles, and only when a scenario tutorial manager
		// exists and is not playing.
		if ( !BattleManager.Instance || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kWorldBoss)
		{
			if(ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
				return;
		}
		
        {
            if ( PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() )
            {
                if ( _appearMonsterList.Count > 0 )
                {

                    for ( int i = 0 ; i < _appearMonsterList.Count;)
                    {
                        // Sight-distance monsters appear when the player or the friend hero is
                        // within SightDistance.
                        if ( _appearMonsterList[i].Data.AppearType == AppearTypeEnum.kSightDistance )
                        {
                            if ( _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, _appearMonsterList[i].transform.position) ||
                                (PlayerManager.Instance.FriendHero &&
                                 _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position, _appearMonsterList[i].transform.position)))
                            {
                                StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
                                
                                if(_appearMonsterList.Contains(_appearMonsterList[i]))
                                {
                                    _appearMonsterList.Remove( _appearMonsterList[i] );
                                }
                            }
                            else
                            {
                                i++;
                            }
                        }
                        else if ( _appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHideMonsterCall )
                        {
                            // A caller monster fires when it is seen or when it is already dead.
                            // It releases its group's kHide monsters and then removes itself.
                            if ( _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, _appearMonsterList[i].transform.position) ||
                                (PlayerManager.Instance.FriendHero &&
                                 _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position, _appearMonsterList[i].transform.position)) ||
                                 _appearMonsterList[i].IsDead)
                            {
                                MonsterCharacter mon = _appearMonsterList[i];
                                HideMonsterAppear(_appearMonsterList[i]);
                                _appearMonsterList.Remove( mon );
                                
                            }
                            else
                            {
                                i++;
                            }
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
            
            // The cutscene starts when the player or an active friend hero comes within 15 units
            // of an active boss. _isBossAppearPlay stops it from firing twice.
            if ( !_isBossAppearPlay && _boss != null && _state == WorldBossState.kPlaying  && PlayerManager.Instance.GetPlayCharacter() != null)
            {
                if (_boss.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, _boss.gameObject.transform.localPosition) < 15.0f)
                {
                    _isBossAppearPlay = true;
                    SetQuestState( WorldBossState.kBossAppear );
                }
                else if (PlayerManager.Instance.FriendHero && PlayerManager.Instance.FriendHero.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.localPosition, _boss.gameObject.transform.localPosition) < 15.0f)
                {
                    _isBossAppearPlay = true;
                    SetQuestState( WorldBossState.kBossAppear );
                    
                }
            }

            // When every monster of the current step is dead and kills are still under the total,
            // kMonsterAppear is requested once.
            if ( CharacterManager.Instance != null && CharacterManager.Instance.AllDeadCurrentStepMonster() && (int)_killMonster < _totalMonsterCount)
            {
                if(_monsterAppearEnd == true)
                {
                    _monsterAppearEnd = false;
                    SetQuestState( WorldBossState.kMonsterAppear );
                }
            }
        }
	}
	
	/// <summary>
	/// Runs only once no live monster with this table id and group remains. It then releases
	/// waiting kOtherMonsterStepAllDead monsters whose AppearNote[0] names that table id in the
	/// same group.
	/// </summary>
	public void CheckAppearMonsterWithOtherMonsterStepAllDead(MonsterCharacter otherMonster)
	{
		if ( _appearMonsterList.Count == 0 )
			return;
		
		if ( CharacterManager.Instance.CheckLiveMonster(otherMonster._monsterTableID, otherMonster._groupID) == false )
		{
			for ( int i = 0 ; i < _appearMonsterList.Count; )
			{
				if ( _appearMonsterList[i].Data.AppearType == AppearTypeEnum.kOtherMonsterStepAllDead && 
				    _appearMonsterList[i].Data.AppearNote[0] == otherMonster._monsterTableID   &&  
				    _appearMonsterList[i]._groupID == otherMonster._groupID)
				{
					StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
					
					if(_appearMonsterList.Contains(_appearMonsterList[i]))
					{
						_appearMonsterList.Remove( _appearMonsterList[i] );
					}
				}
				else
				{
					i++;
				}
			}
		}
	}


	int _baseExp = 0;
	
	public void AddExpRate()
	{
		// Keeps the raw, pre-rate total.
		_baseExp = _getExp;

		// Whatever the control scheme, both branches read the live level, and the exp potion rate
		// applies when one is active.
		if(HeroUIStateAdv.Instance != null && 0 < HeroUIStateAdv.Instance.ExpPotionRate)
		{
			// Example: raw 100, rate 1.5 and potion 2 gives 300. AddExp then grants the missing
			// 200, since the raw 100 was already granted.
			int tempExp = (int)(_getExp * _expRate *HeroUIStateAdv.Instance.ExpPotionRate);
			PlayerManager.Instance.AddExp( tempExp - (int)_getExp, UserInfo.Instance.UserInfoData.accountInfo.level );
			
			_getExp = tempExp;
		}
		else
		{
			int tempExp = (int)(_getExp * _expRate);
			PlayerManager.Instance.AddExp( tempExp - (int)_getExp, UserInfo.Instance.UserInfoData.accountInfo.level );
			
			_getExp = tempExp;
		}
	}
	
	/// <summary>
	/// Caps boss kills at _totalBossCount and counts the kill per table id. It adds challenge
	/// integral for every row whose Number is the current step. Example: MonsterBase 10, 4 kills
	/// since the last reset, BossBase 50 and ratio 2 give (40+50)*2 = 180. The per-step kill count
	/// is reset afterwards.
	/// </summary>
	public	void	KillBoss(int monsterTableID)
	{
		if( _killBoss < _totalBossCount )
		{
			_killBoss++;			
		}
		
		int count = 0;
		if ( _killMonsterDic.TryGetValue(monsterTableID, out count) )
		{
			++count;
			_killMonsterDic[monsterTableID] = count;
		}
		else
		{
			_killMonsterDic.Add(monsterTableID, 1);
		}

		for(int i = 0; i < ChallengeDataInfo.Instance.ChallengeIntegraData.Count; i++)
		{
			ChallengeIntegralTableData data = ChallengeDataInfo.Instance.ChallengeIntegraData[i];
			if(data.Number == _currentStep)
			{
				_CurChallengeIntegral = _CurChallengeIntegral + ((data.MonsterBase * _CurStepKillMonsterMun) + data.BossBase) * AdvQuestUI.Instance.getCurIntegralRatio(_currentStep);
			}
		}
		
		_CurStepKillMonsterMun = 0;
		
		AdvQuestUI.Instance.updateShowIntegralLable();

		CurChallengeTime = AdvQuestUI.Instance.getCurChallengeTime();
	}

	/// <summary>
	/// Kills past _totalMonsterCount are not added to _killMonster, but they still count per table
	/// id and toward the current step.
	/// </summary>
	public	void	KillMonster(int monsterTableID)
	{
		if(	_killMonster < _totalMonsterCount )
		{
			_killMonster++;
		}
		
		int count = 0;
		if ( _killMonsterDic.TryGetValue(monsterTableID, out count) )
		{
			++count;
			_killMonsterDic[monsterTableID] = count;
		}
		else
		{
			_killMonsterDic.Add(monsterTableID, 1);
		}
		_CurStepKillMonsterMun += 1;
	}
	
	public	string	GetQuestName()
	{
		// Without quest data this returns an empty string.
		if ( _curQuestTableData == null )
			return string.Empty;
		
		return _curQuestTableData.Name;
	}
	
	/// <summary>
	/// The step is 1-based, so step 1 reads row 0 of the integral data.
	/// </summary>
	public	string	GetChallengeStepName()
	{
		if(ChallengeDataInfo.Instance != null)
		{
			if(ChallengeDataInfo.Instance.ChallengeIntegraData[_currentStep - 1] != null)
			{
				return	ChallengeDataInfo.Instance.ChallengeIntegraData[_currentStep - 1].ToolTip;
			}
		}
		return	string.Empty;
	}

	public WorldBossType questType
	{
		get{ return questtype;}			
		set{ questtype = value;}	
	}

	public void SetPause(bool pause)
	{
		_isPause = pause;
	}

	/// <summary>
	/// Stopping first keeps at most one ShowAdvQuestUIWaitCamera running.
	/// </summary>
	public void StartAdvQuestUI()
	{
		StopCoroutine("ShowAdvQuestUIWaitCamera");
		StartCoroutine( "ShowAdvQuestUIWaitCamera");
	}
	bool isLoadComplete = false;
	/// <summary>
	/// Shows the quest UI panel and its start animation. One second later it activates and shows
	/// the boss that the loaders left hidden.
	/// </summary>
	IEnumerator ShowAdvQuestUIWaitCamera()
	{
		AdvQuestUI.Instance.ShowQuestUIPanel();
		AdvQuestUI.Instance.PlayStartAni();

		yield return new WaitForSeconds(1f);

		WorldBossCharacter.gameObject.SetActive( true );

		WorldBossCharacter.ChangeState(CharacterStateType.eShow);

		ShowTrialRewardTime = true;

		isLoadComplete = true;
	}
	
	/// <summary>
	/// Example: 3725 seconds gives "01:02:05" and 125 gives "02:05". Exactly 3600 takes the short
	/// branch and gives "60:00".
	/// </summary>
	public string QuestShowTime(int totalSec)
	{
		if(totalSec > 3600)
		{
			int hour = totalSec/3600;
			int minute = (totalSec - (3600*hour))/60;
			int second = (totalSec - (3600*hour))%60;
			
			timeSpan = hour.ToString().PadLeft(2,'0') + ":" + minute.ToString().PadLeft(2,'0') + ":" + second.ToString().PadLeft(2,'0');
		}
		else
		{
			int minute = totalSec/60;
			int second = (totalSec - (60*minute))%60;
			
			timeSpan = minute.ToString().PadLeft(2,'0') + ":" + second.ToString().PadLeft(2,'0');
		}
		
		return timeSpan;
	}

	public void StartTimeInfo()//timeInfo에서 시작하기에 전 상태에서 시작되므로 예외를 둔다
	{
		StopCoroutine("Notify_WorldBoss_Msg");
		// Stopping first keeps a single polling loop alive.
		StartCoroutine("Notify_WorldBoss_Msg");
	}
	/// <summary>
	/// Checks once a minute. When the account level reaches the "WorldBossLevel" note, the time
	/// window is open and the display note is 1, it announces the opening once and stops itself.
	/// </summary>
	public IEnumerator Notify_WorldBoss_Msg()
	{
		var openLevel = GlobalTable.GetNote("WorldBossLevel");
		while(true)
		{
			yield return new WaitForSeconds(60);
			if(UserInfo.Instance.UserInfoData.accountInfo.level >= openLevel && IsWorldBossTime() && GlobalTable.GetNote("IsDisplayWorldBoss") == 1)
			{
				RollSubtitlesManager.Instance.EnqueueTitles(InGameMessageTable.GetPropertyFromLanguage("WorldBossOpen"));
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("WorldBossOpen"));
				StopCoroutine("Notify_WorldBoss_Msg");				
			}			
		}
	}
	/// <summary>
	/// Sets TownLobbyUI's IsPvpAndBossTime to true on every call, whatever the result. It then
	/// checks the "WorldBossTime1" and "WorldBossTime2" notes against server time, with both ends
	/// inclusive.
	/// </summary>
	public bool IsWorldBossTime()
	{
		TownLobbyUI.Instance.IsPvpAndBossTime = true;
        string cutTime = null;
        string afterTime = null;

        DateTime serverTime = GameUtil.GetServerTime();//서버타임을 참조합니다.

        string timeNote = null;
        int listCount = 2;
        for (int i = 0; i < listCount; i++)
        {
            timeNote = Table<GlobalTableData>.GetProperty("WorldBossTime" + (i + 1)).StringNote;
            // The note is split at its middle and one separator character is skipped. Example:
            // "10:00-11:00" has length 11 and gives "10:00" and Substring(6, 5) = "11:00". Parsing
            // a time alone gives today's date at that time.
            cutTime = timeNote.Substring(0, timeNote.Length / 2);
            afterTime = timeNote.Substring((timeNote.Length / 2) + 1, timeNote.Length / 2);

            DateTime BelowTime = DateTime.Now;
            DateTime UpperTime = DateTime.Now;

            BelowTime = DateTime.Parse(cutTime);
            UpperTime = DateTime.Parse(afterTime);

            if ((serverTime >= BelowTime) && (serverTime <= UpperTime))
            {
                return true;
            }
        }
        return false;
	}
}
