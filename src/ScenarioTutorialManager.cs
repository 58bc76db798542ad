/*
 * Runs a table-driven scripted tutorial as a persistent singleton. Play fetches one
 * TutorialScenarioTableData row by id and acts on its ShapeType; some shapes advance at once
 * through NextPlay, while others wait for a coroutine, a click handler or a scene-load callback to
 * call NextPlay. NextPlay follows NextTutorialID: -1 ends the tutorial, 0 hands control back to
 * the running battle, and any other value plays that row. _scenarioIdx picks between two branches:
 * group 0 drives TownBattleManager and TownBattleUI, and group 1 drives QuestManager and
 * AdvQuestUI. _hideObjList holds the UI objects a row disables, so they can be restored later.
 * PlayStart or Replay must run first, and the OnLoadScene* callbacks read _curData, so they need
 * the row that made LoadScene run.
 */
using System.Collections;
using UnityEngine;

public class ScenarioTutorialManager : MonoBehaviour
{
	private const int kGroup0_StartID = 100001;

	/// <summary>
	/// Set in Awake, so the most recent instance to wake is the one other code reaches.
	/// </summary>
	public static ScenarioTutorialManager Instance;

	public UILabel _label_Title;

	public UILabel _label_SubTitle;

	public UISprite _sprite_BlindPanel;

	public GameObject _dialogObj;

	public UILabel _label_Dialog_Text_Left;

	public UILabel _label_Dialog_Text_Right;

	public GameObject _leftNameObj;

	public UILabel _label_LeftName;

	public UISprite _sprite_LeftImg;

	public GameObject _rightNameObj;

	public UILabel _label_RightName;

	public UISprite _sprite_RightImg;

	/// <summary>
	/// Root object that every spawned monster, wall, tutorial object and created hero is parented
	/// to. A scene-load callback builds it again, and kShow/kHidePlayCharacter toggle all of its
	/// children at once.
	/// </summary>
	private GameObject chrDummy;

	/// <summary>
	/// Selects the branch used by BattleActive, AutoPlay, HideUI, LoadScene and PlayBattleCamera.
	/// It is copied from ScenarioGroup in LoadScene and forced to 0 by PlayStart until tutorial
	/// step 0 is cleared.
	/// </summary>
	private int _scenarioIdx;

	/// <summary>
	/// First row played by PlayStart. Only group 0 assigns it, so with any other index the previous
	/// value is played again.
	/// </summary>
	private int _curPlayID;

	/// <summary>
	/// Row being executed, or null when no step is pending. NextPlay with NextTutorialID 0 and
	/// ScenarioTutorialEnd both null it.
	/// </summary>
	private TutorialScenarioTableData _curData;

	private DialogueTableData _curDialogData;

	public bool _isScenarioTutorialPlay;

	/// <summary>
	/// Last flag passed to BattleActive. It reports whether the battle was left running or paused.
	/// </summary>
	public bool _currentBattleActive;

	/// <summary>
	/// Snapshot taken by ButtonClick so OnClickButtonEvent can put the battle back in its earlier
	/// state.
	/// </summary>
	private bool _saveBattleActive;

	public GameObject Fx_Tutorial_PointerRes;

	public GameObject _timescaleLabelPanel;

	public UILabel _staticLabel_TimeScale;

	public UILabel _staticLabel_TimeScale2;

	public UIToggle _toggle_TimeScale;

	public UIButton _button_Skip;

	public UIPanel _buttonPanel;

	/// <summary>
	/// Starts from the login result's tutorial value and goes up by one each time the group 1 scene
	/// is loaded.
	/// </summary>
	private int m_SkipNum;

	/// <summary>
	/// Index into _curDialogData.Text. PushDialog sets it to 0 and OnDialogClick advances it until
	/// it reaches Step.
	/// </summary>
	private int dialogTextCount;

	/// <summary>
	/// Clickable copy of the prompted UI element, placed on _buttonPanel. OnClickButtonEvent and
	/// OnSkilButtonClick destroy it.
	/// </summary>
	private GameObject waitClickButton;

	private GameObject m_ArrowObj;

	private GameObject _touchObjEffect;

	/// <summary>
	/// When true, Send_TutorialUI is not sent from LoadScene or ScenarioTutorialEnd. It is cleared
	/// again at the end.
	/// </summary>
	private bool _isReplay;

	/// <summary>
	/// Objects that HideUI deactivated. ShowUI reactivates the ones the next row no longer lists,
	/// and ScenarioTutorialEnd reactivates all of them.
	/// </summary>
	private System.Collections.Generic.List<GameObject> _hideObjList = new System.Collections.Generic.List<GameObject>();

	public int ScenarioIdx
	{
		get
		{
			return _scenarioIdx;
		}
		set
		{
			_scenarioIdx = value;
		}
	}

	private void Awake()
	{
		Instance = this;
		// The manager survives scene loads, which LoadScene relies on, and stays inactive until
		// PlayStart shows it.
		Object.DontDestroyOnLoad(base.gameObject);
		base.gameObject.SetActive(false);
		_timescaleLabelPanel.SetActive(false);
		_staticLabel_TimeScale.text = InGameSystemMessage.GetPropertyFromLanguage("_staticLabel_TimeScale1");
		_staticLabel_TimeScale2.text = InGameSystemMessage.GetPropertyFromLanguage("_staticLabel_TimeScale1");
		_button_Skip.transform.FindChild("Label").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("SkipTheStory");
		_label_Title.gameObject.SetActive(false);
		_label_SubTitle.gameObject.SetActive(false);
		// Only the skip-button label is localised here. Both time-scale labels use the same
		// message key.
		m_SkipNum = (int)ClientSocket.Instance._loginResult.tutorial;
	}

	public void PlayStart()
	{
		base.gameObject.SetActive(true);
		// Until step 0 is recorded as cleared, the tutorial always restarts from group 0.
		if (!ClientSocket.Instance.IsClearTutorialStep(0))
		{
			_scenarioIdx = 0;
		}
		switch (_scenarioIdx)
		{
		case 0:
			_curPlayID = 100001;
			break;
		}
		_isScenarioTutorialPlay = true;
		Play(_curPlayID);
	}

	public void Play(int table_id)
	{
		// An unknown id returns without changes, so _curData and the UI stay as they were and no
		// step follows.
		TutorialScenarioTableData property = TutorialScenarioTable.GetProperty(table_id);
		if (property == null)
		{
			return;
		}
		_curData = property;
		_sprite_BlindPanel.gameObject.SetActive(_curData.BlindPanel);
		_dialogObj.SetActive(false);
		// ShowUI runs against the new row first, so UI hidden by earlier rows comes back unless
		// this row lists it too. HideUI at the end then hides this row's names.
		ShowUI();
		if (_curData.RequestMessageID != 0)
		{
			RequestMessageTableData requestMessage = RequestMessageTable.GetProperty(_curData.RequestMessageID);
			if (requestMessage != null)
			{
				RequestMessageUI.Instance.Show(requestMessage);
			}
		}
		// When the global FirstStoryOpen note equals 1, the tutorial ends before any shape runs.
		// HideUI then returns early because ScenarioTutorialEnd has cleared _curData.
		int note = Table<GlobalTableData>.GetProperty("FirstStoryOpen").Note;
		if (note == 1)
		{
			ScenarioTutorialEnd();
			HideUI();
			return;
		}
		// Shapes followed by NextPlay chain into the next row in the same call. kLoadScene,
		// kDialogue, kScenePlay, kCameraAnimation, kButton and kTouchObject return and wait for a
		// callback, click or coroutine to advance.
		switch (property.ShapeType)
		{
		case ScenarioShapeType.kLoadScene:
			LoadScene();
			break;
		case ScenarioShapeType.kTitleTextPlay:
			TitleTextPlay();
			NextPlay();
			break;
		case ScenarioShapeType.kSubTitleTextPlay:
			SubTitleTextPlay();
			NextPlay();
			break;
		case ScenarioShapeType.kMonsterEvent:
			CharacterManager.Instance.AddScenarioTutorialMonsterEvent(_curData.CreateHeroID, _curData.RegisterEventID, _curData.HP);
			NextPlay();
			break;
		case ScenarioShapeType.kDialogue:
			PushDialog();
			break;
		case ScenarioShapeType.kScenePlay:
			StartCoroutine(PlayScene(_curData.ScenePlayName));
			break;
		case ScenarioShapeType.kCharacterCreate:
			CreateCharacter();
			NextPlay();
			break;
		case ScenarioShapeType.kCameraAnimation:
			StartCoroutine("PlayBattleCamera");
			break;
		case ScenarioShapeType.kButton:
			ButtonClick();
			break;
		case ScenarioShapeType.kAutoPlay:
			AutoPlay();
			NextPlay();
			break;
		case ScenarioShapeType.kSceneOff:
			SceneOff();
			NextPlay();
			break;
		case ScenarioShapeType.kPlayBGM:
			SoundManager.Instance.PlayMusic(_curData.ScenePlayName);
			NextPlay();
			break;
		case ScenarioShapeType.kShowPlayCharacter:
			if (chrDummy != null)
			{
				chrDummy.SetActive(true);
			}
			NextPlay();
			break;
		case ScenarioShapeType.kHidePlayCharacter:
			if (chrDummy != null)
			{
				chrDummy.SetActive(false);
			}
			NextPlay();
			break;
		case ScenarioShapeType.kTouchObject:
			TouchObject();
			break;
		}
		// Because of the synchronous chaining above, _curData may by now be a later row or null.
		// HideUI applies whatever row is current.
		HideUI();
	}

	private IEnumerator PlayScene(string playSceneName)
	{
		Camera mainCam = Camera.main;
		// A far clip plane of 0 leaves the main camera's view volume empty, so no world geometry
		// is drawn behind the cutscene. 30 restores it afterwards.
		mainCam.farClipPlane = 0f;
		_timescaleLabelPanel.SetActive(true);
		// The toggle's state at the start picks double or normal speed. OnChangeTimeScale applies
		// later changes made while the scene plays.
		if (_toggle_TimeScale.value)
		{
			Time.timeScale = 2f;
		}
		else
		{
			Time.timeScale = 1f;
		}
		Animation ani = null;
		GameObject sceneObj = TutorialSceneManager.Instance.GetSceneFromName(playSceneName);
		// If the scene or its Root child is missing, the coroutine skips straight to restoring the
		// camera and calling NextPlay.
		if (sceneObj != null)
		{
			sceneObj.SetActive(true);
			GameObject aniRoot = SystemUtil.FindChild(sceneObj.transform, "Root");
			if (aniRoot != null)
			{
				ani = aniRoot.GetComponent<Animation>();
				ani.Play();
				while (ani.isPlaying)
				{
					// AdvQuestUI is hidden again on every poll for as long as the animation runs,
					// so anything that shows it in the meantime is undone within one tick.
					if (AdvQuestUI.Instance != null && AdvQuestUI.Instance.gameObject != null && AdvQuestUI.Instance.gameObject.activeInHierarchy)
					{
						AdvQuestUI.Instance.gameObject.SetActive(false);
					}
					// The wait uses scaled time. At 2x speed each poll lasts about 0.005 real
					// seconds.
					yield return new WaitForSeconds(0.01f);
				}
			}
		}
		mainCam.farClipPlane = 30f;
		_timescaleLabelPanel.SetActive(false);
		Time.timeScale = 1f;
		NextPlay();
	}

	private void SceneOff()
	{
		if (_curData != null)
		{
			GameObject sceneFromName = TutorialSceneManager.Instance.GetSceneFromName(_curData.ScenePlayName);
			if (sceneFromName != null)
			{
				sceneFromName.SetActive(false);
			}
		}
	}

	private void ScenarioTutorialEnd()
	{
		// Deactivating the manager's GameObject also stops its running coroutines, such as
		// PlayScene or PlayBattleCamera.
		base.gameObject.SetActive(false);
		Time.timeScale = 1f;
		_toggle_TimeScale.value = false;
		// Every object hidden by any row is restored. Destroyed entries compare equal to null and
		// are skipped.
		for (int i = 0; i < _hideObjList.Count; i++)
		{
			if (_hideObjList[i] != null)
			{
				_hideObjList[i].SetActive(true);
			}
		}
		_hideObjList.Clear();
		_curData = null;
		_isScenarioTutorialPlay = false;
		TownBattleManager.Instance.State = TownBattleState.kIdle;
		QuestManager.Instance.SetQuestState(QuestState.kIdle);
		PlayerManager.Instance.ClearHero();
		CharacterManager.Instance.ClearCharacter();
		BattleManager.Instance.EndBattle();
		if (!_isReplay)
		{
			// Reports state 1 to the server. LoadScene reports 0 when group 1 begins.
			ClientSocket.Instance.Send_TutorialUI(1);
		}
		if (TownInfo.Instance != null)
		{
			TownInfo.Instance.Send_C2S_TownInfoRecvCheck();
		}
		if (AdvQuestUI.Instance != null)
		{
			Object.Destroy(AdvQuestUI.Instance.gameObject);
		}
		if (TownBattleUI.Instance.gameObject.activeSelf)
		{
			TownBattleUI.Instance.Hide();
		}
		_isReplay = false;
	}

	public void NextPlay()
	{
		// The request message is hidden on every advance, even when there is no current row.
		RequestMessageUI.Instance.Hide();
		if (_curData == null)
		{
			return;
		}
		if (_curData.NextTutorialID == -1)
		{
			ScenarioTutorialEnd();
		}
		else if (_curData.NextTutorialID != 0)
		{
			Play(_curData.NextTutorialID);
		}
		else
		{
			_sprite_BlindPanel.gameObject.SetActive(false);
			_curData = null;
			BattleActive(true);
		}
	}

	private void LoadScene()
	{
		if (_curData == null)
		{
			return;
		}
		// The row's ScenarioGroup decides the branch for this and every later step.
		_scenarioIdx = _curData.ScenarioGroup;
		if ((bool)TownBattleUI.Instance)
		{
			TownBattleUI.Instance.Hide();
		}
		if ((bool)AdvQuestUI.Instance)
		{
			AdvQuestUI.Instance.Hide();
		}
		// The current battle, quest state, heroes and characters are torn down before any new
		// scene loads. A group other than 0 or 1 ends up here with nothing loaded and no further
		// step.
		TownBattleManager.Instance.State = TownBattleState.kIdle;
		QuestManager.Instance.SetQuestState(QuestState.kIdle);
		QuestManager.Instance.ClearAppearMonsterList();
		PlayerManager.Instance.ClearHero();
		CharacterManager.Instance.ClearCharacter();
		BattleManager.Instance.EndBattle();
		if (_scenarioIdx == 0)
		{
			LoadingUI.Instance.LoadSecene(_curData.LoadSceneID, LoadingUI.LoadingUIState.kTutorialTownBattle, string.Empty);
		}
		else
		{
			if (_scenarioIdx != 1)
			{
				return;
			}
			m_SkipNum++;
			if (!_isReplay)
			{
				ClientSocket.Instance.Send_TutorialUI(0);
			}
			LoadingUI.Instance.LoadSecene(_curData.LoadSceneID, LoadingUI.LoadingUIState.kTutorialQuestBattle, string.Empty);
			// AdvQuestUI is created inactive if missing, so AutoPlay and HideUI can find it after
			// the quest scene loads.
			if (AdvQuestUI.Instance == null)
			{
				GameObject advQuestObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
				advQuestObj.SetActive(false);
			}
		}
	}

	public void OnLoadSceneTownBattle()
	{
		// A fresh root is created, but any earlier root is not destroyed here.
		// OnLoadSceneQuestBattle does destroy it.
		chrDummy = new GameObject();
		MonsterTable.Instance.ReadFile("MonsterTable_1");
		TownBattleManager.Instance.ScenarioTutorialLoadComplete();
		TownBattleUI.Instance.HideTownBattleUI();
		BattleManager.Instance.StartBattle(BattleTypeEnum.kTownBattle);
		TutorialSettingTableData property = TutorialSettingTable.GetProperty(_curData.ScenarioGroup);
		if (property != null)
		{
			PlayerManager.Instance.CreateTutorialTownBattlePlayerParty(chrDummy, property.MainTeamHero);
		}
		// Each TBHeroSlot entry becomes a level 30, enchant 5 hero, and every nonzero skill id is
		// mapped to 2. For example, with four entries, slots 0 to 3 are filled and the loop below
		// clears slots 4 to 9.
		for (int i = 0; i < property.TBHeroSlot.Length; i++)
		{
			HeroInfo heroInfo = new HeroInfo();
			heroInfo.hero_table_id = property.TBHeroSlot[i];
			heroInfo.level = 30;
			heroInfo.enchant = 5;
			System.Collections.Generic.Dictionary<int, int> dictionary = new System.Collections.Generic.Dictionary<int, int>();
			for (int j = 0; j < heroInfo.tableData.SkillID.Length; j++)
			{
				if (heroInfo.tableData.SkillID[j] != 0)
				{
					dictionary.Add(heroInfo.tableData.SkillID[j], 2);
				}
			}
			heroInfo.skill_list = dictionary;
			TownBattleUI.Instance.SetTownBattleHeroSlot(i, heroInfo);
		}
		for (int k = 4; k < 10; k++)
		{
			TownBattleUI.Instance.SetTownBattleHeroSlot(k, null);
		}
		BattleManager.Instance.StartBattle(BattleTypeEnum.kTownBattle);
		// ConditionScene names the quest monster table that fills chrDummy. Monsters are put into
		// eWait so nothing moves until a later step resumes the battle.
		LoadMonsterTable(_curData.ConditionScene);
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		NextPlay();
	}

	public void OnLoadSceneQuestBattle()
	{
		MonsterTable.Instance.ReadFile("MonsterTable_1");
		// Destroying the previous root also removes every monster and hero spawned under it.
		if (chrDummy != null)
		{
			Object.Destroy(chrDummy);
		}
		chrDummy = new GameObject();
		BattleManager.Instance.StartBattle(BattleTypeEnum.kAdvQuest);
		TutorialSettingTableData property = TutorialSettingTable.GetProperty(_curData.ScenarioGroup);
		if (property != null)
		{
			PlayerManager.Instance.CreateTutorialPlayerParty(chrDummy, property.MainTeamHero);
		}
		BattleManager.Instance.StartBattle(BattleTypeEnum.kAdvQuest);
		LoadMonsterTable(_curData.ConditionScene);
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
		if (PlayerManager.Instance.GetPlayCharacter() != null)
		{
			PlayerManager.Instance.GetPlayCharacter().SetDefaultState(CharacterStateType.eWait);
		}
		QuestManager.Instance.TutorialQuestSceneLoadComplete();
		NextPlay();
	}

	private void AutoPlay()
	{
		if (_curData == null)
		{
			return;
		}
		// AutoPlayType true resumes the battle and false pauses it. The UI below follows the same
		// flag.
		if (_curData.AutoPlayType)
		{
			BattleActive(true);
		}
		else
		{
			BattleActive(false);
		}
		if (_scenarioIdx == 0)
		{
			if (_curData.AutoPlayType)
			{
				// The town UI is shown with its disappear cloud animation only when it was hidden
				// before.
				if (!TownBattleUI.Instance.gameObject.activeSelf)
				{
					TownBattleUI.Instance.Show();
					TownBattleUI.Instance.PlayCloudAni("disappear");
				}
				TownBattleUI.Instance.ShowTownBattleUI();
			}
			else
			{
				TownBattleUI.Instance.HideTownBattleUI();
			}
			return;
		}
		if (_scenarioIdx != 1)
		{
			return;
		}
		if (_curData.AutoPlayType)
		{
			if ((bool)AdvQuestUI.Instance && !AdvQuestUI.Instance.gameObject.activeSelf)
			{
				AdvQuestUI.Instance.Show();
				if (AdvShardPanelUI.Instance != null)
				{
					AdvShardPanelUI.Instance.Hide();
				}
			}
			if ((bool)AdvQuestUI.Instance)
			{
				AdvQuestUI.Instance.ShowQuestUIPanel();
			}
			// HideUI runs again because showing the quest UI can bring back elements the current
			// row disables.
			HideUI();
			if (PlayerManager.Instance.GetPlayCharacter() != null)
			{
				if (PlayerManager.Instance.GetPlayCharacter()._currentState != null)
				{
					// The player is reset to idle unless it is mid-skill, so an active skill is
					// not interrupted.
					if (PlayerManager.Instance.GetPlayCharacter()._currentState.StateType != CharacterStateType.eSkill)
					{
						PlayerManager.Instance.GetPlayCharacter().SetDefaultState(CharacterStateType.eIdle);
						PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eIdle);
					}
				}
				else
				{
					PlayerManager.Instance.GetPlayCharacter().SetDefaultState(CharacterStateType.eIdle);
					PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eIdle);
				}
			}
		}
		else if ((bool)AdvQuestUI.Instance)
		{
			AdvQuestUI.Instance.HideQuestUI();
		}
	}

	private void BattleActive(bool flag)
	{
		_currentBattleActive = flag;
		// Group 0. A battle still in kWaitStart is started by resuming it, and pausing leaves it
		// alone. Otherwise resuming sets kPlaying, and pausing sets kPause and stops all movement.
		if (_scenarioIdx == 0)
		{
			if (flag)
			{
				if (TownBattleManager.Instance.State == TownBattleState.kWaitStart)
				{
					TownBattleManager.Instance.ScenarioTutorialPlayStart();
				}
				else
				{
					TownBattleManager.Instance.State = TownBattleState.kPlaying;
					CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
				}
			}
			else if (TownBattleManager.Instance.State != TownBattleState.kWaitStart)
			{
				TownBattleManager.Instance.State = TownBattleState.kPause;
				CharacterManager.Instance.SetAllMoveStop();
				CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
			}
			return;
		}
		if (_scenarioIdx != 1)
		{
			return;
		}
		if (flag)
		{
			// Any object named FX_Group_Root is destroyed on each resume in group 1.
			GameObject fxGroupRoot = GameObject.Find("FX_Group_Root");
			if (fxGroupRoot != null)
			{
				Object.Destroy(fxGroupRoot);
			}
			if (QuestManager.Instance.GetQuestState() == QuestState.kWaitLoading)
			{
				QuestManager.Instance.StartTutorialAdventure();
			}
			else if (PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter()._currentState != null && PlayerManager.Instance.GetPlayCharacter()._currentState.StateType == CharacterStateType.eSkill)
			{
				CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
				PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eSkill);
			}
			else
			{
				CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
			}
		}
		else if (QuestManager.Instance.GetQuestState() != QuestState.kWaitLoading)
		{
			CharacterManager.Instance.SetAllMoveStop();
			CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
			PlayerManager.Instance.GetPlayCharacter().SetDefaultState(CharacterStateType.eWait);
		}
	}

	private void TitleTextPlay()
	{
		_label_Title.text = _curData.TitleMessage;
		_label_Title.gameObject.SetActive(true);
		// The title fades in over 1 s. HideTitleText waits one frame and 3 s, then fades it out
		// over 0.5 s, so it is visible for about 4.5 s in total.
		_label_Title.alpha = 0.01f;
		TweenAlpha tweenAlpha = TweenAlpha.Begin(_label_Title.gameObject, 1f);
		tweenAlpha.from = 0.01f;
		tweenAlpha.to = 1f;
		StartCoroutine("HideTitleText");
	}

	private IEnumerator HideTitleText()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(3f);
		TweenAlpha ta = TweenAlpha.Begin(_label_Title.gameObject, 0.5f);
		ta.from = 1f;
		ta.to = 0.01f;
		yield return new WaitForSeconds(0.5f);
		_label_Title.gameObject.SetActive(false);
	}

	private void SubTitleTextPlay()
	{
		_label_SubTitle.text = _curData.TitleMessage;
		// The subtitle stays hidden for the first 3 s. HideSubTitleText then fades it in over 1 s,
		// keeps it for the rest of a 3 s span, fades to 0.1 over 0.5 s and deactivates it, about
		// 6.5 s in total.
		_label_SubTitle.gameObject.SetActive(false);
		StartCoroutine("HideSubTitleText");
	}

	private IEnumerator HideSubTitleText()
	{
		yield return new WaitForSeconds(3f);
		_label_SubTitle.gameObject.SetActive(true);
		_label_SubTitle.alpha = 0.01f;
		TweenAlpha ta = TweenAlpha.Begin(_label_SubTitle.gameObject, 1f);
		ta.from = 0.01f;
		ta.to = 1f;
		yield return new WaitForSeconds(3f);
		ta = TweenAlpha.Begin(_label_SubTitle.gameObject, 0.5f);
		ta.from = 1f;
		ta.to = 0.1f;
		yield return new WaitForSeconds(0.5f);
		_label_SubTitle.gameObject.SetActive(false);
	}

	private void PushDialog()
	{
		if (_curData == null)
		{
			return;
		}
		// A missing dialogue row returns with _curDialogData null and the dialog closed. Nothing
		// in this method then advances the step.
		DialogueTableData property = DialogueTable.GetProperty(_curData.DialogueID);
		_curDialogData = property;
		if (property == null)
		{
			return;
		}
		_dialogObj.gameObject.SetActive(true);
		dialogTextCount = 0;
		// The battle is paused for as long as the dialog is open.
		BattleActive(false);
		_label_Dialog_Text_Left.gameObject.SetActive(false);
		// kActive shows a side's portrait at full colour with its name and text label. kDeActive
		// shows the portrait greyed to 0.7 with no name. kHide hides both.
		switch (property.LeftCondition)
		{
		case DialogueImageConditionType.kHide:
			_sprite_LeftImg.gameObject.SetActive(false);
			_leftNameObj.SetActive(false);
			break;
		case DialogueImageConditionType.kActive:
			_sprite_LeftImg.gameObject.SetActive(true);
			_sprite_LeftImg.width = property.LeftWidth;
			_sprite_LeftImg.height = property.LeftHeight;
			_leftNameObj.SetActive(true);
			_label_LeftName.text = property.Name;
			_sprite_LeftImg.spriteName = property.LeftImage;
			_sprite_LeftImg.color = new Color(1f, 1f, 1f, 1f);
			_label_Dialog_Text_Left.gameObject.SetActive(true);
			break;
		case DialogueImageConditionType.kDeActive:
			_sprite_LeftImg.gameObject.SetActive(true);
			_sprite_LeftImg.width = property.LeftWidth;
			_sprite_LeftImg.height = property.LeftHeight;
			_sprite_LeftImg.spriteName = property.LeftImage;
			_sprite_LeftImg.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			_leftNameObj.SetActive(false);
			break;
		}
		_label_Dialog_Text_Right.gameObject.SetActive(false);
		switch (property.RightCondition)
		{
		case DialogueImageConditionType.kHide:
			_sprite_RightImg.gameObject.SetActive(false);
			_rightNameObj.SetActive(false);
			break;
		case DialogueImageConditionType.kActive:
			_sprite_RightImg.gameObject.SetActive(true);
			_sprite_RightImg.width = property.RightWidth;
			_sprite_RightImg.height = property.RightHeight;
			_rightNameObj.SetActive(true);
			_label_RightName.text = property.Name;
			_sprite_RightImg.spriteName = property.RightImage;
			_sprite_RightImg.color = new Color(1f, 1f, 1f, 1f);
			_label_Dialog_Text_Right.gameObject.SetActive(true);
			break;
		case DialogueImageConditionType.kDeActive:
			_sprite_RightImg.gameObject.SetActive(true);
			_sprite_RightImg.width = property.RightWidth;
			_sprite_RightImg.height = property.RightHeight;
			_sprite_RightImg.spriteName = property.RightImage;
			_sprite_RightImg.color = new Color(0.7f, 0.7f, 0.7f, 1f);
			_rightNameObj.SetActive(false);
			break;
		}
		// Both labels receive the same line. Only a side whose condition is kActive has its text
		// label visible.
		_label_Dialog_Text_Left.text = property.Text[dialogTextCount];
		_label_Dialog_Text_Right.text = property.Text[dialogTextCount];
	}

	private void OnDialogClick()
	{
		if (_curData != null)
		{
			dialogTextCount++;
			// Step is the number of lines. With Step 3, the first two clicks show Text[1] and
			// Text[2], and the third click closes the dialog and advances.
			if (dialogTextCount >= _curDialogData.Step)
			{
				_dialogObj.gameObject.SetActive(false);
				NextPlay();
				return;
			}
			_label_Dialog_Text_Left.text = _curDialogData.Text[dialogTextCount];
			_label_Dialog_Text_Right.text = _curDialogData.Text[dialogTextCount];
		}
		else
		{
			_dialogObj.gameObject.SetActive(false);
			BattleActive(true);
		}
	}

	private void LoadMonsterTable(int tableID)
	{
		if (DataTable.LoadQuestMonsterTable(tableID))
		{
			// Each row of the loaded quest monster table spawns one object under chrDummy. Portal
			// start and end rows are skipped.
			for (int i = 0; i < Table<QuestMonsterTableData>.Count; i++)
			{
				QuestMonsterTableData questMonsterTableData = Table<QuestMonsterTableData>.DataList[i];
				MonsterTableData property = MonsterTable.GetProperty(questMonsterTableData.MonsterTableDataCode);
				if (property == null)
				{
					continue;
				}
				MONSTER_TYPE mONSTER_TYPE = (MONSTER_TYPE)property.MonsterType;
				if (mONSTER_TYPE == MONSTER_TYPE.kPortalStart || mONSTER_TYPE == MONSTER_TYPE.kPortalEnd)
				{
					continue;
				}
				// Walls and tutorial objects get their own component and are not registered with
				// CharacterManager, so state changes to all characters do not reach them.
				if (mONSTER_TYPE == MONSTER_TYPE.kWallObject)
				{
					string path = ResourceManager.CharacterPath() + property.DataCode;
					GameObject original = ResourceManager.Instance.RetrieveObject<GameObject>(path);
					if (original != null)
					{
						GameObject wallObj = (GameObject)Object.Instantiate(original, questMonsterTableData.creationPos, questMonsterTableData.creationRotate);
						wallObj.transform.parent = chrDummy.transform;
						WallObject wallObject = wallObj.AddComponent<WallObject>();
						wallObject.SetMonsterTableID(questMonsterTableData.MonsterTableDataCode);
					}
				}
				else if (mONSTER_TYPE == MONSTER_TYPE.kTutorialObject)
				{
					string path = ResourceManager.CharacterPath() + property.DataCode;
					GameObject original = ResourceManager.Instance.RetrieveObject<GameObject>(path);
					if (original != null)
					{
						GameObject tutorialObj = (GameObject)Object.Instantiate(original, questMonsterTableData.creationPos, questMonsterTableData.creationRotate);
						tutorialObj.transform.parent = chrDummy.transform;
						tutorialObj.name = tutorialObj.name.Replace("(Clone)", string.Empty);
						TutorialObject tutorialObject = tutorialObj.AddComponent<TutorialObject>();
						tutorialObject.SetMonsterTableID(questMonsterTableData.MonsterTableDataCode);
					}
				}
				else
				{
					string path = ResourceManager.CharacterPath() + property.DataCode;
					GameObject original = ResourceManager.Instance.RetrieveObject<GameObject>(path);
					if (original != null)
					{
						GameObject monsterObj = (GameObject)Object.Instantiate(original, questMonsterTableData.creationPos, questMonsterTableData.creationRotate);
						monsterObj.transform.parent = chrDummy.transform;
						MonsterCharacter monsterCharacter = monsterObj.AddComponent<MonsterCharacter>();
						monsterCharacter._groupID = questMonsterTableData.GroupID;
						monsterCharacter._step = questMonsterTableData.Step;
						monsterCharacter.LoadMonster(questMonsterTableData.MonsterTableDataCode);
						// UID is the row's index in the quest monster table.
						monsterCharacter.UID = i;
						if (mONSTER_TYPE == MONSTER_TYPE.kTownObject)
						{
							monsterCharacter._isTownObject = true;
						}
						else if (mONSTER_TYPE == MONSTER_TYPE.kQuestObject)
						{
							monsterCharacter._isQuestObject = true;
						}
						if (mONSTER_TYPE != MONSTER_TYPE.kWallObject && mONSTER_TYPE != MONSTER_TYPE.kTutorialObject)
						{
							CharacterManager.Instance.AddCharacter(monsterCharacter);
						}
					}
				}
			}
		}
		// Step 1 monsters are enabled even when the table failed to load.
		CharacterManager.Instance.EnableStepMonster(1, true);
	}

	private void CreateCharacter()
	{
		if (_curData == null)
		{
			return;
		}
		HeroTableData property = HeroTable.GetProperty(_curData.CreateHeroID);
		// A hero is only created while a player character exists. Otherwise the step is silently
		// skipped and Play still advances.
		if (property != null && !(PlayerManager.Instance == null) && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			string path = ResourceManager.CharacterPath() + property.DataCode;
			GameObject original = ResourceManager.Instance.RetrieveObject<GameObject>(path);
			if (original != null)
			{
				GameObject spawnPoint = GameObject.Find(_curData.SpawnPositionID);
				// The spawn point is found by object name, and its local position and rotation are
				// used as the new hero's pose.
				GameObject heroObj = (GameObject)Object.Instantiate(original, spawnPoint.transform.localPosition, spawnPoint.transform.localRotation);
				heroObj.transform.parent = chrDummy.transform;
				HeroCharacter heroCharacter = heroObj.AddComponent<HeroCharacter>();
				HeroInfo heroInfo = new HeroInfo();
				heroInfo.hero_table_id = _curData.CreateHeroID;
				heroInfo.level = 30;
				heroInfo.enchant = 5;
				System.Collections.Generic.Dictionary<int, int> dictionary = new System.Collections.Generic.Dictionary<int, int>();
				for (int i = 0; i < property.SkillID.Length; i++)
				{
					if (property.SkillID[i] != 0)
					{
						dictionary.Add(property.SkillID[i], 2);
					}
				}
				heroInfo.skill_list = dictionary;
				// The hero is configured like the town slot heroes: level 30, enchant 5, every
				// nonzero skill mapped to 2, and it starts in eWait with auto skills on.
				heroCharacter.SetHeroData(property, heroInfo, 0);
				heroCharacter.SetDefaultState(CharacterStateType.eWait);
				heroCharacter._isAutoSkill = true;
				heroCharacter._bAuto = true;
				CharacterManager.Instance.AddCharacter(heroCharacter);
			}
			else
			{
				NativeDebug.LogError("Character Prefab Not Found Path : " + path);
			}
		}
	}

	private void ButtonClick()
	{
		// The current battle state is saved before pausing, so OnClickButtonEvent can restore it.
		_saveBattleActive = _currentBattleActive;
		BattleActive(false);
		_sprite_BlindPanel.gameObject.SetActive(true);
		// The prompted element is found by object name. If nothing matches, no copy or arrow is
		// made and nothing here triggers OnClickButtonEvent.
		GameObject targetUI = GameObject.Find(_curData.TargetUIName);
		if ((bool)targetUI)
		{
			// The copy sits on _buttonPanel at the original's world position, so it is clickable
			// above the blind panel. Its click is routed to OnClickButtonEvent on this object.
			waitClickButton = NGUITools.AddChild(_buttonPanel.gameObject, targetUI);
			SystemUtil.GameObjectDeepCopyExclusionUISprite(targetUI, waitClickButton);
			waitClickButton.gameObject.transform.position = targetUI.transform.position;
			waitClickButton.gameObject.transform.parent = _buttonPanel.gameObject.transform;
			UIButtonMessage uIButtonMessage = waitClickButton.AddComponent<UIButtonMessage>();
			uIButtonMessage.target = base.gameObject;
			uIButtonMessage.functionName = "OnClickButtonEvent";
			uIButtonMessage.trigger = UIButtonMessage.Trigger.OnClick;
			CreateButtonArrow();
		}
	}

	private void CreateButtonArrow()
	{
		GameObject arrow = NGUITools.AddChild(waitClickButton, Fx_Tutorial_PointerRes);
		m_ArrowObj = arrow;
		UISprite sprite = waitClickButton.GetComponent<UISprite>();
		if (sprite != null)
		{
			// Pivot offset (0,1) is a top-left pivot. The arrow is moved half the width right and
			// half the height down to centre it. For a 200x80 sprite that is +100 and -40, using
			// integer halves.
			if (sprite.pivotOffset == new Vector2(0f, 1f))
			{
				arrow.transform.localPosition = arrow.transform.localPosition + new Vector3(sprite.width / 2, -sprite.height / 2, 0f);
			}
			return;
		}
		UISlicedSprite slicedSprite = waitClickButton.GetComponent<UISlicedSprite>();
		if (slicedSprite != null && slicedSprite.pivotOffset == new Vector2(0f, 1f))
		{
			arrow.transform.localPosition = arrow.transform.localPosition + new Vector3(slicedSprite.width / 2, -slicedSprite.height / 2, 0f);
		}
	}

	private void OnClickButtonEvent()
	{
		Object.Destroy(waitClickButton.gameObject);
		_sprite_BlindPanel.gameObject.SetActive(false);
		// The battle is always resumed first. If it was paused when the prompt began, it is then
		// paused again, so it ends in its saved state.
		BattleActive(true);
		if (_saveBattleActive != _currentBattleActive)
		{
			BattleActive(_saveBattleActive);
		}
		NextPlay();
	}

	private void TouchObject()
	{
		// Auto play is turned off so the player has to touch the object. The blind panel is made
		// nearly transparent rather than deactivated.
		QuestManager.Instance.IsAuto = false;
		TownBattleManager.Instance.IsAuto = false;
		PlayerManager.Instance.ResetPlayAuto();
		BattleActive(false);
		_sprite_BlindPanel.gameObject.SetActive(true);
		_sprite_BlindPanel.alpha = 0.01f;
		GameObject targetUI = GameObject.Find(_curData.TargetUIName);
		if ((bool)targetUI)
		{
			_touchObjEffect = NGUITools.AddChild(_buttonPanel.gameObject, Fx_Tutorial_PointerRes);
			Camera main = Camera.main;
			Camera camera = NGUITools.FindCameraForLayer(_touchObjEffect.layer);
			// The target's world position is mapped through the main camera's viewport into the UI
			// camera's world space. Z is flattened to 0 so the pointer sits on the UI plane.
			Vector3 position = camera.ViewportToWorldPoint(main.WorldToViewportPoint(targetUI.transform.position));
			position.z = 0f;
			_touchObjEffect.transform.position = position;
			targetUI.AddComponent<TutorialTouchObject>();
		}
	}

	public void OnClickTouchObject()
	{
		if (_touchObjEffect != null)
		{
			Object.Destroy(_touchObjEffect);
		}
		// Reverses TouchObject: auto play comes back on, the battle resumes, and the blind panel's
		// alpha returns to 1 for later rows.
		QuestManager.Instance.IsAuto = true;
		TownBattleManager.Instance.IsAuto = true;
		PlayerManager.Instance.ResetPlayAuto();
		BattleActive(true);
		_sprite_BlindPanel.gameObject.SetActive(false);
		_sprite_BlindPanel.alpha = 1f;
		NextPlay();
	}

	private void ShowUI()
	{
		if (_curData == null)
		{
			return;
		}
		int index = 0;
		// The index does not advance after a removal, because the next entry moves into the same
		// slot. Null entries are skipped without being removed. Objects the current row still
		// lists in DisableUI stay hidden.
		while (index < _hideObjList.Count)
		{
			if (_hideObjList[index] != null)
			{
				string disabledName = System.Array.Find(_curData.DisableUI, (string rsh) => rsh.Equals(_hideObjList[index].name));
				if (disabledName == null)
				{
					_hideObjList[index].SetActive(true);
					_hideObjList.Remove(_hideObjList[index]);
				}
				else
				{
					index++;
				}
			}
			else
			{
				index++;
			}
		}
	}

	private void HideUI()
	{
		if (_curData == null)
		{
			return;
		}
		for (int i = 0; i < _curData.DisableUI.Length; i++)
		{
			GameObject hideObj = null;
			// Group 0 looks names up under the town battle UI, and every other group under the
			// quest UI. Names that are not found are ignored.
			if (ScenarioIdx == 0)
			{
				if ((bool)TownBattleUI.Instance)
				{
					hideObj = SystemUtil.FindChild(TownBattleUI.Instance.gameObject.transform, _curData.DisableUI[i]);
				}
			}
			else if ((bool)AdvQuestUI.Instance)
			{
				hideObj = SystemUtil.FindChild(AdvQuestUI.Instance.gameObject.transform, _curData.DisableUI[i]);
			}
			if ((bool)hideObj)
			{
				hideObj.SetActive(false);
				_hideObjList.Add(hideObj);
			}
		}
	}

	private IEnumerator PlayBattleCamera()
	{
		if (_curData != null)
		{
			// Group 0 uses the town camera animation and every other group the quest one. Both are
			// polled every 0.1 s of scaled time until they finish.
			if (_scenarioIdx == 0)
			{
				TownBattleManager.Instance.PlayCameraAni(_curData.ClipName);
				while (TownBattleManager.Instance.IsPlayCameraAni())
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
			else
			{
				QuestManager.Instance.PlayCameraAni(_curData.ClipName);
				while (QuestManager.Instance.IsPlayCameraAni())
				{
					yield return new WaitForSeconds(0.1f);
				}
			}
		}
		// NextPlay runs even when there was no row; it then only hides the request message.
		NextPlay();
	}

	public void OnChangeTimeScale()
	{
		if (_toggle_TimeScale.value)
		{
			Time.timeScale = 2f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	public void ShowSkipButton()
	{
		// UI hidden by the current row is restored before the skip button appears.
		ShowUI();
		_button_Skip.gameObject.SetActive(true);
	}

	public void OnSkilButtonClick()
	{
		// The prompt copy and its arrow are removed before ending, so no clickable copy stays on
		// _buttonPanel.
		if (waitClickButton != null)
		{
			Object.Destroy(waitClickButton);
			waitClickButton = null;
		}
		if (m_ArrowObj != null)
		{
			Object.Destroy(m_ArrowObj);
			m_ArrowObj = null;
		}
		ScenarioTutorialEnd();
		_sprite_BlindPanel.gameObject.SetActive(false);
		RequestMessageUI.Instance.Hide();
	}

	public void Replay()
	{
		_isReplay = true;
		// Forcing group 0 makes PlayStart replay from row 100001. _isReplay keeps the replay from
		// being reported to the server.
		_scenarioIdx = 0;
		_curPlayID = 0;
		ShowSkipButton();
		PlayStart();
	}
}
