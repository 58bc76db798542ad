/*
 * Turns hero table rows and per-player hero data into a battle-ready Character. The SetHeroData
 * overloads copy base stats, equipped and battle-prepared items, attribute and level data into
 * inherited fields, then call UpdateMaxHp, SetSkill, PreLoadEffectSound and SetSetItem in that
 * order. Attack, defence and max HP are computed on demand from HeroUIDataManager's status plus
 * buff options expressed in ten-thousandths. Each FixedUpdate, unless the hero has no state or is
 * hidden, runs the skill AI, which walks skill slots in order and fires the first one whose table
 * condition holds. FixedUpdate also makes partner heroes follow or share the target of the
 * controlled hero. SkillAI and the stat getters assume a SetHeroData overload has already run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroCharacter : Character	
{
    public const int kHeroMaxLevel = 30;
    private const int c_MostBuffCount = 9;
    /// <summary>
    /// Stays -1 until a SetHeroData overload copies the table row ID, and is used only to tag error
    /// log messages.
    /// </summary>
    private int _heroTableID = -1;
	private HeroTableData _data;
	public HeroInfo _heroInfo;
    /// <summary>
    /// Maps a base skill ID to its grade. SetSkill turns each pair into a skill table key, and
    /// GetSkillGrade reads it, so it must be set before either runs.
    /// </summary>
    public Dictionary<int, int> _skill_list;
    /// <summary>
    /// Reset to 0 by the HeroInfo overload of SetHeroData.
    /// </summary>
    public SecureFloat _lastHPRecoverTime;
    /// <summary>
    /// One entry per added active skill, in the same order as _skillProperty and _skillCoolTime,
    /// filled from the skill's BeginSkillNo. SkillAI only considers a slot whose entry is above 0
    /// or equal to -1.
    /// </summary>
    private int[] _skillUseCount = new int[4];		//지정한 횟수만큼 사용하고 다시 원래의 쿨타임으로 돌아가는것

    /// <summary>
    /// Assigned from heroInfo.level by SetWipeOutHeroData and the HeroInfo overload of SetHeroData;
    /// the other overloads leave it as it was.
    /// </summary>
    public SecureInt _saveLevel = new SecureInt();    //pvp 모드 때문에 배틀 시작시 저장해두고 배틀 끝나고 난후 되돌린다.
    public SecureInt _saveExp = new SecureInt();
    private bool _bJoyStickControl = true;            //조이스틱으로 캐릭터 움직임을 제어하느냐 마느냐

	public int		PvpArenaUID = -1;				// 투기장 무적resultID;
    /// <summary>
    /// Replaced wholesale by the array passed to SetHeroData, which for the long overload is null
    /// when the optional argument is omitted.
    /// </summary>
    public SpecializationTableData[] SpecializeData = new SpecializationTableData[3];
	public int	attackPoint; //공격력 증가 추이
	public int	defencePoint; //방어력 증가 추이
	public int	hpPoint; //hp 증가 추이
	public int	mineIndex; //캐릭터 슬롯 번호
	public int	mineEnterHp; //광산 들어갈때 체력
	// 길드 성장 레벨
	public int GuildAttackLevel;		// 길드 특성(공격력)
	public int GuildDefenceLevel;		// 길드 특성(방어력)
	public int GuildHpLevel;			// 길드 특성(HP)

	// 인연 성장 보너스	
	public int FetterAtkRate;		// 인연 특성(공격력)
	public int FetterDefRate;		// 인연 특성(방어력)
	public int FetterHpRate;		// 인연 특성(HP)

    /// <summary>
    /// 비어있는 스킬리스트를 우선 쿨타임을 모두 채워둔다.!! 별로 맘에 안듬
    /// </summary>
    private List<int> _useActiveSkill = new List<int>();


    /// <summary>
    /// Null until a SetHeroData overload or SetWipeOutHeroData assigns the table row.
    /// </summary>
    public HeroTableData Data
    {
        get { return _data; }
    }

    public bool BJoyStickControl
    {
        get { return _bJoyStickControl; }
        set { _bJoyStickControl = value; }
    }

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The buff list is created here, so any list that existed before Start is replaced with an
    /// empty one.
    /// </summary>
    public override void Start()
    {
        base.Start();
        // Buff 받은 리스트를 생성해 줍니다
        BuffListWithHero = new List<BuffStructInHero>();
    }

	/// <summary>
	/// Starts from the hero's status attack, adds the skill's flat and rate options when a skill is
	/// given, then the matching buff options. Example: attack 1000, skill rate 500, buff rate 1000,
	/// kHP_RATE_ATK 2000 at 75% HP gives rate 1500 + 2000 × 0.25 = 2000, so 1000 × 1.2 = 1200, plus
	/// a flat 50 gives 1250. With no status it returns 0.
	/// </summary>
	public override float GetAttackPoint(SkillTableData skill)
	{
        float result = 0.0f;
        HeroUIConst.HeroStatus heroStatus = HeroUIDataManager.Instance.HeroStatus(this);
        if (heroStatus == null)
        {
            return result;
        }

        float attack = heroStatus.attack;
        float addAttack = 0f;
        float rateAttack = 0f;

        if (skill != null)
        {
            addAttack = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS);
            rateAttack = skill.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE);
        }

        addAttack += GetBuffOptionPoint(OptionTypeEnum.kATTACK_PLUS);
        rateAttack += GetBuffOptionPoint(OptionTypeEnum.kATTACK_RATE);

        // This bonus grows with missing HP: it adds nothing at full HP and its whole value at 0
        // HP.
        float rateHP = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_ATK);

        rateAttack += rateHP * (1.0f - GetHpRatio());

        // Rates are in ten-thousandths (10000 = +100%), and the flat bonus is added after the
        // multiplication, so it is never scaled by the rate.
        result = (attack * (1.0f + rateAttack / 10000)) + addAttack;
		return result;
	}
	
    /// <summary>
    /// 공격력 증감연산은 항상 최종 연산에서 가감하는 형태로 한다.
    /// 예, 공격력 100 + x. 단 Buff 형태로 들어오는 경우는 SummerCharacter.cs 참조
    /// </summary>
    /// <returns></returns>
	public override float GetDefencePoint()
	{
        // Same shape as GetAttackPoint but with no skill term. Example: defense 400, rate 500,
        // kHP_RATE_DEFENCE 1000 at half HP gives rate 1000, so 400 × 1.1 = 440 plus any flat
        // kDEFENCE_PLUS.
        float rateHP = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_DEFENCE);
        float addDefence = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_PLUS);
        float rateDefence = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_RATE);
        rateDefence += (1.0f - GetHpRatio()) * rateHP;

        HeroUIConst.HeroStatus heroStatus = HeroUIDataManager.Instance.HeroStatus(this);
        // Like GetAttackPoint, a null status gives 0.
        if (heroStatus == null)
        {
            return 0.0f;
        }
        float result = (heroStatus.defense * (1.0f + rateDefence / 10000)) + addDefence;

        return result;
	}

	/// <summary>
	/// Picks the base HP from the hero's status, scales it by a global rate for the current mode,
	/// applies buff options and then refills current HP. Example: status HP 5000, mode rate 20000
	/// gives 10000; kMAX_HP_RATE 1000 gives 11000; kMAX_HP_PLUS 500 gives 11500.
	/// </summary>
	public override void UpdateMaxHp()
	{
        HeroUIConst.HeroStatus heroStatus;

        if (this != null)
            heroStatus = HeroUIDataManager.Instance.HeroStatus(this);
        else
        heroStatus = HeroUIDataManager.Instance.HeroStatus(_heroInfo);

        float addHP = GetBuffOptionPoint(OptionTypeEnum.kMAX_HP_PLUS);
        float rateHP = GetBuffOptionPoint(OptionTypeEnum.kMAX_HP_RATE);

        float result = heroStatus.hp;
        // An active knight duel UI takes precedence over the battle type, so its rate wins even
        // during team or arena battles.
        if (KnightDuelUI.Instance.gameObject.activeSelf)
        {
            result = heroStatus.hp * GlobalTable.GetNote("KnightHPRate") / 10000;
        }
        /// 팀대전 체력
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
        {
            result = heroStatus.hp * Table<GlobalTableData>.GetProperty("TeamMatchHPRate").Note / 10000;
        }
        /// 투기장 체력
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
        {
            result = heroStatus.hp * Table<GlobalTableData>.GetProperty("PvpArenaHPRate").Note / 10000;
        }
        

        // The int cast truncates, so 11500.9 becomes 11500.
        _maxHp = (int)(((result)) * (1.0f + ((rateHP) / 10000)) + (addHP));

        // Current HP is set to the new maximum, so every call, including ones during a battle,
        // also fully heals.
        _hp = (int)_maxHp;
    }

	/// <summary>
	/// Fills the base attack and active skill data used by the AI. Active skill rows are keyed as
	/// base ID × 1000 + grade + 1, so base 1203 at grade 1 reads row 1203002. Each added skill also
	/// gets its own SkillCoolTime component, and the lists are appended to without clearing, so
	/// calling this twice adds duplicate entries and components.
	/// </summary>
	private void SetSkill()
	{
        // With no grade map supplied, every nonzero distinct table skill ID is registered at grade
        // 1; later duplicates of the same ID are skipped.
        if(_skill_list == null)
        {
            _skill_list = new Dictionary<int, int>();
            for (int i = 0; i < _data.SkillID.Length; i++)
            {
                if (_data.SkillID[i] != 0 && !_skill_list.ContainsKey(_data.SkillID[i]))
                {
                    _skill_list.Add(_data.SkillID[i], 1);
                }
            }
        }        

		//BaseAttackSkill
		for (int i=0; i<2; ++i)
		{
			_baseAttackSkillProproperty[i] = SkillTable.GetProperty(_data.BaseAttackID[i]);
			
			if (_baseAttackSkillProproperty[i] == null)
			{
				NativeDebug.LogError(string.Format(@"HeroCharacter[{0}] SkillProperty Not Found. BaseAttackID_{1}[{2}]", _heroTableID, i, _data.BaseAttackID[i]));
			}
		}
		
		// Attack range comes only from the first base attack; when that row is missing the
		// inherited range is left unchanged.
		if (_baseAttackSkillProproperty[0] != null)
		{
			_attackRange = _baseAttackSkillProproperty[0].Distance;
		}
		
		// Skills absent from _skill_list are skipped, so a skill's slot index counts only the
		// added skills and can differ from its position in _data.SkillID.
		if(_data.SkillCount > 0)
		{
			//Active Skill
			for(int i = 0; i < _data.SkillCount; i++)
			{
                if (_skill_list.ContainsKey(_data.SkillID[i]) == false)
                    continue;

                SkillTableData skillProperty = SkillTable.GetProperty(_data.SkillID[i] * 1000 + _skill_list[_data.SkillID[i]] + 1);
                if (skillProperty != null)
                {
                    if (_skill_list.ContainsKey(_data.SkillID[i]))
                    {
                        _skillProperty.Add(skillProperty);
                        // _skillUseCount is indexed by add order, like _skillProperty and
                        // _skillCoolTime, and grows when more skills are added.
                        if (_skillUseCount.Length < _skillProperty.Count)
                            System.Array.Resize(ref _skillUseCount, _skillProperty.Count);
                        _skillUseCount[_skillProperty.Count - 1] = skillProperty.BeginSkillNo;

                        // CoolTime is stored in hundredths of a second, so 1500 becomes a 15
                        // second cooldown.
                        SkillCoolTime skillCoolTime = gameObject.AddComponent<SkillCoolTime>();
                        skillCoolTime.SetCoolTime(skillProperty.CoolTime / 100.0f);
                        _skillCoolTime.Add(skillCoolTime);
                    }
                    else
                    {
                        NativeDebug.LogError(string.Format(@"HeroCharacter[{0}] skillList do not have Skill_ID[{1}]", _heroTableID, _data.SkillID[i]));
                    }
                }
				else
				{
					NativeDebug.LogError(string.Format(@"HeroCharacter[{0}] SkillTable Property Not Found. Skill_ID[{1}]", _heroTableID, _data.SkillID[i]));
				}
			}
		}
	}
	
	/// <summary>
	/// Warms the resource cache by retrieving every effect prefab and sound listed for the hero.
	/// Effect names are parsed case-insensitively into EffectID; a name with no matching enum
	/// member makes Enum.Parse throw, which ends the preload at that entry.
	/// </summary>
	private void PreLoadEffectSound()
	{
		if(_data.EffectList != null)
		{
			for(int i = 0; i < _data.EffectList.Length; ++i)
			{
                EffectID effect = (EffectID)global::System.Enum.Parse(typeof(EffectID), _data.EffectList[i], true);
				EffectInfo effectData = EffectInfoTable.GetPropertyFromEffectID(effect);
				
				if(effectData != null)
				{
                    ResourceManager.Instance.RetrieveObject<GameObject>(effectData.PrefabPath);
				}
			}
		}
		
		if(_data.SoundList != null)
		{
			for(int i = 0; i < _data.SoundList.Length; ++i)
			{
                // Sounds are requested by path, so an entry "hit01" is loaded from
                // "Resources/Sounds/hit01".
                ResourceManager.Instance.RetrieveObject<GameObject>(string.Format("Resources/Sounds/{0}", _data.SoundList[i]));
			}
		}
	}

    //깜짝 출연용 영웅의 스텟과 레벨을 재정의 한다.
    public void SetWipeOutHeroData(HeroTableData heroData, HeroInfo heroInfo)
    {
        if (heroData == null || heroInfo == null)
            return;

        _isEnemy = false;
        _data = heroData;
        _heroInfo = heroInfo;
        _heroTableID = _data.ID;
        _isHero = true;

        _saveLevel = heroInfo.level;
        _saveExp = heroInfo.exp;
    }

    /// <summary>
    /// Full setup from a HeroInfo record: base stats from the table, level, enchant and attribute
    /// from the record, equipment looked up by ID in ItemInven, and, for the first hero outside the
    /// scenario tutorial, extra items picked in the battle preparation UI. characterIndex below 1
    /// marks that first hero.
    /// </summary>
    public void SetHeroData(HeroTableData heroData, HeroInfo heroInfo, int characterIndex)
    {
        if (heroData == null)
            return;

        // DataCode is the game object name up to the first underscore, so "H101_clone" gives
        // "H101"; a name with no underscore gives the whole name, since Split then returns a
        // single element.
        var splitList = gameObject.name.Split('_');
        if (splitList != null)
        {
            DataCode = splitList[0];
        }
        else
        {
            DataCode = gameObject.name;
        }

        _isEnemy = false;
        _data = heroData;
        _heroInfo = heroInfo;
        _heroTableID = _data.ID;
        _isHero = true;
        _attack = heroData.Attack;
        _defence = heroData.Defence;
        _hp = heroData.HP;
        _maxHp = heroData.HP;
        _runSpeed = heroData.RunSpeed;
        _dashSpeed = heroData.DashSpeed;
        _baseAttackRate = heroData.BaseAttackRate;
        _dashDistance = heroData.DashDistance;
        _enchantRate = heroData.EnchantRate;
        // Sight distance is a fixed 5 here, while the other overloads read it from the table.
        _sightDistance = 5.0f;
        _moveActive = true;
        _randomDamageRate = heroData.RandomDamageRate;
        _level = heroInfo.level;
        _enchant = heroInfo.enchant;
        _breakLevel = heroInfo.breakLevel;
        _baseCriticalDamage = heroData.CriticalDamage;
        _baseCriticalRate = heroData.CriticalRate;
        _hPRecover = heroData.HPRecover;
        // Recover time and collider size are stored in hundredths, so 250 becomes 2.5.
        _recoverTime = heroData.RecoverTime / 100.0f;
        _lastHPRecoverTime = 0.0f;
        _radius = heroData.ColliderSize / 100.0f;

        _damageSound = _data.DamageSound;
        // FxScale is in ten-thousandths, so 10000 is a scale of 1.0.
        _fxScale = _data.FxScale / 10000.0f;
        SpecializeData = heroInfo.SpecializeData;
        // An attribute_id of 0 means no attribute; a nonzero value is an item table ID whose
        // AttributeID is used.
        if (heroInfo.attribute_id == 0)
        {
            _attributeID = 0;
        }
        else
        {
            _attributeID = ItemTable.GetProperty(heroInfo.attribute_id).AttributeID;
        }
        _attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);

        // The level row is dereferenced without a check, so every level the hero can reach needs a
        // row in LevelTable.
        LevelTableData levelData = LevelTable.GetPropertyFromLevel(_level);
        _attackGrade = (float)levelData.AttackGrade;

        // itemInfo is reused as the out target for every slot below.
        ItemInfo itemInfo = null;

        //Item Check
        // 무기
        if (heroInfo.weapon_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.weapon_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 갑옷
        if (heroInfo.armor_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.armor_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 방패
        if (heroInfo.shield_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.shield_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 투구
        if (heroInfo.helmet_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.helmet_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 신발
        if (heroInfo.shoes_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.shoes_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 악세서리
        if (heroInfo.accessory_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.accessory_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 목걸이
        if (heroInfo.necklace_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.necklace_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 반지
        if (heroInfo.ring_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.ring_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        // 팔찌
        if (heroInfo.bracelet_id != 0 && ItemInven.Instance.GetItemInfo(heroInfo.bracelet_id, out itemInfo))
        {
            _itemList.Add(itemInfo);
        }

        if (ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
        {
            // 추가아이템효과 : 내 아이템 없이 출전할수있게 해달래요..
            if (BattleManager.Instance != null) {
                int[] addItems = null;
                // Each supported battle type reads the picks from its own preparation UI and drops
                // zero entries with FindAll; any other type leaves addItems null, which skips the
                // rest of this block.
                switch (BattleManager.Instance.GetCurrentBattleType()) {
                    case BattleTypeEnum.kAdvQuest:
                        if (HeroUIStateAdv.Instance)
                            addItems = System.Array.FindAll(HeroUIStateAdv.Instance.GetSelectPortion(), (portion) => { return portion != 0; });
                        break;
                    case BattleTypeEnum.kPvpArena:
                        if (HeroUIStatePvpArena.Instance)
                            addItems = System.Array.FindAll(HeroUIStatePvpArena.Instance.GetSelectPortion(), (portion) => { return portion != 0; });
                        break;
                    case BattleTypeEnum.kPvpTeam:
                        if (HeroUIStatePvpTeam.Instance)
                            addItems = System.Array.FindAll(HeroUIStatePvpTeam.Instance.GetSelectPortion(), (portion) => { return portion != 0; });
                        break;
					case BattleTypeEnum.kTownBattle:
						if(HeroUIStateTownBattle.Instance)
					        addItems = System.Array.FindAll(HeroUIStateTownBattle.Instance.GetSelectPortion(), portion => (portion != 0));	
						break;
                    case BattleTypeEnum.kBattleChallenge:
                        if (HeroUIStateChallenge.Instance)
                            addItems = System.Array.FindAll(HeroUIStateChallenge.Instance.GetSelectPortion(), portion => (portion != 0));
                        break;
                    case BattleTypeEnum.kBatttleTrial:
                        if(HeroUIStateMagicTrial.Instance)
                            addItems = System.Array.FindAll(HeroUIStateMagicTrial.Instance.GetSelectPortion(), portion => (portion != 0));
                                break;
                }
                
                if (addItems != null) {
                    // Only the first hero gets the extra items, but the gold and exp rate block
                    // below runs for every hero once addItems is non-null.
                    if (characterIndex < 1) // 첫캐릭만!!
                    {
                        for (int i = 0; i < addItems.Length; i++) {
                            itemInfo = null;
                            if (ItemInven.Instance.GetItemInfo(addItems[i], out itemInfo)) {
                                _itemList.Add(itemInfo);
                            }
                        }
                    }
                    

                    //퀘스트 배틀에서 광산과, 챌린지 배틀에서 타워오브 매직의 경우 쓰는 펫 배율 스킬반영
                    if (BattleManager.Instance &&
                        BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest) {
                        // Item option points are in ten-thousandths, so 5000 becomes a 0.5 rate;
                        // only rates above 0 are passed to the quest, challenge or trial manager.
                        float moneyRate = GetItemOptionPoint(OptionTypeEnum.kMONEY_RATE) / 10000;
                        float expRate = GetItemOptionPoint(OptionTypeEnum.kEXP_RATE) / 10000;
                        if (moneyRate > 0) {
                            QuestManager.Instance.SetGoldRate(moneyRate);
                        }
                        if (expRate > 0) {
                            QuestManager.Instance.SetExpRate(expRate);
                        }
                    }
                    else if (BattleManager.Instance &&
                        BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)  {
                        float moneyRate = GetItemOptionPoint(OptionTypeEnum.kMONEY_RATE) / 10000;
                        float expRate = GetItemOptionPoint(OptionTypeEnum.kEXP_RATE) / 10000;
                        if (moneyRate > 0) {
                            ChallengeBattleManager.Instance.SetGoldRate(moneyRate);
                        }
                        if (expRate > 0) {
                            ChallengeBattleManager.Instance.SetExpRate(expRate);
                        }
                    }
                    else if (BattleManager.Instance &&
                             BattleManager.Instance.GetCurrentBattleType() ==
                             BattleTypeEnum.kBatttleTrial) {
                        float moneyRate = GetItemOptionPoint(OptionTypeEnum.kMONEY_RATE) / 10000;
                        float expRate = GetItemOptionPoint(OptionTypeEnum.kEXP_RATE) / 10000;
                        if (moneyRate > 0) {
                            TrialBattleManager.Instance.SetGoldRate(moneyRate);
                        }
                        if (expRate > 0) {
                            TrialBattleManager.Instance.SetExpRate(expRate);
                        }
                    }
                }
            }
        }

        

        // Attack animation speed is the global AnimationSpeed note in hundredths plus the item
        // attack speed rate. Example: note 100 and item rate 1500 give 1.0 + 0.15 = 1.15.
        AddAniClip("attack1");
        AddAniClip("attack2");

        float itemAttackSpeedRate = GetItemOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000;
        string name;

        name = string.Format(@"{0}_{1}", DataCode, "attack1");
        // Clips are looked up as "DataCode_attack1"; the speed is left alone when the Animation
        // has no state of that name.
        if (animation[name] != null)
        {
            animation[name].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100.0f + itemAttackSpeedRate;
        }

        name = string.Format(@"{0}_{1}", DataCode, "attack2");
        if (animation[name] != null)
        {
            animation[name].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100.0f + itemAttackSpeedRate;
        }

        // Max HP is recomputed only after the stats and items above are in place; the grade map is
        // taken from heroInfo before SetSkill, so a null map there makes SetSkill build default
        // grades.
        UpdateMaxHp();
        // The dictionary itself is shared with heroInfo, not copied.
        _skill_list = _heroInfo.skill_list;
        SetSkill();

        _saveLevel = heroInfo.level;
        _saveExp = heroInfo.exp;

        PreLoadEffectSound();
        // SetSetItem has to run after every item has been appended, as it scans the complete list.
        SetSetItem();
    }

	/// <summary>
	/// Setup from explicit values and ItemInfo objects instead of a HeroInfo record. An item is
	/// kept only when non-null with a nonzero uid. It neither sets _isEnemy nor the saved level and
	/// exp, and adds no items from the preparation UI.
	/// </summary>
	public void SetHeroData(HeroTableData heroData, int level, int enchant, int breakLevel, ItemInfo weapon, ItemInfo armor, ItemInfo accessory, ItemInfo shieldInfo, ItemInfo helmetInfo, ItemInfo shoesInfo, ItemInfo necklaceInfo, ItemInfo ringInfo, ItemInfo braceletInfo, int attributeID, Dictionary<int, int> skill_list, ItemInfo attributeinfo = null, SpecializationTableData[] specializeData = null)
	{
		if(heroData == null)
			return;

        var splitList = gameObject.name.Split('_');
        if (splitList != null)
        {
            DataCode = splitList[0];
        }
        else
        {
            DataCode = gameObject.name;
        }

		_data = heroData;
		_heroTableID = _data.ID;
		_isHero = true;
		_attack = heroData.Attack;
		_defence = heroData.Defence;
		_hp = heroData.HP;
		_maxHp = heroData.HP;
		_runSpeed = heroData.RunSpeed;
		_dashSpeed = heroData.DashSpeed;
		_baseAttackRate = heroData.BaseAttackRate;
		_dashDistance = heroData.DashDistance;
		_enchantRate = heroData.EnchantRate;
        _sightDistance = heroData.SightDistance;
		_moveActive = true;
		_randomDamageRate = heroData.RandomDamageRate;

		_level = level;
		_enchant = enchant;
        _breakLevel = breakLevel;
		_baseCriticalDamage = heroData.CriticalDamage;
		_baseCriticalRate = heroData.CriticalRate;
        _radius = heroData.ColliderSize / 100.0f;
		
		_damageSound = _data.DamageSound;
		_fxScale = _data.FxScale / 10000.0f;
		// The optional attribute item and specialization data default to null when omitted.
		AttributeInfo = attributeinfo;
        SpecializeData = specializeData;

        if(attributeID == 0)
        {
            _attributeID = 0;
        }
        else
        {
            _attributeID = ItemTable.GetProperty(attributeID).AttributeID;
        }
		_attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);
		
		LevelTableData levelData = LevelTable.GetPropertyFromLevel(_level);
		_attackGrade = (float)levelData.AttackGrade;

		// itemData is used only for the accessory, whose table row also supplies its skill.
		ItemTableData itemData = null;
		
		//Item Check
		// 무기
		if (weapon != null)
		{
            if (weapon.uid != 0)
            {
                _itemList.Add(weapon);
            }
		}
		
		// 갑옷
		if (armor != null)
		{
			if (armor.uid != 0)
			{
				_itemList.Add(armor);
			}
		}

        // 방패
        if (shieldInfo != null)
        {
            if (shieldInfo.uid != 0)
            {
                _itemList.Add(shieldInfo);
            }
        }

        // 투구
        if (helmetInfo != null)
        {
            if (helmetInfo.uid != 0)
            {
                _itemList.Add(helmetInfo);
            }
        }

        // 신발
        if (shoesInfo != null)
        {
            if (shoesInfo.uid != 0)
            {
                _itemList.Add(shoesInfo);
            }
        }

        // 목걸이
        if (necklaceInfo != null)
        {
            if (necklaceInfo.uid != 0)
            {
                _itemList.Add(necklaceInfo);
            }
        }

        // 반지
        if (ringInfo != null)
        {
            if (ringInfo.uid != 0)
            {
                _itemList.Add(ringInfo);
            }
        }

        // 팔찌
        if (braceletInfo != null)
        {
            if (braceletInfo.uid != 0)
            {
                _itemList.Add(braceletInfo);
            }
        }
		
		// 악세서리
		if (accessory != null)
		{
			if (accessory.uid != 0)
			{
                itemData = accessory.tableData;
                if (itemData != null)
                {
                    _itemList.Add(accessory);

                    SkillTableData skillProperty = SkillTable.GetProperty(itemData.SkillID);

                    if (skillProperty != null)
                    {
                        SkillCoolTime skillCoolTime = gameObject.AddComponent<SkillCoolTime>();
                        skillCoolTime.SetCoolTime(skillProperty.CoolTime / 100.0f);

                        _accessorySkillProperty = skillProperty;
                        _accessorySkillCoolTime = skillCoolTime;
                    }
                }
			}
		}
		
		AddAniClip("attack1");
		AddAniClip("attack2");

        float itemAttackSpeedRate = GetItemOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000;
        string name;

		name = string.Format(@"{0}_{1}", DataCode, "attack1");
		if(animation[name] != null)
		{
            animation[name].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100.0f + itemAttackSpeedRate;
		}
		
		name = string.Format(@"{0}_{1}", DataCode, "attack2");
		if(animation[name] != null)
		{
            animation[name].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100.0f + itemAttackSpeedRate;
		}

        UpdateMaxHp();
        // A null skill_list makes SetSkill register every table skill at grade 1.
        _skill_list = skill_list;
        SetSkill();

        PreLoadEffectSound();
        SetSetItem();
	}
	
	/// <summary>
	/// Setup from bare table IDs for weapon, armor and accessory only. Each found item becomes a
	/// new ItemInfo carrying just item_table_id, and _breakLevel is not touched.
	/// </summary>
	public void SetHeroData(HeroTableData heroData, int level, int enchant, int weaponID, int armorID, int accessoryID, int attributeID, Dictionary<int, int> skill_list)
	{
		if(heroData == null)
			return;

        var splitList = gameObject.name.Split('_');
        if (splitList != null)
        {
            DataCode = splitList[0];
        }
        else
        {
            DataCode = gameObject.name;
        }
		
		_isEnemy = false;
		_data = heroData;
		_heroTableID = _data.ID;
		_isHero = true;
		_attack = heroData.Attack;
		_defence = heroData.Defence;
		_hp = heroData.HP;
		_maxHp = heroData.HP;
		_runSpeed = heroData.RunSpeed;
		_dashSpeed = heroData.DashSpeed;
		_baseAttackRate = heroData.BaseAttackRate;
		_dashDistance = heroData.DashDistance;
		_enchantRate = heroData.EnchantRate;
		_sightDistance = heroData.SightDistance;
		_moveActive = true;
		_randomDamageRate = heroData.RandomDamageRate;

		_level = level;
		_enchant = enchant;
		_baseCriticalDamage = heroData.CriticalDamage;
		_baseCriticalRate = heroData.CriticalRate;
        _radius = heroData.ColliderSize / 100.0f;
		
		_damageSound = _data.DamageSound;
		_fxScale = _data.FxScale / 10000.0f;

        // A nonzero attribute ID with no item row is logged and _attributeID keeps whatever value
        // it already had.
        if (attributeID == 0)
        {
            _attributeID = 0;
        }
        else
        {
            ItemTableData atrTableData = ItemTable.GetProperty(attributeID);
            if(atrTableData != null)
            {
                _attributeID = atrTableData.AttributeID;
            }
            else
            {
                NativeDebug.LogError("Not found Attribute Item");
            }
        }
        _attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);

		LevelTableData levelData = LevelTable.GetPropertyFromLevel(_level);
		_attackGrade = (float)levelData.AttackGrade;
		
		ItemTableData itemData = null;
		
		//Item Check
		// 무기
		if (weaponID != 0)
		{
			itemData = ItemTable.GetProperty(weaponID);
			if(itemData != null)
			{
				ItemInfo item = new ItemInfo();
				item.item_table_id = itemData.ID;
				_itemList.Add(item);
			}
		}
		
		// 갑옷
		if (armorID != 0)
		{
			itemData = ItemTable.GetProperty(armorID);
			if(itemData != null)
			{
				ItemInfo item = new ItemInfo();
				item.item_table_id = itemData.ID;
				_itemList.Add(item);
			}
		}
		
		// 악세서리
		if (accessoryID != 0)
		{
			itemData = ItemTable.GetProperty(accessoryID);
			if(itemData != null)
			{
				ItemInfo item = new ItemInfo();
				item.item_table_id = itemData.ID;
				_itemList.Add(item);
				
				SkillTableData skillProperty = SkillTable.GetProperty(itemData.SkillID);
				
				if(skillProperty != null)
				{
					SkillCoolTime skillCoolTime = gameObject.AddComponent<SkillCoolTime>();
					skillCoolTime.SetCoolTime(skillProperty.CoolTime / 100.0f);
					
					_accessorySkillProperty = skillProperty;
					_accessorySkillCoolTime = skillCoolTime;
				}
			}
		}

		// Enchant entries are cleared, so nothing from a previous setup carries into this one.
		_itemEnchantList.Clear();
		
		AddAniClip("attack1");
		AddAniClip("attack2");

        float itemAttackSpeedRate = GetItemOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000;
        string name;

		name = string.Format(@"{0}_{1}", DataCode, "attack1");		
		if(animation[name] != null)
		{
            animation[name].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100.0f + itemAttackSpeedRate;
		}
		
		name = string.Format(@"{0}_{1}", DataCode, "attack2");
		if(animation[name] != null)
		{
            animation[name].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100.0f + itemAttackSpeedRate;
		}

        UpdateMaxHp();
        _skill_list = skill_list;
        SetSkill();

        PreLoadEffectSound();
        SetSetItem();
	}
	
	/// <summary>
	/// The three enchant values are accepted but not passed on; setup is identical to the overload
	/// without them.
	/// </summary>
	public void SetHeroData(HeroTableData heroData, int level, int enchant, int weaponID, int armorID, int accessoryID, int attributeID, Dictionary<int, int> skill_list, int weaponEnchant, int armorEnchant, int accessoryEnchant)
	{
		SetHeroData(heroData, level, enchant, weaponID, armorID, accessoryID, attributeID, skill_list);
	}

    /// <summary>
    /// Looks for a set whose members reach the set's SetCount among the equipped items and stores
    /// the first qualifying item's table row in _setItem. Example: three items with SetID 7 and
    /// SetCount 2 stop on the first one, since the count reaches 2 at the second match. Each item
    /// counts itself, and every item's tableData is read.
    /// </summary>
    private void SetSetItem()
    {
        int setId = 0;

        // An empty list or a null first item leaves _setItem unchanged from any earlier setup.
        if (this._itemList.Count > 0 && this._itemList[0] != null)
        {
            // Each item's own set is counted. Items without a set never give a bonus.
            _setItem = null;
            for (int i = 0; i < this._itemList.Count; i++)
            {
                setId = this._itemList[i].tableData.SetID;
                if (setId == 0)
                    continue;
                int atSetCount = this._itemList[i].tableData.SetCount;
                int count = 0;
                for (int inum = 0; inum < this._itemList.Count; inum++) // 같은셋이있는지 체크~
                {
                    if (this._itemList[inum].tableData.SetID == setId)
                    {
                        count++;
                        if (count >= atSetCount)
                        {
                            _setItem = this._itemList[i].tableData;
                            return; // 발견했으니 종료
                        }                        
                    }
                }

            }
            // 없으면 null
        }
    }

    //_useActiveSkill 자료형을 체크 헤서 리스트가 되면 List<int>에서 int형이 stext의 배열 번호로 저장 된다.
    //힐 스킬이 있으면 해당 번호를 리턴 없으면 -1을 리턴
    private int GetHealSkillNumber()
    {
        for (int i = 0; i < _useActiveSkill.Count; ++i)
        {
            if (_skillProperty[_useActiveSkill[i]].SkillType == SkillType.kHeal)
            {
                return i;
            }
        }

        return -1;
    }

    //힐스킬을 리스트에서 지운다.!
    private void RemoveUseActiveHealSkill()
    {
        for (int i = 0; i < _useActiveSkill.Count; ++i)
        {
            if (_skillProperty[_useActiveSkill[i]].SkillType == SkillType.kHeal)
            {
                _useActiveSkill.Remove(i);
            }
        }
    }

	
	//AutoSkill
	//일단 이부분은 전부 캐릭터 별로 공란으로 예외처리 넣어서 처리 하는 부분..!!
	//현재는 개발 단순화를 위해 예외처리로 밀어서 자동 처리 하는 방식으로 바꿨는데...!! 매우 위험..!!
	private void HeroAutoSkillUse(int i)
	{
        if (i > 0)
        {
            //hp조건 적용하는 스킬의 경우는 체력이 기준을 넘으면 사용하지 않는다.

            if (_skillProperty[i].SkillType == SkillType.kLowHPRecoverHp)
            {
                float checkHP = _skillProperty[i].GetOptionPointWithType(OptionTypeEnum.kLowHPRecoverHp);
                // The option is divided by 10000 twice, so a value of 30000000 gives 0.3 and the
                // skill is held back while the HP ratio is above 30%.
                float hpPercent = checkHP / 10000.0f / 10000.0f;
                if (GetHpRatio() > hpPercent)
                    return;
            }

            _skillCoolTime[i].ResetCoolTime();
            UseSkillWithoutAnimation(_skillProperty[i]);
        }
        else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest 
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest 
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kHeroDuel
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGhostTrain
        || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            // 스킬 자동 On/Off
            if (_isAutoSkill == false
                || (_isEnemy == false && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena))
                return;
		    //자동으로 기본 스킬 동작한다.
			ChangeState(CharacterStateType.eSkill);
			// The cast relies on ChangeState having made a CharacterSkillState current; the
			// animation name is "skill" plus the row's AnimationNumber, such as "skill2".
			CharacterSkillState state = (CharacterSkillState)_currentState;
            state._skill = _skillProperty[i];    
            string name = string.Format("skill{0}", state._skill.AnimationNumber);
            state.SetSkillAni(name, i);
		}

        // In robot mode only the cooldown UI is refreshed and the method returns, so no arena or
        // boss message is sent.
        if (PvpArenaManager.Instance != null && PvpArenaManager.Instance._isPvpArenaStart)
        {
            if (PvpArenaManager.Instance.IsRobotMode)
            {
                PvpArenaBattleUI.Instance.UpdateBattleSlotUI();        //쿨타임 UI 체크..
                return;
            }
            else
            {
                PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_UseSkill((short)i, _heroInfo.uid);
            }
        }

        if (TranscriptBossBattleManager.Instance != null && TranscriptBossBattleManager.Instance.IsArenaLoadComplete && TranscriptBossInfo.Instance.IsStartBattle)
        {
            // The slot goes out as a short; with no _realTarget the target ID is 0 and isMonster
            // is false.
            short nSkillNumber = (short)i;
            int targetID = 0;
            bool isMonster = false;

            if (_realTarget != null)
            {
                targetID = _realTarget.TranscriptBossUserID;
                isMonster = _realTarget._isMonster;
            }
            TranscriptBossBattleManager.Instance.Send_Transcript_Battle_UseSkill(nSkillNumber, false, IsTranscriptSummonHero, TranscriptBossSummonHeroID, TranscriptBossUserID, targetID, isMonster);
            NativeDebug.LogError("send use skill 3");
        }
	}

	/// <summary>
	/// Runs every physics step. In adventure quests it leaves the skill state and stops once all
	/// monsters of the current step are dead. Slots are then tried in order and the loop stops at
	/// the first one UseAutoSkill reports as handled, so lower slots take priority.
	/// </summary>
	private void SkillAI()
	{
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        //광산 (무조건 레벨업 이벤트) 에서는 사용하지 않는다. 마지막 몬스터가 죽는 순간 레벨업하고 몬스터 스테이지가 티폭으로 Move 되기때문에 레벨업만 되는 어준 현상이 발생한다.
        {
            if (CharacterManager.Instance.AllDeadCurrentStepMonster() == true)
            {
                if (_currentState.StateType == CharacterStateType.eSkill)
                {
                    ChangeState(CharacterStateType.eIdle);
                }
                return;
            }
        }

        // In boss or PvP mode an enemy-side hero runs no skill AI, except in the arena.
        if (IsTranscriptBossMode || _pvpMode) //광산에서 데미지 주는 순간 같은 팀원이 타격을 입는 경우가 있어서 스킬 쿨타임 체크 안함
        {                                      // 그리고 타격 넣어 주지 않는 애들은 파트 공격도 필요 없다. 스킬돌리는 부하를 줄이기 위해서 한번 체크
            if (_isEnemy == true && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena)
            {
                return;
            }
        }

		for(int i = 0; i < _skillProperty.Count; i++)
		{
            if (_skillUseCount[i] > 0 || _skillUseCount[i] == -1)
            {
                if (IsEnabledUseSkill(i))
                {
                    SkillTableData skillTable = _skillProperty[i];
                    // A true result also covers a failed random roll whose cooldown was reset,
                    // which ends the loop just like a real use.
                    if (UseAutoSkill(skillTable, i) == true)
                    {
                        break;
                    }
                }
            }
		}
	}

    //아템 스킬을 체크해서 스킬의 조건을 충족했는지 점검 후 사용!! 안씀.. 자리 표시
    private void UseAccessorySkillAI(SkillTableData skill)
    {
        if (_target != null)
        {
            if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kNone)
            {
                int randomValue = UnityEngine.Random.Range(1, 10000);      //만분율 1-9999 값으로 사용할 수도 안할 수도?? 이런 로직은 어딘가!!

                if (randomValue <= skill.BeginSkillNote)          //조건 수치와 비교해서 만약 조건이랑 같거나 작으면 사용
                {
                    UseAccessorySkill();
                }
            }
            else if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kAttackDistanceOut)       //타겟하고의 거리를 계산해서 멀면 사용
            {
                float distance = UnityEngine.Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
                if (distance >= (skill.BeginSkillNote / 100.0f))
                {
                    UseAccessorySkill();
                }
            }
            else if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kAttackDistanceIn)       //타겟하고의 거리를 계산해서 가까우면 사용
            {
                float distance = UnityEngine.Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
                if (distance <= (skill.BeginSkillNote / 100.0f))
                {
                    UseAccessorySkill();
                }
            }
            else if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kAgroTime)
            {
                if (UnityEngine.Time.realtimeSinceStartup - _agroStartTime >= (skill.BeginSkillNote / 100.0f))
                {
                    UseAccessorySkill();
                }
            }
        }

        if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kHitPoint && (((float)_hp / (float)_maxHp) <= (skill.BeginSkillNote / 10000.0f)))
        {
            UseAccessorySkill();
        }
    }

	/// <summary>
	/// 광산 : 힐 스킬 - 자신, 다른 캐릭터, 적 조건
	/// </summary>
	/// <returns><c>true</c>, if auto skill was used, <c>false</c> otherwise.</returns>
	/// <param name="skill">Skill.</param>
	/// <param name="skillNo">Skill no.</param>
	private bool UseAutoSkill(SkillTableData skill, int skillNo)
	{
		if(skillNo == 0 && _isAutoSkill == false)
		{
			return false;
		}
		
		if (_target != null)
		{
			if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kNone)
			{
				// With a note of 2500 the skill fires on about a quarter of the rolls; a failed
				// roll still resets the slot's cooldown and returns true, so the slot waits a full
				// cooldown before rolling again.
				int randomValue = UnityEngine.Random.Range(1, 10000);		//만분율 1-9999 값으로 사용할 수도 안할 수도?? 이런 로직은 어딘가!!
				
				if (randomValue <= skill.BeginSkillNote)					//조건 수치와 비교해서 만약 조건이랑 같거나 작으면 사용
				{
                    HeroAutoSkillUse(skillNo);
					return true;
				}
                else
                {
                    _skillCoolTime[skillNo].ResetCoolTime();
                    return true;
                }
			}
			else if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kAttackDistanceOut)		//타겟하고의 거리를 계산해서 멀면 사용
			{
				// Distance notes are in hundredths of a unit, so 300 means 3 units between this
				// hero and its target.
				float distance = UnityEngine.Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
				if (distance >= (skill.BeginSkillNote / 100.0f))
				{
					HeroAutoSkillUse(skillNo);
					return true;	
				}
			}
			else if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kAttackDistanceIn)		//타겟하고의 거리를 계산해서 가까우면 사용
			{
				float distance = UnityEngine.Vector3.Distance(_target.gameObject.transform.localPosition, gameObject.transform.localPosition);
				if (distance <= (skill.BeginSkillNote / 100.0f))
				{
					HeroAutoSkillUse(skillNo);
					return true;
				}
			}
			else if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kAgroTime)
			{		
				// Aggro time notes are in hundredths of a second, so 500 means at least 5 seconds
				// since _agroStartTime.
				if (UnityEngine.Time.realtimeSinceStartup - _agroStartTime >= (skill.BeginSkillNote / 100.0f))
				{
					HeroAutoSkillUse(skillNo);
					return true;
				}
			}
		}

        //팀 HP  영웅들 HP 일 경우는 체크 하기 힘들어서 전부 return false;
        //이부분은 UI에 이미 HP Slide가 계산되어있으니 활용한다.
		if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kHitPoint)					//팀 HP 체크
		{	
			// In team-style UI states the HP bars of the battle UI are used; a friendly hero
			// checks slots whose button name contains "Player" and an enemy hero those containing
			// "Enemmy". A note of 5000 fires at or below half HP.
			if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpTeamResOccupy
			||	TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kKnightDuelUI
			||	TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpTeam
			||	TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kGuildUI)
			{
				if(PvpTeamBattleUI.Instance != null && PvpTeamBattleUI.Instance.enabled)
				{
					PvpTeamHeroSlot[] herolist = PvpTeamBattleUI.Instance.GetComponentsInChildren<PvpTeamHeroSlot>();
					if(herolist != null)
					{
						foreach(PvpTeamHeroSlot item in herolist)
						{
							if(_isEnemy == false && item._heroSlotButton.name.Contains("Player") == true)
							{
								if(item._hpSlider.value <= (skill.BeginSkillNote / 10000.0f))
								{
									HeroAutoSkillUse(skillNo);
									return true;
								}
							}
							
							if(_isEnemy == true && item._heroSlotButton.name.Contains("Enemmy") == true)
							{
								if(item._hpSlider.value <= (skill.BeginSkillNote / 10000.0f))
								{
									HeroAutoSkillUse(skillNo);
									return true;
								}
							}
						}
					}
					
					// While the team battle UI is enabled, a miss returns false without falling
					// back to the player hero list below.
					return false;
				}
			}
			
			// Otherwise any hero in PlayerManager's list at or below the threshold triggers the
			// skill.
			if(PlayerManager.Instance.Hero != null)
			{
				List<HeroCharacter> heroList = PlayerManager.Instance.Hero;
				foreach(HeroCharacter hero in heroList)
				{
					if(((float)hero._hp / (float)hero._maxHp) <= (skill.BeginSkillNote / 10000.0f))
					{
						HeroAutoSkillUse(skillNo);
						return true;
					}
				}
			}
		}

        //자신의 HP로 체크 HP Slide가 켄버스에 있는데 무지 드럽게 코딩해 놨으니 Character HP로 체크 한다.
		if (skill.BeginSkillType == HeroBeginSkillTypeEnum.kMePoint)					//나HP 체크
		{	
			// Own HP ratio against a note in ten-thousandths, so 3000 fires at or below 30%.
			if(((float)_hp / (float)_maxHp) <= (skill.BeginSkillNote / 10000.0f))
			{
				HeroAutoSkillUse(skillNo);
				return true;
			}
		}

		return false;
	}

	public override void Update ()
	{
		base.Update();
	}

	/// <summary>
	/// After the skill AI, drives partner heroes that are not the controlled character. Ranged
	/// heroes (AttackType 1) react beyond 3 units, others beyond 5. Far away they follow the
	/// controlled hero when neither has a target, or take its target when it has one; nearby they
	/// take its target or stop moving within 2 units. Heroes busy attacking, casting, dead, hidden,
	/// moving back or stunned are left alone.
	/// </summary>
	public void FixedUpdate()
	{
		// No state exists yet before the character has been initialised.
		if(_currentState == null)
		{
			return;
		}

        //Hide 상태가 아니면 스킬 AI를 돌린다.
        if (_currentState.StateType != CharacterStateType.eHide)
        {
            SkillAI();
        }
		
		//AI 컨트롤러 X
		if(gameObject.activeSelf && PlayerManager.Instance.GetPlayCharacter() && PlayerManager.Instance.GetPlayCharacter() != this)
		{
				if(PlayerManager.Instance.IsTeamPartner(this) || _isFriendHero)
				{
                    if (_data.AttackType == 1)
                    {
						//먼 거리(3m) - 움직임
                        if (Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition, gameObject.transform.localPosition) > 3.0f)
                        {
							//주인이 타겟이 없으면.
                            if (PlayerManager.Instance.GetPlayCharacter()._target == null
							&& _target == null)
                            {
                                // Following is also suppressed in ghost train battles.
                                if (_currentState.StateType != CharacterStateType.eAttack
                                && _currentState.StateType != CharacterStateType.eSkill 
                                && _currentState.StateType != CharacterStateType.eDead
								&& _currentState.StateType != CharacterStateType.eHide
                                && _currentState.StateType != CharacterStateType.eMoveBack
								&& _currentState.StateType != CharacterStateType.eStun
                                && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kGhostTrain)
                                {
                                    //주인을 향해 Move
                                    MoveToPoint((PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition));
                                    ChangeState(CharacterStateType.eMove);
                                }
                            }
							else if(_currentState.StateType != CharacterStateType.eAttack
							&& _currentState.StateType != CharacterStateType.eSkill
							&& _currentState.StateType != CharacterStateType.eDead
							&& _currentState.StateType != CharacterStateType.eHide
							&& _currentState.StateType != CharacterStateType.eMoveBack
							&& _currentState.StateType != CharacterStateType.eStun
							&& PlayerManager.Instance.GetPlayCharacter()._target != null)
							{
								//주인 타겟을 이쪽 타겟으로 잡는다.
								_target = PlayerManager.Instance.GetPlayCharacter()._target;
								ChangeState(CharacterStateType.eAttack);
							}
                        }
                        else //가까운 거리(3m) - 공격 타겟하고도 매우 가까우면 컷트 한다.
                        {
                            if (_currentState.StateType != CharacterStateType.eAttack
                            && _currentState.StateType != CharacterStateType.eSkill 
                            && _currentState.StateType != CharacterStateType.eDead
							&& _currentState.StateType != CharacterStateType.eHide
                            && _currentState.StateType != CharacterStateType.eMoveBack
							&& _currentState.StateType != CharacterStateType.eStun
							&& PlayerManager.Instance.GetPlayCharacter()._target != null)
                            {
								_target = PlayerManager.Instance.GetPlayCharacter()._target;
                                ChangeState(CharacterStateType.eAttack);
                            }
                            else if (Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition, gameObject.transform.localPosition) < 2.0f && _currentState.StateType == CharacterStateType.eMove)
                            {
                                MoveStop();
                            }
                        }
                    }
                    else
                    {
                        //거리 5M보다 떨어지면 무조건 Move
                        if (Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition, gameObject.transform.localPosition) > 5.0f)
                        {
							//주인이 타겟이 없으면.
                            if (PlayerManager.Instance.GetPlayCharacter()._target == null
							&& _target == null)
                            {
                                if (_currentState.StateType != CharacterStateType.eAttack
                                && _currentState.StateType != CharacterStateType.eSkill 
                                && _currentState.StateType != CharacterStateType.eDead
							    && _currentState.StateType != CharacterStateType.eHide
                                && _currentState.StateType != CharacterStateType.eMoveBack
								&& _currentState.StateType != CharacterStateType.eStun
                                && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kGhostTrain)
                                {
                                    //주인을 향해 Move
                                    MoveToPoint((PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition));
                                    ChangeState(CharacterStateType.eMove);
                                }
                            }
							else if(_currentState.StateType != CharacterStateType.eAttack
							&& _currentState.StateType != CharacterStateType.eSkill
							&& _currentState.StateType != CharacterStateType.eDead
							&& _currentState.StateType != CharacterStateType.eHide
							&& _currentState.StateType != CharacterStateType.eMoveBack
							&& _currentState.StateType != CharacterStateType.eStun
							&& PlayerManager.Instance.GetPlayCharacter()._target != null)
							{
								//주인 타겟을 이쪽 타겟으로 잡는다.
								_target = PlayerManager.Instance.GetPlayCharacter()._target;
								ChangeState(CharacterStateType.eAttack);
							}
                        }
                        else //가까운 거리 타겟이 있을때, 그리고 광산에서의 움직임 조정.. 그리고 광산의 지뢰 속에서는 함정
                        {
							//주인 타겟을 이쪽 타겟으로 잡는다.
                            if (_currentState.StateType != CharacterStateType.eAttack
                            && _currentState.StateType != CharacterStateType.eSkill 
                            && _currentState.StateType != CharacterStateType.eDead
							&& _currentState.StateType != CharacterStateType.eHide
                            && _currentState.StateType != CharacterStateType.eMoveBack
							&& _currentState.StateType != CharacterStateType.eStun
							&& PlayerManager.Instance.GetPlayCharacter()._target != null)
                            {
								_target = PlayerManager.Instance.GetPlayCharacter()._target;
                                ChangeState(CharacterStateType.eAttack);
                            }
                            else if (Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.localPosition, gameObject.transform.localPosition) < 2.0f && _currentState.StateType == CharacterStateType.eMove)
                            {
                                MoveStop();
                            }
                        }
                    }
				}
		}

        // In a running arena, a friend hero without a target takes the target of the PvP character
        // identified by _pvpUID.
        if(PvpArenaManager.Instance._isPvpArenaStart && _pvpMode && _isFriendHero &&
           _target == null && CharacterManager.Instance.GetPvpCharacter(_pvpUID)._target != null)
        {
            _target = CharacterManager.Instance.GetPvpCharacter(_pvpUID)._target;
        }
	}
	
	/// <summary>
	/// A base skill missing from the map gives grade 0, since TryGetValue leaves the out value at
	/// its default; the map must not be null.
	/// </summary>
	public int GetSkillGrade(int baseSkillID)
	{
		int grade = 0;
		_skill_list.TryGetValue(baseSkillID, out grade);
		
		return grade;	
	}
	
	/// <summary>
	/// Grades 1 and 2 follow the base row's upgrade IDs, grade 0 returns the base row, and any
	/// other grade also returns the base row. The base row must exist for grades 1 and 2.
	/// </summary>
	public SkillTableData GetSkillDataFromGrade(int baseSkillID, int grade)
	{
		SkillTableData skillData = SkillTable.GetProperty(baseSkillID);
		
		switch(grade)
		{
		case 0:
			return skillData;
		case 1:
			skillData = SkillTable.GetProperty(skillData.UpSkillID_1);
			break;
		case 2:
			skillData = SkillTable.GetProperty(skillData.UpSkillID_2);
			break;
		default:
			break;		
		}
		
		return skillData;
	}
	
	/// <summary>
	/// Joystick handlers are attached only for the controlled hero; EnableJoystickMove and
	/// DisableJoystickMove call this and OnDisable directly, and C# events keep a handler once per
	/// subscription.
	/// </summary>
	private void OnEnable()
	{
        if (PlayerManager.Instance != null && this == PlayerManager.Instance.GetPlayCharacter())
        {
            EasyJoystick.On_JoystickMove += On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
        }
	}

    public void DisableJoystickMove()
    {
        OnDisable();
    }

    public void EnableJoystickMove()
    {
        OnEnable();
    }
	
	private void OnDisable()
	{
		if(PlayerManager.Instance != null && this == PlayerManager.Instance.GetPlayCharacter())
		{
			EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
		}
	}
	
	public override void OnDestroy()
	{
		if(PlayerManager.Instance != null && this == PlayerManager.Instance.GetPlayCharacter())
		{
			EasyJoystick.On_JoystickMove -= On_JoystickMove;
            EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
		}
		
		base.OnDestroy();
	}
	
	/// <summary>
	/// Stops only heroes whose default state is eMove, and only for the joystick named
	/// "heromovejoystick".
	/// </summary>
	private void On_JoystickMoveEnd (MovingJoystick move)
	{
		if(_defaultStateType != CharacterStateType.eMove)
			return; // 정지일때만

		if(move.joystickName == "heromovejoystick")
		{
            MoveStop();
            ChangeState(CharacterStateType.eIdle);
		}
	}
	
	/// <summary>
	/// Manual movement works from idle, move or attack. Axes under 0.1 on both sides are ignored;
	/// otherwise the hero walks toward a point 1.5 times the axis ahead on the ground plane, so
	/// axis (0.5, 0.2) aims at an offset of (0.75, 0, 0.3). The target is cleared so the move is
	/// not overridden by an attack.
	/// </summary>
	private void On_JoystickMove(MovingJoystick move)
	{
		if(_currentState.StateType != CharacterStateType.eIdle 
		&& _currentState.StateType != CharacterStateType.eMove 
		&& _currentState.StateType != CharacterStateType.eAttack)
			return;

		if(move.joystickName == "heromovejoystick")
		{
			if((Mathf.Abs(move.joystickAxis.y) >= 0.1) || (Mathf.Abs(move.joystickAxis.x)  >= 0.1))
			{
				Vector3 dir = new Vector3(move.joystickAxis.x, 0, move.joystickAxis.y);
				dir *= 1.5f;
				MoveToPoint(transform.localPosition + dir);
				ChangeState(CharacterStateType.eMove);

				_target = null;
			}
		}
	}

	//큰몬스터를맞췄는데 몬스터가 없음...
	//그래서 몇초 기다렸다 큰몬스터가 자폭하는거로 고쳐주세여
	/// <summary>
	/// Waits for die.
	/// 천벌 스킬 예외 처리 추가!
	/// </summary>
	/// <returns>The for die.</returns>
	/// <param name="delaytime">Delaytime.</param>
	public IEnumerator WaitForDie(float delaytime) {
		yield return new WaitForSeconds (delaytime);
		ChangeState (CharacterStateType.eDead);
		CharacterManager.Instance.RemoveCharacter (this);
    }

	#region LevelUp
	//길드퀘스트 조건에는 LevelUp 조건이 없다.. 모두다 GA에서 보내는 CalcExp 후에 날라오는 메세지에 EXP 값을 연산한다. 그로 인해 NextLevelUp 체크 하는 로직이 별도로 있는데..!!?? 왜 이렇게 했는지??
	public void AddHeroExpWithGuildQuest()
	{
		if(_heroInfo.exp > _heroInfo._nextLevelData.LevelUpExp[Data.Grade - 1])
		{
			_heroInfo.level += 1;
			_heroInfo.exp = _heroInfo.exp - _heroInfo._nextLevelData.LevelUpExp[Data.Grade - 1];
			AddHeroExpWithGuildQuest();
		}
	}
	#endregion
}
