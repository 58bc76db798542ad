/*
 * Plays the battle-start banner and, once its "appear" clip finishes, hides it and hands off to
 * the manager for the current battle type. Show activates the object, plays the clip and restarts
 * a coroutine that adds the battle-start effect to the player character. Update polls the clip
 * every frame. When the clip ends, Hide deactivates the object, so the hand-off runs once per
 * Show. Outside tutorials the hand-off also starts the player's quest, or idles the character in
 * guild quests.
 */
using UnityEngine;
using System.Collections;

public class BattleStartUI : MonoBehaviour
{
    /// <summary>
    /// Only the first instance registers itself. A later copy's Awake leaves Instance unchanged and
    /// does not hide that copy.
    /// </summary>
    public static BattleStartUI Instance = null;

    public Animation _ani = null;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Starting hidden means Update does not run until Show activates the object.
            Hide();
        }
    }

    void Update()
    {
        if (_ani != null)
        {
            // Show starts "appear" in the same step that activates the object, so this check
            // becomes true only after the clip has played through.
            if (!_ani.IsPlaying("appear"))
            {
                Hide();

                // The branches differ only in which manager starts its UI and in what happens to
                // the player outside a tutorial. Battle types not listed here just hide the
                // banner.
                if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
                {
                    // True when the scenario tutorial flag is set, or when TutorialUI is playing,
                    // whether the scenario manager is absent or present with its flag off. In that
                    // case only the quest UI starts and the player's quest is left alone.
                    if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                        || (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay && TutorialUI.Instance && TutorialUI.Instance.IsPlaying
                        || ScenarioTutorialManager.Instance == null && TutorialUI.Instance && TutorialUI.Instance.IsPlaying))
                    {
                        QuestManager.Instance.StartAdvQuestUI();
                    }
                    else
                    {
                        QuestManager.Instance.StartAdvQuestUI();
                        PlayerManager.Instance.StartQuest();
                    }
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
                {
                    if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                        || (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay && TutorialUI.Instance && TutorialUI.Instance.IsPlaying
                        || ScenarioTutorialManager.Instance == null && TutorialUI.Instance && TutorialUI.Instance.IsPlaying))
                    {
                        ChallengeBattleManager.Instance.StartAdvQuestUI();
                    }
                    else
                    {
                        ChallengeBattleManager.Instance.StartAdvQuestUI();
                        PlayerManager.Instance.StartQuest();
                    }
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
                {
                    if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                        || (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay && TutorialUI.Instance && TutorialUI.Instance.IsPlaying
                        || ScenarioTutorialManager.Instance == null && TutorialUI.Instance && TutorialUI.Instance.IsPlaying))
                    {
                        TrialBattleManager.Instance.StartAdvQuestUI();
                    }
                    else
                    {
                        TrialBattleManager.Instance.StartAdvQuestUI();
                        PlayerManager.Instance.StartQuest();
                    }
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
                {
                    if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                        || (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay && TutorialUI.Instance && TutorialUI.Instance.IsPlaying
                        || ScenarioTutorialManager.Instance == null && TutorialUI.Instance && TutorialUI.Instance.IsPlaying))
                    {
                        GuildQuestBattleManager.Instance.StartAdvQuestUI();
                    }
                    else
                    {
                        GuildQuestBattleManager.Instance.StartAdvQuestUI();
                        // Guild quests put the player character into the idle state instead of
                        // calling StartQuest.
                        PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eIdle);
                    }
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
                {
                    if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                        || (ScenarioTutorialManager.Instance && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay && TutorialUI.Instance && TutorialUI.Instance.IsPlaying
                        || ScenarioTutorialManager.Instance == null && TutorialUI.Instance && TutorialUI.Instance.IsPlaying))
                    {
                        WorldBossBattleManager.Instance.StartAdvQuestUI();
                    }
                    else
                    {
                        WorldBossBattleManager.Instance.StartAdvQuestUI();
                        PlayerManager.Instance.StartQuest();
                    }

                }
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);

        if (_ani != null)
        {
            _ani.Play("appear");
            // Stopping by name before starting means repeated Show calls keep at most one waiting
            // coroutine.
            StopCoroutine("ShowCharacterEffect");
            StartCoroutine("ShowCharacterEffect");
        }
    }

    IEnumerator ShowCharacterEffect()
    {
        // Polls every 0.1 seconds until a player character exists, then adds the effect once.
        while (PlayerManager.Instance.GetPlayCharacter() == null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        PlayerManager.Instance.GetPlayCharacter().CharacterAddEffect(EffectID.kBattle_start,true);
        yield break;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
