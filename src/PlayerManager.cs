/*
 * Builds and runs the player's side of each battle mode. The Create... methods read the selected
 * party preset, or a given list of hero table ids, and spawn one hero prefab per filled slot. They
 * add each hero to _heroes, usually register it with CharacterManager and the mode's battle UI,
 * and end by setting _bBattleStart. _curPlayCharacterIdx names the hero the player controls, and
 * the Change...Character and reset methods move it, swap which hero is registered or shown, and
 * report the change to the server in networked modes. Update reveals heroes in eNextPosition and
 * LateUpdate heals hidden heroes, while ResetPlayAuto, CanChangeHero and AutoChangeHero branch on
 * BattleManager's current battle type, which must be set before they run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    public const float AutoChangeHPRate = 0.2f;
    /// <summary>
    /// Index into _heroes of the hero the player controls. Every Create method and every reset
    /// method sets it back to 0, and GetPlayCharacter returns null while it is not below
    /// _heroes.Count.
    /// </summary>
    private int _curPlayCharacterIdx;
    /// <summary>
    /// Set to true as the last step of every Create method; nothing in this class sets it back to
    /// false.
    /// </summary>
    public bool _bBattleStart;
    /// <summary>
    /// Hero table id that CreateTestPlayerParty spawns; with 0 that method spawns nothing.
    /// </summary>
    public int _testCharacterID;

    /// <summary>
    /// Singleton set by the first instance to wake. Later instances destroy their own GameObject,
    /// and OnDestroy clears the field only when the singleton itself is destroyed.
    /// </summary>
    public static PlayerManager Instance;

    /// <summary>
    /// Friend hero spawned hidden by CreatePlayerParty or CreateTutorialPlayerParty. It is kept out
    /// of _heroes, so party counts, skill buttons, auto flags and hero switching never include it;
    /// CallFriendHero brings it onto the field.
    /// </summary>
    private HeroCharacter _advFriendHero;
    /// <summary>
    /// Set once CallFriendHero has shown the friend hero. CreatePlayerParty,
    /// CreateTutorialPlayerParty and CreateGuildPVPPlayerParty reset it, so the friend can be
    /// called once per such party.
    /// </summary>
    private bool _isFriendUse;

    // Hero Character
    private List<HeroCharacter> _heroes = new List<HeroCharacter>();
    /// <summary>
    /// Returns the list object itself, so a caller that adds or removes entries changes the party
    /// that every method here indexes.
    /// </summary>
    public List<HeroCharacter> Hero { get { return _heroes; } }

    /// <summary>
    /// Receives the GameObject of each hero spawned by CreatePlayerParty. No other method here adds
    /// to it, and ClearHero leaves it as it is.
    /// </summary>
    public List<GameObject> heroePartners = new List<GameObject>();
    

    /// <summary>
    /// Read-only from outside; the index changes only through the Create, Change...Character and
    /// reset methods of this class.
    /// </summary>
    public int CurPlayCharacterIdx
    { 
        get
        {
            return _curPlayCharacterIdx;
        } 
    }

    public HeroCharacter FriendHero { get { return _advFriendHero; } }

    private void Awake()
    {
        // The first instance becomes the singleton. A second one destroys its GameObject, but the
        // rest of Awake still runs on it, because Unity removes destroyed objects at the end of
        // the frame.
        if (Instance == null) Instance = this;
        else Destroy(gameObject);

        _curPlayCharacterIdx = 0;
    }

    /// <summary>
    /// Only empties the list. The hero GameObjects, their CharacterManager registration and
    /// heroePartners are left as they are.
    /// </summary>
    public void ClearHero()
    {
        _heroes.Clear();
    }

    private void Start()
    {
        _curPlayCharacterIdx = 0;
    }

    /// <summary>
    /// Each frame, any hero whose current state is eNextPosition is moved to eShow and has its
    /// navigation agent turned back on. Null heroes and heroes without a state are skipped.
    /// </summary>
    private void Update()
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i] != null && _heroes[i]._currentState != null && _heroes[i]._currentState.StateType == CharacterStateType.eNextPosition)
            {
                _heroes[i].ChangeState(CharacterStateType.eShow);
                _heroes[i].NavAgentEnable(true);
            }
        }
        
    }


    /// <summary>
    /// Switches away from a fallen controlled hero. For the first group of battle types it acts
    /// only when the current hero has hp at or below 0 and is in eDead, and CanChangeHero finds
    /// another living hero whose slot is free; AutoChangeHero then picks that hero. Battle types
    /// not named in the switch, such as kPvpArena, are left alone.
    /// </summary>
    public void AutoChangeCheck()
    {
        switch (BattleManager.Instance.GetCurrentBattleType())
        {
            case BattleTypeEnum.kAdvQuest:
            case BattleTypeEnum.kTownBattle:
            case BattleTypeEnum.kBattleChallenge:
            case BattleTypeEnum.kBatttleTrial:
            case BattleTypeEnum.kGuildPvp:
            case BattleTypeEnum.kWorldBoss:
                if (GetPlayCharacter() && GetPlayCharacter()._hp <= 0 && GetPlayCharacter()._currentState.StateType == CharacterStateType.eDead)
                {
                    if (GetPlayCharacter()._hp <= 0 && CanChangeHero() == true)
                    {
                        AutoChangeHero();
                    }
                };
                break;
            case BattleTypeEnum.kGuildQuest:
                if (GetPlayCharacter() && GetPlayCharacter()._hp > 0 && GetPlayCharacter()._currentState.StateType != CharacterStateType.eWait && GetPlayCharacter()._currentState.StateType != CharacterStateType.eDead)
                {
                    if (GetPlayCharacter() && GetPlayCharacter()._hp <= 0 && GetPlayCharacter()._currentState.StateType == CharacterStateType.eDead)
                    {
                        if (GetPlayCharacter()._hp <= 0 && CanChangeHero() == true)
                        {
                            AutoChangeHero();
                        }
                    };
                }
                break;
        }
    }

    /// <summary>
    /// Heals heroes waiting off the field. In the adventure, challenge, trial and town modes a hero
    /// heals only while its party slot is in wait cool time, and in adventure quests not while the
    /// quest is paused. A hero then heals when it is in eHide, alive, below max hp, and more than
    /// _recoverTime seconds of real time have passed since its last heal.
    /// </summary>
    private void UpdateHPRecover()
    {
        for (int i = 0; i < _heroes.Count; i++)
        {
            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
            {
                if (AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) == false)
                    continue;

                if (QuestManager.Instance.IsPause)
                    continue;
            }

            if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge && TownBattleUI.Instance.IsPartySlotWaitCoolTime(i) == false)
            {
                continue;
            }

            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial && TownBattleUI.Instance.IsPartySlotWaitCoolTime(i) == false)
            {
                continue;
            }

            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle && TownBattleUI.Instance.IsPartySlotWaitCoolTime(i) == false)
            {
                continue;
            }

            if (_heroes[i]._currentState && _heroes[i]._currentState.StateType == CharacterStateType.eHide && _heroes[i].IsDead == false &&
                 _heroes[i]._hp < _heroes[i]._maxHp && Time.realtimeSinceStartup - _heroes[i]._lastHPRecoverTime > _heroes[i]._recoverTime)
            {
                // The timer restarts before the heal, so heals come at most once per _recoverTime.
                // Time.realtimeSinceStartup ignores Time.timeScale, so pausing or slowing the game
                // does not slow healing.
                _heroes[i]._lastHPRecoverTime = Time.realtimeSinceStartup;
                // _hPRecover is in ten-thousandths of max hp. With _hPRecover 500 and _maxHp 2000,
                // one heal adds 500 / 10000 * 2000 = 100 hp.
                _heroes[i]._hp = (float)_heroes[i]._hp + ((_heroes[i]._hPRecover / 10000.0f) * (float)_heroes[i]._maxHp);
                // Clamps any overshoot: a hero at 1950 of 2000 hp ends at 2000, not 2050.
                if (_heroes[i]._hp > _heroes[i]._maxHp)
                    _heroes[i]._hp = _heroes[i]._maxHp;
            }
        }
    }

    /// <summary>
    /// Turns auto skill on or off for every party hero. This happens only when the VIP grade
    /// reaches the global VipAutoSkill value or the account level reaches LevelAutoSkill; below
    /// both thresholds the call changes nothing.
    /// </summary>
    public void SetAdvAutoSkill(bool flag)
    {
        if (UserInfo.Instance.GetVipGrade() >= Table<GlobalTableData>.GetProperty("VipAutoSkill").Note || UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("LevelAutoSkill").Note)
        {
            for (int i = 0; i < _heroes.Count; i++)
            {
                _heroes[i]._isAutoSkill = flag;
                // Turning auto skill off also drops each hero's target and stops its movement, so
                // no hero keeps acting on its last choice.
                if (flag == false)
                {
                    _heroes[i]._target = null;
                    _heroes[i].MoveStop();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds _heroes in place from the selected preset with HeroCharacter objects made by new,
    /// filled through SetWipeOutHeroData. No prefab is spawned and no UI is touched.
    /// </summary>
    public void CreateWipeOutPlayerParty()
    {
        // Re-arms the one-time skill-button setup, as every Create method does.
        b_IsFirstSetSkill = true;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        int i = 0;
        int emptySlotCount = 0;
        for (; i < partyMembers.Length; ++i)
        {
            // An empty slot adds to emptySlotCount and, when _heroes reaches that far, removes the
            // entry at the raw slot index i.
            if (partyMembers[i] == 0)
            {
                ++emptySlotCount;

                if (_heroes.Count > i)
                    _heroes.RemoveAt(i);

                continue;
            }

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);
            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // A hero with no table row is skipped but not counted as empty, so the next hero's
            // index i - emptySlotCount still counts that slot.
            if (heroTable == null)
                continue;

            HeroCharacter hero = new HeroCharacter();
            hero.SetWipeOutHeroData(heroTable, heroInfo);

            // Filled slots map to the index i - emptySlotCount. With preset [5, 0, 7], uid 5 goes
            // to index 0 and uid 7 to index 1. An entry already there is replaced only if it has a
            // _heroInfo; otherwise the new hero is appended.
            if (_heroes.Count > i - emptySlotCount && _heroes[i-emptySlotCount]._heroInfo != null)
                _heroes[i-emptySlotCount] = hero;
            else
                _heroes.Add(hero);
        }
    }

    /// <summary>
    /// Writes back the exp and level recorded when the party was created. The lists hold one entry
    /// per spawned hero, in _heroes order, so each hero reads the entry at its place in _heroes, not
    /// at its party slot. Slots without inventory data or a spawned hero are left untouched.
    /// </summary>
    public void SetPlayerPartyOrigin()
    {
        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        for (int i = 0; i < partyMembers.Length; i++)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            if (heroInfo == null)
                continue;

            // -1 means no spawned hero holds this HeroInfo, and -1 fails both bounds checks below,
            // so that hero keeps its current exp and level.
            int spawned = _heroes.FindIndex(hero => hero._heroInfo == heroInfo);

            // The origin lists grow only when a prefab spawns, so their indexes line up with
            // _heroes. With preset [5, 0, 7], uid 7 sits at index 1 and is restored from
            // HeroExpOrigin[1].
            if (0 <= spawned && spawned < QuestManager.Instance.HeroExpOrigin.Count)
            {
                heroInfo.exp = QuestManager.Instance.HeroExpOrigin[spawned];
            }

            if (0 <= spawned && spawned < QuestManager.Instance.HeroLevelOrigin.Count)
            {
                heroInfo.level = QuestManager.Instance.HeroLevelOrigin[spawned];
            }
        }
    }

    /// <summary>
    /// Builds the adventure-style party. Each filled preset slot spawns in front of the scene's
    /// respawn marker, the hero is registered, AdvQuestUI slots are filled in order of spawning,
    /// and each hero's starting exp and level are recorded. In the adventure, challenge, trial and
    /// world boss modes the hidden friend hero is spawned too.
    /// </summary>
    public void CreatePlayerParty()
    {
        b_IsFirstSetSkill = true;

        // Starts from an empty list, with the first spawned hero in control and the friend hero
        // not yet called.
        ClearHero();
        _curPlayCharacterIdx = 0;
        _isFriendUse = false;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        // 소환 위치
        GameObject summonPosition = GameObject.Find(Main.Instance.responePosition);
        // slotIndexCount counts spawned heroes only, so UI slots stay contiguous: preset [5, 0, 7]
        // fills UI slots 0 and 1.
        int slotIndexCount = 0;
        // Cleared here, the origin lists receive one entry per spawned hero below, in _heroes
        // order; SetPlayerPartyOrigin reads them by that index.
        QuestManager.Instance.HeroExpOrigin.Clear();
        QuestManager.Instance.HeroLevelOrigin.Clear();
        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);
            
            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;

                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                if (character != null)
                {
                    Vector3 targetPos = summonPosition.gameObject.transform.localPosition;
                    // Each hero is offset along z by its raw slot index. Slot 0 stands on the
                    // marker and slot 2 two units further along, even when slot 1 is empty.
                    targetPos.z += i;
                    newChara = (GameObject)Instantiate(character, targetPos, summonPosition.transform.rotation);

                    heroePartners.Add(newChara);

                    // The HeroCharacter component is added to the new instance and filled by
                    // SetHeroData with the table row, the inventory HeroInfo and the raw slot
                    // index.
                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();
                    
                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    // A hero is added only after its spawn succeeds, so a missing prefab or table
                    // row leaves no null entry in _heroes.
                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);

                    // Party heroes start in eWait; StartQuest moves every hero in _heroes to
                    // eIdle.
                    heroCharacter.SetDefaultState(CharacterStateType.eWait);

                    // The UI slot uses the count of spawned heroes, while SetHeroData above
                    // received the raw slot index i.
                    AdvQuestUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;

                    QuestManager.Instance.HeroExpOrigin.Add(heroInfo.exp);
                    QuestManager.Instance.HeroLevelOrigin.Add(heroInfo.level);
                }
                else
                {
                    // A missing prefab is logged and the slot skipped; the next hero still takes
                    // the next UI slot and origin entry.
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
                
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

    
        //친구용병
        if ((BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest) ||
            (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge) ||
            (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial) ||
            (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss))
        {
            // Within these modes the old friend reference is cleared first, so a missing friend
            // record, table row or prefab leaves no friend hero. Other modes keep whatever the
            // field held.
            _advFriendHero = null;

            // The friend chosen in AdvFriendListUI drives the spawn; with no friend chosen, no
            // friend hero is made.
            AdvFriendInfo friendInfo = AdvFriendListUI.Instance._friendHeroInfo;
            if (friendInfo != null)
            {
                HeroTableData heroTableData = HeroTable.GetProperty(friendInfo.hero_table_id);

                if (heroTableData != null)
                {
                    resourcePath = path + heroTableData.DataCode;

                    character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                    if (character != null)
                    {
                        // Hero Create
                        newChara = (GameObject)GameObject.Instantiate(character, summonPosition.gameObject.transform.localPosition, transform.rotation);

                        HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                        int expItemTableID = 0;
                        // expItemTableID stays 0 when the friend has no attribute item.
                        if (friendInfo.attribute_info != null)
                        {
                            expItemTableID = friendInfo.attribute_info.item_table_id;
                        }

                        heroCharacter.SetHeroData(heroTableData, friendInfo.hero_level, friendInfo.hero_enchant, friendInfo.break_level,
                                                  friendInfo.weapon_info, friendInfo.armor_info, friendInfo.accessory_info, friendInfo.shieldInfo, friendInfo.helmetInfo,
                                                   friendInfo.shoesInfo, friendInfo.necklaceInfo, friendInfo.ringInfo, friendInfo.braceletInfo,
                                                    expItemTableID,friendInfo.skill_list, friendInfo.attribute_info, friendInfo.SpecializeData);
                        // The friend copies QuestManager's auto flag once, at creation, and always
                        // uses auto skill. ResetPlayAuto only walks _heroes, so it never updates
                        // this hero.
                        heroCharacter._bAuto = QuestManager.Instance.IsAuto;
                        heroCharacter._isFriendHero = true;
                        heroCharacter._isAutoSkill = true;

                        // Attack, defence and hp points are copied straight from the friend record
                        // rather than computed from its equipment here.
                        heroCharacter.attackPoint = friendInfo.attackPoint;
                        heroCharacter.defencePoint = friendInfo.defencePoint;
                        heroCharacter.hpPoint = friendInfo.hp;


                        // The friend starts hidden, marked with the friend effect, and is not
                        // registered with CharacterManager here.
                        heroCharacter.SetDefaultState(CharacterStateType.eHide);
                        heroCharacter.CharacterAddEffect(EffectID.kFriend_mark, true);
                        _advFriendHero = heroCharacter;
                    }
                }
            }
        }

        // Runs the one-time skill-button setup with the heroes just spawned, then shows one quest
        // hero slot per spawned hero.
        SetAdventureSkillButton();
        AdvQuestUI.Instance.SetQuestHeroSlotActive(_heroes.Count);

        _bBattleStart = true;
    }

    /// <summary>
    /// Tutorial version of CreatePlayerParty. Heroes come from the hero table ids in heroID instead
    /// of the inventory, each at level 30 and enchant 5, with every non-zero skill id of its table
    /// row mapped to 2. The spawned objects are parented under dummy.
    /// </summary>
    public void CreateTutorialPlayerParty(GameObject dummy, int[] heroID)
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;
        _isFriendUse = false;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int[] partyMembers = heroID;

        // 소환 위치
        GameObject summonPosition = GameObject.Find("Summon_Position_0");

        int slotIndexCount = 0;

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            // A fresh HeroInfo is built for every filled slot, even when the table row turns out
            // to be missing.
            HeroInfo heroInfo = new HeroInfo();

            HeroTableData heroTable = HeroTable.GetProperty(partyMembers[i]);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                if (character != null)
                {
                    Vector3 targetPos = summonPosition.gameObject.transform.localPosition;
                    targetPos.z += i;
                    newChara = (GameObject)Instantiate(character, targetPos, summonPosition.transform.rotation);
                    newChara.transform.parent = dummy.transform;
                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    Dictionary<int, int> skillList = new Dictionary<int, int>();

                    // Table skill ids of 0 are skipped. Dictionary.Add throws if the same non-zero
                    // id appears twice in SkillID.
                    for (int j = 0; j < heroTable.SkillID.Length; ++j)
                    {
                        if (heroTable.SkillID[j] != 0)
                            skillList.Add(heroTable.SkillID[j], 2);
                    }

                    heroInfo.hero_table_id = heroTable.ID;
                    heroInfo.level = 30;
                    heroInfo.enchant = 5;
                    heroInfo.skill_list = skillList;

                    heroCharacter.SetHeroData(heroInfo.tableData, heroInfo, i);
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    // Tutorial heroes are put on auto at creation; this method does not call
                    // ResetPlayAuto afterwards.
                    heroCharacter._bAuto = true;
                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);

                    heroCharacter.SetDefaultState(CharacterStateType.eWait);
                    AdvQuestUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        //친구용병
        if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            // Only the adventure quest tutorial spawns a friend hero, and that friend is always on
            // auto.
            _advFriendHero = null;

            AdvFriendInfo friendInfo = AdvFriendListUI.Instance._friendHeroInfo;
            if (friendInfo != null)
            {
                HeroTableData heroTableData = HeroTable.GetProperty(friendInfo.hero_table_id);

                if (heroTableData != null)
                {
                    resourcePath = path + heroTableData.DataCode;

                    character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                    if (character != null)
                    {
                        // Hero Create
                        newChara = (GameObject)GameObject.Instantiate(character, summonPosition.gameObject.transform.localPosition, transform.rotation);

                        int expItemTableID = 0;
                        HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();
                        if (friendInfo.attribute_info != null)
                        {
                            expItemTableID = friendInfo.attribute_info.item_table_id;
                        }
                        
                        heroCharacter.SetHeroData(heroTableData, friendInfo.hero_level, friendInfo.hero_enchant, friendInfo.break_level,
                                                  friendInfo.weapon_info, friendInfo.armor_info, friendInfo.accessory_info, friendInfo.shieldInfo, friendInfo.helmetInfo,
                                                   friendInfo.shoesInfo, friendInfo.necklaceInfo, friendInfo.ringInfo, friendInfo.braceletInfo,
                                                    expItemTableID, friendInfo.skill_list, friendInfo.attribute_info, friendInfo.SpecializeData);
                        heroCharacter._bAuto = true;
                        heroCharacter._isFriendHero = true;
                        heroCharacter._isAutoSkill = true;

                        heroCharacter.attackPoint = friendInfo.attackPoint;
                        heroCharacter.defencePoint = friendInfo.defencePoint;
                        heroCharacter.hpPoint = friendInfo.hp;

                        heroCharacter.SetDefaultState(CharacterStateType.eHide);
                        _advFriendHero = heroCharacter;
                    }
                }
            }
        }

        SetAdventureSkillButton();
        AdvQuestUI.Instance.SetQuestHeroSlotActive(_heroes.Count);

        _bBattleStart = true;
    }

    /// <summary>
    /// Town battle party. Heroes spawn at TownPositionInfo's start object, start in eIdle rather
    /// than eWait, and get TownBattleUI slots and skill buttons. No friend hero or exp record is
    /// made, and _isFriendUse is left as it was.
    /// </summary>
    public void CreateTownBattlePlayerParty()
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        // 소환 위치
        GameObject summonPosition = TownPositionInfo.Instance.StartPositionObj;
        int slotIndexCount = 0;

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    Vector3 targetPos = summonPosition.gameObject.transform.localPosition;
                    targetPos.z += i;

                    newChara = (GameObject)Instantiate(character, targetPos, summonPosition.transform.rotation);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();
                    
                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);

                    // Town heroes start in eIdle instead of the eWait used by the adventure party.
                    heroCharacter.SetDefaultState(CharacterStateType.eIdle);

                    TownBattleUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        // Binds skill buttons, shows one slot per spawned hero, then lets TownBattleUI set up its
        // hero slots.
        SetTownBattleSkillButton();
        TownBattleUI.Instance.SetHeroSlotActive(_heroes.Count);
        TownBattleUI.Instance.InitTownBattleHeroSlot();

        _bBattleStart = true;
    }

    /// <summary>
    /// Tutorial town battle, built like CreateTutorialPlayerParty but through TownBattleUI and
    /// without a friend hero. Auto flags are not set during spawning; ResetPlayAuto at the end sets
    /// them from the current battle type, and ChangeHeroSlot selects the first hero.
    /// </summary>
    public void CreateTutorialTownBattlePlayerParty(GameObject dummy, int[] heroID)
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int[] partyMembers = heroID;

        // 소환 위치
        GameObject summonPosition = GameObject.Find("Summon_Position_0");

        int slotIndexCount = 0;

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroTableData heroTable = HeroTable.GetProperty(partyMembers[i]);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                if (character != null)
                {
                    Vector3 targetPos = summonPosition.gameObject.transform.localPosition;
                    targetPos.z += i;
                    newChara = (GameObject)Instantiate(character, targetPos, summonPosition.transform.rotation);
                    newChara.transform.parent = dummy.transform;
                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    Dictionary<int, int> skillList = new Dictionary<int, int>();

                    for (int j = 0; j < heroTable.SkillID.Length; ++j)
                    {
                        if (heroTable.SkillID[j] != 0)
                            skillList.Add(heroTable.SkillID[j], 2);
                    }

                    // Unlike the adventure tutorial, the HeroInfo is built only after the prefab
                    // has been found.
                    HeroInfo heroInfo = new HeroInfo();
                    heroInfo.hero_table_id = heroTable.ID;
                    heroInfo.level = 30;
                    heroInfo.enchant = 5;
                    heroInfo.skill_list = skillList;

                    heroCharacter.SetHeroData(heroInfo.tableData, heroInfo, i);
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);
                    heroCharacter.SetDefaultState(CharacterStateType.eWait);
                    TownBattleUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }
        SetTownBattleSkillButton();
        // In kTownBattle, ResetPlayAuto gives the controlled hero TownBattleManager's auto setting
        // and puts every other hero on auto.
        ResetPlayAuto();
        TownBattleUI.Instance.SetHeroSlotActive(_heroes.Count);
        TownBattleUI.Instance.ChangeHeroSlot(_curPlayCharacterIdx);
        TownBattleUI.Instance.InitTownBattleHeroSlot();

        _bBattleStart = true;
    }

    /// <summary>
    /// Arena party. A snapshot of the whole hero inventory goes to PvpArenaManager under this
    /// user's arena uid, then the preset's heroes spawn at start position startPosIndex. Only the
    /// hero in raw slot 0 is registered and idle; the rest stay hidden until ChangeCharacter swaps
    /// them in.
    /// </summary>
    public void CreatePvpArenaPlayerParty(int startPosIndex)
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        //  PVP 출현 위치
        GameObject summonPosition = PvpArenaPositionInfo.Instance.StartPosition[startPosIndex];
        int slotIndexCount = 0;

        PAUserHeroInfo userInfo = new PAUserHeroInfo();

        // The snapshot holds every inventory hero, not only the party, each with its ten equipment
        // slots resolved through ItemInven.
        userInfo.hero = new SomeoneInfo[HeroInven.Instance.HeroInvenData.hero.Count];

        for (int i = 0; i < userInfo.hero.Length; ++i)
        {
            userInfo.hero[i] = new SomeoneInfo();

            userInfo.hero[i].accessoryInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].accessory_id);
            userInfo.hero[i].necklaceInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].necklace_id);
            userInfo.hero[i].ringInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].ring_id);
            userInfo.hero[i].braceletInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].bracelet_id);
            userInfo.hero[i].armorInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].armor_id);
            userInfo.hero[i].shieldInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].shield_id);
            userInfo.hero[i].helmetInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].helmet_id);
            userInfo.hero[i].shoesInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].shoes_id);
            userInfo.hero[i].weaponInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].weapon_id);
            userInfo.hero[i].attributeInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].attribute_id);

            userInfo.hero[i].enchant = HeroInven.Instance.HeroInvenData.hero[i].enchant;
            userInfo.hero[i].exp = HeroInven.Instance.HeroInvenData.hero[i].exp;
            userInfo.hero[i].hero_table_id = HeroInven.Instance.HeroInvenData.hero[i].hero_table_id;
            userInfo.hero[i].level = HeroInven.Instance.HeroInvenData.hero[i].level;
            userInfo.hero[i].uid = HeroInven.Instance.HeroInvenData.hero[i].uid;

        }


        userInfo.killCount = 0;
        userInfo.deadCount = 0;
        userInfo.user_uid = PvpArenaManager.Instance._pvpArenaReady.user_uid;
        userInfo.nick_name = UserInfo.Instance.UserInfoData.nickname;
        // play_hero_index holds the uid in preset slot 0, which is 0 when that slot is empty.
        userInfo.play_hero_index = partyMembers[0];
        userInfo.start_zone_index = PvpArenaManager.Instance._pvpArenaReady.start_zone_index;
        // One entry per party hero, in _heroes order (empty slots left out), as the battle screen and
        // the respawn read it.
        userInfo.heroCharacter = new HeroCharacter[Array.FindAll(partyMembers, uid => uid != 0).Length];

        PvpArenaManager.Instance._pvpArenaUserInfo.Add(userInfo.user_uid, userInfo);

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    Vector3 targetPos = summonPosition.gameObject.transform.localPosition;
                    targetPos.z += i;

                    newChara = (GameObject)Instantiate(character, targetPos, summonPosition.transform.rotation);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    // Marks the hero as arena-controlled and tags it with this user's arena uid.
                    heroCharacter._pvpMode = true;
                    heroCharacter._pvpUID = PvpArenaManager.Instance._pvpArenaReady.user_uid;
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter.CharacterNickname(UserInfo.Instance.UserInfoData.nickname);

                    // Entries go in order of spawning; a hero whose prefab or table row is missing
                    // leaves the last array entry null.
                    userInfo.heroCharacter[slotIndexCount] = heroCharacter;

                    _heroes.Add(heroCharacter);

                    // Only raw slot 0 enters CharacterManager in eIdle. If preset slot 0 is empty,
                    // no spawned hero is registered or idle here.
                    if (i == 0)
                    {
                        CharacterManager.Instance.AddCharacter(heroCharacter);
                        heroCharacter.SetDefaultState(CharacterStateType.eIdle);
                    }
                    else
                    {
                        heroCharacter.SetDefaultState(CharacterStateType.eHide);
                    }
                    
                    PvpArenaBattleUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        // Binds one skill button per hero with only button 0 clickable, then shows the slots and
        // selects slot 0.
        SetArenaSkillButton(0);
        PvpArenaBattleUI.Instance.SetHeroSlotActive(_heroes.Count);
        PvpArenaBattleUI.Instance.ChangeHeroSlot(_curPlayCharacterIdx);

        _bBattleStart = true;
    }

    /// <summary>
    /// Hero duel party. The preset's filled slots are collected, then two more heroes are added per
    /// division level. All of them spawn hidden on one start object and get a random order, and the
    /// hero drawn first is registered and made idle. The snapshot goes to
    /// heroDuelBattle.player_UserInfo with user uid 0.
    /// </summary>
    public void CreatHeroDuelPlayerParty()
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;


        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;

        List<int> characterID = new List<int>();
        // The party's empty slots (0) are left out: a duel is entered with three heroes of five.
        for (int i = 0; i < HeroInven.Instance.HeroInvenData.party[presetNum].Length; i++)
            if (HeroInven.Instance.HeroInvenData.party[presetNum][i] != 0)
                characterID.Add(HeroInven.Instance.HeroInvenData.party[presetNum][i]);

        // Each division level adds the first two heroes placed on one more placement type,
        // cumulatively. Division 2 adds kAttribute [0] and [1] and kLeather [0] and [1], four
        // heroes beyond the party.
        if((int)HeroDuelUIManager.Instance.cur_Division >= 1)
        {
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kAttribute)[0]);
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kAttribute)[1]);
        }
        if ((int)HeroDuelUIManager.Instance.cur_Division >= 2)
        {
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kLeather)[0]);
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kLeather)[1]);
        }
        if ((int)HeroDuelUIManager.Instance.cur_Division >= 3)
        {
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kElixir)[0]);
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kElixir)[1]);
        }
        if ((int)HeroDuelUIManager.Instance.cur_Division >= 4)
        {
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kMine)[0]);
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kMine)[1]);
        }
        if ((int)HeroDuelUIManager.Instance.cur_Division >= 5)
        {
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kSmith)[0]);
            characterID.Add(HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kSmith)[1]);
        }

        int slotIndexCount = 0;
        HeroDuelUserInfo userInfo = new HeroDuelUserInfo();

        userInfo.heros = new SomeoneInfo[characterID.Count];

        for (int i = 0; i < userInfo.heros.Length; ++i)
        {
            // Each id is looked up by uid in the inventory list; the snapshot keeps equipment,
            // enchant, exp, table id, level and uid.
            HeroInfo heroInfo = HeroInven.Instance.HeroInvenData.hero.Find(rsh => rsh.uid == characterID[i]);

            userInfo.heros[i] = new SomeoneInfo();

            userInfo.heros[i].accessoryInfo = ItemInven.Instance.GetItemInfo(heroInfo.accessory_id);
            userInfo.heros[i].necklaceInfo = ItemInven.Instance.GetItemInfo(heroInfo.necklace_id);
            userInfo.heros[i].ringInfo = ItemInven.Instance.GetItemInfo(heroInfo.ring_id);
            userInfo.heros[i].braceletInfo = ItemInven.Instance.GetItemInfo(heroInfo.bracelet_id);
            userInfo.heros[i].armorInfo = ItemInven.Instance.GetItemInfo(heroInfo.armor_id);
            userInfo.heros[i].shieldInfo = ItemInven.Instance.GetItemInfo(heroInfo.shield_id);
            userInfo.heros[i].helmetInfo = ItemInven.Instance.GetItemInfo(heroInfo.helmet_id);
            userInfo.heros[i].shoesInfo = ItemInven.Instance.GetItemInfo(heroInfo.shoes_id);
            userInfo.heros[i].weaponInfo = ItemInven.Instance.GetItemInfo(heroInfo.weapon_id);
            userInfo.heros[i].attributeInfo = ItemInven.Instance.GetItemInfo(heroInfo.attribute_id);

            userInfo.heros[i].enchant = heroInfo.enchant;
            userInfo.heros[i].exp = heroInfo.exp;
            userInfo.heros[i].hero_table_id = heroInfo.hero_table_id;
            userInfo.heros[i].level = heroInfo.level;
            userInfo.heros[i].uid = heroInfo.uid;

        }

        userInfo.killCount = 0;
        userInfo.deadCount = 0;
        userInfo.user_uid = 0;
        userInfo.nick_name = UserInfo.Instance.UserInfoData.nickname;
        // This array matches characterID index for index, unlike the arena array, which fills
        // entries in order of spawning.
        userInfo.heroCharacter = new HeroCharacter[characterID.Count];

        HeroDuelUIManager.Instance.heroDuelBattle.player_UserInfo = userInfo;

        for (int i = 0; i < characterID.Count; ++i)
        {
            if (characterID[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(characterID[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    // string.Format builds the name PvpTeamStartPos_1; every duel hero spawns on
                    // that one object with no offset.
                    GameObject summonPosition = GameObject.Find(string.Format("{0}_{1}", "PvpTeamStartPos", 1));

                    GameObject StartPos = summonPosition;

                    Vector3 targetPos = StartPos.gameObject.transform.localPosition;

                    newChara = (GameObject)Instantiate(character, targetPos, StartPos.transform.rotation);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter._pvpUID = 0;
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter.CharacterNickname(UserInfo.Instance.UserInfoData.nickname);

                    heroCharacter._isAutoSkill = true;
                    heroCharacter._bAuto = true;

                    userInfo.heroCharacter[i] = heroCharacter;

                    _heroes.Add(heroCharacter);

                    // Both the default and the current state are set to eHide, so every duel hero
                    // starts hidden.
                    heroCharacter.SetDefaultState(CharacterStateType.eHide);
                    heroCharacter.ChangeState(CharacterStateType.eHide);

                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + characterID[i]);
            }
        }

        // sortIndexing holds 1 to n, and each hero in turn draws one remaining number at random,
        // giving a random order. With three heroes, hero 0 might draw 3 from [1, 2, 3], hero 1
        // draw 1 from [1, 2], and hero 2 get 2.
        List<int> sortIndexing = new List<int>();
        for (int i = 0; i < userInfo.heros.Length; i++)
            sortIndexing.Add(i + 1);

        int randIndex = -1;

        int heroIndex = 0;
        while (sortIndexing.Count > 0)
        {

            randIndex = UnityEngine.Random.Range(0, sortIndexing.Count);
            userInfo.heros[heroIndex].sortIndex = sortIndexing[randIndex];

            // The hero that draws 1 goes first: it is registered with CharacterManager and set to
            // eIdle, while the others stay hidden.
            if (sortIndexing[randIndex] == 1)
            {
                CharacterManager.Instance.AddCharacter(userInfo.heroCharacter[heroIndex]);
                userInfo.heroCharacter[heroIndex].SetDefaultState(CharacterStateType.eIdle);
            }

            heroIndex++;
            sortIndexing.RemoveAt(randIndex);
        }

        int userPower = 0;
        for (int i = 0; i < userInfo.heros.Length; i++)
        {
            HeroInfo heroInfo = null;
            int uid = userInfo.heros[i].uid;
            // A hero's power comes from HeroUIDataManager through its current inventory HeroInfo.
            // Heroes whose uid is 0 or missing from InfoLists keep the default power.
            if (uid != 0 && HeroInven.Instance.InfoLists.ContainsKey(uid) && HeroInven.Instance.InfoLists[uid] != null)
                heroInfo = HeroInven.Instance.InfoLists[uid];

            if (heroInfo != null)
                userInfo.heros[i].power = HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
        }

        userInfo.power = userPower;

        _bBattleStart = true;
    }

    /// <summary>
    /// Ghost train party. Each hero spawns at its own playerPos entry, offset 1 along z. All heroes
    /// are registered, idle and fully auto at once, rather than one active hero at a time.
    /// </summary>
    public void CreateGhostTrainPlayerParty()
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;


        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;

        List<int> characterID = new List<int>();
        // The party's empty slots (0) are left out, as in the hero duel, so the lists below (which
        // the top bar's slots and the hp check read) hold no gap.
        for (int i = 0; i < HeroInven.Instance.HeroInvenData.party[presetNum].Length; i++)
            if (HeroInven.Instance.HeroInvenData.party[presetNum][i] != 0)
                characterID.Add(HeroInven.Instance.HeroInvenData.party[presetNum][i]);

        int slotIndexCount = 0;
        GhostTrainUserInfo userInfo = new GhostTrainUserInfo();

        userInfo.heros = new SomeoneInfo[characterID.Count];

        for (int i = 0; i < userInfo.heros.Length; ++i)
        {
            HeroInfo heroInfo = HeroInven.Instance.HeroInvenData.hero.Find(rsh => rsh.uid == characterID[i]);
            // A uid not found in the inventory leaves its snapshot entry null; the spawn loop
            // below still looks that id up through GetHeroInfo.
            if (heroInfo == null)
                continue;

            userInfo.heros[i] = new SomeoneInfo();

            userInfo.heros[i].accessoryInfo = ItemInven.Instance.GetItemInfo(heroInfo.accessory_id);
            userInfo.heros[i].necklaceInfo = ItemInven.Instance.GetItemInfo(heroInfo.necklace_id);
            userInfo.heros[i].ringInfo = ItemInven.Instance.GetItemInfo(heroInfo.ring_id);
            userInfo.heros[i].braceletInfo = ItemInven.Instance.GetItemInfo(heroInfo.bracelet_id);
            userInfo.heros[i].armorInfo = ItemInven.Instance.GetItemInfo(heroInfo.armor_id);
            userInfo.heros[i].shieldInfo = ItemInven.Instance.GetItemInfo(heroInfo.shield_id);
            userInfo.heros[i].helmetInfo = ItemInven.Instance.GetItemInfo(heroInfo.helmet_id);
            userInfo.heros[i].shoesInfo = ItemInven.Instance.GetItemInfo(heroInfo.shoes_id);
            userInfo.heros[i].weaponInfo = ItemInven.Instance.GetItemInfo(heroInfo.weapon_id);
            userInfo.heros[i].attributeInfo = ItemInven.Instance.GetItemInfo(heroInfo.attribute_id);

            userInfo.heros[i].enchant = heroInfo.enchant;
            userInfo.heros[i].exp = heroInfo.exp;
            userInfo.heros[i].hero_table_id = heroInfo.hero_table_id;
            userInfo.heros[i].level = heroInfo.level;
            userInfo.heros[i].uid = heroInfo.uid;

        }

        userInfo.killCount = 0;
        userInfo.deadCount = 0;
        userInfo.user_uid = 0;
        userInfo.nick_name = UserInfo.Instance.UserInfoData.nickname;
        userInfo.heroCharacter = new HeroCharacter[characterID.Count];

        // The snapshot is handed to ghostTrainBattle before the heroes exist; its heroCharacter
        // array is filled below through the same reference.
        GhostTrainUIManager.Instance.ghostTrainBattle.player_UserInfo = userInfo;

        for (int i = 0; i < characterID.Count; ++i)
        {
            if (characterID[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(characterID[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    // playerPos is indexed by the position in characterID, so it needs at least as
                    // many entries as the party has filled slots.
                    GameObject StartPos = GhostTrainUIManager.Instance.ghostTrainBattle.playerPos[i];



                    Vector3 targetPos = StartPos.gameObject.transform.localPosition;
                    targetPos.z += 1;

                    newChara = (GameObject)Instantiate(character, targetPos, StartPos.transform.rotation);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter._pvpUID = 0;
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter.CharacterNickname(UserInfo.Instance.UserInfoData.nickname);

                    heroCharacter._isAutoSkill = true;
                    heroCharacter._bAuto = true;

                    userInfo.heroCharacter[i] = heroCharacter;

                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);
                    // Each hero is switched to eIdle, given eIdle as its default state, and
                    // registered at once.
                    heroCharacter.ChangeState(CharacterStateType.eIdle);
                    heroCharacter.SetDefaultState(CharacterStateType.eIdle);

                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);

                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + characterID[i]);
            }
        }

        _bBattleStart = true;
    }

    /// <summary>
    /// Adds one arena hero by table id at pos, with no inventory HeroInfo, then runs the
    /// skill-button setup. It does not call ClearHero, so each call appends to _heroes.
    /// </summary>
    public void CreatePvpPlayer(Vector3 pos, int heroID)
    {
        b_IsFirstSetSkill = true;

        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        // The array has one member, so only heroID is spawned and the loop index is 0.
        int[] partyMembers = new int[1];
        partyMembers[0] = heroID;

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            HeroTableData heroTable = HeroTable.GetProperty(partyMembers[i]);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    newChara = (GameObject)Instantiate(character, pos, new Quaternion(0, 0, 0, 0));

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    // The HeroInfo is null here; IsTeamPartner treats such a hero as no match.
                    heroCharacter.SetHeroData(heroTable, null, i);
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter._pvpMode = true;
                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);

                    heroCharacter.SetDefaultState(CharacterStateType.eIdle);
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        SetAdventureSkillButton();

        _bBattleStart = true;
    }

    /// <summary>
    /// Test spawn of _testCharacterID at TestMain's position with this manager's rotation. It
    /// appends to _heroes without clearing it and passes fixed values of 1 to SetHeroData.
    /// </summary>
    public void CreateTestPlayerParty()
    {
        b_IsFirstSetSkill = true;

        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int[] partyMembers = new int[1];
        partyMembers[0] = _testCharacterID;

        GameObject startPos = TestMain.Instance.gameObject;

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroTableData heroTable = HeroTable.GetProperty(partyMembers[i]);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                if (character != null)
                {
                    newChara = (GameObject)Instantiate(character, startPos.gameObject.transform.position, transform.rotation);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, 1, 1, 1, 1, 1, 1, null);
                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);

                    // With a one-member array, i is always 0, so the test hero always starts idle.
                    if (i == 0)
                    {
                        heroCharacter.SetDefaultState(CharacterStateType.eIdle);
                    }
                    else
                    {
                        heroCharacter.SetDefaultState(CharacterStateType.eHide);
                    }
                    
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        _bBattleStart = true;
    }

    /// <summary>
    /// Guild quest party. A whole-inventory snapshot is stored in GuildQuestBattleManager under
    /// user id 0, and every filled slot spawns at the born position for startPosIndex, offset along
    /// z by slot. All heroes are registered, idle and on auto, and AdvQuestUI then shows the slots
    /// and selects the first.
    /// </summary>
    public void CreateGuildQuestPlayer(int startPosIndex)
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        int slotIndexCount = 0;

        GuildQuestUserInfo userInfo = new GuildQuestUserInfo();

        userInfo.hero = new SomeoneInfo[HeroInven.Instance.HeroInvenData.hero.Count];

        for (int i = 0; i < userInfo.hero.Length; ++i)
        {
            userInfo.hero[i] = new SomeoneInfo();

            userInfo.hero[i].accessoryInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].accessory_id);
            userInfo.hero[i].necklaceInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].necklace_id);
            userInfo.hero[i].ringInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].ring_id);
            userInfo.hero[i].braceletInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].bracelet_id);
            userInfo.hero[i].armorInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].armor_id);
            userInfo.hero[i].shieldInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].shield_id);
            userInfo.hero[i].helmetInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].helmet_id);
            userInfo.hero[i].shoesInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].shoes_id);
            userInfo.hero[i].weaponInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].weapon_id);
            userInfo.hero[i].attributeInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].attribute_id);

            userInfo.hero[i].enchant = HeroInven.Instance.HeroInvenData.hero[i].enchant;
            userInfo.hero[i].exp = HeroInven.Instance.HeroInvenData.hero[i].exp;
            userInfo.hero[i].hero_table_id = HeroInven.Instance.HeroInvenData.hero[i].hero_table_id;
            userInfo.hero[i].level = HeroInven.Instance.HeroInvenData.hero[i].level;
            userInfo.hero[i].uid = HeroInven.Instance.HeroInvenData.hero[i].uid;

        }

        userInfo.QuestUserID = 0;
        userInfo.nick_name = UserInfo.Instance.UserInfoData.nickname;
        // play_hero_index holds the uid in preset slot 0, which is 0 when that slot is empty.
        userInfo.play_hero_index = partyMembers[0];
        userInfo.start_zone_index = startPosIndex;
        userInfo.heroCharacter = new HeroCharacter[Array.FindAll(partyMembers, uid => uid != 0).Length];

        // The record is stored under key 0; its heroCharacter array is filled below through the
        // same reference.
        GuildQuestBattleManager.Instance.DicGuildQuestUserInfo.Add(userInfo.QuestUserID, userInfo);

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    Vector3 targetPos = GuildQuestBattleInfo.Instance.GetBornPos(startPosIndex);
                    targetPos.z += i;

                    newChara = (GameObject)Instantiate(character, targetPos, Quaternion.identity);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter.IsGuildQuestMode = true;
                    heroCharacter._bAuto = true;
                    // Each hero's GuildQuestUID comes from GuildQuestBattleInfo, while the stored
                    // record uses 0 as its key.
                    heroCharacter.GuildQuestUID = GuildQuestBattleInfo.Instance.QuestUserID;
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter.CharacterNickname(UserInfo.Instance.UserInfoData.nickname);

                    userInfo.heroCharacter[slotIndexCount] = heroCharacter;

                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);

                    heroCharacter.SetDefaultState(CharacterStateType.eIdle);
                    
                    AdvQuestUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        SetAdventureSkillButton();

        _bBattleStart = true;


        // Slot activation and selection happen after _bBattleStart is set; ChangeHeroSlot selects
        // slot 0 with false as its second argument.
        AdvQuestUI.Instance.SetQuestHeroSlotActive(_heroes.Count);
        AdvQuestUI.Instance.ChangeHeroSlot(_curPlayCharacterIdx, false);
    }




    /// <summary>
    /// Guild PVP party. One of three born positions is picked at random for the whole party, and
    /// every spawned hero is registered and idle. Heroes in raw slots other than 0 get auto and
    /// auto skill, and exp and level are recorded as in CreatePlayerParty.
    /// </summary>
    public void CreateGuildPVPPlayerParty()
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;
        _isFriendUse = false;
        
        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        int slotIndexCount = 0;
        QuestManager.Instance.HeroExpOrigin.Clear();
        QuestManager.Instance.HeroLevelOrigin.Clear();

        // Random.Range with int bounds excludes the upper bound, so the born position index is 0,
        // 1 or 2.
        Vector3 targetPos = GuildPVPInfo.Instance.GetBornPos(UnityEngine.Random.Range(0, 3));

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);
                if (character != null)
                {
                    // targetPos is shared across the loop and each slot index is added to it, so
                    // offsets accumulate: slots 0, 1, 2 and 3 stand at z + 0, + 1, + 3 and + 6.
                    targetPos.z += i;
                    newChara = (GameObject)Instantiate(character, targetPos, Quaternion.identity);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter.IsGuildPVPMode = true;

                    _heroes.Add(heroCharacter);

                    CharacterManager.Instance.AddCharacter(heroCharacter);
                    heroCharacter.SetDefaultState(CharacterStateType.eIdle);

                    if (i != 0)
                    {
                        heroCharacter._bAuto = true;
                        heroCharacter.SetAutoSkill(true);
                    }

                    AdvQuestUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;

                    QuestManager.Instance.HeroExpOrigin.Add(heroInfo.exp);
                    QuestManager.Instance.HeroLevelOrigin.Add(heroInfo.level);
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }

        SetAdventureSkillButton();
        // When the current battle type is kGuildPvp, ResetPlayAuto then gives every hero
        // GuildPVPBattleManager's auto flag, replacing the per-slot flags set above.
        ResetPlayAuto();
        AdvQuestUI.Instance.SetQuestHeroSlotActive(_heroes.Count);

        _bBattleStart = true;
    }




    /// <summary>
    /// Transcript boss party. A whole-inventory snapshot is stored under the current quest user id,
    /// and every filled slot spawns on the born position for startPosIndex. Only raw slot 0 is
    /// registered and idle, and at the end the controlled hero is reported to the server through
    /// Send_Transcript_Battle_ChangeHero.
    /// </summary>
    public void CreateTranscriptPlayerParty(int startPosIndex)
    {
        b_IsFirstSetSkill = true;

        ClearHero();
        _curPlayCharacterIdx = 0;

        string path = ResourceManager.CharacterPath();
        string resourcePath = System.String.Empty;

        GameObject character;
        GameObject newChara;

        int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyMembers = HeroInven.Instance.HeroInvenData.party[presetNum];

        int slotIndexCount = 0;

        TranscriptUserInfo userInfo = new TranscriptUserInfo();

        userInfo.hero = new SomeoneInfo[HeroInven.Instance.HeroInvenData.hero.Count];

        for (int i = 0; i < userInfo.hero.Length; ++i)
        {
            userInfo.hero[i] = new SomeoneInfo();

            userInfo.hero[i].accessoryInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].accessory_id);
            userInfo.hero[i].necklaceInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].necklace_id);
            userInfo.hero[i].ringInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].ring_id);
            userInfo.hero[i].braceletInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].bracelet_id);
            userInfo.hero[i].armorInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].armor_id);
            userInfo.hero[i].shieldInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].shield_id);
            userInfo.hero[i].helmetInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].helmet_id);
            userInfo.hero[i].shoesInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].shoes_id);
            userInfo.hero[i].weaponInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].weapon_id);
            userInfo.hero[i].attributeInfo = ItemInven.Instance.GetItemInfo(HeroInven.Instance.HeroInvenData.hero[i].attribute_id);

            userInfo.hero[i].enchant = HeroInven.Instance.HeroInvenData.hero[i].enchant;
            userInfo.hero[i].exp = HeroInven.Instance.HeroInvenData.hero[i].exp;
            userInfo.hero[i].hero_table_id = HeroInven.Instance.HeroInvenData.hero[i].hero_table_id;
            userInfo.hero[i].level = HeroInven.Instance.HeroInvenData.hero[i].level;
            userInfo.hero[i].uid = HeroInven.Instance.HeroInvenData.hero[i].uid;

        }
        // The record is keyed by the current quest user id from TranscriptBossInfo, which every
        // hero below also receives.
        userInfo.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        userInfo.nick_name = UserInfo.Instance.UserInfoData.nickname;
        userInfo.play_hero_index = partyMembers[0];
        userInfo.start_zone_index = startPosIndex;
        userInfo.heroCharacter = new HeroCharacter[Array.FindAll(partyMembers, uid => uid != 0).Length];

        TranscriptBossBattleManager.Instance.m_TranscriptUserDic.Add(userInfo.UserID, userInfo);

        for (int i = 0; i < partyMembers.Length; ++i)
        {
            if (partyMembers[i] == 0)
                continue;

            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(partyMembers[i]);

            HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

            // 존재 하지 않을 수도 있음
            if (heroTable != null)
            {
                resourcePath = path + heroTable.DataCode;
                // Create Player GameObject
                character = ResourceManager.Instance.RetrieveObject<GameObject>(resourcePath);

                if (character != null)
                {
                    // No z offset: every hero shares the same born position.
                    Vector3 targetPos = TranscriptBossInfo.Instance.GetBornPostion(startPosIndex);
                    newChara = (GameObject)Instantiate(character, targetPos, Quaternion.identity);

                    HeroCharacter heroCharacter = newChara.AddComponent<HeroCharacter>();

                    heroCharacter.SetHeroData(heroTable, heroInfo, i);
                    heroCharacter.IsTranscriptBossMode = true;
                    heroCharacter.TranscriptBossUserID = TranscriptBossInfo.Instance.CurQuestUserID;
                    heroCharacter.CharacterAddEffect(EffectID.kPlayer_mark, true);
                    heroCharacter.CharacterNickname(UserInfo.Instance.UserInfoData.nickname);

                    userInfo.heroCharacter[slotIndexCount] = heroCharacter;

                    _heroes.Add(heroCharacter);

                    if (i == 0)
                    {
                        CharacterManager.Instance.AddCharacter(heroCharacter);
                        heroCharacter.SetDefaultState(CharacterStateType.eIdle);
                        // Logs the first hero's hp and max hp through NativeDebug.LogError.
                        NativeDebug.LogError("the hero hp is " + heroCharacter._hp.Get() + "  the max " + heroCharacter._maxHp.Get());
                    }
                    else
                    {
                        heroCharacter.SetDefaultState(CharacterStateType.eHide);
                    }
                    
                    TranscriptBossBattleUI.Instance.SetPartyHeroSlot(heroCharacter, slotIndexCount);
                    ++slotIndexCount;
                }
                else
                {
                    NativeDebug.LogError("Character Prefab Not Found Path : " + resourcePath);
                }
            }
            else
            {
                NativeDebug.LogError("HeroCharacter Data Not Found : " + partyMembers[i]);
            }
        }


        // Binds skill button 0 to the controlled hero; the rest of the setup runs only on the
        // first call after a Create.
        SetTranscriptBattleSkillButton();
        ResetPlayAuto();
        _bBattleStart = true;

        TranscriptBossBattleUI.Instance.SetHeroSlotActive(_heroes.Count);
        TranscriptBossBattleUI.Instance.ChangeHeroSlot(_curPlayCharacterIdx);

        // Sends index 0, the hero's hp cast to int, and its navigation destination, but only when
        // a hero is under control.
        if (Instance.GetPlayCharacter() != null)
        {
            TranscriptBossBattleManager.Instance.Send_Transcript_Battle_ChangeHero(0, (int)Instance.GetPlayCharacter()._hp, Instance.GetPlayCharacter().NavAgent.destination);
        }
        


    }

    /// <summary>
    /// Returns the controlled hero, or null when the index is not below _heroes.Count, which
    /// includes an empty party.
    /// </summary>
    public Character GetPlayCharacter()
    {
        if (_curPlayCharacterIdx < _heroes.Count)
            return _heroes[_curPlayCharacterIdx];
        return null;
    }


    /// <summary>
    /// True when any party hero has the same HeroInfo uid; a null hero, or one without HeroInfo,
    /// never matches. The loop keeps going after a match, which does not change the result.
    /// </summary>
    public bool IsTeamPartner(HeroCharacter hero)
    {
        bool isTeamPartner = false;

        if (hero == null || hero._heroInfo == null)
            return isTeamPartner;

        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i] != null && _heroes[i]._heroInfo != null &&
                _heroes[i]._heroInfo.uid == hero._heroInfo.uid)
            {
                isTeamPartner = true;
            }
        }

        return isTeamPartner;
    }
    
    /// <summary>
    /// Moves every non-null party hero to eIdle, including heroes that CreatePlayerParty left in
    /// eWait.
    /// </summary>
    public void StartQuest()
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i] != null)
                _heroes[i].ChangeState(CharacterStateType.eIdle);
        }
    }

    /// <summary>
    /// True when no non-null hero is alive; null entries count as dead, and an empty party returns
    /// true.
    /// </summary>
    public bool IsAllHeroDead()
    {
        bool ret = true;

        for(int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i] != null && _heroes[i].IsDead == false)
            {
                ret = false;
                break;
            }
        }
            
        return ret;
    }

    /// <summary>
    /// True when some hero other than the controlled one is alive and its party slot is not in wait
    /// cool time. The slot state comes from TownBattleUI in town battles and from AdvQuestUI
    /// elsewhere. Battle types without a branch, such as kPvpArena or kTranscriptBoss, always give
    /// false.
    /// </summary>
    private bool CanChangeHero()
    {
        for (int i = 0; i < _heroes.Count; i++)
        {
            if (i == _curPlayCharacterIdx)
                continue;

            if (_heroes[i].IsDead != true)
            {
                if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
                {
                    if (AdvQuestUI.Instance && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
                {
                    if (AdvQuestUI.Instance && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
                {
                    if(TownBattleUI.Instance && TownBattleUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }
                else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
                {
                    if (AdvQuestUI.Instance && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }
                else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
                {
                    // For guild PVP the check requires GuildPVPBattleManager to exist, but reads
                    // the slot state from AdvQuestUI.
                    if (GuildPVPBattleManager.Instance && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }
                else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
                {
                    if (AdvQuestUI.Instance && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }

                if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
                {
                    if (AdvQuestUI.Instance && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(i) != true && i != _curPlayCharacterIdx)
                        return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Walks forward from the controlled hero, wrapping to 0, to the first hero that is alive and
    /// whose slot is not in wait cool time, then asks the mode's UI to switch to it. With three
    /// heroes and index 1 it tries 2, 0 and then 1; after as many tries as heroes it returns
    /// without switching.
    /// </summary>
    private void AutoChangeHero()
    {
        int index = _curPlayCharacterIdx;
        int tryCount = 0;

        while (true)
        {
            index++;

            if (index >= _heroes.Count)
                index = 0;

            // ResetPlayAuto runs on every try, before a hero is chosen, so the auto flags it sets
            // still follow the old index.
            ResetPlayAuto();

            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
            {
                if (_heroes[index].IsDead != true && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
            {
                if (_heroes[index].IsDead != true && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
            {
                if (_heroes[index].IsDead != true && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
            {
                if (_heroes[index].IsDead != true && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
            {
                if (_heroes[index].IsDead != true && TownBattleUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
            {
                if (_heroes[index].IsDead != true && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
            {
                if (_heroes[index].IsDead != true && AdvQuestUI.Instance.IsPartySlotWaitCoolTime(index) != true)
                    break;
            }

            tryCount++;

            if (tryCount == _heroes.Count)
                return;
        }

        // The switch goes through the UI's slot methods: guild quest and world boss use
        // GuildQuestChangeHeroSlot, the other modes use ChangeHeroSlot or TownBattleUI's version.
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            AdvQuestUI.Instance.ChangeHeroSlot(index, false);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            AdvQuestUI.Instance.ChangeHeroSlot(index, false);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            AdvQuestUI.Instance.ChangeHeroSlot(index, false);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
        {
            TownBattleUI.Instance.ChangeHeroSlot(index);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
        {
            AdvQuestUI.Instance.GuildQuestChangeHeroSlot(index);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            AdvQuestUI.Instance.ChangeHeroSlot(index, false);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            AdvQuestUI.Instance.GuildQuestChangeHeroSlot(index);
        }
    }

    /// <summary>
    /// Gathers the party: every other hero, and the friend hero if one exists, moves to one unit
    /// behind the controlled hero on z.
    /// </summary>
    public void ResetCharacterPos()
    {
        if (_heroes[_curPlayCharacterIdx] != null &&
            _heroes[_curPlayCharacterIdx].gameObject != null &&
            _heroes[_curPlayCharacterIdx].gameObject.transform != null)
        {
            Vector3 pos = _heroes[_curPlayCharacterIdx].transform.localPosition;

            for (int i = 0; i < _heroes.Count; ++i)
            {
                if (i != _curPlayCharacterIdx)
                    _heroes[i].MoveSet(new Vector3(pos.x, pos.y, pos.z - 1.0f));
            }

            if (_advFriendHero != null)
            {
                _advFriendHero.MoveSet(new Vector3(pos.x, pos.y, pos.z - 1.0f));
            }
        }
    }

    /// <summary>
    /// Makes heroIdx the controlled hero; an out-of-range index or a missing current hero returns
    /// false and changes nothing. In a started arena the old hero is unregistered and hidden, and
    /// the new one appears at its position on auto, is registered and is reported to the server;
    /// elsewhere only the index moves. Joystick input then passes to the new hero, and skill
    /// buttons and auto flags are refreshed.
    /// </summary>
    public bool ChangeCharacter(int heroIdx)
    {
        if (heroIdx >= 0 && heroIdx < _heroes.Count)
        {
            if (_heroes[_curPlayCharacterIdx] != null &&
            _heroes[_curPlayCharacterIdx].gameObject != null &&
            _heroes[_curPlayCharacterIdx].gameObject.transform != null)
            {
                // Joystick input is cut from the outgoing hero before the index moves, so only one
                // hero reacts to it.
                _heroes[_curPlayCharacterIdx].DisableJoystickMove();

                // Only the arena swaps objects; other modes move the index and leave visibility
                // and registration as they are.
                if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena && PvpArenaManager.Instance._isPvpArenaStart == true)
                {
                    Vector3 pos = _heroes[_curPlayCharacterIdx].gameObject.transform.localPosition;

                    CharacterManager.Instance.RemoveCharacter(_heroes[_curPlayCharacterIdx]);
                    _heroes[_curPlayCharacterIdx].gameObject.SetActive(false);
                    _heroes[heroIdx].gameObject.SetActive(true);

                    _curPlayCharacterIdx = heroIdx;
                    _heroes[_curPlayCharacterIdx].ChangeState(CharacterStateType.eShow);
                    // The incoming hero takes the outgoing hero's local position, so the swap
                    // happens in place.
                    _heroes[_curPlayCharacterIdx].MoveSet(pos);

                    _heroes[_curPlayCharacterIdx]._bAuto = true;
                    _heroes[_curPlayCharacterIdx]._isAutoSkill = true;

                    CharacterManager.Instance.AddCharacter(_heroes[_curPlayCharacterIdx]);

                    // The server receives the new index, the hp truncated to int, and the local
                    // position.
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_ChangeHero(
                        _curPlayCharacterIdx, (int)_heroes[_curPlayCharacterIdx]._hp,
                        _heroes[_curPlayCharacterIdx].transform.localPosition, false);
                }
                else
                {
                    _curPlayCharacterIdx = heroIdx;
                }

                _heroes[_curPlayCharacterIdx].EnableJoystickMove();

                // In the arena this makes the new index the only clickable skill button. In
                // adventure and town modes the one-time setup has already run since the last
                // Create, so nothing is rebound.
                SetSkillButton(_curPlayCharacterIdx);

                ResetPlayAuto();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Guild quest switch: only the index moves, with no registration, visibility or joystick
    /// change. An arena message is sent if an arena is running, then skill buttons and auto flags
    /// are refreshed.
    /// </summary>
    public bool GuildQuestChangeCharacter(int heroIdx)
    {
        if (heroIdx >= 0 && heroIdx < _heroes.Count)
        {
            if (_heroes[_curPlayCharacterIdx] != null &&
            _heroes[_curPlayCharacterIdx].gameObject != null &&
            _heroes[_curPlayCharacterIdx].gameObject.transform != null)
            {
                _curPlayCharacterIdx = heroIdx;

                if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena && PvpArenaManager.Instance._isPvpArenaStart == true)
                {
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_ChangeHero(
                        _curPlayCharacterIdx, (int)_heroes[_curPlayCharacterIdx]._hp,
                        _heroes[_curPlayCharacterIdx].transform.localPosition, false);
                }

                // -1 matches no button index, so in the arena every skill button collider would be
                // disabled.
                SetSkillButton(-1);

                ResetPlayAuto();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Transcript boss switch. The outgoing hero is unregistered, the new one appears at its
    /// position under manual control and is registered, and every other hero is hidden. In
    /// kTranscriptBoss the change is sent to the server.
    /// </summary>
    public bool TranscriptBossChangeCharacter(int heroIdx)
    {
        if (heroIdx >= 0 && heroIdx < _heroes.Count)
        {
            if (_heroes[_curPlayCharacterIdx] != null &&
            _heroes[_curPlayCharacterIdx].gameObject != null &&
            _heroes[_curPlayCharacterIdx].gameObject.transform != null)
            {

                Vector3 pos = _heroes[_curPlayCharacterIdx].gameObject.transform.localPosition;

                CharacterManager.Instance.RemoveCharacter(_heroes[_curPlayCharacterIdx]);

                _curPlayCharacterIdx = heroIdx;

                _heroes[_curPlayCharacterIdx].ChangeState(CharacterStateType.eShow);
                _heroes[_curPlayCharacterIdx].MoveSet(pos);

                // ResetPlayAuto at the end has no kTranscriptBoss branch, so in that mode this
                // manual setting stays.
                _heroes[_curPlayCharacterIdx]._bAuto = false;

                CharacterManager.Instance.AddCharacter(_heroes[_curPlayCharacterIdx]);


                for(int i = 0; i < _heroes.Count; i++)
                {
                    if (i != _curPlayCharacterIdx)
                        _heroes[i].ChangeState(CharacterStateType.eHide);
                }

                if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss)
                {
                    TranscriptBossBattleManager.Instance.Send_Transcript_Battle_ChangeHero(_curPlayCharacterIdx,
                            _heroes[_curPlayCharacterIdx]._hp, _heroes[_curPlayCharacterIdx].transform.localPosition);
                }
                
                // Rebinds button 0 to the new hero; SetSkillButton(-1) then has no branch for
                // kTranscriptBoss and does nothing there.
                SetTranscriptBattleSkillButton();
                SetSkillButton(-1);

                ResetPlayAuto();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Routes to the skill-button setup for the current battle type, and types without a branch get
    /// nothing. ArenaIdx matters only in kPvpArena, where it picks the clickable button.
    /// </summary>
    private void SetSkillButton(int ArenaIdx = -1)
    {
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            SetAdventureSkillButton();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
        {
            SetTownBattleSkillButton();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
        {
            SetArenaSkillButton(ArenaIdx);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            SetAdventureSkillButton();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            SetAdventureSkillButton();
        }
        else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
        {
            SetAdventureSkillButton();          
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            SetAdventureSkillButton();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            SetAdventureSkillButton();
        }
    }

    /// <summary>
    /// Clears the singleton only when this instance is it, so destroying a duplicate in Awake
    /// leaves the live instance in place.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Gate for the one-time part of the skill-button setups. Every Create method sets it to true,
    /// and the first setup that runs sets it to false. After that, the adventure and town setups
    /// return at once, and the transcript and guild quest setups rebind only button 0.
    /// </summary>
    bool b_IsFirstSetSkill = true;
    /// <summary>
    /// Binds skill buttons 0 to 2 to heroes 0 to 2, using each hero's first skill icon, cool time
    /// and grade. Button positions without a hero are disabled, and button 3 and the accessory
    /// button are hidden. AdvQuestUI needs at least four skill buttons.
    /// </summary>
    private void SetAdventureSkillButton()
    {
        if (b_IsFirstSetSkill == false) return;

        b_IsFirstSetSkill = false;

        for (int i = 0; i < 3; ++i)
        {
            if (i < _heroes.Count)
            {
                AdvQuestUI.Instance._skillButton[i].SkillLevelLabel.gameObject.SetActive(false);
                AdvQuestUI.Instance._skillButton[i].gameObject.SetActive(true);
                AdvQuestUI.Instance._skillButton[i].SetSkillButton(_heroes[i]._skillProperty[0].IconNO,
                                                      _heroes[i]._skillCoolTime[0],
                                                     _heroes[i]._skillProperty[0].Grade
                                                     ,_heroes[i]);
            }
            else
            {
                AdvQuestUI.Instance._skillButton[i].SetSkilBuutonDisable();
            }
        }

        AdvQuestUI.Instance._skillButton[3].gameObject.SetActive(false);
        AdvQuestUI.Instance._accessorySkillButton.gameObject.SetActive(false);
    }

    
    /// <summary>
    /// Town version of the adventure setup; a null hero leaves its button as it was instead of
    /// disabling it.
    /// </summary>
    private void SetTownBattleSkillButton()
    {
        if (b_IsFirstSetSkill == false) return;

        b_IsFirstSetSkill = false;

        for (int i = 0; i < 3; ++i)
        {
            if (i < _heroes.Count)
            {
                if (_heroes[i] != null)
                {
                    TownBattleUI.Instance._skillButton[i].SkillLevelLabel.gameObject.SetActive(false);
                    TownBattleUI.Instance._skillButton[i].gameObject.SetActive(true);
                    TownBattleUI.Instance._skillButton[i].SetSkillButton(_heroes[i]._skillProperty[0].IconNO,
                                                 _heroes[i]._skillCoolTime[0],
                                                _heroes[i]._skillProperty[0].Grade, _heroes[i]);
                }
            }
            else
            {
                TownBattleUI.Instance._skillButton[i].SetSkilBuutonDisable();
            }
        }

        TownBattleUI.Instance._skillButton[3].gameObject.SetActive(false);
        TownBattleUI.Instance._accessorySkillButton.gameObject.SetActive(false);   
    }

    /// <summary>
    /// Binds one arena skill button per party hero without checking the gate, and enables the
    /// BoxCollider only on button idx. Button 3 and the accessory button are hidden at the end, so
    /// a fourth hero's button is hidden again. With idx -1 every collider is disabled.
    /// </summary>
    private void SetArenaSkillButton(int idx)
    {
        b_IsFirstSetSkill = false;

        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (i < _heroes.Count)
            {
                PvpArenaBattleUI.Instance._skillButton[i].SkillLevelLabel.gameObject.SetActive(false);
                PvpArenaBattleUI.Instance._skillButton[i].gameObject.SetActive(true);
                PvpArenaBattleUI.Instance._skillButton[i].SetSkillButton(_heroes[i]._skillProperty[0].IconNO,
                                                      _heroes[i]._skillCoolTime[0],
                                                     _heroes[i]._skillProperty[0].Grade
                                                     , _heroes[i]);
            }
            else
            {
                PvpArenaBattleUI.Instance._skillButton[0].SetSkilBuutonDisable();
            }


            if (i == idx)
            {
                PvpArenaBattleUI.Instance._skillButton[i].GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                PvpArenaBattleUI.Instance._skillButton[i].GetComponent<BoxCollider>().enabled = false;
            }

            // 스킬버튼 캔슬시.. idx 로 직접 접근시 previes skill collider damege 발생함
            // 강제 비활성 활성 하면 수정됨.
            PvpArenaBattleUI.Instance._skillButton[i].gameObject.SetActive(false);
            PvpArenaBattleUI.Instance._skillButton[i].gameObject.SetActive(true);
        }

        PvpArenaBattleUI.Instance._skillButton[3].gameObject.SetActive(false);
        PvpArenaBattleUI.Instance._accessorySkillButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets each hero's auto flag from the manager of the current battle type. Adventure,
    /// challenge, guild quest, guild PVP and world boss give every hero that manager's flag. Town
    /// and trial give it only to the controlled hero and put the rest on auto, and other types
    /// leave the flags unchanged.
    /// </summary>
    public void ResetPlayAuto()
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
            {
                if (i == _curPlayCharacterIdx)
                {
                    _heroes[i]._bAuto = QuestManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = QuestManager.Instance.IsAuto;
                }

            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
            {
                if (i == _curPlayCharacterIdx)
                {
                    _heroes[i]._bAuto = TownBattleManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = true;
                }
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
            {
                if( i == _curPlayCharacterIdx )
                {
                    _heroes[i]._bAuto = ChallengeBattleManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = ChallengeBattleManager.Instance.IsAuto;
                }
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
            {
                if (i == _curPlayCharacterIdx)
                {
                    _heroes[_curPlayCharacterIdx]._bAuto = TrialBattleManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = true;
                }
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
            {
                if (i == _curPlayCharacterIdx)
                {
                    _heroes[_curPlayCharacterIdx]._bAuto = GuildQuestBattleManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = GuildQuestBattleManager.Instance.IsAuto;
                }
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
            {
                if (i == _curPlayCharacterIdx)
                {
                    _heroes[_curPlayCharacterIdx]._bAuto = GuildPVPBattleManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = GuildPVPBattleManager.Instance.IsAuto;
                }
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
            {
                if (i == _curPlayCharacterIdx)
                {
                    _heroes[_curPlayCharacterIdx]._bAuto = WorldBossBattleManager.Instance.IsAuto;
                }
                else
                {
                    _heroes[i]._bAuto = WorldBossBattleManager.Instance.IsAuto;
                }
            }
        }

        ResetAutoSkill();
    }

    public void ResetAutoSkill()
    {
    }

    /// <summary>
    /// Casts the first skill of hero i - 1, so i is 1-based: UseSkill(1) uses _heroes[0]. The skill
    /// must be ready and the hero not stunned, dead or knocked back. The skill state is entered
    /// first, so the cast of _currentState to CharacterSkillState reads the new state.
    /// </summary>
    public void UseSkill(int i)
    {
        if (_heroes[i - 1].IsEnabledUseSkill(0) &&
       _heroes[i - 1]._currentState.StateType != CharacterStateType.eStun &&
       _heroes[i - 1]._currentState.StateType != CharacterStateType.eDead &&
       _heroes[i - 1]._currentState.StateType != CharacterStateType.eKnockBack)
        {
            SkillTableData skillTable = _heroes[i - 1]._skillProperty[0];
            // The animation name is skill followed by AnimationNumber, giving skill2 for
            // AnimationNumber 2.
            string ani = string.Format("skill{0}", skillTable.AnimationNumber);

            _heroes[i - 1].ChangeState(CharacterStateType.eSkill);
            CharacterSkillState skillState = (CharacterSkillState)_heroes[i - 1]._currentState;
            skillState._skill = skillTable;
            skillState.SetSkillAni(ani, 0);

            // In a started arena the use is sent with skill slot 0 and the hero's uid.
            if (PvpArenaManager.Instance._isPvpArenaStart == true)
            {
                PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_UseSkill(0, _heroes[i - 1]._heroInfo.uid);
            }
        }
    }

    /// <summary>
    /// Casts the controlled hero's first skill under the same checks as UseSkill. Once the
    /// transcript arena has loaded, the use is sent with the hero's transcript ids and its real
    /// target's user id and monster flag, or 0 and false when there is no target.
    /// </summary>
    public void SingleUseSkill(int i)
    {
        if (_heroes[_curPlayCharacterIdx].IsEnabledUseSkill(0) &&
       _heroes[_curPlayCharacterIdx]._currentState.StateType != CharacterStateType.eStun &&
       _heroes[_curPlayCharacterIdx]._currentState.StateType != CharacterStateType.eDead &&
       _heroes[_curPlayCharacterIdx]._currentState.StateType != CharacterStateType.eKnockBack)
        {
            SkillTableData skillTable = _heroes[_curPlayCharacterIdx]._skillProperty[0];
            string ani = string.Format("skill{0}", skillTable.AnimationNumber);

            _heroes[_curPlayCharacterIdx].ChangeState(CharacterStateType.eSkill);
            CharacterSkillState skillState = (CharacterSkillState)_heroes[_curPlayCharacterIdx]._currentState;
            skillState._skill = skillTable;
            skillState.SetSkillAni(ani, 0);

            if (TranscriptBossBattleManager.Instance != null &&
                TranscriptBossBattleManager.Instance.IsArenaLoadComplete == true)
            {
                int targetUserId = 0;
                bool isMonster = false;

                if(_heroes[_curPlayCharacterIdx]._realTarget != null)
                {
                    targetUserId = _heroes[_curPlayCharacterIdx]._realTarget.TranscriptBossUserID;
                    isMonster = _heroes[_curPlayCharacterIdx]._realTarget._isMonster;
                }

                TranscriptBossBattleManager.Instance.Send_Transcript_Battle_UseSkill(0, false,
                    _heroes[_curPlayCharacterIdx].IsTranscriptSummonHero, _heroes[_curPlayCharacterIdx].TranscriptBossSummonHeroID,
                    _heroes[_curPlayCharacterIdx].TranscriptBossUserID, targetUserId, isMonster);
                NativeDebug.LogError("send use skill 1");
            }
             
        }
    }
    
    /// <summary>
    /// Uses the controlled hero's accessory skill under the same state checks, then reports it with
    /// slot value 5 to the arena and to the transcript server, each only while that one is running.
    /// </summary>
    public void UseSkillAccessorySkill()
    {
        if (_heroes[_curPlayCharacterIdx].IsEnabledUseAccessorySkill() &&
           _heroes[_curPlayCharacterIdx]._currentState.StateType != CharacterStateType.eStun &&
           _heroes[_curPlayCharacterIdx]._currentState.StateType != CharacterStateType.eDead &&
           _heroes[_curPlayCharacterIdx]._currentState.StateType != CharacterStateType.eKnockBack)
        {
            _heroes[_curPlayCharacterIdx].UseAccessorySkill();

            if (PvpArenaManager.Instance != null &&
                PvpArenaManager.Instance._isPvpArenaStart == true)
            {
                PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_UseSkill(5, _heroes[_curPlayCharacterIdx]._heroInfo.uid);
            }

            if (TranscriptBossBattleManager.Instance != null &&
                TranscriptBossBattleManager.Instance.IsArenaLoadComplete == true)
            {
                TranscriptBossBattleManager.Instance.Send_Transcript_Battle_UseSkill(5, false,
                    false, 0, _heroes[_curPlayCharacterIdx].TranscriptBossUserID, 0, false);
            }
        }
    }

    public int GetHeroCount()
    {
        return _heroes.Count;
    }

    /// <summary>
    /// Counts null entries in _heroes; a hero whose IsDead is true but still sits in the list is
    /// not counted.
    /// </summary>
    public int GetDeadHeroCount()
    {
        int deadCount = 0;

        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i] == null)
            {
                deadCount++;
            }
        }

        return deadCount;
    }

    /// <summary>
    /// Null when idx is at or past the end of _heroes.
    /// </summary>
    public HeroCharacter GetHeorWithIdx(int idx)
    {
        if (idx < _heroes.Count)
            return _heroes[idx];

        return null;
    }

    /// <summary>
    /// First hero with that HeroInfo uid, or null when none matches.
    /// </summary>
    public HeroCharacter GetHeorWithHeroUID(int uid)
    {
        return _heroes.Find(rsh => rsh._heroInfo.uid == uid);
    }

    /// <summary>
    /// True when every hero has IsDead set, and also for an empty party.
    /// </summary>
    public bool PlayerHeroAllDead()
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i].IsDead == false)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Gives exp to every hero. The level cap is the hero table row's MaxLevel, or, when that is
    /// negative, the global HeroLevel_Star{grade}Ratio value, such as HeroLevel_Star3Ratio for
    /// grade 3. Heroes at the cap and above level 10 are skipped, as are heroes whose current level
    /// row has IsLevelUp at 0 or below.
    /// </summary>
    public void AddWipeOutExp(int exp, int accountLevel)
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            int maxLevel = 0;

            int heroGrade = _heroes[i].Data.Grade;

            if (_heroes[i]._heroInfo.tableData.MaxLevel < 0)
                maxLevel = Table<GlobalTableData>.GetProperty("HeroLevel_Star" + heroGrade + "Ratio").Note;
            else
                maxLevel = _heroes[i]._heroInfo.tableData.MaxLevel;
            
            if (_heroes[i]._heroInfo.level >= maxLevel && _heroes[i]._heroInfo.level > 10)
                continue;

            int grade = _heroes[i].Data.Grade;

            LevelTableData currentLevelData = LevelTable.GetPropertyFromLevel(_heroes[i]._heroInfo.level);
            LevelTableData nextLevelData = LevelTable.GetPropertyFromLevel(_heroes[i]._heroInfo.level + 1);

            if (currentLevelData.IsLevelUp <= 0)
                continue;

            _heroes[i]._heroInfo.exp += exp;

            // LevelUpExp[grade - 1] of the next level's row is the exp that level needs. A grade 2
            // hero at level 5 with 30 exp is given 250, needing 100 for level 6 and 150 for level
            // 7. Its 280 exp gives level 6 with 180 left, then level 7 with 30, and the loop
            // stops.
            while (_heroes[i]._heroInfo.exp >= nextLevelData.LevelUpExp[grade - 1])
            {
                // From level 10 on, a hero cannot pass the account level: its exp is held one
                // point short of the next level and the loop stops.
                if (_heroes[i]._heroInfo.level >= 10 && _heroes[i]._heroInfo.level >= accountLevel)
                {
                    _heroes[i]._heroInfo.exp = nextLevelData.LevelUpExp[grade - 1] - 1;
                    break;
                }

                _heroes[i]._heroInfo.level++;
                _heroes[i]._heroInfo.exp -= nextLevelData.LevelUpExp[grade - 1];
                _heroes[i].UpdateMaxHp();

                // Reaching the cap sets exp to 0, dropping any surplus.
                if (_heroes[i]._heroInfo.level >= maxLevel)
                {
                    _heroes[i]._heroInfo.exp = 0;
                    break;
                }

                nextLevelData = LevelTable.GetPropertyFromLevel(_heroes[i]._heroInfo.level + 1);
            }
        }
    }

    /// <summary>
    /// Same rules as AddWipeOutExp, but the cap is the global MaxHeroLevel and a hero already above
    /// the account level is skipped.
    /// </summary>
    public void AddExp(int exp, int accountLevel)
    {
        for (int i = 0; i < _heroes.Count; ++i)
        {
            // Read again for each hero; the same global value applies to all.
            int maxLevel = Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note;
            int grade = _heroes[i].Data.Grade;

            if (_heroes[i]._heroInfo == null)
                continue;

            // Heroes above level 10 are skipped when they are at the cap or already above the
            // account level; heroes at level 10 or below are not skipped by this check.
            if ((_heroes[i]._heroInfo.level >= maxLevel
                || _heroes[i]._heroInfo.level > accountLevel)
                && _heroes[i]._heroInfo.level > 10)
                continue;

            LevelTableData currentLevelData = LevelTable.GetPropertyFromLevel(_heroes[i]._heroInfo.level);
            LevelTableData nextLevelData = LevelTable.GetPropertyFromLevel(_heroes[i]._heroInfo.level + 1);

            if (currentLevelData.IsLevelUp <= 0)
                continue;

            _heroes[i]._heroInfo.exp += exp;

            while (_heroes[i]._heroInfo.exp >= nextLevelData.LevelUpExp[grade - 1])
            {
                if (_heroes[i]._heroInfo.level >= 10 && _heroes[i]._heroInfo.level >= accountLevel)
                {
                    _heroes[i]._heroInfo.exp = nextLevelData.LevelUpExp[grade - 1] - 1;
                    break;
                }

                _heroes[i]._heroInfo.level++;
                _heroes[i]._heroInfo.exp -= nextLevelData.LevelUpExp[grade - 1];
                _heroes[i].UpdateMaxHp();

                if (_heroes[i]._heroInfo.level >= maxLevel)
                {
                    _heroes[i]._heroInfo.exp = 0;
                    break;
                }

                // The level-up effect shows only on the controlled hero, once per level gained. It
                // does not show for the level that reaches the cap, because the loop breaks before
                // this point.
                if (_heroes[i] == GetPlayCharacter())
                {
                    _heroes[i].CharacterAddEffectOnTop(EffectID.kLevelUp, true);
                }

                nextLevelData = LevelTable.GetPropertyFromLevel(_heroes[i]._heroInfo.level + 1);
            }

        }
    }

    private void LateUpdate()
    {
        // HP recovery runs in LateUpdate, after every Update of the frame, including this class's
        // state changes.
        UpdateHPRecover();
    }

    /// <summary>
    /// Restarts the arena round. Every hero is unregistered, revived to full hp with no target and
    /// cleared cool times. Hero 0 loses its buffs, is shown at start zone startZoneIndex and is the
    /// only one registered, and UI slots and skill buttons are rebuilt with hero 0 in control.
    /// </summary>
    public void PvpArenaPlayerReset(int startZoneIndex, int otherIdx = -1)
    {
        GameObject StartPosObj = PvpArenaPositionInfo.Instance.StartPosition[startZoneIndex];

        for (int i = 0; i < _heroes.Count; ++i)
        {
            if (_heroes[i] != null)
                CharacterManager.Instance.RemoveCharacter(_heroes[i]);
        }

        _curPlayCharacterIdx = 0;

        for (int i = 0; i < _heroes.Count; ++i)
        {
            _heroes[i].NavAgentEnable(true);

            if (_heroes[i].IsDead == true)
            {
                // A dead hero gets a new hp bar before it is revived below.
                _heroes[i].CreateHpBar();
            }

            if (i == 0)
            {
                _heroes[i].RemoveAllBuff();
                _heroes[i].ChangeState(CharacterStateType.eShow);
                _heroes[i].MoveSet(StartPosObj.transform.localPosition);

                CharacterManager.Instance.AddCharacter(_heroes[i]);
            }

            _heroes[i].IsDead = false;
            _heroes[i]._hp = _heroes[i]._maxHp;
            _heroes[i]._target = null;
            _heroes[i].ClearSkillCoolTime();

            PvpArenaBattleUI.Instance.SetPartyHeroSlot(_heroes[i], i);
        }

        SetArenaSkillButton(0);

        // 다른 유저를 내 유저랑 같은 enemy로 갱신
        if (otherIdx != -1)
        {
            // Writes our heroes into that other user's heroCharacter entries index for index, for
            // as many entries as that array holds; _heroes must hold at least that many heroes.
            for (int i = 0; i < PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter.Length; ++i)
            {
                PvpArenaBattleUI.Instance.otherUserList[otherIdx].heroCharacter[i] = _heroes[i];
            }
        }

        PvpArenaBattleUI.Instance.SetHeroSlotActive(_heroes.Count);
        PvpArenaBattleUI.Instance.ResponUpdateHeroSlot();
    }

    /// <summary>
    /// Shows the friend hero once per party at the controlled hero's position, and returns false
    /// when there is no friend or it was already called. A controlled hero must exist.
    /// </summary>
    public bool CallFriendHero()
    {
        if (_advFriendHero != null && !_isFriendUse)
        {
            _isFriendUse = true;
            _advFriendHero.ChangeState(CharacterStateType.eShow);
            _advFriendHero.MoveSet(Instance.GetPlayCharacter().gameObject.transform.localPosition);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unregisters the friend hero and destroys its object; the field keeps its reference and
    /// _isFriendUse is unchanged.
    /// </summary>
    public void RemoveFriendHero()
    {
        if (_advFriendHero != null)
        {
            CharacterManager.Instance.RemoveCharacter(_advFriendHero);
            Destroy(_advFriendHero.gameObject);
        }
    }

    /// <summary>
    /// Chooses the controlled hero's arena target. Without a target, a rank entry whose highlight
    /// is shown wins at once. Otherwise the nearest attack target is looked up with 100 as the
    /// distance argument, and the rank highlight moves to that user, or is cleared when none is
    /// found. With a target, it is replaced by the character of the rank entry marked IsTarget, the
    /// last such entry winning.
    /// </summary>
    public void UsePvpBaseAttack()
    {
        if (GetPlayCharacter()._target == null)
        {
            for (int i = 0; i < PvpArenaBattleUI.Instance._arenaBattleRankList.Length; ++i)
            {
                if (PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.gameObject.activeInHierarchy)
                {
                    GetPlayCharacter()._target = CharacterManager.Instance.GetPvpCharacter(PvpArenaBattleUI.Instance._arenaBattleRankList[i]._userUID);
                    return;
                }
            }

            Character character = null;

            if (GetPlayCharacter() && GetPlayCharacter().IsDead != true)
            {
                character = CharacterManager.Instance.GetFindAttackTargetDistance(GetPlayCharacter(), 100.0f);
                GetPlayCharacter()._target = character;
            }

            int uid = -1;

            if (character != null)
            {
                uid = character._pvpUID;
            }

            for (int i = 0; i < PvpArenaBattleUI.Instance._arenaBattleRankList.Length; ++i)
            {
                if (uid == PvpArenaBattleUI.Instance._arenaBattleRankList[i]._userUID)
                {
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget = true;
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.SetActive(true);
                }
                else
                {
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget = false;
                    PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < PvpArenaBattleUI.Instance._arenaBattleRankList.Length; ++i)
            {
                if (PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget)
                    GetPlayCharacter()._target = CharacterManager.Instance.GetPvpCharacter(PvpArenaBattleUI.Instance._arenaBattleRankList[i]._userUID);
            }
        }
    }

    /// <summary>
    /// Restarts the guild quest party. The controlled hero is unregistered, hero 0 moves to its
    /// position and takes control, and every hero is revived to full hp with buffs, targets and
    /// cool times cleared. Hero 0 is shown and registered while the rest hide, then AdvQuestUI's
    /// slots are rebuilt; the party must not be empty.
    /// </summary>
    public void GuildQuestPlayerReset()
    {
        if (_curPlayCharacterIdx >= 0 && _curPlayCharacterIdx < _heroes.Count && _heroes[_curPlayCharacterIdx] != null)
        {
            CharacterManager.Instance.RemoveCharacter(_heroes[_curPlayCharacterIdx]);
            
        }

        // Hero 0 is placed where the outgoing hero stood before the index resets, so play resumes
        // on the same spot.
        _heroes[0].transform.localPosition = _heroes[_curPlayCharacterIdx].transform.localPosition;
        _curPlayCharacterIdx = 0;

        for (int i = 0; i < _heroes.Count; ++i)
        {
            _heroes[i].NavAgentEnable(true);

            if (_heroes[i].IsDead == true)
            {
                _heroes[i].CreateHpBar();
            }

            if (i == 0)
            {
                _heroes[i].RemoveAllBuff();
                _heroes[i].ChangeState(CharacterStateType.eShow);


                CharacterManager.Instance.AddCharacter(_heroes[i]);
            }
            else
            {
                _heroes[i].RemoveAllBuff();
                _heroes[i].ChangeState(CharacterStateType.eHide);
            }

            _heroes[i].IsDead = false;
            _heroes[i]._hp = _heroes[i]._maxHp;
            _heroes[i]._target = null;
            _heroes[i].ClearSkillCoolTime();

            AdvQuestUI.Instance.SetPartyHeroSlot(_heroes[i], i);
        }

        // Rebinds the buttons only if a Create method has re-armed the gate since the last setup.
        SetAdventureSkillButton();
        AdvQuestUI.Instance.SetQuestHeroSlotActive(_heroes.Count);
        AdvQuestUI.Instance.ResponUpdateHeroSlot();
    }
    
    /// <summary>
    /// Adds exp to party heroes in order, letting each hero handle its own level-ups. The loop
    /// stops at the first hero already at MaxHeroLevel or at the account level, so heroes after it
    /// get nothing.
    /// </summary>
    public void UpdateHeroLevel(int exp)
    {
        HeroCharacter hero = null;

        for (int i = 0; i < GetHeroCount(); ++i)
        {
            hero = GetHeorWithIdx(i);

            if (hero._heroInfo.level >= Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note || hero._heroInfo.level >= UserInfo.Instance.UserInfoData.accountInfo.level)
                break;
            
            hero._heroInfo.exp += exp;
            hero.AddHeroExpWithGuildQuest();
        }
    }
    /// <summary>
    /// Rebinds button 0 to the controlled hero on every call. Only the first call after a Create
    /// also hides buttons 1 to 3, the level label and the accessory button.
    /// </summary>
    private void SetTranscriptBattleSkillButton()
    {
        TranscriptBossBattleUI.Instance._skillButton[0].gameObject.SetActive(true);
        TranscriptBossBattleUI.Instance._skillButton[0].SetSkillButton(_heroes[_curPlayCharacterIdx]._skillProperty[0].IconNO,
                                        _heroes[_curPlayCharacterIdx]._skillCoolTime[0],
                                       _heroes[_curPlayCharacterIdx]._skillProperty[0].Grade,
                                       _heroes[_curPlayCharacterIdx]);

        if (b_IsFirstSetSkill == false) return;

        b_IsFirstSetSkill = false;

        for (int i = 1; i < 4; ++i)
        {
            TranscriptBossBattleUI.Instance._skillButton[i].gameObject.SetActive(false);
        }
        TranscriptBossBattleUI.Instance._skillButton[0].SkillLevelLabel.gameObject.SetActive(false);

        TranscriptBossBattleUI.Instance._accessorySkillButton.gameObject.SetActive(false);

    }

    /// <summary>
    /// Transcript version of GuildQuestPlayerReset, using TranscriptBossBattleUI and rebinding
    /// button 0 through SetTranscriptBattleSkillButton.
    /// </summary>
    public void TranscriptBossPlayerReset()
    {
        if (_curPlayCharacterIdx >= 0 && _curPlayCharacterIdx < _heroes.Count && _heroes[_curPlayCharacterIdx] != null)
        {
            CharacterManager.Instance.RemoveCharacter(_heroes[_curPlayCharacterIdx]);
        }

        _heroes[0].transform.localPosition = _heroes[_curPlayCharacterIdx].transform.localPosition;
        _curPlayCharacterIdx = 0;

        for (int i = 0; i < _heroes.Count; ++i)
        {
            _heroes[i].NavAgentEnable(true);

            if (_heroes[i].IsDead == true)
            {
                _heroes[i].CreateHpBar();
            }

            if (i == 0)
            {
                _heroes[i].RemoveAllBuff();
                _heroes[i].ChangeState(CharacterStateType.eShow);
                CharacterManager.Instance.AddCharacter(_heroes[i]);
            }
            else
            {
                _heroes[i].RemoveAllBuff();
                _heroes[i].ChangeState(CharacterStateType.eHide);
            }

            _heroes[i].IsDead = false;
            _heroes[i]._hp = _heroes[i]._maxHp;
            _heroes[i]._target = null;
            _heroes[i].ClearSkillCoolTime();

            TranscriptBossBattleUI.Instance.SetPartyHeroSlot(_heroes[i], i);
        }

        SetTranscriptBattleSkillButton();
        TranscriptBossBattleUI.Instance.SetQuestHeroSlotActive(_heroes.Count);
        TranscriptBossBattleUI.Instance.ResponUpdateHeroSlot();
    }

    /// <summary>
    /// Same steps as SetTranscriptBattleSkillButton, applied to AdvQuestUI's buttons.
    /// </summary>
    private void SetGuildQuesetBattleSkillButton()
    {
        AdvQuestUI.Instance._skillButton[0].gameObject.SetActive(true);
        AdvQuestUI.Instance._skillButton[0].SetSkillButton(_heroes[_curPlayCharacterIdx]._skillProperty[0].IconNO,
                                        _heroes[_curPlayCharacterIdx]._skillCoolTime[0],
                                       _heroes[_curPlayCharacterIdx]._skillProperty[0].Grade,
                                       _heroes[_curPlayCharacterIdx]);

        if (b_IsFirstSetSkill == false) return;

        b_IsFirstSetSkill = false;

        for (int i = 1; i < 4; ++i)
        {
            AdvQuestUI.Instance._skillButton[i].gameObject.SetActive(false);
        }
        AdvQuestUI.Instance._skillButton[0].SkillLevelLabel.gameObject.SetActive(false);

        AdvQuestUI.Instance._accessorySkillButton.gameObject.SetActive(false);

    }

}
