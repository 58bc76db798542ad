/*
 * A summoned helper bound to an owner character. LoadSummon copies the owner's combat stats and
 * reads lifetime, movement and up to two skills with use counts from the summon table. Each Update
 * destroys the summon when the owner is gone, dead or hidden, when both skills are used up, or
 * when its lifetime ends. Otherwise it moves back toward the owner, follows a bone on the owner,
 * borrows the owner's target and casts any ready skill with uses left. Attack is read through the
 * owner, so the owner must stay valid while the summon lives.
 */
using UnityEngine;

public class SummonCharacter : Character {
    public int _summonID;
    public Character _owner;
    private float _lifeTime;
    private bool _ownerFollow;
    private SummonTableData _data;
    /// <summary>
    /// Remaining casts per skill slot, matched by index to _skillProperty; a slot at 0 is never
    /// cast again.
    /// </summary>
    private int[] _useSkillCount = new int[2];

    public override void Awake() {
        _summonID = -1;
        base.Awake();
    }

    public override void Start() {
        base.Start();

        ChangeState(_defaultStateType);
    }

    /// <summary>
    /// The base is the owner's attack through its first base-attack skill, not this summon's own
    /// _attack; rate and flat bonuses come from the given skill plus this summon's buffs.
    /// </summary>
    public override float GetAttackPoint(SkillTableData skill) {
        float attack = _owner.GetAttackPoint( _owner._baseAttackSkillProproperty[0] );
        float skillAttackPlus = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS );
        skillAttackPlus += GetBuffOptionPoint( OptionTypeEnum.kATTACK_PLUS );

        float skillAttackRate = skill.GetOptionPointWithType( OptionTypeEnum.kATTACK_RATE );
        skillAttackRate += GetBuffOptionPoint(OptionTypeEnum.kATTACK_RATE);
        
        float hpRatioAttackRate = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_ATK);
        // At full hp this term adds nothing, and at half hp it adds half the hp-ratio buff divided
        // by kMaxAngularSpeed.
        skillAttackPlus += ((hpRatioAttackRate * (1.0f-GetHpRatio())) / kMaxAngularSpeed);

        float result = attack * (1.0f + skillAttackRate / kMaxAngularSpeed) + skillAttackPlus;
        return result;
    }
    
    public override float GetDefencePoint() {
        float enchantRate = _enchantRate;
        
        float plus = GetBuffOptionPoint( OptionTypeEnum.kDEFENCE_PLUS );
        float rate = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_RATE);

        float hpRatioDefencePlus = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_DEFENCE);
        plus += ((hpRatioDefencePlus * (1.0f-GetHpRatio())) / kMaxAngularSpeed);

        // Defence falls by 4/180 of itself for each level below 30 and rises above it. For
        // example, with _defence 180 at level 21 the cut is 4 times 9, or 36, leaving 144 before
        // the enchant and rate factors and the flat bonus.
        float result = (_defence - (_defence * 4 / 180 * (30 - _level))) * (1 + ((float)_enchant * enchantRate / kMaxAngularSpeed)) * (1 + (rate / kMaxAngularSpeed)) +
            plus;
        return result;
    }

    /// <summary>
    /// Left empty, so _maxHp keeps the value LoadSummon copied from the owner.
    /// </summary>
    public override void UpdateMaxHp() {
    }

    public void  LoadSummon(Character owner, int summonID) {
        if(owner == null) {
            NativeDebug.LogError("Not Found SummonCharacter Owner");
        }

        _owner = owner;
        _isSummon = true;
        _summonID = summonID;

        _data = SummonTable.GetProperty(_summonID);

        // With no table row, loading stops after the id is set, and both use counts stay 0. The
        // next Update outside a skill cast then destroys the summon.
        if(_data == null) {
            NativeDebug.LogError("SummonTableData Not Found : ID = " + _summonID);
            return;
        }

        _attack = _owner._attack;
        _defence = _owner._defence;
        _hp = _owner._hp;
        _maxHp = _owner._maxHp;
        _enchant = _owner._enchant;
        _enchantRate = _owner._enchantRate;
        _runSpeed = _data.MoveSpeed;
        _dashSpeed = _runSpeed;
        _isEnemy = owner._isEnemy;
        _dashDistance = 0;
        _sightDistance = _data.SightDistance;
        _lifeTime = _data.LifeTime;
        _level = _owner._level;

        LevelTableData lvData = LevelTable.GetPropertyFromLevel((int)_level);
        _attackGrade = lvData.AttackGrade;

        _moveActive = _data.MoveActive;
        _ownerFollow = _data.OwnerFollow;

        _radius = 0;
        _attributeID = 0;
        _attributeTableData = AttributeTable.GetProperty(_attributeID);
        _fxScale = 1.0f;

        // Skill slots are added in order only when found, so a missing first skill shifts the
        // second into index 0 and its count moves into slot 0 with it.
        _useSkillCount[0] = _data.UseSkill1_Count;

        if(_useSkillCount[0] > 0) {
            SkillTableData skill1 = SkillTable.GetProperty(_data.Skill_1);

            if(skill1 != null) {
                _skillProperty.Add(skill1);
                SkillCoolTime skillCoolTime200 = gameObject.AddComponent<SkillCoolTime>();
                // A table cool time of 250 is set as 2.5.
                skillCoolTime200.SetCoolTime(skill1.CoolTime / 100.0f);
                _skillCoolTime.Add(skillCoolTime200);
            }
            else {
                NativeDebug.LogError(string.Format("SummonCharacter[{0}] SkillTable Property Not Found. Skill_ID[{1}]", _summonID, _data.Skill_1));
            }
        }

        _useSkillCount[1] = _data.UseSkill2_Count;
        
        if(_useSkillCount[1] > 0) {
            SkillTableData skill2 = SkillTable.GetProperty(_data.Skill_2);
            
            if(skill2 != null) {
                _skillProperty.Add(skill2);
                if(_skillProperty.Count == 1) {
                    _useSkillCount[0] = _useSkillCount[1];
                    _useSkillCount[1] = 0;
                }
                SkillCoolTime skillCoolTime201 = gameObject.AddComponent<SkillCoolTime>();
                skillCoolTime201.SetCoolTime(skill2.CoolTime / 100.0f);
                _skillCoolTime.Add(skillCoolTime201);
            }
            else {
                NativeDebug.LogError(string.Format("SummonCharacter[{0}] SkillTable Property Not Found. Skill_ID[{1}]", _summonID, _data.Skill_2));
            }
        }
    }

    void SummonDestroy() {
        CharacterManager.Instance.RemoveCharacter(this);
        ChangeState(CharacterStateType.eDead);
    }

    public override void Update() {
        // Nothing runs once dead, not even base.Update.
        if(IsDead) {
            return;
        }

        base.Update();

        if(_currentState == null) {
            return;
        }

        if(_owner != null) {
            if(_owner.IsDead || (_owner._currentState != null && _owner._currentState.StateType == CharacterStateType.eHide)) {
                SummonDestroy();
                return;
            }
        }

        if(_owner == null) {
            SummonDestroy();
            return;
        }
        
        // Outside a skill cast, having no uses left in either slot ends the summon; a cast already
        // running may finish first.
        if(_currentState.StateType != CharacterStateType.eSkill &&
           _useSkillCount[0] == 0 &&
           _useSkillCount[1] == 0) {
            SummonDestroy();
            return;
        }

        if(_moveActive) {
            // Beyond 10 units from the owner, a move toward the owner's position is issued every
            // frame.
            if(Vector3.Distance(_owner.transform.localPosition, gameObject.transform.localPosition) > 10.0f) {
               MoveSet(_owner.transform.localPosition);
            }
        }

        _lifeTime -= Time.deltaTime;

        if(_lifeTime <= 0 || _owner.IsDead) {
            SummonDestroy();
        }
        else {
            if(_currentState.StateType != CharacterStateType.eSkill) {
                // Following the bone only happens when neither the summon nor the owner has a
                // target, so fighting comes before staying at the bone.
                if(_ownerFollow && _target == null && _owner._target == null && _moveActive) {
                    GameObject sitBone = SystemUtil.FindChild(_owner.gameObject.transform, _data.SummonBoneName);
                    
                    if(sitBone != null) {
                        NavAgent.destination = sitBone.transform.position;
                    }
                }

                for(int index = 0; index < _skillProperty.Count; ++index) {
                    // Once one slot starts a cast the state is eSkill and later slots are skipped,
                    // so at most one skill starts per Update.
                    if(_currentState.StateType == CharacterStateType.eSkill) {
                        continue;
                    }

                    if(_useSkillCount[index] > 0) {
                        
                        // Borrows the owner's target unless the owner is targeting itself.
                        if( _target == null && _owner._target != _owner ) {
                            _target = _owner._target;
                        }
                        
                        if(IsEnabledUseSkill(index)) {
                            if (_target) {
                                // Slot index 0 plays skill1 and index 1 plays skill2.
                                string aniStr = string.Format("skill{0}", (index+1));
                                ChangeState(CharacterStateType.eSkill);
                                CharacterSkillState skillState = (CharacterSkillState)_currentState;
                                skillState._skill = _skillProperty[index];
                                skillState.SetSkillAni(aniStr, index);
                                // A use is spent when the cast starts, not when it lands.
                                _useSkillCount[index]--;
                            }
                        }
                    }
                }
            }
        }
    }

    void LateUpdate() {
        // In adventure quests, the first living non-enemy summon within 15 units of the boss
        // triggers the boss-appear state; setting _isBossAppearPlay stops it from firing again.
        if (BattleManager.Instance != null && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest) {
            if (!QuestManager.Instance._isBossAppearPlay && IsDead == false && _isEnemy == false
                && (QuestManager.Instance != null) && (QuestManager.Instance.GetBoss() != null)) {
                if (Vector3.Distance(gameObject.transform.localPosition, QuestManager.Instance.GetBoss().gameObject.transform.localPosition) < 15.0f) {
                    QuestManager.Instance._isBossAppearPlay = true;
                    QuestManager.Instance.SetQuestState(QuestState.kBossAppear);
                }
            }
        }
    }
}
