/*
 * Monster behaviour built from a monster table row: the load methods copy stats and type flags,
 * look up the base attacks and listed skills, add one cooldown component per skill found, and
 * preload the row's effect prefabs and sounds. Attack, defence and max HP combine base values with
 * buff and skill options in units of 1/10000. Each Update, after the base character update,
 * SkillAI checks at most every 0.2 real seconds which skills have uses left, are usable and meet
 * their trigger, and fires them through the skill state; in a started transcript boss battle only
 * the arena owner runs it.
 */
using UnityEngine;

/// <summary>
/// 몬스터 캐릭터 제어
/// </summary>
public class MonsterCharacter : Character
{
	private const float kSkillAIUpdateTime = 0.2f; // 몬스터의 스킬 피격 AI 함수 호출 주기

	public int _monsterTableID;
	public MONSTER_TYPE _monsterType;
	public int UID = -1;

	private MonsterTableData _data = null;
	private float _lastSkillAIUpdateTime = 0f;
	/// <summary>
	/// Remaining uses per found skill, in the same order as _skillProperty: a positive value counts
	/// down, 0 means used up, and -1 means no limit.
	/// </summary>
	private int[] _skillUseCount = new int[4];

	public MonsterTableData Data
	{
		get { return _data; }
	}

	public override void Awake()
	{
		_monsterTableID = -1;
		_groupID = -1;
		base.Awake();
	}

	public override void Start()
	{
		base.Start();
	}

	public override float GetAttackPoint(SkillTableData skill)
	{
		float attackPoint = _attack;
		float optionPlus = 0f;
		float optionRate = 0f;

		// 스킬 옵션
		if (skill != null)
		{
			// Skill and buff options count only when a skill is given; attack 1000 with skill rate
			// 2000, buff rate 500 and flat 50 gives 1000 * 1.25 + 50 = 1300.
			optionPlus = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS);
			optionPlus += GetBuffOptionPoint(OptionTypeEnum.kATTACK_PLUS);

			optionRate = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE);
			optionRate += GetBuffOptionPoint(OptionTypeEnum.kATTACK_RATE);
		}

		// 공격력 증가(체력비)
		float optHpRate = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_ATK);
		// The HP-based rate grows as health drops: 1000 at half HP adds 500, at full HP nothing.
		optionRate += optHpRate * (1f - GetHpRatio());

		// 공격력 = (기본공격력 * (1 + ((공격력 % + 스킬공격력 %) * 0.0001))) + 공격력 +
		float result = (attackPoint * (1f + (optionRate / 10000f))) + optionPlus;
		return result;
	}

	public override float GetDefencePoint()
	{
		// 방어력 = (기본방어력 * (1 + ((방어력 % + 스킬방어력 %) * 0.0001))) + 방어력 +
		float optionPlus = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_PLUS);
		float optionRate = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_RATE);

		// 방어력 증가(체력비)
		float optHpRate = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_DEFENCE);
		optionRate += optHpRate * (1f - GetHpRatio());

		// Same scale as attack: defence 200 with rate 5000 and flat 10 gives 200 * 1.5 + 10 = 310.
		float result = ((_defence * (1f + (optionRate / 10000f))) + optionPlus);
		return result;
	}

	public override void UpdateMaxHp()
	{
		float maxHp = _data.HP;

		float optionPlus = GetBuffOptionPoint(OptionTypeEnum.kMAX_HP_PLUS);
		float optionRate = GetBuffOptionPoint(OptionTypeEnum.kMAX_HP_RATE);

		// Rebuilt from the table HP on each call, so repeated calls do not stack; _hp itself is
		// left unchanged.
		_maxHp = (int)(maxHp * (1f + (optionRate / 10000f)) + optionPlus);
	}

	private void PreLoadEffectSound()
	{
		// 이펙트 리소스 로드
		if (_data.EffectList != null)
		{
			for (int i = 0; i < _data.EffectList.Length; ++i)
			{
				// Effect names are parsed case-insensitively into EffectID; a name with no
				// matching value makes Enum.Parse throw.
				EffectID effect = (EffectID)System.Enum.Parse(typeof(EffectID), _data.EffectList[i], true);
				EffectInfo effectInfo = EffectInfoTable.GetPropertyFromEffectID(effect);
				if (effectInfo != null)
				{
					// The returned object is not kept; only the load matters here.
					ResourceManager.Instance.RetrieveObject<GameObject>(effectInfo.PrefabPath);
				}
			}
		}

		// 소리 리소스 로드
		if (_data.SoundList != null)
		{
			for (int i = 0; i < _data.SoundList.Length; ++i)
			{
				ResourceManager.Instance.RetrieveObject<GameObject>(string.Format("Resources/Sounds/{0}", _data.SoundList[i]));
			}
		}
	}

	/// <summary>
	/// Same stats as LoadMonster; the row is held in a local and also stored in _data, which
	/// SetSkill, UpdateMaxHp and PreLoadEffectSound read.
	/// </summary>
	public void LoadTrialMonster(int monsterTableID)
	{
		_isEnemy = true;
		_monsterTableID = monsterTableID;
		MonsterTableData data = MonsterTable.GetProperty(_monsterTableID);
		_data = data;

		if (data == null)
		{
			NativeDebug.LogError("MonsterTableData Not Found : ID = " + _monsterTableID);
		}
		else
		{
			// 스탯
			_attack = data.Attack;
			_defence = data.Defense;
			_hp = data.HP;
			_maxHp = data.HP;
			_runSpeed = data.RunSpeed / 100f;
			_dashSpeed = data.DashSpeed / 100f;
			_isEnemy = true;
			_monsterType = (MONSTER_TYPE)data.MonsterType;
			_baseAttackRate = data.BaseAttackRate;
			_dashDistance = data.DashSpace;
			_level = data.Level;

			LevelTableData levelData = LevelTable.GetPropertyFromLevel(_level);
			_attackGrade = levelData.AttackGrade;

			_sightDistance = data.SightDistance;
			_moveActive = ((int)_runSpeed > 0);

			_randomDamageRate = (SecureInt)data.RandomDamageRate;
			_baseCriticalDamage = (SecureInt)data.CriticalDamage;
			_baseCriticalRate = (SecureInt)data.CriticalRate;

			// ColliderSize 50 gives radius 0.5, and FxScale 10000 gives scale 1.0.
			_radius = data.ColliderSize / 100f;		// Radius
			_damageSound = data.DamageSound;
			_fxScale = data.FxScale / 10000f;

			_attributeID = data.AttributeID;
			_attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);

			// Exactly one type flag is set per load; a flag set by an earlier load is not cleared.
			if (data.MonsterType == (int)MONSTER_TYPE.Boss)
			{
				_isBoss = true;
			}
			else if (data.MonsterType == (int)MONSTER_TYPE.TownObject)
			{
				_isTownObject = true;
			}
			else if (data.MonsterType == (int)MONSTER_TYPE.QeustObject)
			{
				_isQuestObject = true;
			}
			else
			{
				_isMonster = true;
			}

			SetSkill();
		}

		PreLoadEffectSound();
	}

	public void LoadMonster(int monsterTableID)
	{
		_isEnemy = true;
		_monsterTableID = monsterTableID;
		_data = MonsterTable.GetProperty(_monsterTableID);

		if (_data == null)
		{
			NativeDebug.LogError("MonsterTableData Not Found : ID = " + _monsterTableID);
		}
		else
		{
			// 스탯
			_attack = _data.Attack;
			_defence = _data.Defense;
			_hp = _data.HP;
			_maxHp = _data.HP;
			// Table speeds are in hundredths: RunSpeed 350 becomes 3.5.
			_runSpeed = _data.RunSpeed / 100f;
			_dashSpeed = _data.DashSpeed / 100f;
			_isEnemy = true;
			_monsterType = (MONSTER_TYPE)_data.MonsterType;
			_baseAttackRate = _data.BaseAttackRate;
			_dashDistance = _data.DashSpace;
			_level = _data.Level;

			LevelTableData levelData = LevelTable.GetPropertyFromLevel(_level);
			_attackGrade = levelData.AttackGrade;

			_sightDistance = _data.SightDistance;
			// The integer cast means any run speed below 1.0, e.g. table value 80 giving 0.8,
			// marks the monster as unable to move.
			_moveActive = ((int)_runSpeed > 0);
			
			_randomDamageRate = (SecureInt)_data.RandomDamageRate;
			_baseCriticalDamage = (SecureInt)_data.CriticalDamage;
			_baseCriticalRate = (SecureInt)_data.CriticalRate;

			_radius = _data.ColliderSize / 100f;		// Radius
			_damageSound = _data.DamageSound;
			_fxScale = _data.FxScale / 10000f;

			_attributeID = _data.AttributeID;
			_attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);

			if (_data.MonsterType == (int)MONSTER_TYPE.Boss)
			{
				_isBoss = true;
			}
			else if (_data.MonsterType == (int)MONSTER_TYPE.TownObject)
			{
				_isTownObject = true;
			}
			else if (_data.MonsterType == (int)MONSTER_TYPE.QeustObject)
			{
				_isQuestObject = true;
			}
			else
			{
				_isMonster = true;
			}

			// SetSkill runs only when the row was found, since it reads _data.
			SetSkill();
		}

		PreLoadEffectSound();
	}
	
	private void SetSkill()
	{
		// Two base attack slots are filled from BaseAttackID; a missing one is logged and left
		// null.
		for (int i = 0; i < 2; i++)
		{
			_baseAttackSkillProproperty[i] = SkillTable.GetProperty(_data.BaseAttackID[i]);
			if (_baseAttackSkillProproperty[i] == null)
			{
				NativeDebug.LogError(string.Format("MonsterCharacter[{0}] SkillProperty Not Found. BaseAttackID_{1}[{2}]", _monsterTableID, i, _data.BaseAttackID[i]));
			}
		}

		if (_baseAttackSkillProproperty[0] != null)
		{
			// Attack range comes from the first base attack only.
			_attackRange = _baseAttackSkillProproperty[0].Distance;
		}

		if (_data.SkillCount > 0)
		{
			// Only the first SkillCount entries of SkillID are read.
			for (int i = 0; i < _data.SkillCount; ++i)
			{
				SkillTableData skillProperty = SkillTable.GetProperty(_data.SkillID[i]);
				
				if (skillProperty != null)
				{
					_skillProperty.Add(skillProperty);
					// Counts and cooldowns are indexed by add order, like _skillProperty, which
					// gets only skills that were found.
					_skillUseCount[_skillProperty.Count - 1] = skillProperty.MobBeginSkillNo;
				}
				else
				{
					NativeDebug.LogError(string.Format("MonsterCharacter[{0}] SkillTable Property Not Found. Skill_ID[{1}]", _monsterTableID, _data.SkillID[i]));
					continue;
				}
				// A cooldown component is added for every skill found.
				SkillCoolTime skillCoolTime = gameObject.AddComponent<SkillCoolTime>();
				// Cooldowns are stored in hundredths of a second: 500 becomes 5 seconds.
				skillCoolTime.SetCoolTime(skillProperty.CoolTime / 100f);
				_skillCoolTime.Add(skillCoolTime);
			}
		}
	}

	private void MonsterUseSkill(int i)
	{
		SkillTableData skill = _skillProperty[i];
		string animationName = string.Format("skill{0}", skill.AnimationNumber);

		// The cast below relies on ChangeState having made _currentState the skill state.
		ChangeState(CharacterStateType.eSkill);
		
		CharacterSkillState state = (CharacterSkillState)_currentState;
		state._skill = _skillProperty[i];
		state.SetSkillAni(animationName, i);

		// A count of -1 is never decremented, so unlimited skills stay unlimited.
		if (_skillUseCount[i] > 0)
			_skillUseCount[i]--;

		if (TranscriptBossBattleManager.Instance != null &&
			TranscriptBossBattleManager.Instance.IsArenaLoadComplete &&
			TranscriptBossInfo.Instance.IsStartBattle)
		{
			// In a started transcript boss battle each use is sent through that manager with the
			// skill index and monster ID; the target user ID is 0 when there is no real target.
			TranscriptBossBattleManager.Instance.Send_Transcript_Battle_UseSkill(	i,
																					true,
																					false,
																					0,
																					_monsterTableID,
																					_realTarget == null ? 0 : _realTarget.TranscriptBossUserID,
																					false);
		}
	}

	private void SkillAI()
	{
		// In a started transcript boss battle only the arena owner decides monster skills; every
		// other client returns here.
		if( TranscriptBossBattleManager.Instance != null &&
			TranscriptBossBattleManager.Instance.IsArenaLoadComplete &&
			TranscriptBossInfo.Instance.IsStartBattle &&
			TranscriptBossInfo.Instance.IsArenaOwner == false )
			return;

		// Throttled by real time: at 60 frames a second, a pass runs roughly every 13th frame.
		if (Time.realtimeSinceStartup - _lastSkillAIUpdateTime > kSkillAIUpdateTime)
		{
			_lastSkillAIUpdateTime = Time.realtimeSinceStartup;
			// Every eligible skill is tested in the same pass, so one pass can trigger more than
			// one skill.
			for (int i = 0; i < _skillProperty.Count; ++i)
			{
				if (_skillUseCount[i] <= 0 && _skillUseCount[i] != -1)
					continue;

				if (IsEnabledUseSkill(i))
				{
					SkillTableData skill = _skillProperty[i];
					if (skill.MobBeginSkillType == MobBeginSkillTypeEnum.kNormal)
					{
						if (_target == null)
							continue;

						// MobBeginSkillNote is a chance out of 10000: Random.Range(1, 10000) gives
						// 1 to 9999, so 2500 fires on about a quarter of checks.
						if (Random.Range(1, 10000) <= skill.MobBeginSkillNote)
						{
							MonsterUseSkill(i);
						}
					}
					else if (skill.MobBeginSkillType == MobBeginSkillTypeEnum.kAttackDistanceOut)
					{
						if (_target == null)
							continue;

						// 공격 거리 밖에서 스킬 쓰기
						float distance = Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
						// Here the note is a distance in hundredths: 500 requires the target to be
						// 5.0 or farther, measured between local positions.
						if (distance >= skill.MobBeginSkillNote/100f)
						{
							MonsterUseSkill(i);
						}
					}
					else if (skill.MobBeginSkillType == MobBeginSkillTypeEnum.kAttackDistanceIn)
					{
						if (_target == null)
							continue;

						// 공격 거리 안에 들어와면 스킬 쓰기
						float distance = Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
						if (distance <= skill.MobBeginSkillNote/100f)
						{
							MonsterUseSkill(i);
						}
					}
					else if (skill.MobBeginSkillType == MobBeginSkillTypeEnum.kAgroTime)
					{
						if (_target == null)
							continue;
						
						// 어그로 몇초 뒤에 스킬 쓰기
						if (Time.realtimeSinceStartup - _agroStartTime >= skill.MobBeginSkillNote/100f)
						{
							MonsterUseSkill(i);
						}
					}
					else if (skill.MobBeginSkillType == MobBeginSkillTypeEnum.kHitPoint)
					{
						// 적 체력몇%에서 스킬
						if (((float)_hp / (float)_maxHp) < skill.MobBeginSkillNote/10000f)
						{
							MonsterUseSkill(i);
						}
					}
					else if(skill.MobBeginSkillType == MobBeginSkillTypeEnum.kMePoint)
					{
						// 내 체력 몇%에서 스킬
						if( ((float)_hp / (float)_maxHp) < skill.MobBeginSkillNote / 10000f)
						{
							MonsterUseSkill(i);
						} 
					}
				}
			}
		}
	}

	public override void Update()
	{
		base.Update();

		// Unity's object bool is false for a missing or destroyed state, which skips the skill AI.
		if ((_currentState == false))
			return;

		SkillAI();
	}
}
