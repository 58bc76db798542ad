using System.Collections;
using UnityEngine;

/// <summary>
/// Loads a scene behind the loading screen, then tells the manager that asked for it that the
/// scene is there, by the kind of load (LoadingUIState). While it loads, PacketManager holds the
/// incoming packets; they are handed on once the scene's manager has been told.
/// </summary>
public class LoadingUI : MonoBehaviour
{
	public enum LoadingUIState
	{
		kTownLobby,
		kAdvQuest,
		kBattleChallenge,
		kBattleTrial,
		kWorldBoss,
		kPvpArena,
		kTownBattle,
		kTownPve,
		kGuildPvp,
		kGuildQuest,
		kHeroDuel,
		kGhostTrain,
		kTransriptBoss,
		kHeroBG,
		kSomeoneHeroBG,
		kSomeoneTownBG,
		kJapanDraw,
		kTutorialTownBattle,
		kTutorialQuestBattle
	}

	/// <summary>
	/// Which boss a kWorldBoss load is for.
	/// </summary>
	public enum WorldBossSubState
	{
		kNormal,
		kInvasion
	}

	public static LoadingUI Instance;

	public GameObject _loadingPanel;
	public UISprite _progressBar;
	public UILabel _tipLabel;
	/// <summary>
	/// Shows how many monsters of the quest QuestManager has set up.
	/// </summary>
	public UISlider _monsterSlider;

	public string _loadSceneName;
	public LoadingUIState _state;
	public WorldBossSubState worldBossSubState = WorldBossSubState.kNormal;
	/// <summary>
	/// Set by the battle managers before they load a battle scene; cleared when a load ends.
	/// </summary>
	public bool _bQuestScene;

	bool _isLoading;
	AsyncOperation _asyncOperation;

	public bool IsLoading { get { return _isLoading; } }

	void Awake()
	{
		Instance = this;
		_loadingPanel.SetActive(false);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void SetMonserSlider(bool show)
	{
		_monsterSlider.gameObject.SetActive(show);
		_monsterSlider.value = 0f;
	}

	public void LoadSecene(string sceneName, LoadingUIState state)
	{
		LoadSecene(sceneName, state, string.Empty);
	}

	/// <summary>
	/// tip is shown on the loading screen, e.g. a quest's loading tip.
	/// </summary>
	public void LoadSecene(string sceneName, LoadingUIState state, string tip)
	{
		_loadSceneName = sceneName;
		_state = state;
		_isLoading = true;
		_loadingPanel.SetActive(true);
		_progressBar.fillAmount = 0f;
		_tipLabel.text = tip;
		StopCoroutine("LoadStart");
		StartCoroutine("LoadStart");
	}

	IEnumerator LoadStart()
	{
		// The frame being drawn finishes before the old scene goes.
		yield return new WaitForEndOfFrame();
		ResourceManager.Instance.ClearRes();
		_asyncOperation = Application.LoadLevelAsync(_loadSceneName);
		while (!_asyncOperation.isDone)
		{
			_progressBar.fillAmount = _asyncOperation.progress;
			yield return null;
		}
		_progressBar.fillAmount = 1f;
		_asyncOperation = null;
		yield return new WaitForEndOfFrame();

		_isLoading = false;
		_bQuestScene = false;
		_loadingPanel.SetActive(false);
		OnLoadComplete();
		PacketManager.Instance.PushLoadingPacket();
	}

	void Update()
	{
		if (_monsterSlider.gameObject.activeSelf && QuestManager.Instance != null && QuestManager.Instance.startMonsterSlider && QuestManager.Instance.maxMonstersNum > 0)
		{
			_monsterSlider.value = (float)(QuestManager.Instance.currentMonstersNum + 1) / QuestManager.Instance.maxMonstersNum;
		}
	}

	/// <summary>
	/// Hands the loaded scene to the manager of this kind of load.
	/// </summary>
	void OnLoadComplete()
	{
		switch (_state)
		{
		case LoadingUIState.kTownLobby:
			if (TownLobbyUI.Instance != null)
			{
				TownLobbyUI.Instance.TownSceneLoadComplete();
				if (TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby)
				{
					TownLobbyUI.Instance.Show();
				}
			}
			break;
		case LoadingUIState.kAdvQuest:
			QuestManager.Instance.LoadQuestDate();
			break;
		case LoadingUIState.kBattleChallenge:
			ChallengeBattleManager.Instance.ChallengeSceneLoadComplete();
			break;
		case LoadingUIState.kBattleTrial:
			TrialBattleManager.Instance.MagicTrialSceneLoadComplete();
			break;
		case LoadingUIState.kWorldBoss:
			if (worldBossSubState == WorldBossSubState.kInvasion)
			{
				WorldBossBattleManager.Instance.InvasionBossSceneLoadComplete();
			}
			else
			{
				WorldBossBattleManager.Instance.WorldBossSceneLoadComplete();
			}
			break;
		case LoadingUIState.kPvpArena:
			// The arena screen's play state shows the battle overlay, and the end waits for it.
			PvpArenaUI.Instance.ChangeState(PvpArenaUI.PvpArenaUIState.kPvpArenaPlay);
			PvpArenaManager.Instance.PvpArenaSceneLoadComplete();
			break;
		// The town battle's overlay (its clouds, labels and finish) shows with the town battle's scene.
		case LoadingUIState.kTownBattle:
			TownBattleUI.Instance.Show();
			TownBattleManager.Instance.TownBattleSceneLoadComplete();
			break;
		case LoadingUIState.kTownPve:
			TownBattleUI.Instance.Show();
			TownBattleManager.Instance.TownBattlePveSceneLoadComplete();
			break;
		case LoadingUIState.kGuildPvp:
			GuildPVPBattleManager.Instance.LoadGuildPVPBattleComplete();
			break;
		case LoadingUIState.kGuildQuest:
			GuildQuestBattleManager.Instance.LoadQuestComplete();
			break;
		case LoadingUIState.kHeroDuel:
			HeroDuelUIManager.Instance.StartBattle();
			break;
		case LoadingUIState.kGhostTrain:
			GhostTrainUIManager.Instance.StartBattle();
			break;
		case LoadingUIState.kTransriptBoss:
			TranscriptBossBattleManager.Instance.LoadSceneComplete();
			break;
		case LoadingUIState.kHeroBG:
			HeroBG.Instance.Show();
			HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
			break;
		case LoadingUIState.kSomeoneHeroBG:
			SomeoneUI.Instance.StatusShowHeros();
			break;
		case LoadingUIState.kSomeoneTownBG:
			SomeoneUI.Instance.StatusRecoveryMemorise();
			break;
		case LoadingUIState.kJapanDraw:
			JapanDrawUI.Instance.Show();
			break;
		case LoadingUIState.kTutorialTownBattle:
			ScenarioTutorialManager.Instance.OnLoadSceneTownBattle();
			break;
		case LoadingUIState.kTutorialQuestBattle:
			ScenarioTutorialManager.Instance.OnLoadSceneQuestBattle();
			break;
		}
	}
}
