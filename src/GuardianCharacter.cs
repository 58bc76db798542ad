/*
 * Builds a guardian (marked as an enemy and as a guardian) from a GuardianTableData row, then
 * drives it with a timed skill AI. LoadGuardian must run first: it fills _data, stats, the base
 * attacks and the skill lists that GetAttackPoint, GetDefencePoint, UpdateMaxHp and SkillAI all
 * read. Respone then restores HP, makes the guardian visible and registers it with
 * CharacterManager. Every frame, Update runs the base logic and then SkillAI, which checks at most
 * every 0.2 real seconds whether any skill's table trigger fires.
 */
using UnityEngine;

public class GuardianCharacter : Character
{
    GuardianTableData _data;

    public GuardianCharacter()
    {
    }

    public GuardianTableData Data { get { return _data; } }
    //-------------------------------------------------------------------
    // 컴포넌트 초기화 
    //-------------------------------------------------------------------
    public override void Awake()
    {
        // Assigned before base.Awake runs, so the -1 group is already in place during base
        // initialization.
        _groupID = -1;
        base.Awake();       
    }

    //-------------------------------------------------------------------
    public override void Start()
    {
		base.Start();
    }
    //-------------------------------------------------------------------
    public override float GetAttackPoint(SkillTableData skill)
    {
        // Flat attack bonus is the skill's own plus buffs; buffs alone feed the later HP-based
        // bonus.
        float addAttackPoint = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS);
        addAttackPoint += GetBuffOptionPoint(OptionTypeEnum.kATTACK_PLUS);
        float attackRate = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE);
        int levelCoefficient = GlobalTable.GetNote("Level_Coefficient");
        float hpAttack = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_ATK);
        // This bonus scales with missing HP: at full HP (1 - ratio) is 0 and adds nothing, at half
        // HP half the buff point is used before dividing.
        addAttackPoint += hpAttack * (1f - GetHpRatio()) / kMaxAngularSpeed;
        // Multiplies the table attack (scaled by 0.01) by level, enchant and skill-rate factors,
        // then adds the flat bonus. The enchant factor uses integer math: enchant 0 gives exactly
        // 1, enchant 2 with rate 3 gives 7.
        float attack = _data.Attack * 0.01f * (1f + (int)_level * levelCoefficient / kMaxAngularSpeed) * (1 + (int)_enchant * (int)_enchantRate) * (1f + attackRate / kMaxAngularSpeed) + addAttackPoint;
        return attack;
    } 
    public override float GetDefencePoint()
    {
        float addDefencePoint = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_PLUS);
        // Unlike attack, the defence rate comes only from buffs; no skill is involved.
        float defenceRate = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_RATE);
        int levelCoefficient = GlobalTable.GetNote("Level_Coefficient");
        float hpDefence = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_DEFENCE);
        addDefencePoint += hpDefence * (1f - GetHpRatio()) / kMaxAngularSpeed;
        float defence = _data.Defence * 0.01f * (1f + (int)_level * levelCoefficient / kMaxAngularSpeed) * (1 + (int)_enchant * (int)_enchantRate) * (1f + defenceRate / kMaxAngularSpeed) + addDefencePoint;
        return defence;
    }
    //-------------------------------------------------------------------
    public override void UpdateMaxHp()
    {
        int levelCoefficient = GlobalTable.GetNote("Level_Coefficient");
        // The enchant factor is the same integer product as in attack and defence, so enchant 0
        // leaves base HP unchanged.
        float baseMaxHp = _data.HP * 0.01f * (1f + (int)_level * levelCoefficient / kMaxAngularSpeed) * (1 + (int)_enchantRate * (int)_enchant);
        // Team and arena PvP battles rescale base HP by a global table rate before buffs are
        // applied.
        if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
        {
            baseMaxHp = baseMaxHp * Table<GlobalTableData>.GetProperty("TeamMatchHPRate").Note / kMaxAngularSpeed;
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
        {
            baseMaxHp = baseMaxHp * Table<GlobalTableData>.GetProperty("PvpArenaHPRate").Note / kMaxAngularSpeed;
        }
        float addMaxHpPoint = GetBuffOptionPoint(OptionTypeEnum.kMAX_HP_PLUS);
        float maxHpRate = GetBuffOptionPoint(OptionTypeEnum.kMAX_HP_RATE);
        _maxHp = (SecureInt)(baseMaxHp * (1f + maxHpRate / kMaxAngularSpeed) + addMaxHpPoint);
        // Current HP is always refilled to the new maximum, so calling this mid-battle heals the
        // guardian fully.
        _hp = _maxHp;
    }
    //-------------------------------------------------------------------
    // 캐릭터 로드 
    //-------------------------------------------------------------------
    public void LoadGuardian(GuardianTableData tableInfo, int level)
    {
        _isEnemy = true;

        // 테이블 ID로 속성을 가져온다.
        _data = tableInfo;
        // On a null row the guardian is left unloaded: no stats, skills or state change.
        if (_data == null)
        {
            NativeDebug.LogError("PetTableData Not Found");
            return;
        }
        // 캐릭터 데이터 초기화
        // 캐릭터 정보 초기화 
        _attack = _data.Attack;
        _defence = _data.Defence;
        // These HP values are overwritten by UpdateMaxHp just below; _level must be set before
        // that call because the formula reads it.
        _hp = _data.HP;
        _maxHp = _data.HP;
        _level = level;
        UpdateMaxHp();

        _runSpeed = _data.RunSpeed;
        _dashSpeed = _runSpeed;
        _isEnemy = true;
        _baseAttackRate = _data.BaseAttackRate;

        // 레벨 테이블을 가져온다.
        LevelTableData levelData = LevelTable.GetPropertyFromLevel((int)_level);
        // The level row is used without a null check, so the level must exist in LevelTable.
        _attackGrade = levelData.AttackGrade;

        // 시야 거리 로드
        _sightDistance = _data.SightDistance / 100f;

        // 이동 여부 
        _moveActive = (int)_runSpeed > 0;

        // 랜덤 데미지 비율
        _randomDamageRate = _data.RandomDamageRate;

        _baseCriticalDamage = _data.CriticalDamage;
        _baseCriticalRate = _data.CriticalRate;

        // Collider size uses the same hundredths scale as sight distance.
        _radius = _data.ColliderSize / 100f;

        // 데미지 사운드 정보
        _damageSound = _data.DamageSound;

        // 보조몹 여부 
        _isGuardian = true;

        // fx 스케일 설정
        _fxScale = _data.FxScale / kMaxAngularSpeed;

        // Attribute Setting
        _attributeID = _data.AttributeID;
        // Looks up attribute data by the ID copied from the guardian row.
        _attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);

        // SkillSetting
        SetSkill();

        // 상태 시작 
        ChangeState(CharacterStateType.eIdle);
    }
    //-------------------------------------------------------------------
    // 몬스터 리스폰 동작 제어 
    //-------------------------------------------------------------------
    public void Respone()
    {
        // 상태 초기화
        _hp = _maxHp;
        // Restores HP and the alive flag before the show state, HP bar and NavMesh agent come
        // back.
        IsDead = false;
        ChangeState(CharacterStateType.eShow);
        
        //HPbar 생성
        CreateHpBar();
        
        // NavMeshAgent on
        NavAgentEnable(true);

        // 캐릭터 등록
        CharacterManager.Instance.AddCharacter(this);

    }
    //-------------------------------------------------------------------
    // 스킬 리스트 설정 
    //-------------------------------------------------------------------
    private void SetSkill()
    {
        //일반스킬 세팅
        for (int i = 0; i < 2; i++)
        {
            // Exactly two base attacks are read; a missing one is logged but loading carries on.
            _baseAttackSkillProproperty[i] = SkillTable.GetProperty(_data.BaseAttackID[i]);

            if (_baseAttackSkillProproperty[i] == null)
            {
                NativeDebug.LogError(string.Format("Guardian[{0}] SkillProperty Not Found. BaseAttackID_{1}[{2}]", Data.ID, i, _data.BaseAttackID[i]));
            }
        }

        // Attack range comes only from the first base attack, so a missing first attack leaves
        // _attackRange as it was.
        if(_baseAttackSkillProproperty[0] != null)
        {
            _attackRange = _baseAttackSkillProproperty[0].Distance;
        }

        // 보유스킬 세팅
        if (_data.SkillCount > 0)
        {
            for (int i = 0; i < _data.SkillCount; i++)
            {
                //스킬 데이터 세팅
                SkillTableData skillData = SkillTable.GetProperty(_data.SkillID[i]);
                if (skillData != null)
                {
                    _skillProperty.Add(skillData);
                    // Indexed by the list count, not by i, so when a skill is skipped the use
                    // counts stay aligned with _skillProperty. The starting value is the table's
                    // MobBeginSkillNo.
                    _skillUseCount[_skillProperty.Count - 1] = skillData.MobBeginSkillNo;
                }
                else
                {
                    NativeDebug.LogError(string.Format("Guardian[{0}] SkillTable Property Not Found. Skill_ID[{1}]", Data.ID, _data.SkillID[i]));
                    // Skipping here also skips the cooldown component, keeping _skillCoolTime in
                    // the same order as _skillProperty.
                    continue;
                }

                //스킬 쿨타임 초기화
                SkillCoolTime skillCoolTime = gameObject.AddComponent<SkillCoolTime>();
                // Cooldown is stored in hundredths of a second, e.g. 250 becomes 2.5 seconds.
                skillCoolTime.SetCoolTime(skillData.CoolTime / 100f);
                _skillCoolTime.Add(skillCoolTime);
            }
        }
    }
    
    #region AI
    private const float kSkillAIUpdateTime = 0.2f;
    /// <summary>
    /// Real-time timestamp of the last SkillAI pass, compared against kSkillAIUpdateTime so checks
    /// run at most five times a second.
    /// </summary>
    private float _lastSkillAIUpdateTime = 0f;
    private const int kPetMaxLevel = 30;
    //----------------------------------------
    private int[] _skillUseCount = new int[4];

    //-------------------------------------------------------------------
    // 자동 스킬 시전
    //-------------------------------------------------------------------
    private void UseAutoSkill(int i)
    {
        SkillTableData skillTable = _skillProperty[i];
        string aniName = string.Format("skill{0}", skillTable.AnimationNumber);
        // The state is switched first so that _currentState is the skill state the cast below
        // expects.
        ChangeState(CharacterStateType.eSkill);
        CharacterSkillState state = (CharacterSkillState)_currentState;
        state._skill = _skillProperty[i];
        state.SetSkillAni(aniName, i);

        // Only positive counts are decremented, so -1 never changes and means unlimited uses;
        // reaching 0 stops further automatic casts.
        if (_skillUseCount[i] > 0)
        {
            _skillUseCount[i]--;
        }
    }

    //-------------------------------------------------------------------
    // 스킬 AI 
    //-------------------------------------------------------------------
    private void SkillAI()
    {
        // Uses realtimeSinceStartup, so the throttle ignores Time.timeScale.
        if (UnityEngine.Time.realtimeSinceStartup - _lastSkillAIUpdateTime > kSkillAIUpdateTime)
        {
            _lastSkillAIUpdateTime = UnityEngine.Time.realtimeSinceStartup;
            // Every skill is checked in the same pass, so more than one trigger can fire in a
            // single check.
            for (int count = 0; count < _skillProperty.Count; count++)
            {
                // 사용여부
                if (_skillUseCount[count] > 0 || _skillUseCount[count] == -1 )
                {
                    // 쿨타임
                    if (IsEnabledUseSkill(count))
                    {
                        // 스킬 조건 검사
                        SkillTableData skillData = _skillProperty[count];

                        // Type 0 is a pure chance roll with a target present: integer
                        // Random.Range(1, 10000) returns 1 to 9999, so a note of 2500 fires about
                        // a quarter of the time per check.
                        if (skillData.MobBeginSkillType == 0)
                        {
                            // 타겟이 없으면 검사 패스
                            if (_target == null)
                                continue;

                            if (UnityEngine.Random.Range(1, 10000) <= skillData.MobBeginSkillNote)
                            {
                                UseAutoSkill(count);
                            }
                        }
                        //타겟이 공격범위를 나갔을때
                        else if (skillData.MobBeginSkillType == MobBeginSkillTypeEnum.kAttackDistanceOut)
                        {
                            // 타겟이 없으면 검사 패스
                            if (_target == null)
                                continue;

                            // Distance uses local positions, which matches world distance only
                            // when both objects share the same parent space.
                            float distance = UnityEngine.Vector3.Distance(_target.gameObject.transform.localPosition, this.gameObject.transform.localPosition);

                            // The note is in hundredths of a unit: 500 fires once the target is 5
                            // units or farther away.
                            if (distance >= skillData.MobBeginSkillNote / 100f)
                            {
                                UseAutoSkill(count);
                            }
                        }
                        //타겟이 공격범위에 진입했을때
                        else if (skillData.MobBeginSkillType == MobBeginSkillTypeEnum.kAttackDistanceIn)
                        {
                            // 타겟이 없으면 검사 패스
                            if (_target == null)
                                continue;

                            float distance = UnityEngine.Vector3.Distance(_target.gameObject.transform.localPosition, this.gameObject.transform.localPosition);

                            // Fires when the target is inside the note distance, e.g. 300 means
                            // within 3 units.
                            if (distance <= skillData.MobBeginSkillNote / 100f)
                            {
                                UseAutoSkill(count);
                            }
                        }
                        //어그로 상태로 진입이후 n초간 어그로가 끌려있을때 사용
                        else if (skillData.MobBeginSkillType == MobBeginSkillTypeEnum.kAgroTime)
                        {
                            // 타겟이 없으면 검사 패스
                            if (_target == null)
                                continue;

                            // Elapsed real time since _agroStartTime is compared in hundredths of
                            // a second: a note of 1000 waits 10 seconds of aggro.
                            if (UnityEngine.Time.realtimeSinceStartup - _agroStartTime >= skillData.MobBeginSkillNote / 100f)
                            {
                                UseAutoSkill(count);
                            }
                        }
                        //HP가 n%이하에서 사용
                        else if (skillData.MobBeginSkillType == MobBeginSkillTypeEnum.kHitPoint)
                        {
                            // The only trigger that needs no target: fires while the HP ratio is
                            // below the note divided by kMaxAngularSpeed.
                            if ((float)_hp / (float)_maxHp < skillData.MobBeginSkillNote / kMaxAngularSpeed)
                            {
                                UseAutoSkill(count);
                            }
                        }
                    }
                }
            }
        }
    }

    //-------------------------------------------------------------------
    // Update 
    //-------------------------------------------------------------------
    public override void Update()
    {
        base.Update();
        // With no current state there is nothing to run the skill AI against, so SkillAI is
        // skipped for this frame.
        if (!_currentState)
            return;

        // 스킬AI
        SkillAI();
    }
    #endregion
}
