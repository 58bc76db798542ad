/*
 * Runs one challenge-mode battle as a singleton that persists across scenes. StartAdventure resets
 * the run and asks LoadingUI to load the quest scene. ChallengeSceneLoadComplete then rebuilds the
 * cameras, spawns portals, tutorial objects and monsters from the quest monster table, and enters
 * kPlaying. During play, FixedUpdate reveals hidden monsters, starts the boss intro and begins
 * each step countdown, while LateUpdate turns clicks into moves or targets and keeps the camera
 * behind the player. Kill, exp and gold calls feed the counters and the score, and SendClear or
 * SendChallengeFail applies the rate multipliers and sends one C2S_ChallengeClear packet, ending
 * in kEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ChallengeBattleManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake. Any later copy destroys its own GameObject, and OnDestroy clears
	/// this reference only while it still points to the destroyed object.
	/// </summary>
	public static ChallengeBattleManager   	Instance;
	/// <summary>
	/// Drives the flow. It is kWaitLoading until the scene is set up and kPlaying during battle. It
	/// is kBossAppear or kMonsterAppear while those coroutines run, and kEnd after death or once
	/// the result is sent. Update, NextPosition and CheckClear act only in kPlaying.
	/// </summary>
	ChallengeState 	_state      = ChallengeState.kIdle;
	ChallengeType   questtype;
	
	//현재 스테이지
	public int		_currentStep = 0;
	/// <summary>
	/// Quest table key for the run. It also picks the boss camera clip and is compared against
	/// adv_clear_index when the result is sent.
	/// </summary>
	public int      _currentQuestIdx = 0;

	bool            _isAuto = false;
	public bool IsAuto
	{
		set { _isAuto = value; }
		get { return _isAuto; }
	}

	bool _isAutoNomal = true;
	public bool IsAutoNomal
	{
		set { _isAutoNomal = value; }
		get { return _isAutoNomal; }
	}

	// Monster
	public int      _CurStepKillMonsterMun = 0;
	/// <summary>
	/// These totals are filled while spawning in ChallengeSceneLoadComplete. _totalMonsterCount
	/// caps _killMonster, divides the monster gold share and gates the step countdown in
	/// FixedUpdate.
	/// </summary>
	private int		_totalMonsterCount	= 0; //전체몬스터
	private int		_totalNamedMonsterCount = 0; //네임드몬스터
	private int		_totalBossCount = 0;   //전체보스

	//플레이 시간
	public int      _playTime;
	float			_startTime;

	// Quest
	QuestTableData	_curQuestTableData = null;
	public bool     _bQuestClear = false;

	/// <summary>
	/// Values sent to the server. _getExp accumulates raw exp during play and is replaced by the
	/// rate-scaled total in AddExpRate. _getGold is set only by AddGoldExp from _baseGold.
	/// </summary>
	public SecureInt 	_getGold = new SecureInt();
	public SecureInt 	_getExp  = new SecureInt();
	
	public SecureInt	_killMonster = new SecureInt();
	public SecureInt	_killBoss = new SecureInt();
	
	/// <summary>
	/// Per-monster and boss gold shares computed by CalcMonsterGold from the quest's MaxGold.
	/// </summary>
	private SecureInt       _monsterGold = new SecureInt();
	private SecureInt       _bossGold = new SecureInt();
	
	/// <summary>
	/// Dropped coins. NextPosition calls GetGoldImmediate on each non-null entry so that nothing is
	/// left behind when the step changes.
	/// </summary>
	private List<InstantCoin>   _coinList = new List<InstantCoin>();
	/// <summary>
	/// Monsters waiting for an appear condition. Each one is removed from the list as soon as its
	/// reveal coroutine starts, so it is revealed only once.
	/// </summary>
	private List<MonsterCharacter>  _appearMonsterList = new List<MonsterCharacter>();
	
	//잡은 몬스터 목록(보스 몬스터 포함)
	private Dictionary<int, int> _killMonsterDic = new Dictionary<int, int>();
	
	//보스
	public bool	    _isBossAppearPlay = false;
	/// <summary>
	/// True only while the BossAppear coroutine runs. ShowHideAppearTypeMonster holds revealed
	/// monsters back until it clears.
	/// </summary>
	public bool     _isBossAppearPlaing = false;
	/// <summary>
	/// The last kBoss monster spawned. If the table holds several bosses, only the last one is kept
	/// here, though _totalBossCount counts them all.
	/// </summary>
	private Character	_boss = null;

	//카메라
	public GameObject 	_mainCameraObj;
	/// <summary>
	/// Camera orbit inputs for LateUpdate: yaw, pitch and back offset. Awake changes pitch and zoom
	/// to 45 and -10, and LateUpdate sets them to 40 and -10 once the start camera clip is not
	/// playing.
	/// </summary>
	public float	_cameraX = 0;
	public float	_cameraY = 20;
	public float	_cameraZoom = -15;
	GameObject		_bossCam;
	Animation		_mainCameraAni;

	/// <summary>
	/// Multipliers that are reset to 1 at each start and applied at result time by AddExpRate and
	/// AddGoldExp.
	/// </summary>
	SecureFloat	_expRate = new SecureFloat();
	SecureFloat _goldRate = new SecureFloat();
	
	//start level
	private int  accountLevel;
	private bool advStart     = false;
	public bool AdvStart
	{
		set { advStart = value; }
		get { return advStart; }
	}
	private bool _challengeCountDownStart = false;
	public bool ChallengeCountDownStart
	{
		set { _challengeCountDownStart = value; }
		get { return _challengeCountDownStart; }
	}
	private int curStartLevel = 0;
	
	// 챌린지 시간
	private int     _CurChallengeTime;
	string timeSpan = string.Empty;
	
	// 챌린지 점수
	public int      _CurChallengeIntegral = 0;
	
	/// <summary>
	/// Built as "Battle_start_{n}" from the quest's StartCam. PlayCameraAni always lets this clip
	/// play, but other clips play only while it is not playing.
	/// </summary>
	public string       _playStartCameraAniName = string.Empty;

	List<int>        _castleHero = new List<int>();
	public List<int> CastleHero
	{
		get { return _castleHero; }
		set { _castleHero = value; }
	}
	/// <summary>
	/// Read from the ChallengeHeroCallMax row of the global table each time the property is
	/// accessed.
	/// </summary>
	public int CastleHeroCallMaxCnt
	{
		get
		{
			return Table<GlobalTableData>.GetProperty("ChallengeHeroCallMax").Note;
		}
	}
	/// <summary>
	/// Copy of the inspector zoom, taken in Awake before that value is overridden. ShowAdvQuestFail
	/// and SendClear restore it after their slow-motion zoom-in.
	/// </summary>
	private float       _tempCameraZoom = 0;

	/// <summary>
	/// Makes FixedUpdate start the step countdown only once per step. It is cleared when the
	/// countdown starts and set again by NextPosition or at run start.
	/// </summary>
	private bool        _monsterAppearEnd = true;
	
	GameObject		_moveTargetEffect;

	bool			_isPause = false;
	public bool IsPause
	{
		get { return _isPause; }
	}
	
	/// <summary>
	/// _baseGold sums coin gold during play, and _baseExp receives the unscaled exp total in
	/// AddExpRate. Both are zeroed after a result packet is sent.
	/// </summary>
	int			    _baseExp = 0;
	int			    _baseGold = 0;
	
	void Awake()
	{
		// A duplicate is destroyed only at the end of the frame, so the field setup below still
		// runs on it.
		if (Instance)
		{
			Destroy(this.gameObject);
		}
		else
		{
			Instance = this;
			Instance._state  = ChallengeState.kIdle;
			DontDestroyOnLoad(this.gameObject);
		}
		// Stored before the zoom is replaced with -10 a few lines below, so the restore value is
		// the inspector value.
		_tempCameraZoom   = _cameraZoom;
		_isAutoNomal      = true;
		advStart = false;
		_baseExp = 0;
		_baseGold = 0;
		_cameraY = 45;
		_cameraZoom = -10;
	}


	// Use this for initialization
	void Start ()
	{
		_isAutoNomal = true;
	}

	public void ClearAppearMonsterList()
	{
		_appearMonsterList.Clear();
	}

	public void AddAppearMonsterList(MonsterCharacter mon)
	{
		_appearMonsterList.Add(mon);
	}
	
	/// <summary>
	/// Resets every per-run counter and flag and leaves _state at kWaitLoading. Play starts only
	/// when the loaded scene calls ChallengeSceneLoadComplete, which sets kPlaying.
	/// </summary>
	public void StartAdventure( int advIdx )
	{
		BattleManager.Instance.StartBattle(BattleTypeEnum.kBattleChallenge);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kBattleChallenge;
		
		_killMonsterDic.Clear();
		_currentQuestIdx = advIdx;
		
		_CurChallengeTime = 0;
		_CurStepKillMonsterMun = 0;
		_CurChallengeIntegral = 0;
		
		_getGold 		= 0;
		_getExp			= 0;
		_killMonster 	= 0;
		_killBoss 		= 0;
		
		_bQuestClear			= false;
		_isBossAppearPlay		= false;
		_isBossAppearPlaing		= false;
		_boss					= null;

		//연출 끝나고 시작해야 한다.
		_state = ChallengeState.kWaitLoading;
		_monsterAppearEnd		= true;
		
		LoadingUI.Instance._bQuestScene = true;
		_curQuestTableData = Table<QuestTableData>.GetProperty(advIdx);

		_coinList.Clear();
		ClearAppearMonsterList();
		
		// The rates are zeroed and then set to 1 so that each run starts with a neutral
		// multiplier, whatever the previous run used.
		_expRate= 0;
		_goldRate = 0;
		
		SetExpRate(1);
		SetGoldRate(1);

		// If the quest row is missing, no scene load is requested and the state stays
		// kWaitLoading.
		if (_curQuestTableData !=null)
			LoadingUI.Instance.LoadSecene(_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kBattleChallenge);
		
		SetPause(false);
	}
	
	/// <summary>
	/// Tutorial variant: it requests no scene load and spawns no monsters, fixes the quest index at
	/// 0, goes straight to kPlaying and shows the start UI itself.
	/// </summary>
	public void StartTutorialAdventure()
	{
		BattleManager.Instance.StartBattle(BattleTypeEnum.kBattleChallenge);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kBattleChallenge;
		
		_killMonsterDic.Clear();
		_CurChallengeTime = 0;
		_CurStepKillMonsterMun = 0;
		_currentQuestIdx = 0;
		_CurChallengeIntegral = 0;
		_getGold 		= 0;
		_getExp			= 0;
		_killMonster 	= 0;
		_killBoss 		= 0;
		
		_bQuestClear			= false;
		_isBossAppearPlay		= false;
		_isBossAppearPlaing		= false;
		_boss					= null;
		
		LoadingUI.Instance._bQuestScene = true;

		_coinList.Clear();
		
		_state = ChallengeState.kPlaying;
		
		_expRate = 0f;
		_goldRate = 0f;
		
		SetExpRate(1f);
		SetGoldRate(1f);
		
		SetPause(false);
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		
		BattleStartUI.Instance.Show();
	}

	/// <summary>
	/// If aniName is the start clip, it plays at once, even over another clip. Any other clip plays
	/// only when the start clip is not running, so the opening shot cannot be cut off.
	/// </summary>
	public void PlayCameraAni(string aniName)
	{
		if(_playStartCameraAniName.Equals(aniName))
		{
			_mainCameraAni.Play(aniName);
		}
		else if(!_mainCameraAni.IsPlaying(_playStartCameraAniName))
		{
			_mainCameraAni.Play(aniName);
		}
	}
	
	public void StopCameraAni()
	{
		_mainCameraAni.Stop();
	}

	/// <summary>
	/// Returns false before any camera has been built, because _mainCameraAni is still null.
	/// </summary>
	public bool IsPlayCameraAni()
	{
		if(_mainCameraAni != null)
		{
			return _mainCameraAni.isPlaying;
		}
		return false;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	public void GetAccountLevel()
	{
		accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
	}
	
	/// <summary>
	/// Called after the quest scene loads. It replaces the scene camera with the battle camera
	/// prefab and spawns everything listed in the quest monster table. It creates the party one
	/// frame later and sets kPlaying. If the table fails to load, it logs an error and the state
	/// stays kWaitLoading.
	/// </summary>
	public void ChallengeSceneLoadComplete()
	{
		UserInfo.Instance.SendUserInfo();
		
		// The scene's own camera is destroyed, but its background color is carried over to the
		// prefab camera created below.
		_mainCameraObj = Camera.main.gameObject;
		Color bgColor = Camera.main.backgroundColor;
		Destroy(_mainCameraObj);
		
		//현재 성에 갔다놓은 영웅들을 가져 가기 때문에 지닐수가 없다.
		CastleHero.Clear();

		// If any of these three managers is missing, nothing is spawned and the state stays
		// kWaitLoading, but the cameras are still built below.
		if (CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance)
		{
			var pref = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
			_moveTargetEffect = (GameObject)Instantiate(pref);
			_moveTargetEffect.SetActive(false);
			
			SoundManager.Instance.PlayMusic(_curQuestTableData.Step1BGM);
			
			_currentStep = 1;
			
			CharacterManager.Instance.StartQuest();
			
			if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
			{
				TutorialUI.Instance.ClearTutorialObject();
			}

			//몬스터 테이블 정보 읽어오기
			MonsterTable.Instance.ReadFile("MonsterTable_" + _currentQuestIdx);

			//튜토리얼 실패 시에는 지정된 튜토리얼 던전의 테이블 정보를 사용
			int curquest = _currentQuestIdx;
			// After a failed tutorial, the spawn list comes from the quest named by
			// TutorialFirstAdvID, while the monster stats file read above still belongs to the
			// current quest.
			if (TutorialUI.Instance && TutorialUI.Instance.IsAdvFailTutorial())
			{
				curquest = Table<GlobalTableData>.GetProperty("TutorialFirstAdvID").Note;
			}
			if (DataTable.LoadQuestMonsterTable(Table<QuestTableData>.GetProperty(curquest).QuestMonstTableID))
			{
				_totalMonsterCount = 0;
				_totalNamedMonsterCount = 0;
				_totalBossCount = 0;
				
				// One pass per spawn row. Portals become scene markers, wall objects are skipped,
				// and tutorial objects are registered with TutorialUI. Everything else becomes a
				// MonsterCharacter and is counted as boss, named or regular.
				for (int i = 0; i < Table<QuestMonsterTableData>.Count; i++)
				{
					QuestMonsterTableData qdata = Table<QuestMonsterTableData>.DataList[i];

					MonsterTableData mdata = MonsterTable.GetProperty(qdata.MonsterTableDataCode);
					if (mdata != null)
					{
						MONSTER_TYPE monType = (MONSTER_TYPE)mdata.MonsterType;

						if (monType == MONSTER_TYPE.kPortalStart || monType == MONSTER_TYPE.kPortalEnd)
						{
							GameObject gameobj;
							// The start portal is only an empty positioned GameObject, while the
							// end portal is a real prefab instance. Both take the monster's name
							// so they can be found by name.
							if (monType == MONSTER_TYPE.kPortalStart)
							{
								gameobj = new GameObject();
								gameobj.transform.localPosition = qdata.creationPos;
								gameobj.transform.localRotation = qdata.creationRotate;
							}
							else
							{
								string path = ResourceManager.CharacterPath() + mdata.DataCode;
								var pfb = ResourceManager.Instance.RetrieveObject  <GameObject>( path );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
								gameobj = (GameObject)Instantiate(pfb, qdata.creationPos, qdata.creationRotate);
							}
							gameobj.name = mdata.name;
						}
						else if (monType == MONSTER_TYPE.kWallObject)
						{
							continue;
						}
						else if (monType == MONSTER_TYPE.kTutorialObject)
						{
							string path = ResourceManager.CharacterPath() + mdata.DataCode;
							var pfb = ResourceManager.Instance.RetrieveObject  <GameObject>( path );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
							if (pfb != null)
							{
								GameObject tutorialObj = (GameObject)Instantiate(pfb, qdata.creationPos, qdata.creationRotate);
								TutorialObject to = tutorialObj.AddComponent<TutorialObject>();
								to.SetMonsterTableID(qdata.MonsterTableDataCode);
								if (TutorialUI.Instance != null)
								{
									TutorialUI.Instance.AddTutorialObject(to);
								}
							}
						}
						else
						{
							// Regular path. The prefab is looked up by the monster's DataCode, and
							// a missing prefab skips the row silently, so that row is not counted.
							string path = ResourceManager.CharacterPath() + mdata.DataCode;
							var pfb = ResourceManager.Instance.RetrieveObject  <GameObject>( path );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
							if (pfb != null)
							{
								GameObject gameobj = (GameObject)Instantiate(pfb, qdata.creationPos, qdata.creationRotate);
								MonsterCharacter monster = gameobj.AddComponent<MonsterCharacter>();
								monster._groupID = qdata.GroupID;
								monster._step = qdata.Step;
								monster.LoadMonster(qdata.MonsterTableDataCode);
								// The UID is the row index in the spawn table, so it is unique
								// within one quest.
								monster.UID = i;
								monster._bAuto = true;
								if (qdata.creationScale != Vector3.zero)
								{
									gameobj.transform.localScale = qdata.creationScale;
								}
								if (monType != MONSTER_TYPE.kWallObject && monType != MONSTER_TYPE.kTutorialObject)
								{
									CharacterManager.Instance.AddCharacter(monster);
								}
								
								// This uses _monsterType as loaded by LoadMonster, not monType
								// from the table, so the counts follow the monster's loaded data.
								if (monster._monsterType == MONSTER_TYPE.kBoss)
								{
									_totalBossCount++;
									_boss = monster;
									_boss.CharacterAddEffect(EffectID.kBoss_mark, true);
								}
								else if (monster._monsterType == MONSTER_TYPE.kNamed)
								{
									_totalNamedMonsterCount++;
								}
								else
								{
									_totalMonsterCount++;
								}
							}
						}
					}
				}
				// This must come after the counting loop, because the gold split divides by
				// _totalMonsterCount.
				CalcMonsterGold();
				
				// The coroutine waits until the end of the frame, so by the time it plays the
				// start clip, _playStartCameraAniName has been set further down this method.
				StartCoroutine(CreatePlayerParty() );
				
				// Only step 1 monsters start enabled. Steps 2 up to CurChallengeMaxStep stay
				// disabled until NextPosition enables them.
				CharacterManager.Instance.EnableStepMonster(1,true);
				for (int i=2;i<=ChallengeDataInfo.Instance.CurChallengeMaxStep;i++)
					CharacterManager.Instance.EnableStepMonster(i,false);
				
				if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && AdvQuestUI.Instance != null)
				{
					TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAdvQuest, AdvQuestUI.Instance.gameObject);
				}
				
				//자동 버튼 이펙트
				NGUITools.SetActiveChildren(AdvQuestUI.Instance._autoEffect.gameObject, _isAuto);
				PlayerManager.Instance.ResetAutoSkill();
				
				_state = ChallengeState.kPlaying;
				Instance.enabled = true;
			}
			else
			{
				// The logged number is the quest index plus 10001.
				NativeDebug.LogError("Quest Start Failed : " + (_currentQuestIdx + 10001));
			}
			
			// Real time, so slow motion does not shorten it. SendClear and SendChallengeFail
			// subtract this value to get _playTime in whole seconds.
			_startTime = Time.realtimeSinceStartup;

			
		}
		// The camera is rebuilt even when spawning was skipped, so the scene always ends up with a
		// main camera.
		var mainCameraPrefab = ResourceManager.Instance.RetrieveObject  <GameObject>( "resources/camera/BattleMainCamera" );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
		_mainCameraObj = (GameObject)Instantiate(mainCameraPrefab, new Vector3(0,12,-9), Quaternion.Euler(40, 0, 0));
		
		Camera.main.backgroundColor = bgColor;
		
		_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();
		_playStartCameraAniName = string.Format("Battle_start_{0}", _curQuestTableData.StartCam);
		ChallengeBattleManager.Instance.AdvStart = true;


		var bossCamPrefab = ResourceManager.Instance.RetrieveObject  <GameObject>( "resources/camera/bosscam" );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
		// The boss camera stays inactive until BossAppear or BossDeadCamPlay turns it on and
		// reparents it.
		_bossCam = (GameObject)Instantiate(bossCamPrefab, new Vector3(0,0,0),new Quaternion(0, 0, 0, 0));
		_bossCam.SetActive(false);
		BattleStartUI.Instance.Show();
	}
	/// <summary>
	/// After one end-of-frame wait, it creates the party and then starts the opening camera clip.
	/// </summary>
	IEnumerator CreatePlayerParty()
	{
		yield return new WaitForEndOfFrame();
		
		PlayerManager.Instance.CreatePlayerParty();
		
		PlayCameraAni(_playStartCameraAniName);
	}

	/// <summary>
	/// Replays the opening camera clip and the battle start UI without reloading anything.
	/// </summary>
	public void StartBattleFromScenario()
	{
		PlayCameraAni(_playStartCameraAniName);
		
		BattleStartUI.Instance.Show();
	}
	
	/// <summary>
	/// Tutorial scene setup. It rebuilds the cameras and the move marker like the normal path, but
	/// spawns nothing, turns off auto skill and puts the state back to kWaitLoading.
	/// </summary>
	public void TutorialQuestSceneLoadComplete()
	{
		_state = ChallengeState.kWaitLoading;
		
		_mainCameraObj = Camera.main.gameObject;
		Color bgColor = Camera.main.backgroundColor;
		Destroy(_mainCameraObj);
		
		if (CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance)
		{
			var pref = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
			_moveTargetEffect = (GameObject)Instantiate(pref);
			_moveTargetEffect.SetActive(false);
			
			_currentStep = 1;

			PlayerManager.Instance.SetAdvAutoSkill(false);
		}
		var mainCameraPrefab = ResourceManager.Instance.RetrieveObject  <GameObject>( "resources/camera/BattleMainCamera" );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
		_mainCameraObj = (GameObject)Instantiate(mainCameraPrefab, new Vector3(0,12,-9), Quaternion.Euler(40, 0, 0));
		
		Camera.main.backgroundColor = bgColor;
		
		_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();

		var bossCamPrefab = ResourceManager.Instance.RetrieveObject  <GameObject>( "resources/camera/bosscam" );    //주의 : (기존)resources로 시작을 안해주면 리소스 로딩하기때문에 에러남.
		_bossCam = (GameObject)Instantiate(bossCamPrefab, new Vector3(0,0,0),new Quaternion(0, 0, 0, 0));
		_bossCam.SetActive(false);
	}

	/// <summary>
	/// Splits MaxGold so that 70% goes to regular monsters and 30% to the boss. For example,
	/// MaxGold 1000 with 7 regular monsters gives about 700, so about 100 per monster, and about
	/// 300 for the boss. The int casts truncate.
	/// </summary>
	void CalcMonsterGold()
	{
		//우선 70% 몬스터, 30% 보스 이런식으로 일단 함.
		int monsterGold = (int)(_curQuestTableData.MaxGold * 0.7f);
		int bossGold = (int)(_curQuestTableData.MaxGold * 0.3f);
		_bossGold = bossGold / 1;
		// With no regular monsters, the boss gets the whole MaxGold and _monsterGold keeps its
		// previous value.
		if (_totalMonsterCount == 0)
		{
			_bossGold = _curQuestTableData.MaxGold;
		}
		else
		{
			_monsterGold = monsterGold / _totalMonsterCount;
		}
	}

	void Update()
	{		
		// When the player character dies in kPlaying, it moves to kEnd at once, so this fires only
		// once. It then starts the fail sequence and kills the friend hero as well.
		if ((_state == ChallengeState.kPlaying) && PlayerManager.Instance.GetPlayCharacter() && PlayerManager.Instance.GetPlayCharacter()._bDead)
		{
			_state = ChallengeState.kEnd;
			
			StartCoroutine( "ShowAdvQuestFail" );
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
			{
				if (PlayerManager.Instance.FriendHero != null && !PlayerManager.Instance.FriendHero.IsDead)
					PlayerManager.Instance.FriendHero.ChangeState(CharacterStateType.eDead);
			}
		}

		// The move marker is hidden 0.5 real seconds after the mouse button is released.
		if (Main.Instance && !Main.Instance.onLeftButtonDown)
		{
			if ((Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime) > 0.5f)
			{
				if (_moveTargetEffect)
				{
					_moveTargetEffect.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so at timeScale 0.3 the one-second wait lasts about 3.3
	/// real seconds. After that, speed and zoom are restored, the music stops and the fail panel
	/// opens.
	/// </summary>
	IEnumerator ShowAdvQuestFail()
	{
		Time.timeScale = 0.3f;
		_cameraZoom = -5f;
		
		yield return new WaitForSeconds(1.0f);
		
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		
		SoundManager.Instance.MusicStop();
		
		AdvQuestFail.Instance.Show();
	}
	
	/// <summary>
	/// Advances to the next step. It removes the finished step's monsters, switches BGM on reaching
	/// steps 2 and 3, enables the new step's monsters, parks the player in eWait and collects the
	/// remaining coins.
	/// </summary>
	public void NextPosition()
	{
		if(_state == ChallengeState.kPlaying)
		{
			// Frees assets left unused by the removed monsters between steps.
			Resources.UnloadUnusedAssets();
			
			CharacterManager.Instance.RemoveStepMonster(_currentStep);
			
			_currentStep ++;
			
			AdvQuestUI.Instance.udataShowChallengeStepNum();
			
			if(_currentStep == 2)
				SoundManager.Instance.PlayMusic( _curQuestTableData.Step2BGM );
			if(_currentStep == 3)
				SoundManager.Instance.PlayMusic( _curQuestTableData.Step3BGM );
			
			CharacterManager.Instance.EnableStepMonster(_currentStep, true);
			
			_monsterAppearEnd = true;
			
			PlayerManager.Instance.GetPlayCharacter().MoveStop();
			PlayerManager.Instance.GetPlayCharacter()._target = null;
			PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eWait);
			
			StartCoroutine("WaitNextPosition");
			
			for(int i = 0; i < _coinList.Count; i++)
			{
				if(_coinList[i] != null)
				{
					_coinList[i].GetGoldImmediate();
				}
			}
		}
	}
	
	/// <summary>
	/// It yields only yield break, so it runs fully inside StartCoroutine. The player goes back to
	/// idle and the tutorial is prompted in the same frame.
	/// </summary>
	IEnumerator WaitNextPosition()
	{
		PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eIdle);
		
		if (TutorialUI.Instance != null && AdvQuestUI.Instance != null)
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAdvQuest, AdvQuestUI.Instance.gameObject);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Stores any state, but only kBossAppear and kMonsterAppear also start a coroutine. They start
	/// by name, so StopCoroutine with the same string can stop them.
	/// </summary>
	public void SetQuestState(ChallengeState state)
	{
		_state = state;
		switch(_state)
		{
		case ChallengeState.kBossAppear:
			StartCoroutine("BossAppear");
			break;
			
		case ChallengeState.kMonsterAppear:
			StartCoroutine("MonsterAppear");
			break;
		}
	}
	
	/// <summary>
	/// Boss intro. It hides the battle UI and hides all characters after forcing them to wait, then
	/// attaches the boss camera to the boss and plays its clip. When the clip ends, it restores the
	/// previous states and cameras and returns to kPlaying.
	/// </summary>
	IEnumerator BossAppear()
	{
		_isBossAppearPlaing = true;
		
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance.PlaceInfoHide();
		
		BossAppearUI.Instance.Show();

		BossAppearUI.Instance.SetBossString(_curQuestTableData.BossAppearDialogue);
		
		MonsterCharacter bossCharacter = (MonsterCharacter)_boss;
		if(bossCharacter != null)
		{
			BossAppearUI.Instance.SetBossName(bossCharacter.Data.Name);
			BossAppearUI.Instance.SetBossIcon(bossCharacter.Data.IconID);
		}
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eHide);
		
		if(PlayerManager.Instance.FriendHero != null && PlayerManager.Instance.FriendHero.gameObject.activeSelf)
		{
			PlayerManager.Instance.FriendHero.gameObject.SetActive(false);
		}
		
		SoundManager.Instance.PlayMusic( _curQuestTableData.BossBGM );
		
		//보스 등장 애니메이션 -----------
		
		if (_boss != null)
		{
			_boss.ChangeState(CharacterStateType.eShow);
			_boss.ChangeState(CharacterStateType.eWait);
			_mainCameraObj.SetActive(false);
			_bossCam.SetActive(true);
			_bossCam.transform.parent = _boss.gameObject.transform;
			_bossCam.transform.localPosition = new Vector3(0, 0, 0);
			_bossCam.transform.rotation = new Quaternion(0, 0, 0, 0);
			Animation camAni = _bossCam.GetComponent<Animation>();
			string aniName = "MiddleBoss_A";
			// Quest indices that are multiples of ten use a final-boss clip. For example, 10030
			// gives (10030 - 10000) / 10 = 3, so the clip is "FinalBoss_03". Any other index uses
			// "MiddleBoss_A".
			if(_currentQuestIdx % 10 == 0 && _currentQuestIdx/10 > 0)
			{
				aniName = string.Format("FinalBoss_0{0}", (_currentQuestIdx-10000)/10);
			}
			camAni.Play(aniName);
			_boss.PlayAnimation("appear");
			// Polls every 0.01 s until the clip ends, so the code below waits for the full camera
			// shot.
			while (camAni.IsPlaying(aniName))
			{
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		// Restores the states saved before the eWait and eHide changes, and then sets everything
		// to idle so combat restarts cleanly.
		CharacterManager.Instance.SetAllCharacterPrevState();
		if(PlayerManager.Instance.FriendHero != null)
		{
			PlayerManager.Instance.FriendHero.gameObject.SetActive(true);
		}
		
		_boss._bossHpBar.Show();
		
		_bossCam.SetActive(false);
		_mainCameraObj.SetActive(true);
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		
		SetQuestState(ChallengeState.kPlaying);
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
		
		AdvQuestUI.Instance.UpdateAutoPlayEffect();
		
		BossAppearUI.Instance.Hide();
		
		_isBossAppearPlaing = false;
	}
	//---- 퀘스트 시작 연출 캐릭터 이펙트
	IEnumerator ShowCharacterEffect()
	{
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance.PlaceInfoHide();
		
		while (PlayerManager.Instance.GetPlayCharacter() == null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		PlayerManager.Instance.GetPlayCharacter().CharacterAddEffect(EffectID.kBattle_start, true);
		
		CharacterManager.Instance.SetAllCharacterPrevState();
		if(PlayerManager.Instance.FriendHero != null)
		{
			PlayerManager.Instance.FriendHero.gameObject.SetActive(true);
		}
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		
		SetQuestState(ChallengeState.kPlaying);
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
		
	}
	
	/// <summary>
	/// Scores the finished step and then waits for the UI countdown. For each integral row whose
	/// Number equals the current step, it adds MonsterBase × step kills × ratio. For example, 10 ×
	/// 6 × 2 adds 120. It then moves on through NextPosition.
	/// </summary>
	IEnumerator MonsterAppear()
	{
		for (int i = 0; i < ChallengeDataInfo.Instance.ChallengeIntegraData.Count; i++)
		{
			ChallengeIntegralTableData data = ChallengeDataInfo.Instance.ChallengeIntegraData[i];
			if (data.Number == _currentStep)
			{
				_CurChallengeIntegral += data.MonsterBase * _CurStepKillMonsterMun * AdvQuestUI.Instance.getCurIntegralRatio(_currentStep);
			}
		}
		_CurStepKillMonsterMun = 0;
		AdvQuestUI.Instance.updateShowIntegralLable();
		_challengeCountDownStart = true;
		// NextPosition acts only in kPlaying, so the state must be restored before it is called.
		while (!AdvQuestUI.Instance.checkChallengeNextStepCountDown())
		{
			yield return new WaitForSeconds(0.01f);
		}
		_state = ChallengeState.kPlaying;
		NextPosition();
	}

	public void ChangeBossDeadCam()
	{
		StartCoroutine( "BossDeadCamPlay" );
	}

	/// <summary>
	/// Death shot. It switches to the boss camera, plays the die clip, and turns the main camera
	/// back on once the boss object is gone or inactive.
	/// </summary>
	IEnumerator BossDeadCamPlay()
	{
		_bossCam.SetActive(true);
		_mainCameraObj.SetActive(false);
		Animation camAni = _bossCam.GetComponent<Animation>();
		camAni.Play("MiddleBoss_Die01");
		
		while (_boss != null && _boss.gameObject != null && _boss.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.01f);
		}
		_mainCameraObj.SetActive(true);
	}

	public ChallengeState GetChallengeState()
	{
		return _state;
	}
	
	public int GetCurrentStep()
	{
		return _currentStep;
	}

	/// <summary>
	/// Starts the clear sequence only once per run, because _bQuestClear stays true until the next
	/// start, and only while kPlaying.
	/// </summary>
	public void CheckClear()
	{
		if(_state != ChallengeState.kPlaying)
		{
			return;
		}
		
		if(!_bQuestClear)
		{
			_bQuestClear = true;
			_isAutoNomal = true;
			StopCoroutine("SendClear");
			StartCoroutine("SendClear");
		}
	}
	
	/// <summary>
	/// Clear sequence. It closes any open message box, hides the battle UI, records play time and
	/// plays the boss death shot. It runs slow motion for 1.3 s of game time, about 5.2 real
	/// seconds at 0.25, then waits until the clear panel is closed before applying rates and
	/// sending the result.
	/// </summary>
	IEnumerator SendClear()
	{
		if (MessageBoxUI.Instance.gameObject.activeSelf)
		{
			MessageBoxUI.Instance.OnCloseButtonClick();
		}
		
		AdvQuestUI.Instance.HideQuestUI();
		AdvQuestUI.Instance.StopShowTime();
		
		_playTime = (int)(Time.realtimeSinceStartup - _startTime);
		ChangeBossDeadCam();

		
		Time.timeScale = 0.25f;
		_cameraZoom = -5f;
		
		yield return new WaitForSeconds(1.3f);
		
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		
		PlayerManager.Instance.GetPlayCharacter()._target = null;
		
		AdvQuestClearPanel.Instance.Show();
		
		while (AdvQuestClearPanel.Instance.gameObject.activeSelf)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		// These must run before the packet is filled, so that getExp carries the scaled total,
		// baseExp the unscaled one, and getGold the scaled gold.
		AddExpRate();
		AddGoldExp();
		
		SoundManager.Instance.MusicStop();
		
		CPacket packet = new CPacket();
		
		_state = ChallengeState.kEnd;
		
		C2S_ChallengeClear ChallengeClear = new C2S_ChallengeClear();
		ChallengeClear.challengeID = ChallengeUI.Instance.CurChallengeID;
		ChallengeClear.IsChallengeSuccess = true;
		ChallengeClear.getExp = _getExp;
		ChallengeClear.getGold = _getGold;
		ChallengeClear.baseExp = _baseExp;
		ChallengeClear.baseGold = _baseGold;
		
		ChallengeClear.monsterNum = _killMonster;
		ChallengeClear.ChallengeTimeSpend = CurChallengeTime;
		ChallengeClear.ChallengeIntegralGet = _CurChallengeIntegral;
		
		//advID 
		if (Instance._currentQuestIdx > UserInfo.Instance.UserInfoData.adv_clear_index)
		{
			UserInfo.Instance.UserInfoData.adv_clear_index += 1;
		}
		
		packet.AddBsonPacket(ChallengeClear,PacketType.Challenge_Clear);

		ClientSocket.Instance.SendPacketWaitRequest(packet);

		// Disabling the component stops Update, LateUpdate and FixedUpdate until the next run.
		// Running coroutines are not stopped.
		Instance.enabled = false;
		_baseGold = 0;
		_baseExp = 0;
	}

	/// <summary>
	/// Fail path. It builds the same packet as SendClear with IsChallengeSuccess false and a
	/// 1-based team number, but it runs synchronously with no slow motion or panel wait.
	/// </summary>
	public void SendChallengeFail()
	{
		if (MessageBoxUI.Instance.gameObject.activeSelf)
		{
			MessageBoxUI.Instance.OnCloseButtonClick();
		}
		
		_playTime = (int)(Time.realtimeSinceStartup - _startTime);

		AddExpRate();
		AddGoldExp();
		
		CPacket packet = new CPacket();
		
		_state = ChallengeState.kEnd;
		
		C2S_ChallengeClear ChallengeClear = new C2S_ChallengeClear();
		ChallengeClear.challengeID = ChallengeUI.Instance.CurChallengeID;
		ChallengeClear.IsChallengeSuccess = false;
		ChallengeClear.getExp = _getExp;
		ChallengeClear.getGold = _getGold;
		ChallengeClear.baseExp = _baseExp;
		ChallengeClear.baseGold = _baseGold;
		
		ChallengeClear.monsterNum = _killMonster;
		ChallengeClear.ChallengeTimeSpend = CurChallengeTime;
		ChallengeClear.ChallengeIntegralGet = _CurChallengeIntegral;
		ChallengeClear.teamNumber = (HeroInven.Instance.HeroInvenData.selectPartyNumber + 1);
		
		//advID 
		if (ChallengeClear.IsChallengeSuccess && Instance._currentQuestIdx > UserInfo.Instance.UserInfoData.adv_clear_index)
		{
			UserInfo.Instance.UserInfoData.adv_clear_index += 1;
		}
		
		packet.AddBsonPacket(ChallengeClear,PacketType.Challenge_Clear);

		ClientSocket.Instance.SendPacketWaitRequest( packet );
		
		AdvQuestUI.Instance.HideQuestUI();
		AdvQuestUI.Instance.StopShowTime();

		Instance.enabled = false;
		_baseGold = 0;
		_baseExp = 0;
	}

	/// <summary>
	/// Converts accumulated gold into the reported amount. For example, a _baseGold of 250 at rate
	/// 1.5 gives 375, truncated to int.
	/// </summary>
	void AddGoldExp()
	{
		_getGold = (int)(_baseGold * _goldRate.Get());
	}
	
	public void GetGold(int gold)
	{
		// The rate is cast to int before multiplying, so a rate of 1.5 counts as 1 here.
		_baseGold += (gold * (int)_goldRate);
		if (AdvQuestUI.Instance)
		{
			AdvQuestUI.Instance.SetGetGold(_baseGold);
		}
	}
	
	public void SetExpRate(float rate)
	{
		_expRate = rate;
	}
	
	public void SetGoldRate(float rate)
	{
		_goldRate = rate;
	}
	
	/// <summary>
	/// Example without a potion: _getExp 200 at rate 1.5 gives 300, so it grants 100 more, sets
	/// _getExp to 300 and leaves _baseExp at 200. With a potion rate of 2, the same run gives 600
	/// and grants 400.
	/// </summary>
	public void AddExpRate()
	{
		_baseExp = _getExp;
		// Whatever the control scheme, only the extra amount, scaled minus what was already
		// earned, is given to the player, because GetExp already granted the base exp.
		if(HeroUIStateAdv.Instance != null && HeroUIStateAdv.Instance.ExpPotionRate.Get() > 0)
		{
			int potionAddedExp = (int)((float)_getExp * (float)_expRate * HeroUIStateAdv.Instance.ExpPotionRate.Get());
			PlayerManager.Instance.AddExp(potionAddedExp - _getExp, UserInfo.Instance.UserInfoData.accountInfo.level);
			_getExp = potionAddedExp;
		}
		else
		{
			int addedExp = (int)((float)_getExp * (float)_expRate);
			PlayerManager.Instance.AddExp(addedExp - _getExp, UserInfo.Instance.UserInfoData.accountInfo.level);
			_getExp = addedExp;
		}
	}
	
	/// <summary>
	/// The rate is not applied here; it is applied once in AddExpRate.
	/// </summary>
	public void GetExp(int exp)
	{
		// Exp is granted at once at the unscaled amount and also added to the run total that
		// AddExpRate scales later.
		_getExp = (int)_getExp + exp;
		PlayerManager.Instance.AddExp(exp, UserInfo.Instance.UserInfoData.accountInfo.level);
	}
	
	public int GetMonsterGold()
	{
		return _monsterGold;
	}
	
	public int GetBossGold()
	{
		return _bossGold;
	}
	
	/// <summary>
	/// Boss gold expressed in regular-monster shares with integer division. For example, 300 / 100
	/// gives 3.
	/// </summary>
	public int GetBossGoldCount()
	{
		return _bossGold/(int)_monsterGold;
	}
	
	public void AddCoin(InstantCoin coin)
	{
		_coinList.Add(coin);
	}
	
	/// <summary>
	/// When the ray hits nothing, hit keeps its default zero point, so the first test stops before
	/// hit.collider is read. Clicks on characters do not move the player.
	/// </summary>
	public void MovePlayerCharacter()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Physics.Raycast(ray, out hit);
		
		if(hit.point != Vector3.zero && hit.collider.GetComponent<Character>() == null)
		{
			PlayerManager.Instance.GetPlayCharacter().MoveToPoint(hit.point);
			PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);
			PlayerManager.Instance.GetPlayCharacter()._target = null;
			
			if(_moveTargetEffect)
			{
				_moveTargetEffect.SetActive(true);
				_moveTargetEffect.transform.position = hit.point;
			}
		}
	}

	/// <summary>
	/// Click handling and camera follow, only during a challenge battle. During the boss intro, or
	/// while the player is waiting, casting, dead, stunned or knocked back, clicks are ignored.
	/// </summary>
	void LateUpdate()
	{
		if (BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType() !=BattleTypeEnum.kBattleChallenge)
			return;
		//클릭 입력 처리
		if( BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge
			&& Main.Instance.onLeftButtonDown)
		{
			if(_state != ChallengeState.kBossAppear)
			{
				Character playerCharacter = PlayerManager.Instance.GetPlayCharacter();
				if (playerCharacter == null)
					return;
				if (playerCharacter._currentState.StateType == CharacterStateType.eWait ||
				    playerCharacter._currentState.StateType == CharacterStateType.eSkill ||
					playerCharacter._currentState.StateType == CharacterStateType.eDead ||
				    playerCharacter._currentState.StateType == CharacterStateType.eStun ||
					playerCharacter._currentState.StateType == CharacterStateType.eKnockBack ||
					playerCharacter._currentState.StateType == CharacterStateType.eMoveBack)
				{
					return;
				}
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				Physics.Raycast(ray, out hit);
				
				if(hit.collider != null)
				{
					Character other = hit.collider.GetComponent<Character>();
					// In joystick mode, clicks only pick a new enemy target and never move the
					// player. Targets closer than 0.3 to the player are ignored.
					if (GameOptionsUI.Instance.IsJoystick)
					{
						if (hit.point != Vector3.zero)
						{
							if (Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit.point) > 0.3)
							{
								if (other != null && other._isEnemy && PlayerManager.Instance.GetPlayCharacter()._target != other)
								{
									PlayerManager.Instance.GetPlayCharacter()._target = other;
								}
							}
						}
					}
					else
					{
						// In click mode, ground clicks more than 0.3 away move the player and show
						// the marker, enemy clicks target and attack, and clicks on non-enemy
						// characters do nothing.
						if((hit.point != Vector3.zero))
						{
							if (Vector3.Distance (PlayerManager.Instance.GetPlayCharacter ().transform.localPosition, hit.point) > 0.30f)
							{
								if (other == null)
								{
									PlayerManager.Instance.GetPlayCharacter ().MoveToPoint (hit.point);
									PlayerManager.Instance.GetPlayCharacter ().ChangeState (CharacterStateType.eMove);
									PlayerManager.Instance.GetPlayCharacter ()._target = null;
									
									if (_moveTargetEffect)
									{
										_moveTargetEffect.SetActive (true);
										_moveTargetEffect.transform.position = hit.point;
									}
								}
								else if (other != null && other._isEnemy)
								{
									PlayerManager.Instance.GetPlayCharacter ()._target = other;
									PlayerManager.Instance.GetPlayCharacter ().ChangeState (CharacterStateType.eAttack);
								}
							}
						}
					}   
				}
			}
		}
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			// 카메라 트래킹

			if(_state != ChallengeState.kBossAppear)
			{
				// Orbits the player. With yaw 0, pitch 40 and zoom -10, the offset (0, -0.5, -10)
				// rotates to about (0, 6.05, -7.98). After the extra +1 in height, the camera sits
				// about 7 units above and 8 behind the player.
				Vector3 dest = Quaternion.Euler(_cameraY, _cameraX, 0) * new Vector3(0, -0.5f, _cameraZoom) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
				dest.y += 1;
				_mainCameraObj.transform.rotation = Quaternion.Euler(_cameraY, _cameraX, 0);
				_mainCameraObj.transform.position = dest;
			}
			
			// Once the opening clip is not playing, pitch and zoom are set to 40 and -10 every
			// frame.
			if(!_mainCameraAni.IsPlaying(_playStartCameraAniName))
			{
				_cameraY = 40;
				_cameraZoom = -10;
			}
		}
		
	}

	//소환형 몬스터 등장
	private void HideMonsterAppear(MonsterCharacter callMonster)
	{
		// i advances only when nothing is removed, because a removal shifts the next entry into
		// slot i.
		int i = 0;
		while (i < _appearMonsterList.Count)
		{
			if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHide && _appearMonsterList[i]._groupID == callMonster._groupID)
			{
				StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
				if (_appearMonsterList.Contains(_appearMonsterList[i]))
				{
					_appearMonsterList.Remove(_appearMonsterList[i]);
				}
			}
			else
			{
				i++;
			}
		}
	}

	/// <summary>
	/// AppearDelay is in hundredths of a second, so 150 waits 1.5 s. The monster then waits out any
	/// boss intro before it is registered and shown.
	/// </summary>
	private IEnumerator ShowHideAppearTypeMonster(MonsterCharacter mon)
	{
		yield return new WaitForSeconds(mon.Data.AppearDelay/100.0f);
		while(_isBossAppearPlaing)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		CharacterManager.Instance.AddCharacter(mon);
		mon.SetDefaultState(CharacterStateType.eShow);
		mon.gameObject.SetActive(true);
	}

	void FixedUpdate()
	{
		// This returns only outside a challenge battle when a ScenarioTutorialManager exists and
		// no scenario tutorial is playing. With no such manager, the checks below still run.
		if (!(BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge))
		{
			if (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
				return;
		}

		//거리감지형 몬스터 등장
		if(PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() && _appearMonsterList.Count > 0)
		{
			int i = 0;
			while (i < _appearMonsterList.Count)
			{
				// Sight-distance monsters appear when the player or an active friend hero comes
				// within their SightDistance.
				if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kSightDistance)
				{
					if ((_appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, _appearMonsterList[i].transform.position)) ||
					    (PlayerManager.Instance.FriendHero && _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position, _appearMonsterList[i].transform.position)))
					{
						StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
						if (_appearMonsterList.Contains(_appearMonsterList[i]))
						{
							_appearMonsterList.Remove(_appearMonsterList[i]);
						}
					}
					else
					{
						i++;
					}
				}
				else if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHideMonsterCall)
				{
					if (_appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, _appearMonsterList[i].transform.position) ||
					    (PlayerManager.Instance.FriendHero && _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position, _appearMonsterList[i].transform.position)) ||
					    _appearMonsterList[i].IsDead)
					{
						var BackUpmon = _appearMonsterList[i];
						HideMonsterAppear(_appearMonsterList[i]);
						_appearMonsterList.Remove(BackUpmon);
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
		//보스 등장
		if(!_isBossAppearPlay && _boss != null && _state == ChallengeState.kPlaying  && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if(_boss.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, _boss.gameObject.transform.localPosition) < 15)
			{
				_isBossAppearPlay = true;
				SetQuestState(ChallengeState.kBossAppear);
			}
			else if(PlayerManager.Instance.FriendHero && PlayerManager.Instance.FriendHero.gameObject.activeSelf
			        && Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.localPosition, _boss.gameObject.transform.localPosition) < 15)
			{
				_isBossAppearPlay = true;
				SetQuestState(ChallengeState.kBossAppear);
			}
		}
		
		//몬스터 등장
		if (CharacterManager.Instance != null)
		{
			// When every monster of the current step is dead and regular kills are still below the
			// total, it starts the step countdown.
			if(CharacterManager.Instance.AllDeadCurrentStepMonster() && _killMonster < _totalMonsterCount && _monsterAppearEnd)
			{
				_monsterAppearEnd = false;
				
				SetQuestState(ChallengeState.kMonsterAppear);
			}
		}
	}

	//다른몬스터의 전체소멸시 생성되는 몬스터
	public void CheckAppearMonsterWithOtherMonsterStepAllDead(MonsterCharacter otherMonster)
	{
		if (_appearMonsterList.Count == 0)
		{
			return;
		}
		//죽은 몬스터의 스텝에 몬스터가 없다면
		if (CharacterManager.Instance.CheckLiveMonster(otherMonster._monsterTableID, otherMonster._groupID) == false)
		{
			int i = 0;
			while (i < _appearMonsterList.Count)
			{
				if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kOtherMonsterStepAllDead &&
				    _appearMonsterList[i].Data.AppearNote[0] == otherMonster._monsterTableID && _appearMonsterList[i]._groupID == otherMonster._groupID)
				{
					StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
					if (_appearMonsterList.Contains(_appearMonsterList[i]))
					{
						_appearMonsterList.Remove(_appearMonsterList[i]);
					}
				}
				else
				{
					i++;
				}
			}
		}
	}
	
	public void KillBoss( int monsterTableID )
	{
		// Boss kills are capped at the spawned total, and each kill is also tallied by table ID.
		if(_killBoss < _totalBossCount)
		{
			_killBoss += 1;
		}
		
		int oCount = 0;
		if(_killMonsterDic.TryGetValue(monsterTableID, out oCount))
		{
			oCount++;
			_killMonsterDic[monsterTableID] = oCount;
		}
		else
		{
			_killMonsterDic.Add(monsterTableID, 1);
		}
		
		// Boss score is (MonsterBase × step kills + BossBase) × ratio. For example, (10 × 4 + 500)
		// × 2 adds 1080. The step kill counter then restarts at zero.
		for (int i = 0; i < ChallengeDataInfo.Instance.ChallengeIntegraData.Count; i++)
		{
			ChallengeIntegralTableData data = ChallengeDataInfo.Instance.ChallengeIntegraData[i];
			if (data.Number == _currentStep)
			{
				_CurChallengeIntegral += (data.MonsterBase * _CurStepKillMonsterMun + data.BossBase)* AdvQuestUI.Instance.getCurIntegralRatio(_currentStep);
			}
		}
		_CurStepKillMonsterMun = 0;
		AdvQuestUI.Instance.updateShowIntegralLable();
		CurChallengeTime = AdvQuestUI.Instance.getCurChallengeTime();
	}
	
	/// <summary>
	/// Regular kills are capped at _totalMonsterCount for reporting. The per-step counter is not
	/// capped and is reset when the step is scored.
	/// </summary>
	public void KillMonster( int monsterTableID )
	{
		if(_killMonster < _totalMonsterCount)
		{
			_killMonster += 1;
		}
		
		int oCount = 0;
		if(_killMonsterDic.TryGetValue(monsterTableID, out oCount))
		{
			oCount++;
			_killMonsterDic[monsterTableID] = oCount;
		}
		else
		{
			_killMonsterDic.Add(monsterTableID, 1);
		}
		_CurStepKillMonsterMun ++;
	}
	
	public string GetQuestName()
	{
		if(_curQuestTableData == null)
		{
			return string.Empty;
		}
		return _curQuestTableData.Name;
	}
	
	public string GetChallengeStepName()
	{
		if (ChallengeDataInfo.Instance != null)
		{
			// Steps are 1-based, so step 3 reads entry 2. Out-of-range steps return an empty
			// string.
			if (_currentStep > 0 && _currentStep <= ChallengeDataInfo.Instance.ChallengeIntegraData.Count)
			{
				if (ChallengeDataInfo.Instance.ChallengeIntegraData[_currentStep-1] != null)
				{
					return ChallengeDataInfo.Instance.ChallengeIntegraData[_currentStep-1].ToolTip;
				}
			}
		}
		return string.Empty;
	}
	
	public void SetPause(bool pause)
	{
		_isPause = pause;
	}
	
	public void StartAdvQuestUI()
	{
		// Restarts the wait if one is already running, so the UI is shown only once.
		StopCoroutine("ShowAdvQuestUIWaitCamera");
		StartCoroutine("ShowAdvQuestUIWaitCamera");
	}
	
	IEnumerator ShowAdvQuestUIWaitCamera()
	{
		while(ChallengeBattleManager.Instance.IsPlayCameraAni())
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		AdvQuestUI.Instance.ShowQuestUIPanel();
		AdvQuestUI.Instance.PlayStartAni();
	}
	
	/// <summary>
	/// Formats seconds as mm:ss, or as hh:mm:ss above one hour. For example, 125 gives "02:05" and
	/// 3725 gives "01:02:05". Exactly 3600 is not above one hour and gives "60:00".
	/// </summary>
	public string QuestShowTime(int totalSec)
	{
		if ( totalSec > 3600)
		{
			int hour = totalSec / 3600;
			int min = (totalSec - hour * 3600) / 60;
			int sec = (totalSec - hour * 3600) % 60;
			
			timeSpan = hour.ToString().PadLeft(2, '0') + ":" + min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
		}
		else
		{
			int min = totalSec / 60;
			int sec = (totalSec - min * 60) % 60;
			
			timeSpan = min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0');
		}
		
		return timeSpan;
	}
	
	void GameStateToServer(bool isPause)
	{
		CPacket packet = new CPacket();
		
		C2S_GameState gameState = new C2S_GameState();
		gameState.isPause = isPause;
		
		packet.AddBsonPacket(gameState,PacketType.Adv_GameState);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	public ChallengeType questType
	{
		get { return questtype; }
		set { this.questtype = value; }
	}
	
	public void SetCurStarLevel(int stageID, int advID)
	{
	}
	
	public int CurStarLevel
	{
		get { return curStartLevel; }
	}
	
	/// <summary>
	/// Each stage holds 9 advs in a flat array, so stage 2, adv 3 reads index 21. A stageID outside
	/// 0–5 leaves curStartLevel unchanged.
	/// </summary>
	private void SetWithMode(int[] starLevels, int stageID, int advID)
	{
		if (starLevels == null)
		{
			return;
		}
		switch (stageID)
		{
		case 0:
			curStartLevel = starLevels[advID];
			break;
		case 1:
			curStartLevel = starLevels[advID+9];
			break;
		case 2:
			curStartLevel = starLevels[advID+18];
			break;
		case 3:
			curStartLevel = starLevels[advID+27];
			break;
		case 4:
			curStartLevel = starLevels[advID+36];
			break;
		case 5:
			curStartLevel = starLevels[advID+45];
			break;
		}
	}
	
	public int CurChallengeIntegral
	{
		get { return _CurChallengeIntegral; }
	}
	
	public int CurChallengeTime
	{
		set { _CurChallengeTime = value; }
		get { return _CurChallengeTime; }
	}
	
	/// <summary>
	/// Returns the Note of the ChallengeIntervalTime row, or 0 if the row is missing.
	/// </summary>
	public int GetChallengeIntervalTime()
	{
		var globalTable = Table<GlobalTableData>.GetProperty("ChallengeIntervalTime");
		if (globalTable != null)
			return globalTable.Note;
		return 0;
	}
}
