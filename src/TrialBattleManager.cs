/*
 * Runs one magic-trial battle as a singleton that survives scene loads. A start call resets the
 * run's counters and loads the quest scene. The scene-load callback then spawns the current room's
 * monsters, portals and cameras, and NextPosition swaps rooms when the player warps. Per-frame
 * hooks watch for player death, reveal hidden monsters by distance or trigger, start the boss
 * intro near the boss, and drive the follow camera and click-to-move input, all gated by a single
 * state value. Kills feed kill counters, challenge score and base exp and gold, which the clear or
 * fail coroutine scales by the accumulated rates and sends to the server in an end packet.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TrialBattleManager : MonoBehaviour
{
	/// <summary>
	/// Prefab for the guide arrow. An arrow is instantiated from it for an exit portal only when
	/// the matching UI arrow slot is still empty.
	/// </summary>
	private const string ArrowFullPath = "Resources/Arts/Effect/fx_TrialArrow/fx_Trialarrow";
	private bool _isAuto = true;
	private bool _isAutoNomal = true;
	private bool advStart = false;
	private bool _challengeCountDownStart = false;
	public static TrialBattleManager Instance;
	/// <summary>
	/// Per-run totals, zeroed at each run start. _getExp grows through GetExp and is overwritten
	/// with the rate-scaled value in AddExpRate. _getGold is written only by AddGoldExp, just
	/// before the end packet is built.
	/// </summary>
	public SecureInt _getGold = new SecureInt();
	public SecureInt _getExp = new SecureInt();
	public SecureInt _killMonster = new SecureInt();
	public SecureInt _killBoss = new SecureInt();
	private SecureInt _monsterGold = new SecureInt();
	private SecureInt _bossGold = new SecureInt();
	/// <summary>
	/// Coins dropped in the current room. NextPosition collects every non-null entry at once when
	/// the player leaves the room.
	/// </summary>
	private List<InstantCoin> _coinList = new List<InstantCoin>();
	/// <summary>
	/// Monsters waiting for their appear condition. FixedUpdate and the trigger methods remove each
	/// one as its reveal coroutine starts.
	/// </summary>
	private List<MonsterCharacter> _appearMonsterList = new List<MonsterCharacter>();
	/// <summary>
	/// Kill count keyed by monster table id. A new id starts at 1 and each later kill of that id
	/// adds 1; the dictionary is cleared at each run start.
	/// </summary>
	private Dictionary<int, int> _killMonsterDic = new Dictionary<int, int>();
	/// <summary>
	/// Multipliers that build up by addition: a run resets them to 0 and then adds 1.0, so each
	/// further SetExpRate or SetGoldRate call raises them from a base of 1.0.
	/// </summary>
	private SecureFloat _expRate = new SecureFloat();
	private SecureFloat _goldRate = new SecureFloat();

	/// <summary>
	/// Read live from MagicTrialManager, so it changes as soon as LoadRoomMonster sets
	/// CurrentMonsterStep for a new room.
	/// </summary>
	public int _currentStep
	{
		get{return MagicTrialManager.Instance.CurrentMonsterStep;}
	}

	/// <summary>
	/// Reassigned in StartAdventure and set to 0 by StartTutorialAdventure. BossAppear uses it to
	/// pick the boss camera clip.
	/// </summary>
	public int _currentQuestIdx = MagicTrialManager.Instance.CurTrialQuestId;
	
	/// <summary>
	/// Gates Update's death check, NextPosition, CheckClear and FixedUpdate's boss trigger. It is
	/// written directly or through SetQuestState.
	/// </summary>
	private MagicTrialState _state;
	private MagicTrialType questtype;

	//어드벤쳐 진행시 몬스터 죽인 마리수.챌린지던젼에 쓰인다.
	public int _CurStepKillMonsterMun = 0;

	//스텝별 몬스터 수
	private int _totalMonsterCount;
	/// <summary>
	/// The normal, named and boss counts are zeroed only in MagicTrialSceneLoadComplete, so each
	/// LoadRoomMonster call for a new room adds to them. KillMonster and KillBoss cap their
	/// counters at these totals.
	/// </summary>
	private int _totalNamedMonsterCount;

	//스텝별 boss 수
	private int _totalBossCount;
	
	/// <summary>
	/// Truncated to whole seconds in SendClear; for example, 93.8 seconds elapsed stores 93.
	/// </summary>
	public int _playTime = 0;	// 초로 계산해서 서버에 보낸다.
	/// <summary>
	/// Taken from realtimeSinceStartup, so the slow-motion time scale does not shorten the measured
	/// play time.
	/// </summary>
	private float _startTime = 0;

	/// <summary>
	/// Buffer that QuestShowTime overwrites and returns on each call.
	/// </summary>
	private string timeSpan = string.Empty;

	private QuestTableData _curQuestTableData;

	/// <summary>
	/// Latch so CheckClear starts the clear sequence once per run.
	/// </summary>
	public bool _bQuestClear = false;
	/// <summary>
	/// Latch so the boss intro fires once per run; StartAdventure clears it.
	/// </summary>
	public bool _isBossAppearPlay = false;
	/// <summary>
	/// True while the boss intro plays. Hidden monsters that are due to appear wait on it before
	/// they are shown.
	/// </summary>
	public bool _isBossAppearPlaing = false;
	/// <summary>
	/// Arms the wave trigger in FixedUpdate. It is cleared when the trigger fires and set again at
	/// run start and on each room change.
	/// </summary>
	private bool _monsterAppearEnd = true;

	/// <summary>
	/// Last boss-type monster spawned by LoadRoomMonster. It drives the intro distance check, the
	/// boss camera and the death camera.
	/// </summary>
	private Character _boss = null;

	/// <summary>
	/// Follow-camera settings read by LateUpdate: X is yaw in degrees, Y is pitch, and zoom is the
	/// distance along the rotated back axis, where negative places the camera behind the player.
	/// </summary>
	public float _cameraX = 0f;
	public float _cameraY = 20f;
	public float _cameraZoom = -15f;
	/// <summary>
	/// Copy of the zoom taken in Awake, so the fail and clear slow-motion coroutines can restore it
	/// after pulling the camera in to -5.
	/// </summary>
	private float _tempCameraZoom;

	/// <summary>
	/// At scene load this is first the scene's own camera, then the instantiated BattleMainCamera
	/// that LateUpdate positions each frame.
	/// </summary>
	public GameObject _mainCameraObj = null;
	private GameObject _bossCam = null;
	private GameObject _moveTargetEffect = null;
	/// <summary>
	/// Warp objects from every room loaded in this scene. The list is cleared only at scene load,
	/// so NextPosition can reuse them when the player returns to a completed room.
	/// </summary>
	private List<GameObject> _warpZoneObjList = new List<GameObject>();

	private int accountLevel;

	//챌린저 던전 제한시간
	private int _CurTrialTime = 0;
	//현재 챌린지 던전 점수
	public int _CurChallengeIntegral = 0;
	//챌린지 필드 현재 스텝에서 몬스터 다죽으면 보상형 상자 나오게 할지 판단.
	public bool ShowTrialRewardTime = false;

	//주간 챌린지 레벨
	private int curStartLevel = 0;
	public int CurStarLevel{get{return curStartLevel;}}
	
	/// <summary>
	/// First warp-zone position of the current room. The player is placed here at scene load and on
	/// every room change.
	/// </summary>
	private Vector3 playerStartPosition;

	// Remind
	public int restRemindTime = 0;

	private bool _isPause = false;
	public bool IsPause
	{
		get { return _isPause; }
	}

	public bool AdvStart
	{
		get { return advStart; }
		set { advStart = value; }
	}

	public bool ChallengeCountDownStart
	{
		get { return _challengeCountDownStart; }
		set { _challengeCountDownStart = value; }
	}

	public bool IsAuto
	{
		get { return _isAuto; }
		set { _isAuto = value; }
	}

	public bool IsAutoNomal
	{
		get { return _isAutoNomal; }
		set { _isAutoNomal = value; }
	}

	/// <summary>
	/// Name of the opening camera clip, built at scene load. PlayCameraAni lets this clip restart
	/// at any time and blocks other clips while it plays.
	/// </summary>
	public string _playStartCameraAniName = string.Empty;
	Animation _mainCameraAni = null;

	private int _baseExp = 0;
	private int _baseGold = 0;

	/// <summary>
	/// Set once the quest UI appears after the opening camera clip; it gates the step tutorial
	/// check in Update.
	/// </summary>
	private bool isLoadComplete;

	/// <summary>
	/// One-shot latch for the step tutorial in Update. It is cleared again on a new room or wave so
	/// the check can run once more.
	/// </summary>
	private bool m_FirstPlayTutorial = false;
	/// <summary>
	/// Makes NextScenarioGrop in NextPosition's tutorial branch run once; nothing in this class
	/// clears it.
	/// </summary>
	private bool b_IsTutorialFail = false;

	/// <summary>
	/// The first instance becomes Instance and is kept across scene loads; a later copy destroys
	/// its own object. The zoom is copied here, before any coroutine can change it.
	/// </summary>
	void Awake()
	{
		if(Instance)
		{
			Destroy(gameObject);
		}
		
		if(!Instance)
		{
			Instance = this;
			_state = MagicTrialState.kIdle;
			DontDestroyOnLoad(gameObject);
		}

		_tempCameraZoom = _cameraZoom;

		_isAutoNomal = false;
		advStart = false;
		_baseExp = 0;
		_baseGold = 0;
	}
	
	void Start()
	{
		_isAutoNomal = false;
		// Replies to SendTrialEnterRoom arrive through this handler.
		PacketManager.Instance.AddPacket(PacketType.Adv_Trial_Enter, new EventHandler(RceiveEnterRoom));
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
	/// Resets every per-run counter and flag, then sets kWaitLoading so Update, NextPosition and
	/// CheckClear ignore the run until the scene-load callback switches to kPlaying. The scene is
	/// loaded only when the quest row exists; without it the state stays kWaitLoading.
	/// </summary>
	public void StartAdventure()
	{	
		//플레이어 자동전투 모드로 전환
		BattleManager.Instance.StartBattle(BattleTypeEnum.kBatttleTrial);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kBatttleTrial;
		_killMonsterDic.Clear();
		_currentQuestIdx = MagicTrialManager.Instance.CurTrialQuestId;
		_CurTrialTime = 0;
		_CurStepKillMonsterMun = 0;
		_CurChallengeIntegral = 0;
		_getGold = 0;
		_getExp = 0;
		_killMonster = 0;
		_killBoss = 0;
		_bQuestClear = false;
		_isBossAppearPlay = false;
		_isBossAppearPlaing = false;
		_boss = null;
		_isAuto = true;		
		_state = MagicTrialState.kWaitLoading;
		_monsterAppearEnd = true;

		LoadingUI.Instance._bQuestScene = true;

		_curQuestTableData = Table<QuestTableData>.GetProperty( MagicTrialManager.Instance.CurTrialQuestId );
		_coinList.Clear();
		ClearAppearMonsterList();
		_expRate = 0;
		_goldRate = 0;
		// The rates are zeroed first because SetExpRate and SetGoldRate add to them; this leaves
		// exactly 1.0 each.
		SetExpRate(1.0f);
		SetGoldRate(1.0f);
		if(_curQuestTableData != null)
		{
			LoadingUI.Instance.LoadSecene(_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kBattleTrial, string.Empty);
		}

		SetPause( false );

	}
	/// <summary>
	/// Tutorial start that loads no scene: it uses quest index 0, goes straight to kPlaying, puts
	/// every character in idle and shows the start UI. Unlike StartAdventure, it leaves _isAuto,
	/// _monsterAppearEnd and the appear list as they are.
	/// </summary>
	public void StartTutorialAdventure()
	{
		//플레이어 자동전투 모드로 전환
		BattleManager.Instance.StartBattle(BattleTypeEnum.kBatttleTrial);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kBatttleTrial;
		_killMonsterDic.Clear();
		_CurTrialTime = 0;
		_CurStepKillMonsterMun = 0;
		_currentQuestIdx = 0;
		_CurChallengeIntegral = 0;
		_getGold = 0;
		_getExp = 0;
		_killMonster = 0;
		_killBoss = 0;
		_bQuestClear = false;
		_isBossAppearPlay = false;
		_isBossAppearPlaing = false;
		_boss = null;
		
		LoadingUI.Instance._bQuestScene = true;

		_coinList.Clear();
		_state = MagicTrialState.kPlaying;
		_expRate = 0;
		_goldRate = 0;
		SetExpRate(1.0f);
		SetGoldRate(1.0f);
		
		SetPause( false );

		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		BattleStartUI.Instance.Show();
	}
	
	//카메라 애니메이션 시스템 추가
	public void PlayCameraAni(string aniName)
	{
		// The opening clip restarts whenever it is requested. Any other clip plays only if the
		// opening clip is not running, so the opening sweep cannot be cut short. _mainCameraAni
		// must already be set by a scene-load callback.
		if(_playStartCameraAniName.Equals(aniName))
		{
			_mainCameraAni.Play(aniName);
			return;
		} 

		if(!_mainCameraAni.IsPlaying(_playStartCameraAniName))
			_mainCameraAni.Play(aniName);
	}
	
	//카메라 애니메이션 시스템 추가
	public void StopCameraAni()
	{
		_mainCameraAni.Stop();
	}

	//카메라 애니메이션 시스템 추가
	public bool IsPlayCameraAni()
	{
		// Returns false before any camera is loaded, which lets ShowAdvQuestUIWaitCamera continue
		// at once.
		if (_mainCameraAni != null)
		{
			return _mainCameraAni.isPlaying;
		}

		return false;
	}
	
	void OnDestroy()
	{
		// Cleared only when this object is the live singleton, so a destroyed duplicate leaves
		// Instance pointing at the survivor.
		if (Instance == this)
			Instance = null;
	}
	
	/// <summary>
	/// 어드밴쳐 퀘스트 시작 가격 레벨 가져오기 경험치 계산에 쓰인다
	/// </summary>
	public void GetAccountLevel()
	{
		accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
	}
	
	/// <summary>
	/// Scene-load callback for the main trial: it rebuilds the camera, resets room tracking, spawns
	/// the first room and the player party, sets kPlaying on success and starts the opening camera
	/// clip. StartAdvQuestUI later waits for that clip before revealing the first step.
	/// </summary>
	public void MagicTrialSceneLoadComplete()
	{
		UserInfo.Instance.SendUserInfo( false );

		//배경색이 사라지는 현상 방지.
		_mainCameraObj = Camera.main.gameObject;
		// The scene's camera is destroyed, but its background colour is kept and reapplied to the
		// BattleMainCamera instantiated below.
		Color bgColor = Camera.main.backgroundColor;
		Destroy(_mainCameraObj);

		restRemindTime = VipTable.GetPropertyFromGrade(UserInfo.Instance.UserInfoData.vip).MazeTipTime;
		AdvQuestUI.Instance.label_Remind.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("MazeRoadTips"), restRemindTime);

		// Room tracking starts fresh for each scene, so NextPosition treats every room as
		// unvisited until the player leaves it.
		MagicTrialManager.Instance.ComplishedRoomList.Clear();
		_warpZoneObjList.Clear();

		// Monsters, the party and the start time are set up only when all three managers exist;
		// the cameras below are created either way.
		if (CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance)
		{
			GameObject movePoint = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
			_moveTargetEffect = Instantiate(movePoint) as GameObject;
			_moveTargetEffect.SetActive(false);
			SoundManager.Instance.PlayMusic(_curQuestTableData.Step1BGM);

			CharacterManager.Instance.StartQuest();
			
			if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() == true)
				TutorialUI.Instance.ClearTutorialObject();

			// In the failure tutorial the quest id is replaced with the TutorialFirstAdvID value
			// from the global table.
			int questIdx = _currentQuestIdx;
			// if tutorial -> just using first stage
			if(TutorialUI.Instance && TutorialUI.Instance.IsAdvFailTutorial())
				questIdx = Table<GlobalTableData>.GetProperty("TutorialFirstAdvID").Note;

			if( DataTable.LoadQuestMonsterTable( Table<QuestTableData>.GetProperty( questIdx ).QuestMonstTableID ) )
			{
				// Counts are zeroed here, not in LoadRoomMonster, so they add up across the rooms
				// loaded in this scene.
				_totalMonsterCount = 0;
				_totalNamedMonsterCount = 0;
				_totalBossCount = 0;

				if (AdvQuestUI.Instance.isRemindMode == true)
				{
					AdvQuestUI.Instance.isRemindMode = false;
				}

				LoadRoomMonster();
				CalcMonsterGold();
				PlayerManager.Instance.CreatePlayerParty();
				PlayerManager.Instance.GetPlayCharacter().MoveSet(playerStartPosition);

				// The first step stays hidden until ShowAdvQuestUIWaitCamera enables it after the
				// opening camera clip ends.
				CharacterManager.Instance.EnableStepMonster(_currentStep, false);
				
				// 튜투리얼 설정
				m_FirstPlayTutorial = false;
				if (TutorialUI.Instance != null &&
				    TutorialUI.Instance.IsTutorial() == true &&
				    AdvQuestUI.Instance != null)
				{
					TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialUI, AdvQuestUI.Instance.gameObject);
				}

				NGUITools.SetActiveChildren(AdvQuestUI.Instance._autoEffect.gameObject, _isAuto);
				PlayerManager.Instance.ResetAutoSkill();
				_state = MagicTrialState.kPlaying;
				Instance.enabled = true;
			}
			else
			{
				// Logs the quest index plus a fixed offset; the state stays kWaitLoading, so the
				// death and clear checks stay off.
				NativeDebug.LogError("Quest Start Failed : " + (_currentQuestIdx + 10001));
			}

			// Start point for _playTime, measured in real time.
			_startTime = Time.realtimeSinceStartup;
		}		

		GameObject mainCameraPre = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		_mainCameraObj = Instantiate(mainCameraPre, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as GameObject;

		Camera.main.backgroundColor = bgColor;
		
		//카메라 애니메이션 시스템 추가
		_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();

		// _mainCameraAni is assigned first because PlayCameraAni uses it. For example, StartCam 2
		// gives the clip name Battle_start_2.
		_playStartCameraAniName = string.Format("Battle_start_{0}", _curQuestTableData.StartCam);
		PlayCameraAni(_playStartCameraAniName);

		AdvStart = true;

		GameObject bossCamPre = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
		
		// The boss camera is created inactive; BossAppear and BossDeadCamPlay turn it on.
		_bossCam = Instantiate(bossCamPre, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
		_bossCam.SetActive(false);

		BattleStartUI.Instance.Show();
	}
	
	/// <summary>
	/// Spawns the current room from its MagicTrialTableData row. The first loop builds monsters,
	/// walls and tutorial objects at the per-index positions, rotations and scales. The second loop
	/// builds the portals and points the UI arrows at the exit portals. A row must exist for
	/// CurrentRoomId.
	/// </summary>
	public void LoadRoomMonster()
	{	
		int curRoom = MagicTrialManager.Instance.CurrentRoomId;
		MagicTrialTableData trialTableData = Array.Find(Table<MagicTrialTableData>.DataList, rhs => rhs.RoomID == curRoom);
		
		// The step of the row's first monster becomes the current step, and the first warp
		// position becomes the player's start point.
		MagicTrialManager.Instance.CurrentMonsterStep = trialTableData.MonsterStepList[0];
		playerStartPosition = trialTableData.WarpZonePositionList[0];
	
		for(int i = 0; i < trialTableData.MonsterList.Length; i++)
		{
			int monsterTableID = trialTableData.MonsterList[i];

			MonsterTableData data = MonsterTable.GetProperty(monsterTableID);
			if(data != null)
			{
				MONSTER_TYPE monsterType = (MONSTER_TYPE)data.MonsterType;
				// Portal entries are skipped here; the portal loop below builds them.
				if (monsterType == MONSTER_TYPE.kPortalStart
				    || monsterType == MONSTER_TYPE.kPortalEnd)
				{
					continue;
				}

				if( monsterType == MONSTER_TYPE.kWallObject)
				{
					// Walls get a WallObject component and are not registered with
					// CharacterManager, so they take no part in the step checks.
					string fullPath = ResourceManager.CharacterPath() + data.DataCode;
					GameObject monsterCharacterPre = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
					if(monsterCharacterPre != null)
					{
						GameObject monster = Instantiate(monsterCharacterPre, trialTableData.MonsterPositionList[ i ], trialTableData.MonsterRotationList[ i ]) as GameObject;
						
						var wall = monster.AddComponent<WallObject>();
						wall.SetMonsterTableID(trialTableData.MonsterList[ i ]);
					}
				}
				else if (monsterType == MONSTER_TYPE.kTutorialObject)
				{
					// Tutorial objects are registered with TutorialUI instead of CharacterManager.
					string fullPath = ResourceManager.CharacterPath() + data.DataCode;
					GameObject monsterCharacterPre = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
					if(monsterCharacterPre != null)
					{
						GameObject monster = Instantiate(monsterCharacterPre, trialTableData.MonsterPositionList[ i ], trialTableData.MonsterRotationList[ i ]) as GameObject;
						
						var tutorial = monster.AddComponent<TutorialObject>();
						tutorial.SetMonsterTableID(trialTableData.MonsterList[ i ]);
						
						if ( TutorialUI.Instance != null )
							TutorialUI.Instance.AddTutorialObject(tutorial);
					}
				}
				else
				{
					string fullPath = ResourceManager.CharacterPath() + data.DataCode;
					GameObject monsterCharacterPre = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
					if(monsterCharacterPre != null)
					{
						// Ordinary monsters carry group, step and table id from the row, and their
						// UID is the row index i. They are set to auto-fight as enemies.
						GameObject monster = Instantiate(monsterCharacterPre, trialTableData.MonsterPositionList[ i ], trialTableData.MonsterRotationList[ i ]) as GameObject;
						
						MonsterCharacter monsterCharacter = monster.AddComponent<MonsterCharacter>();
						monsterCharacter._groupID = trialTableData.MonsterGroupIdList[ i ];
						monsterCharacter._step = trialTableData.MonsterStepList[ i ];
						monsterCharacter.LoadMonster(trialTableData.MonsterList[ i ]);
						monsterCharacter.UID = i;
						monsterCharacter._bAuto = true;
						monsterCharacter._isAutoSkill = true;
						monsterCharacter._isEnemy = true;
						
						// A zero scale entry means the prefab's own scale is kept.
						if (trialTableData.MonsterScaleList[ i ] != Vector3.zero)
						{
							monster.transform.localScale = trialTableData.MonsterScaleList[ i ];
						}
						
						if(monsterType != MONSTER_TYPE.kWallObject
						   && monsterType != MONSTER_TYPE.kTutorialObject)
						{
							CharacterManager.Instance.AddCharacter(monsterCharacter);
						}
																	
						//챌린지 보스 몬스터일경우방해몬스터로 포함하지 않는다.
						if( monsterCharacter._monsterType == MONSTER_TYPE.kBoss )
						{
							// Bosses are counted separately, and the last boss spawned becomes
							// _boss with the boss mark effect.
							_totalBossCount += 1;
							_boss = monsterCharacter;
							_boss.CharacterAddEffect(EffectID.kBoss_mark, true);
						}
						else if( monsterCharacter._monsterType == MONSTER_TYPE.kNamed )
						{
							_totalNamedMonsterCount += 1;
						}
						else
						{
							_totalMonsterCount += 1;
						}
					}
				}		
			}
		}

		//portal 생성
		int arrowCountIndex = 0;
		// Each warp-zone entry becomes a WarpZone whose TrialRoomId is the room it leads to.
		for(int i = 0; i < trialTableData.WarpZoneList.Length; i++)
		{
			GameObject monsterObject;
			GameObject monsterCharacterPre = null;
			int monsterTableID = trialTableData.WarpZoneList[i];
			MonsterTableData data = MonsterTable.GetProperty(monsterTableID);
			if (data == null)
			{
				// A missing table row ends the whole method, so later portals and arrows in this
				// room are not built.
				return;
			}
			MONSTER_TYPE monsterType = (MONSTER_TYPE)data.MonsterType;

			// A start portal is an empty object placed at the MonsterPositionList entry. Every
			// other portal is a prefab placed at the WarpZonePositionList entry.
			if(monsterType == MONSTER_TYPE.kPortalStart)
			{
				monsterObject = new GameObject();
				monsterObject.transform.localPosition = trialTableData.MonsterPositionList[i];
				monsterObject.transform.localRotation = trialTableData.MonsterRotationList[i];
			}
			else
			{
				string fullPath = ResourceManager.CharacterPath() + data.DataCode;
				monsterCharacterPre = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
				monsterObject = Instantiate(monsterCharacterPre, trialTableData.WarpZonePositionList[i], trialTableData.WarpZoneRotationList[i]) as GameObject;
			}
			
			if (i == 0)
			{
				// The first portal's name is handed to Main as its respawn position.
				Main.Instance.responePosition = data.name;
			}
			monsterObject.name = data.name;
			WarpZone warpZone = monsterObject.AddComponent<WarpZone>();
			warpZone._warpRange = data.SightDistance;
			warpZone.TrialRoomId = trialTableData.WarpZoneGoesRoomList[i];
			
			// Only end portals get _startWarp false; every other portal type gets true.
			if (monsterType == MONSTER_TYPE.kPortalEnd)
			{
				warpZone._startWarp = false;
			}
			else
			{
				warpZone._startWarp = true;
			}
			
			warpZone._monsterTableID = trialTableData.MonsterList[i];
			warpZone._isPortal = true;
			warpZone.SetDefaultState(CharacterStateType.eWait);
			// Records the room this portal was built for; NextPosition uses it to pick the arrows
			// on a revisit.
			warpZone.TrialBelongRoomId = MagicTrialManager.Instance.CurrentRoomId;
			
			if (monsterObject && !_warpZoneObjList.Contains(monsterObject))
			{
				_warpZoneObjList.Add(monsterObject);
				//각 방번호의 포탈 수만큼만 화살표를 생성.
				if(monsterObject.name.Contains("Portal_E_"))
				{
					// Exit portals fill arrow slots in order from 0. An empty slot gets a fresh
					// arrow instance, and an existing arrow is just retargeted through Setup.
					if(AdvQuestUI.Instance.arrows[arrowCountIndex] == null)
					{
						var arrowPre = ResourceManager.Instance.RetrieveObject<GameObject>(ArrowFullPath);
						GameObject _mainRemindInstance = (GameObject)(Instantiate(arrowPre));
						AdvQuestUI.Instance.arrows[arrowCountIndex] = _mainRemindInstance.GetComponent<TrialRemindArrow>();
					}
					
					AdvQuestUI.Instance.arrows[arrowCountIndex].Setup(warpZone);
					arrowCountIndex += 1;
				}
			}			
		}
	}
	
	/// <summary>
	/// Hides the warps by setting the Y scale to -10 and shows them again at scale 1. A pending
	/// room reward is shown once, on the first call after ShowTrialRewardTime is set, and only if
	/// the room's table has an item or hero reward.
	/// </summary>
	public void ShowWarpZoneList(bool comeout)
	{
		for (int i = 0; i < _warpZoneObjList.Count; i++)
		{
			_warpZoneObjList[i].transform.localScale = comeout
				? Vector3.one
				: new Vector3(1, -10, 1);
		}
		
		if (ShowTrialRewardTime == true)
		{
			ShowTrialRewardTime = false;
			if (MagicTrialManager.Instance.CurrentTrialTable.ItemReward1 != 0 ||
			    MagicTrialManager.Instance.CurrentTrialTable.HeroReward1 != 0)
			{
				AdvQuestUI.Instance.DisplayTrialRoomReward();
			}
		}
	}

	/// <summary>
	/// Replays the opening camera clip and start UI after a scenario interrupts the battle.
	/// </summary>
	public void StartBattleFromScenario()
	{
		// camera
		PlayCameraAni(_playStartCameraAniName);
		
		// ui show
		BattleStartUI.Instance.Show();
	}

	/// <summary>
	/// Tutorial counterpart of the scene-load callback: it rebuilds the cameras and the move marker
	/// and turns auto skills off, but spawns no monsters and leaves the state at kWaitLoading.
	/// </summary>
	public void TutorialQuestSceneLoadComplete()
	{
		_state = MagicTrialState.kWaitLoading;

		//배경색이 사라지는 현상 방지.
		_mainCameraObj = Camera.main.gameObject;
		Color bgColor = Camera.main.backgroundColor;
		Destroy(_mainCameraObj);

		if (CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance)
		{
			GameObject movePoint = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
			_moveTargetEffect = Instantiate(movePoint) as GameObject;
			_moveTargetEffect.SetActive(false);
			
			PlayerManager.Instance.SetAdvAutoSkill(false);
		}
		
		GameObject mainCameraPre = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		_mainCameraObj = Instantiate(mainCameraPre, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
		
		Camera.main.backgroundColor = bgColor;
		
		//카메라 애니메이션 시스템 추가
		_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();
		
		GameObject bossCamPre = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
		
		_bossCam = Instantiate(bossCamPre, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0)) as GameObject;
		_bossCam.SetActive(false);
	}
	
	private void CalcMonsterGold()
	{
	}
	
	/// <summary>
	/// While playing, this catches the player's death once and plays the step tutorial once after
	/// the current step is cleared. It also hides the move marker shortly after the mouse is
	/// released.
	/// </summary>
	void Update()
	{
		if (_state == MagicTrialState.kPlaying)
		{
			if(PlayerManager.Instance.GetPlayCharacter()
			   && PlayerManager.Instance.GetPlayCharacter()._bDead)
			{
				// The state moves to kEnd before the coroutine starts, so the death is handled
				// once.
				_state = MagicTrialState.kEnd;
				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
				{
					StartCoroutine("ShowAdvTrialFail");
				}
				else
				{
					StartCoroutine("ShowAdvQuestFail");
				}
			}

			// 캐릭터가 위치(Move) 이동이 끝나면 튜토리얼 재생
			if (isLoadComplete == true &&
			    CharacterManager.Instance.AllDeadCurrentStepMonster() == true &&
			    m_FirstPlayTutorial == false)
			{
				// The step tutorial plays only outside the chaotic tutorial; the latch below is
				// set either way.
				if(TutorialUI.Instance != null &&
				   TutorialUI.Instance.IsTutorial() == true &&
				   TutorialUI.Instance.IsChaoticTutorial == false &&
				   AdvQuestUI.Instance != null)
				{					
					TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialUIPlaying, gameObject);
				}

				m_FirstPlayTutorial = true;
			}
		}			
		
		// The marker hides 0.5 real seconds after release; for example, a release at 10.0 s hides
		// it on the first frame after 10.5 s.
		if (Main.Instance && !Main.Instance.onLeftButtonDown
		    && Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime > 0.5f && _moveTargetEffect)
			_moveTargetEffect.SetActive(false);
	}

	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so at a time scale of 0.3 the 1.0 second pause lasts
	/// about 3.3 real seconds.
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
	/// The timing matches the quest-fail coroutine, then an end packet is sent with clear false.
	/// </summary>
	IEnumerator ShowAdvTrialFail()
	{
		Time.timeScale = 0.3f;
		_cameraZoom = -5f;
		
		yield return new WaitForSeconds(1.0f);
		
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		SoundManager.Instance.MusicStop();

		AdvQuestUI.Instance.StopShowTime();
		CPacket packet = new CPacket();
		_state = MagicTrialState.kEnd;

		// AddExpRate sets _baseExp and rescales _getExp, and AddGoldExp sets _getGold; both must
		// run before the packet fields are read.
		AddExpRate();
		AddGoldExp();

		var send = new C2S_TrialEnd();
		send.clear = false;

		send.baseExp = _baseExp;
		send.baseGold = _baseGold;

		send.getExp = (int)_getExp;
		send.getGold = (int)_getGold;

		packet.AddBsonPacket(send, PacketType.Adv_Trial_End);
		//챌린지 필드 패킷 처리 
		ClientSocket.Instance.SendPacketWaitRequest(packet);
		// The base totals are zeroed after sending, so a repeat of this coroutine does not resend
		// them.
		_baseGold = 0;
		_baseExp = 0;
	}
	
	/// <summary>
	/// Room change after a warp, in kPlaying only. It removes the old step, records the room just
	/// left as completed, and either spawns the new room or reuses its warps. It then tells the
	/// server, plays a mood animation from the room-level change, resets the player, collects coins
	/// and runs the tutorial prompts.
	/// </summary>
	public void NextPosition()
	{
		if (_state == MagicTrialState.kPlaying)
		{
			Resources.UnloadUnusedAssets();

			CharacterManager.Instance.RemoveStepMonster(_currentStep);
			SoundManager.Instance.PlayMusic(_curQuestTableData.Step2BGM);

			if (AdvQuestUI.Instance.isRemindMode == true)
			{
				AdvQuestUI.Instance.isRemindMode = false;
			}


			//4-2, 4-3 등이 제일 높을 경우 버튼 안사라져서.
			if (MagicTrialTable.GetPropertyFromRoomId(MagicTrialManager.Instance.CurrentRoomId).RoomLevel == MagicTrialTable.maxRoomLevel)
			{
				// At the top room level the remind button is hidden.
				AdvQuestUI.Instance.Btn_Remind.SetActive(false);
			}
			
			// 이동할 위치에 아직 있지 않을 경우
			MagicTrialManager.Instance.ComplishedRoomList.Add(MagicTrialManager.Instance.LastTrialRoomId);
			// The room just left is marked completed before the check, so the new room is spawned
			// fresh unless it was left earlier in this scene.
			if (MagicTrialManager.Instance.ComplishedRoomList.Contains(MagicTrialManager.Instance.CurrentRoomId) == false )
			{
				LoadRoomMonster();
				CharacterManager.Instance.EnableStepMonster(_currentStep, true);

				m_FirstPlayTutorial = false;

				// The new room's warps stay hidden and a reward is armed for when they reappear.
				ShowWarpZoneList(false);
				ShowTrialRewardTime = true;
			}
			//이미 도착한 위치일 경우
			else
			{
				// On a revisit nothing is respawned: the step is marked cleared, the warps are
				// shown, and the arrows are rebound to exit portals built for this room.
				MagicTrialTableData trialTableData = Array.Find(Table<MagicTrialTableData>.DataList, rhs => rhs.RoomID == MagicTrialManager.Instance.CurrentRoomId);
				playerStartPosition = trialTableData.WarpZonePositionList[0];
				CharacterManager.Instance.SetCurrentStepMonsterAllDead();
				ShowWarpZoneList(true);

				//각 방번호의 포탈 수만큼만 화살표를 생성.
				int arrowCountIndex = 0;
				for(int ii = 0; ii < _warpZoneObjList.Count; ii++)
				{
					WarpZone warp = _warpZoneObjList[ii].GetComponent<WarpZone>();
					if (warp.TrialBelongRoomId == MagicTrialManager.Instance.CurrentRoomId
					    && _warpZoneObjList[ii].name.Contains("Portal_E_"))
					{
						if(AdvQuestUI.Instance.arrows[arrowCountIndex] == null)
						{
							AdvQuestUI.Instance.arrows[arrowCountIndex] = (ResourceManager.Instance.RetrieveObject<GameObject>(ArrowFullPath)).GetComponent<TrialRemindArrow>();
						}
						
						AdvQuestUI.Instance.arrows[arrowCountIndex].Setup(warp);
						arrowCountIndex += 1;
					}
				}
			}

			// 행운패킷 추가
			int lastRoomLevel = MagicTrialManager.Instance.LastTrialTable.RoomLevel;

			// lastRoomLevel is read before this enter request is sent.
			SendTrialEnterRoom();

			if (AdvQuestUI.Instance)
			{
				AdvQuestUI.Instance.UpdataQuestName();
			}

			//애니메이션 재생
			if(lastRoomLevel > MagicTrialManager.Instance.CurrentTrialTable.RoomLevel)
			{
				// A lower level than the previous room plays kCry, a higher one kHappy, and an
				// equal one kMiss; for example, going from level 3 to level 4 plays kHappy.
				PlayAnim.Instance.ShowSpriteAnim();
				PlayAnim.Instance.ChangeState(StateEnum.kCry);
			}

			else if(lastRoomLevel < MagicTrialManager.Instance.CurrentTrialTable.RoomLevel)
			{
				PlayAnim.Instance.ShowSpriteAnim();
				PlayAnim.Instance.ChangeState(StateEnum.kHappy);
			}

			else
			{
				PlayAnim.Instance.ShowSpriteAnim();
				PlayAnim.Instance.ChangeState(StateEnum.kMiss);
			}

			// Re-arms the wave trigger for the new room.
			_monsterAppearEnd = true;

			// Any move or target is cancelled before the player is placed at the new start point.
			PlayerManager.Instance.GetPlayCharacter().MoveStop();
			PlayerManager.Instance.GetPlayCharacter()._target = null;
			PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eWait);
			PlayerManager.Instance.GetPlayCharacter().MoveSet(playerStartPosition);
			PlayerManager.Instance.ResetCharacterPos();
			
			StartCoroutine("WaitNextPosition");

			// Coins left in the old room are collected immediately.
			for(int i = 0; i < _coinList.Count; i++)
			{
				if (_coinList[ i ] != null)
				{
					_coinList[ i ].GetGoldImmediate();
				}
			}

			if ( TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() == true )
			{						
				// Level of the room just left, compared with the current room to choose a
				// tutorial.
				int tutorialCurRoomLevel = Array.Find(Table<MagicTrialTableData>.DataList, rhs => rhs.RoomID == MagicTrialManager.Instance.LastTrialRoomId).RoomLevel;

				// 다음 방 갈경우
				if (tutorialCurRoomLevel < MagicTrialManager.Instance.CurrentTrialTable.RoomLevel)
				{
					// Each PlayerPrefs key acts as a stored one-shot flag, so the prompt appears
					// once on this device across runs.
					if (PlayerPrefs.GetInt("400401", 0) == 0)
					{
						TutorialUI.Instance.ChaoticTutorialData = Table<TutorialTableData>.GetProperty(400401);
						if (TutorialUI.Instance.ChaoticTutorialData != null)
						{
							TutorialUI.Instance.IsChaoticTutorial = true;
							TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialUINextRoom, gameObject);
							PlayerPrefs.SetInt("400401", 1);
							NativeDebug.LogError("Next level");
						}
					}
				}

				// 같은 방 일 경우
				else if(tutorialCurRoomLevel == MagicTrialManager.Instance.CurrentTrialTable.RoomLevel)
				{
					if (b_IsTutorialFail == false)
					{
						// 보상을 즉시 받는 튜토리얼
						TutorialUI.Instance.NextScenarioGrop();

						b_IsTutorialFail = true;
					}

					if (PlayerPrefs.GetInt("400601", 0) == 0)
					{
						TutorialUI.Instance.ChaoticTutorialData = Table<TutorialTableData>.GetProperty(400601);
						if (TutorialUI.Instance.ChaoticTutorialData != null)
						{
							TutorialUI.Instance.IsChaoticTutorial = true;
							TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialUIStayRoom, gameObject);
							PlayerPrefs.SetInt("400601", 1);
							NativeDebug.LogError("stay level");
						}
					}
				}
				// 최상위 방일 경우
				else
				{
					if (b_IsTutorialFail == false)
					{
						// 보상을 즉시 받는 튜토리얼
						TutorialUI.Instance.NextScenarioGrop();

						b_IsTutorialFail = true;
					}

					if (PlayerPrefs.GetInt("400501", 0) == 0)
					{
						TutorialUI.Instance.ChaoticTutorialData = Table<TutorialTableData>.GetProperty(400501);
						if (TutorialUI.Instance.ChaoticTutorialData != null)
						{
							TutorialUI.Instance.IsChaoticTutorial = true;
							TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialUILastRoom, gameObject);
							PlayerPrefs.SetInt("400501", 1);
							NativeDebug.LogError("last level");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 행운패킷 추가
	/// </summary>
	public void SendTrialEnterRoom()
	{
		// Sends the previous and current room ids; the reply is handled by RceiveEnterRoom.
		CPacket packet = new CPacket();
		var send = new C2S_TrialEnter();
		send.preroom = MagicTrialManager.Instance.LastTrialRoomId;
		send.room = MagicTrialManager.Instance.CurrentRoomId;

		packet.AddBsonPacket(send, PacketType.Adv_Trial_Enter);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	private void RceiveEnterRoom(CPacket packet)
	{
		S2C_TrialEnter recv = packet.GetBsonPacket<S2C_TrialEnter>();
		int result = recv.result;

		// A nonzero result shows a connection message; a zero result does nothing.
		if (result != 0)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("CantConnect"));
			return;
		}
	}
	
	/// <summary>
	/// Puts the player in idle and plays the adventure tutorial step after a room change.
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
	/// Only kBossAppear and kMonsterAppear start a coroutine; every other state is just stored. The
	/// coroutines are started by name.
	/// </summary>
	public void SetQuestState(MagicTrialState state)
	{
		_state = state;
		switch(_state)
		{
		case MagicTrialState.kBossAppear:
			StartCoroutine("BossAppear");
			break;
		case MagicTrialState.kMonsterAppear:
			StartCoroutine("MonsterAppear");
			break;
		}
	}
	
	/// <summary>
	/// Boss intro: it hides the battle UI and every character, shows the boss banner and music, and
	/// plays a boss-camera clip attached to the boss. It then restores the characters, shows the
	/// boss HP bar, swaps back to the main camera and returns to kPlaying.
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
		if( bossCharacter != null )
		{
			BossAppearUI.Instance.SetBossName(bossCharacter.Data.Name);
			BossAppearUI.Instance.SetBossIcon(bossCharacter.Data.IconID);
			
			// The sound id is the icon id with its first two characters removed.
			SoundManager.Instance.PlayHeroSound(bossCharacter.Data.IconID.Remove(0, 2));
		}
		
		// Characters go to eWait, then eHide; SetAllCharacterPrevState below brings them back.
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eHide);
		
		if(PlayerManager.Instance.FriendHero != null)
			PlayerManager.Instance.FriendHero.gameObject.SetActive(false);
		
		SoundManager.Instance.PlayMusic(_curQuestTableData.BossBGM);
		
		if(_boss != null)
		{
			_boss.ChangeState(CharacterStateType.eShow);
			_boss.ChangeState(CharacterStateType.eWait);
			
			//카메라 애니메이션 시스템 추가
			_mainCameraObj.SetActive(false);
			_bossCam.SetActive(true);
			
			// The boss camera is reparented to the boss and zeroed, so the clip plays relative to
			// the boss.
			_bossCam.transform.parent = _boss.gameObject.transform;
			_bossCam.transform.localPosition = new Vector3(0, 0, 0);
			_bossCam.transform.rotation = new Quaternion(0, 0, 0, 0);

			Animation camAni = _bossCam.GetComponent<Animation>();
			string aniName = "MiddleBoss_A";
			
			// For example, index 10030 ends in 0 with a quotient of 1003, giving FinalBoss_03;
			// index 10032 keeps MiddleBoss_A.
			if (_currentQuestIdx % 10 == 0 && _currentQuestIdx / 10 > 0) // 마지막 스테이지 = FinalBoss
				aniName = string.Format("FinalBoss_0{0}", (_currentQuestIdx - 10000) / 10);		
				
			// The coroutine polls every 0.01 s until the clip stops.
			camAni.Play(aniName);
			_boss.PlayAnimation("appear");
			
			while(camAni.IsPlaying(aniName))
				yield return new WaitForSeconds(0.01f);
		}
		
		CharacterManager.Instance.SetAllCharacterPrevState();
		_boss._bossHpBar.Show();
		_bossCam.SetActive(false);
		_mainCameraObj.SetActive(true);
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		
		SetQuestState(MagicTrialState.kPlaying);
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
		BossAppearUI.Instance.Hide();
		_isBossAppearPlaing = false;
		AdvQuestUI.Instance.UpdateAutoPlayEffect();
		// Clearing the flag keeps the next warp reveal from showing the room reward.
		ShowTrialRewardTime = false;
	}
	
	/// <summary>
	/// Waits for the player character to exist, adds the battle-start effect to it, and returns
	/// everyone to idle in kPlaying.
	/// </summary>
	IEnumerator ShowCharacterEffect()
	{
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
		
		while(PlayerManager.Instance.GetPlayCharacter() == null)
			yield return new WaitForSeconds(0.1f);
		
		PlayerManager.Instance.GetPlayCharacter().CharacterAddEffect(EffectID.kBattle_start , true);
		
		CharacterManager.Instance.SetAllCharacterPrevState();
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		
		SetQuestState(MagicTrialState.kPlaying);
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Next wave: it resets the step kill count used for the challenge score, starts the challenge
	/// countdown and puts every character in idle.
	/// </summary>
	IEnumerator MonsterAppear()
	{
		_CurStepKillMonsterMun = 0;
		AdvQuestUI.Instance.updateShowIntegralLable();
		
		//챌린지 필드 시작
		_challengeCountDownStart = true;
		
		_state = MagicTrialState.kPlaying;
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		
		if(PlayerManager.Instance.GetPlayCharacter() == null)
		{
			MagicTrialManager.Instance.ComplishedRoomList.Clear();
		}
		yield break;
	}
	
	public void ChangeBossDeadCam() // 중보
	{
		StartCoroutine("BossDeadCamPlay");
	}
	
	/// <summary>
	/// The main camera stays off until the boss is gone or inactive; the boss camera is left on.
	/// </summary>
	IEnumerator BossDeadCamPlay()
	{
		_bossCam.SetActive(true);
		_mainCameraObj.SetActive(false);
		
		Animation camAni = _bossCam.GetComponent<Animation>();
		camAni.Play("MiddleBoss_Die01");
		while( _boss != null && _boss.gameObject != null && _boss.gameObject.activeSelf)
			yield return new WaitForSeconds(0.01f);
		
		_mainCameraObj.SetActive(true);
	}

	public MagicTrialState GetMagicTrialState()
	{
		return _state;
	}
	
	public int GetCurrentStep()
	{
		return _currentStep;
	}
	
	/// <summary>
	/// Clearing counts only in kPlaying and only once per run; the clear coroutine is stopped
	/// before it restarts by name.
	/// </summary>
	public void CheckClear()
	{
		if( _state != MagicTrialState.kPlaying ) return;
		
		if( !_bQuestClear )
		{
			_bQuestClear = true;
			_isAutoNomal = false;

			StopCoroutine("SendClear");
			StartCoroutine("SendClear");
		}
	}
	
	/// <summary>
	/// Clear sequence: close any message box, stop the timer, record the play time, slow motion
	/// with the boss death camera, then wait until the clear panel is closed. After that the room
	/// is marked completed, the rates are applied and an end packet with clear true is sent.
	/// </summary>
	IEnumerator SendClear()
	{
		if(MessageBoxUI.Instance.gameObject.activeSelf)
		{
			MessageBoxUI.Instance.OnCloseButtonClick();
		}
		
		AdvQuestUI.Instance.HideQuestUI();
		AdvQuestUI.Instance.StopShowTime();
		_playTime = ( int )( Time.realtimeSinceStartup - _startTime );
		ChangeBossDeadCam();
		// At a time scale of 0.25, the 1.3 second wait below lasts about 5.2 real seconds.
		Time.timeScale = 0.25f;
		_cameraZoom = -5f;
		
		yield return new WaitForSeconds(1.3f);
		
		_cameraZoom = _tempCameraZoom;
		Time.timeScale = 1f;
		PlayerManager.Instance.GetPlayCharacter()._target = null;
		AdvQuestClearPanel.Instance.Show();
		// Polls until the player closes the clear panel.
		while(true)
		{
			if(AdvQuestClearPanel.Instance.gameObject.activeSelf == false)break;
			yield return new WaitForSeconds(0.01f);
		}
		
		MagicTrialManager.Instance.ComplishedRoomList.Add(MagicTrialManager.Instance.CurrentRoomId);
		SoundManager.Instance.MusicStop();
		
		// These must run before the packet fields are filled, for the same reason as in the fail
		// coroutine.
		AddExpRate();
		AddGoldExp();
		
		CPacket packet = new CPacket();
		_state = MagicTrialState.kEnd;

		var send = new C2S_TrialEnd();
		send.clear = true;

		send.baseExp = _baseExp;
		send.baseGold = _baseGold;

		send.getExp = (int)_getExp;
		send.getGold = (int)_getGold;

		packet.AddBsonPacket(send, PacketType.Adv_Trial_End);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
		_baseGold = 0;
		_baseExp = 0;
	}
	
	/// <summary>
	/// Closes any open message box, freezes everyone in eWait and runs the trial-fail sequence.
	/// </summary>
	public void SendChallengeFail()
	{
		if(MessageBoxUI.Instance.gameObject.activeSelf)
		{
			MessageBoxUI.Instance.OnCloseButtonClick();
		}
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		StartCoroutine("ShowAdvTrialFail");
	}
	
	/// <summary>
	/// Scales the unscaled gold total by the rate; for example, 120 base gold at a rate of 1.5
	/// gives 180.
	/// </summary>
	private void AddGoldExp()
	{	
		_getGold = (int)(_baseGold * _goldRate.Get());
	}
	
	/// <summary>
	/// The UI shows the unscaled running total; the rate is applied only at the end.
	/// </summary>
	public void GetGold(int gold)
	{
		_baseGold += gold;
		
		if(AdvQuestUI.Instance)
			AdvQuestUI.Instance.SetGetGold(_baseGold);
	}
	
	/// <summary>
	/// Adds to the current rate instead of replacing it; after a run start, SetExpRate(0.5) gives
	/// 1.5.
	/// </summary>
	public void SetExpRate(float rate)
	{
		_expRate += rate;
	}
	
	public void SetGoldRate(float rate)
	{
		_goldRate += rate;
	}

	public void GetExp(int exp)
	{
		// The rate is not applied here; it is applied once in AddExpRate. A
		// kill worth 10 exp adds 10 to _getExp and grants 10 to the player at once.
		_getExp += exp;
		PlayerManager.Instance.AddExp(exp, UserInfo.Instance.UserInfoData.accountInfo.level);
	}
	
	public int GetMonsterGold()
	{
		return (int)_monsterGold;
	}
	
	public int GetBossGold()
	{
		return (int)_bossGold;
	}
	
	/// <summary>
	/// Boss gold expressed in monster-gold units; for example, 500 and 50 give 10. Zero monster
	/// gold returns 0 instead of dividing by zero.
	/// </summary>
	public int GetBossGoldCount()
	{
		if ((int)_monsterGold == 0)
			return 0;
		return (int)_bossGold / (int)_monsterGold;
	}
	
	/// <summary>
	/// Collected at the next room change by NextPosition.
	/// </summary>
	public void AddCoin(InstantCoin coin)
	{
		_coinList.Add(coin);
	}
	
	/// <summary>
	/// Moves the player to a ground point under the mouse and shows the marker there; clicking a
	/// character does nothing here.
	/// </summary>
	public void MovePlayerCharacter()
	{
		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Physics.Raycast(ray, out hit);
		
		// A missed raycast leaves the hit at its default, whose point is zero.
		if(hit.point != Vector3.zero)
		{
			if(hit.collider.GetComponent<Character>() == null)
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
	}
	
	/// <summary>
	/// Handles click input and the follow camera during trial battles only. Input is ignored during
	/// the boss intro and while the player is waiting, casting, dead, stunned or knocked back.
	/// </summary>
	void LateUpdate()
	{
		if (BattleManager.Instance == null ||
		    BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kBatttleTrial)
		{
			return;
		}
		
		if (BattleManager.Instance
		    && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial &&
		    Main.Instance.onLeftButtonDown && _state != MagicTrialState.kBossAppear)
		{
			Character character = PlayerManager.Instance.GetPlayCharacter();
			if (character == null)
			{
				return;
			}

				if (character._currentState.StateType                != CharacterStateType.eWait    &&
				    character._currentState.StateType                != CharacterStateType.eSkill   &&
				    character._currentState.StateType                != CharacterStateType.eDead    &&
				    character._currentState.StateType                != CharacterStateType.eStun    &&
				    character._currentState.StateType                != CharacterStateType.eKnockBack   &&
				    character._currentState.StateType                != CharacterStateType.eMoveBack)
				{				
					RaycastHit hit;
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					Physics.Raycast(ray, out hit);
					
					if(hit.collider != null)
					{
						Character hitCharacter = hit.collider.GetComponent<Character>();
						if(hit.point != Vector3.zero)
						{
							// In joystick mode a click only changes the target, and only to an
							// enemy more than 0.3 units from the player.
							if(GameOptionsUI.Instance.IsJoystick)
							{
								if(hit.point != Vector3.zero
								   && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition,  hit.point) > 0.3
								   && hitCharacter != null && hitCharacter._isEnemy
								   && PlayerManager.Instance.GetPlayCharacter()._target != hitCharacter)
								{
									PlayerManager.Instance.GetPlayCharacter()._target = hitCharacter;
								}
							}
							else
							{
								// Clicks within 0.3 units of the player are ignored. Ground clicks
								// move the player and show the marker; enemy clicks set the target
								// and attack.
								if(Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition,  hit.point) > 0.3)
								{
									if(hitCharacter == null)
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
									else
									{
										if(hitCharacter != null && hitCharacter._isEnemy)
										{
											PlayerManager.Instance.GetPlayCharacter()._target = hitCharacter;
											PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eAttack);
										}
									}
								}
							}
						}
					}
				}
		}

		if (PlayerManager.Instance != null &&
		    PlayerManager.Instance.GetPlayCharacter() != null &&
		    _state != MagicTrialState.kBossAppear)
		{
			// With the defaults (pitch 20, yaw 0, zoom -15), the offset (0, -0.5, -15) rotates to
			// about (0, 4.66, -14.27). With the extra 1 on Y, the camera sits about 5.7 units
			// above and 14.3 units behind the player.
			Quaternion cameraRotation = Quaternion.Euler(_cameraY, _cameraX, 0);
			Vector3 cameraMove = cameraRotation * new Vector3(0, -0.5f, _cameraZoom) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
			cameraMove.y++;
			
			_mainCameraObj.transform.rotation = cameraRotation;
			_mainCameraObj.transform.position = cameraMove;
		}
	}
	
	/// <summary>
	/// Reveals every hide-type monster in the caller's group. The index advances only when nothing
	/// is removed, because a removal shifts the next entry into the same slot.
	/// </summary>
	private void HideMonsterAppear(MonsterCharacter callMonster)
	{
		for (int i = 0; i < _appearMonsterList.Count;)
		{
			if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHide
			    && _appearMonsterList[i]._groupID == callMonster._groupID)
			{
				StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
				if (_appearMonsterList.Contains(_appearMonsterList[i]))
				{
					_appearMonsterList.Remove(_appearMonsterList[i]);
				}
			}
			else
			{
				++i;
			}
		}
	}

	/// <summary>
	/// The delay is in hundredths of a second, so 150 waits 1.5 s. The monster then waits out any
	/// boss intro before it is registered and shown.
	/// </summary>
	IEnumerator ShowHideAppearTypeMonster(MonsterCharacter mon)
	{
		yield return new WaitForSeconds(mon.Data.AppearDelay / 100f);
		while (_isBossAppearPlaing)
		{
			yield return new WaitForSeconds(0.01f);
		}
		
		CharacterManager.Instance.AddCharacter(mon);
		mon.SetDefaultState(CharacterStateType.eShow);
		mon.gameObject.SetActive(true);	
	}

	
	/// <summary>
	/// Runs the appear triggers, the boss-intro proximity check and the wave trigger. It returns
	/// early only outside a trial battle when a scenario tutorial manager exists and is not
	/// playing.
	/// </summary>
	void FixedUpdate()
	{
		//예외
		if( !( BattleManager.Instance && ( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial ) ) ) 	// 챌린지 / 재정
		{
			if( ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay )
			{
				return;
			}
		}
		
		if (PlayerManager.Instance
		    && PlayerManager.Instance.GetPlayCharacter()
		    && _appearMonsterList != null
		    && _appearMonsterList.Count > 0
		    )
		{
			// The index moves on only for entries that stay, because Remove shifts later entries
			// down.
			for (int i = 0; i < _appearMonsterList.Count;)
			{
				// SightDistance
				if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kSightDistance)
				{
					// A sight-type monster appears when the player or the friend hero is within
					// its SightDistance.
					if (_appearMonsterList[i].Data.SightDistance
					    >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position,
					                        _appearMonsterList[i].transform.position) ||
					    PlayerManager.Instance.FriendHero != null
					    && _appearMonsterList[i].Data.SightDistance
					    >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position,
					                        _appearMonsterList[i].transform.position))
					{
						StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
						if (_appearMonsterList.Contains(_appearMonsterList[i]))
						{
							_appearMonsterList.Remove(_appearMonsterList[i]);
						}
					}
					else
					{
						++i;
					}
				}
				
					// kHideMonsterCall
				else if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHideMonsterCall)
				{
					// A caller monster fires when in sight range or when dead, reveals its group's
					// hidden monsters and is then removed itself.
					if (_appearMonsterList[i].Data.SightDistance
					    >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position,
					                        _appearMonsterList[i].transform.position) ||
					    PlayerManager.Instance.FriendHero != null
					    && _appearMonsterList[i].Data.SightDistance
					    >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position,
					                        _appearMonsterList[i].transform.position)
					    || _appearMonsterList[i].IsDead)
					{
						MonsterCharacter mon = _appearMonsterList[i];
						HideMonsterAppear(_appearMonsterList[i]); // 어떤을 얻든 다 숨겨진 몬스터를 나타나게 한다
						_appearMonsterList.Remove(mon);
					}
					else
					{
						++i;
					}
				}
				else
				{
					++i;
				}
			}
		}
		
		if(_isBossAppearPlay == false &&
		   _boss != null &&
		   _state == MagicTrialState.kPlaying &&
		   PlayerManager.Instance.GetPlayCharacter() != null)
		{
			// The intro starts when the player or the friend hero comes within 15 units of an
			// active boss.
			if(_boss.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, _boss.gameObject.transform.localPosition) < 15f)
			{
				_isBossAppearPlay = true;
				SetQuestState(MagicTrialState.kBossAppear);
			}
			else if(PlayerManager.Instance.FriendHero &&
			        PlayerManager.Instance.FriendHero.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.localPosition, _boss.gameObject.transform.localPosition) < 15f)
			{
				_isBossAppearPlay = true;
				SetQuestState(MagicTrialState.kBossAppear);
			}
			
			// The boss tutorial is checked on every fixed step while the boss exists; its stored
			// key limits it to one showing.
			if(TutorialUI.Instance != null &&
			   TutorialUI.Instance.IsTutorial() == true &&
			   AdvQuestUI.Instance != null &&
			   PlayerPrefs.GetInt("400701", 0) == 0)
			{
				TutorialUI.Instance.ChaoticTutorialData = Table<TutorialTableData>.GetProperty(400701);
				if (TutorialUI.Instance.ChaoticTutorialData != null)
				{
					TutorialUI.Instance.IsChaoticTutorial = true;
					TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialUIBossAppear, gameObject);
					PlayerPrefs.SetInt("400701", 1);
				}
			}

		}
		
		// A new wave starts when the current step is cleared while normal kills are still below
		// the total. _monsterAppearEnd stops it from firing again until a room change re-arms it.
		if(CharacterManager.Instance != null &&
		   CharacterManager.Instance.AllDeadCurrentStepMonster() &&
		   (int)_killMonster < _totalMonsterCount &&
		   _monsterAppearEnd)
		{	
			//몬스터전원 사살시 튜토리얼
				m_FirstPlayTutorial = false;
				_monsterAppearEnd = false;
				SetQuestState(MagicTrialState.kMonsterAppear);
		}
	}

	/// <summary>
	/// 다른 몬스터 스텝이 다 죽었는지를 체크
	/// </summary>
	/// <param name="otherMonster">Other monster.</param>
	public void CheckAppearMonsterWithOtherMonsterStepAllDead(MonsterCharacter otherMonster)
	{
		// Called when a monster dies. Once no monster of its table id and group is still alive, it
		// reveals the waiting monsters whose first AppearNote names that table id in the same
		// group.
		if (_appearMonsterList.Count == 0)
		{
			return;
		}
		
		if (!CharacterManager.Instance.CheckLiveMonster(otherMonster._monsterTableID, otherMonster._groupID))
		{
			for (int i = 0; i < _appearMonsterList.Count;)
			{
				if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kOtherMonsterStepAllDead
				    && _appearMonsterList[i].Data.AppearNote[0] == otherMonster._monsterTableID
				    && _appearMonsterList[i]._groupID == otherMonster._groupID)
				{
					StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
					if (_appearMonsterList.Contains(_appearMonsterList[i]))
					{
						_appearMonsterList.Remove(_appearMonsterList[i]);
					}
				}
				else
				{
					++i;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets _baseExp to the unscaled total, then grants only the extra exp from the rates and
	/// stores the scaled total. For example, 200 exp at a rate of 1.2 gives 240, adding 40 more.
	/// </summary>
	public void AddExpRate()
	{
		// 아만큼 계산해서 보내주자. 경험치
		_baseExp = (int)_getExp;
		
		// Whatever the control scheme: per-kill exp was already granted in GetExp, so only the
		// difference is added here. With a rate of 1.0 that difference is 0.
		if(HeroUIStateAdv.Instance != null && 0 < HeroUIStateAdv.Instance.ExpPotionRate.Get())
		{
			// 경험치 포션 사용시
			int potionExpGet = (int)((float)_getExp * (float)_expRate * HeroUIStateAdv.Instance.ExpPotionRate.Get());
			
			// With a potion rate of 1.5 and an exp rate of 1.0, 200 exp becomes 300, so 100 more
			// is granted.
			PlayerManager.Instance.AddExp( potionExpGet - (int)_getExp, UserInfo.Instance.UserInfoData.accountInfo.level);
			
			_getExp = potionExpGet;
		}
		else
		{
			int expGet = (int)((float)_getExp * (float)_expRate);
			
			PlayerManager.Instance.AddExp( expGet - (int)_getExp, UserInfo.Instance.UserInfoData.accountInfo.level );
			
			_getExp = expGet;
		}
	}
	
	/// <summary>
	/// Counts a boss kill (capped at the boss total), records it per table id and adds the
	/// challenge score for the current step. It then resets the step kill count and copies the
	/// remaining challenge time from the UI.
	/// </summary>
	public void KillBoss(int monsterTableID)
	{
		if((int)_killBoss < _totalBossCount)
		{
			// 보스가 잡혔을경우 스테이지를 증가
			_killBoss += 1;
		}

		//몬스터 제거
		int heroCount = 0;
		if (_killMonsterDic.TryGetValue( monsterTableID, out heroCount ))
		{
			heroCount++;
			_killMonsterDic[ monsterTableID ] = heroCount;
		}
		else
		{
			_killMonsterDic.Add( monsterTableID, 1 );
		}

		//챌린지 던전 처리.
		for(int i = 0; i < ChallengeDataInfo.Instance.ChallengeIntegraData.Count; i++)
		{
			ChallengeIntegralTableData curChallengeIntergratData = ChallengeDataInfo.Instance.ChallengeIntegraData[i];
			if(curChallengeIntergratData.Number == _currentStep)
			{	
				// Score is (monster base × step kills + boss base) × ratio; for example, (10 × 5 +
				// 100) × 2 adds 300.
				_CurChallengeIntegral += (curChallengeIntergratData.MonsterBase * _CurStepKillMonsterMun + curChallengeIntergratData.BossBase) * AdvQuestUI.Instance.getCurIntegralRatio(_currentStep);
			}
		}
		_CurStepKillMonsterMun = 0;
		AdvQuestUI.Instance.updateShowIntegralLable();
		CurChallengeTime = AdvQuestUI.Instance.getCurChallengeTime();
	}
	
	/// <summary>
	/// Normal kills are capped at the room totals. The step kill count feeds the challenge score in
	/// KillBoss.
	/// </summary>
	public void KillMonster(int monsterTableID)
	{
		if((int)_killMonster < _totalMonsterCount)
			_killMonster += 1;
		
		//몬스터 제거
		int heroCount = 0;
		if (_killMonsterDic.TryGetValue( monsterTableID, out heroCount ))
		{
			heroCount++;
			_killMonsterDic[ monsterTableID ] = heroCount;
		}
		else
		{
			_killMonsterDic.Add( monsterTableID, 1 );
		}
		
		_CurStepKillMonsterMun += 1;
	}

	public string GetQuestName()
	{
		if(_curQuestTableData == null)
			return string.Empty;

		return _curQuestTableData.Name;
	}

	/// <summary>
	/// Steps start at 1, so step n reads entry n - 1.
	/// </summary>
	public string GetChallengeStepName()
	{
		if(ChallengeDataInfo.Instance != null && ChallengeDataInfo.Instance.ChallengeIntegraData[_currentStep - 1] != null)
		{
			return ChallengeDataInfo.Instance.ChallengeIntegraData[_currentStep - 1].ToolTip;
		}
		return string.Empty;
	}

	public void SetPause(bool pause)
	{
		_isPause = pause;
	}

	/// <summary>
	/// Restarting by name keeps a single waiting coroutine.
	/// </summary>
	public void StartAdvQuestUI()
	{
		StopCoroutine("ShowAdvQuestUIWaitCamera");
		StartCoroutine("ShowAdvQuestUIWaitCamera");
	}

	/// <summary>
	/// Polls every 0.1 s until the camera clip ends, then shows the quest UI and first step and
	/// arms the room reward. Setting isLoadComplete last enables the step tutorial check in Update.
	/// </summary>
	private IEnumerator ShowAdvQuestUIWaitCamera()
	{
		while (true == Instance.IsPlayCameraAni())
		{
			yield return new WaitForSeconds(0.1f);
		}

		AdvQuestUI.Instance.ShowQuestUIPanel();		
		AdvQuestUI.Instance.PlayStartAni();
		
		// Step1 몬스터 출현
		CharacterManager.Instance.EnableStepMonster(_currentStep, true);
		
		m_FirstPlayTutorial = false;
		
		ShowWarpZoneList(false);
		ShowTrialRewardTime = true;

		isLoadComplete = true;
	}

	/// <summary>
	/// Over an hour the format is HH:MM:SS, otherwise MM:SS; 3725 gives 01:02:05 and 125 gives
	/// 02:05.
	/// </summary>
	public string QuestShowTime(int totalSec)
	{
		if (totalSec > 3600)
		{
			int H = totalSec / 3600;
			int M = (totalSec - 3600 * H) / 60;
			int S = (totalSec - 3600 * H) % 60;

			timeSpan = H.ToString().PadLeft(2,'0') + ":" + M.ToString().PadLeft(2,'0') + ":" + S.ToString().PadLeft(2,'0');
		}
		else
		{
			int M = totalSec / 60;
			int S = (totalSec - 60 * M) % 60;

			timeSpan = M.ToString().PadLeft(2,'0') + ":" + S.ToString().PadLeft(2,'0');
		}

		return timeSpan;
	}
	
	// 챌린지 필드 타임오버 부분.
	public void TimeOver(int leftSeconds)
	{
		// Acts only at one second or less remaining, freezing everyone and running the trial-fail
		// sequence.
		if(leftSeconds > 1)
			return;
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		StartCoroutine("ShowAdvTrialFail");
	}
	
	/// <summary>
	/// Reports the pause state to the server in a game-state packet.
	/// </summary>
	void GameStateToServer(bool isPause)
	{
		CPacket packet = new CPacket();
		var send = new C2S_GameState();
		send.isPause = isPause;
		
		packet.AddBsonPacket(send, PacketType.Adv_GameState);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	public MagicTrialType questType
	{
		get{ return questtype; }
		set{ questtype = value; }
	}
	
	// 주간 챌린지 추가
	public void SetCurStarLevel(int stageID, int advID)
	{
	}
	
	/// <summary>
	/// Each stage takes nine slots, so the index is advID + 9 × stageID; stage 2 with adv 4 reads
	/// entry 22. A stageID outside 0 to 5 leaves the level unchanged.
	/// </summary>
	private void SetWithMode(int[] starLevels, int stageID, int advID)
	{
		if( null == starLevels )
		{
			return;
		}

		switch( stageID )
		{
		case 0: // 1 스테이지
			curStartLevel = starLevels[advID];
			break;
		case 1: // 2 스테이지
			curStartLevel = starLevels[advID + 9];
			break;
		case 2: // 3 스테이지
			curStartLevel = starLevels[advID + 18];
			break;
		case 3: // 4 스테이지
			curStartLevel = starLevels[advID + 27];
			break;
		case 4: // 5 스테이지
			curStartLevel = starLevels[advID + 36];
			break;
		case 5: // 6
			curStartLevel = starLevels[advID + 45];
			break;
		}
	}

	//챌린지 점수
	public int CurChallengeIntegral
	{
		get { return _CurChallengeIntegral;}
	}

	#region 챌린지 시간

	public int CurChallengeTime
	{
		get { return _CurTrialTime;}
		set { _CurTrialTime = value; }
	}

	/// <summary>
	/// Reads ChallengeIntervalTime from the global table, or 0 when the row is missing.
	/// </summary>
	public int GetChallengeIntervalTime()
	{
		GlobalTableData globalTableData = Table<GlobalTableData>.GetProperty("ChallengeIntervalTime");
		
		if(globalTableData != null)
			return globalTableData.Note;
		else
			return 0;
	}

	#endregion
}
