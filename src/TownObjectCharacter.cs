/*
 * A fixed enemy structure in town combat. LoadTownObject copies hp, defence, attack and sizes from
 * the object's table row, computes the point total it is worth, and sets up its base attack and
 * optional special skill. Each Update outside the hidden state runs SkillAI, which leaves gates
 * and the castle passive, finds a target if needed and tries the special skill before the base
 * attack. Each try is throttled by its own timestamp and checked for range, then UseAttackAI
 * applies the skill's begin rule. SkillAI reads _data, so LoadTownObject must run before Update.
 */
using UnityEngine;

public class TownObjectCharacter : Character {
    private TownObjectInfo _info;
	private int selectSkillIndex;
	private TownObjectTableData _data;
	
	private float _lastSkillAIUpdateTime;
	private float _lastAttackAIUpdateTime;
	
    public SecureInt _totalPoint = new SecureInt();
    public SecureFloat _destoryRate = new SecureFloat();
    public SecureInt _getPoint = new SecureInt(); 
    
    #region properties ...
    public TownObjectInfo Info {
        get { return _info; }
    }

	public TownObjectTableData Data {
		get { return _data; }
	}
    #endregion

	public override void Update () {
		base.Update ();

		if( _currentState == null )
			return;
		
		if( _currentState.StateType != CharacterStateType.eHide ) {
			SkillAI();
		}
	}
	
	void SkillAI() {
        // Gates and the castle skip all attack logic.
        if (_data.TownObjectType == TownObjectTypeEnum.kGate1 || 
            _data.TownObjectType == TownObjectTypeEnum.kGate2 ||
            _data.TownObjectType == TownObjectTypeEnum.kGate3 || 
            _data.TownObjectType == TownObjectTypeEnum.kGate4 ||
            _data.TownObjectType == TownObjectTypeEnum.kCastle )
			return;
			
		if( _target == null ) {
          _target = CharacterManager.Instance.GetFindAttackTarget( this );
        }
		
		// selectSkillIndex is the one-based skill_index minus one, so a negative index means no
		// special skill.
		if (selectSkillIndex >= 0 && _info.tableData.SkillID[selectSkillIndex] != 0) {
			SkillTableData skillTableData = SkillTable.GetProperty(_info.tableData.SkillID[selectSkillIndex]);
			// If the special skill passes timing and range but its begin rule does not fire, the
			// frame still ends here and the base attack is not tried.
			if (IsAutoSkill(skillTableData)) {
				UseAttackAI(skillTableData);
				return;
			}
		}
		// The base attack is tried only when the special skill did not take the frame.
		if (_baseAttackSkillProproperty != null && IsAutoAttack(_baseAttackSkillProproperty[0])) {
			UseAttackAI(_baseAttackSkillProproperty[0]);
		}
    }

	bool IsAutoAttack( SkillTableData skill ) {
		// The timestamp resets whenever the interval has passed and a target exists, even if the
		// target is out of range, so the next try waits a full interval again.
		if( _target != null && Time.realtimeSinceStartup - _lastAttackAIUpdateTime > skill.AttackSpeed / kMaxAngularSpeed) {
				_lastAttackAIUpdateTime = Time.realtimeSinceStartup;
				
				float distance = Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
				
				if( _currentState.StateType != CharacterStateType.eDead && distance <= skill.Distance) {
					return true;
				}
		}

		return false;
	}

	bool IsAutoSkill( SkillTableData skill ) {
		// The cool time comes from _data's SkillID at the same index, and _data is the same row as
		// _info.tableData, so it is the passed skill's cool time; 500 means 5 seconds.
		if( _target != null && Time.realtimeSinceStartup - _lastSkillAIUpdateTime >= SkillTable.GetProperty(_data.SkillID[selectSkillIndex]).CoolTime / 100.0f) {
				_lastSkillAIUpdateTime = Time.realtimeSinceStartup;
				
				float distance = Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
				
				if( _currentState.StateType != CharacterStateType.eDead && distance <= skill.Distance) {
					return true;
				}
		}

		return false;
	}

	void UseAttackAI(SkillTableData skill) {
		if( _target != null ) {
			// The roll runs from 1 to 9999, so a note of 2500 fires on 2500 of 9999 outcomes.
			if( skill.BeginSkillType == HeroBeginSkillTypeEnum.kPropability ) {
				if(Random.Range(1,10000) <= skill.BeginSkillNote) {
					UseAttack(skill);
					return;
				}
			}
			else if( skill.BeginSkillType == HeroBeginSkillTypeEnum.kAttackDistanceOut ) {
				float distance = Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
				// A note of 500 fires when the target is at least 5 units away.
				if(distance >= (float)skill.BeginSkillNote/100) {
					UseAttack(skill);
					return;
				}
			}
			else if( skill.BeginSkillType == HeroBeginSkillTypeEnum.kAttackDistanceIn ) {
				float distance = Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
				
				if(distance <= (float)skill.BeginSkillNote/100) {
					UseAttack(skill);
					return;
				}
			}
			else if( skill.BeginSkillType == HeroBeginSkillTypeEnum.kAgroTime ) {
				if(Time.realtimeSinceStartup - _agroStartTime >= (float)skill.BeginSkillNote/100 ) {
					UseAttack(skill);
					return;
				}
			}
		}

		// The hp rule sits outside the target check, so it applies whether or not a target exists.
		if( skill.BeginSkillType == HeroBeginSkillTypeEnum.kHitPoint ) {
			if( (float)_hp/(float)_maxHp <= skill.BeginSkillNote / kMaxAngularSpeed ) {
				UseAttack(skill);
				return;
			}
		}
	}

	public void UseAttack() {
		SkillEvent(_baseAttackSkillProproperty[0]);
	}

	public void UseAttack(SkillTableData skill) {
		SkillEvent(skill);
	}

	void SetSkill() {
		// skill_index 1 selects SkillID[0], while 0 gives -1, which SkillAI skips.
		selectSkillIndex = _info.skill_index - 1;
		
		// Only the first base-attack slot is loaded, and _attackRange comes from it when it is
		// found.
		for( int i = 0; i < 1; ++i ) {
			_baseAttackSkillProproperty[i] = SkillTable.GetProperty( _data.BaseAttackID[i] );
			
			if(_baseAttackSkillProproperty[i] == null) {
				NativeDebug.LogError( string.Format("{0} _baseAttackSkillProproperty Not Found. BaseAttackID_{1}[{2}]", Data.ID, i, _data.BaseAttackID[i] ));
			}
		}
		
		if( _baseAttackSkillProproperty[0] != null ) {
			_attackRange = _baseAttackSkillProproperty[0].Distance;
		}
	}

	public override float GetAttackPoint( SkillTableData skill ) {
		float attack = _attack;
		float plus = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS );
		plus += GetBuffOptionPoint( OptionTypeEnum.kATTACK_PLUS );
		
		float rate = skill.GetOptionPointWithType( OptionTypeEnum.kATTACK_RATE );
		rate += GetBuffOptionPoint(OptionTypeEnum.kATTACK_RATE);
		
		float hpRatioAttackRate = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_ATK);
		plus += ((hpRatioAttackRate * (1.0f-GetHpRatio())) / kMaxAngularSpeed);

		float result = attack * (1.0f + rate / kMaxAngularSpeed) + plus;
		return result;
	}

	public override float GetDefencePoint() {
		float plus = GetBuffOptionPoint( OptionTypeEnum.kDEFENCE_PLUS );
		float rate = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_RATE);
		
		float hpRatioDefenceRate = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_DEFENCE);
		plus += ((hpRatioDefenceRate * (1.0f-GetHpRatio())) / kMaxAngularSpeed);

		float result = _defence * (1 + (rate / kMaxAngularSpeed)) + plus;
		return result;
	}
	
	public void LoadTownObject(TownObjectInfo townObjectInfo) {
        _info = townObjectInfo;
        _isTownObject = true;
		_defence = _info.tableData.Defense;
		_hp = _info.tableData.HP;
		_maxHp = _info.tableData.HP;
		_damageSound = _info.tableData.DamageSound;
		
		_moveActive = false;
		_isEnemy = true;
		// Table sizes are divided by 100, so a SightDistance of 1500 becomes 15 units.
		_sightDistance = _info.tableData.SightDistance / 100.0f;
		_attackRange = 0.0f;
		_radius = _info.tableData.ColliderSize / 100.0f;
		
		_fxScale = _info.tableData.FxScale / kMaxAngularSpeed;
		ChangeState( CharacterStateType.eIdle );
		
		// 공성보상 계산
        float totalPointRate = Table<GlobalTableData>.GetProperty( "PlunderMakePercent").Note/kMaxAngularSpeed;   // 획득 포인트 비율
		float _destoryRateRate = Table<GlobalTableData>.GetProperty( "PlunderKeepPercent").Note/kMaxAngularSpeed;   // 유지 포인트 비율
        
        // A float product is assigned to a SecureInt here, so the conversion SecureInt defines
        // decides the stored value.
        _totalPoint = _info.current_make_point * totalPointRate;   // 점수
        
        if(_info.tableData.TownObjectType != TownObjectTypeEnum.kCastle){
            _totalPoint += _info.save_point * _destoryRateRate;   // 유지 비용 들어가는 건물(성 제외)
        }
        
        _attributeID = 0;
		_attributeTableData = AttributeTable.GetProperty( _attributeID );
        
		_attack = _info.tableData.Attack;
		
		// _data is set just before SetSkill because SetSkill and SkillAI both read it.
		_data = _info.tableData;
		SetSkill();
	}
	
}
