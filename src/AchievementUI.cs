using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton screen for missions and achievements. Awake keeps the first instance and destroys any
/// later copy.
/// </summary>
public class AchievementUI : MonoBehaviour {
	public enum StageTypeEnum {
		kUnknown = -1,
		kMain,
		kNotify,
	}
	/// <summary>
	///		HUD Tab Sprite
	/// </summary>
	public enum TabTypeEnum {
		kUnknown = -1,
		kTabDaily,				// 일일임무
		kTabContinue,			// 주간임무
		kTabEvent,				// 이벤트
		kTabAchievement,		// 업적
	}
	public enum MissionStep {
		kUnknown = -1,
		kMain,			// 메인임무
		kSub,			// 서브임무
	}
	public enum MissionTypeEnum {
		kUnknown = -1,
		kDaily,			// 일일임무
		kWeekly,		// 주간임무		
		kContinue,		// 주간임무
		kDailyEvent,	// 일일임무 이벤트
		kWeeklyEvent,	// 주간임무 이벤트
		kContinueEvent,	// 연속출석 이벤트
		kAchievement,	// 업적
	}
	public enum KindTypeEnum {
		kUnknown = -1,
		kNormal,				// 기본임무
		kAchiveProgress,		// 업적임무
	}
	/// <summary>
	///		임무 보상 상태
	/// </summary>
	public enum SlotTypeEnum {
		kUnknown = -1,
		kProcess,		// 수행 중
		kReward,		// 보상 가능
		kComplete,		// 보상 완료
	}

	/// <summary>
	///		인스턴스
	/// </summary>
	public static AchievementUI Instance;
	/// <summary>
	///		표시될 Tab 섹션
	/// </summary>
	public StageTypeEnum _stageState = StageTypeEnum.kUnknown;
	/// <summary>
	///		활성화된 Tab 설정
	/// </summary>
	public TabTypeEnum _tabState = TabTypeEnum.kUnknown;

	/// <summary>
	/// SLOT_MAX is the number of pooled slot objects. SLOT_ONEPAGE is the most entries that fit
	/// without scrolling.
	/// </summary>
	private const int SLOT_MAX = 6;
	private const int SLOT_ONEPAGE = 3;
	private const int TAB_DAILY = 0;
	private const int TAB_WEEKLY = 1;
	private const int TAB_CONTINUE = 2;
	private const int TAB_EVENT = 3;
	private const int TAB_ACHIEVEMET = 4;
	/// <summary>
	///		스테이지별 UI 오브젝트
	/// </summary>
	public GameObject[] _stages;
	/// <summary>
	///		상단 버튼
	/// </summary>
	public UIToggle[] _tabs;

    /// <summary>
    ///		임무 슬롯 드래그 스크립트
    /// </summary>
    public UIDraggableCamera    _scrollCamera;
    /// <summary>
    ///		임무 슬롯 SpringPosition<br />
    ///		(중심에 고정을 위하여 0,0,0 에 위치시킴)
    /// </summary>
    public SpringPosition       _springPosition;
	/// <summary>
	///		보상알림 상태 확인
	/// </summary>
	public bool	_isNotify;

    /// <summary>
	///		메인 임무 슬롯 타이틀01
	/// </summary>
    public UILabel _txtMainTabDaily;
	/// <summary>
	///		메인 임무 슬롯 타이틀02
	/// </summary>
    public UILabel _txtMainTabDaily2;
	/// <summary>
	///		메인 임무 슬롯 타이틀03
	/// </summary>
    public UILabel _txtMainTabWeekly;
	/// <summary>
	///		메인 임무 슬롯 타이틀04
	/// </summary>
    public UILabel _txtMainTabWeekly2;
	/// <summary>
	///		메인 임무 슬롯 타이틀05
	/// </summary>
    public UILabel _txtMainTabContinue;
	/// <summary>
	///		메인 임무 슬롯 타이틀06
	/// </summary>
    public UILabel _txtMainTabContinue2;
	/// <summary>
	///		메인 임무 슬롯 타이틀07
	/// </summary>
    public UILabel _txtMainTabEvent;
	/// <summary>
	///		메인 임무 슬롯 타이틀08
	/// </summary>
    public UILabel _txtMainTabEvent2;
	/// <summary>
	///		메인 임무 보상 언어설정
	/// </summary>
	public UILabel _txtMainBtnGetReward;
	/// <summary>
	///		메인 임무 보상획득 타이틀01
	/// </summary>
    public UILabel _txtMainTabAchievement;
	/// <summary>
	///		메인 임무 보상획득 타이틀02 (흰색으로 처리하기 위함)
	/// </summary>
    public UILabel _txtMainTabAchievement2;
	/// <summary>
	///		Daily 이벤트
	/// </summary>
    public UISprite _spriteDaily;
	/// <summary>
	///		Weekly 이벤트
	/// </summary>
    public UISprite _spriteWeekly;
	/// <summary>
	///		Continue 이벤트
	/// </summary>
    public UISprite _spriteContinue;
	/// <summary>
	///		Event 이벤트
	/// </summary>
    public UISprite _spriteEvent;
	/// <summary>
	///		Achievement 이벤트
	/// </summary>
    public UISprite _spriteAchievement;

	/// <summary>
	/// Selects which mission type UpdateItemList collects. It holds the TAB_ constants, or 6 for
	/// the achievement list.
	/// </summary>
	private int _tabStatus;
	/// <summary>
	///		임무 슬롯 Root
	/// </summary>
	public GameObject				_slotRoot;
	/// <summary>
	///		임무 슬롯 원본 Prefab
	/// </summary>
	public GameObject				_slotPrefab;
	/// <summary>
	///		임무 슬롯 (계속 수행하기)
	/// </summary>
	public AchievementUISlot		_slotContinue;

	/// <summary>
	///		서버에서 받은 임무정보
	/// </summary>
	private List<AchieveInfo>	_slotDataOriginal;
	/// <summary>
	///		서버에서 받은 임무정보를 정렬
	/// </summary>
	private List<AchieveInfo>	_slotDataList = new List<AchieveInfo>();
	/// <summary>
	///		슬롯 Instantiate 리스트
	/// </summary>
	private List<AchievementUISlot> _slotList = new List<AchievementUISlot>();

	/// <summary>
	/// Vertical step between slots: the slot background height plus 10 spacing.
	/// </summary>
	private float		_prefabHeight;
	/// <summary>
	/// _curStartSlot and _curLastSlot bound the window of _slotDataList shown by the pooled slots.
	/// Start is inclusive and last is exclusive.
	/// </summary>
	private int			_curStartSlot;
	private int			_curLastSlot;
	/// <summary>
	/// Stays true while UpdateItemList rebuilds, so Update does not recycle slots mid-rebuild.
	/// </summary>
	private bool		_isUpdateScroll = true;

	/// <summary>
	///		업적 관련 슬롯 그룹
	/// </summary>
	public GameObject	_progressRoot;
	/// <summary>
	///		프로그레스 텍스트
	/// </summary>
	public UILabel		_lblProgress;
	/// <summary>
	///		프로그레스 개수 텍스트
	/// </summary>
	public UILabel		_lblProgressCount;
	/// <summary>
	///		프로그레스 바 스프라이트
	/// </summary>
	public UISprite		_spriteProgressBar;
	/// <summary>
	///		프로그레스 클리어 스프라이트
	/// </summary>
	public UISprite		_spriteProgressBarClear;
	/// <summary>
	///		보상이미지1
	/// </summary>
	public UISprite		_imgProgressRewardExp;
	/// <summary>
	///		보상1 수치
	/// </summary>
	public UILabel		_lblProgressRewardExp;
	/// <summary>
	///		보상이미지2
	/// </summary>
	public UISprite		_imgProgressRewardItem;
	/// <summary>
	///		보상2 수치
	/// </summary>
	public UILabel		_lblProgressRewardItem;
	/// <summary>
	///		진행관련 리스트
	/// </summary>
	private List<AchieveInfo> _slotDataProgressList = new List<AchieveInfo>();

	#region newSign
	public UISprite[] _spriteNewSigns; // Notify를 NewSign으로 변경
	public UISprite[] _spriteHaveSigns; // Notify를 NewSign으로 변경
	/// <summary>
	/// One entry per tab. 0 means no sign, 1 means a new reward since the tab was last viewed, and
	/// 2 means a reward is waiting but has been seen.
	/// </summary>
	private int[] _newSignStatus;
	public UIButton _btnNewSign;
	// 새로운 임무를 확인하기 위한 AchieveStorage에서 받아온 마지막으로 확인한 시간 
	private long[] _updateTimeNewSigns;
	#endregion

	#region Notify
	/// <summary>
	///		Notify Text 이름
	/// </summary>
	public UILabel	_lblNotifyActorName;
	/// <summary>
	///		Notify Text 텍스트
	/// </summary>
	public UILabel	_lblNotifyText;
	/// <summary>
	///		NotifyBtn Text 텍스트
	/// </summary>
	public UILabel	_txtNotifyBtnOK;
	/// <summary>
	///		NotifyBtn Text 텍스트
	/// </summary>
	public UILabel	_txtNotifyBtnMoveAchieve;
	/// <summary>
	///		NotifyBtn Text 텍스트
	/// </summary>
	public UILabel	_txtNotifyNewAchieve;
	#endregion

	public GameObject[] _objHide;
	public UIAtlas _atlIcon1;
	public UIAtlas _atlIcon2;
	
    public UILabel Label_AchieveSlotItem_Title; 		// 보상

    private void Awake() {
		// A second instance removes its own GameObject, so Instance always points at the first
		// one.
		if ( Instance ) {
			Destroy( this.gameObject );
			return;
		}
		Instance = this;
		_stageState = StageTypeEnum.kUnknown;
		_tabState = TabTypeEnum.kUnknown;
	}

	// Use this for initialization
	void Start() {
		// 다국어
		Localization();
	}

	private void Localization() {
		_txtMainTabDaily.text = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotDaily");
		_txtMainTabDaily2.text = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotDaily");
		_txtMainTabWeekly.text = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotWeekly");
		_txtMainTabWeekly2.text = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotWeekly");
		_txtMainTabContinue.text = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotContinue");
		_txtMainTabContinue2.text = InGameMessageTable.GetPropertyFromLanguage("_valueAchieveSlotContinue");
		_lblNotifyActorName.text = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveNotifyActorName");
		_lblNotifyText.text = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveNotifyText");
		_txtNotifyBtnOK.text = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveNotifyBtnOK");
		_txtNotifyBtnMoveAchieve.text = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveNotifyBtnMove");
		_txtNotifyNewAchieve.text = InGameMessageTable.GetPropertyFromLanguage("_txtAchieveNotifyNewAchieve");
		_txtMainBtnGetReward.text = InGameMessageTable.GetPropertyFromLanguage("_lblAchieveSlotReward");

		Label_AchieveSlotItem_Title.text = InGameMessageTable.GetPropertyFromLanguage("Quest_Reward");
	}

	#region "Show,Hide User Interface"
	public void Show() {
		Show(StageTypeEnum.kMain);
	}
	public void ShowNotify() {
		Show(StageTypeEnum.kNotify);
	}
	/// <summary>
	///     메인 임무 활성화 설정
	/// </summary>
	public void Show(StageTypeEnum stage) {
		// Below the configured account level nothing opens. The main stage shows a message first,
		// while the notify stage returns without one.
		if ( UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("AchievementLevelLimit").Note ) {
			if ( stage == StageTypeEnum.kMain ) {
			        MessageBoxUI.Instance.PushMessageBox(
				        string.Format(InGameMessageTable.GetPropertyFromLanguage("AchievementLimitAccountLevel"),
				                      Table<GlobalTableData>.GetProperty("AchievementLevelLimit").Note)
			        );
			}
			return;
		}

		for( int i = 0; i < _objHide.Length; i++ )
			_objHide[i].SetActive(false);

		// In town the panel object stays inactive even though its data is refreshed below.
		if (AchieveStorage.Instance.isTown == false)
			this.gameObject.SetActive( true );
		else
			this.gameObject.SetActive( false );

		if ( stage == StageTypeEnum.kMain ) {
			// 보여질 Stages 설정
			_stages[0].gameObject.SetActive( true );
			_stages[1].gameObject.SetActive( false );
			_stageState = StageTypeEnum.kMain;
		
			// 기본 설정값
			_tabs[TAB_CONTINUE].value = true;

			// 최신 데이터 갱신
			if (AchieveStorage.Instance != null && AchieveStorage.Instance.InfoList != null) {
				AchieveStorage.Instance.RemoveExpireList();
				// The list is replaced after expired entries are removed, so every rebuild reads
				// the storage's current list.
				_slotDataOriginal = null;
				_slotDataOriginal = AchieveStorage.Instance.InfoList;
			}

			// The slot pool is created only once. Later opens reuse it and rebuild the contents.
			if ( _slotList.Count == 0 ) {
				CreateBasicSlot();

				_tabs[TAB_CONTINUE].value = true;
			} else {
				UpdateItemList();
				UpdateProgress();
			}

			// In town the screen always lands on the continue tab.
			if (AchieveStorage.Instance.isTown)
				OnClickTab3();
		}
		else if ( stage == StageTypeEnum.kNotify ) {
			_stages[0].gameObject.SetActive( false );
			_stages[1].gameObject.SetActive( true );
			_stageState = StageTypeEnum.kNotify;
		}
	}
	/// <summary>
	///     메인 임무 비활성화 설정
	/// </summary>
	public void Hide() {
		// Resets the toggles so the next open starts on the continue tab.
		_tabs[TAB_CONTINUE].value = true;
		_tabs[TAB_WEEKLY].value = false;
		_tabs[TAB_DAILY].value = false;
		
		for( int i = 0; i < _objHide.Length; i++ )
			_objHide[i].SetActive(false);

		_stages[0].gameObject.SetActive( false );
		_stages[1].gameObject.SetActive( false );
		
		// The notify stage can be reached with the top bar hidden, so closing from it shows the
		// bar again.
		if (_stageState == StageTypeEnum.kNotify) {
			if (TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf == false) {
				TopInfoUI.Instance.gameObject.SetActive( true );
			}
		}

		this.gameObject.SetActive( false );
		_stageState = StageTypeEnum.kUnknown;

		UserInfo.Instance.SendUserInfo(false);
		TownLobbyUI.Instance.Send_C2S_Lobby_NewSign();
		if ( QuestStagePanel.Instance != null ) {
			AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
		}

		// Set after closing, so later Show and UpdateItemList calls treat the screen as opened
		// from town.
		AchieveStorage.Instance.isTown = true;
	}
	#endregion
	/// <summary>
	///		최신 임무정보 ID를 이용하여 데이터 가져오기
	/// </summary>
	private AchieveInfo GetAchieveInfoFromSlotDataOriginalByID(int achieveID) {
		// Returns null when no entry has the id. Callers stop the chain walk on null.
		foreach ( AchieveInfo v in _slotDataOriginal ) {
			if ( v.id == achieveID )
				return v;
		}
		return null;
	}

	#region "Create Item List"
	/// <summary>
	///     슬롯이 없을 시 슬롯 생성
	/// </summary>
	private void CreateBasicSlot() {
		for ( int i = 0; i < SLOT_MAX; i++ ) {
			GameObject	slot = NGUITools.AddChild( _slotRoot, _slotPrefab );
			var		script = slot.GetComponent<AchievementUISlot>();
			_slotList.Add( script );
			script.gameObject.SetActive( false );
		}

		// Measured once from the first pooled slot. For example, a background 100 high gives a
		// step of 110.
		if ( _slotPrefab != null && _prefabHeight <= 0 ) {
			// 슬롯 중심좌표로 부터 높이 계산
			_prefabHeight = _slotList[0]._imgBG.localSize.y + 10;
		}
	}
	/// <summary>
	///     슬롯 업데이트
	/// </summary>
	public void UpdateItemList() {
		_isUpdateScroll = true;
		_curStartSlot = 0;
		_curLastSlot = 0;

		//	SpringPosition 0,0,0 고정
		_springPosition.enabled = false;
		// The spring is disabled before the camera is reset to zero, so it does not pull the list
		// back to its old offset.
		_scrollCamera.transform.localPosition = Vector3.zero;
		
		_slotDataList.Clear();
		_slotDataProgressList.Clear();
		// ClearNewSign must run before the loop, because the loop marks the signs from zero. In
		// town the rebuild runs even when ClearNewSign fails.
		if ((ClearNewSign() || AchieveStorage.Instance.isTown) && _slotDataOriginal != null) {
			
			if (AchieveStorage.Instance.isTown)
				_tabStatus = TAB_CONTINUE;
			
			AchieveInfo tempData = null;

			// The last-viewed times are loaded before SetNewSign compares against them.
			UpdateTimeNewSign();
			
			for ( int i = 0; i < _slotDataOriginal.Count; i++ ) {
				tempData = _slotDataOriginal[i];
				int addIndex = 0;
				int nextID = 0;
				// Runs for every claimable entry, whatever the current tab, so every tab's sign is
				// recomputed on each rebuild.
				if ( tempData.reward ) {
					SetNewSign(tempData.Data.MissionType, tempData.update_time);
				}

				if ( tempData != null && tempData.Data != null ) {
					// 일일임무
					if ( _tabStatus == TAB_DAILY ) {
						if ( tempData.Data.MissionType == (int)MissionTypeEnum.kDaily ) {
							if ( tempData.Data.KindType == (int)KindTypeEnum.kNormal ) {
								if ( tempData.Data.Step == (int)MissionStep.kMain ) {
									_slotDataList.Add( tempData );

									// 서브임무가 있나?
									if ( 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount ) {
										do {
											addIndex++;
											nextID = tempData.Data.NextMission;
											// Follow-up missions are read by position, so they are
											// expected to sit right after their main entry in list
											// order. Only an entry whose id equals the previous
											// NextMission is added.
											tempData = _slotDataOriginal[i + addIndex];
											if ( tempData != null && tempData.Data.Step == (int)MissionStep.kSub && nextID == tempData.id ) {
												_slotDataList.Add( tempData );
											}
										} while ( tempData != null && (tempData.Data.Step == (int)MissionStep.kSub && 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount) );
									}
								}
							}
							else if ( tempData.Data.KindType == (int)KindTypeEnum.kAchiveProgress ) {
								// 진행상황 바
								_slotDataProgressList.Add( tempData );
							}
						}
					}

					// 주간임무
					else if ( _tabStatus == TAB_WEEKLY ) {
						if ( tempData.Data.MissionType == (int)MissionTypeEnum.kWeekly ) {
							if ( tempData.Data.KindType == (int)KindTypeEnum.kNormal ) {
								if ( tempData.Data.Step == (int)MissionStep.kMain ) {
									_slotDataList.Add( tempData );

									// 서브임무가 있나?
									if ( 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount ) {
										do {
											addIndex++;
											nextID = tempData.Data.NextMission;
											tempData = _slotDataOriginal[i + addIndex];
											if ( tempData != null && tempData.Data.Step == (int)MissionStep.kSub && nextID == tempData.id ) {
												_slotDataList.Add( tempData );
											}
										} while ( tempData != null && (tempData.Data.Step == (int)MissionStep.kSub && 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount) );
									}
								}
							}
							else if ( tempData.Data.KindType == (int)KindTypeEnum.kAchiveProgress ) {
								// 진행상황 바
								_slotDataProgressList.Add( tempData );
							}
						}
					}

					// 계속하기 임무
					else if ( _tabStatus == TAB_CONTINUE ) {
						if ( tempData.Data.MissionType == (int)MissionTypeEnum.kContinue ) {
							if ( tempData.Data.KindType == (int)KindTypeEnum.kNormal ) {
								if ( tempData.Data.Step == (int)MissionStep.kMain ) {

									// On the continue tab a main mission is listed when it is
									// unfinished and unclaimed, or finished with a reward pending.
									// A finished main without a pending reward is hidden, but its
									// chain is still followed.
									if ( tempData.reward == false && tempData.Data.ConditionCount > tempData.count )
										_slotDataList.Add( tempData );

									else if ( tempData.Data.ConditionCount <= tempData.count ) {
										if ( tempData.reward == true )
											_slotDataList.Add( tempData );

										// 서브임무가 있나?
										if ( 0 < tempData.Data.NextMission ) {
											do {
												nextID = tempData.Data.NextMission;
												// On this tab follow-ups are found by id, so list
												// order does not matter. Each one is listed only
												// when it is finished and claimable, or unfinished
												// and unclaimed.
												tempData = GetAchieveInfoFromSlotDataOriginalByID( nextID );

												if ( tempData != null && tempData.Data.Step == (int)MissionStep.kSub
												     && tempData.reward == true && tempData.Data.ConditionCount <= tempData.count ) {
													_slotDataList.Add( tempData );
												}
												else if ( tempData != null && tempData.Data.Step == (int)MissionStep.kSub
												          && tempData.reward == false && tempData.Data.ConditionCount > tempData.count ) {
													_slotDataList.Add( tempData );
												}

											} while ( tempData != null && (tempData.Data.Step == (int)MissionStep.kSub && 0 < tempData.Data.NextMission) );
										}
									}
								}
							}
							else if ( tempData.Data.KindType == (int)KindTypeEnum.kAchiveProgress ) {
								// 진행상황 바
								_slotDataProgressList.Add( tempData );
							}
						}
					}

					// 계속하기 - 이벤트
					else if ( _tabStatus == TAB_EVENT ) {
						if ( tempData.Data.MissionType == (int)MissionTypeEnum.kContinueEvent ) {
							if ( tempData.Data.KindType == (int)KindTypeEnum.kNormal ) {
								if ( tempData.Data.Step == (int)MissionStep.kMain ) {
									_slotDataList.Add( tempData );

									// 서브임무가 있나?
									if ( 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount ) {
										do {
											addIndex++;
											nextID = tempData.Data.NextMission;
											tempData = _slotDataOriginal[i + addIndex];
											if ( tempData != null && tempData.Data.Step == (int)MissionStep.kSub && nextID == tempData.id ) {
												_slotDataList.Add( tempData );
											}
										} while ( tempData != null && (tempData.Data.Step == (int)MissionStep.kSub && 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount) );
									}
								}
							}
							else if ( tempData.Data.KindType == (int)KindTypeEnum.kAchiveProgress ) {
								// 진행상황 바
								_slotDataProgressList.Add( tempData );
							}
						}
					}
					// 업적
					else if (_tabStatus == 6)
					{
						if (tempData.Data.MissionType == (int) MissionTypeEnum.kAchievement) {
							if (tempData.Data.KindType == (int) KindTypeEnum.kNormal) {
								if (tempData.Data.Step == (int) MissionStep.kMain) {
									_slotDataList.Add(tempData);

									// 서브임무가 있나?
									if (0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount) {
										do {
											addIndex++;
											nextID = tempData.Data.NextMission;
											tempData = _slotDataOriginal[i + addIndex];
											if (tempData != null && tempData.Data.Step == (int) MissionStep.kSub && nextID == tempData.id) {
												_slotDataList.Add(tempData);
											}
										} while (tempData != null && (tempData.Data.Step == (int) MissionStep.kSub && 0 < tempData.Data.NextMission && tempData.count == tempData.Data.ConditionCount));
									}
								}
							}
							else if (tempData.Data.KindType == (int) KindTypeEnum.kAchiveProgress) {
								// 진행상황 바
								_slotDataProgressList.Add(tempData);
							}
						}
					}
					else {	// 탭이 추가될 경우 표시

						Debug.Log( "Please update MissionType" );
					}
				}
			}

			// NewSign 갱신
			AchieveStorage.Instance.SetUpdateTimeNewSign(_tabStatus);
		}

		// 정렬
		_slotDataList.Sort( delegate ( AchieveInfo x, AchieveInfo y ) {
			return AchieveSort( x, y );
		} );

		// 탭 별로 new sign 표시
		ShowNewSign();
		
		if (AchieveStorage.Instance.isTown)
			_tabStatus = TAB_CONTINUE;
		
		// The continue tab shows only the first sorted entry, in a single fixed slot, and mirrors
		// it in MainQuestUI.
		if ( _tabStatus == TAB_CONTINUE )
        {
	        //임무 처리의 상태바 UI를 출력하는 루트 밑에 ScroolView 가 있어서 해당 UI가 보이지 않게된다.
	        _scrollCamera.gameObject.SetActive(false);    
	        
	        _slotRoot.SetActive(false);
	        _slotContinue.gameObject.SetActive( true );

	        if ( _slotDataList.Count <= 0 )
		        _slotContinue.Hide();
	        else
	        {
		        _slotContinue.Setup( _slotDataList[0] );
		        MainQuestUI.Instance.Setup( _slotDataList[0] );
	        }
        }
        else {
	        _slotRoot.SetActive(true);
	        _scrollCamera.gameObject.SetActive(true);    
		        
	        _slotContinue.gameObject.SetActive( false );

	        for ( int i = 0; i < _slotList.Count; i++ ) {
		        // 슬롯 위치 설정
		        if ( i < _slotDataList.Count && _curLastSlot < _slotDataList.Count ) {
			        _slotList[i].gameObject.SetActive( true );
			        _slotList[i].transform.localPosition = new Vector3( 0, i * -_prefabHeight, 0 );
			        _slotList[i].Setup( _slotDataList[_curLastSlot] );
			        if ( _slotList[i].gameObject.activeSelf == false )
				        _slotList[i].gameObject.SetActive( true );
			        _curLastSlot++;
		        }
		        else
			        _slotList[i].gameObject.SetActive( false );
	        }
        }

		// 슬롯 개수에 따른 스크롤 영역 설정
		if ( _slotDataList.Count <= SLOT_ONEPAGE )
			_scrollCamera.scale.y = 0;
		else
			_scrollCamera.scale.y = 1;

		_isUpdateScroll = false;
	}
	#endregion

	#region "Update Scroll"
	/// <summary>
	///     스크롤 처리
	/// </summary>
	public void Update() {
		// Recycles slots while dragging. When the view moves a full slot past a threshold, one
		// slot is moved to the other end and the camera shifts back by one step, so the visible
		// content stays in place.
		if ( _isUpdateScroll == false && _stageState == StageTypeEnum.kMain ) {
			#region "CameraPos Y Top"
			// 화면 Y 상단 이동으로 생긴 빈공간을 무시
			if ( _curLastSlot < _slotDataList.Count ) {
				// For example, with a step of 110, dragging down to -220 drops the top slot,
				// appends entry _curLastSlot, and moves the camera to -110.
				if ( _scrollCamera.transform.localPosition.y <= -_prefabHeight * 2 ) {
					_springPosition.enabled = false;
					_scrollCamera.transform.localPosition = new Vector3( 0, _scrollCamera.transform.localPosition.y + _prefabHeight, 0 );

					// 첫 슬롯 항목 삭제
					Destroy( _slotList[0].gameObject );
					_slotList.RemoveAt( 0 );
					_curStartSlot++;

					// 추가 슬롯 생성
					GameObject	slot = NGUITools.AddChild( _slotRoot, _slotPrefab );
					var		script = slot.GetComponent<AchievementUISlot>();

					script.Setup( _slotDataList[_curLastSlot] );
					_slotList.Add( script );
					_curLastSlot++;

					// 슬롯 위치 재설정
					for ( int i = 0; i < _slotList.Count; i++ ) {
						_slotList[i].transform.localPosition = new Vector3( 0, i * -_prefabHeight, 0 );
					}
				}
			}
			#endregion

			#region "CameraPos Y Bottom"
			// 화면 Y 하단 이동으로 빈공간을 무시
			if ( 0 < _curStartSlot ) {
				// The reverse case. At or above -step with earlier entries hidden, the bottom slot
				// is dropped and entry _curStartSlot-1 is prepended.
				if ( _scrollCamera.transform.localPosition.y >= -_prefabHeight ) {
					_springPosition.enabled = false;
					_scrollCamera.transform.localPosition = new Vector3( 0, _scrollCamera.transform.localPosition.y - _prefabHeight, 0 );

					// 마지막 슬롯 항목 삭제
					Destroy( _slotList[_slotList.Count - 1].gameObject );
					_slotList.RemoveAt( _slotList.Count - 1 );
					_curLastSlot--;

					// 슬롯 생성 위치 갱신
					_curStartSlot--;

					// 추가 슬롯 생성
					GameObject	slot = NGUITools.AddChild( _slotRoot, _slotPrefab );
					var		script = slot.GetComponent<AchievementUISlot>();

					script.Setup( _slotDataList[_curStartSlot] );
					_slotList.Insert( 0, script );

					// 슬롯 위치 재설정
					for ( int i = 0; i < _slotList.Count; i++ ) {
						_slotList[i].transform.localPosition = new Vector3( 0, i * -_prefabHeight, 0 );
					}
				}
			}
			#endregion
		}
	}
	#endregion

	#region "Update AchievemenUISlotProgress"
	/// <summary>
	/// Fills the progress bar from the first chain stage that is not yet completed and claimed.
	/// When the list is empty, the bar is hidden.
	/// </summary>
	public void UpdateProgress() {
		if ( 0 < _slotDataProgressList.Count ) {
			AchieveInfo	progressInfo = null;
			if ( _slotDataProgressList.Count == 1 ) {
				progressInfo = _slotDataProgressList[0];
			}
			else {
				// With several progress entries, the walk starts at the main step and follows
				// NextMission.
				progressInfo = _slotDataProgressList.Find( delegate ( AchieveInfo infoData ) {
					return infoData.Data.Step == (int) MissionStep.kMain;
				} );

				// 메인의 조건이 만족할때까지 계속
				while ( progressInfo.Data.ConditionCount <= progressInfo.count && progressInfo.reward == false ) {
					// 다음 진행상황이 있나?
					if ( 0 < progressInfo.Data.NextMission ) {
						progressInfo = _slotDataProgressList.Find( delegate ( AchieveInfo infoData ) {
							return infoData.id == progressInfo.Data.NextMission;
						} );
						// A NextMission id missing from the list aborts the update and hides the
						// slot root.
						if ( progressInfo == null ) {
							_slotRoot.SetActive( false );
							Debug.Log( "AchieveUI Error check NextMission" );
							return;
						}
					}
					else
						break;
				}
			}

			if ( progressInfo != null ) {
				// 프로그레스 활성화
				if ( _progressRoot.gameObject.activeSelf == false ) {
					_progressRoot.gameObject.SetActive( true );
				}
				if ( _spriteProgressBarClear.gameObject.activeSelf == true ) {
					_spriteProgressBarClear.gameObject.SetActive( false );
				}
				
				// 프로그레스바
				if ( _spriteProgressBar != null ) {
					// For example, a count of 3 with a target of 10 fills 0.3 of the bar.
					float progress = progressInfo.count / (float) progressInfo.Data.ConditionCount;
					_spriteProgressBar.fillAmount = progress;
				}

				// 프로그레스 텍스트
				if ( _lblProgressCount != null ) {
						_lblProgressCount.text = string.Format( "{0} / {1}", progressInfo.count.ToString( "N0" ), progressInfo.Data.ConditionCount.ToString( "N0" ) );
				}

				// 보상 이미지
				if ( _imgProgressRewardExp != null ) {
					_imgProgressRewardExp.spriteName = progressInfo.Data.RewardIcon_1;
				}
				else {
					// 메인 이미지 경로가 없을 경우 미응답
					Debug.Log( "Please Check AchievementUI RewardIcon_1" );
				}

				// 보상 Exp
				if ( _lblProgressRewardExp != null ) {
					if ( 0 < progressInfo.Data.AccountEXP ) {
						_lblProgressRewardExp.gameObject.SetActive( true );
						_lblProgressRewardExp.text = progressInfo.Data.AccountEXP.ToString( "N0" );
					}
					else
						_lblProgressRewardExp.gameObject.SetActive( false );
				}
				else {
					// 보상 Exp 경로가 없을 경우 미응답
					Debug.Log( "Please Check AchievementUI RewardExp" );
				}

				// 보상 이미지2
				if ( _imgProgressRewardItem != null ) {
					_imgProgressRewardItem.spriteName = progressInfo.Data.RewardIcon_2;
				}
				else {
					Debug.Log( "Please Check AchievementUI RewardIcon_2" );
				}

				// 보상 수치
				if ( _lblProgressRewardItem != null ) {
					_lblProgressRewardItem.text = progressInfo.Data.RewardText_2;
				}
				else {
					// 보상 Exp 경로가 없을 경우 미응답
					Debug.Log( "Please Check AchievementUI RewardItemCount" );
				}

				// 진행 목표
				if ( _lblProgress != null ) {
					_lblProgress.text = progressInfo.Data.Title;
				}

				// The reward button is enabled only when the count equals the target exactly and
				// the reward is still pending.
				if ( progressInfo.count == progressInfo.Data.ConditionCount ) {
					if ( progressInfo.reward ) {
						_btnNewSign.isEnabled = true;
						_txtMainBtnGetReward.text = InGameMessageTable.GetPropertyFromLanguage( "_lblAchieveSlotReward" );
						// The old handler is cleared first so repeated refreshes do not stack
						// several reward requests.
						_btnNewSign.onClick.Clear();
						EventDelegate e = new EventDelegate();
						// oneShot removes the delegate after the first click, so one click sends
						// one claim.
						e.oneShot = true;
						e.target = AchieveStorage.Instance;
						e.methodName = "Send_C2S_Achieve_Reward";
						// The reward request is sent for the current stage's id.
						e.parameters[0].value = progressInfo.id;

						// 업적 임무 완료시 버튼에 보상 EventDelegate를 연결
						_btnNewSign.onClick.Add( e );
					}
					else {
						_btnNewSign.isEnabled = false;
						_txtMainBtnGetReward.text = InGameMessageTable.GetPropertyFromLanguage( "Activity_HaveReceived" );
					}
				}
				else {
					_btnNewSign.isEnabled = false;
					_txtMainBtnGetReward.text = InGameMessageTable.GetPropertyFromLanguage( "Activity_NotReceiving" );
				}
			}
			else {
				// 해당 슬롯이 없으면 비활성화
				_progressRoot.gameObject.SetActive( false );
			}
		}
		else {
			// 해당 슬롯이 없으면 비활성화
			_progressRoot.gameObject.SetActive( false );
		}
	}
	#endregion

	#region "Show User Interface By Pressing Tab"
	public void OnClickTab1() {
		if ( _tabs[TAB_DAILY].value == true ) {
			_tabStatus = TAB_DAILY;
			UpdateItemList();
			UpdateProgress();
		}
	}
	public void OnClickTab2() {
		if ( _tabs[TAB_WEEKLY].value == true ) {
			_tabStatus = TAB_WEEKLY;
			UpdateItemList();
			UpdateProgress();
		}
	}
	public void OnClickTab3() {
		if ( _tabs[TAB_CONTINUE].value == true ) {
			_tabStatus = TAB_CONTINUE;
			UpdateItemList();
			UpdateProgress();
		}
	}
	public void OnClickTab4() {
		if ( _tabs[TAB_EVENT].value == true ) {
			// TAB_DAILY + 3 equals TAB_EVENT.
			_tabStatus = TAB_DAILY + 3;
			UpdateItemList();
			UpdateProgress();
		}
	}
	public void OnClickTab5() {
		// Toggle index 4 is the achievement tab. It maps to status 6, which UpdateItemList checks.
		if (_tabs[TAB_EVENT + 1].value == true)
		{
			_tabStatus = 6;
			UpdateItemList();
			UpdateProgress();
		}
	}
	#endregion

	/// <summary>
	///     업적 Notify UI
	///     업적 페이지 열기
	/// </summary>
	public void OnClickNotifyMove() {
		Hide();
		if ( TownLobbyUI.Instance != null ) {
			// 업적 페이지 보여주기
			TownLobbyUI.Instance.OnAchievementButtonClick();
		}
	}

	/// <summary>
	///     업적 Notify UI
	/// </summary>
	public void OnClickUnLockOk() {
		Hide();
	}

	/// <summary>
	///		조건이 성공한 업적부터
	/// </summary>
	public int AchieveSort( AchieveInfo src, AchieveInfo dest ) {
		// A comparison delegate for List.Sort. Negative puts src first. Entries that are null or
		// missing Data always return 1.
		if ( src != null && src.Data != null && dest != null && dest.Data != null ) {
			bool srcAchive = (src.count >= src.Data.ConditionCount);
			bool destAchive = (dest.count >= dest.Data.ConditionCount);

			// 미션 목표달성하였으나 보상을 받지 않았을 경우
			if ( srcAchive && !destAchive ) { // src 가 dest 보다 앞섰는지
				// A finished src goes before an unfinished dest only while its reward is pending.
				// Otherwise it goes after.
				if ( src.reward )	// src가 보상을 받았별
					return -1;
				else
					return 1;
			}
			// 미션 목표달성을 달성, 미달성 모두 완료
			else if ( srcAchive && destAchive ) {
				// 보상 안받으면 먼저
				if ( src.reward && !dest.reward )
					return -1;
				else if ( !src.reward && dest.reward )
					return 1;

				// When src's TaskRank is larger, this branch falls through to the final return of
				// 1.
				if ( src.Data.TaskRank < dest.Data.TaskRank )
					return -1;
				else if ( src.Data.TaskRank == dest.Data.TaskRank ) {
					return 0;
				}
			}
			// 둘다 미달성 시
			else if ( !srcAchive && !destAchive ) {
				// 미션 정렬하기
				if ( src.Data.TaskRank < dest.Data.TaskRank )
					return -1;
				else if ( src.Data.TaskRank == dest.Data.TaskRank )
					return 0;
			}
			else if ( !srcAchive && destAchive ) {
				// 미션 목표달성하였으나 보상을 받지 않았을 경우
				if ( dest.reward )	// src가 보상을 받았별
					return 1;
				else
					return -1;
			}
		}
		return 1;
	}

	#region NewSign

	/// <summary>
	///		기존의 UpdateTime 갱신을 하여 New 갱신
	/// </summary>
	void UpdateTimeNewSign() {
		if (AchieveStorage.Instance != null)
			_updateTimeNewSigns = AchieveStorage.Instance.GetUpdateTimeNewSign();
	}

	/// <summary>
	///		초기화 (로비로 돌아가면 Active 초기화 / 슬롯 리스트 갱신시 다시 재호출)
	/// </summary>
	bool ClearNewSign() {
		bool returnValue = false;
		// The status array is created only when the sprite count equals the tab count. Otherwise
		// this returns false and the rebuild is skipped outside town.
		if (_newSignStatus == null) {
			if (_spriteNewSigns.Length == _tabs.Length) {
				_newSignStatus = new int[_spriteNewSigns.Length];
				returnValue = true;
			}
			else {
				Debug.Log( "[Error/AchievementUI] Initiate newSign value" );
				return false;
			}
		}
		else {
			for (int i = 0; i < _newSignStatus.Length; i++) {
				_newSignStatus[i] = 0;
			}
			returnValue = true;
		}

		// A missing sprite reports failure, but the status has already been reset.
		for (int i = 0; i < _spriteNewSigns.Length; i++) {
			if (_spriteNewSigns[i] != null) {
				if (_spriteNewSigns[i].gameObject.activeSelf == true)
					_spriteNewSigns[i].gameObject.SetActive( false );
			}
			else {
				Debug.Log( "[Error/AchievementUI] Initiate newSign sprite" );
				returnValue = false;
			}
		}

		return returnValue;
	}

	/// <summary>
	///		현재 받는 슬롯 리스틑가 갱신될 때마다 Dictinary를 갱신하도록한다.
	/// </summary>
	public void SetNewSign (int missionNum, long finish_time) {
		// -1 이 들어 올 경우 오류 확인
		if ( missionNum >= 0 && _newSignStatus != null && _newSignStatus.Length == _spriteNewSigns.Length ) {
			switch ((MissionTypeEnum)missionNum) {
			case MissionTypeEnum.kDaily:
				// A later update_time than the tab's last view marks the tab new. Otherwise the
				// tab is marked as holding a reward, but a new mark is never lowered back to 2.
				if ( 0L < finish_time && _updateTimeNewSigns[TAB_DAILY] < finish_time ) {
					_newSignStatus[TAB_DAILY] = 1;
				}
				else if (_newSignStatus[TAB_DAILY] == 0){
					_newSignStatus[TAB_DAILY] = 2;
				}
				break;
			case MissionTypeEnum.kWeekly:
				if ( 0L < finish_time && _updateTimeNewSigns[TAB_WEEKLY] < finish_time ) {
					_newSignStatus[TAB_WEEKLY] = 1;
				}
				else if (_newSignStatus[TAB_WEEKLY] == 0){
					_newSignStatus[TAB_WEEKLY] = 2;
				}
				break;
			case MissionTypeEnum.kContinue:
				if ( 0L < finish_time && _updateTimeNewSigns[TAB_CONTINUE] < finish_time ) {
					_newSignStatus[TAB_CONTINUE] = 1;
				}
				else if (_newSignStatus[TAB_CONTINUE] == 0){
					_newSignStatus[TAB_CONTINUE] = 2;
				}
				break;
			case MissionTypeEnum.kAchievement:
				// Achievements use the achievement tab's sign, index 4 (the fifth tab).
				if ( 0L < finish_time && _updateTimeNewSigns[TAB_ACHIEVEMET] < finish_time ) {
					_newSignStatus[TAB_ACHIEVEMET] = 1;
				}
				else if (_newSignStatus[TAB_ACHIEVEMET] == 0){
					_newSignStatus[TAB_ACHIEVEMET] = 2;
				}
				break;
			// Event mission types never set a sign.
			case MissionTypeEnum.kDailyEvent:
			case MissionTypeEnum.kWeeklyEvent:
			case MissionTypeEnum.kContinueEvent:
				break;
			}
		}
	}
	/// <summary>
	///		슬롯 리스트 갱신시 초기화 이후 바로 뿌려줌
	/// </summary>
	void ShowNewSign() {
		// Each tab shows at most one of the two signs. A status of 0 leaves both hidden.
		if (_newSignStatus != null && _spriteNewSigns != null && _newSignStatus.Length == _spriteNewSigns.Length) {
			for (int i = 0; i < _spriteNewSigns.Length; i++) {
				_spriteNewSigns[i].gameObject.SetActive( false );
				_spriteHaveSigns[i].gameObject.SetActive( false );
				if (_newSignStatus[i] == 1)
					_spriteNewSigns[i].gameObject.SetActive( true );
				else if (_newSignStatus[i] == 2)
					_spriteHaveSigns[i].gameObject.SetActive( true );
			}
		}
	}
	#endregion

	/// <summary>
	/// 보상 Notify를 보여줍니다.
	/// </summary>
	public bool IsUnLockAchieve() {
		// True only when some table row's AccountLevel exactly equals the current account level. A
		// level of 0 or below never matches.
		bool ret = false;

		// 계정 레벨에 해당하는 업적을 해제했나?
		if ( UserInfo.Instance != null && AchievementTable.Instance != null ) {
			var accountLv = UserInfo.Instance.UserInfoData.accountInfo.level;
			if ( accountLv > 0 ) {
				ret = System.Array.Exists(AchievementTable.Instance.Table, (data) => { return data.AccountLevel > 0 && data.AccountLevel == accountLv;});
			}
		}
		return ret;
	}
}
