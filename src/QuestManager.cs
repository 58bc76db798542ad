using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuestManager: MonoBehaviour
{
        #region Properties
		/// <summary>
		/// Set by the first Awake; later copies destroy themselves, and OnDestroy clears it only
		/// when the registered object goes away.
		/// </summary>
		public static QuestManager Instance;
		// Quest ids are the type's first index plus chapter * 10 plus slot, e.g. 10001 (see SetCurQuestID).
		public const int FIRST_QUEST_INDEX = QuestListTable.QUEST_TYPE_COMMON * 10000;
		public const int FIRST_ELITE_QUEST_INDEX = QuestListTable.QUEST_TYPE_ELITE * 10000;

        // 전체 상태
        private QuestState  _state;
		/// <summary>
		/// Written through the questType property; it picks the id base in SetCurQuestID and which
		/// clear index SendClear advances.
		/// </summary>
		QuestType questtype;

        // 퀘스트 진행 단계
        public int _currentStep;

        // 퀘스트 인덱스
        public int _currentQuestIdx;				// 현재 퀘스트 Index

        // 카메라 처리
        public float _cameraX;
        /// <summary>
        /// Pitch in degrees for the follow camera; LateUpdate builds the camera rotation as
        /// Euler(_cameraY, _cameraX, 0), so _cameraX is the yaw.
        /// </summary>
        public float _cameraY = 20f;

        /// <summary>
        /// Copy of the configured zoom taken in Awake, so the -5 close-ups in ShowAdvQuestFail,
        /// SendClear and SendGuildTrialClear can be undone.
        /// </summary>
        private float _tempCameraZoom;
        /// <summary>
        /// Z of the camera offset vector in LateUpdate; a negative value places the camera behind
        /// the player along the rotated forward axis.
        /// </summary>
        public float _cameraZoom = -15f;

        // 자동 진행 관련 처리
        private bool _isAuto;
        private bool _isAutoNomal;

        // 퀘스트 로딩
        private UnityEngine.GameObject _moveTargetEffect;
        /// <summary>
        /// Scratch target for NextStepDistanceRatio; it keeps its previous value when the step
        /// count is not 1, 2 or 3.
        /// </summary>
        private Vector3 _tempPortalPos;

        // 퀘스트 몬스터
        private int _totalMonsterCount;                         // 해당 step몬스터 전체
        /// <summary>
        /// Named monsters are counted apart from both other totals, so neither gold divisor in
        /// CalcMonsterGold includes them.
        /// </summary>
        private int _totalNamedMonsterCount;                    // 해당 step명명된 몬스터
        /// <summary>
        /// Counted during load; it caps _killBoss in KillBoss and divides the boss share of gold in
        /// CalcMonsterGold.
        /// </summary>
        private int _totalBossCount;                            // 해당 step 보스

        /// <summary>
        /// Whole seconds from _startTime to the clear or fail, measured on realtimeSinceStartup so
        /// the slow-motion timeScale does not shorten it.
        /// </summary>
        public int _playTime;                          // 소비 시간
        /// <summary>
        /// Stamped at the end of the load in QuestSceneLoadComplete, inside the block that runs
        /// only when the character, UI and player managers exist.
        /// </summary>
        private float _startTime;

        /// <summary>
        /// Row for the running quest; GetQuestName and GetAllStep check it for null, but most other
        /// readers use it directly.
        /// </summary>
        public QuestTableData   _curQuestTableData;

        /// <summary>
        /// Latches the first successful CheckClear so the clear coroutine starts at most once per
        /// quest.
        /// </summary>
        public bool             _bQuestClear;
        /// <summary>
        /// Set when the boss approach is first detected, so FixedUpdate triggers the boss cutscene
        /// only once per quest.
        /// </summary>
        public bool             _isBossAppearPlay;
        /// <summary>
        /// True while BossAppear runs; ShowHideAppearTypeMonster waits on it, so delayed monsters
        /// do not appear during the cutscene.
        /// </summary>
        public bool             _isBossAppearPlaing;
        /// <summary>
        /// Start-portal position of the new step, which WaitNextPosition keeps steering the player
        /// toward.
        /// </summary>
        public Vector3          _nextMovePos;

        /// <summary>
        /// Final gold for the clear packet, computed only in AddGoldExp from _baseGold times
        /// _goldRate.
        /// </summary>
        public SecureInt        _getGold = new SecureInt();
        /// <summary>
        /// Raw exp gathered by GetExp during play, then replaced by the scaled total in AddExpRate.
        /// </summary>
        public SecureInt        _getExp = new SecureInt();

        /// <summary>
        /// Gold per ordinary monster, computed in CalcMonsterGold and exposed through
        /// GetMonsterGold.
        /// </summary>
        SecureInt               _monsterGold = new SecureInt();
        /// <summary>
        /// Gold per boss, or the whole quest gold when there are no ordinary monsters, from
        /// CalcMonsterGold.
        /// </summary>
        SecureInt               _bossGold = new SecureInt();

        /// <summary>
        /// Ordinary kills, capped at _totalMonsterCount by KillMonster.
        /// </summary>
        public SecureInt        _killMonster = new SecureInt();
        /// <summary>
        /// Boss kills, capped at _totalBossCount by KillBoss.
        /// </summary>
        public SecureInt        _killBoss = new SecureInt();

        // Instant Coin
        List<InstantCoin>       _coinList = new List<InstantCoin>();

        // 등장 몬스터
        List<MonsterCharacter> _appearMonsterList = new List<MonsterCharacter>();
        /// <summary>
        /// The boss found during load; when several rows are bosses, the last one processed is
        /// kept. It stays null when there is none.
        /// </summary>
        private Character _boss;

        /// <summary>
        /// Kills per monster table id, counted by both KillMonster and KillBoss and attached to the
        /// adventure clear packet.
        /// </summary>
        private Dictionary<int, int> _killMonsterDic = new Dictionary<int, int>();

        /// <summary>
        /// The scene camera is destroyed on load and this field then holds the instantiated battle
        /// camera, which is toggled off while the boss camera is in use.
        /// </summary>
        public GameObject _mainCameraObj;
        /// <summary>
        /// Boss cutscene camera, created inactive on load and parented to the boss in BossAppear.
        /// </summary>
        private GameObject _bossCam;

        public List<int> HeroExpOrigin = new List<int>();
        public List<int> HeroLevelOrigin = new List<int>();

        /// <summary>
        /// Last string built by QuestShowTime.
        /// </summary>
        private string timeSpan = string.Empty;

        /// <summary>
        /// Set to false in Awake and to true once the start camera animation begins in
        /// QuestSceneLoadComplete.
        /// </summary>
        public bool AdvStart
        {
            get { return advStart; }
            set { advStart = value; }
        }
        private bool advStart;

        /// <summary>
        /// Unscaled exp snapshot taken in AddExpRate for the packet; zeroed after a send and on
        /// failure.
        /// </summary>
        int _baseExp;
        /// <summary>
        /// Gold gathered by GetGold during play before the rate is applied; the start methods do
        /// not reset it, so the clear and fail paths zero it.
        /// </summary>
        int _baseGold;
        /// <summary>
        /// Additive multiplier: each start sets it to 0 and then adds 1, so later SetExpRate(0.5)
        /// calls leave 1.5.
        /// </summary>
        SecureFloat _expRate = new SecureFloat();
        /// <summary>
        /// Additive gold multiplier, reset to 1 at each start in the same way as _expRate.
        /// </summary>
        SecureFloat _goldRate = new SecureFloat();
        /// <summary>
        /// Filled only by GetAccountLevel.
        /// </summary>
        int accountLevel;

        // 퀘스트 몬스터
        public List<QuestObjectCharacter> _questObjList = new List<QuestObjectCharacter>();

        /// <summary>
        /// Objects from InitMonster in the order the table rows are read; QuestSceneLoadComplete
        /// reads them back with the row index.
        /// </summary>
        public List<GameObject> ObjTemp = new List<GameObject>();

        /// <summary>
        /// Written by SetPause, which every start method calls with false.
        /// </summary>
        private bool _isPause;

        #endregion

				/// <summary>
				/// Auto-play flag; each full start sets it to false, the tutorial path without
				/// joystick sets it to true on load, and the fail paths copy it into
				/// AdvQuestUI._tempAuto.
				/// </summary>
				public bool IsAuto {
						get {
								return _isAuto;
						}
						set {
								_isAuto = value;
						}
				}

		public bool IsAutoNomal {
			get{
				return _isAutoNomal;
			}
			set {
				_isAutoNomal = value;
			}
		}

		/// <summary>
		/// Read-only; SetPause is the only writer.
		/// </summary>
		public bool IsPause {
			get {
				return _isPause;
			}
		}

		/// <summary>
		/// Selects the guild-trial clear packet, skips the tutorial hooks and shows BattleStartUI
		/// instead of the start scenario.
		/// </summary>
		public bool IsGuildTrialMode;

		/// <summary>
		/// Cleared when a quest finishes loading and set by the two fail methods.
		/// </summary>
		public bool IsQuestFail;

		/// <summary>
		/// False while QuestSceneLoadComplete runs, and true once its cameras and start UI are in
		/// place.
		/// </summary>
		public bool IsLoadQusetComplete;
		/// <summary>
		/// Result of loading the quest monster table; QuestSceneLoadComplete resets it after use,
		/// and a false value leaves the quest in kWaitLoading with an error logged.
		/// </summary>
		private bool isLoadQuestMonster;

		/// <summary>
		/// Star level from the stored quest info, copied by SetCurQuestInfo.
		/// </summary>
		private int curStartLevel;
		/// <summary>
		/// Wipe-out count from the stored quest info; SyncQuestInfo updates the stored record but
		/// not this copy.
		/// </summary>
		private int curWipeOutTimes;

		/// <summary>
		/// Quest id used for stored quest info, table lookups on failure and the tutorial-quest
		/// flag; SetCurQuestID derives it from stage and slot.
		/// </summary>
		private int curCurQuestID;

		/// <summary>
		/// First Animation under the battle camera, found on load; the camera animation helpers use
		/// it.
		/// </summary>
		private Animation _mainCameraAni;

		/// <summary>
		/// Handshake between the two load coroutines: InitMonster sets it once all rows are
		/// handled, and QuestSceneLoadComplete waits on it before reading ObjTemp.
		/// </summary>
		bool b_IsInitComplete = false;

		/// <summary>
		/// Row count and current row for the loading slider, updated as InitMonster works through
		/// the table.
		/// </summary>
		public int maxMonstersNum;
		public int currentMonstersNum;
		public bool startMonsterSlider = false;

		public bool isSuccess;
		
		#region Start & Init

		/// <summary>
		/// Registers the singleton; the duplicate branch still runs the field setup below, because
		/// Destroy takes effect only at the end of the frame.
		/// </summary>
		void Awake() {

				if (Instance) {
						GameObject.Destroy(this.gameObject);
				} else {
						Instance = this;
						_state = QuestState.kIdle;
						// Keeps the manager alive across the quest scene load, so state set by the
						// start methods is still there when the scene is ready.
						Object.DontDestroyOnLoad(this.gameObject);
				}
                _tempCameraZoom = _cameraZoom;

                advStart = false;
                _baseGold = 0;
                _baseExp = 0;
        }


        // Use this for initialization
        void Start()
        {
        }

        /// <summary>
        /// Drops every monster still waiting on an appear condition; each start path calls it so a
        /// new quest does not inherit them.
        /// </summary>
        public void ClearAppearMonsterList() {
            _appearMonsterList.Clear();
        }

        // 등장시킬 몬스터 리스트에 추가
        public void AddAppearMonsterList(MonsterCharacter mon)
        {
            // Monsters queued here stay hidden until FixedUpdate, HideMonsterAppear or
            // CheckAppearMonsterWithOtherMonsterStepAllDead finds their condition met, and are
            // then removed from the list.
            _appearMonsterList.Add(mon);
        }

				/// <summary>
				/// Full entry point for a quest or guild trial: resets per-quest state, starts
				/// loading the monster table and requests the scene with its tip text, while the
				/// loading UI is flagged as a quest load.
				/// </summary>
				public void StartAdventure (int advIdx, bool isguildtrial = false)
				{
						IsGuildTrialMode = isguildtrial;
						BattleManager.Instance.StartBattle (BattleTypeEnum.kAdvQuest);
						if (AdvQuestUI.Instance != null) {
								AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kAdvQuest;
						}

						_killMonsterDic.Clear ();
						_currentQuestIdx = advIdx;

						// Each assignment goes through SecureInt's conversion from int, which
						// resets the counter for the new quest.
						_getGold = 0;
						_getExp = 0;
						_killMonster = 0;
						_killBoss = 0;
						_bQuestClear = false;
						_isBossAppearPlay = false;
						_isBossAppearPlaing = false;
						_boss = null;
						_isAuto = false;

						_state = QuestState.kWaitLoading;

						LoadingUI.Instance._bQuestScene = true;
						_curQuestTableData = Table<QuestTableData>.GetProperty (advIdx);
						_coinList.Clear ();
						LoadingUI.Instance.SetMonserSlider (true);
						ClearAppearMonsterList ();

						// The rates are zeroed before adding 1 because SetExpRate and SetGoldRate
						// add; without this, a previous quest's bonuses would carry over.
						_expRate = 0f;
						_goldRate = 0f;
						this.SetExpRate (1f);
						this.SetGoldRate (1f);

						// The coroutine yields to the end of the frame before reading
						// _currentQuestIdx, which is already set above.
						StartCoroutine (LoadQuestMonsterTable ());

						// The scene is requested only when the quest row exists; otherwise the
						// quest stays in kWaitLoading.
						if (_curQuestTableData != null) {
								LoadingUI.Instance.LoadSecene (_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kAdvQuest, _curQuestTableData.Tip);
						}
						this.SetPause (false);
				}


		/// <summary>
		/// Same sequence as StartAdventure, but it leaves IsGuildTrialMode as it was and sets the
		/// UI battle type to kAttributeBattle while BattleManager starts a kAdvQuest battle.
		/// </summary>
		public void StartAdv(int advIdx) {

			BattleManager.Instance.StartBattle(BattleTypeEnum.kAdvQuest);
			if (AdvQuestUI.Instance != null) {
				AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kAttributeBattle;
			}
			
			_killMonsterDic.Clear();
			_currentQuestIdx = advIdx;
			
			_getGold = 0;
			_getExp = 0;
			_killMonster = 0;
			_killBoss = 0;
			_bQuestClear = false;
			_isBossAppearPlay = false;
			_isBossAppearPlaing = false;
			_boss = null;
			_isAuto = false;
			
			_state = QuestState.kWaitLoading;
			
			LoadingUI.Instance._bQuestScene = true;
			_curQuestTableData = Table<QuestTableData>.GetProperty (advIdx);
			_coinList.Clear ();
			LoadingUI.Instance.SetMonserSlider (true);
			ClearAppearMonsterList ();
			
			_expRate = 0f;
			_goldRate = 0f;
			this.SetExpRate (1f);
			this.SetGoldRate (1f);
			
			StartCoroutine (LoadQuestMonsterTable ());
			
			if (_curQuestTableData != null) {
				LoadingUI.Instance.LoadSecene (_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kAdvQuest, _curQuestTableData.Tip);
			}
			this.SetPause (false);
		}

		/// <summary>
		/// Restarts in the already loaded scene: it resets the UI timer, skips the scene load and
		/// the monster slider, and calls LoadQuestDate itself through WaitSeconds.
		/// </summary>
		public void RePlayAdventure (int advIdx, bool isguildtrial = false)
		{
			IsGuildTrialMode = isguildtrial;
			BattleManager.Instance.StartBattle (BattleTypeEnum.kAdvQuest);
			AdvQuestUI.Instance.ResetTime();
			AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kAdvQuest;
			
			_killMonsterDic.Clear();
			_currentQuestIdx = advIdx;
			
			_getGold = 0;
			_getExp = 0;
			_killMonster = 0;
			_killBoss = 0;
			_bQuestClear = false;
			_isBossAppearPlay = false;
			_isBossAppearPlaing = false;
			_boss = null;
			_isAuto = false;
			
			_state = QuestState.kWaitLoading;
			
			LoadingUI.Instance._bQuestScene = true;
			_curQuestTableData = Table<QuestTableData>.GetProperty (advIdx);
			_coinList.Clear ();
			ClearAppearMonsterList ();
			
			_expRate = 0f;
			_goldRate = 0f;
			this.SetExpRate (1f);
			this.SetGoldRate (1f);

			StartCoroutine (LoadQuestMonsterTable ());
			// Gives the monster-table coroutine a head start before the scene setup reads the
			// table.
			StartCoroutine (WaitSeconds ());
			this.SetPause (false);
		}

		/// <summary>
		/// WaitForSeconds uses scaled time, so the 1.3 second delay stretches if timeScale is below
		/// 1.
		/// </summary>
		private IEnumerator WaitSeconds(){
			yield return new WaitForSeconds(1.3f);
			this.LoadQuestDate ();
		}
		
		/// <summary>
		/// Only swaps the quest row; counters and state are left unchanged.
		/// </summary>
		public void SetCurQuestData(int idx) {
            _curQuestTableData = Table<QuestTableData>.GetProperty(idx);
        }

		/// <summary>
		/// Runs one frame later, then loads the monster rows for the quest's QuestMonstTableID and
		/// stores success in isLoadQuestMonster for QuestSceneLoadComplete.
		/// </summary>
		IEnumerator LoadQuestMonsterTable()
		{
			yield return new WaitForEndOfFrame();
			QuestTableData questtable = Table<QuestTableData>.GetProperty (_currentQuestIdx);
            isLoadQuestMonster =  DataTable.LoadQuestMonsterTable(questtable.QuestMonstTableID);
        }

			
		/// <summary>
		/// Tutorial start: uses quest index 0, loads no monster table or scene, and sets kPlaying
		/// at once; TutorialQuestSceneLoadComplete later builds the cameras.
		/// </summary>
		public void StartTutorialAdventure () {
			BattleManager.Instance.StartBattle(BattleTypeEnum.kAdvQuest);
			AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kAdvQuest;
			
			_killMonsterDic.Clear();
			_currentQuestIdx = 0;
			
			_getGold = 0;
			_getExp = 0;
			_killMonster = 0;
			_killBoss = 0;
			_bQuestClear = false;
			_isBossAppearPlay = false;
			_isBossAppearPlaing = false;
			_boss = null;
			
			LoadingUI.Instance._bQuestScene = true;
			_coinList.Clear ();
			_state = QuestState.kPlaying;
			
			_expRate = 0f;
			_goldRate = 0f;
			this.SetExpRate (1f);
			this.SetGoldRate (1f);
			
			this.SetPause (false);
			CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
			
			BattleStartUI.Instance.Show();
		}
		
		// 카메라 애니메이션
		public void PlayCameraAni(string aniName) {
			// The start animation can restart itself at any time, while any other animation plays
			// only if the start animation is not running, so the opening shot cannot be cut off.
			if (_playStartCameraAniName.Equals(aniName)) {
				_mainCameraAni.Play(aniName);
			}
			else
			{
				if (!_mainCameraAni.IsPlaying(_playStartCameraAniName))
				{
					_mainCameraAni.Play(aniName);
				}

			}
		}
        /// <summary>
        /// Built on load as "Battle_start_" plus the row's StartCam, for example "Battle_start_2";
        /// it is empty until a quest has loaded.
        /// </summary>
        public string _playStartCameraAniName = string.Empty;
		
		public void StopCameraAni() {
			_mainCameraAni.Stop();
		}
		
		/// <summary>
		/// Returns false before any battle camera exists; ShowAdvQuestUIWaitCamera polls it to
		/// delay the quest UI.
		/// </summary>
		public bool IsPlayCameraAni() {
			if (_mainCameraAni != null) {
				return _mainCameraAni.isPlaying;
			}
			return false;
		}

		/// <summary>
		/// Clears the static reference only for the registered object, so destroying a duplicate in
		/// Awake leaves the live instance in place.
		/// </summary>
		void OnDestroy () {
				if (Instance == this) {
						Instance = null;
				}
		}

		public void GetAccountLevel() {
			accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
		}
		
      	// Quest Scene load complete
      	public void LoadQuestDate() {
            // Both coroutines start in the same frame; QuestSceneLoadComplete waits on
            // b_IsInitComplete, so InitMonster finishes first.
            StartCoroutine(InitMonster());

            StartCoroutine(QuestSceneLoadComplete());
      	}

        /// <summary>
        /// Instantiates the object for each monster row: an empty marker for start portals, the
        /// prefab for other rows, skipping rows whose monster data or prefab cannot be found.
        /// Ordinary monsters also get a disabled MonsterCharacter.
        /// </summary>
        public IEnumerator InitMonster() {
		ObjTemp.Clear();

			b_IsInitComplete = false;
            MonsterCharacter mon = null;
			QuestMonsterTableData qMonData = null;
				maxMonstersNum = Table<QuestMonsterTableData>.Count;
				startMonsterSlider = true;

            for (int i = 0; i < Table<QuestMonsterTableData>.Count; i++)
            {
								currentMonstersNum = i;
								// Yields before rows 0, 5, 10 and so on, so a 12-row table spreads
								// over three frames and the loading slider can update.
								if (i % 5 == 0){
									yield return new WaitForEndOfFrame();
								}

                qMonData = Table<QuestMonsterTableData>.DataList[i];
                MonsterTableData monData = MonsterTable.GetProperty(qMonData.MonsterTableDataCode);

                if (monData != null)
                {
                    MONSTER_TYPE monsterType = (MONSTER_TYPE)monData.MonsterType;
                    if (monsterType == MONSTER_TYPE.kPortalStart || monsterType == MONSTER_TYPE.kPortalEnd) {
                        GameObject portalObj;
                        if (monsterType == MONSTER_TYPE.kPortalStart)
                        {
                            // A bare GameObject sits at the scene root, so setting its local
                            // position and rotation places it in world space.
                            portalObj = new GameObject();
                            portalObj.transform.localPosition = qMonData.creationPos;
                            portalObj.transform.localRotation = qMonData.creationRotate;
                        } else {
                            string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
                            GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
                            portalObj = (GameObject) Instantiate(resObj, qMonData.creationPos, qMonData.creationRotate);
                        }
                        // A zero scale in the table means unset and becomes (1, 1, 1); the same
                        // rule is used for every scaled object.
                        portalObj.transform.localScale = qMonData.creationScale == Vector3.zero ? Vector3.one : qMonData.creationScale;
                        // Setting the name matters, because QuestSceneLoadComplete reads a step
                        // digit from it and GetObjLocalPos finds portals by name.
                        portalObj.name        = monData.name;
                        ObjTemp.Add(portalObj);
                    } else {
                        // Wall, tutorial and quest objects are only instantiated here; their
                        // behaviour components are attached in QuestSceneLoadComplete.
                        if (monsterType == MONSTER_TYPE.kWallObject)
                        {
							
                            string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
                            GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
                            if (resObj != null)
							{
								GameObject chrObj = (GameObject) Instantiate(resObj, qMonData.creationPos, qMonData.creationRotate);
								chrObj.transform.localScale = qMonData.creationScale == Vector3.zero ? Vector3.one : qMonData.creationScale;
								ObjTemp.Add(chrObj);
							}
						}
						else if (monsterType == MONSTER_TYPE.kTutorialObject)
						{
							
							string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
							GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
							if (resObj != null)
							{
								GameObject chrObj = (GameObject) Instantiate(resObj, qMonData.creationPos, qMonData.creationRotate);
								chrObj.transform.localScale = qMonData.creationScale == Vector3.zero ? Vector3.one : qMonData.creationScale;
								ObjTemp.Add(chrObj);
							}
						}
						else if (monsterType == MONSTER_TYPE.kQuestObject)
						{
							
							string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
							GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
							if (resObj != null)
							{
								GameObject chrObj = (GameObject) Instantiate(resObj, qMonData.creationPos, qMonData.creationRotate);
								chrObj.transform.localScale = qMonData.creationScale == Vector3.zero ? Vector3.one : qMonData.creationScale;
								ObjTemp.Add(chrObj);
							}
						} else {
							string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
							GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
							if (resObj != null)
							{
								GameObject chrObj = (GameObject) Instantiate(resObj, qMonData.creationPos, qMonData.creationRotate);
								// The component is added disabled so it does nothing until
								// QuestSceneLoadComplete enables it and registers it.
								mon = chrObj.AddComponent<MonsterCharacter>();
								mon.enabled = false;

								mon._groupID = qMonData.GroupID;
								mon._step    = qMonData.Step;
								// Group and step are set before LoadMonster, and stay on the
								// component for the appear checks and step enabling.
								mon.LoadMonster(qMonData.MonsterTableDataCode);

								ObjTemp.Add(chrObj);
							}
						}
					}
				}
            }
				// Signals QuestSceneLoadComplete that ObjTemp is complete.
				b_IsInitComplete = true;
		}

        public IEnumerator QuestSceneLoadComplete() {
					
            IsLoadQusetComplete = false;

            // Preloads shared effects before any monster or camera is set up.
            GlobalTable.PreloadEffect();

				// The scene camera's background color is saved before destroying it, and the new
				// battle camera receives the same color.
				_mainCameraObj = Camera.main.gameObject;

				// save the old background color
				Color saveBGColor = Camera.main.backgroundColor;
				Destroy(_mainCameraObj);

            _questObjList.Clear();
            // If any of the three managers is missing, the whole monster setup is skipped but the
            // camera swap below still runs, and the state stays kWaitLoading.
            if (CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance) {
                GameObject originalEffect = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
                _moveTargetEffect = (GameObject)Instantiate(originalEffect);
                _moveTargetEffect.SetActive(false);
                SoundManager.Instance.PlayMusic(_curQuestTableData.Step1BGM);
						_currentStep = 1;
						IsQuestFail = false;
                CharacterManager.Instance.StartQuest();
						
						if (!IsGuildTrialMode && TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial()) {
							TutorialUI.Instance.ClearTutorialObject();
						}

								// Polls once per frame until InitMonster has processed every row.
								while(!b_IsInitComplete) {
									yield return new WaitForEndOfFrame();
								}

						// A failed monster-table load leaves the state at kWaitLoading, so the
						// play checks in Update, FixedUpdate and CheckClear stay idle.
						if (isLoadQuestMonster) {
								isLoadQuestMonster = false;

							    // Totals are recounted from the current table so CalcMonsterGold
							    // divides by this quest's numbers.
							    _totalMonsterCount = 0;
							    _totalNamedMonsterCount = 0;
							    _totalBossCount = 0;

							    for (int i = 0; i < Table<QuestMonsterTableData>.Count; i++) {	////	몬스터 A
								QuestMonsterTableData qMonData = Table<QuestMonsterTableData>.DataList[i];

								MonsterTableData monData = MonsterTable.GetProperty(qMonData.MonsterTableDataCode);
								if (monData != null) {
									MONSTER_TYPE monsterType = (MONSTER_TYPE)monData.MonsterType;
									if (monsterType == MONSTER_TYPE.kPortalStart || monsterType == MONSTER_TYPE.kPortalEnd) {

										// ObjTemp is read with the same row index InitMonster used
										// when adding objects.
										GameObject portalObj = ObjTemp[i];

										WarpZone warpZone = portalObj.AddComponent<WarpZone>();
										warpZone._warpRange = monData.SightDistance;
										if (monsterType == MONSTER_TYPE.kPortalEnd) {
											warpZone._startWarp = false;
										} else {
											warpZone._startWarp = true;
										}

										// The first digit found wins, so a name containing both
										// "1" and "3" gets step 1; a name with none of 1 to 4
										// keeps the component's default step.
										if (warpZone.name.Contains("1")) {
											warpZone._step = 1;
										} else if (warpZone.name.Contains("2")) {
											warpZone._step = 2;
										} else if (warpZone.name.Contains("3")) {
											warpZone._step = 3;
										} else if (warpZone.name.Contains("4")) {
											warpZone._step = 4;
										}

										warpZone._monsterTableID = qMonData.MonsterTableDataCode;
										warpZone._isPortal = true;

										// Building type 3 marks the portal as specific on the
										// WarpZone.
										if (monData.BuildingType == 3) {
											warpZone._isPortalSpecific = true;
										}
										warpZone.SetDefaultState(CharacterStateType.eWait);
									} else {
										if (monsterType == MONSTER_TYPE.kWallObject) {
											// The prefab lookup is repeated only as an existence
											// check, mirroring the condition under which
											// InitMonster added an object.
											string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
											GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
											if (resObj != null) {
												GameObject chrObj = ObjTemp[i];
												WallObject wallObj = chrObj.AddComponent<WallObject>();
												wallObj.SetMonsterTableID(qMonData.MonsterTableDataCode);
											}
										} else if (monsterType == MONSTER_TYPE.kTutorialObject) {
											string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
											GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
											if (resObj != null) {
												GameObject chrObj = ObjTemp[i];
												TutorialObject tutorialObj = chrObj.AddComponent<TutorialObject>();
												tutorialObj.SetMonsterTableID(qMonData.MonsterTableDataCode);
												if (TutorialUI.Instance != null) {
													TutorialUI.Instance.AddTutorialObject(tutorialObj);
												}
											}
										} else if (monsterType == MONSTER_TYPE.kQuestObject) {
											string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
											GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
											if (resObj != null) {
												GameObject chrObj = ObjTemp[i];
												QuestObjectCharacter townObj = chrObj.AddComponent<QuestObjectCharacter>();
												townObj.LoadQuestObject(monData);
                                                townObj._step = qMonData.Step;
                                                // The obstacle makes navigation agents path around
                                                // the quest object.
                                                NavMeshObstacle obst = chrObj.AddComponent<NavMeshObstacle>();
												CharacterManager.Instance.AddCharacter(townObj);
												_questObjList.Add(townObj);
											}
										} else {
											string fullPath = ResourceManager.CharacterPath() + monData.DataCode;
											GameObject resObj = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
											if (resObj != null) {
												GameObject chrObj = ObjTemp[i];
												// This is the component InitMonster added disabled;
												// it is enabled now that the object is in place.
												MonsterCharacter mon = chrObj.GetComponent<MonsterCharacter>();
												mon.enabled = true;

												// The row index becomes the monster's UID.
												mon.UID = i;
												mon._bAuto = true;
												// Bosses keep the scale from their prefab and
												// LoadMonster, while other monsters get the table
												// scale here, since InitMonster did not scale them.
												if (mon._monsterType != MONSTER_TYPE.kBoss) {												
													chrObj.transform.localScale = qMonData.creationScale == Vector3.zero ? Vector3.one : qMonData.creationScale;
								                        }
												if (monsterType != MONSTER_TYPE.kWallObject && monsterType != MONSTER_TYPE.kTutorialObject) {
													CharacterManager.Instance.AddCharacter(mon);
												}

												// Bosses get a boss mark effect and are counted
												// separately from named and ordinary monsters;
												// CalcMonsterGold uses only the boss and ordinary
												// counts.
												if (mon._monsterType == MONSTER_TYPE.kBoss) {
													_totalBossCount++;
													_boss = mon;
													_boss.CharacterAddEffect(EffectID.kBoss_mark, true);
												} else if (mon._monsterType == MONSTER_TYPE.kNamed) {
													_totalNamedMonsterCount++;
												} else { 
													_totalMonsterCount++;
												}
										}
								}
							}
					}
							}
							// Called after counting, because the per-monster shares divide by
							// these totals.
							CalcMonsterGold();

							PlayerManager.Instance.CreatePlayerParty();
							// Only step 1 monsters start enabled; NextPosition enables each later
							// step as the player reaches it.
							CharacterManager.Instance.EnableStepMonster(1, true);
							CharacterManager.Instance.EnableStepMonster(2, false);
							CharacterManager.Instance.EnableStepMonster(3, false);
							CharacterManager.Instance.EnableStepMonster(4, false);

							// On a tutorial without the joystick option, auto-play is switched on
							// before the tutorial UI starts.
							if (!IsGuildTrialMode && TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && AdvQuestUI.Instance != null) {
								if (!GameOptionsUI.Instance.IsJoystick) {
									_isAuto = true;
								}
								TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAdvQuest, AdvQuestUI.Instance.gameObject);
							}
							// Shows the auto-play indicator to match _isAuto, which is false
							// unless the tutorial branch above set it.
							NGUITools.SetActiveChildren(AdvQuestUI.Instance._autoEffect.gameObject, _isAuto);
							PlayerManager.Instance.ResetAutoSkill();
							// Play begins here, which arms the wipe check, the appear checks and
							// CheckClear.
							_state = QuestState.kPlaying;

						} else {
							NativeDebug.LogError("Quest Start Failed : " + (_currentQuestIdx + 10001));
						}
                _startTime = Time.realtimeSinceStartup;

            }
			// Step lengths are measured between named portals, with Vector3.zero for any portal
			// not found; the third step runs from Portal_S_3 to the boss, or to the origin when
			// there is no boss.
			_stepDistance[0] = Vector3.Distance(GetObjLocalPos("Portal_S_1"), GetObjLocalPos("Portal_E_1"));
			_stepDistance[1] = Vector3.Distance(GetObjLocalPos("Portal_S_2"), GetObjLocalPos("Portal_E_2"));
			_stepDistance[2] = Vector3.Distance(GetObjLocalPos("Portal_S_3"), _boss != null ? _boss.gameObject.transform.localPosition : Vector3.zero);
			_endPortalPos[0] = GetObjLocalPos("Portal_E_1");
			_endPortalPos[1] = GetObjLocalPos("Portal_E_2");
			_endPortalPos[2] = _boss != null ? _boss.gameObject.transform.localPosition : Vector3.zero;
			// Quests with fewer steps measure their last step to the boss instead: one step runs
			// from Portal_S_1 to the boss, and two steps run from Portal_S_2 to the boss.
			if (GetAllStep() == 1) {
				_stepDistance[0] = Vector3.Distance(GetObjLocalPos("Portal_S_1"), _endPortalPos[2]);
			}
			else if (GetAllStep() == 2) {
				_stepDistance[0] = Vector3.Distance(GetObjLocalPos("Portal_S_1"), GetObjLocalPos("Portal_E_1"));
				_stepDistance[1] = Vector3.Distance(GetObjLocalPos("Portal_S_2"), _endPortalPos[2]);
			}
			GameObject camObjRes = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
			// The battle camera replaces the destroyed scene camera, and the background color is
			// restored on the camera Camera.main now returns.
			_mainCameraObj = (GameObject)Instantiate(camObjRes, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
			Camera.main.backgroundColor	= saveBGColor;
			_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();
			_playStartCameraAniName = string.Format("Battle_start_{0}", _curQuestTableData.StartCam);
			// Starting the animation through PlayCameraAni stores its name so that later calls
			// cannot interrupt it.
			this.PlayCameraAni(_playStartCameraAniName);
				Instance.AdvStart = true;
			GameObject bossCamRes = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
			// The boss camera is created once per load and kept inactive until BossAppear or
			// BossDeadCamPlay switches to it.
			_bossCam = (GameObject)Instantiate(bossCamRes, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
			_bossCam.SetActive(false);
			// Normal quests open with the start scenario, whose end leads to
			// StartBattleFromScenario; guild trials go straight to the battle-start UI.
			if (!IsGuildTrialMode) {
				AdvScenarioUI.Instance.PlayStart (AdvScenarioConditionType.kAdventureStart);
			} else {
				BattleStartUI.Instance.Show ();
			}
			IsLoadQusetComplete = true;
			// Leftover result and invasion-boss panels from an earlier run are hidden once the new
			// quest is ready.
			if (AdvQuestResultUI.Instance != null)
			{
				AdvQuestResultUI.Instance.Hide();
			}
			if (AdvQuestInvasionBossUI.Instance != null)
			{
				AdvQuestInvasionBossUI.Instance.Hide();
			}
        }
        
        public void OnNotEnoughAdventureTime() {
			AdvQuestUI.Instance.GoBack();

		}
        
        /// <summary>
        /// Replays the start camera, which PlayCameraAni allows even while it is running, then
        /// shows the battle-start UI.
        /// </summary>
        public void StartBattleFromScenario() {		
			this.PlayCameraAni(_playStartCameraAniName);
		
			BattleStartUI.Instance.Show();
		}


        /// <summary>
        /// Runs without waiting: it sets kWaitLoading, which overrides the kPlaying set by
        /// StartTutorialAdventure, and builds the marker, battle camera and boss camera. It does no
        /// monster setup, starts no camera animation and stamps no start time.
        /// </summary>
        public void TutorialQuestSceneLoadComplete() {
            GlobalTable.PreloadEffect();

			_state = QuestState.kWaitLoading;

			_mainCameraObj = Camera.main.gameObject;

			// save the old background color
			Color saveBGColor = Camera.main.backgroundColor;			
			Destroy(_mainCameraObj);

            if (CharacterManager.Instance && AdvQuestUI.Instance && PlayerManager.Instance) {

                GameObject originalEffect = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
                _moveTargetEffect = (GameObject)Instantiate(originalEffect);
                _moveTargetEffect.SetActive(false);
						_currentStep = 1;

					PlayerManager.Instance.SetAdvAutoSkill(false);
            }
			
			GameObject camObjRes = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
			_mainCameraObj = (GameObject)Instantiate(camObjRes, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
			Camera.main.backgroundColor	= saveBGColor;
			_mainCameraAni = _mainCameraObj.GetComponentInChildren<Animation>();
			
			GameObject bossCamRes = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
			_bossCam = (GameObject)Instantiate(bossCamRes, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
			_bossCam.SetActive(false);
        }


		/// <summary>
		/// Splits MaxGold 70/30 between ordinary monsters and bosses, with truncation. For example,
		/// 1000 gold, 20 monsters and 1 boss give 700 / 20 = 35 per monster and 300 per boss, and
		/// MaxGold 999 gives shares of 699 and 299.
		/// </summary>
		private void CalcMonsterGold()
		{
				int monsterGold = (int)(_curQuestTableData.MaxGold * 0.7f);		// 몬스터 전체 골드
				int bossGold = (int)(_curQuestTableData.MaxGold * 0.3f);		// 보스 전체 골드

				// The boss share is divided by the boss count, and stays whole when there is no
				// boss.
				if (_totalBossCount != 0) {
					_bossGold = bossGold / _totalBossCount;						// 한마리 보상
				} else {
					_bossGold = bossGold;
				}

				// With no ordinary monsters, the boss share becomes the full MaxGold rather than
				// 30 percent, and it is not divided by the boss count.
				if (_totalMonsterCount == 0) {
					_bossGold = _curQuestTableData.MaxGold;					// 몬스터 없이 보스만 있는 경우
				} else {
					_monsterGold = monsterGold / _totalMonsterCount;		// 한마리 보상
				}
		}

    /// <summary>
    /// Checks for a party wipe only while playing; switching to kEnd first makes the fail sequence
    /// start once.
    /// </summary>
    void Update()
    {
      // 전투 실행 중일때의 모든 캐릭터 사망 체크
			if (_state == QuestState.kPlaying && PlayerManager.Instance.IsAllHeroDead())
			{
				_state = QuestState.kEnd;

				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
				{
					// Started by name so StopCoroutine with the same string could stop it.
					StartCoroutine ("ShowAdvQuestFail");

					// 친구 캐릭터 앤드메시드 처리
					if (PlayerManager.Instance.FriendHero != null && !PlayerManager.Instance.FriendHero.IsDead)
					{
						PlayerManager.Instance.FriendHero.ChangeState(CharacterStateType.eDead);
					}
				}
			}

				// Hides the tap marker once the button has been up for more than 0.5 seconds of
				// real time.
				if (Main.Instance && !Main.Instance.onLeftButtonDown && (Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime) > 0.5f && _moveTargetEffect) {
						if (_moveTargetEffect.activeSelf) {
								_moveTargetEffect.SetActive (false);
						}
				}
    }

	/// <summary>
	/// At timeScale 0.3, the one-second wait lasts about 3.3 real seconds of slow motion with the
	/// close zoom, then the music stops, the fail UI shows and the friend hero is removed.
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
			PlayerManager.Instance.RemoveFriendHero ();
	}

		/// <summary>
		/// Returns the remaining distance to the current step's end divided by that step's length,
		/// capped at 1. For example, a 40-unit step with the player 10 units from its end gives
		/// 0.25, and standing at the start gives about 1.
		/// </summary>
		public float NextStepDistanceRatio()
		{
			if (GetAllStep() == 1) {
				_tempPortalPos = _endPortalPos[2];
			}
			else if (GetAllStep() == 2) {
				// In two-step quests, step 1 ends at the first end portal and step 2 ends at the
				// boss, which sits in slot 2 of _endPortalPos.
				if (_currentStep == 1) {
					_tempPortalPos = _endPortalPos[0];
				} else {
					_tempPortalPos = _endPortalPos[2];
				}
			}
			else if (GetAllStep() == 3) {
				_tempPortalPos = _endPortalPos[_currentStep - 1];
			}

			float ratio = Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition, _tempPortalPos) / _stepDistance[_currentStep - 1];
			if (ratio > 1f) {
				return 1f;
			}
			return ratio;
		}

			/// <summary>
			/// Returns early only when no adventure battle is running and a scenario tutorial
			/// manager exists but is not playing; otherwise the appear and boss checks run.
			/// </summary>
			void FixedUpdate()
			{
				if (!BattleManager.Instance || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kAdvQuest) {
					if (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay) {
						return;
					}
				}

			if (PlayerManager.Instance)	{
			if (PlayerManager.Instance.GetPlayCharacter()) {
					if (_appearMonsterList.Count > 0)
					{
						// The index advances only when nothing was removed, because List.Remove
						// shifts the later items down into the current slot.
						for (int i = 0; i < _appearMonsterList.Count; ) {

							if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kSightDistance)
							{
								// A sight-distance monster appears when either the player
								// character or the friend hero comes within its SightDistance.
								if (_appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, _appearMonsterList[i].transform.position)
								    || (PlayerManager.Instance.FriendHero && _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position, _appearMonsterList[i].transform.position)))
								{
									// The coroutine keeps its own reference, so removing the
									// monster from the list right after does not affect its
									// appearance.
									StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
									if (_appearMonsterList.Contains(_appearMonsterList[i])) {
										_appearMonsterList.Remove(_appearMonsterList[i]);
									}
								} else {
									++i;
								}
							}
							else if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kHideMonsterCall) // 숨어있는 몬스터 뽑아주기
							{
								// A caller monster fires when a hero is in range or when it is
								// already dead, releasing the hidden monsters of its group.
								if (_appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, _appearMonsterList[i].transform.position)
								    || (PlayerManager.Instance.FriendHero && _appearMonsterList[i].Data.SightDistance >= Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.position, _appearMonsterList[i].transform.position))
								    	|| _appearMonsterList[i].IsDead)
								{
									MonsterCharacter tempMon = _appearMonsterList[i];
									// HideMonsterAppear can remove other entries and shift
									// indices, so the caller is removed by reference afterward.
									// The caller itself only leaves the list; HideMonsterAppear
									// starts the kHide members.
									HideMonsterAppear(_appearMonsterList[i]);
									_appearMonsterList.Remove(tempMon);
								} else {
									++i;
								}
							}
							else
							{
									++i;
							}
						}
					}
				}
			}

			// 보스 등장 여부를 체크한다.
			if (!_isBossAppearPlay && _boss != null && _state == QuestState.kPlaying && PlayerManager.Instance.GetPlayCharacter() != null)
			{
				// The boss cutscene starts when the player or an active friend hero is within 15
				// units of an active boss, measured between local positions.
				if (_boss.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, _boss.gameObject.transform.localPosition) < 15.0f)
				{
						_isBossAppearPlay = true;

						SetQuestState(QuestState.kBossAppear);
				}
				else if (PlayerManager.Instance.FriendHero && PlayerManager.Instance.FriendHero.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.localPosition, _boss.gameObject.transform.localPosition) < 15.0f)
				{
					_isBossAppearPlay = true;
					
					SetQuestState(QuestState.kBossAppear);
				}
			}
		}


		/// <summary>
		/// Starts the appearance of every waiting kHide monster in the caller's group, removing
		/// each from the list with the same in-place removal loop as FixedUpdate.
		/// </summary>
		private void HideMonsterAppear(MonsterCharacter callMonster)
		{
			for (int i = 0; i < _appearMonsterList.Count; ) {
				if (_appearMonsterList [i].Data.AppearType == AppearTypeEnum.kHide && _appearMonsterList [i]._groupID == callMonster._groupID) {
					StartCoroutine (ShowHideAppearTypeMonster (_appearMonsterList [i]));
					if (_appearMonsterList.Contains(_appearMonsterList[i])) {
						_appearMonsterList.Remove(_appearMonsterList[i]);
					}
				}
				else {
					++i;
				}
			}
		}

		/// <summary>
		/// AppearDelay is in hundredths of a second, so 150 waits 1.5 seconds of scaled time. If
		/// any reference is missing, the monster is not shown, even though it has already left the
		/// appear list.
		/// </summary>
		private IEnumerator ShowHideAppearTypeMonster(MonsterCharacter mon)
		{
			if (mon != null && mon.gameObject != null && mon.Data != null && CharacterManager.Instance != null) {
				yield return new WaitForSeconds (mon.Data.AppearDelay / 100f);
			
				// Waits out the boss cutscene before registering and showing the monster.
				while (_isBossAppearPlaing) {
					yield return new WaitForSeconds (0.01f);
				}
			
				CharacterManager.Instance.AddCharacter (mon);
				mon.SetDefaultState (CharacterStateType.eShow);
		    	
				mon.gameObject.SetActive (true);
			}
		}
		
		/// <summary>
		/// 몬스터-다른몬스터 스탭 다 죽었을때만 페이드로 나타난다.
		/// </summary>
		/// <param name="otherMonster">Other monster.</param>
		public void CheckAppearMonsterWithOtherMonsterStepAllDead(MonsterCharacter otherMonster) {
			// Once no monster with the given table id and group is left alive, this releases the
			// waiting monsters whose first AppearNote names that table id and whose group matches.
			if (_appearMonsterList.Count == 0) {
				return;
			}

			if (CharacterManager.Instance.CheckLiveMonster(otherMonster._monsterTableID, otherMonster._groupID) == false) {
				for (int i = 0; i < _appearMonsterList.Count; ) {
					if (_appearMonsterList[i].Data.AppearType == AppearTypeEnum.kOtherMonsterStepAllDead
					    && _appearMonsterList[i].Data.AppearNote[0] == otherMonster._monsterTableID
					    	&& _appearMonsterList[i]._groupID == otherMonster._groupID) {
						StartCoroutine(ShowHideAppearTypeMonster(_appearMonsterList[i]));
						if (_appearMonsterList.Contains(_appearMonsterList[i])) {
							_appearMonsterList.Remove(_appearMonsterList[i]);
						}
					} else {
						++i;
					}
				}
			}
			
		}
		
			
			/// <summary>
			/// The boss counter stops at the boss total, for example at 1 in a one-boss quest,
			/// while the per-id dictionary counts every call.
			/// </summary>
			public void KillBoss(int monsterTableID) {
				
				if (_killBoss < _totalBossCount)
					_killBoss = _killBoss + 1;
					
					int count = 0;
					
					if (_killMonsterDic.TryGetValue(monsterTableID, out count)) {
						count++;
						_killMonsterDic[monsterTableID] = count;
					} else {
						_killMonsterDic.Add(monsterTableID, 1);
					}
					
			}
			
			/// <summary>
			/// Capped at the ordinary-monster total in the same way as KillBoss; named monsters are
			/// not part of that total.
			/// </summary>
			public void KillMonster(int monsterTableID)
			{
					if (_killMonster < _totalMonsterCount)
						_killMonster = _killMonster + 1;
					
					int count = 0;
					
					if (_killMonsterDic.TryGetValue(monsterTableID, out count)) {
						count++;
						_killMonsterDic[monsterTableID] = count;
					} else {
						_killMonsterDic.Add(monsterTableID, 1);
					}

			}

			public string GetQuestName() {
					// Returns an empty name before any quest row is set.
					if (_curQuestTableData == null)
							return string.Empty;

					return _curQuestTableData.Name;
			}

			public void SetPause (bool pause)
			{
				_isPause = pause;
			}
		
			/// <summary>
			/// Stopping by name first keeps only one polling coroutine, even if this is called
			/// repeatedly.
			/// </summary>
			public void StartAdvQuestUI() {
				StopCoroutine("ShowAdvQuestUIWaitCamera");
				StartCoroutine("ShowAdvQuestUIWaitCamera");
			}

			IEnumerator ShowAdvQuestUIWaitCamera()
			{
				// Polls every 0.1 seconds until the camera animation ends, then shows the quest
				// panel and its intro animation.
				while (Instance.IsPlayCameraAni()) {
					yield return new WaitForSeconds(0.1f);
				}
				if (AdvQuestUI.Instance) {
					AdvQuestUI.Instance.ShowQuestUIPanel();
					AdvQuestUI.Instance.PlayStartAni ();
				}
			}

			/// <summary>
			/// Only kBossAppear has a side effect, starting the cutscene; other states are just
			/// stored.
			/// </summary>
			public void SetQuestState(QuestState state)
			{
				_state = state;
				switch (_state)
				{
				case QuestState.kBossAppear:
					StartCoroutine("BossAppear");
					break;
				}
			}
			
			// 보스 등장 처리
			IEnumerator BossAppear()
			{
				// Raised before anything yields, so ShowHideAppearTypeMonster holds back new
				// monsters for the whole cutscene.
				_isBossAppearPlaing = true;
				AdvQuestUI.Instance._heromovejoystick.RestjoystickIndex();

				AdvQuestUI.Instance.HideQuestUI();
				AdvQuestUI.Instance.PlaceInfoHide();
				BossAppearUI.Instance.Show();
				BossAppearUI.Instance.SetBossString(_curQuestTableData.BossAppearDialogue);

				// _boss is assigned only from MonsterCharacter components during load, so this
				// cast matches what is stored.
				MonsterCharacter bossCharacter = (MonsterCharacter)_boss;
				if (bossCharacter != null)
				{
					BossAppearUI.Instance.SetBossName(bossCharacter.Data.Name);
					BossAppearUI.Instance.SetBossIcon(bossCharacter.Data.IconID);
					// The sound key is the icon id without its first two characters.
					SoundManager.Instance.PlayHeroSound (bossCharacter.Data.IconID.Remove (0, 2));	// ev
				}

				// Every character is put into wait and then hidden, so the boss can take the stage
				// alone; the friend hero is deactivated separately.
				CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
				
				CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eHide);
				if (PlayerManager.Instance.FriendHero != null && PlayerManager.Instance.FriendHero.gameObject.activeSelf) {
					PlayerManager.Instance.FriendHero.gameObject.SetActive(false);
				}

				SoundManager.Instance.PlayMusic(_curQuestTableData.BossBGM);
				
				if (_boss != null) {
					_boss.ChangeState(CharacterStateType.eShow);
					_boss.ChangeState(CharacterStateType.eWait);
					_mainCameraObj.SetActive(false);
					_bossCam.SetActive(true);
					// The boss camera is parented to the boss at its origin, so the animation
					// plays relative to where the boss stands.
					_bossCam.transform.parent = _boss.gameObject.transform;
					_bossCam.transform.localPosition = new Vector3(0, 0, 0);
					_bossCam.transform.rotation   = new Quaternion(0, 0, 0, 0);
					
					Animation camAni = _bossCam.GetComponent<Animation>();
					string aniName = "MiddleBoss_A";

					// Quest indices that are a multiple of 10 and at least 10 use a final-boss
					// animation. For example, Common 10050 gives (10050 - 10000) / 10 = 5 and
					// "FinalBoss_05"; a type other than Common, Elite or Attribute leaves the
					// index at 0.
					if (_currentQuestIdx % 10 == 0 && _currentQuestIdx / 10 > 0) {
						int bossidx = 0;

						if (_curQuestTableData.Type == (int)QuestType.Common) {
							bossidx = (_currentQuestIdx - 10000) / 10;
						} else if (_curQuestTableData.Type == (int)QuestType.Elite) {
							bossidx = (_currentQuestIdx - 20000) / 10;
						} else if (_curQuestTableData.Type == (int)QuestType.Attribute) {
							bossidx = (_currentQuestIdx - 82000) / 10;
						}

						// Two-digit indices keep only their tens digit, so 12 becomes 1 and plays
						// "FinalBoss_01".
						if (bossidx >= 10) {
							bossidx /= 10;
						}
						aniName = string.Format("FinalBoss_0{0}", bossidx);
					}
					
					camAni.Play(aniName);
					_boss.PlayAnimation("appear");

					// Characters stay hidden until the camera animation finishes, polled every
					// 0.01 seconds.
					while (camAni.IsPlaying(aniName)) {
						yield return new WaitForSeconds(0.01f);
					}
				}

				// Characters return to their states from before the cutscene, the friend hero is
				// reactivated, and then everyone is set to idle.
				CharacterManager.Instance.SetAllCharacterPrevState();
				if (PlayerManager.Instance.FriendHero != null) {
					PlayerManager.Instance.FriendHero.gameObject.SetActive(true);
				}

				_boss._bossHpBar.Show ();
				_bossCam.SetActive(false);
				_mainCameraObj.SetActive(true);
				CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
				// Switching back to kPlaying re-arms the play checks; SetQuestState starts nothing
				// for this state.
				SetQuestState(QuestState.kPlaying);
				
				AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
				AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
				AdvQuestUI.Instance.UpdateAutoPlayEffect();

				BossAppearUI.Instance.Hide();
				// Cleared last, which lets queued appear coroutines continue.
				_isBossAppearPlaing = false;
			}
		
		public void ChangeBossDeadCam() {
			StartCoroutine ("BossDeadCamPlay");
		}
        
        /// <summary>
        /// Plays the boss death shot on the boss camera with joystick movement disabled, until the
        /// boss object is inactive or destroyed.
        /// </summary>
        IEnumerator BossDeadCamPlay()
        {
            
            HeroCharacter curHero = (HeroCharacter)PlayerManager.Instance.GetPlayCharacter();
            curHero.DisableJoystickMove();
            _bossCam.SetActive(true);
            _mainCameraObj.SetActive(false);
            Animation camAni = _bossCam.GetComponent<Animation>();
            camAni.Play("MiddleBoss_Die01");
            // The Unity null checks also end the wait once the boss object has been destroyed.
            while (_boss != null && _boss.gameObject != null && _boss.gameObject.activeSelf) 
            {
                yield return new WaitForSeconds(0.01f);
            }
            _mainCameraObj.SetActive(true);
            curHero.EnableJoystickMove();
        }

        public QuestState GetQuestState() {
            return _state;
        }

        public int GetCurrentStep() {
            return _currentStep;
        }

        // 종료 확인
        public void CheckClear() {
		// A clear needs the playing state, a quest row, the final step (AdvStep) and every
		// current-step monster dead.
		if (_state != QuestState.kPlaying) {
                return;
            }
            if (_curQuestTableData == null)
            {
                return;
            }

            if (!_bQuestClear && GetCurrentStep() == _curQuestTableData.AdvStep
                && CharacterManager.Instance.AllDeadCurrentStepMonster() && _state != QuestState.kEnd) {
                _bQuestClear = true;
				_state = QuestState.kEnd;

				// Guild trials report through SendGuildTrialClear and do not call EndBattle here;
				// normal quests end the battle before SendClear.
				if (IsGuildTrialMode) {
					StopCoroutine("SendGuildTrialClear");
					StartCoroutine("SendGuildTrialClear");
				} else {
                	BattleManager.Instance.EndBattle();
                	StopCoroutine("SendClear");
                	StartCoroutine("SendClear");
				}
            }
        }

		public int GetAllStep() {
			// Returns 0 without a quest row, which matches none of the step-count branches in
			// NextStepDistanceRatio.
			if (_curQuestTableData != null) {
			return _curQuestTableData.AdvStep;
			}
			return 0;
		}

		/// <summary>
		/// Unlike SendClear, this plays the slow-motion ending and waits for the clear panel to
		/// close before scaling rewards and sending the packet.
		/// </summary>
		private IEnumerator SendGuildTrialClear()
		{
			if (MessageBoxUI.Instance.gameObject.activeSelf) {
				MessageBoxUI.Instance.OnCloseButtonClick();
			}
				AdvQuestUI.Instance.HideQuestUI();
				AdvQuestUI.Instance.StopShowTime();

				_playTime = (int)(Time.realtimeSinceStartup - _startTime);

				ChangeBossDeadCam();
				// At timeScale 0.25, the 1.3-second wait lasts about 5.2 real seconds.
				Time.timeScale = 0.25f;
				_cameraZoom = -5f;
				yield return new WaitForSeconds(1.3f);
				_cameraZoom = _tempCameraZoom;
				Time.timeScale = 1f;
				PlayerManager.Instance.GetPlayCharacter()._target = null;

				AdvQuestClearPanel.Instance.Show();
				// Polls until the player closes the clear panel.
				while (true)
				{
					if (AdvQuestClearPanel.Instance.gameObject.activeSelf == false)
						break;
					yield return new WaitForSeconds(0.01f);
				}

				SoundManager.Instance.MusicStop();

			// Exp must be scaled before the packet is built: AddExpRate saves the raw total into
			// _baseExp and replaces _getExp, and AddGoldExp turns _baseGold into _getGold.
			AddExpRate ();
			AddGoldExp ();			
			
			CPacket packet = new CPacket();
			
			_state = QuestState.kEnd;

			C2S_Guild_Trial_Clear trialClear = new C2S_Guild_Trial_Clear();

			trialClear.baseExp = _baseExp;
			trialClear.is_clear = true;
			trialClear.getExp = _getExp;
			trialClear.getGold = _getGold;
			trialClear.killBoss = _killBoss;
			trialClear.killMonster = _killMonster;
			// The party index is sent one-based, so selected party 0 goes out as 1.
			trialClear.teamNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber + 1;
			trialClear.baseExp = _baseExp;
			trialClear.baseGold = _baseGold;
			trialClear.nDeadHeroCount = PlayerManager.Instance.GetDeadHeroCount();
			trialClear.totalSecond = AdvQuestUI.Instance.GetTime;

			packet.AddBsonPacket(trialClear, PacketType.Guild_Trial_Clear);

			// Uses the waiting send, whereas SendClear uses SendPacket.
			ClientSocket.Instance.SendPacketWaitRequest(packet);
			
			// The start methods do not reset these base values, so they are zeroed here once sent.
			_baseGold = 0;
			_baseExp = 0;
		}



			/// <summary>
			/// Sends the clear first, then plays the boss death camera and slow-motion close-up,
			/// and waits for the clear panel to close.
			/// </summary>
			private IEnumerator SendClear()
			{
				if (MessageBoxUI.Instance.gameObject.activeSelf) {
					MessageBoxUI.Instance.OnCloseButtonClick();
				}
				SoundManager.Instance.MusicStop();
				
				AddExpRate ();
				AddGoldExp ();			
				
				CPacket packet = new CPacket();
				
				_state = QuestState.kEnd;
				C2S_AdvClear advClear = new C2S_AdvClear();	
				advClear.is_clear = true;
				advClear.getExp = _getExp;
				advClear.getGold = _getGold;
				advClear.killBoss = _killBoss;
				advClear.killMonster = _killMonster;
				advClear.teamNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber + 1;
				advClear.baseExp = _baseExp;
				advClear.baseGold = _baseGold;
				advClear.nDeadHeroCount = PlayerManager.Instance.GetDeadHeroCount();
				advClear.killMonsterDic = _killMonsterDic;
				advClear.shardDropCount = QuestStagePanel.Instance.advStart.shardDropCount;
				advClear.totalSecond = AdvQuestUI.Instance.GetTime;

				// The local clear index moves up by one when the played quest lies beyond it,
				// instead of being set to the quest index.
				if (questType == (int)QuestType.Common && Instance._currentQuestIdx > UserInfo.Instance.UserInfoData.adv_clear_index) {
						UserInfo.Instance.UserInfoData.adv_clear_index++;
				}
				else if (questType == QuestType.Elite && Instance._currentQuestIdx > UserInfo.Instance.UserInfoData.eliteClearIndex) {
						UserInfo.Instance.UserInfoData.eliteClearIndex++;
				}


			// Stays 0 unless an adventure tutorial is running outside a guild trial.
			advClear.tutorial_step = 0;

			// 시나리오 튜토리얼 진행 상황을 서버로 전송

			if (!IsGuildTrialMode && TutorialUI.Instance != null && TutorialUI.Instance.IsAdvQuestTutorial()) {
				advClear.tutorial_step = TutorialUI.Instance.GetSaveAdvStep();
				Debug.Log (string.Format("send advclear scenariostep: [{0}]", advClear.tutorial_step));
			}

			// Quest ids up to the NoviceThreeStar global value are flagged as tutorial quests.
			advClear.bTutorialQuest = (CurCurQuestID <= Table<GlobalTableData>.GetProperty("NoviceThreeStar").Note);

		packet.AddBsonPacket (advClear, PacketType.Adv_Clear);

				ClientSocket.Instance.SendPacket(packet);
				
				// Zeroed once the packet holds them, so the next quest's GetGold starts from
				// nothing.
				_baseGold = 0;
				_baseExp = 0;
				
				AdvQuestUI.Instance.HideQuestUI();
				AdvQuestUI.Instance.StopShowTime();

				// Stamped before the slow motion, so the cutscene is not counted.
				_playTime = (int)(Time.realtimeSinceStartup - _startTime);

				ChangeBossDeadCam();
				// A 1.3-second wait at timeScale 0.25 gives about 5.2 real seconds.
				Time.timeScale = 0.25f;
				_cameraZoom = -5f;
				yield return new WaitForSeconds(1.3f);
				_cameraZoom = _tempCameraZoom;
				Time.timeScale = 1f;
				PlayerManager.Instance.GetPlayCharacter()._target = null;

			AdvQuestClearPanel.Instance.Show();
				while (true)
				{
					if (AdvQuestClearPanel.Instance.gameObject.activeSelf == false)
						break;
					yield return new WaitForSeconds(0.01f);
				}
			}
			
			/// <summary>
			/// Fail path for a normal quest: it hides the quest UI, shows the result UI, ends the
			/// battle and adds 5 adventure points for Common quests or 10 for others, on the local
			/// user data.
			/// </summary>
			public void SendAdvQuestFail() {

				if (MessageBoxUI.Instance.gameObject.activeSelf) {
					MessageBoxUI.Instance.OnCloseButtonClick();
				}

				_playTime = (int)(Time.realtimeSinceStartup - _startTime);
				_baseGold = 0;
				_baseExp = 0;

				AdvQuestUI.Instance.HideQuestUI();
				AdvQuestUI.Instance.StopShowTime();

			if (TopInfoUI.Instance) {
				TopInfoUI.Instance.UpdateTopInfo();
			}

			// When the result was skipped from the button, the one-off shard drop count is
			// cleared.
			if ((AdvQuestResultUI.Instance != null) && AdvQuestResultUI.Instance.skipFromBtn) {		// ev5
				// 1회용 샤드드랍수 청소
				QuestStagePanel.Instance.advStart.shardDropCount = 0;
			}

				// Restores normal speed in case a slow-motion coroutine was still running.
				Time.timeScale = 1f;

				SoundManager.Instance.MusicStop();

					//QUEST FAIL
					AdvQuestUI.Instance.VIPGetExp = 0;
					IsQuestFail = true;
					PlayerManager.Instance.SetPlayerPartyOrigin();
					AdvQuestResultUI.Instance.Show();
					AdvQuestUI.Instance._tempAuto = QuestManager.Instance.IsAuto;

				BattleManager.Instance.EndBattle();

				// The quest type is read from the row for CurCurQuestID, not from
				// _curQuestTableData.
				if (Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID).Type == (int)(QuestType.Common)) {
					UserInfo.Instance.UserInfoData.adv_play_point += 5;
				} else {
					UserInfo.Instance.UserInfoData.adv_play_point += 10;
				}
				// Once the points reach the auto-charge maximum, the pending charge timer is
				// cleared. For example, 95 points plus 5 reaches a maximum of 100.
				if (UserInfo.Instance.UserInfoData.adv_play_point >= UserInfo.Instance.GetAutoChargeMaxKey()) {
					if (UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds != 0) {
						UserInfo.Instance.UserInfoData.adv_play_point_charge_time = 0;
						UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds = 0;
					}
				}
			}

			/// <summary>
			/// Clears any chosen friend hero and the selected card, then asks the server to start
			/// the trial again.
			/// </summary>
			public void GuildTrialReplay()
			{
				if (AdvFriendListUI.Instance._friendHeroInfo != null) {
						AdvFriendListUI.Instance.SetWithFriend (string.Empty);
				}
				if (HeroUIStateGuildTrial.Instance != null) {
						HeroUIStateGuildTrial.Instance.selectNoCard ();
				}
				HeroUIStateGuildTrial.Instance.Send_C2S_Guild_Trial_Start();
			}
			/// <summary>
			/// Same teardown as SendAdvQuestFail, but without the shard reset or the adventure
			/// point change.
			/// </summary>
			public void SendGuildTrialFail() {
				
				if (MessageBoxUI.Instance.gameObject.activeSelf) {
					MessageBoxUI.Instance.OnCloseButtonClick();
				}

				_playTime = (int)(Time.realtimeSinceStartup - _startTime);
				_baseGold = 0;
				_baseExp = 0;


				AdvQuestUI.Instance.HideQuestUI();
				AdvQuestUI.Instance.StopShowTime();
				
				if (TopInfoUI.Instance) {
					TopInfoUI.Instance.UpdateTopInfo();
				}

				Time.timeScale = 1f;
				
				SoundManager.Instance.MusicStop();
				
				//QUEST FAIL
				AdvQuestUI.Instance.VIPGetExp = 0;
				IsQuestFail = true;
					
				PlayerManager.Instance.SetPlayerPartyOrigin();
				
				AdvQuestResultUI.Instance.Show();
				AdvQuestUI.Instance._tempAuto = QuestManager.Instance.IsAuto;

				BattleManager.Instance.EndBattle();
			}

			public void SetCurQuestTableData()
			{
				// Fills the quest row from the lobby's last played index only when no row is set.
				if (QuestLobbyUI.Instance.LastPlayIndex > 0 && _curQuestTableData == null) {
					_curQuestTableData = Table<QuestTableData>.GetProperty(QuestLobbyUI.Instance.LastPlayIndex);
				}
			}

			public void SetCurQuestTableDataWipeOut()
			{
				// Reloads the row for CurCurQuestID, replacing any current row.
				_curQuestTableData = Table<QuestTableData>.GetProperty(CurCurQuestID);
			}
		/// <summary>
		/// GameObject.Find only returns active objects, so an inactive or missing object yields
		/// Vector3.zero.
		/// </summary>
		private Vector3 GetObjLocalPos(string objName)
		{
			GameObject obj = GameObject.Find(objName);
			return obj != null ? obj.transform.localPosition : Vector3.zero;
		}
		/// <summary>
		/// Three slots, indexed by step minus one; the last slot holds the boss position.
		/// </summary>
		private float[] _stepDistance = new float[3];
		private Vector3[] _endPortalPos = new Vector3[3];
		/// <summary>
		/// Moves the player to the tapped ground point and shows the marker there.
		/// </summary>
		public void MovePlayerCharacter()
		{
			RaycastHit floorHit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			Physics.Raycast(ray, out floorHit);
			
			// A missed raycast leaves floorHit at its default, whose point is Vector3.zero, so
			// this test skips misses; a real hit exactly at the world origin is skipped as well.
			if (floorHit.point != Vector3.zero) {
				// Only taps on non-character colliders count as ground.
				if (floorHit.collider.GetComponent<Character>() == null)
				{
					PlayerManager.Instance.GetPlayCharacter().MoveToPoint(floorHit.point);
					PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);
					PlayerManager.Instance.GetPlayCharacter()._target = null;
					if (_moveTargetEffect) {
						_moveTargetEffect.SetActive(true);
						_moveTargetEffect.transform.position = floorHit.point;
					}
				}
			}
		}
		
		/// <summary>
		/// Advances only while playing: it removes the finished step's monsters, raises the step,
		/// switches music on steps 2 and 3, enables the new step's monsters and walks the player to
		/// that step's start portal.
		/// </summary>
		public void NextPosition() {
            if (_state == QuestState.kPlaying) {
                // Frees assets left by the removed step's monsters.
                Resources.UnloadUnusedAssets();
                CharacterManager.Instance.RemoveStepMonster(_currentStep);
                ++_currentStep;

                if (_currentStep == 2)
                {
                    SoundManager.Instance.PlayMusic(_curQuestTableData.Step2BGM);
                }
                if (_currentStep == 3)
                {
                    SoundManager.Instance.PlayMusic(_curQuestTableData.Step3BGM);
                }

								CharacterManager.Instance.EnableStepMonster(_currentStep, true);

								// The portal is found by name, for example "Portal_S_2" for step
								// 2; without it the player is not moved and leftover coins are not
								// broken.
								GameObject portalStartObj = GameObject.Find("Portal_S_" + _currentStep);
								if (portalStartObj != null) {
									PlayerManager.Instance.GetPlayCharacter().MoveStop();
									PlayerManager.Instance.GetPlayCharacter()._target = null;
									PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eWait);

									_nextMovePos = portalStartObj.transform.localPosition;

													PlayerManager.Instance.GetPlayCharacter().MoveSet(_nextMovePos);
													PlayerManager.Instance.ResetCharacterPos();	// ev5

													StartCoroutine ("WaitNextPosition");
		
												// Breaks every remaining coin at once so the
												// previous step's gold is not left behind.
												for (int i = 0; i < _coinList.Count; ++i) {
														if (_coinList [i] != null) {
																_coinList [i].GetGoldImmediate ();			// 즉시 꺠트리기!!
														}
												}
								}
							}
					}

			/// <summary>
			/// Re-issues the move every 0.01 seconds until the player is within one unit of the
			/// portal, then sets idle and resumes the adventure tutorial UI.
			/// </summary>
			IEnumerator WaitNextPosition() {
					while (Vector3.Distance (_nextMovePos, PlayerManager.Instance.GetPlayCharacter().transform.localPosition) > 1.0f) {

							PlayerManager.Instance.GetPlayCharacter().MoveSet(_nextMovePos);
							
							PlayerManager.Instance.ResetCharacterPos();	// ev5

						yield return new WaitForSeconds (0.01f);
					}

				PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eIdle);


						if (!IsGuildTrialMode && TutorialUI.Instance != null && AdvQuestUI.Instance != null) {
							TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAdvQuest, AdvQuestUI.Instance.gameObject);
						}
			}
        
        /// <summary>
        /// Handles held-button input during adventure battles outside the boss cutscene, then
        /// places the follow camera.
        /// </summary>
        private void LateUpdate()
        {

				if (BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType () != BattleTypeEnum.kAdvQuest) {
						return;
				}

            if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest) {
                  if (Main.Instance.onLeftButtonDown && _state != QuestState.kBossAppear) {

                    Character player = PlayerManager.Instance.GetPlayCharacter();

								if (player == null) {
									return;
								}

                    // Input is ignored while the player is waiting, using a skill, dead, stunned,
                    // knocked back or moving back.
                    if (player._currentState.StateType != CharacterStateType.eWait 
                        && player._currentState.StateType != CharacterStateType.eSkill
                        && player._currentState.StateType != CharacterStateType.eDead
                        && player._currentState.StateType != CharacterStateType.eStun
                        && player._currentState.StateType != CharacterStateType.eKnockBack
                        && player._currentState.StateType != CharacterStateType.eMoveBack){

												RaycastHit floorHit;
												Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				
												Physics.Raycast (ray, out floorHit);
				
												// In joystick mode a tap only retargets to an enemy;
												// otherwise a ground tap moves the player and an
												// enemy tap attacks it. In both modes, taps within
												// 0.3 units of the player are ignored.
												if (floorHit.collider != null) {
														Character target = floorHit.collider.GetComponent<Character> ();

														if (GameOptionsUI.Instance.IsJoystick) {
																if (floorHit.point != Vector3.zero && Vector3.Distance (PlayerManager.Instance.GetPlayCharacter().transform.localPosition, floorHit.point) > 0.3f) {
																		if (target != null && target._isEnemy && PlayerManager.Instance.GetPlayCharacter()._target != target) {
																				PlayerManager.Instance.GetPlayCharacter()._target = target;
																		}
															}
												} else {
														if (floorHit.point != Vector3.zero && Vector3.Distance (PlayerManager.Instance.GetPlayCharacter().transform.localPosition, floorHit.point) > 0.3f) {

																if (target == null) {
																		PlayerManager.Instance.GetPlayCharacter().MoveToPoint (floorHit.point);
																		PlayerManager.Instance.GetPlayCharacter().ChangeState (CharacterStateType.eMove);
																		PlayerManager.Instance.GetPlayCharacter()._target = null;
																		if (_moveTargetEffect) {
																				_moveTargetEffect.SetActive (true);
																				_moveTargetEffect.transform.position = floorHit.point;
																		}
																} else if (target != null && target._isEnemy) {
																		PlayerManager.Instance.GetPlayCharacter()._target = target;
																		PlayerManager.Instance.GetPlayCharacter().ChangeState (CharacterStateType.eAttack);
																}
													}
												}
										}

                    
                }
            }
            
            }
            // Places the camera from the player's position plus a rotated offset. With yaw 0,
            // pitch 20 and zoom -15, the offset (0, -0.5, -15) becomes about (0, 4.66, -14.27),
            // and the extra 1 on y puts the camera about 5.66 above and 14.27 behind the player.
            if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && _state != QuestState.kBossAppear) {
							if (_mainCameraObj) {
                		Quaternion offsetRotation = Quaternion.Euler(_cameraY,_cameraX, 0);
                		Vector3 offsetPosition = offsetRotation * new Vector3(0, - 0.5f, _cameraZoom) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
                		offsetPosition.y += 1;
						_mainCameraObj.transform.rotation = offsetRotation;
						_mainCameraObj.transform.position = offsetPosition;
							}
            }
        }


        public void AddCoin(InstantCoin coin)
        {
            _coinList.Add(coin);
        }

        public void AddTreasureBox(GameObject treasurebox)
        {
        }

    /// <summary>
    /// Adds to the multiplier: after the reset to 1, SetExpRate(0.2) leaves 1.2.
    /// </summary>
    public void SetExpRate(float rate) {
        _expRate += rate;
    }

    public void SetGoldRate(float rate) {
        _goldRate += rate;
    }

    /// <summary>
    /// Truncates the scaled gold, so base 500 at rate 1.2 gives 600, and 333 at 1.5 gives 499.
    /// </summary>
    private void AddGoldExp() {
        _getGold = (int)(_baseGold * _goldRate.Get());
    }

    /// <summary>
    /// Heroes already got the raw exp in GetExp, so only the difference is added here. For example,
    /// raw 1000 at rate 1.5 gives 1500 and adds 500, and with potion rate 2 it gives 3000 and adds
    /// 2000. A second call would scale the already scaled total.
    /// </summary>
    public void AddExpRate() {
        _baseExp = _getExp;
        // Whatever the control scheme, the rate and an active exp potion apply once, on the total.
        if (HeroUIStateAdv.Instance != null && 0f < HeroUIStateAdv.Instance.ExpPotionRate.Get())
        {
            int totalExp = (int)(_getExp * (float)_expRate * HeroUIStateAdv.Instance.ExpPotionRate.Get());
            PlayerManager.Instance.AddExp(totalExp - _getExp, UserInfo.Instance.UserInfoData.accountInfo.level);
            _getExp = totalExp;
        }
        else
        {
            int totalExp = (int)(_getExp * (float)_expRate);
            PlayerManager.Instance.AddExp(totalExp - _getExp, UserInfo.Instance.UserInfoData.accountInfo.level);
            _getExp = totalExp;

        }
    }
    
    /// <summary>
    /// Accumulates the unscaled gold and shows that running total in the quest UI.
    /// </summary>
    public void GetGold(int gold)
    {
        _baseGold += gold;
        if (AdvQuestUI.Instance) {
            AdvQuestUI.Instance.SetGetGold(_baseGold);
        }
    }
    
    /// <summary>
    /// Heroes get the raw exp at once; rate and potion bonuses are added later by AddExpRate.
    /// </summary>
    public void GetExp(int exp) {
        _getExp += exp;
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
    /// Expresses the boss share in ordinary monster shares, truncated; for example 300 / 35 gives
    /// 8. A zero monster share returns 0.
    /// </summary>
    public int GetBossGoldCount()
    {
        if (_monsterGold == 0) {
            return 0;
        }
        return _bossGold / _monsterGold;
    }

	private void StopAdvCancelTutorial()
	{
		AdvQuestUI.Instance.StopAdvCancelTutorial();
	}

		public Character GetBoss()
		{
			return _boss;
		}

        /// <summary>
        /// Durations over 3600 seconds are shown as hh:mm:ss, so 3725 gives "01:02:05". Shorter
        /// ones are shown as mm:ss, so 125 gives "02:05" and exactly 3600 gives "60:00".
        /// </summary>
        public string QuestShowTime(int totalSec) {
            if (totalSec > 3600)
            {
							int hSec = totalSec / 3600;
							int mSec = (totalSec - 3600 * hSec) / 60;
							int sSec = (totalSec - (3600 * hSec)) % 60;
                timeSpan = hSec.ToString().PadLeft(2, '0') + ":" + mSec.ToString().PadLeft(2, '0') + ":" + sSec.ToString().PadLeft(2, '0');
            }
            else
            {
                int mSec = totalSec / 60;
                int sSec = (totalSec - 60 * mSec) % 60;
                timeSpan = mSec.ToString().PadLeft(2, '0') + ":" + sSec.ToString().PadLeft(2, '0');
            }
						return timeSpan;
        }

		public QuestType questType {
			get { return questtype; }
			set { questtype = value; }
		}

		/// <summary>
		/// Combines stage and slot with the type's base. For example, a Common quest at stage 2,
		/// slot 3 gives 20 + 10001 + 3 = 10024; any other type leaves the id unchanged.
		/// </summary>
		public void SetCurQuestID(int stageID, int advID) {

			switch(questType)
			{
			case QuestType.Common:
				curCurQuestID = stageID * 10 + 10001 + advID;
				break;

			case QuestType.Elite:
				curCurQuestID = stageID * 10 + 20001 + advID;
				break;

			case QuestType.Attribute:
				curCurQuestID = stageID * 10 + 82001 + advID;
				break;
			}
		}

		/// <summary>
		/// Copies star level and wipe-out count from the stored quest info and loads its row; if
		/// the info is absent, nothing changes.
		/// </summary>
		public void SetCurQuestInfo () {

			if (UserInfo.Instance.UserInfoData.questInfos != null) {
				QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo (CurCurQuestID);
				if (questInfo != null) {
					curStartLevel = questInfo.starLevels;
					curWipeOutTimes = questInfo.wipeOutTimes;
					_curQuestTableData = Table<QuestTableData>.GetProperty (CurCurQuestID);
				}


			}

		}

		public int CurStarLevel {
			get { return curStartLevel; }
		}

		public int CurWipeOutTimes {
			get { return curWipeOutTimes; }
		}

		/// <summary>
		/// Writes the new wipe-out count into the stored quest info; the cached curWipeOutTimes
		/// updates only on the next SetCurQuestInfo.
		/// </summary>
		public void SyncQuestInfo (int syncData) {


			QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo (CurCurQuestID);
			questInfo.wipeOutTimes = syncData;


		} 

		public int CurCurQuestID {
			get { return curCurQuestID; }
			set { curCurQuestID = value; }
		}

		/// <summary>
		/// Counts unequipped items that go in the bag. Items use a strict limit and heroes an
		/// inclusive one: 99 items plus 1 against a capacity of 100 fails, while 49 heroes plus 1
		/// against 50 passes.
		/// </summary>
		public bool EnoughItemCntInBag(int leftBagCnt = 1, int leftHeroCnt = 1)
		{
			int ownItemCount = 0;

			foreach (var item in ItemInven.Instance.InfoLilsts) {
				ItemInfo info = item.Value;
				if (info.tableData.CheckInBag () == false) {
					continue;
				}
				if( 0 < info.equipCharacter) {
					continue;
				}
				ownItemCount++;
			} // foreach item

			int ownHeroCount = HeroInven.Instance.InfoLists.Count;
			int invenHeroCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;
			int invenItemCount = UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount;
			return ((ownItemCount + leftBagCnt < invenItemCount) && (ownHeroCount + leftHeroCnt <= invenHeroCount));
		}

		/// <summary>
		/// True only while the quest is in kPlaying.
		/// </summary>
		public bool CheckIsPlaying()
		{
			return _state == QuestState.kPlaying;
		}
		#endregion
}
