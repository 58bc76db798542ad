/*
 * Runs a tutorial overlay driven by the tutorial table. It tracks which table rows are still
 * pending, picks the row that fits the screen the game reports, and shows that row as a dialogue
 * box, a highlighted button, a move marker or a monster marker. Screens call Play(ui, obj),
 * CheckTutorial chooses _activeTutorialData from _scenarioStep and _curSetp, and Play then starts
 * the coroutine for the row's ShapeType. A click, or a row with no action, calls NextTutorial,
 * which either plays the linked row or reports the finished scenario to the server. The reply in
 * Recv_S2C_TutorialUI rebuilds the step table from the new progress and replays the saved screen,
 * and _isPlaying and _isPlayContinue guard against re-entry throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only one instance is kept, in Instance; Awake destroys any further copy, and it also destroys
/// the object when the socket reports that the tutorial is off.
/// </summary>
public class TutorialUI : MonoBehaviour
{
	/// <summary>
	/// Screen identifiers passed to Play and compared with each row's StartConditionUI.
	/// kHeroAppearEnd acts as a wildcard: Play replaces it with the active row's own start UI so
	/// that the row's condition matches.
	/// </summary>
	public enum StartUIEnum
	{
		kUnknown = 0,
		kAdvFriendListUI,
		kAdvQuest,
		kAdvQuestResultFail,
		kAdvQuestResultSuccess,
		kHeroUI,
		kPvpModeUI,
		kPvpTeamUI,
		kQuestLobby,
		kStateAdv,
		kStateEvolution,
		kTownBattleLobbyUI,
		kTownBattleResult,
		kTownBattleUI,
		kTownCastleInfoUI,
		kTownGateInfoUI,
		kTownLobbyUI,
		kTownObjectInfoUI,
		kTownObjectUpgradeUI,
		kTownPlacementUI,
		kTownBattleDailyListUI,
		kMessageBoxUI,
		kStateUP,
		kStateMix,
		kCommonUI,
		kQuestResultPanel,
		kEquipUp,
		kShard,
		kQuestFailPanel,
		kQuestClear,
		kStateEquip,
		kQuest,
		kEquipMix,
		kPvpArenaUI,		//33
		kHeroSkillUpgradeUI,
		kAchievementUI, // 35
		kPictureBookUI,
		kMailUI,
		kFriendUI,
		kStateInfo,
		kGuardianInfoUI,
		kCommonUI_ItemInfo,
		kUnLock,
		kStarAppear1,
		kStarAppear2,
		kItemMakeResultSuccess,
		kAccountLevelUP,
		kChallengeUI,	// 47
		kGameOptionUI,
		kTownBattleModeUI,
		kShopUI,
		kMagicTrialUI,
		kMagicTrialUIPlaying,
		kMagicTrialUIStayRoom,
		kMagicTrialUINextRoom,
		kMagicTrialUILastRoom,
		kMagicTrialUIBossAppear,
		kTownBattleplunder,		// 57
		kTownBattlePveInfo,
		kHeroAppearEnd,
		kHeroStateUPEnd, 
		kHeroSpecializeUI,
		kHeroSpecializeUPUI,
		kGuildLobbyUI,
		kMagicTrialMoveEndUI, //64
		kAdvPlayUI,
		kActivityUI,
		kChapterUI,
		kHeritUI,
		kTownInfoUI,
		kDrawUI,		// 70
		KBattleResources,
		KknightDuelRankUI,
		KJapanDrawUI,
		kTopinfor,
		kStateUpstar
	};

	/// <summary>
	/// How a row is shown. Play starts DisplayDialogue for kDialogue, ButtonPointer for kButton,
	/// both of them for kDiaglogueWithButton, MovePointer for kMove, AttackMonster for kMonster and
	/// SlayGroupMonster for kGroupMonster, while kNoAction advances at once through NextTutorial.
	/// </summary>
	public enum ShapeEnum
	{
		kUnknown = 0,
		kDialogue,
		kButton,
		kMove,
		kMonster,
		kGroupMonster,
		kNoAction,
		kTouchObject,
		kDiaglogueWithButton,
	};

	/// <summary>
	/// Copied into _curActionEvent while a button row waits. ClickButton sets _isAdvQuestPlay for
	/// kAdvanture and _isAdvFailPlay for kAdvantureFailSet.
	/// </summary>
	public enum TutorialActionEventEnum
	{
		kNone,
		kHeroMix,
		kAdvanture,
		kAdvantureFailSet,
		kMakeItem,
	};

	/// <summary>
	/// _state holds this value when no scenario is running. Recv_S2C_TutorialUI treats it as the
	/// cue to move to the scenario after _saveState.
	/// </summary>
	const int kUnknownScenario = -1;

	/// <summary>
	/// Row SpecialType values: 0 is an ordinary step, 1 opens a scenario and can be jumped to when
	/// the screen matches, and 3 makes CheckTutorial stop and makes the server reply return before
	/// replaying.
	/// </summary>
	const int Scenario_SpecialType_None = 0;
	const int Scenario_SpecialType_TutorialStart = 1;
	const int Scenario_SpecialType_SkipScenario = 3;

	public static TutorialUI Instance;	// 튜토리얼
	/// <summary>
	/// One entry per table row, in DataList order. 0 means the row is done or skipped, and any
	/// other value is the row ID still pending.
	/// </summary>
	public int[] _scenarioStep;
	/// <summary>
	/// Scenario of the last table row. Both Play overloads refuse to run once the login progress is
	/// above it.
	/// </summary>
	public int _lastScenario;
	/// <summary>
	/// When this is set and ChaoticTutorialData is non-null, CheckTutorial uses that row instead of
	/// the table. Send_C2S_TutorialUI then clears the flag and sends nothing.
	/// </summary>
	[HideInInspector] public bool IsChaoticTutorial = false;
	public TutorialTableData _activeTutorialData;		// 처리할 튜토리얼

	TutorialTableData m_ChaoticTutorialData;
	public TutorialTableData ChaoticTutorialData
	{
		get { return m_ChaoticTutorialData; }
		// Assigning through the property also clears _isPlaying and _isPlayContinue, so Play's
		// reset to null at the end of a chaotic step drops both locks.
		set
		{
			_isPlaying = false;
			_isPlayContinue = false;
			m_ChaoticTutorialData = value;
		}
	}

	TutorialTableData _beforeTutorialData;		// 이전에 처리했던 튜토리얼
	StartUIEnum _activeUI = StartUIEnum.kUnknown;	// 활성화된 UI
	GameObject _activeUIObj;		// 활성화된 UI 오브젝트

	/// <summary>
	/// Screen and object to replay with Play(ui, obj) once the server answers a progress packet.
	/// </summary>
	StartUIEnum _saveUI;
	GameObject _saveObj;
	/// <summary>
	/// Screen that was active before the current one. It is restored into _activeUI and the save
	/// fields when the row has BackPrevStep set.
	/// </summary>
	StartUIEnum _prevMsgUI;
	GameObject _prevMsgObj;
	/// <summary>
	/// Scenario number sent in the last progress packet. The reply adds one to it when _state has
	/// been reset in the meantime.
	/// </summary>
	int _saveState = -1;

	public UISprite _backSprite;			// 뒤에 가리는 검은 Panel
	public UISprite _spriteBgDialog;		// 가운데 대화박스
	public bool _isCheckTutorialPlay;

	bool _pauseState = false;
	public bool IsPause
	{
		get { return _pauseState; }
	}

	/// <summary>
	/// Scenario currently running, or kUnknownScenario. Play sets it when the overlay is first
	/// shown, and Hide and NextTutorial reset it.
	/// </summary>
	int _state;
	public int State
	{
		get { return _state; }
	}

	/// <summary>
	/// Index into _scenarioStep of the row being worked on. Every entry before it is expected to be
	/// 0.
	/// </summary>
	int _curSetp;

	Camera _worldCam = null;
	Camera _guiCam = null;

	public Transform _topInfoUI;
	public Transform _buttonArrow;

	/// <summary>
	/// Cleared when a progress packet is sent and set when the reply arrives; WaitUntilRecvData
	/// polls it.
	/// </summary>
	bool _isUpdate;
	public GameObject _layerObjectRoot;
	/// <summary>
	/// Copy of the target button made under _layerObjectRoot so that it draws above the dark panel.
	/// RecoveryObject destroys it.
	/// </summary>
	GameObject _layerObject;

	/// <summary>
	/// Objects registered through AddTutorialObject. MovePointer and TouchObject look up the move
	/// target here by monster table ID.
	/// </summary>
	List<TutorialObject> _tutorialObjs = new List<TutorialObject>();

	S2C_Tutorial _prTutorialUI;
	/// <summary>
	/// UI objects hidden for the current row. RecoveryObject re-enables or forgets them according
	/// to HoldDisableUI.
	/// </summary>
	List<GameObject> _disableObj = new List<GameObject>();
	bool _bFirstPlay = true;

	bool _isTutorialAdv = false;
	public bool IsTutorialAdv { get { return _isTutorialAdv; } }

	public bool _isAdvQuestPlay;
	public bool _isAdvFailPlay;

	TutorialActionEventEnum _curActionEvent;
	public TutorialActionEventEnum ActionEvent { get { return _curActionEvent; } }

	#region Dialogue
	public GameObject _dialogueRoot;		// 대화 UI Root

	public UISprite _npcImage_Left;		///< 대화자 왼쪽 이미지
	public UILabel _npcNameLabel_Left;		///< 대화자 왼쪽 이름

	public UISprite _npcImage_Right;	///< 대화자 오른쪽 이미지
	public UILabel _npcNameLabel_Right;	///< 대화자 오른쪽 이름

	public UISprite _nextSprite;
	public UILabel _npcTextLabel_Left;		///< 대화자 왼쪽 텍스트
	public UILabel _npcTextLabel_Right;		///< 대화자 오른쪽 텍스트

	int _dialogueIdx;						///< 대화진행을 위한 변수
	DialogueTableData _dialogueData;

	/// <summary>
	/// True while a dialogue line is being set up. ClickDialogue then only finishes the typewriter
	/// instead of advancing the dialogue.
	/// </summary>
	bool _preventDialogueClick = false;		///< 대화중 클릭시 나타는 에러 방지
	TypewriterEffect _typeWriter;			///< 타이핑 관련 Class
	#endregion

	#region Button
	public GameObject ButtonPanel;
	public GameObject _buttonRoot;			// 버튼 상단 Panel
	public BoxCollider _buttonCollider;		// 버튼의 Collider
	public UISprite OutLineSprite;			// 버튼 다이야로그와 함께 보여질때 하이라이트 상단스프라이트

	public UIButtonMessage _buttonMsg;
	/// <summary>
	/// Click handlers of the real button, found by ButtonPointer and fired by ClickButton, tried in
	/// this order: UIButton, then the UIButtonMessage array, then UIToggle.
	/// </summary>
	UIButton _targetBtn;
	UIButtonMessage[] _targetBtnMsg;
	UIToggle _targetToggle;
	#endregion

	#region Move
	public GameObject _moveRoot;		// MOVE 표시
	#endregion

	#region Monster
	public GameObject _MonsterRoot;		// 몬스터 굵은 원
	#endregion

	bool _isPlaying = false;		// 실행중(모든 방해요소 잠금) - Show & Hide 로 방지
	public bool IsPlaying { get { return _isPlaying; } }

	bool _isPlayContinue = false;		// 다이얼로그가 클릭되었을때 또 다시 실행되지 않도록
	public bool IsPlayContinue { get { return _isPlayContinue; } }

	void Awake()
	{
		// A second copy removes itself so that the static Instance keeps pointing at the first
		// one.
		if (null != Instance)
		{
			Destroy(gameObject);
			return;
		}

		if (null != ClientSocket.Instance && false == ClientSocket.Instance._isTutorial)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;

		_isUpdate = false;

		// Saved progress from login. Rows whose scenario is below it count as already done.
		long curState = ClientSocket.Instance._loginResult.tutorial;
		int len = 0;
		_curSetp = 0;
		#region TutorialTableData
		len = Table<TutorialTableData>.DataList.Length;
		// Reads the last row, so an empty table would throw here.
		_lastScenario = Table<TutorialTableData>.DataList[len - 1].Scenario;
		
		_scenarioStep = new int[len];

		// Marks finished rows with 0 and leaves the cursor just past the last of them. For
		// example, with row scenarios 1,1,2,2,3 and progress 2, the entries become 0,0,id,id,id
		// and _curSetp becomes 2.
		for (int i = 0; i < len; ++i)
		{
			if (Table<TutorialTableData>.DataList[i].Scenario < curState)
			{
				_scenarioStep[i] = 0;
				_curSetp = i + 1;
			}
			else
				_scenarioStep[i] = Table<TutorialTableData>.DataList[i].ID;
		}

		#endregion

		#region camera init
		// for react camera
		Camera cam;
		// The world camera is found by its name. ButtonPointer and MovePointer use it to map
		// positions from other cameras into overlay space.
		for (int i = 0; i < Camera.allCameras.Length; ++i)
		{
			cam = Camera.allCameras[i];
			if(null != cam)
			{
				if(cam.name == "UI Camera1") // world camera
				{
					_worldCam = cam;
					break;
				}
			}
		}
		#endregion

		// Starts hidden and then listens for the server's tutorial replies. The handler is
		// registered only after Instance has been assigned.
		Hide();
		PacketManager.Instance.AddPacket(PacketType.Tutorial, new EventHandler(Recv_S2C_TutorialUI));
	}

	void Start()
	{
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		// Hide also resets the running scenario, so a later Play recomputes _state when it shows
		// the overlay.
		_state = kUnknownScenario;

		BattlePause(false);

		if (gameObject.activeSelf)
			gameObject.SetActive(false);

		// Frees all characters from the wait state outside raids, and puts a town battle back into
		// play.
		if (BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kRaid)
		{
			CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);

			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
				TownBattleManager.Instance.State = TownBattleState.kPlaying;
		}
	}

	public bool Play(StartUIEnum ui, GameObject obj)
	{
		// No table tutorial runs while a scenario tutorial is playing, or once the progress is
		// past the final scenario.
		if ((null != ScenarioTutorialManager.Instance) && ScenarioTutorialManager.Instance._isScenarioTutorialPlay) return false;
		if (ClientSocket.Instance._loginResult.tutorial > _lastScenario) return false;

		// Returns true while a step is already running, so callers treat the request as handled
		// without restarting it.
		if (true == _isPlaying)
			return true;

		_saveUI = ui;
		_saveObj = obj;

		// Only a known screen with a live object takes over as the active screen. The previous
		// active screen is kept for rows that use BackPrevStep.
		if (ui != StartUIEnum.kUnknown && obj != null)
		{
			_prevMsgUI = _activeUI;
			if (null != _activeUIObj)
				_prevMsgObj = _activeUIObj;

			_activeUI = ui;
			_activeUIObj = obj;

			return Play();
		}

		return false;
	}

	void PlayOk()
	{
		Play();
	}

	/// <summary>
	/// Clears Instance before destroying the object so that later checks of Instance see no
	/// tutorial.
	/// </summary>
	void Skip()
	{
		Instance = null;
		Destroy(gameObject);
	}

	public bool Play()
	{
		// When no screen is active, the method does nothing and still returns true.
		if (_activeUI != StartUIEnum.kUnknown)
		{
			if (ClientSocket.Instance._loginResult.tutorial > _lastScenario) return false;
			// 튜토리얼 실행
			#region Table Tutorial
			if (CheckTutorial() == true)
			{
				//> 튜토리얼 시나리오 1일 경우스텝이 1 일 때만 튜토리얼 실행 되도록 예외 처리
				if (_activeTutorialData != null && _activeTutorialData.ID == 300101 && !_isCheckTutorialPlay)
				{
						// The row with this ID is held back until _isCheckTutorialPlay is set.
						// OnPlayTutorialCheck sets the flag through Tutorial_Start and re-enters
						// Play, so the row then passes this gate.
						OnPlayTutorialCheck();
						return true;
				}
				//<

				if (_activeUI == StartUIEnum.kHeroAppearEnd)
				{
					// Makes the wildcard screen match whatever screen the chosen row expects.
					_activeUI = _activeTutorialData.StartConditionUI;
				}

				// 조건 성립
				if (_activeTutorialData.StartConditionUI == _activeUI)
				{
					// A non-zero RequestMessageID also shows a request message. NextTutorial and
					// NextScenarioGrop hide it again.
					if (_activeTutorialData.RequestMessageID != 0)
					{
						var requestMessage = RequestMessageTable.GetProperty(_activeTutorialData.RequestMessageID);
						if (requestMessage != null)
							RequestMessageUI.Instance.Show(requestMessage);
					}

					// 필수 레벨 및 퀘스트 아이디
					if (0 < _activeTutorialData.StartConditionLevel)
					{
						// If the account level or the required quest is missing, the overlay is
						// hidden and the row stays pending for a later Play.
						if (UserInfo.Instance.UserInfoData.accountInfo.level < _activeTutorialData.StartConditionLevel)
						{
							Hide();
							return false;
						}
					}
					if (0 < _activeTutorialData.StartConditionQuest)
					{
						QuestInfo questinfo = UserInfo.Instance.UserInfoData.GetQuestInfo(_activeTutorialData.StartConditionQuest);
						if (null == questinfo)
						{
							Hide();
							return false;
						}
					}
					// Locks further starts until the row's coroutine or click releases the locks
					// through NextTutorial.
					_isPlaying = true;
					_isPlayContinue = true;

					_isTutorialAdv = false;

					if (0 < _activeTutorialData.AdventureID &&
						0 < _activeTutorialData.AdventureStep &&
						QuestManager.Instance != null)
					{
						// An adventure row runs only on its own quest and quest step.
						// _isTutorialAdv then tells NextScenarioGrop to release the battle pause.
						if (_activeTutorialData.AdventureID != QuestManager.Instance._currentQuestIdx ||
							_activeTutorialData.AdventureStep != QuestManager.Instance.GetCurrentStep())
						{
							Hide();
							return false;
						}

						_isTutorialAdv = true;
					}

					// UI active
					if (gameObject.activeSelf == false)
					{
						// On the first show every shape root is switched off, so that only the
						// coroutine started below turns on its own piece.
						Show();

						_dialogueRoot.SetActive(false);
						ButtonPanel.SetActive(false);
						_buttonRoot.SetActive(false);
						_moveRoot.SetActive(false);
						_MonsterRoot.SetActive(false);	// 가능하면 몬스터 다른 곳으로 전시

						// _state is set only when the overlay was hidden. Rows that follow within
						// one scenario keep the scenario number set by the first row.
						_state = _activeTutorialData.Scenario;
					}

					// Restores what the previous row hid and drops its button copy before the new
					// row hides anything.
					RecoveryObject();

					if (null != _backSprite)
					{
						if (_activeTutorialData.BlindPanel)
						{
							_backSprite.enabled = true;
						}
						else
						{
							_backSprite.enabled = false;
						}
					}

					// Characters wait while the tutorial is shown, and Hide returns them to idle.
					if (BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kRaid)
						CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);

					// Shape Type
					if (_activeTutorialData.ShapeType == ShapeEnum.kDialogue)
					{
						// The coroutines are started by name so that StopCoroutine with the same
						// name can end an earlier run of the same shape before a new one begins.
						StopCoroutine("DisplayDialogue");
						StartCoroutine("DisplayDialogue", _activeTutorialData.DialogueID);
					}
					else if (_activeTutorialData.ShapeType == ShapeEnum.kButton)
					{
						StopCoroutine("ButtonPointer");
						StartCoroutine("ButtonPointer");
					}
					else if (_activeTutorialData.ShapeType == ShapeEnum.kDiaglogueWithButton)
					{
						StopCoroutine("DisplayDialogue");
						StartCoroutine("DisplayDialogue", _activeTutorialData.DialogueID);
						StopCoroutine("ButtonPointer");
						StartCoroutine("ButtonPointer");
					}
					else if (_activeTutorialData.ShapeType == ShapeEnum.kMove)
					{
						StopCoroutine("MovePointer");
						StartCoroutine("MovePointer");
					}
					else if (_activeTutorialData.ShapeType == ShapeEnum.kMonster)
					{
						StopCoroutine("AttackMonster");
						StartCoroutine("AttackMonster");
					}
					else if (_activeTutorialData.ShapeType == ShapeEnum.kGroupMonster)
					{
						StopCoroutine("SlayGroupMonster");
						StartCoroutine("SlayGroupMonster");
					}

					// 가려지는 UI 처리
					if (false == string.IsNullOrEmpty(_activeTutorialData.DisableUI) && null != _activeUIObj)
					{
						// DisableUI is a comma-separated list of object names. Each name is
						// searched under the active screen first and then in the whole scene, and
						// only objects that are found get hidden and recorded.
						string[] names = _activeTutorialData.DisableUI.Split(',');
						GameObject uiObj;

						foreach (string coll in names)
						{
							uiObj = SystemUtil.FindChild(_activeUIObj.transform, coll);
							if (null == uiObj)
								uiObj = GameObject.Find(coll);
							if (null != uiObj)
							{
								uiObj.SetActive(false);
								_disableObj.Add(uiObj);
							}
						}
					}

					// A row with no visible action moves on at once.
					if (ShapeEnum.kNoAction == _activeTutorialData.ShapeType)
					{
						NextTutorial();
					}

					// chaotic tutorial 초기화
					if (IsChaoticTutorial)
					{
						// A chaotic row is consumed after one run, and the reset also clears the
						// play locks through the property setter.
						ChaoticTutorialData = null;
					}
				}
				else
				{
					Hide();
					return false;
				}
			}
			else
			{
				Hide();
				return false;
			}
			#endregion
		}

		// Reached both after a successful start and when _activeUI is unknown.
		return true;
	}

	/// <summary>
	/// 현재 튜토리얼을 체크함<see cref="_activeTutorialData"/> 
	/// </summary>
	/// <returns>
	/// <c>true</c> OK <c>false</c> otherwise.
	/// </returns>
	bool CheckTutorial()
	{
		if (null != Table<TutorialTableData>.TableList && null != _scenarioStep)
		{
			// chaotic tutorial
			if (ChaoticTutorialData != null &&
				IsChaoticTutorial)
			{
				// A chaotic row bypasses the whole step table.
				_activeTutorialData = ChaoticTutorialData;
				return true;
			}

			// The loop walks to the first pending entry; every path inside either returns or
			// zeroes a step and continues.
			for (int i = 0; i < _scenarioStep.Length; ++i)
			{
				// End
				if (_scenarioStep[i] == 0)
					continue;

				// The pending entry is the row already active. If that row expects another screen,
				// the rest of its scenario is searched for a start row that fits this screen, the
				// account level and any quest, and the cursor jumps to that row.
				if (_activeTutorialData != null && _activeTutorialData.ID == _scenarioStep[i])
				{
					// 현재 튜토리얼이 UI가 맞지 않을 경우
					if (_activeTutorialData.StartConditionUI != _activeUI)
					{
						TutorialTableData scanData = _activeTutorialData;
						int idx = _curSetp;
						for (; ; )
						{
							// The scan stops at a missing row or at the first row of another
							// scenario.
							scanData = Table<TutorialTableData>.GetProperty(_scenarioStep[idx]);
							if (scanData == null)
								break;
							if (scanData.Scenario != _activeTutorialData.Scenario)
								break;
							if (scanData.SpecialType == Scenario_SpecialType_TutorialStart &&
								scanData.StartConditionUI == _activeUI &&
								scanData.StartConditionLevel <= UserInfo.Instance.UserInfoData.accountInfo.level)
							{
								if (0 < scanData.StartConditionQuest)
								{
									QuestInfo questinfo = UserInfo.Instance.UserInfoData.GetQuestInfo(scanData.StartConditionQuest);
									if (null != questinfo)
									{
										// Zeroes every entry from the cursor up to the chosen row,
										// so the rows between them are skipped for good.
										while (_scenarioStep[_curSetp] != scanData.ID)
										{
											_scenarioStep[_curSetp] = 0;
											_curSetp++;
										}

										_activeTutorialData = scanData;
										break;
									}
								}
								else
								{
									while (_scenarioStep[_curSetp] != scanData.ID)
									{
										_scenarioStep[_curSetp] = 0;
										_curSetp++;
									}

									_activeTutorialData = scanData;
									break;
								}
							}
							idx++;
						}
					}

					if (_bFirstPlay == true)
						_bFirstPlay = false;
					return true;
				}

				// Otherwise the pending row becomes the candidate for the new active row.
				TutorialTableData stepData = Table<TutorialTableData>.GetProperty(_scenarioStep[i]);
				// 마지막 튜토리얼
				if (stepData != null && stepData.SpecialType == Scenario_SpecialType_SkipScenario)
					return false;

				if (stepData != null)
				{
					if (Scenario_SpecialType_TutorialStart == stepData.SpecialType)
					{
						// A start row of the scenario just played is dropped. The flag also drops
						// the ordinary rows that follow it until a start row of another scenario
						// clears the flag.
						if (_beforeTutorialData != null && stepData.Scenario == _beforeTutorialData.Scenario)
						{
							b_IsSkipAnotherStartTutorial = true;
							// Zeroes the entry at the cursor and moves past it, which relies on
							// the cursor matching this loop's index.
							_scenarioStep[_curSetp++] = 0;
							continue;
						}
						else
						{
							b_IsSkipAnotherStartTutorial = false;
							// 시나리오 튜토리얼 시작 조건 체크
							// 레벨
							if (stepData.StartConditionLevel > UserInfo.Instance.UserInfoData.accountInfo.level)
							{
								// When the level is too low, the row is still stored as active and
								// its scenario as _state, but no step is shown.
								_activeTutorialData = stepData;
								_state = _activeTutorialData.Scenario;
								return false;
							}

							// 퀘스트
							if (0 < stepData.StartConditionQuest)
							{
								QuestInfo questinfo = UserInfo.Instance.UserInfoData.GetQuestInfo(stepData.StartConditionQuest);
								if (null == questinfo)
									return false;
							}

							// UI Check
							if (_activeUI != StartUIEnum.kUnknown && stepData.StartConditionUI != _activeUI)
							{
								// When the screen differs, the scan looks for a start row of the
								// same scenario that matches the screen and moves the cursor to
								// it, zeroing the rows it passes over.
								TutorialTableData scanData = stepData;
								int idx = _curSetp;

								while (scanData.Scenario == stepData.Scenario)
								{
									if (scanData.SpecialType == Scenario_SpecialType_TutorialStart &&
										scanData.StartConditionUI == _activeUI)
									{
										while (_scenarioStep[_curSetp] != scanData.ID)
										{
											_scenarioStep[_curSetp] = 0;
											_curSetp++;
										}

										stepData = scanData;
										break;
									}
									scanData = Table<TutorialTableData>.GetProperty(_scenarioStep[idx++]);
								}
							}
						}
					}

					// Ordinary rows that follow a dropped start row are skipped along with it.
					if (b_IsSkipAnotherStartTutorial && Scenario_SpecialType_None == stepData.SpecialType)
					{
						_scenarioStep[_curSetp++] = 0;
						continue;
					}

					// 한번 사용한 step 은 next
					// 1. Dialogue
					// 2. Button
					if (_activeTutorialData != null)
					{
						// If the row just finished asked to go back, the screen from before it is
						// restored, so the new row is matched against that screen.
						if (_activeTutorialData.BackPrevStep)
						{
							_saveUI = _prevMsgUI;
							_saveObj = _prevMsgObj;

							_activeUI = _prevMsgUI;
							_activeUIObj = _prevMsgObj;
						}

						// Kept so that the next search can recognise a repeated start row of the
						// same scenario.
						_beforeTutorialData = _activeTutorialData;
					}

					// 타입 활성화
					_activeTutorialData = stepData;

					return true;
				}
			}
		}
		// Reached when the table is missing or no pending row is left.
		return false;
	}

	public bool IsStartScenarioTutorial(int SpecialType)
	{
		if (SpecialType == Scenario_SpecialType_TutorialStart)
			return true;
		else
			return false;
	}

	public IEnumerator DisplayDialogue(int dialogueID)
	{
		// Sets the lock again because this coroutine is also restarted on each click.
		_isPlaying = true;

		// Waits one physics step before touching the widgets.
		yield return new WaitForFixedUpdate();

		_preventDialogueClick = true;
		_nextSprite.enabled = true;

		// A positive ID starts a new dialogue. Zero, as passed by ClickDialogue, advances the
		// dialogue that is already loaded.
		if (0 < dialogueID)
		{
			// 처음 대화 Load
			_dialogueIdx = 0;

			if (_activeTutorialData.GamePause == true)
				BattlePause(true);

			_dialogueData = DialogueTable.GetProperty(dialogueID);
			if (null != _dialogueData)
			{
				_npcTextLabel_Left.gameObject.SetActive(false);
				_npcTextLabel_Right.gameObject.SetActive(false);

				// Waits while the connection overlay is up so that the dialogue is not drawn
				// beneath it.
				while (ConnectUI.Instance.gameObject.activeSelf)
					yield return new WaitForSeconds(0.5f);

				_dialogueRoot.SetActive(true);

				_spriteBgDialog.enabled = true;

				// kHide removes a speaker. kActive shows the speaker at full colour with a name
				// and a text label. kDeActive shows the portrait dimmed to 0.7 grey with no name.
				switch (_dialogueData.LeftCondition)
				{
				case DialogueImageConditionType.kHide:
					_npcImage_Left.gameObject.SetActive(false);
					_npcNameLabel_Left.gameObject.SetActive(false);
					break;

				case DialogueImageConditionType.kActive:
					_npcImage_Left.gameObject.SetActive(true);
					_npcImage_Left.width = _dialogueData.LeftWidth;
					_npcImage_Left.height = _dialogueData.LeftHeight;
					_npcNameLabel_Left.gameObject.SetActive(true);
					_npcNameLabel_Left.text = _dialogueData.Name;
					_npcImage_Left.spriteName = _dialogueData.LeftImage;
					_npcImage_Left.color = new Color(1f, 1f, 1f, 1f);
					_npcTextLabel_Left.gameObject.SetActive(true);
					break;

				case DialogueImageConditionType.kDeActive:
					_npcImage_Left.gameObject.SetActive(true);
					_npcImage_Left.width = _dialogueData.LeftWidth;
					_npcImage_Left.height = _dialogueData.LeftHeight;
					_npcImage_Left.color = new Color(0.7f, 0.7f, 0.7f, 1f);
					_npcNameLabel_Left.gameObject.SetActive(false);
					break;
				}

				switch (_dialogueData.RightCondition)
				{
				case DialogueImageConditionType.kHide:
					_npcImage_Right.gameObject.SetActive(false);
					_npcNameLabel_Right.gameObject.SetActive(false);
					break;

				case DialogueImageConditionType.kActive:
					_npcImage_Right.gameObject.SetActive(true);
					_npcImage_Right.width = _dialogueData.RightWidth;
					_npcImage_Right.height = _dialogueData.RightHeight;
					_npcNameLabel_Right.gameObject.SetActive(true);
					_npcNameLabel_Right.text = _dialogueData.Name;
					_npcImage_Right.spriteName = _dialogueData.RightImage;
					_npcImage_Right.color = new Color(1f, 1f, 1f, 1f);
					_npcTextLabel_Right.gameObject.SetActive(true);
					break;

				case DialogueImageConditionType.kDeActive:
					_npcImage_Right.gameObject.SetActive(true);
					_npcImage_Right.width = _dialogueData.RightWidth;
					_npcImage_Right.height = _dialogueData.RightHeight;
					_npcImage_Right.spriteName = _dialogueData.RightImage;
					_npcImage_Right.color = new Color(0.7f, 0.7f, 0.7f, 1f);
					_npcNameLabel_Right.gameObject.SetActive(false);
					break;
				}

				// 스텝이 0보다 큰 경우에만 실행
				if (0 < _dialogueData.Step)
				{
					// Both labels get the same line, and the index moves once. For Step 3, the
					// first call shows Text[0]; later clicks show Text[1] and Text[2]; the fourth
					// click ends the dialogue.
					_npcTextLabel_Left.text = _dialogueData.Text[_dialogueIdx];
					_npcTextLabel_Right.text = _dialogueData.Text[_dialogueIdx++];
					_npcTextLabel_Left.text = _npcTextLabel_Left.text.Replace("$nickname", UserInfo.Instance.UserInfoData.nickname);
					_npcTextLabel_Right.text = _npcTextLabel_Right.text.Replace("$nickname", UserInfo.Instance.UserInfoData.nickname);

					// Clicks stay blocked until _typeWriter is null.
					while (null != _typeWriter)
					{
						yield return new WaitForSeconds(0.5f);
					}

					_preventDialogueClick = false;
					_nextSprite.enabled = true;
				}
				else
				{
					Debug.Log("dialogue step is bigger then 0");
				}
			}
			else
			{
				Debug.Log("Not prepair variables for Dialogue");
			}
		}
		else
		{
			// 중간에 대화가 있을경우 처리
			if (_dialogueData != null && (0 < _dialogueIdx) && (_dialogueIdx < _dialogueData.Step))
			{
				// Advances one line only while lines remain.
				_npcTextLabel_Left.text = _dialogueData.Text[_dialogueIdx];
				_npcTextLabel_Left.text = _npcTextLabel_Left.text.Replace("$nickname", UserInfo.Instance.UserInfoData.nickname);
				_npcTextLabel_Right.text = _dialogueData.Text[_dialogueIdx++];
				_npcTextLabel_Right.text = _npcTextLabel_Right.text.Replace("$nickname", UserInfo.Instance.UserInfoData.nickname);

				while (null != _typeWriter)
				{
					yield return new WaitForSeconds(0.1f);
				}

				_preventDialogueClick = false;
				_nextSprite.enabled = true;
			}
			else
			{
				// 모든 대화가 끝났을 경우
				_dialogueIdx = 0;
				// The last line has been dismissed, so the box is cleared and closed and any pause
				// taken for it is released.
				_dialogueData = null;
				_dialogueRoot.SetActive(false);

				_spriteBgDialog.enabled = false;

				if (_activeTutorialData.GamePause == true)
					BattlePause(false);

				// 대화가 끝난 후 버튼 터치 대기를 할 경우
				if (_activeTutorialData.ShapeType == ShapeEnum.kDiaglogueWithButton)
				{
					// Re-enables the panel widget that ButtonPointer disabled for a combined row,
					// then closes the panel.
					ButtonPanel.GetComponent<UIWidget>().enabled = true;
					ButtonPanel.SetActive(false);
				}

				// Hands over to the next row once the whole dialogue is done.
				NextTutorial();
			}
		}
	}

	public void ClickDialogue()
	{
		if (_dialogueRoot.activeSelf)
		{
			// prevent DisplayDialogue coroutine click
			if (false == _preventDialogueClick)
			{
				// Restarting with 0 shows the next line, or closes the dialogue after the last
				// line.
				StopCoroutine("DisplayDialogue");
				StartCoroutine("DisplayDialogue", 0);
			}
			else if (null != _typeWriter)
			{
				_typeWriter.Finish();
			}
		}
	}

	IEnumerator ButtonPointer()
	{
		_isPlaying = true;
		int loopcount = 0;

		yield return new WaitForEndOfFrame();
		// The adventure flags belong to the click of the previous row and are cleared before a new
		// button is shown.
		_isAdvQuestPlay = false;
		_isAdvFailPlay = false;
		ButtonPanel.SetActive(true);
		if (null != _activeUIObj && _activeUI != StartUIEnum.kUnknown)
		{
			_curActionEvent = _activeTutorialData.ActionEvent;

			GameObject buttonObj = null;

			// Waits for the connection overlay and for locked message box animations before
			// searching for the target.
			while (true == ConnectUI.Instance.gameObject.activeSelf ||
			       (MessageBoxUI.Instance._isLockAniPlayTown ||
				MessageBoxUI.Instance._isLockAniPlayPvp))
				yield return new WaitForSeconds(0.5f);

			// Makes up to 12 attempts, 0.5 seconds apart, to find the target. The search covers
			// the active screen, then the scene, then the top info bar.
			while (null == buttonObj && loopcount < 12)
			{
				if (_activeTutorialData.TargetUI.Contains("/"))
				{
					int idx = 0;
					// Only the first two segments of a slash path are used: the first is found
					// under the screen or in the scene, and the second under that result or in the
					// scene.
					foreach (string objectPath in _activeTutorialData.TargetUI.Split('/'))
					{
						if (idx == 0)
						{
							buttonObj = SystemUtil.FindChildOnActive(_activeUIObj.transform, objectPath);
							if (null == buttonObj)
								buttonObj = GameObject.Find(objectPath);
						}
						else if (idx == 1 && null != buttonObj)
						{
							buttonObj = SystemUtil.FindChildOnActive(buttonObj.transform, objectPath);
							if (null == buttonObj)
								buttonObj = GameObject.Find(objectPath);
						}
						idx++;
					}
				}
				else
				{
					buttonObj = SystemUtil.FindChildOnActive(_activeUIObj.transform, _activeTutorialData.TargetUI);
					if (null == buttonObj)
						buttonObj = GameObject.Find(_activeTutorialData.TargetUI);
				}

				if (null == buttonObj)
				{
					if (null == _topInfoUI && null != TopInfoUI.Instance)
					{
						_topInfoUI = TopInfoUI.Instance.transform;
					}

					buttonObj = SystemUtil.FindChildOnActive(_topInfoUI, _activeTutorialData.TargetUI);
				}

				if (null == buttonObj)
				{
					loopcount++;
					yield return new WaitForSeconds(0.5f);
				}
			}

			// button
			if (buttonObj != null)
			{
				ButtonPanel.SetActive(true);
				_buttonRoot.SetActive(true);

				if (_activeTutorialData.GamePause == true)
					BattlePause(true);

				// Camera Change(UI, InGame)
				Vector3 buttonPosition = new Vector3();

			
					buttonPosition = buttonObj.transform.position;

				// Maps the screen's top-right corner into world-camera space. A target beyond it
				// is taken to be drawn by another camera.
				Vector3 screenMaxPosition = new Vector3(Screen.width, Screen.height, 0);
				screenMaxPosition = _worldCam.ScreenToWorldPoint(screenMaxPosition);

				if (screenMaxPosition.x < buttonPosition.x || screenMaxPosition.y < buttonPosition.y)
				{
					// Picks the camera that draws the target, chosen by the target's name, and
					// otherwise falls back to the camera for its layer.
					if (buttonObj.name == "Image_HeroEquipCard_Armor" ||
						buttonObj.name == "Image_HeroEquipCard_Weapon" ||
						buttonObj.name == "Image_HeroEquipCard_Accessory" ||
						buttonObj.name.Contains("HeroEquipCard"))
					{
						_guiCam = System.Array.Find(Camera.allCameras, delegate (Camera data)
							{
								return data.name == "HeroEquipCamera";
							});
						if (_guiCam == null)
							_guiCam = NGUITools.FindCameraForLayer(buttonObj.layer);
					}
					else if (buttonObj.name.Contains("HeroItemCard"))
					{
						_guiCam = System.Array.Find(Camera.allCameras, delegate (Camera data)
							{
								return data.name == "HeroItemCamera";
							});
					}
					else if (buttonObj.name.Contains("btn_get"))
					{
						_guiCam = System.Array.Find(Camera.allCameras, delegate (Camera data)
							{
								return data.name == "FreshmanScrollCamera";
							});
					}
					else if (buttonObj.name.Contains("townmat0"))
					{
						_guiCam = System.Array.Find(Camera.allCameras, delegate (Camera data)
							{
								return data.name == "TownCompoundCamera";
							});
					}
					else
						_guiCam = NGUITools.FindCameraForLayer(buttonObj.layer);

					// Converts through screen space from the target's camera into the world
					// camera, so the pointer lands over the target.
					buttonPosition = _worldCam.ScreenToWorldPoint(_guiCam.WorldToScreenPoint(buttonObj.transform.position));
				}
				_buttonRoot.transform.position = new Vector3(buttonPosition.x, buttonPosition.y, 0);
				_buttonRoot.transform.localScale = buttonObj.transform.localScale;

				BoxCollider btnCollider = buttonObj.GetComponentInChildren<BoxCollider>();
				// An ordinary button row waits, without limit, until the target has a BoxCollider.
				while (null == btnCollider && _activeTutorialData.ShapeType != ShapeEnum.kDiaglogueWithButton)
				{
					yield return new WaitForSeconds(0.5f);
					btnCollider = buttonObj.GetComponentInChildren<BoxCollider>();
				}

				if (_activeTutorialData.ShapeType == ShapeEnum.kDiaglogueWithButton)
				{
					// For a combined row, a copy of the target is drawn above the panel with its
					// collider disabled, and the overlay collider is also disabled, so the copy is
					// only shown and not clicked.
					_layerObject = NGUITools.AddChild(_layerObjectRoot, buttonObj);
					if (_layerObject != null)
					{
						_layerObject.transform.position = new Vector3(buttonPosition.x, buttonPosition.y, 0);
						_layerObject.transform.localScale = buttonObj.transform.localScale;
						_layerObject.transform.localRotation = buttonObj.transform.localRotation;
						if (_layerObject.GetComponent<UIPanel>() != null)
						{
							_layerObject.GetComponent<UIPanel>().depth = 11;
						}
						if (_layerObject.GetComponent<BoxCollider>() != null)
						{
							_layerObject.GetComponent<BoxCollider>().enabled = false;
						}
					}
					_buttonCollider.enabled = false;
				}
				else
				{
					_buttonCollider.enabled = true;
					if (null != btnCollider)
					{
						// The overlay collider takes the target's collider size and centre, so a
						// click on the overlay falls where the button is. The arrow sits at that
						// centre.
						_buttonCollider.size = new Vector3(btnCollider.size.x, btnCollider.size.y, 0);
						_buttonCollider.center = new Vector3(btnCollider.center.x, btnCollider.center.y, 0);
						_buttonArrow.localPosition = _buttonCollider.center;
						_layerObject = NGUITools.AddChild(_layerObjectRoot, buttonObj);
						if (_layerObject != null)
						{
							_layerObject.transform.position = new Vector3(buttonPosition.x, buttonPosition.y, 0);
							_layerObject.transform.localScale = buttonObj.transform.localScale;
							_layerObject.transform.localRotation = buttonObj.transform.localRotation;
						}
					}
					else
					{
						Debug.Log(string.Format("Not found collider of button object : [{0}]", buttonObj.name));
					}
				}

				// A UIButton that has no onClick entries does not count as a handler, and the
				// UIButtonMessage components are used instead.
				_targetBtn = buttonObj.GetComponentInChildren<UIButton>();

				if (null == _targetBtn ||
					_targetBtn.onClick.Count <= 0)
				{
					_targetBtnMsg = buttonObj.GetComponentsInChildren<UIButtonMessage>();
					_targetBtn = null;

					if (_targetBtnMsg.Length == 0)
						_targetBtnMsg = null;
				}

				if (null == _targetBtn &&
					null == _targetBtnMsg)
				{
					// A toggle is used only when no button handler was found.
					_targetToggle = buttonObj.GetComponentInChildren<UIToggle>();
				}

				UISprite sprite = buttonObj.GetComponent<UISprite>();

				if (null != sprite)
				{
					// For a top-left pivot the pointer is moved to the sprite's centre using
					// integer halves, so a width of 101 shifts it by 50.
					if (sprite.pivotOffset == new Vector2(0, 1))
					{
						_buttonRoot.transform.localPosition +=
							new Vector3(sprite.width / 2,
                                        -sprite.height / 2,
							            0);
					}
				}
				else
				{
					UISlicedSprite slicedSprite = buttonObj.GetComponent<UISlicedSprite>();

					if (null != slicedSprite &&
						slicedSprite.pivotOffset == new Vector2(0, 1))
					{
						_buttonRoot.transform.localPosition +=
							new Vector3(slicedSprite.width / 2,
                                        -slicedSprite.height / 2,
							            0);
					}
				}
				if (null != _layerObject)
				{
					_layerObject.transform.localScale = buttonObj.transform.localScale;
					// Copies with this name are kept at unit scale.
					if (_layerObject.name.Contains("Button_Challenge"))
					{
						_layerObject.transform.localScale = new Vector3(1, 1, 1);
					}
				}


				// Hides the recorded objects again in case the screen re-enabled them while the
				// search was running.
				if (null != _disableObj && 0 < _disableObj.Count)
				{
					int idx = 0;
					while (idx < _disableObj.Count)
					{
						if (null != _disableObj[idx] &&
						    _disableObj[idx].activeSelf)
						{
							_disableObj[idx].SetActive(false);
						}
						idx++;
					}
				}
			}
			else
			{
				// When no button is found, this step is dropped, and _curSetp jumps ahead to the
				// next start row. If no such row follows in the table, the search simply stops.
				if (null != _activeTutorialData)
				{
					_isPlaying = false;
					_isPlayContinue = false;
					ButtonPanel.SetActive(false);
					_buttonRoot.SetActive(false);

					Hide();


					TutorialTableData scanData = _activeTutorialData;
					// Drops the row at the cursor before the scan that follows.
					_scenarioStep[_curSetp] = 0;
					_curSetp++;
					int idx = _curSetp;
					// Looks ahead for the next start row while the scenario stays the same and the
					// end of the array has not been reached.
					while (idx < _scenarioStep.Length && scanData.Scenario == _activeTutorialData.Scenario)
					{
						scanData = Table<TutorialTableData>.GetProperty(_scenarioStep[idx]);
						if (scanData == null)
							break;
						if (scanData.SpecialType == Scenario_SpecialType_TutorialStart)
						{
							while (_scenarioStep[_curSetp] != scanData.ID)
							{
								_scenarioStep[_curSetp] = 0;
								_curSetp++;
							}

							_activeTutorialData = scanData;

							break;
						}
						idx++;
					}
				}

				Debug.Log(string.Format("Not found button object : [{0}]", _activeTutorialData.TargetUI));
			}

			// When the target is found but inactive in the hierarchy, the dark panel is switched
			// off. A TargetUI of "0" keeps it.
			if ((null != _activeTutorialData &&
				false == _activeTutorialData.TargetUI.Equals("0")) &&
				(null != buttonObj &&
					false == buttonObj.activeInHierarchy))
			{
				_backSprite.enabled = false;
			}
		}

		// A combined row shows an outline sized to the copy's widget bounds instead of the arrow,
		// with the copy tinted white so that it does not look disabled.
		if (_activeTutorialData.ShapeType == ShapeEnum.kDiaglogueWithButton)
		{
			ButtonPanel.GetComponent<UIWidget>().enabled = false;
			_buttonArrow.gameObject.SetActive(false);
			OutLineSprite.gameObject.SetActive(true);

			if (_layerObject != null)
			{
				if (_layerObject.GetComponent<UISprite>() != null)
					_layerObject.GetComponent<UISprite>().color = Color.white;
				if (_layerObject.GetComponent<UIButton>() != null)
					_layerObject.GetComponent<UIButton>().disabledColor = Color.white;
				Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(_layerObject.transform);
				OutLineSprite.SetDimensions((int)bounds.size.x, (int)bounds.size.y);
			}
		}
		else
		{
			_buttonArrow.gameObject.SetActive(true);
			OutLineSprite.gameObject.SetActive(false);
		}
	}

	private int _saveAdvStep;

	public int GetSaveAdvStep()
	{
		return _saveAdvStep;
	}

	public void ClickButton()
	{
		ButtonPanel.SetActive(false);
		_buttonRoot.SetActive(false);

		// The targets are copied into locals and cleared before NextTutorial, so the next row
		// starts with empty targets while the clicked button's handlers can still be fired.
		UIButton clickbtn = _targetBtn;
		UIButtonMessage[] clickbtnMsg = _targetBtnMsg;
		UIToggle clicktoggle = _targetToggle;

		_targetBtn = null;
		_targetToggle = null;
		_targetBtnMsg = null;
		if (_activeTutorialData.ActionEvent == TutorialActionEventEnum.kAdvanture)
		{
			// Records the scenario of the row that started an adventure; GetSaveAdvStep returns
			// it.
			_isAdvQuestPlay = true;
			_saveAdvStep = _activeTutorialData.Scenario;
		}
		if (_activeTutorialData.ActionEvent == TutorialActionEventEnum.kAdvantureFailSet)
		{
			_isAdvFailPlay = true;
		}

		// Advances the tutorial first and only then fires the real handler. By then
		// _activeTutorialData may already hold the next row.
		NextTutorial();

		// Only the first onClick entry is fired, and only when it has both a target and a method
		// name.
		if (null != clickbtn &&
			null != clickbtn.onClick[0].target &&
			false == string.IsNullOrEmpty(clickbtn.onClick[0].methodName))
		{
			clickbtn.onClick[0].Execute();
		}
		else if (clickbtnMsg != null && clickbtnMsg.Length > 0)
		{
			for (int i = 0; i < clickbtnMsg.Length; i++)
			{
				if (null != clickbtnMsg[i] &&
					false == string.IsNullOrEmpty(clickbtnMsg[i].functionName))
				{
					if (null != clickbtnMsg[i].target)
					{
						// Each message is sent to its target, or to its own object when there is
						// no target, with that object as the argument.
						clickbtnMsg[i].target.SendMessage(clickbtnMsg[i].functionName, clickbtnMsg[i].gameObject);
					}
					else
					{
						clickbtnMsg[i].gameObject.SendMessage(clickbtnMsg[i].functionName, clickbtnMsg[i].gameObject);
					}
					clickbtnMsg[i] = null;
				}
			}
			clickbtnMsg = null;
		}
		else if (null != clicktoggle)
		{
			// A toggle is fired by switching it on.
			clicktoggle.value = true;
		}
		else
		{
			Debug.Log("Button send message error");
		}

		// Releases the battle pause according to whatever row is active after NextTutorial.
		if (_activeTutorialData.GamePause == true)
			BattlePause(false);

		_curActionEvent = TutorialActionEventEnum.kNone;
	}

	/// <summary>
	/// Shows the move marker over the registered object whose monster table ID equals the row's
	/// TargetID. Nothing is shown if no such object is registered.
	/// </summary>
	IEnumerator MovePointer()
	{
		if (null != QuestManager.Instance)
		{
			// Blocks monster clicks during quests so that only the move marker can be used.
			CharacterManager.Instance.PreventClickMonster(true);
		}

		if (null != _tutorialObjs && 0 < _tutorialObjs.Count)
		{
			TutorialObject currentMoveobj = _tutorialObjs.Find(delegate (TutorialObject data)
				{
					return data._monsterTableID ==
					_activeTutorialData.TargetID;
				});

			if (null != currentMoveobj)
			{
				yield return new WaitForEndOfFrame();
				_moveRoot.SetActive(true);

				_guiCam = NGUITools.FindCameraForLayer(_moveRoot.layer);

				Camera worldCam = NGUITools.FindCameraForLayer(currentMoveobj.gameObject.layer);
				// Maps the target from its layer's camera to screen space and then into the
				// marker's camera. The z value of 1 keeps the marker on the overlay plane.
				Vector3 movePosition = _guiCam.ScreenToWorldPoint(worldCam.WorldToScreenPoint(currentMoveobj._target.transform.position));
				_moveRoot.transform.position = new Vector3(movePosition.x, movePosition.y, 1);
			}
		}
	}
	/// <summary>
	/// Same steps as MovePointer: it finds the registered object by TargetID and places the move
	/// marker over it.
	/// </summary>
	IEnumerator TouchObject()
	{
		if (null != QuestManager.Instance)
		{
			CharacterManager.Instance.PreventClickMonster(true);
		}

		if (null != _tutorialObjs && 0 < _tutorialObjs.Count)
		{
			TutorialObject currentMoveobj = _tutorialObjs.Find(delegate (TutorialObject data)
				{
					return data._monsterTableID ==
					_activeTutorialData.TargetID;
				});

			if (null != currentMoveobj)
			{
				yield return new WaitForEndOfFrame();

				_moveRoot.SetActive(true);

				_guiCam = NGUITools.FindCameraForLayer(_moveRoot.layer);

				Camera worldCam = NGUITools.FindCameraForLayer(currentMoveobj.gameObject.layer);
				Vector3 movePosition = _guiCam.ScreenToWorldPoint(worldCam.WorldToScreenPoint(currentMoveobj._target.transform.position));
				_moveRoot.transform.position = new Vector3(movePosition.x, movePosition.y, 1);
			}
		}
	}

	public void ClickMove()
	{
		if (null != QuestManager.Instance &&
			null != CharacterManager.Instance)
		{
			QuestManager.Instance.MovePlayerCharacter();
			// Hides the marker through Instance after the move is issued. The marker is left up
			// when there is no quest.
			Instance._moveRoot.SetActive(false);
		}
	}

	IEnumerator AttackMonster()
	{
		yield return new WaitForEndOfFrame();

		if (null != CharacterManager.Instance &&
			null != QuestManager.Instance)
		{
			// Only the first monster of the TargetID group is marked. An empty or missing group
			// ends the coroutine with no marker.
			List<Character> attackMonsterObjs = CharacterManager.Instance.GetMonsterGroup(_activeTutorialData.TargetID);
			Character attackMonsterObj;
			if (null != attackMonsterObjs && 0 < attackMonsterObjs.Count)
				attackMonsterObj = attackMonsterObjs[0];
			else
			{
				Debug.Log("Neeed to attack monster");
				yield break;
			}

			// for tutorial
			CharacterManager.Instance.PreventClickMonster(true);

			// set monster collider active
			CapsuleCollider monsterCollider = attackMonsterObj.gameObject.GetComponent<CapsuleCollider>();

			// The collider is switched on so that the marked monster can take the click that other
			// monsters cannot.
			if (null != monsterCollider)
				monsterCollider.enabled = true;

			// The added component handles the tutorial click on this monster.
			attackMonsterObj.gameObject.AddComponent<TutorialMonsterObject>();

			if (_MonsterRoot != null)
			{
				// Places the ring at the monster's position when the ring exists.
				_MonsterRoot.SetActive(true);
				_MonsterRoot.transform.position = attackMonsterObj.transform.position;
			}
		}
	}

	IEnumerator SlayGroupMonster()
	{
		yield return new WaitForEndOfFrame();

		if (null != CharacterManager.Instance &&
			null != QuestManager.Instance)
		{
			List<Character> slayMonsterObjs = CharacterManager.Instance.GetMonsterGroup(_activeTutorialData.TargetID);

			if (null != slayMonsterObjs &&
				0 < slayMonsterObjs.Count)
			{
				int idx = 0;
				while (idx < slayMonsterObjs.Count)
				{
					// Every monster of the group gets the group component.
					slayMonsterObjs[idx].gameObject.AddComponent<TutorialGroupMonsterObject>();
					idx++;
				}
			}
		}
	}

	/// <summary>
	/// Set by CheckTutorial when a start row of the scenario just played comes up again, so that
	/// the ordinary rows after it are also dropped.
	/// </summary>
	private bool b_IsSkipAnotherStartTutorial = false;

	/// <summary>
	/// Ends the current row. It either plays the linked row right away or closes the scenario and
	/// reports it to the server.
	/// </summary>
	public void NextTutorial()
	{
		_isPlaying = false;

		RequestMessageUI.Instance.Hide();

		if (null != _activeTutorialData)
		{
			// A NextTutorialID of 0 ends the scenario. The progress is sent before _state is
			// reset, because Send_C2S_TutorialUI reads _state.
			if (0 == _activeTutorialData.NextTutorialID)
			{
				Send_C2S_TutorialUI();
				_state = kUnknownScenario;

				if (_activeTutorialData.GamePause == true)
					BattlePause(false);

				RecoveryObject();
				Hide();
				_isPlayContinue = false;
			}
			else
			{
				_isPlayContinue = true;

				// Marks the finished row done and moves the cursor to the next one.
				_scenarioStep[_curSetp++] = 0;

				// A row with Suspend set to 1 closes the overlay and leaves the next row pending
				// until a screen calls Play(ui, obj). Any other value plays the next row at once
				// on the same screen.
				if (_activeTutorialData.Suspend != 1)
				{
					Play();
				}
				else
				{
					RecoveryObject();
					Hide();
				}
			}

		}
	}

	/// <summary>
	/// Ends the whole scenario at once, whatever NextTutorialID says. The battle pause is released
	/// here only for adventure rows, though Hide also releases it.
	/// </summary>
	public void NextScenarioGrop()
	{
		_isPlaying = false;
		_isPlayContinue = false;

		RequestMessageUI.Instance.Hide();

		if (null != _activeTutorialData)
		{
			Send_C2S_TutorialUI();
			_state = kUnknownScenario;

			if (_isTutorialAdv)
			{
				if (_activeTutorialData.GamePause == true)
					BattlePause(false);
			}
			RecoveryObject();
			Hide();
		}
	}

	private void RecoveryObject()
	{
		// Depends on _activeTutorialData being set. HoldDisableUI 1 keeps the hidden objects
		// hidden and listed, 0 shows them again and clears the list, and any other value only
		// clears the list.
		if (_activeTutorialData.HoldDisableUI != 1 && _disableObj != null)
		{
			// 전에 가려졌던 UI Active
			if (_activeTutorialData.HoldDisableUI == 0)
			{
				for (int i = 0; i < _disableObj.Count; i++)
				{
					_disableObj[i].SetActive(true);
				}
			}
			_disableObj.Clear();
		}

		// The copy of the button is destroyed in every case.
		if (null != _layerObject)
			Destroy(_layerObject);
	}
		
	/// <summary>
	/// In a town battle the battle state follows the flag directly, so an unpause sets it to
	/// playing even when nothing was paused.
	/// </summary>
	private void BattlePause(bool state)
	{
		// town battle
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
		{
			if (true == state)
			{
				TownBattleManager.Instance.State = TownBattleState.kPause;
			}
			else
			{
				TownBattleManager.Instance.State = TownBattleState.kPlaying;
			}
		}

		// Pausing always puts characters into the wait state. Unpausing returns them to idle only
		// if this class paused them.
		if (true == state)
		{
			// Pause
			CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
			_pauseState = true;
		}
		else if (true == _pauseState)
		{
			// Play
			CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
			_pauseState = false;
		}
	}

	/// <summary>
	/// True only in game, with the tutorial on and at least one table row still pending.
	/// </summary>
	public bool IsTutorial()
	{
		bool ret = false;

		if (ClientSocket.Instance != null && ClientSocket.Instance.IsClientSocketStateInGame())
		{
			if (ClientSocket.Instance._isTutorial == false)
				return false;
			for (int i = 0; i < _scenarioStep.Length; i++)
			{
				if (0 < _scenarioStep[i])
				{
					ret = true;
					break;
				}
			}
		}

		return ret;
	}

	public bool IsAdvQuestTutorial()
	{
		return _isAdvQuestPlay;
	}

	public bool IsAdvFailTutorial()
	{
		return _isAdvFailPlay;
	}

	public void AddTutorialObject(TutorialObject tutorialObj)
	{
		if (null != tutorialObj)
		{
			_tutorialObjs.Add(tutorialObj);
		}
		else
		{
			Debug.Log("Can't add tutorial object : [Null]");
		}
	}

	public void ClearTutorialObject()
	{
		if (null != _tutorialObjs)
		{
			_tutorialObjs.Clear();
		}
	}

	/// <summary>
	/// Reports the current scenario to the server and saves what is needed to resume once the reply
	/// arrives.
	/// </summary>
	public void Send_C2S_TutorialUI()
	{
		// A chaotic row only clears its flag and sends nothing, so the saved progress does not
		// move.
		if (IsChaoticTutorial)
		{
			IsChaoticTutorial = false;
			return;
		}

		// After a reset, the active row's scenario is the one reported.
		if (_state == kUnknownScenario && _activeTutorialData != null)
			_state = _activeTutorialData.Scenario;

		_isUpdate = false;

		// Saved so that the reply can move one past this scenario.
		_saveState = _state;

		// The screen is saved so that the reply can replay Play on it.
		_saveUI = _activeUI;
		_saveObj = _activeUIObj;

		CPacket send = new CPacket();
		C2S_Tutorial pr = new C2S_Tutorial();
		pr.scenarioStep = _state;

		Debug.Log(string.Format("send packet value : [{0}]", pr.scenarioStep));

		send.AddBsonPacket(pr, PacketType.Tutorial);
		// Uses the socket's request-and-wait send.
		ClientSocket.Instance.SendPacketWaitRequest(send);
	}

	/// <summary>
	/// Handles the server's reply to a progress packet: it moves the saved progress, rebuilds the
	/// step table and replays the saved screen.
	/// </summary>
	void Recv_S2C_TutorialUI(CPacket packet)
	{
		if (null == _activeTutorialData)
		{
			return;
		}

		// Replies are dropped while the town battle message box animation is locked.
		if (true == MessageBoxUI.Instance._isLockAniPlayTown)
		{
			// Do not put tutorial on breaking animation on TownBattle
			return;
		}

		ConnectUI.Instance.Hide();

		if (null != packet)
		{
			_prTutorialUI = packet.GetBsonPacket<S2C_Tutorial>();

			// Releases WaitUntilRecvData.
			_isUpdate = true;

			// After a reset, the new progress is the sent scenario plus one. If 4 was sent,
			// progress becomes 5, so every row of scenarios 1 to 4 is marked done below.
			if (kUnknownScenario == _state || Scenario_SpecialType_SkipScenario == _activeTutorialData.SpecialType)
			{
				_state = _saveState;
				_state++;
			}
			// The new progress is kept locally and in the login result that Play and Awake read.
			PlayerPrefs.SetString("TutorialScenario", _state.ToString());
			ClientSocket.Instance._loginResult.tutorial = _state;
			// refresh tutorial scnario table
			int len = Table<TutorialTableData>.DataList.Length;
			long state = _state;

			// Rebuilds the table the same way Awake does: rows below the new progress become 0,
			// and the cursor moves past the last of them.
			for (int i = 0; i < len; ++i)
			{
				if (Table<TutorialTableData>.DataList[i].Scenario < state)
				{
					_scenarioStep[i] = 0;
					_curSetp = i + 1;
				}
				else
					_scenarioStep[i] = Table<TutorialTableData>.DataList[i].ID;
			}

			// 시나리오 오픈 일 때 return
			if (Scenario_SpecialType_SkipScenario == _activeTutorialData.SpecialType)
			{
				// A row of the skip type does not replay a screen.
				return;
			}

			NativeDebug.LogError("receve tutorial :" + state);
			// 튜토리얼 실행
			if (null != _activeTutorialData)
			{
				// Zeroes pending entries whose ID is below the active row's ID. This moves the
				// cursor past rows that come before the active row.
				while (_curSetp < len)
				{
					if (_activeTutorialData.ID > _scenarioStep[_curSetp])
					{
						_scenarioStep[_curSetp] = 0;
					}
					else
						break;
					_curSetp++;
				}
			}

			// When the progress is exactly 2, the first row is forced done and the cursor set to
			// 1.
			if (state == 2)
			{
				_scenarioStep[0] = 0;
				_curSetp = 1;
			}

			// The scenario number is compared with the number of table rows. Within that bound the
			// saved screen is replayed, and outside it the scenario is reset.
			if (_state < _scenarioStep.Length)
			{
				if (_activeTutorialData != null && _activeTutorialData.BackPrevStep)
				{
					_saveUI = _prevMsgUI;
					_saveObj = _prevMsgObj;

					_activeUI = _prevMsgUI;
					_activeUIObj = _prevMsgObj;
				}

				// Replays with the screen saved at send time, restored first to the previous
				// screen if the row asks for it.
				Play(_saveUI, _saveObj);
			}
			else
			{
				_state = kUnknownScenario;
			}
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}

	/// <summary>
	/// Done when the last table row is no longer pending and no row is playing.
	/// </summary>
	public bool IsClearTutorial()
	{
		if (ClientSocket.Instance._isTutorial == false)
			return false;
		if (0 == _scenarioStep[Table<TutorialTableData>.DataList.Length - 1] &&
			_isPlaying == false)
			return true;
		return false;
	}

	/// <summary>
	/// Shows the connection overlay until the reply flag is set, checking every 0.5 seconds. After
	/// the reply, a no-action row is advanced.
	/// </summary>
	IEnumerator WaitUntilRecvData()
	{
		int waitingCnt = 0;

		if (null != ConnectUI.Instance)
			ConnectUI.Instance.Show();

		while (false == _isUpdate)
		{
			// When waitingCnt equals 14, the game returns to the town lobby and the tutorial
			// overlay is hidden.
			if (waitingCnt == 14)
			{
				if (null != TopInfoUI.Instance && null != TownInfo.Instance)
				{
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kLobby);
					TownInfo.Instance.LoadTownLobby();

					Hide();

					if (null != ConnectUI.Instance)
						ConnectUI.Instance.Hide();
				}
				else
				{
					Debug.Log("Not found TopinfoUI, LobbyUI");
				}

				if (null != ConnectUI.Instance)
					ConnectUI.Instance.Hide();

				Debug.Log("Receive packet Time out");
				yield return false;
			}
			else
				yield return new WaitForSeconds(0.5f);
		}

		if (null != ConnectUI.Instance)
			ConnectUI.Instance.Hide();

		// Advances only when a reply was parsed and the active row has no visible action.
		if (null != _prTutorialUI && _activeTutorialData.ShapeType == ShapeEnum.kNoAction)
		{
			NextTutorial();
		}
	}

	// 배치 스킵
	public void OnSkipButton()
	{
		// topinfoUI 창 닫기
		TopInfoUI.Instance.Hide();

		// The message box calls ScenarioSkipOk on this object when OK is chosen.
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TutorialScenarioSkipQuestion"),
		                                     gameObject, "ScenarioSkipOk",
		                                     InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
	}

	/// <summary>
	/// Reports the current scenario as if it were finished and closes the overlay.
	/// </summary>
	void ScenarioSkipOk()
	{
		_bFirstPlay = true;
		Send_C2S_TutorialUI();
		Hide();
	}

	public void OnPlayTutorialCheck()
	{
		Tutorial_Start();
	}

	/// <summary>
	/// Sets the flag that lets the held-back row in Play through, then plays again.
	/// </summary>
	public void Tutorial_Start()
	{
		_isCheckTutorialPlay = true;
		Play();
	}

	public void OnTutorialSkipSecondQuestion()
	{
		// Both choices are sent by name to the Main object: OK calls Tutorial_Skip and Cancel
		// calls Tutorial_Start.
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("CheckTutorialPlay2"), Main.Instance.gameObject, "Tutorial_Skip",
			                                  InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"),  
			                                 Main.Instance.gameObject, "Tutorial_Start",
			                                  InGameMessageTable.GetPropertyFromLanguage("Cancel"));
		// Moves the two buttons to fixed x positions, using the OK button's y and z for both so
		// that they line up.
		MessageBoxUI.Instance._okButton.transform.localPosition = new Vector3(
			-114, MessageBoxUI.Instance._okButton.gameObject.transform.localPosition.y,
			MessageBoxUI.Instance._okButton.gameObject.transform.localPosition.z);
		MessageBoxUI.Instance._cancelButton.transform.localPosition = new Vector3(
			144, MessageBoxUI.Instance._okButton.gameObject.transform.localPosition.y,
			MessageBoxUI.Instance._okButton.gameObject.transform.localPosition.z);
	}

	/// <summary>
	/// Sends a skip packet with a fixed scenario of 100 and rebuilds the table locally with that
	/// progress, so every row of a scenario below 100 is marked done.
	/// </summary>
	public void Tutorial_Skip()
	{
		Hide();

		CPacket packet = new CPacket();
		C2S_Tutorial_Skip send = new C2S_Tutorial_Skip();
		send.scenarioStep = 100;
		packet.AddBsonPacket(send, PacketType.Tutorial_Skip);
		ClientSocket.Instance.SendPacket(packet);

		// Increments _tutorial, which is a different member from the tutorial value that Play
		// reads.
		ClientSocket.Instance._loginResult._tutorial++;
		
		int len = Table<TutorialTableData>.DataList.Length;
		this._state = 100;
		PlayerPrefs.SetString("TutorialScenario", _state.ToString());
		int state = this._state;

		// The same rebuild as in Awake, using the fixed progress.
		for (int i = 0; i < len; ++i)
		{
			if (Table<TutorialTableData>.DataList[i].Scenario < state)
			{
				this._scenarioStep[i] = 0;
				this._curSetp = i + 1;
			}
			else
				this._scenarioStep[i] = Table<TutorialTableData>.DataList[i].ID;
		}
	}

	/// <summary>
	/// Rebuilds the step table as if the progress were id.
	/// </summary>
	public void ResetTutorial(int id)
	{
		// refresh tutorial scnario table
		int len = Table<TutorialTableData>.DataList.Length;
		this._state = id;
		int state = this._state;

		for (int i = 0; i < len; ++i)
		{
			if (Table<TutorialTableData>.DataList[i].Scenario < state)
			{
				this._scenarioStep[i] = 0;
				this._curSetp = i + 1;
			}
			else
				this._scenarioStep[i] = Table<TutorialTableData>.DataList[i].ID;
		}

		// Clearing the active row makes the next CheckTutorial take the first pending row instead
		// of continuing the old one.
		_activeTutorialData = null;
	}

	/// <summary>
	/// Returns false for any input.
	/// </summary>
	private bool IsFindTargetUI(string targetUI)
	{
		// 퀘스트 튜토리얼
		return false;
	}
}
