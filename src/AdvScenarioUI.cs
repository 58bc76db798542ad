/*
 * Plays tutorial scenarios as chains of scenario table entries linked by NextScenarioID. PlayStart
 * finds the start entry for a condition type and the current quest, and plays it only the first
 * time, which it records in PlayerPrefs. If the entry is missing or already shown and the
 * condition is adventure start, PlayStart starts the battle itself. Play dispatches on each
 * entry's ShapeType: some shapes call NextPlay at once, while others wait for a coroutine, a
 * dialogue click, a button or a touch. NextPlay follows the chain until an ID of 0 reaches
 * ScenarioTutorialEnd, which restores the hidden UI, the time scale and any battle that dialogue
 * paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdvScenarioUI : MonoBehaviour
{
	// 튜토리얼 시나리오 그룹0 시작 아이디
	private const int kGroup0_StartID = 100001;
	// 튜토리얼 시나리오 그룹1 시작 아이디
	private const int kGroup1_StartID = 200001;

	// Instance
	public static AdvScenarioUI	Instance;

	// 시나리오 타이틀용 UI
	public GameObject _obj_TitleBG;
	public UILabel _label_Title;
	public UILabel _label_TitleSubTitle;
	public UILabel _label_SubTitle;

	// 시나리오 블라인드판
	public UISprite _sprite_BlindPanel;

	// 시나리오 대화용 UI
	public GameObject _dialogObj;
	public UILabel _label_Dialog_Text_Left;
	public UILabel _label_Dialog_Text_Right;

	public GameObject _leftNameObj;
	public UILabel _label_LeftName;
	public UISprite _sprite_LeftImg;

	public GameObject _rightNameObj;
	public UILabel _label_RightName;
	public UISprite _sprite_RightImg;

	// 시나리오 화면에 나오는 캐릭터
	GameObject chrDummy;

	// 시나리오 그룹 변수
	// 0번은 마을 튜토리얼, 1은 어드벤처 튜토리얼 
	private int	_scenarioIdx;
	/// <summary>
	/// Group of the running scenario, set from ScenarioGroup when a kLoadScene entry plays.
	/// BattleActive treats 0 as the town battle and 1 as the adventure quest. HideUI searches
	/// TownBattleUI for 0 and AdvQuestUI for any other value.
	/// </summary>
	public int ScenarioIdx
	{
		get{ return _scenarioIdx;}
		set{ _scenarioIdx = value;}
	}


	// 현재 재생이 무엇인지
	private int _curPlayID = 0;
	// 현재 재생중인 시나리오 정보
	private AdvScenarioTableData _curData;
	// 현재 재생중인 대화 시나리오 정보
	private DialogueTableData _curDialogData;

	// 초보자 시나리오 재생중인지 ?
	// 이값이 true일때만 퀘스트 클릭, 터치 로직을 받는다.
	public bool _isScenarioTutorialPlay = false;

	/// <summary>
	/// UI objects that HideUI switched off. ShowUI re-enables those the current entry no longer
	/// lists, but entries stay here until ScenarioTutorialEnd re-enables them all and clears the
	/// list.
	/// </summary>
	List<GameObject> _hideObjList = new List<GameObject>();
	/// <summary>
	/// Last flag passed to BattleActive.
	/// </summary>
	public bool _currentBattleActive = false;
	/// <summary>
	/// Battle state that OnClickButtonEvent returns to after a button step, compared after the
	/// battle has been forced active.
	/// </summary>
	private bool _saveBattleActive = false;
	/// <summary>
	/// Set when a dialogue pauses the battle, so ScenarioTutorialEnd knows to resume it.
	/// </summary>
	private bool _dialogPausedBattle = false;

	// 화살표 이펙트
	public GameObject Fx_Tutorial_PointerRes;


	//-------- 배속 관련
	public GameObject _timescaleLabelPanel ;
	public UILabel _staticLabel_TimeScale ;
	public UILabel _staticLabel_TimeScale2 ;
	public UIToggle _toggle_TimeScale ;

	public UIButton _button_Skip ;

	/// <summary>
	/// Index into the current dialogue's Text. PushDialog resets it to 0 and OnDialogClick advances
	/// it toward Step.
	/// </summary>
	int dialogTextCount = 0;


	/// <summary>
	/// Registers the singleton and keeps the object across scene loads, localizes the skip and
	/// speed labels, and leaves the scenario UI hidden until Play activates it.
	/// </summary>
	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad( this.gameObject );

		_button_Skip.GetComponentInChildren<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage( "SkipTheStory" );
		// SetActive(false) doesn't return from Awake, so the setup below still runs on the now
		// inactive object.
		this.gameObject.SetActive( false );



		_timescaleLabelPanel.SetActive( false );
		_staticLabel_TimeScale.text = InGameSystemMessage.GetPropertyFromLanguage( "_staticLabel_TimeScale1" );
		_staticLabel_TimeScale2.text = InGameSystemMessage.GetPropertyFromLanguage( "_staticLabel_TimeScale1" );

		_button_Skip.gameObject.SetActive( false );



		_obj_TitleBG.SetActive( false );
		_label_Title.gameObject.SetActive( false );
		_label_SubTitle.gameObject.SetActive( false );
	}

	public void PlayStart( AdvScenarioConditionType contidionType )
	{
		// Stops title, subtitle or scene coroutines left from an earlier scenario so they can't
		// call NextPlay into the new chain.
		StopAllCoroutines();

		if( _obj_TitleBG != null )
		{
			_obj_TitleBG.SetActive( false );
		}

		if( _label_Title != null )
		{
			_label_Title.gameObject.SetActive( false );
		}
		
		if( _label_SubTitle != null )
		{
			_label_SubTitle.gameObject.SetActive( false );
		}



		_curData = null;
		// A start ID of 0 means there is no scenario for this condition and quest.
		_curPlayID = AdvScenarioTable.GetStartID( contidionType, QuestManager.Instance.CurCurQuestID );

		if( _curPlayID != 0 )
		{
			AdvScenarioTableData data = AdvScenarioTable.GetProperty( _curPlayID );
			if( data != null )
			{
				//어드벤처 튜토리얼 체크
				if( data.ConditionType == AdvScenarioConditionType.kAdventureClear )
				{
					// Adventure-clear scenarios are only considered once adv_clear_index reaches
					// saveClearIndex. Below that, nothing happens here, not even a battle start.
					if( UserInfo.Instance.UserInfoData.adv_clear_index >= QuestLobbyUI.Instance.saveClearIndex )
					{
						// The key joins the quest ID and the condition name, so quest 5 gives
						// "ShowAdvScenario_5_kAdventureClear". The key is set and saved before
						// playing, so a skipped or interrupted scenario is still not shown again.
						int show = PlayerPrefs.GetInt( string.Format( "ShowAdvScenario_{0}_{1}", QuestManager.Instance.CurCurQuestID, data.ConditionType.ToString()) , 0 );
						if( show == 0 )
						{
							PlayerPrefs.SetInt( string.Format( "ShowAdvScenario_{0}_{1}", QuestManager.Instance.CurCurQuestID, data.ConditionType.ToString()) , 1 );
							PlayerPrefs.Save();
							
							Play( _curPlayID );
							ShowSkipButton();
							
							this.gameObject.SetActive( true );
							
							_isScenarioTutorialPlay = true;
						}
						else
						{
							// A scenario already seen won't reach ScenarioTutorialEnd, so the
							// battle has to start here.
							if( contidionType == AdvScenarioConditionType.kAdventureStart )
							{
								QuestManager.Instance.StartBattleFromScenario();
							}
						}
					}
				}
				else
				{
					//어드벤처 튜토리얼 체크
					int show = PlayerPrefs.GetInt( string.Format( "ShowAdvScenario_{0}_{1}", QuestManager.Instance.CurCurQuestID, data.ConditionType.ToString()) , 0 );
					if( show == 0 )
					{
						PlayerPrefs.SetInt( string.Format( "ShowAdvScenario_{0}_{1}", QuestManager.Instance.CurCurQuestID, data.ConditionType.ToString()) , 1 );
						PlayerPrefs.Save();
						
						Play( _curPlayID );
						ShowSkipButton();
						
						this.gameObject.SetActive( true );
						
						_isScenarioTutorialPlay = true;
					}
					else
					{
						if( contidionType == AdvScenarioConditionType.kAdventureStart )
						{
							QuestManager.Instance.StartBattleFromScenario();
						}
					}
				}
			}
			else
			{
				if( contidionType == AdvScenarioConditionType.kAdventureStart )
				{
					QuestManager.Instance.StartBattleFromScenario();
				}
			}
		}
		else
		{
			if( contidionType == AdvScenarioConditionType.kAdventureStart )
			{
				QuestManager.Instance.StartBattleFromScenario();
			}
		}
	}

	/// <summary>
	/// Plays one entry: it restores UI that is no longer disabled, shows the entry's request
	/// message if it has one, runs its shape and then hides the UI it lists. An ID with no table
	/// entry only activates the object.
	/// </summary>
	public void Play( int table_id )
	{
		this.gameObject.SetActive( true );

		AdvScenarioTableData data = AdvScenarioTable.GetProperty( table_id );
		if( data != null )
		{
			_curData = data;

			//블라인드판 적용 확인
			_sprite_BlindPanel.gameObject.SetActive( _curData.BlindPanel );
			_dialogObj.SetActive( false );

			// Runs before the switch so objects hidden by the previous entry come back, unless
			// this entry hides them too.
			ShowUI();

			if( _curData.RequestMessageID != 0 )
			{
				RequestMessageTableData message = RequestMessageTable.GetProperty( _curData.RequestMessageID );
				if( message != null )
				{
					RequestMessageUI.Instance.Show( message );
				}
			}


			// Shapes that finish at once call NextPlay here, which recursively plays the following
			// entries. The other shapes return and advance later from a coroutine or click
			// handler.
			switch( data.ShapeType )
			{
			case ScenarioShapeType.kLoadScene:
				LoadScene();
				break;
					
			case ScenarioShapeType.kTitleTextPlay:
				TitleTextPlay();
				break;

			case ScenarioShapeType.kSubTitleTextPlay:
				SubTitleTextPlay();
				NextPlay();
				break;
			
			case ScenarioShapeType.kDialogue:
				PushDialog();
				break;
			
			case ScenarioShapeType.kScenePlay:
				StartCoroutine( PlayScene( _curData.ScenePlayName ) );
				break;

			case ScenarioShapeType.kCameraAnimation:
				StartCoroutine( "PlayBattleCamera" );
				break;
				
			case ScenarioShapeType.kButton:
				ButtonClick( );
				break;
				
			case ScenarioShapeType.kAutoPlay:
				AutoPlay( );
				NextPlay();
				break;

			case ScenarioShapeType.kSceneOff:
				SceneOff( );
				NextPlay();
				break;

			case ScenarioShapeType.kPlayBGM:
				SoundManager.Instance.PlayMusic( _curData.ScenePlayName );
				NextPlay();
				break;

			case ScenarioShapeType.kShowPlayCharacter:
				if( chrDummy != null )
				{
					chrDummy.SetActive( true );
				}
				NextPlay();
				break;

			case ScenarioShapeType.kHidePlayCharacter:
				if( chrDummy != null )
				{
					chrDummy.SetActive( false );
				}
				NextPlay();
				break;

			case ScenarioShapeType.kTouchObject:
				TouchObject( );
				break;
			}

			// NextPlay may already have run the rest of the chain, so _curData can now be a later
			// entry. If the chain ended, the object is inactive and HideUI is skipped, so nothing
			// stays hidden after ScenarioTutorialEnd.
			if( this.gameObject.activeSelf )
			{
				HideUI();
			}
		}
	}

	/// <summary>
	/// Plays the Root animation of the named tutorial scene with the main camera's far clip plane
	/// at 0, at 2x or 1x speed from the toggle. It then restores the far plane to 30 and the time
	/// scale to 1 and moves on. A missing scene or Root skips straight to the restore.
	/// </summary>
	IEnumerator PlayScene( string playSceneName )
	{
		Camera mainCam = Camera.main;
		mainCam.farClipPlane = 0;

		_timescaleLabelPanel.SetActive( true );
		if( _toggle_TimeScale.value )
		{
			Time.timeScale = 2f;
		}
		else
		{
			Time.timeScale = 1f;
		}
			
		Animation ani = null;
		GameObject sceneObject = TutorialSceneManager.Instance.GetSceneFromName( playSceneName );
		if( sceneObject != null )
		{
			sceneObject.SetActive( true );
			
			GameObject aniRoot = SystemUtil.FindChild( sceneObject.transform, "Root" );
			if( aniRoot != null )
			{
				ani = aniRoot.GetComponent<Animation>() ;
				ani.Play();
			
				while( ani.isPlaying )
				{
					// WaitForSeconds counts scaled time, so at 2x the polling happens every 0.005
					// seconds of real time.
					yield return new WaitForSeconds( 0.01f );
				}
			}
		}
		
		mainCam.farClipPlane = 30;

		_timescaleLabelPanel.SetActive( false );
		Time.timeScale = 1f;
		
		NextPlay();
	}
	
	/// <summary>
	/// Hides the tutorial scene named by this entry's ScenePlayName.
	/// </summary>
	void SceneOff()
	{
		if( _curData != null )
		{
			GameObject sceneObject = TutorialSceneManager.Instance.GetSceneFromName( _curData.ScenePlayName );
			if( sceneObject != null )
			{
				sceneObject.SetActive( false );	
			}
		}
	}

	/// <summary>
	/// Deactivating the object also stops its coroutines. The battle resumes only if a dialogue
	/// paused it and nothing has reactivated it since. The last entry's condition decides whether
	/// the adventure battle starts.
	/// </summary>
	void ScenarioTutorialEnd()
	{
		this.gameObject.SetActive( false );
		Time.timeScale = 1f;	
		_toggle_TimeScale.value = false;
		
		for( int i = 0 ; i < _hideObjList.Count ; i ++ )
		{
			_hideObjList[ i ].SetActive( true );
		}
		_hideObjList.Clear();
		
		_isScenarioTutorialPlay = false;

		if( _dialogPausedBattle && !_currentBattleActive )
		{
			BattleActive( true );
		}
		_dialogPausedBattle = false;

		if( _curData != null )
		{
			if( _curData.ConditionType == AdvScenarioConditionType.kAdventureStart )
			{
				QuestManager.Instance.StartBattleFromScenario();
			}
		}
	}

	/// <summary>
	/// Hides the previous entry's request message before advancing. With no current entry, nothing
	/// happens.
	/// </summary>
	public void NextPlay()
	{
		RequestMessageUI.Instance.Hide();

		if( _curData != null )
		{
			if( _curData.NextScenarioID == 0 )
			{
				//시나리오 끝난거. 
				ScenarioTutorialEnd();
			}
			else
			{
				Play( _curData.NextScenarioID );
			}
		}
	}

	/// <summary>
	/// Resets town and quest state, clears heroes and characters and ends the battle for the group
	/// given by ScenarioGroup. Play doesn't call NextPlay after this shape.
	/// </summary>
	void LoadScene()
	{
		if( _curData != null )
		{
			//어느 그룹씬인지 설정
			_scenarioIdx = _curData.ScenarioGroup;

			if( TownBattleUI.Instance )
			{
				TownBattleUI.Instance.Hide();
			}

			if( AdvQuestUI.Instance )
			{
				AdvQuestUI.Instance.Hide();
			}

			TownBattleManager.Instance.State = TownBattleState.kIdle;
			QuestManager.Instance.SetQuestState( QuestState.kIdle );
			QuestManager.Instance.ClearAppearMonsterList();

			PlayerManager.Instance.ClearHero();
			CharacterManager.Instance.ClearCharacter();
			BattleManager.Instance.EndBattle();
		}
	}

	void AutoPlay()
	{
	}
	
	/// <summary>
	/// Pauses or resumes play for the current group. In town (0), resuming from kWaitStart starts
	/// the tutorial play; otherwise it sets kPlaying with idle characters, and pausing is skipped
	/// while still waiting to start. In the adventure (1), resuming while loading starts the
	/// tutorial adventure, and a player caught in a skill is put back into that skill after all
	/// characters go idle. Other groups only record the flag.
	/// </summary>
	void BattleActive( bool flag )
	{
		_currentBattleActive = flag;
		
		if( _scenarioIdx == 0 )
		{
			if( flag )
			{
				if( TownBattleManager.Instance.State == TownBattleState.kWaitStart )
				{
					TownBattleManager.Instance.ScenarioTutorialPlayStart();
				}
				else
				{
					TownBattleManager.Instance.State = TownBattleState.kPlaying;
					CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
				}
			}
			else
			{
				if( TownBattleManager.Instance.State != TownBattleState.kWaitStart )
				{
					TownBattleManager.Instance.State = TownBattleState.kPause;
					CharacterManager.Instance.SetAllMoveStop();
					CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eWait );
				}
			}
		}
		else if( _scenarioIdx == 1 )
		{
			if( flag )
			{
				if( QuestManager.Instance.GetQuestState() == QuestState.kWaitLoading )
				{
					QuestManager.Instance.StartTutorialAdventure();
				}
				else if( PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter()._currentState != null && PlayerManager.Instance.GetPlayCharacter()._currentState.StateType == CharacterStateType.eSkill )
				{
					CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
					PlayerManager.Instance.GetPlayCharacter().ChangeState( CharacterStateType.eSkill );
				}
				else
				{
					CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
				}
			}
			else
			{
				if( QuestManager.Instance.GetQuestState() != QuestState.kWaitLoading )
				{
					CharacterManager.Instance.SetAllMoveStop();
					CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eWait );
					PlayerManager.Instance.GetPlayCharacter().SetDefaultState( CharacterStateType.eWait ); 
				}
			}
		}
	}
	
	/// <summary>
	/// Fades the title and its background in from 0.01 to full alpha over one second. HideTitleText
	/// holds it for three seconds, fades it out over half a second, hides it and advances, so the
	/// step lasts 3.5 seconds of scaled time.
	/// </summary>
	void TitleTextPlay( )
	{
		QuestManager.Instance.StopCameraAni();
		_label_Title.text = _curData.TitleMessage;
		_label_TitleSubTitle.text = _curData.TitleSubMessage;
		_label_Title.gameObject.SetActive( true );
		
		_label_Title.alpha = 0.01f;
		TweenAlpha ta = UITweener.Begin<TweenAlpha>( _label_Title.gameObject, 1.0f );
		ta.from = 0.01f;
		ta.to = 1f;

		_obj_TitleBG.SetActive( true );
		StartCoroutine( "HideTitleText" );
	}

	IEnumerator HideTitleText()
	{
		yield return new WaitForSeconds( 3f );
		
		TweenAlpha ta = UITweener.Begin<TweenAlpha>( _label_Title.gameObject, 0.5f );
		ta.from = 1f;
		ta.to = 0.01f;
		
		yield return new WaitForSeconds( 0.5f );
		
		_label_Title.gameObject.SetActive( false );
		_obj_TitleBG.SetActive( false );
		NextPlay();
	}
	
	/// <summary>
	/// The label stays hidden here. HideSubTitleText shows it after three seconds, fades it in,
	/// holds it, fades it to 0.1 and hides it, 6.5 seconds in all. Play has already called
	/// NextPlay, so this runs alongside later entries and stops if the object is deactivated.
	/// </summary>
	void SubTitleTextPlay( )
	{
		_label_SubTitle.text = _curData.TitleMessage;
		_label_SubTitle.gameObject.SetActive( false );
		StartCoroutine( "HideSubTitleText" );
	}
	
	IEnumerator HideSubTitleText()
	{
		yield return new WaitForSeconds( 3f );
		_label_SubTitle.gameObject.SetActive( true );

		_label_SubTitle.alpha = 0.01f;
		TweenAlpha ta = UITweener.Begin<TweenAlpha>( _label_SubTitle.gameObject, 1.0f );
		ta.from = 0.01f;
		ta.to = 1f;
		
		yield return new WaitForSeconds( 3f );
		
		ta = UITweener.Begin<TweenAlpha>( _label_SubTitle.gameObject, 0.5f );
		ta.from = 1f;
		ta.to = 0.1f;
		
		yield return new WaitForSeconds( 0.5f );
		
		_label_SubTitle.gameObject.SetActive( false );
	}

	/// <summary>
	/// Opens a dialogue and pauses the battle. Each side follows its condition: kHide hides the
	/// portrait and name, kActive shows the portrait in full color with the name and that side's
	/// text label, and kDeActive shows the portrait dimmed to 0.7 grey without a name. Both labels
	/// get the same line, and the active side decides which one shows.
	/// </summary>
	void PushDialog( )
	{
		if( _curData != null )
		{
			DialogueTableData data = DialogueTable.GetProperty( _curData.DialogueID );
			_curDialogData = data;
			if( data != null )
			{
				_dialogObj.gameObject.SetActive( true );

				dialogTextCount = 0;

				BattleActive( false );
				_dialogPausedBattle = true;

				_label_Dialog_Text_Left.gameObject.SetActive( false );
				_label_Dialog_Text_Right.gameObject.SetActive( false );

				//Hide, Active, Deactive
				switch( data.LeftCondition )
				{
				case DialogueImageConditionType.kHide :
					{
						_sprite_LeftImg.gameObject.SetActive( false );
						_leftNameObj.SetActive( false );
					}
					break;

				case DialogueImageConditionType.kActive :
					{
						_sprite_LeftImg.gameObject.SetActive( true );
						_sprite_LeftImg.width = data.LeftWidth;
						_sprite_LeftImg.height = data.LeftHeight;

						_leftNameObj.SetActive( true );
						_label_LeftName.text = data.Name;

						_sprite_LeftImg.spriteName = data.LeftImage;
						_sprite_LeftImg.color = new Color( 1f, 1f, 1f, 1f );


						_label_Dialog_Text_Left.gameObject.SetActive( true );
					}
					break;

				case DialogueImageConditionType.kDeActive :
					{
						_sprite_LeftImg.gameObject.SetActive( true );
						_sprite_LeftImg.width = data.LeftWidth;
						_sprite_LeftImg.height = data.LeftHeight;
						_sprite_LeftImg.color = new Color( 0.7f, 0.7f, 0.7f, 1f );

						_leftNameObj.SetActive( false );
					}
					break;
				}

				switch( data.RightCondition )
				{
				case DialogueImageConditionType.kHide :
					{
						_sprite_RightImg.gameObject.SetActive( false );
						_rightNameObj.SetActive( false );
					}
					break;
					
				case DialogueImageConditionType.kActive :
					{
						_sprite_RightImg.gameObject.SetActive( true );
						_sprite_RightImg.width = data.RightWidth;
						_sprite_RightImg.height = data.RightHeight;

						_rightNameObj.SetActive( true );
						_label_RightName.text = data.Name;

						_sprite_RightImg.spriteName = data.RightImage;
						_sprite_RightImg.color = new Color( 1f, 1f, 1f, 1f );

						_label_Dialog_Text_Right.gameObject.SetActive( true );
					}
					break;
					
				case DialogueImageConditionType.kDeActive :
					{
						_sprite_RightImg.gameObject.SetActive( true );
						_sprite_RightImg.width = data.RightWidth;
						_sprite_RightImg.height = data.RightHeight;
						_sprite_RightImg.spriteName = data.RightImage;
						_sprite_RightImg.color = new Color( 0.7f, 0.7f, 0.7f, 1f );

						_rightNameObj.SetActive( false );
					}
					break;
				}

				// Shows the first line, index 0. Later lines come from OnDialogClick.
				_label_Dialog_Text_Left.text = data.Text[ dialogTextCount ];
				_label_Dialog_Text_Right.text = data.Text[ dialogTextCount ];
			}
		}
	}

	/// <summary>
	/// Each click shows the next line until the count reaches Step. With Step 3, the first two
	/// clicks show Text[1] and Text[2], and the third closes the dialogue and advances. The battle
	/// stays paused until ScenarioTutorialEnd or a later step resumes it.
	/// </summary>
	void OnDialogClick()
	{
		if( _curData != null )
		{
			dialogTextCount ++;
			if( dialogTextCount >= _curDialogData.Step )
			{
				_dialogObj.gameObject.SetActive( false );
				NextPlay();
			}
			else
			{
				_label_Dialog_Text_Left.text = _curDialogData.Text[ dialogTextCount ];
				_label_Dialog_Text_Right.text = _curDialogData.Text[ dialogTextCount ];
			}
		}
		else
		{
			// With no current entry, the dialogue just closes and the battle resumes.
			_dialogObj.gameObject.SetActive( false );
			BattleActive( true );
		}
	}

	GameObject waitClickButton;
	void ButtonClick( )
	{

	}

	/// <summary>
	/// Adds the pointer effect as a child of waitClickButton. For a top-left pivot, pivotOffset (0,
	/// 1), it shifts the arrow right by half the width and down by half the height. The halves use
	/// integer division, so a width of 101 gives 50. UISlicedSprite is checked only when there is
	/// no UISprite.
	/// </summary>
	void CreateButtonArrow()
	{
		GameObject arrow = NGUITools.AddChild( waitClickButton, Fx_Tutorial_PointerRes );
		
		UISprite tppSprite = waitClickButton.GetComponent<UISprite>();
		if( tppSprite != null )
		{
			if( tppSprite.pivotOffset == new Vector2( 0f, 1f ) )
			{
				arrow.transform.localPosition = arrow.transform.localPosition + new Vector3( tppSprite.width / 2, -tppSprite.height / 2, 0f );
			}
		}
		else
		{
			UISlicedSprite tppSlicedSprite = waitClickButton.GetComponent<UISlicedSprite>();
			if( tppSlicedSprite != null )
			{
				if( tppSlicedSprite.pivotOffset == new Vector2( 0f, 1f ) )
				{
					arrow.transform.localPosition = arrow.transform.localPosition + new Vector3( tppSlicedSprite.width / 2, -tppSlicedSprite.height / 2, 0f );
				}
			}
		}
	}

	/// <summary>
	/// Removes the awaited button and the blind panel, forces the battle active, returns it to
	/// _saveBattleActive if that differs, and then advances.
	/// </summary>
	void OnClickButtonEvent()
	{
		Destroy( waitClickButton.gameObject );
		_sprite_BlindPanel.gameObject.SetActive( false );
		
		BattleActive( true );
		if( _saveBattleActive != _currentBattleActive )
		{
			BattleActive( _saveBattleActive );
		}
		
		NextPlay();
	}

	void TouchObject()
	{
	}

	GameObject _touchObjEffect;
	/// <summary>
	/// Removes the touch effect, turns on auto play for quest and town, resumes the battle, and
	/// hides the blind panel with its alpha reset to 1 before advancing.
	/// </summary>
	public void OnClickTouchObject()
	{
		if( _touchObjEffect != null )
		{
			Destroy( _touchObjEffect );
		}

		QuestManager.Instance.IsAuto = true;
		TownBattleManager.Instance.IsAuto = true;
		PlayerManager.Instance.ResetPlayAuto();



		BattleActive( true );
		_sprite_BlindPanel.gameObject.SetActive( false );
		_sprite_BlindPanel.alpha = 1f;

		NextPlay();
	}




	/// <summary>
	/// Compares GameObject names against the current entry's DisableUI. A null DisableUI re-enables
	/// every hidden object.
	/// </summary>
	void ShowUI()
	{
		if( _curData != null )
		{
			//이전에 끈 UI는 다시 켜주자.
			for( int i = 0 ; i < _hideObjList.Count ; i ++ )
			{
				string find = _curData.DisableUI == null ? null : System.Array.Find( _curData.DisableUI, rsh => rsh.Equals( _hideObjList[ i ].name ) );
				if( find == null )
				{
					_hideObjList[ i ].SetActive( true );
				}
			}
		}
	}
	
	/// <summary>
	/// Looks each name up under TownBattleUI for group 0 and under AdvQuestUI otherwise. Names that
	/// aren't found are skipped, and found objects are appended even if they are already listed.
	/// </summary>
	void HideUI()
	{
		if( _curData != null )
		{
			if( _curData.DisableUI == null )
			{
				return;
			}
			
			//이번에 화면에서 꺼줘야하는 UI떄문에 
			for( int i = 0 ; i < _curData.DisableUI.Length ; i ++ )
			{
				GameObject disableUI = null;
				if( ScenarioIdx == 0 )
				{
					disableUI = SystemUtil.FindChild( TownBattleUI.Instance.gameObject.transform, _curData.DisableUI[ i ] );
				}
				else
				{
					disableUI = SystemUtil.FindChild( AdvQuestUI.Instance.gameObject.transform, _curData.DisableUI[ i ] );
				}

				if( disableUI )
				{
					disableUI.gameObject.SetActive( false );
					_hideObjList.Add( disableUI );
				}
			}
		}
	}

	IEnumerator PlayBattleCamera()
	{
		yield break;
	}

	/// <summary>
	/// Sets the global time scale from the speed toggle. PlayScene and ScenarioTutorialEnd put it
	/// back to 1.
	/// </summary>
	public void OnChangeTimeScale()
	{
		if( _toggle_TimeScale.value )
		{
			Time.timeScale = 2f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// ShowUI runs first, so UI not listed by the current entry is back on screen alongside the
	/// skip button.
	/// </summary>
	public void ShowSkipButton()
	{
		ShowUI();
		_button_Skip.gameObject.SetActive( true );
	}

	/// <summary>
	/// Ends the scenario at once. If a scene was playing, PlayScene's restore never runs because
	/// its coroutine has stopped, so the far clip plane, speed panel and scene object are reset
	/// here.
	/// </summary>
	public void OnSkilButtonClick()
	{
		ScenarioTutorialEnd();
		
		_sprite_BlindPanel.gameObject.SetActive( false );

		StopAllCoroutines();

		if( _curData != null && _curData.ShapeType == ScenarioShapeType.kScenePlay )
		{
			Camera.main.farClipPlane = 30;
			_timescaleLabelPanel.SetActive( false );
			GameObject sceneObj = TutorialSceneManager.Instance.GetSceneFromName( _curData.ScenePlayName );
			if( sceneObj != null )
			{
				sceneObj.SetActive( false );
			}
		}

		RequestMessageUI.Instance.Hide();
	}
}
