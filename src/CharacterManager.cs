/*
 * Keeps one persistent registry of the characters in a battle and answers queries over it:
 * nearest-target searches, lookups by PVP, guild or boss ids, and state changes applied to many
 * characters at once. Enemies with a group id are also indexed by group, so a monster that engages
 * a target can pass that target to idle members of its group. A counter of monsters in the current
 * step goes up when EnableStepMonster shows a step and down on the death paths.
 * AllDeadCurrentStepMonster reads that counter, and the targeting methods use it to keep portals
 * unselectable until the step is cleared. StartQuest empties the list, the group index and the
 * counter, so it belongs before a new quest's characters are added; most branches also depend on
 * the battle type reported by BattleManager.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-level manager reached through Instance; its state lives only in the fields below and
/// outlives scene loads.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake by the first manager to wake. Later copies destroy their own GameObject, so
    /// other code always reaches the surviving one through this field.
    /// </summary>
    public static CharacterManager Instance;

    private void Awake()
    {
        if (Instance != null)
        {
            // The duplicate removes itself. Its OnDestroy then sees Instance != this and leaves
            // the live singleton in place.
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            // Keeps the manager alive across scene loads, so registered characters persist between
            // battles until StartQuest or ClearCharacter empties the list.
            DontDestroyOnLoad(this);
        }
    }
    /// <summary>
    /// Registration order matters. The nearest-target searches replace their pick only when a
    /// candidate is strictly closer, so on equal distances the earlier entry wins.
    /// </summary>
    private List<Character> _characters = new List<Character>();
    /// <summary>
    /// Maps a group id to the enemies registered with it. GetMonsterGroup hands out these same list
    /// objects, so editing a returned list edits the index.
    /// </summary>
    Dictionary<int, List<Character>> _monsterGroup = new Dictionary<int, List<Character>>();
    /// <summary>
    /// Colliders switched off by PreventClickMonster(true). The list is null until first use and
    /// set back to null after the colliders are switched on again.
    /// </summary>
    List<CapsuleCollider> _monsterColliderList = null;

    /// <summary>
    /// Monsters still expected alive in the current step. Decrements are not bounded, so the value
    /// can fall below zero; AllDeadCurrentStepMonster treats any value at or below zero as a
    /// cleared step.
    /// </summary>
    int _currentStepMonster = 0;

    // Use this for initialization
    void Start()
    {

    }
    /// <summary>
    /// Resets list, group index and step counter for a new quest. It neither stops coroutines nor
    /// touches the collider list.
    /// </summary>
    public void StartQuest()
    {
        _characters.Clear();
        _monsterGroup.Clear();
        _currentStepMonster = 0;
    }
    /// <summary>
    /// Empties only the character list and stops coroutines running on this component. Group lists
    /// and the step counter keep their contents, so GetMonsterGroup can still return earlier
    /// characters until StartQuest runs.
    /// </summary>
    public void ClearCharacter()
    {
        _characters.Clear();
        StopAllCoroutines();
    }
    /// <summary>
    /// Registers a character; null is ignored. Nothing checks for duplicates, so adding the same
    /// character twice puts it twice in the list and, for grouped enemies, twice in its group.
    /// </summary>
    public void AddCharacter(Character character)
    {
        if (character != null)
        {
            _characters.Add(character);

            if(character._isEnemy)
            {
                // A group id of -1 marks an enemy with no group; such enemies go only into the
                // flat list.
                if (character._groupID != -1)
                {
                    // For example, the first enemy with group 3 finds no list, so a new list [A]
                    // is stored under 3. A second enemy B gets that same list back and is
                    // appended, giving [A, B].
                    List<Character> group = GetMonsterGroup(character._groupID);
                    if (group == null)
                    {
                        group = new List<Character>();
                    }

                    group.Add(character);

                    // When the key exists, the stored list is the one just edited, so this
                    // assignment stores the same reference again. The Add branch runs only for a
                    // group id seen for the first time.
                    if(_monsterGroup.ContainsKey(character._groupID))
                    {
                        _monsterGroup[character._groupID] = group;
                    }
                    else
                    {
                        _monsterGroup.Add(character._groupID, group);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns null for an id that was never registered; every caller in this class checks for that
    /// before use.
    /// </summary>
    public List<Character> GetMonsterGroup(int groupID)
    {
        List<Character> group = null;

        _monsterGroup.TryGetValue(groupID, out group);

        return group;
    }
    /// <summary>
    /// Called when attackMonster engages target. Every other group member that is alive, active,
    /// not a town or quest object and has no current _target gets target as its _realTarget.
    /// </summary>
    public void TargetBroadcastInGroup(Character attackMonster,Character target)
    {
        // In an adventure quest, the broadcast is suppressed while the quest is in its boss-appear
        // state.
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (QuestManager.Instance.GetQuestState() == QuestState.kBossAppear)
            {
                return;
            }
        }
		                                    
        // Unity's bool conversion makes this false for a null or destroyed attacker. An ungrouped
        // attacker (-1) alerts nobody.
        if (attackMonster && attackMonster._groupID != -1)
        {
            List<Character> monsterGroup = GetMonsterGroup(attackMonster._groupID);
            if (monsterGroup != null)
            {
                for (int i = 0; i < monsterGroup.Count; ++i)
                {
                    if (monsterGroup[i] == null)
                        continue;

                    if (monsterGroup[i].IsDead)
                        continue;

                    if(monsterGroup[i]._isTownObject)
                        continue;

                    if (monsterGroup[i]._isQuestObject)
                        continue;

                    if (!monsterGroup[i].IsActive())
                        continue;

                    if (monsterGroup[i] == attackMonster)
                        continue;

                    // Members that already have a _target keep fighting it and are not redirected.
                    if (monsterGroup[i]._target == null)
                    {
                        // The exclamation mark shows only when the member had no _realTarget
                        // before, so repeated broadcasts do not show it again.
                        if (monsterGroup[i]._realTarget == null)
                            monsterGroup[i].AddExclamationMark();

                        monsterGroup[i]._realTarget = target;

                        // Only members that have a state and are currently moving are switched
                        // straight to attack. Idle members just receive the new _realTarget.
                        if (monsterGroup[i]._currentState && monsterGroup[i].IsMove())
                            monsterGroup[i].ChangeState(CharacterStateType.eAttack);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Clears the static only when this object is the singleton, so a destroyed duplicate cannot
    /// null out the live manager.
    /// </summary>
    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
        _characters.Clear();
    }

    /// <summary>
    /// Looks the character up by reference. When found, it clears its target and takes it out of
    /// its group list. The step counter is not changed here.
    /// </summary>
    public void RemoveCharacter(Character character)
    {
        Character removeCharacter = _characters.Find(rhs => rhs == character);
        if (removeCharacter)
        {
            removeCharacter._target = null;

            // For an ungrouped enemy (-1), GetMonsterGroup returns null because AddCharacter never
            // stores that key, so no group list is touched.
            if (removeCharacter._groupID != 0)
            {
                List<Character> monsterGroup = GetMonsterGroup(removeCharacter._groupID);

                if (monsterGroup != null)
                {
                    monsterGroup.Remove(removeCharacter);
                }
            }
        }

        _characters.Remove(removeCharacter);
    }
    /// <summary>
    /// Unlike RemoveCharacter, this lowers the step counter by one for each character found,
    /// whatever its step or side. It leaves the character in its group list, where
    /// TargetBroadcastInGroup skips it through IsDead.
    /// </summary>
    public void RemoveDeadCharacter(Character character)
    {
        Character removeCharacter = _characters.Find(rhs => rhs == character);
        if (removeCharacter)
        {
            removeCharacter._target = null;

            _currentStepMonster--;
        }
        _characters.Remove(removeCharacter);
    }
    /// <summary>
    /// Kills every enemy of the given step by zeroing hp, setting the dead flag and entering eDead.
    /// Portals are skipped. The characters stay registered and the step counter is not changed.
    /// </summary>
    public void RemoveStepMonster(int step)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i]._isPortal)
                continue;

            if (_characters[i] != null && _characters[i]._step == step && _characters[i]._isEnemy)
            {
                _characters[i]._hp = 0;
                _characters[i]._bDead = true;

                _characters[i].ChangeState(CharacterStateType.eDead);
            }
        }
    }
    /// <summary>
    /// For example, a counter of 2 gives false; after two deaths it is 0 and gives true. Before any
    /// step is enabled the counter is 0, so this is also true.
    /// </summary>
    public bool AllDeadCurrentStepMonster()
    {
        if (_currentStepMonster <= 0)
            return true;

        return false;
    }

    /// <summary>
    /// With enable true, each enemy of the step is shown or kept hidden according to its appear
    /// type, and each one counted raises the step counter. With enable false, the step's enemies
    /// are hidden without touching the counter. Portals are skipped either way.
    /// </summary>
    public void EnableStepMonster(int step, bool enable)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i] != null && _characters[i]._step == step && _characters[i]._isEnemy)
            {
                if (_characters[i]._isPortal)
                    continue;

                // Quest objects are only toggled active and, when enabling, counted. They never go
                // through the appear-type handling below.
                if (_characters[i]._isQuestObject)
                {
                    _characters[i].gameObject.SetActive(enable);
                    if (_characters[i]._step == step && enable)
                    {
                        _currentStepMonster++;
                    }
                    continue;
                }

                if (enable)
                {
                    // An enemy without a MonsterCharacter component is neither shown nor counted
                    // when enabling.
                    MonsterCharacter mc = _characters[i].GetComponent<MonsterCharacter>();
                    if (mc != null)
                    {
                        // Instant-appear monsters are activated before entering eShow. They are
                        // not added to any appear list.
                        if (mc.Data.AppearType == AppearTypeEnum.kInstantAppear)
                        {
                            _characters[i].gameObject.SetActive(true);
                            _characters[i].ChangeState(CharacterStateType.eShow);
                        }
                        else if (mc.Data.AppearType == AppearTypeEnum.kHideMonsterCall)
                        {
                            // Call-type monsters are shown at once and also handed to the appear
                            // list of the current mode. Only adventure quest, challenge and trial
                            // modes register them; in other modes they are only shown.
                            _characters[i].gameObject.SetActive(true);
                            _characters[i].ChangeState(CharacterStateType.eShow);
                            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
                                QuestManager.Instance.AddAppearMonsterList(mc);
                            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
                                ChallengeBattleManager.Instance.AddAppearMonsterList(mc);
                            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
                                TrialBattleManager.Instance.AddAppearMonsterList(mc);
                        }
                        else
                        {
                            // All other appear types are put in eHide and deactivated, then handed
                            // to the same mode-specific appear list as the call type.
                            _characters[i].ChangeState(CharacterStateType.eHide);
                            _characters[i].gameObject.SetActive(false);

                            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
                                QuestManager.Instance.AddAppearMonsterList(mc);
                            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
                                ChallengeBattleManager.Instance.AddAppearMonsterList(mc);
                            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
                                TrialBattleManager.Instance.AddAppearMonsterList(mc);
                        }

                        // Both conditions already hold at this point, so every enabled enemy with
                        // a MonsterCharacter adds one, hidden ones included. For example, a step
                        // with two instant monsters and one hidden monster raises the counter by
                        // 3.
                        if((!_characters[i]._isPortal) && (_characters[i]._isEnemy))
                            _currentStepMonster++;
                    }
                }
                else
                {
                    _characters[i].ChangeState(CharacterStateType.eHide);
                    _characters[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Kills every living enemy that is not a portal, in every step: its target is cleared, hp
    /// zeroed, movement stopped and eDead entered. The dead flag is not set directly here, unlike
    /// in SetAllDeadTownPet.
    /// </summary>
    public void SetCurrentStepMonsterAllDead()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i]._isPortal)
                continue;

            if (_characters[i].IsDead)
                continue;

            if (!_characters[i]._isEnemy)
                continue;

            if (_characters[i] != null)
            {
                _characters[i]._target = null;
                _characters[i]._hp = 0;
                _characters[i].MoveStop();
                _characters[i].ChangeState(CharacterStateType.eDead);
                _currentStepMonster--;
            }
        }


        // Forces the counter to zero whatever the loop subtracted, so portals become selectable
        // for friendly characters right after this call.
        _currentStepMonster = 0;
    }

    /// <summary>
    /// Kills every living enemy that is neither a town object nor a quest object and sets its dead
    /// flag directly. Each kill lowers the counter, which may go below zero; that still reads as a
    /// cleared step.
    /// </summary>
    public void SetAllDeadTownPet()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i] != null && _characters[i]._isEnemy && !_characters[i].IsDead && !_characters[i]._isTownObject && !_characters[i]._isQuestObject)
            {
                _characters[i]._target = null;
                _characters[i]._hp = 0;
                _characters[i].IsDead = true;
                _characters[i].ChangeState(CharacterStateType.eDead);
                _currentStepMonster--;
            }
        }
    }

    /// <summary>
    /// Lowers the step counter by one. Callers decide when a death counts, so each step monster's
    /// death should reach exactly one of the decrementing methods.
    /// </summary>
    public void DeadMonster()
    {
        _currentStepMonster--;
    }

    /// <summary>
    /// Works in two phases. First it picks a search radius from the battle type and the owner's
    /// flags; then it scans for the nearest eligible opposite-side character strictly inside that
    /// radius, shrinking the radius to each accepted distance. Distances are never negative and the
    /// test is strict, so a radius of 0 finds nothing. Summons get null straight away, and arena
    /// mode also ranks candidates by kills and damage.
    /// </summary>
    public Character GetFindAttackTarget(Character owner)
    {
        if (owner._isSummon)
            return null;

        // The default radius is the owner's sight distance. 100 is used below as the radius for
        // searches meant to reach any target.
        float distance = owner._sightDistance;
        float dist = 0;

        // -1 means no pick yet and becomes the null result.
        int iret = -1;
        PAUserHeroInfo pvpUser = null;

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    // Auto-controlled friendly characters in an adventure quest search with radius
                    // 100.
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                // 튜토리얼 시 적 타겟팅 제약 vvv

                if (!ScenarioTutorialManager.Instance || !ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                {
                    // With the joystick on, a hero using auto skill searches at 100. The
                    // controlled hero uses the rocker distance when the quest's auto-normal flag
                    // is set, otherwise 0. Any other hero uses attack range plus 3; a range of 2
                    // gives 5.
                    if (GameOptionsUI.Instance.IsJoystick)
                    {
                        HeroCharacter heroChar = (HeroCharacter)owner;

						if (heroChar._isAutoSkill == true)
                        {
                            distance = 100.0f;
                        }
                        else
                        {
                            if (owner == PlayerManager.Instance.GetPlayCharacter())
                            {
                                if (QuestManager.Instance.IsAutoNomal == true)
                                {
                                    distance = GetAttackDistanceFromRocker(heroChar);
                                }
                                else
                                {
                                    distance = 0.0f;
                                }
                            }
                            else
                            {
                                distance = heroChar._attackRange + 3.0f;
                            }
                        }
                    }
                    else
                    {
                        // Without the joystick, a manual hero outside the tutorial gets radius 0
                        // and so finds nothing. While the scenario tutorial plays, the radius is
                        // 100.
                        distance = 0.0f;
                    }
                }
                else
                {
                    distance = 100.0f;
                }

                // 튜토리얼 시 적 타겟팅 제약 ^^^
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            // When the challenge mode's own auto flag is on, non-summoned characters on both sides
            // search at 100, before the per-character auto flag is looked at.
            if (ChallengeBattleManager.Instance.IsAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
                else if (owner._isEnemy == true && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                // 튜토리얼 시 적 타겟팅 제약 vvv

                if (!ScenarioTutorialManager.Instance || !ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                {
                    // Here the joystick rules apply only to the controlled character, and other
                    // manual heroes keep their sight distance. Without the joystick a manual hero
                    // gets 100, unlike the 0 in an adventure quest.
                    if (GameOptionsUI.Instance.IsJoystick)
                    {
                        if (owner == PlayerManager.Instance.GetPlayCharacter())
                        {
                            HeroCharacter heroChar = (HeroCharacter)owner;

                            if (heroChar._isAutoSkill == true)
                            {
                                distance = 100.0f;
                            }
                            else
                            {
                                if (owner == PlayerManager.Instance.GetPlayCharacter())
                                {
                                    if (ChallengeBattleManager.Instance.IsAutoNomal == true)
                                    {
                                        distance = GetAttackDistanceFromRocker(heroChar);
                                    }
                                    else
                                    {
                                        distance = 0.0f;
                                    }
                                }
                                else
                                {
                                    distance = heroChar._attackRange + 3.0f;
                                }
                            }
                        }
                    }
                    else
                    {
                        distance = 100.0f;
                    }
                }

                // 튜토리얼 시 적 타겟팅 제약 ^^^
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
        {
            // Town battles: auto friendly characters search at 100, manual friendly heroes at 0,
            // everyone else at sight distance.
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                if (owner._isEnemy == false)
                {
                    distance = 0.0f;
                }
            }
        }
        else  if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    // Auto friendly characters in trials search just past their own reach; an
                    // attack range of 3 gives 8.
                    distance = owner._attackRange + 5.0f;
                }
                else if (owner._isEnemy == true && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                if (owner._isEnemy == false)
                {
                    // A manual friendly trial hero follows the joystick rules for the controlled
                    // character, gets 0 without the joystick, and otherwise keeps sight distance.
                    if (GameOptionsUI.Instance.IsJoystick)
                    {
                        if (owner == PlayerManager.Instance.GetPlayCharacter())
                        {
                            HeroCharacter heroChar = (HeroCharacter)owner;

                            if (heroChar._isAutoSkill == true)
                            {
                                distance = 100.0f;
                            }
                            else
                            {
                                if (owner == PlayerManager.Instance.GetPlayCharacter())
                                {
                                    if (TrialBattleManager.Instance.IsAutoNomal == true)
                                    {
                                        distance = GetAttackDistanceFromRocker(heroChar);
                                    }
                                    else
                                    {
                                        distance = 0.0f;
                                    }
                                }
                                else
                                {
                                    distance = heroChar._attackRange + 3.0f;
                                }
                            }
                        }
                    }
                    else
                    {
                        distance = 0.0f;
                    }
                }
            }
        }
        else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
        {
            // Guild quests change only auto friendly characters to 100; everyone else keeps sight
            // distance.
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss)
        {
            // Transcript boss battles use the same rule: only auto friendly characters change, to
            // 100.
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            // World boss: auto non-summoned characters on both sides search at 100. A manual hero
            // with the joystick follows the joystick rules, and without it keeps sight distance.
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
                else if (owner._isEnemy == true && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
				if (GameOptionsUI.Instance.IsJoystick)
	            {
                    HeroCharacter heroChar = (HeroCharacter)owner;

                    if (heroChar._isAutoSkill == true)
                    {
                        distance = 100.0f;
                    }
                    else
                    {
                        if (owner == PlayerManager.Instance.GetPlayCharacter())
                        {
                            if (WorldBossBattleManager.Instance.IsAutoNomal == true)
                            {
                                distance = GetAttackDistanceFromRocker(heroChar);
                            }
                            else
                            {
                                distance = 0.0f;
                            }
                        }
                        else
                        {
                            distance = heroChar._attackRange + 3.0f;
                        }
                    }
                }
            }
            else // 월드보스는 기본 어빌리티에 공격설정을 해둬서 오토가 아니어도 보스랑 싸우려면 타겟이 전체로 잡혀야 한다
            {
                distance = 100.0f;
            }
        }
        else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            // Guild PVP changes only auto friendly characters, to 100.
            if (owner._bAuto == true)
            {
				if (owner._isEnemy == false && owner._isSummon == false)
				{
					distance = 100.0f;
				}
			}
        }

        // This second chain runs after the first and overrides any radius it set for these modes:
        // team PVP always uses 100, while arena and hero duel use 100 for auto owners and 0
        // otherwise.
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
        {
            distance = 100.0f;
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
        {
            if (owner._bAuto == true)
            {
                distance = 100.0f;
            }
            else
            {
                distance = 0.0f;
            }

            // The owner's arena record is found by matching user_uid to its _pvpUID. If none
            // matches, pvpUser stays null and the kill and damage ranking below is skipped.
            pvpUser = PvpArenaBattleUI.Instance.otherUserList.Find(rhs => rhs.user_uid == owner._pvpUID);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kHeroDuel)
        {
            if (owner._bAuto == true)
            {
                distance = 100.0f;
            }
            else
            {
                distance = 0.0f;
            }
        }
        else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGhostTrain)
        {
            // Ghost train targeting opens to radius 100 only once the fight has started; before
            // that the radius is 0.
            if (GhostTrainBattleUI.isStartFight)
            {
                distance = 100.0f;
            }
            else
            {
                distance = 0.0f;
            }
        }

        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i] == null)
                continue;

            // Summons and friend heroes are never picked as targets.
            if (_characters[i]._isSummon || _characters[i]._isFriendHero)
                continue;

            if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
            {
                // Trials exclude portals from targeting entirely.
                if (_characters[i]._isPortal)
                    continue;
            }

            if(_characters[i]._isPortal)
            {
                // In an adventure quest, a hero other than the controlled one that is a team
                // partner skips portals. The controlled hero can still pick them.
                if(owner._isHero)
                {
                    if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
                    {
                        if(owner != PlayerManager.Instance.GetPlayCharacter())
                        {
                            if (PlayerManager.Instance.IsTeamPartner((HeroCharacter)owner))
                                continue;
                        }
                    }	
                }
            }

            if (_characters[i].IsDead || _characters[i].IsHide())
                continue;

            // Monsters and bosses never target portals.
            if ((owner._isMonster || owner._isBoss) && _characters[i]._isPortal)
                continue;

            if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGhostTrain)
            {
                // In the ghost train, heroes do not target other heroes.
                if (owner._isHero && (_characters[i]._isHero))
                    continue;
            }

            // Same-side characters are skipped except in arena, where they fall through to the
            // ranking branch below.
            if ((owner._isEnemy == _characters[i]._isEnemy) && (BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena))
                continue;
            
            // A friendly owner may pick a portal only once the step counter reads as cleared.
            if (!owner._isEnemy && _characters[i]._isPortal)
            {
                if (!AllDeadCurrentStepMonster())
                    continue;
            }

            // A friendly owner in an adventure quest considers only enemies in QuestManager's
            // current step. This branch does not check activeInHierarchy.
            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && !owner._isEnemy)
            {
                if (_characters[i]._isEnemy != owner._isEnemy && _characters[i]._step == QuestManager.Instance.GetCurrentStep())
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    // For example, with radius 5 and enemies at 4 then 3, the first lowers the
                    // radius to 4 and is picked, and the second lowers it to 3 and replaces it. A
                    // tie keeps the earlier entry.
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
            else
            {
                // Outside that case, a candidate must also be active in the hierarchy.
                if (_characters[i]._isEnemy != owner._isEnemy && _characters[i].gameObject.activeInHierarchy)
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena && _characters[i] != owner)
                {
                    if (pvpUser == null)
                    {
                        continue;
                    }

                    // With nothing picked yet, the first such character is taken and the break
                    // ends the whole scan. Comparisons below happen only when an earlier
                    // opposite-side candidate already set iret.
                    if (iret == -1)
                    {
                        iret = i;
                        break;
                    }

                    if (!_characters[i].gameObject.activeInHierarchy)
                    {
                        continue;
                    }

                    // More kills wins, and equal kills go to more damage. For example, 2 kills
                    // against 3 switches to the candidate; 2 and 2 with damage 100 against 150
                    // also switches.
                    if (pvpUser.KilledDic[_characters[i]._pvpUID] > pvpUser.KilledDic[_characters[iret]._pvpUID])
                    {
                        iret = i;
                    }
                    else if (pvpUser.KilledDic[_characters[i]._pvpUID] == pvpUser.KilledDic[_characters[iret]._pvpUID] &&
                        pvpUser.DamagedDic[_characters[i]._pvpUID] > pvpUser.DamagedDic[_characters[iret]._pvpUID])
                    {
                        iret = i;
                    }
                    else
                    {
                        continue;
                    }
                }
            }
        }

        // 아레나 하나도 싸우지 않음..
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
        {
            // When the pick has zero kills and zero damage in the owner's record, a random list
            // index replaces it. None of the scan filters are applied again to that index.
            if (iret != -1 && pvpUser != null)
            {
                if (pvpUser.KilledDic.ContainsKey(_characters[iret]._pvpUID) &&
                    pvpUser.DamagedDic.ContainsKey(_characters[iret]._pvpUID))
                {
                    if (pvpUser.KilledDic[_characters[iret]._pvpUID] == 0 &&
                        pvpUser.DamagedDic[_characters[iret]._pvpUID] == 0)
                    {
                        // Unity's integer Random.Range excludes the upper bound, so this gives 0
                        // to Count-1.
                        iret = Random.Range(0, _characters.Count);

                        // If the random entry is the owner, the next index is used, wrapping
                        // around; with 4 entries and the owner at 3, index 0 is taken.
                        if (_characters[iret] == owner)
                            iret = (iret + 1) % _characters.Count;
                    }
                }
            }
        }

        if (iret != -1)
            return _characters[iret];
        
        return null;
    }

    // 어빌리티 범위 타겟팅 보조용
    public Character GetFindAttackTargetDistance(Character owner, float dis)
    {
        // The radius starts at dis. Auto friendly characters in the listed modes widen it to 100,
        // and team PVP always uses 100; manual heroes and arena keep dis.
        float distance = dis; // 카메라 너머에 있는 타겟에 대해선 제외
        float dist = 0;

        int iret = -1;

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                distance = dis;
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            if (ChallengeBattleManager.Instance.IsAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                distance = dis;
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
        {
            if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                distance = dis;
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
        {
            distance = dis;
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            if (TrialBattleManager.Instance.IsAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._bAuto == true)
            {
                if (owner._isEnemy == false && owner._isSummon == false)
                {
                    distance = 100.0f;
                }
            }
            else if (owner._isHero)
            {
                distance = dis;
            }
        }

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
        {
            distance = 100.0f;
        }

        // The scan differs from GetFindAttackTarget. It skips the owner explicitly, has no arena
        // exception for same-side characters, and never checks activeInHierarchy.
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i] == null)
                continue;

            if (_characters[i]._isSummon || _characters[i]._isFriendHero)
                continue;

            if (_characters[i].IsDead || _characters[i].IsHide())
                continue;

            if ((owner._isMonster || owner._isBoss) && _characters[i]._isPortal)
                continue;

            if (_characters[i] == owner)
                continue;

            if (owner._isEnemy == _characters[i]._isEnemy)
                continue;

            if (!owner._isEnemy && _characters[i]._isPortal)
            {
                if (!AllDeadCurrentStepMonster())
                    continue;
            }

            // Each candidate goes through three distance checks in turn. The radius drops to the
            // last accepted distance and each test is strict, so a candidate accepted by one check
            // is not accepted again by the next; the result is the nearest candidate that any
            // check accepts.
            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && !owner._isEnemy)
            {
                if (_characters[i]._isEnemy != owner._isEnemy && _characters[i]._step == QuestManager.Instance.GetCurrentStep())
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
            else
            {
                if (_characters[i]._isEnemy != owner._isEnemy)
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }

            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge && !owner._isEnemy)
            {
                if (_characters[i]._isEnemy != owner._isEnemy && _characters[i]._step == ChallengeBattleManager.Instance.GetCurrentStep())
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
            else
            {
                if (_characters[i]._isEnemy != owner._isEnemy)
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }

            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial && !owner._isEnemy)
            {
                if (_characters[i]._isEnemy != owner._isEnemy && _characters[i]._step == TrialBattleManager.Instance.GetCurrentStep())
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
            else
            {
                if (_characters[i]._isEnemy != owner._isEnemy)
                {
                    dist = Vector3.Distance(owner.transform.position, _characters[i].transform.position);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
        }

        if (iret != -1)
            return _characters[iret];

        return null;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy, so callers that change it change the registry.
    /// </summary>
    public List<Character> GetCharacters()
    {
        return _characters;
    }

    /// <summary>
    /// Picks the enemy nearest to a point within 1 unit, as used for tapping on the field.
    /// Inactive, dead, summoned and friend characters are skipped.
    /// </summary>
    public Character GetFindAttackTargetInPoint(Vector3 pos)
    {
        float distance = 1.0f;
        float dist = 0;

        int iret = -1;

        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i] == null)
                continue;

            if (_characters[i]._isSummon || _characters[i]._isFriendHero)
                continue;

            if (_characters[i].gameObject.activeSelf == false)
                continue;

            if (_characters[i].IsDead)
                continue;

            if (_characters[i]._isPortal)
            {
                // Portals become pickable only after the step is cleared, and they still have to
                // be enemies to pass the checks below.
                if (!AllDeadCurrentStepMonster())
                    continue;
            }

            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
            {
                if (_characters[i]._isEnemy && _characters[i]._step == QuestManager.Instance.GetCurrentStep())
                {
                    // Compares with localPosition, so pos has to be in the same space as the
                    // characters' local positions.
                    dist = Vector3.Distance(pos, _characters[i].transform.localPosition);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
            else
            {
                if (_characters[i]._isEnemy)
                {
                    dist = Vector3.Distance(pos, _characters[i].transform.localPosition);
                    if (distance > dist)
                    {
                        distance = dist;
                        iret = i;
                    }
                }
            }
        }

        if (iret != -1)
            return _characters[iret];

        return null;
    }

    /// <summary>
    /// Scans heroes only and returns the first whose _pvpUID equals uid and whose arena hero id or
    /// hero info uid equals herouid, or null if none matches.
    /// </summary>
    public Character GetPvpCharacter(int uid, int herouid)
    {
        HeroCharacter hc = null;

        for (int i = 0; i < _characters.Count; ++i)
        {
            if (!_characters[i]._isHero)
                continue;

            hc = (HeroCharacter)_characters[i];

            if (hc == null)
                continue;

            if(hc != null && hc._pvpUID == uid)
            {
                if(hc.PvpArenaUID == herouid || (hc._heroInfo != null && (hc._heroInfo.uid) == herouid))
                    return _characters[i];
            }
        }

        return null;
    }
	
	public Character GetGuildQuestCharacter(int guilduid)
    {
        // Friend heroes are not excluded, so with several matches the earliest registered one is
        // returned.
        return _characters.Find(rhs => rhs.IsGuildQuestMode == true && rhs.GuildQuestUID == guilduid);
    }

    public Character GetGuildQuestFriendCharacter(int guilduid, int frienduid)
    {
        return _characters.Find(rhs => rhs.IsGuildQuestMode == true && rhs._isFriendHero == true 
            && rhs.GuildQuestUID == guilduid && rhs.GuildSummonHeroID == frienduid);
    }

    public Character GetPvpCharacter(int uid)
    {
        // Returns the player's own character for that PVP id; friend heroes are excluded.
        return _characters.Find(rhs => rhs._pvpUID == uid && rhs._isFriendHero == false);
    }

    public Character GetPvpFriendHeroCharacter(int uid, int friendheroid)
    {
        return _characters.Find(rhs => rhs._pvpUID == uid && rhs.PvpSummonHeroID == friendheroid && rhs._isFriendHero == true);
    }

    public Character GetTranscriptBossCharacter(int questuid)
    {
        return _characters.Find(rhs => rhs.IsTranscriptBossMode == true && rhs.TranscriptBossUserID == questuid);
    }

    public Character GetTranscriptBossSummonCharacter(int questuid, int summonuid)
    {
        // Both methods return the first match in registration order, or null.
        return _characters.Find(rhs => rhs.IsTranscriptBossMode == true && rhs.IsTranscriptSummonHero == true &&
                    rhs.TranscriptBossUserID == questuid && rhs.TranscriptBossSummonHeroID == summonuid);
    }

    /// <summary>
    /// Returns each living character that has both a previous and a current state, and whose
    /// previous state differs from the current one, to its previous state.
    /// </summary>
    public void SetAllCharacterPrevState()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i].IsDead)
            {
                continue;
            }

            if (_characters[i]._prevState == null)
                continue;

            if (_characters[i]._prevState == _characters[i]._currentState)
                continue;

            if (!_characters[i].IsDead && _characters[i]._currentState)
                _characters[i].ChangePrevState();
        }
    }

    public void SetAllCharacterWaitFree()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            // In joystick mode, characters without a previous state are left alone. Everyone else
            // still in eWait moves to eIdle.
            if(GameOptionsUI.Instance.IsJoystick && _characters[i]._prevState == null)
                continue;

            if (!_characters[i].IsDead && _characters[i]._currentState && _characters[i]._currentState.StateType == CharacterStateType.eWait)
                _characters[i].ChangeState(CharacterStateType.eIdle);
        }
    }

    /// <summary>
    /// Characters without a state receive state as their default, dead or inactive ones included.
    /// Characters that have a state are changed only when alive, active and not in eHide.
    /// </summary>
    public void SetAllCharacterState(CharacterStateType state)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i]._currentState != null)
            {
                if (_characters[i].IsDead)
                    continue;

                if (!_characters[i].gameObject.activeInHierarchy)
                    continue;

                if (_characters[i]._isMonster)
                {
                    MonsterCharacter monster = (MonsterCharacter)_characters[i];

                    // For eShow, monsters whose appear type is neither instant nor call keep their
                    // current state.
                    if (monster != null && monster.Data.AppearType != AppearTypeEnum.kInstantAppear && monster.Data.AppearType != AppearTypeEnum.kHideMonsterCall && state == CharacterStateType.eShow)
                            continue;
                }
    
                // 싸우는 중에 숨은몬스터를 소환하면 경고인 eShow가 들어가기 때문에..
                // 이 코드가 없다면, kHideMonsterCall 몬스터만 계속 뜬다.
                if (_characters[i]._currentState.StateType != CharacterStateType.eHide)
                    _characters[i].ChangeState(state);
            }
            else
            {
                _characters[i].SetDefaultState(state);
            }
        }
    }

    /// <summary>
    /// Stops every living character, puts it in eWait, clears its target and marks it dead. Methods
    /// that skip dead characters, the targeting searches included, then ignore it. Heroes lose all
    /// buffs whether alive or dead.
    /// </summary>
    public void SetAllStop()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (!_characters[i].IsDead)
            {
                _characters[i].MoveStop();
                _characters[i].ChangeState(CharacterStateType.eWait);
                _characters[i]._target = null;
                _characters[i].IsDead = true;
            }

            if (_characters[i]._isHero)
            {
                _characters[i].RemoveAllBuff();
            }
        }
    }

    /// <summary>
    /// Stops living characters and idles them without marking them dead.
    /// </summary>
    public void SetAllMoveStop()
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (!_characters[i].IsDead)
            {
                _characters[i].MoveStop();
                _characters[i].ChangeState(CharacterStateType.eIdle);
            }
        }
    }
	
	public Character FindAdvQuestBoss()
    {
        // Returns the first registered boss, alive or dead, or null. Battle type is not checked.
        Character ch = _characters.Find(rsh =>
        {
            bool _ret = true;

            return rsh._isBoss == _ret;
        });

        return ch;
    }

    /// <summary>
    /// True when a living monster or boss in the group has the given monster table id.
    /// </summary>
    public bool CheckLiveMonster(int tableID, int groupID)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (!_characters[i].IsDead && _characters[i]._groupID == groupID)
            {
                if (_characters[i]._isMonster || _characters[i]._isBoss)
                {
                    MonsterCharacter mon = _characters[i].GetComponent<MonsterCharacter>();

                    if (mon != null && mon._monsterTableID == tableID)
                        return true;
                }
            }
        }

        return false;
    }

    // 게임이 멈춰서, 몬스터를 클릭못하게 만든다.
    public void PreventClickMonster(bool state)
    {
        // Passing true switches off the colliders of living enemies in QuestManager's current step
        // and remembers them. Passing false switches the remembered ones back on and discards the
        // list. Two calls with true in a row add colliders twice, which is harmless when they are
        // switched back on.
        if (_monsterColliderList == null)
        {
            _monsterColliderList = new List<CapsuleCollider>();
        }

        if (Instance != null)
        {
            if (state == true) //off
            {
                int curstep = QuestManager.Instance.GetCurrentStep();

                for (int i = 0; i < _characters.Count; ++i)
                {
                    if (_characters[i]._isPortal)
                        continue;

                    if (_characters[i] != null && _characters[i]._step == curstep && _characters[i]._isEnemy && !_characters[i].IsDead)
                    {
                        CapsuleCollider col = _characters[i].GetComponent<CapsuleCollider>();

                        if (col != null)
                        {
                            col.enabled = false;
                            _monsterColliderList.Add(col);
                        }
                    }
                }
                // Returning here keeps the remembered colliders for the later call with false.
                return;
            }
            else
            {
                if (_monsterColliderList != null)
                {
                    for (int i = 0; i < _monsterColliderList.Count; ++i)
                    {
                        if (_monsterColliderList[i] != null)
                            _monsterColliderList[i].enabled = true;
                    }
                }
            }
        }

        // Reached on the false path. The next call with true starts a fresh list.
        _monsterColliderList.Clear();
        _monsterColliderList = null;
    }

    /// <summary>
    /// Attaches a TutorialMonsterEvent carrying the hp rate and event id to every monster-like
    /// character whose data ID equals monID. Each call adds another component.
    /// </summary>
    public void AddScenarioTutorialMonsterEvent(int monID,int eventTableID,int hpRate)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i]._isMonster || _characters[i]._isTownObject || _characters[i]._isBoss || _characters[i]._isQuestObject)
            {
                MonsterCharacter mon = (MonsterCharacter)_characters[i];

                if (mon != null)
                {
                    if (mon.Data.ID == monID)
                    {
                        TutorialMonsterEvent e = _characters[i].gameObject.AddComponent<TutorialMonsterEvent>();
                        e._hpRate = hpRate;
                        e._scenarioTutorialID = eventTableID;
                    }
                }
            }
        }
    }

    public void KillAllMonster()
    {
    }

    public void SetHeroState(CharacterStateType state)
    {
        for (int i = 0; i < _characters.Count; ++i)
        {
            if (_characters[i]._currentState != null)
            {
                if (_characters[i].IsDead)
                    continue;

                if (!_characters[i].gameObject.activeInHierarchy)
                    continue;

                if (_characters[i]._isMonster || _characters[i]._isBoss)
                    continue;

                // 싸우는 중에 숨은몬스터를 소환하면 경고인 eShow가 들어가기 때문에..
                // 이 코드가 없다면, kHideMonsterCall 몬스터만 계속 뜬다.
                if (_characters[i]._currentState.StateType != CharacterStateType.eHide)
                    _characters[i].ChangeState(state);
            }
            else
            {
                _characters[i].SetDefaultState(state);
            }
        }
    }

    public void RecoverHeroHp()
    {
    }

    public void ChangeAttackRate()
    {
    }

    public void ChangeSpeed()
    {
    }

    public BattleBuffToolTip GetCurrentBattleBuffToolTip()
    {
        // Returns the tooltip of the UI for the current battle type, or null when that UI or its
        // tooltip is missing. Trial, guild quest and guild PVP share the adventure quest UI's
        // tooltip; other battle types return null.
        switch (BattleManager.Instance.GetCurrentBattleType())
        {
            case BattleTypeEnum.kAdvQuest:
                return (AdvQuestUI.Instance == null || AdvQuestUI.Instance._battleBuffToolTipUI == null) ? null : AdvQuestUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kBatttleTrial:
                return (AdvQuestUI.Instance == null || AdvQuestUI.Instance._battleBuffToolTipUI == null) ? null : AdvQuestUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kPvpArena:
                return (PvpArenaBattleUI.Instance == null || PvpArenaBattleUI.Instance._battleBuffToolTipUI == null) ? null : PvpArenaBattleUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kPvpTeam:
                return (PvpTeamBattleUI.Instance == null || PvpTeamBattleUI.Instance._battleBuffToolTipUI == null) ? null : PvpTeamBattleUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kTownBattle:
                return (TownBattleUI.Instance == null || TownBattleUI.Instance._battleBuffToolTipUI == null) ? null : TownBattleUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kGuildQuest:
                return (AdvQuestUI.Instance == null || AdvQuestUI.Instance._battleBuffToolTipUI == null) ? null : AdvQuestUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kGuildPvp:
                return (AdvQuestUI.Instance == null || AdvQuestUI.Instance._battleBuffToolTipUI == null) ? null : AdvQuestUI.Instance._battleBuffToolTipUI;
            case BattleTypeEnum.kTranscriptBoss:
                return (TranscriptBossBattleUI.Instance == null || TranscriptBossBattleUI.Instance._battleBuffToolTipUI == null) ? null : TranscriptBossBattleUI.Instance._battleBuffToolTipUI;
        }

        return null;
    }

    /// <summary>
    /// Converts table notes to a search radius for the controlled hero. For rocker type 0 the
    /// radius is fixed, for example a note of 250 gives 2.5. For type 1 it is the hero's attack
    /// range plus a note for its attack type, for example range 2 plus 150 gives 3.5.
    /// </summary>
    public float GetAttackDistanceFromRocker(HeroCharacter hero)
    {
        float distance = 0.0f;

        if (GlobalTable.GetNote("RockerType") == 0)
        {
            distance = GlobalTable.GetNote("RockerType0_Point") / 100f;
        }
        else if (GlobalTable.GetNote("RockerType") == 1) // 보정치가 추가 됨
        {
            // 근거리 공격 버프가 타입 1
            if (hero.Data.AttackType == 1)
            {
                distance = hero._attackRange + GlobalTable.GetNote("RockerType1_ShortPoint") / 100f;
            }

            // 원거리 공격 버프가 타입 2
            else if (hero.Data.AttackType == 2)
            {
                distance = hero._attackRange + GlobalTable.GetNote("RockerType1_LongPoint") / 100f;
            }
        }

        // Any other rocker type or attack type leaves 0, and GetFindAttackTarget then finds no
        // target.
        return distance;
    }

}
