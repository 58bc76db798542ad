/*
 * Drives one battle participant as a Unity component: a hero, monster, summon, portal, town object
 * or quest object. Awake adds one state component per CharacterStateType, and ChangeState switches
 * between them; Start then sets up the NavMeshAgent, the legacy Animation, the HP bar and the
 * first state. Every target change passes through the _target setter, which filters it by battle
 * mode and by the character's flags. A hit starts in Attacked or SkillEvent, which fire a missile
 * or call Damage on the target. Damage sends support skills to allies or calls SetSkillDamage,
 * which computes the number and hands it to SetDamageHP to apply, report and resolve death, while
 * Buff components in _buffList and equipped item options feed the speed, damage, critical and
 * evasion getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
	/// <summary>
	/// Equals the length given to _baseAttackSkillProproperty. Attacked indexes that array with the
	/// attack state's current base attack index.
	/// </summary>
	public const int BASE_ATTACK_COUNT = 2;

	/// <summary>
	/// Turn rate given to the NavMeshAgent in Start and in NavAgentEnable. The knockback and assure
	/// moves set turning to zero while sliding, and restore this value when they end.
	/// </summary>
	public const float kMaxAngularSpeed = 10000f;

	/// <summary>
	/// Fetched in Start, or added when the prefab has none. The effect helpers and MoveSet re-fetch
	/// it with GetComponent when they run while it is still null.
	/// </summary>
	private NavMeshAgent _navAgent;

	public Animation _animation;

	/// <summary>
	/// Optional. When a quest object has one, Start sizes it to the agent and turns on carving;
	/// NavmeshObstacleEnable toggles it.
	/// </summary>
	private NavMeshObstacle _navmeshObstacle;

	public bool _bIsUI;

	public int _step = 1;

	public int _groupID = -1;

	public int _pvpEnemmyIndex = -1;

	/// <summary>
	/// Real time of the last target change, set by the _target setter. LateUpdate's auto-mode
	/// distance check waits at least one second after it.
	/// </summary>
	public float _agroStartTime;

	/// <summary>
	/// Makes AddExclamationMark a one-shot. Once set, nothing in this class clears it.
	/// </summary>
	private bool _bShowExclamationMark;

	/// <summary>
	/// Backing field of _target. Writing it directly skips every filter, broadcast and server
	/// message in the setter; the setter itself stores its final value here.
	/// </summary>
	public Character _realTarget;

	/// <summary>
	/// Last character passed to Damage. It is recorded before the portal check, so portals record
	/// attackers too.
	/// </summary>
	public Character _attacker;

	/// <summary>
	/// Holds the real target while _target points at this character for self or party skills in
	/// Attacked and SkillEvent. Afterwards the target is restored from it, or cleared when it
	/// equals the current target, and this field is reset to null.
	/// </summary>
	public Character _saveTarget;

	public bool _isEnemy;

	public bool _isInvasionBoss;

	/// <summary>
	/// Dead flag behind IsDead. Awake and Start clear it, and Heal does nothing while it is set.
	/// </summary>
	public bool _bDead;

	public AttributeTableData _attributeTableData;

	public float _sightDistance;

	/// <summary>
	/// Melee reach measured from body edge to body edge. Attacked hits only when the centre
	/// distance minus both _radius values is at most this value.
	/// </summary>
	public float _attackRange = 1f;

	public float _matchScale = 1f;

	/// <summary>
	/// MoveToPoint picks dash speed and the dash animation for a player-side character in auto mode
	/// when the target is closer than this and more than one unit away.
	/// </summary>
	public float _dashDistance;

	public SecureInt _attack = new SecureInt();

	public SecureInt _defence = new SecureInt();

	public SecureInt _hp = new SecureInt();

	public SecureInt _maxHp = new SecureInt();

	public SecureFloat _runSpeed = new SecureFloat();

	public SecureFloat _dashSpeed = new SecureFloat();

	public bool _moveActive;

	public float _fxScale;

	public SecureInt _level = new SecureInt();

	public SecureFloat _attackGrade = new SecureFloat();

	public SecureInt _enchantRate = new SecureInt();

	public SecureInt _enchant = new SecureInt();

	public SecureInt _baseAttackRate = new SecureInt();

	/// <summary>
	/// Half-width of the random damage spread, in ten-thousandths. With 500, SetSkillDamage scales
	/// damage by a factor from 0.95 to 1.0499, because the integer Random.Range excludes its upper
	/// bound.
	/// </summary>
	public SecureInt _randomDamageRate = new SecureInt();

	/// <summary>
	/// Added to the critical bonuses and divided by 100 in GetCriticalRate. A value of 500 gives a
	/// rate of 5, which is compared against a roll from 1 to 99.
	/// </summary>
	public SecureInt _baseCriticalRate = new SecureInt();

	/// <summary>
	/// Added to the critical damage bonuses and divided by 10000 in GetCriticalDamage, so 15000
	/// multiplies a critical hit by 1.5.
	/// </summary>
	public SecureInt _baseCriticalDamage = new SecureInt();

	public SecureInt _hPRecover = new SecureInt();

	public SecureFloat _recoverTime = new SecureFloat();

	/// <summary>
	/// Body radius used in every edge-to-edge distance check. Start enlarges it by 0.1 after sizing
	/// the agent from it, so it ends 0.2 larger than the agent radius.
	/// </summary>
	public SecureFloat _radius = new SecureFloat();

	public SecureInt _attributeID = new SecureInt();

	public SecureInt _breakLevel = new SecureInt();

	/// <summary>
	/// State entered at the end of Start, unless the character is a town or quest object. It is set
	/// through SetDefaultState, which must run before Start to have any effect.
	/// </summary>
	protected CharacterStateType _defaultStateType;

	/// <summary>
	/// State component from _stateDic that ChangeState last executed. It stays null until the first
	/// ChangeState, and several methods read its StateType without a null check.
	/// </summary>
	public CharacterState _currentState;

	/// <summary>
	/// State that was current before the last ChangeState. On the very first change it is set to
	/// the new state itself.
	/// </summary>
	public CharacterState _prevState;

	/// <summary>
	/// The "Top" child found by CreateHpBar. It anchors the critical text, the evasion text and the
	/// exclamation mark, and stays null when no bar was made or the bone is missing.
	/// </summary>
	public GameObject _topBoneObj;

	public AttackType _attackType;

	public HpBarUI _barUI;

	public BossHpBar _bossHpBar;

	public bool _bAuto;

	public string _nickName = string.Empty;

	public bool _isPortal;

	public bool _isBoss;

	public bool _isMonster;

	public bool _isSummon;

	public bool _isHero;

	public bool _isTownObject;

	public bool _isTownPet;

	public bool _isPet;

	public bool _isGuardian;

	public bool _isQuestObject;

	public bool _isPortalSpecific;

	public bool _isAutoSkill;

	public int GuildQuestUID = -1;

	public bool IsGuildQuestMate = true;

	public SkillTableData[] _baseAttackSkillProproperty = new SkillTableData[2];

	/// <summary>
	/// Skill slots, kept parallel with _skillCoolTime. IsEnabledUseSkill requires a slot index to
	/// be valid in both lists.
	/// </summary>
	public List<SkillTableData> _skillProperty = new List<SkillTableData>();

	public List<SkillCoolTime> _skillCoolTime = new List<SkillCoolTime>();

	/// <summary>
	/// Cool time object and table row for the accessory skill. IsEnabledUseAccessorySkill needs
	/// both to be set.
	/// </summary>
	public SkillCoolTime _accessorySkillCoolTime;

	public SkillTableData _accessorySkillProperty;

	public ItemInfo AttributeInfo;

	/// <summary>
	/// Missiles registered through AddDamageMissile and RemoveDamageMissile. This class only counts
	/// them.
	/// </summary>
	private List<Missile> _damageMissileList = new List<Missile>();

	/// <summary>
	/// Buff components attached to this GameObject. Their summed option points drive move speed,
	/// attack speed, damage, critical hits and evasion; IsBuffOption tests whether any buff carries
	/// a given option type.
	/// </summary>
	public List<Buff> _buffList = new List<Buff>();

	/// <summary>
	/// Equipped items. GetItemOptionPoint adds each item's own options and the options of the items
	/// socketed in its Slot array.
	/// </summary>
	public List<ItemInfo> _itemList = new List<ItemInfo>();

	public List<int> _itemEnchantList = new List<int>();

	/// <summary>
	/// Prefix of every animation clip name and resource path. Awake takes the part of the
	/// GameObject name before the first underscore, so "Orc_01(Clone)" becomes "Orc".
	/// </summary>
	public string DataCode = string.Empty;

	public bool _isMoveAssure;

	/// <summary>
	/// Clips loaded at runtime by AddAniClip and PlayAnimation. OnDestroy clears this list and sets
	/// it to null.
	/// </summary>
	public List<AnimationClip> _anmationResList = new List<AnimationClip>();

	public bool _pvpMode;

	public int _pvpUID;

	public int PvpSummonHeroID;

	public bool IsGuildQuestMode;

	public int GuildSummonHeroID;

	public bool IsGuildPVPMode;

	public bool IsTranscriptBossMode;

	public bool IsTranscriptSummonHero;

	public int TranscriptBossUserID;

	public int TranscriptBossSummonHeroID;

	/// <summary>
	/// Agent radius saved by SetRush before it widens the radius to 1. EndRush restores it.
	/// </summary>
	private float _tempNavAgentRadius;

	/// <summary>
	/// One state component per CharacterStateType, filled in Awake. ChangeState looks up the new
	/// state here.
	/// </summary>
	private Dictionary<CharacterStateType, CharacterState> _stateDic;

	/// <summary>
	/// Full prefixed clip name that PlayAnimation last started.
	/// </summary>
	private string _playAnimationName;

	/// <summary>
	/// The "Hit" child found in Start and returned by GetHitBone.
	/// </summary>
	private GameObject _hitBone;

	/// <summary>
	/// Effects created by CharacterAddEffectOnTime, including null entries when instantiation
	/// fails. RemoveAllBuff detaches and destroys the non-null ones.
	/// </summary>
	private List<GameObject> _buffEffectList = new List<GameObject>();

	public string _damageSound;

	public bool _isFriendHero;

	/// <summary>
	/// Capsule radius recorded the first time SetColliderEnable finds this field at zero, before
	/// colliders on non-enemies are shrunk.
	/// </summary>
	private float _tempColliderRadius;

	public ItemTableData _setItem;

	/// <summary>
	/// Scratch state for SetSkillDamage, rebuilt on each call. This table maps each element option
	/// to a defence array of the attacker's attribute row; attrValue holds the resulting multiplier
	/// in ten-thousandths.
	/// </summary>
	private Hashtable attrHash;

	private int attrValue;

	/// <summary>
	/// Hero-side buff records shown in the battle buff tooltip. AddBuffList adds to this list
	/// without a null check, so it must exist before a hero receives a buff.
	/// </summary>
	public List<BuffStructInHero> BuffListWithHero;

	/// <summary>
	/// The setter can decline a change, and it stores something other than the value it was given
	/// in several cases. A summon is replaced by its owner, and quest objects end with no target in
	/// most paths.
	/// </summary>
	public Character _target
	{
		get
		{
			return this._realTarget;
		}
		set
		{
			// Unity's overloaded equality makes a destroyed component equal null, so this catches
			// calls on a destroyed character.
			if (this == null)
			{
				return;
			}
			// Because of these guards, clearing the target of a dead, inactive, stateless, hidden
			// or waiting character has no effect. Code that must clear it anyway writes
			// _realTarget.
			if (this.IsDead)
			{
				return;
			}
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			if (this._currentState == null)
			{
				return;
			}
			if (this._currentState != null && (this._currentState.StateType == CharacterStateType.eHide || this._currentState.StateType == CharacterStateType.eWait))
			{
				return;
			}
			// In joystick mode a quest object never keeps a target.
			if (GameOptionsUI.Instance.IsJoystick && this._isQuestObject)
			{
				this._realTarget = null;
				return;
			}
			// Friend heroes ignore portals. In adventure quests a summon may target a boss only
			// after the boss-appear sequence has played and finished.
			if (value != null)
			{
				if (this._isFriendHero && value._isPortal)
				{
					return;
				}
				if (BattleManager.Instance != null && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && this._isSummon && value._isBoss && QuestManager.Instance != null && (!QuestManager.Instance._isBossAppearPlay || (QuestManager.Instance._isBossAppearPlay && QuestManager.Instance._isBossAppearPlaing)))
				{
					return;
				}
			}
			// Guild quest bosses and guild PvP enemies refuse a friend hero as target, logging an
			// error.
			if (this._isBoss && value != null && this.IsGuildQuestMode && value._isFriendHero)
			{
				NativeDebug.LogError("find the friend hero");
				return;
			}
			if (this._isEnemy && value != null && this.IsGuildPVPMode && value._isFriendHero)
			{
				NativeDebug.LogError("find the friend hero");
				return;
			}
			// Targeting a summon redirects to the summon's owner. This returns before the group
			// broadcast, the agro timestamp and the exclamation mark below.
			if (value && value._isSummon)
			{
				this._realTarget = ((SummonCharacter)value)._owner;
				return;
			}
			// Outside PvP, each non-null target an enemy takes is shared with its group through
			// CharacterManager. In PvP, only enemy friend heroes broadcast, and they do so even
			// for null.
			if (this._isEnemy && value != null && !this._pvpMode)
			{
				CharacterManager.Instance.TargetBroadcastInGroup(this, value);
			}
			if (this._isEnemy && this._pvpMode && this._isFriendHero)
			{
				CharacterManager.Instance.TargetBroadcastInGroup(this, value);
			}
			// Quest objects get here after the broadcast and still end with no target.
			if (this._isQuestObject)
			{
				this._realTarget = null;
				return;
			}
			// The agro time restarts only on an actual change, so reassigning the same target does
			// not delay LateUpdate's re-check.
			if (this._realTarget != value)
			{
				this._agroStartTime = Time.realtimeSinceStartup;
			}
			// A monster shows its exclamation mark the first time it targets a non-enemy.
			if (this._isMonster && !this._bShowExclamationMark && value != null && !value._isEnemy)
			{
				this.AddExclamationMark();
			}
			// In PvP, a target change by the local player's character is sent to the arena server.
			// The rank list refreshes when the new target is not null.
			if (this._pvpMode && this == PlayerManager.Instance.GetPlayCharacter())
			{
				this._realTarget = value;
				PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_ChangeTarget();
				if (this._realTarget != null)
				{
					PvpArenaBattleUI.Instance.UpdateBattleRankList();
				}
			}
			else
			{
				this._realTarget = value;
			}
		}
	}

	public bool IsDead
	{
		get
		{
			return this._bDead;
		}
		set
		{
			this._bDead = value;
		}
	}

	/// <summary>
	/// Returns 0 when no agent exists, so distance checks that add it still work before Start.
	/// </summary>
	public float NavRadius
	{
		get
		{
			if (this._navAgent == null)
			{
				return 0f;
			}
			return this._navAgent.radius;
		}
	}

	/// <summary>
	/// Added to skill and attack reach in range checks. Start sets the agent's stopping distance to
	/// 0, and this returns 0 without an agent.
	/// </summary>
	public float NavStopDistance
	{
		get
		{
			if (this._navAgent == null)
			{
				return 0f;
			}
			return this._navAgent.stoppingDistance;
		}
	}

	public NavMeshAgent NavAgent
	{
		get
		{
			return this._navAgent;
		}
	}

	/// <summary>
	/// Runs before Start. It hides the child objects (except on portals) until a later ChangeState
	/// calls ShowObj, derives DataCode and attaches every state component. Flags such as _isPortal
	/// must already be set on the prefab to affect the hiding here.
	/// </summary>
	public virtual void Awake()
	{
		this.m_Transform = base.gameObject.transform;
		if (!this._isPortal)
		{
			this.HideObj();
		}
		this._anmationResList.Clear();
		base.gameObject.name = base.gameObject.name.Replace("(Clone)", string.Empty);
		// Split yields at least one element, so the first element is the name up to the first
		// underscore, or the whole name when there is none.
		string[] nameParts = base.gameObject.name.Split(new char[]
		{
			'_'
		});
		if (nameParts != null)
		{
			this.DataCode = nameParts[0];
		}
		else
		{
			this.DataCode = base.gameObject.name;
		}
		// A ChangeState to a type not added here leaves _currentState null.
		this._stateDic = new Dictionary<CharacterStateType, CharacterState>();
		this._stateDic.Add(CharacterStateType.eIdle, base.gameObject.AddComponent<CharacterIdleState>());
		this._stateDic.Add(CharacterStateType.eAttack, base.gameObject.AddComponent<CharacterAttackState>());
		this._stateDic.Add(CharacterStateType.eDamaged, base.gameObject.AddComponent<CharacterDamagedState>());
		this._stateDic.Add(CharacterStateType.eDead, base.gameObject.AddComponent<CharacterDeadState>());
		this._stateDic.Add(CharacterStateType.eHide, base.gameObject.AddComponent<CharacterHideState>());
		this._stateDic.Add(CharacterStateType.eShow, base.gameObject.AddComponent<CharacterShowState>());
		this._stateDic.Add(CharacterStateType.eSkill, base.gameObject.AddComponent<CharacterSkillState>());
		this._stateDic.Add(CharacterStateType.eNextPosition, base.gameObject.AddComponent<CharacterNextPositionState>());
		this._stateDic.Add(CharacterStateType.eMove, base.gameObject.AddComponent<CharacterMoveState>());
		this._stateDic.Add(CharacterStateType.eStun, base.gameObject.AddComponent<CharacterStunState>());
		this._stateDic.Add(CharacterStateType.eWait, base.gameObject.AddComponent<CharacterWaitState>());
		this._stateDic.Add(CharacterStateType.eKnockBack, base.gameObject.AddComponent<CharacterKnockBackState>());
		this._stateDic.Add(CharacterStateType.eMoveBack, base.gameObject.AddComponent<CharacterMoveBackState>());
		this._stateDic.Add(CharacterStateType.eTown, base.gameObject.AddComponent<CharacterTownState>());
		this._bIsUI = false;
		this._bDead = false;
		this._bAuto = false;
	}

	/// <summary>
	/// Order matters here. The agent must exist before the radius setup and SetMoveSpeed,
	/// CreateHpBar finds _topBoneObj, and the first ChangeState comes only after the agent,
	/// animation and collider are configured.
	/// </summary>
	public virtual void Start()
	{
		this.isHitShader = false;
		// Skinned renderers are cached once here. The hit flash swaps only these renderers'
		// materials, so renderers added later are not affected.
		this._skins = base.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		this._bDead = false;
		// Only portal enemies register with CharacterManager here.
		if (this._isPortal && this._isEnemy && CharacterManager.Instance)
		{
			CharacterManager.Instance.AddCharacter(this);
		}
		this._navAgent = base.gameObject.GetComponent<NavMeshAgent>();
		if (this._navAgent == null)
		{
			this._navAgent = base.gameObject.AddComponent<NavMeshAgent>();
		}
		this._navmeshObstacle = base.gameObject.GetComponent<NavMeshObstacle>();
		this._animation = base.gameObject.GetComponent<Animation>();
		// AlwaysAnimate keeps the legacy clips advancing while the character is off screen.
		this._animation.cullingType = AnimationCullingType.AlwaysAnimate;
		// Summons get no obstacle avoidance, and SetAvoidance keeps it that way.
		if (this._isSummon)
		{
			this._navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
		}
		else
		{
			this._navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		}
		// In Unity a lower avoidancePriority wins. Town and quest objects (1) outrank player-side
		// characters (50), which outrank enemies (99); town and quest agents also do not move or
		// turn their transforms.
		if (this._isTownObject)
		{
			this._navAgent.avoidancePriority = 1;
			this._navAgent.updatePosition = false;
			this._navAgent.updateRotation = false;
		}
		else if (this._isQuestObject)
		{
			this._navAgent.avoidancePriority = 1;
			this._navAgent.updatePosition = false;
			this._navAgent.updateRotation = false;
		}
		else if (this._isEnemy)
		{
			this._navAgent.avoidancePriority = 99;
		}
		else
		{
			this._navAgent.avoidancePriority = 50;
		}
		this._navAgent.angularSpeed = kMaxAngularSpeed;
		this._navAgent.stoppingDistance = 0f;
		// With _radius 0.5, the agent gets radius 0.4 and height 1.0, and _radius becomes 0.6 for
		// later distance checks.
		this._navAgent.radius = this._radius - 0.1f;
		this._navAgent.height = this._radius * 2f;
		this._radius += 0.1f;
		// The very high acceleration makes the agent reach its full speed at once.
		this._navAgent.acceleration = 10000f;
		this._navAgent.angularSpeed = kMaxAngularSpeed;
		// Carving cuts the quest object's footprint out of the nav mesh, so other agents path
		// around it.
		if (this._isQuestObject && this._navmeshObstacle)
		{
			this._navmeshObstacle.radius = this._navAgent.radius;
			this._navmeshObstacle.height = this._navAgent.height;
			this._navmeshObstacle.carving = true;
		}
		// Zero acceleration and zero turning keep town and quest objects from being driven by
		// their agents.
		if (this._isTownObject)
		{
			this._navAgent.acceleration = 0f;
			this._navAgent.angularSpeed = 0f;
		}
		else if (this._isQuestObject)
		{
			this._navAgent.acceleration = 0f;
			this._navAgent.angularSpeed = 0f;
		}
		this.SetMoveSpeed(this._runSpeed);
		// The GetComponent result is used without a check, so every character prefab needs a
		// CharacterAnimationEvent.
		CharacterAnimationEvent animationEvent = base.GetComponent<CharacterAnimationEvent>();
		animationEvent.SetCharacter(this);
		this.PlayAnimation("appear");
		this._hitBone = SystemUtil.FindChild(this.m_Transform, "Hit");
		// Only the PvP arena keeps a nickname set before Start. In every other mode it is cleared
		// here, and CreateHpBar clears it again for most modes.
		if (BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena)
		{
			this.CharacterNickname(string.Empty);
		}
		// Must come before anything that anchors text to _topBoneObj.
		this.CreateHpBar();
		// Bosses get a large HP bar under the quest UI in six battle modes. In any other mode
		// _bossHpBar stays null.
		if (this._isBoss)
		{
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
			{
				GameObject bossHpBar = LinkObjects.Instance.BossHpBar;
				bossHpBar = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, bossHpBar);
				this._bossHpBar = bossHpBar.GetComponent<BossHpBar>();
				this._bossHpBar.SetCharacter(this);
			}
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
			{
				GameObject bossHpBar2 = LinkObjects.Instance.BossHpBar;
				bossHpBar2 = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, bossHpBar2);
				this._bossHpBar = bossHpBar2.GetComponent<BossHpBar>();
				this._bossHpBar.SetCharacter(this);
			}
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
			{
				GameObject bossHpBar3 = LinkObjects.Instance.BossHpBar;
				bossHpBar3 = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, bossHpBar3);
				this._bossHpBar = bossHpBar3.GetComponent<BossHpBar>();
				this._bossHpBar.SetCharacter(this);
			}
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
			{
				GameObject bossHpBar4 = LinkObjects.Instance.BossHpBar;
				bossHpBar4 = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, bossHpBar4);
				this._bossHpBar = bossHpBar4.GetComponent<BossHpBar>();
				this._bossHpBar.SetCharacter(this);
			}
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
			{
				GameObject bossHpBar5 = LinkObjects.Instance.BossHpBar;
				bossHpBar5 = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, bossHpBar5);
				this._bossHpBar = bossHpBar5.GetComponent<BossHpBar>();
				this._bossHpBar.SetCharacter(this);
			}
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
			{
				GameObject bossHpBar6 = LinkObjects.Instance.BossHpBar;
				bossHpBar6 = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, bossHpBar6);
				this._bossHpBar = bossHpBar6.GetComponent<BossHpBar>();
				this._bossHpBar.SetCharacter(this);
			}
		}
		this.SetColliderEnable(true);
		// Town and quest objects start in the wait state. Other characters enter their default
		// state.
		if (this._isTownObject)
		{
			this.ChangeState(CharacterStateType.eWait);
		}
		else if (this._isQuestObject)
		{
			this.ChangeState(CharacterStateType.eWait);
		}
		else
		{
			this.ChangeState(this._defaultStateType);
		}
		// Scales the particle components in the character's own hierarchy by _fxScale.
		this.SetFxScale(base.gameObject);
		// Registers the die clip under its bare name.
		this.AddAniClip("die");
		// Enemies outside PvP team get one MonsterDirectionEffect, added only if they have none.
		if (this._isEnemy)
		{
			if (BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam)
			{
				if (base.gameObject.GetComponent<MonsterDirectionEffect>() == null)
				{
					MonsterDirectionEffect monsterDirectionEffect = base.gameObject.AddComponent<MonsterDirectionEffect>();
					if (monsterDirectionEffect != null)
					{
						monsterDirectionEffect.SetMonster(this);
					}
				}
			}
			// During the chaotic or running tutorial, enemies are parked in the wait state, which
			// also makes the _target setter ignore changes.
			if (TutorialUI.Instance != null)
			{
				if (TutorialUI.Instance.IsChaoticTutorial || TutorialUI.Instance.IsPlaying)
				{
					this.ChangeState(CharacterStateType.eWait);
				}
			}
		}
	}

	/// <summary>
	/// Summons, and any character during the scenario tutorial, leave their colliders alone. A
	/// capsule is toggled and, on non-enemies other than invasion bosses, shrunk to radius 0.1;
	/// with neither a capsule nor a box, only the prefab name is logged.
	/// </summary>
	public void SetColliderEnable(bool enable)
	{
		if (this._isSummon)
		{
			return;
		}
		if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
		{
			return;
		}
		CapsuleCollider capsuleCollider = base.gameObject.GetComponent<CapsuleCollider>();
		if (capsuleCollider == null)
		{
			BoxCollider boxCollider = base.gameObject.GetComponent<BoxCollider>();
			if (boxCollider == null)
			{
				NativeDebug.LogError("@@@@@@@@@@@@@Not Found Collider Prefab[" + base.gameObject.name + "]@@@@@@@@@@@");
			}
			else
			{
				boxCollider.enabled = enable;
				// A box collider on a non-enemy always ends up disabled, whatever value is passed.
				if (!this._isEnemy)
				{
					boxCollider.enabled = false;
				}
			}
		}
		else
		{
			// Records the original capsule radius once, while the field is still zero.
			if (this._tempColliderRadius == 0f)
			{
				this._tempColliderRadius = capsuleCollider.radius;
			}
			capsuleCollider.enabled = enable;
			if (!this._isEnemy && !this._isInvasionBoss)
			{
				capsuleCollider.radius = 0.1f;
			}
		}
	}

	public void CharacterNickname(string nickname)
	{
		this._nickName = nickname;
	}

	/// <summary>
	/// Creates the bar only once, when _barUI is null, and only for ordinary combatants: portals,
	/// summons, town pets, friend heroes, town objects and quest objects get none. The parent UI
	/// depends on the battle type, and a "Top" child is required; without it, only an error is
	/// logged.
	/// </summary>
	public void CreateHpBar()
	{
		if (this._barUI == null && !this._isPortal && !this._isSummon && !this._isTownPet && !this._isFriendHero && !this._isTownObject && !this._isQuestObject)
		{
			GameObject hpBarObj = null;
			if (LinkObjects.Instance.HPBarPanel != null)
			{
				this._topBoneObj = SystemUtil.FindChild(base.transform, "Top");
				if (this._topBoneObj == null)
				{
					NativeDebug.LogError("Not Found Top Bone : " + base.name);
				}
				else
				{
					// AdvQuest is tested in its own if. None of the else-if cases below matches
					// AdvQuest, so the bar made here survives.
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
					{
						hpBarObj = NGUITools.AddChild(AdvQuestUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
					{
						hpBarObj = NGUITools.AddChild(AdvQuestUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
					{
						hpBarObj = NGUITools.AddChild(PvpTeamUI.Instance.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
					{
						hpBarObj = NGUITools.AddChild(TownBattleUI.Instance._townBattleUIObj, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
					{
						hpBarObj = NGUITools.AddChild(PvpArenaBattleUI.Instance.gameObject, LinkObjects.Instance.HPBarPanel);
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
					{
						hpBarObj = NGUITools.AddChild(AdvQuestUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
					{
						hpBarObj = NGUITools.AddChild(AdvQuestUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
					{
						hpBarObj = NGUITools.AddChild(AdvQuestUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
					{
						hpBarObj = NGUITools.AddChild(AdvQuestUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss)
					{
						hpBarObj = NGUITools.AddChild(TranscriptBossBattleUI.Instance._questUIPanel.gameObject, LinkObjects.Instance.HPBarPanel);
						this._nickName = string.Empty;
					}
					// Any mode not listed above leaves hpBarObj null, so no bar is made.
					if (hpBarObj != null)
					{
						// The bar starts full. In the arena the nickname is shown with _pvpUID,
						// elsewhere with -1.
						hpBarObj.SetActive(true);
						this._barUI = hpBarObj.GetComponent<HpBarUI>();
						if (this._barUI != null)
						{
							this._barUI.SetPlayer(this);
							this._barUI.SetProgress(1f);
							if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
							{
								this._barUI.SetNickName(this._nickName, this._pvpUID);
							}
							else
							{
								this._barUI.SetNickName(this._nickName, -1);
							}
						}
					}
				}
			}
		}
	}

	public void SetDefaultState(CharacterStateType stateType)
	{
		this._defaultStateType = stateType;
	}

	public float _height
	{
		get
		{
			return this._navAgent.height;
		}
	}

	public void SetEnemy()
	{
		this._isEnemy = true;
	}

	public void SetUI(bool isUI)
	{
		this._bIsUI = isUI;
	}

	/// <summary>
	/// The agent speed is moveSpeed × (1 + rate), where rate sums the buff and item run-speed
	/// points in ten-thousandths. Buffs at 2000 plus items at 1000 give 0.3, so 4 becomes 5.2; a
	/// rate below -0.8 is clamped, kNOTMOVE forces -1 for a speed of 0, and nothing happens while
	/// inactive.
	/// </summary>
	public void SetMoveSpeed(float moveSpeed)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (this._isPortal)
		{
			this._navAgent.speed = 0f;
		}
		float speedRate = this.GetBuffOptionPoint(OptionTypeEnum.kRUN_SPEED_RATE) / 10000f;
		speedRate += this.GetItemOptionPoint(OptionTypeEnum.kRUN_SPEED_RATE) / 10000f;
		if (speedRate < -0.8f)
		{
			speedRate = -0.8f;
		}
		if (this.IsBuffOption(OptionTypeEnum.kNOTMOVE))
		{
			speedRate = -1f;
		}
		if (this._isEnemy)
		{
			this._navAgent.speed = moveSpeed + moveSpeed * speedRate;
		}
		else
		{
			this._navAgent.speed = moveSpeed + moveSpeed * speedRate;
		}
	}

	/// <summary>
	/// Takes a bare clip name and adds the DataCode prefix, as PlayAnimation does. Returns false
	/// when there is no Animation or no clip of that name.
	/// </summary>
	public bool IsPlayAnimation(string animationName)
	{
		if (!this._isTownObject && !this._isQuestObject)
		{
			animationName = string.Format("{0}_{1}", this.DataCode, animationName);
		}
		return !(this._animation == null) && !(this._animation.GetClip(animationName) == null) && this._animation.IsPlaying(animationName);
	}

	/// <summary>
	/// Unlike PlayAnimation, this looks up and registers the clip under its bare name. It loads
	/// only when no clip by that name exists, and records the load result in _anmationResList even
	/// when it is null.
	/// </summary>
	public void AddAniClip(string clipName)
	{
		if (this._animation == null)
		{
			this._animation = base.GetComponent<Animation>();
		}
		if (this._animation != null)
		{
			string path = string.Format("Resouces/Arts/Character/Animation/{0}/{1}_{2}", this.DataCode, this.DataCode, clipName);
			AnimationClip animationClip = this._animation.GetClip(clipName);
			if (animationClip == null)
			{
				animationClip = ResourceManager.Instance.RetrieveObject<AnimationClip>(path);
				this._anmationResList.Add(animationClip);
				if (animationClip != null)
				{
					this._animation.AddClip(animationClip, clipName);
				}
			}
		}
	}

	/// <summary>
	/// Clips are registered lazily: the first play of a name loads the clip from Resources, adds
	/// it, and sets its speed to the global AnimationSpeed note divided by 100. Attack clips also
	/// add the attack speed rate, so a note of 100 with a +2000 buff gives speed 1.2; a clip that
	/// cannot be loaded is skipped without playing.
	/// </summary>
	public void PlayAnimation(string animationName)
	{
		if (!this._isTownObject && !this._isQuestObject)
		{
			animationName = string.Format("{0}_{1}", this.DataCode, animationName);
		}
		if (this._animation == null)
		{
			this._animation = base.gameObject.GetComponent<Animation>();
		}
		if (this._animation != null)
		{
			// Assigns the clip even when it is null. The null check below decides whether to load
			// it.
			this._animation.clip = this._animation.GetClip(animationName);
			if (this._animation.clip == null)
			{
				string path = string.Format("Resources/Arts/Character/Animation/{0}/{1}", this.DataCode, animationName);
				AnimationClip animationClip = ResourceManager.Instance.RetrieveObject<AnimationClip>(path);
				if (animationClip != null)
				{
					this._anmationResList.Add(animationClip);
					this._animation.AddClip(animationClip, animationName);
					string attack1Name = string.Format("{0}_{1}", this.DataCode, "attack1");
					string attack2Name = string.Format("{0}_{1}", this.DataCode, "attack2");
					if (animationName.CompareTo(attack1Name) == 0 || animationName.CompareTo(attack2Name) == 0)
					{
						float attackSpeedRate = this.GetBuffOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000f;
						attackSpeedRate += this.GetItemOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000f;
						this._animation[animationName].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100f + attackSpeedRate;
					}
					else
					{
						this._animation[animationName].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100f;
					}
					this._animation.clip = this._animation.GetClip(animationName);
				}
			}
			// A clip that is already playing is left untouched, so repeated calls do not restart
			// it.
			if (this._animation.clip != null && !this._animation.IsPlaying(animationName))
			{
				this._playAnimationName = animationName;
				this._animation.Play(this._playAnimationName);
			}
		}
	}

	public void StopAnimation()
	{
		if (this._animation != null)
		{
			this._animation.Stop();
		}
	}

	/// <summary>
	/// Checks, in order: a blocking state (skill, wait, next position, stun, dead or knock back), a
	/// portal target, a slot index valid in both skill lists, a finished cool time, and range.
	/// _currentState must be set. A skill with Distance 0 is usable at any range, and summons skip
	/// the range test.
	/// </summary>
	public bool IsEnabledUseSkill(int skillIdx)
	{
		if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
		{
			if (this._currentState.StateType == CharacterStateType.eSkill || this._currentState.StateType == CharacterStateType.eWait || this._currentState.StateType == CharacterStateType.eNextPosition || this._currentState.StateType == CharacterStateType.eStun || this._currentState.StateType == CharacterStateType.eDead || this._currentState.StateType == CharacterStateType.eKnockBack)
			{
				return false;
			}
		}
		else if (this._currentState.StateType == CharacterStateType.eSkill || this._currentState.StateType == CharacterStateType.eWait || this._currentState.StateType == CharacterStateType.eNextPosition || this._currentState.StateType == CharacterStateType.eStun || this._currentState.StateType == CharacterStateType.eDead || this._currentState.StateType == CharacterStateType.eKnockBack)
		{
			return false;
		}
		if (this._target && this._target._isPortal)
		{
			return false;
		}
		if (skillIdx < 0 || this._skillProperty.Count <= skillIdx || this._skillCoolTime.Count <= skillIdx)
		{
			return false;
		}
		if (this._skillCoolTime[skillIdx]._waitCoolTime > 0f)
		{
			return false;
		}
		if (this._currentState && (this._currentState.StateType == CharacterStateType.eSkill || this._currentState.StateType == CharacterStateType.eNextPosition))
		{
			return false;
		}
		if (this._skillProperty[skillIdx].Distance == 0f)
		{
			return true;
		}
		// Range is measured edge to edge, plus the stopping distance. With Distance 3, centres 5
		// apart and radii 0.6 and 0.8, the gap is 3.6, which is more than 3, so the skill is
		// refused.
		if (!this._isSummon && this._target != null && this._skillProperty[skillIdx].Distance + this.NavStopDistance < Vector3.Distance(base.transform.localPosition, this._target.gameObject.transform.localPosition) - this._radius - this._target._radius)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The same gate for the accessory skill, using world positions and no stopping distance. Only
	/// accessory skills aimed at enemies need a target in range. Returns false when either
	/// accessory field is unset.
	/// </summary>
	public bool IsEnabledUseAccessorySkill()
	{
		if (this._accessorySkillProperty != null && this._accessorySkillCoolTime != null)
		{
			if (this._currentState.StateType == CharacterStateType.eSkill || this._currentState.StateType == CharacterStateType.eWait || this._currentState.StateType == CharacterStateType.eNextPosition || this._currentState.StateType == CharacterStateType.eStun || this._currentState.StateType == CharacterStateType.eDead || this._currentState.StateType == CharacterStateType.eKnockBack)
			{
				return false;
			}
			if (this._accessorySkillCoolTime._waitCoolTime > 0f)
			{
				return false;
			}
			if (this._currentState && (this._currentState.StateType == CharacterStateType.eSkill || this._currentState.StateType == CharacterStateType.eNextPosition))
			{
				return false;
			}
			if (this._accessorySkillProperty.Distance == 0f)
			{
				return true;
			}
			if (this._accessorySkillProperty.TargetType == SkillTargetType.kEnemmy && (this._target == null || (this._accessorySkillProperty.Distance > 0f && Vector3.Distance(this.m_Transform.position, this._target.transform.position) - this._radius - this._target._radius > this._accessorySkillProperty.Distance)))
			{
				return false;
			}
			if (this._target && this._target._isPortal)
			{
				return false;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the skill's effect directly through SkillEvent, with no state change, no animation
	/// and no cool time reset.
	/// </summary>
	public void UseSkillWithoutAnimation(SkillTableData data)
	{
		this.SkillEvent(data);
	}

	/// <summary>
	/// Resets the accessory cool time, then applies the effect at once. Does nothing when there is
	/// no cool time object.
	/// </summary>
	public void UseAccessorySkill()
	{
		if (this._accessorySkillCoolTime != null)
		{
			this._accessorySkillCoolTime.ResetCoolTime();
			this.SkillEvent(this._accessorySkillProperty);
		}
	}

	/// <summary>
	/// Rotates relative to the current rotation; it does not set an absolute angle.
	/// </summary>
	public void SetRotateY(float rot)
	{
		this.m_Transform.Rotate(new Vector3(0f, rot, 0f));
	}

	public float GetRotateY()
	{
		return this.m_Transform.rotation.y;
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// Returns false when there is no agent.
	/// </summary>
	public bool HasPath()
	{
		return this._navAgent && this._navAgent.hasPath;
	}

	/// <summary>
	/// Points the agent at its own position before stopping it. This happens only while movement is
	/// active and the agent is enabled on an active object.
	/// </summary>
	public void MoveStop()
	{
		if (base.gameObject != null && base.gameObject.activeInHierarchy)
		{
			if (this._navAgent)
			{
				if (this._navAgent.enabled)
				{
					if (this._moveActive)
					{
						this._navAgent.destination = this.m_Transform.position;
						this._navAgent.Stop();
					}
				}
			}
		}
	}

	/// <summary>
	/// Unity's null check covers a destroyed object. Only the object's own active flag is read, not
	/// its parents'.
	/// </summary>
	public bool IsActive()
	{
		return !(base.gameObject == null) && base.gameObject.activeSelf;
	}

	/// <summary>
	/// Sends the agent to movePos and chooses run or dash speed and animation. It does nothing when
	/// inactive, without an agent, while _moveActive is off, when already at movePos, or under
	/// kNOTMOVE. TestMain is consulted when it exists, otherwise Main; in both, holding the left
	/// button forces run speed.
	/// </summary>
	public void MoveToPoint(Vector3 movePos)
	{
		if (!this.IsActive() || !this._navAgent)
		{
			return;
		}
		if (!this._moveActive)
		{
			return;
		}
		// An existing path is stopped before the new destination is set.
		if (this._navAgent.hasPath)
		{
			this._navAgent.Stop();
		}
		if (movePos != this.m_Transform.localPosition)
		{
			if (this._navAgent.enabled)
			{
				if (this._navAgent.gameObject.activeSelf)
				{
					if (!this.IsBuffOption(OptionTypeEnum.kNOTMOVE))
					{
						this._navAgent.destination = movePos;
						if (TestMain.Instance)
						{
							if (this._isEnemy)
							{
								this.SetMoveSpeed(this._runSpeed);
								this.PlayAnimation("run");
							}
							else if (!TestMain.Instance.onLeftButtonDown && this._target != null && Vector3.Distance(this.m_Transform.localPosition, this._target.transform.localPosition) < this._dashDistance && Vector3.Distance(this.m_Transform.localPosition, this._target.transform.localPosition) > 1f && !this.IsPlayAnimation("dash"))
							{
								if (this._bAuto)
								{
									this.SetMoveSpeed(this._dashSpeed);
									this.PlayAnimation("dash");
								}
								else
								{
									this.SetMoveSpeed(this._runSpeed);
									this.PlayAnimation("run");
								}
							}
							else if (!this.IsPlayAnimation("dash") && !this.IsPlayAnimation("run"))
							{
								this.SetMoveSpeed(this._runSpeed);
								this.PlayAnimation("run");
							}
							if (TestMain.Instance.onLeftButtonDown)
							{
								this.SetMoveSpeed(this._runSpeed);
							}
						}
						else
						{
							// Enemies outside PvP always run. Player-side characters and PvP
							// enemies follow the dash rules.
							if (!this._isEnemy || this._pvpMode)
							{
								if (Main.Instance && !Main.Instance.onLeftButtonDown && this._target != null && Vector3.Distance(this.m_Transform.localPosition, this._target.transform.localPosition) < this._dashDistance && !this.IsPlayAnimation("dash"))
								{
									// In PvP, or within one unit of the target, the character runs
									// even when it is inside dash range.
									if (!this._pvpMode && Vector3.Distance(this.m_Transform.localPosition, this._target.transform.localPosition) > 1f)
									{
										if (this._bAuto)
										{
											this.SetMoveSpeed(this._dashSpeed);
											this.PlayAnimation("dash");
										}
										else
										{
											this.SetMoveSpeed(this._runSpeed);
											this.PlayAnimation("run");
										}
									}
									else
									{
										this.SetMoveSpeed(this._runSpeed);
										this.PlayAnimation("run");
									}
								}
								else if (this._animation != null && !this.IsPlayAnimation("dash") && !this.IsPlayAnimation("run"))
								{
									this.SetMoveSpeed(this._runSpeed);
									this.PlayAnimation("run");
								}
								if (Main.Instance && Main.Instance.onLeftButtonDown)
								{
									this.SetMoveSpeed(this._runSpeed);
								}
							}
							else
							{
								this.SetMoveSpeed(this._runSpeed);
								this.PlayAnimation("run");
							}
						}
						// Turns agent position and rotation updates back on. This undoes
						// NavMeshAgentStopMove, the knockback and assure moves, and the settings
						// Start applies to town objects.
						this._navAgent.updatePosition = true;
						this._navAgent.updateRotation = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Freezes the transform while the agent keeps simulating. MoveToPoint turns the updates back
	/// on.
	/// </summary>
	public void NavMeshAgentStopMove()
	{
		if (this._navAgent)
		{
			this._navAgent.updatePosition = false;
		}
	}

	/// <summary>
	/// Teleports with Warp, then clears the target through the setter, so the clear is ignored for
	/// a dead, hidden or waiting character.
	/// </summary>
	public void MoveSet(Vector3 pos)
	{
		if (this._navAgent == null)
		{
			this._navAgent = base.gameObject.GetComponent<NavMeshAgent>();
		}
		if (this._navAgent.hasPath)
		{
			this._navAgent.Stop();
		}
		this._navAgent.Warp(pos);
		this._target = null;
	}

	/// <summary>
	/// Destroys the HP bar objects this character created, empties the skill and buff lists, and
	/// hides the monster direction effect. The Buff components live on this GameObject and go with
	/// it.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (this._barUI != null && this._barUI.gameObject != null)
		{
			UnityEngine.Object.Destroy(this._barUI.gameObject);
			this._barUI = null;
		}
		if (this._bossHpBar != null)
		{
			UnityEngine.Object.Destroy(this._bossHpBar.gameObject);
			this._bossHpBar = null;
		}
		this._buffList.Clear();
		this._skillCoolTime.Clear();
		this._skillProperty.Clear();
		for (int i = 0; i < this._anmationResList.Count; i++)
		{
			this._anmationResList[i] = null;
		}
		this._anmationResList.Clear();
		this._anmationResList = null;
		MonsterDirectionEffect monsterDirectionEffect = base.gameObject.GetComponent<MonsterDirectionEffect>();
		if (monsterDirectionEffect != null)
		{
			monsterDirectionEffect.HideEffect();
		}
	}

	/// <summary>
	/// Per-frame upkeep, in a fixed order: a half-second fallback for the hit shader, HP bar
	/// visibility, taunt, auto-mode retargeting, the player's auto change check, the low-HP screen
	/// effect and the tutorial HP floor. All of it is skipped while inactive.
	/// </summary>
	private void LateUpdate()
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		// Every 0.5 s of real time, a hit flash still flagged is reset. This covers cases where
		// the 0.05 s restore coroutine was stopped or never started.
		if (Time.realtimeSinceStartup - this._lastUpdateTime > 0.5f)
		{
			this._lastUpdateTime = Time.realtimeSinceStartup;
			if (this.isHitShader)
			{
				this.ResetHitShader();
			}
		}
		// Keeps the bar's active state equal to the character's.
		if (this._barUI && base.gameObject.activeSelf != this._barUI.gameObject.activeSelf)
		{
			this._barUI.gameObject.SetActive(base.gameObject.activeSelf);
			if (this._barUI._progressBar)
			{
				this._barUI._progressBar.SetActive(base.gameObject.activeSelf);
			}
		}
		this.IsTauntAttack();
		// Applies to heroes in auto mode in five battle types. At most once a second, and not
		// within one second of the last target change, a target more than 7 units away is replaced
		// by CharacterManager's pick.
		if (BattleManager.Instance && this._target != null && this._isHero && ((BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && QuestManager.Instance.IsAuto) || (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle && TownBattleManager.Instance.IsAuto) || (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge && ChallengeBattleManager.Instance.IsAuto) || (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial && TrialBattleManager.Instance.IsAuto) || (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss && WorldBossBattleManager.Instance.IsAuto)) && Time.realtimeSinceStartup - this._agroCheckTime > 1f && Time.realtimeSinceStartup - this._agroStartTime > 1f)
		{
			this._agroCheckTime = Time.realtimeSinceStartup;
			if (Vector3.Distance(this.m_Transform.localPosition, this._target.gameObject.transform.localPosition) > 7f)
			{
				this._target = CharacterManager.Instance.GetFindAttackTarget(this);
			}
		}
		if (!this._isEnemy && BattleManager.Instance && (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss) && PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() == this)
		{
			PlayerManager.Instance.AutoChangeCheck();
		}
		this.lastShowDangerTimer += Time.deltaTime;
		// Outside PvP team, the player's character flashes the danger effect below 30% HP, at most
		// once a second. With maxHp 1000 this triggers under 300.
		if (!this._isEnemy && BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam && PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() == this && this._hp < this._maxHp * 0.3f && this.lastShowDangerTimer > 1f)
		{
			this.ShowCriticalScreenEffect();
			this.lastShowDangerTimer = 0f;
		}
		// During tutorials the player's HP is floored at 60%, so maxHp 1000 and hp 450 become 600.
		if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay) || (TutorialUI.Instance && TutorialUI.Instance._isAdvQuestPlay))
		{
			if (PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter() == this && PlayerManager.Instance.GetPlayCharacter()._hp < (float)this._maxHp * 0.6f)
			{
				PlayerManager.Instance.GetPlayCharacter()._hp = (int)((float)this._maxHp * 0.6f);
			}
		}
	}

	/// <summary>
	/// Reads _prevState before ChangeState overwrites it. A previous state other than hide or dead
	/// first passes through the show state, then is entered again.
	/// </summary>
	public void ChangePrevState()
	{
		if (this._prevState != null)
		{
			CharacterState prevState = this._prevState;
			if (this._prevState.StateType != CharacterStateType.eHide && this._prevState.StateType != CharacterStateType.eDead)
			{
				this.ChangeState(CharacterStateType.eShow);
			}
			this.ChangeState(prevState.StateType);
		}
	}

	/// <summary>
	/// Stops the current state, looks up and executes the new one, and records the old one in
	/// _prevState. Entering dead while already dead is ignored, so death runs once; entering hide
	/// also hides the monster direction effect.
	/// </summary>
	public void ChangeState(CharacterStateType stateType)
	{
		if (stateType == CharacterStateType.eHide && base.gameObject.activeSelf)
		{
			MonsterDirectionEffect monsterDirectionEffect = base.gameObject.GetComponent<MonsterDirectionEffect>();
			if (monsterDirectionEffect != null)
			{
				monsterDirectionEffect.HideEffect();
			}
		}
		if (stateType != CharacterStateType.eHide || stateType != CharacterStateType.eDead)
		{
			this.ShowObj();
		}
		if (stateType == CharacterStateType.eDead && this._currentState != null && this._currentState.StateType == CharacterStateType.eDead)
		{
			return;
		}
		this._prevState = this._currentState;
		if (this._currentState != null)
		{
			this._currentState.StateStop();
		}
		if (this._stateDic != null)
		{
			// TryGetValue writes null on a miss, so an unregistered type leaves no current state.
			this._stateDic.TryGetValue(stateType, out this._currentState);
		}
		// On the very first transition, the previous state is set to the new one.
		if (this._prevState == null)
		{
			this._prevState = this._currentState;
		}
		if (this._currentState != null)
		{
			this._currentState.Execute();
		}
	}

	/// <summary>
	/// In adventure quests and town battles, clicking an enemy makes it the player's target, shows
	/// the targeting effect and stops the player. Clicks are ignored while an adventure boss is
	/// appearing.
	/// </summary>
	private void OnMouseDown()
	{
		if (this._isEnemy)
		{
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && QuestManager.Instance.GetQuestState() == QuestState.kBossAppear)
			{
				return;
			}
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
			{
				this.CharacterAddEffectOnTop(EffectID.kTargeting, true);
				if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
				{
					PlayerManager.Instance.GetPlayCharacter().MoveStop();
					PlayerManager.Instance.GetPlayCharacter()._target = this;
				}
			}
			else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena && this._currentState != null && this._currentState.StateType != CharacterStateType.eDead && !this.IsDead)
			{
				if (this._isFriendHero && this._isEnemy)
				{
					return;
				}
				this.CharacterAddEffectOnTop(EffectID.kTargeting, true);
				if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
				{
					PlayerManager.Instance.GetPlayCharacter().MoveStop();
				}
				// In the PvP arena a click works in two steps. The first click marks the matching
				// rank row as selected, a click on a row already selected makes this character the
				// player's target, and every other row is deselected.
				for (int i = 0; i < PvpArenaBattleUI.Instance._arenaBattleRankList.Length; i++)
				{
					if (PvpArenaBattleUI.Instance._arenaBattleRankList[i]._userUID == this._pvpUID && PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter()._pvpUID != this._pvpUID)
					{
						if (PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget)
						{
							PlayerManager.Instance.GetPlayCharacter()._target = this;
						}
						else
						{
							PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget = true;
							PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.SetActive(true);
						}
					}
					else
					{
						PvpArenaBattleUI.Instance._arenaBattleRankList[i].IsTarget = false;
						PvpArenaBattleUI.Instance._arenaBattleRankList[i]._selectedBG.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns the effect for effectID and plays its sound. With the table's bone found, attach
	/// parents the effect to that bone; otherwise the effect is placed at the bone in world space
	/// with the agent's rotation. Without the bone, an attached effect is parented to the
	/// character's parent and an error is logged. Returns null when the table entry, agent or
	/// prefab is missing.
	/// </summary>
	public GameObject CharacterAddEffect(EffectID effectID, bool attach)
	{
		EffectInfo effectInfo = EffectInfoTable.GetPropertyFromEffectID(effectID);
		if (this._navAgent == null)
		{
			this._navAgent = base.gameObject.GetComponent<NavMeshAgent>();
		}
		if (effectInfo != null && this._navAgent != null)
		{
			if (!string.IsNullOrEmpty(effectInfo.EffectSound))
			{
				SoundManager.Instance.PlaySound(effectInfo.EffectSound);
			}
			GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(effectInfo.PrefabPath);
			if (prefab != null)
			{
				GameObject effect = null;
				GameObject boneObj = SystemUtil.FindChild(base.transform, effectInfo.Bone);
				Vector3 position = new Vector3(0f, 0f, 0f);
				if (boneObj != null)
				{
					if (attach)
					{
						effect = NGUITools.AddChild(boneObj, prefab);
					}
					else
					{
						effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
						position = boneObj.transform.position;
					}
				}
				else
				{
					effect = (UnityEngine.Object.Instantiate(prefab) as GameObject);
					if (attach)
					{
						effect.transform.parent = base.transform.parent;
						position = this.m_Transform.localPosition;
					}
					else
					{
						position = this.m_Transform.position;
					}
					NativeDebug.LogError("Add Effect Not Found Attach Bone : " + effectInfo.Bone);
				}
				Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
				if (effect != null && !attach)
				{
					effect.transform.position = position;
					effect.transform.eulerAngles = eulerAngles;
				}
				this.SetFxScale(effect);
				return effect;
			}
			NativeDebug.LogError("Effect Prefab Not Found Path : " + effectInfo.PrefabPath);
		}
		return null;
	}

	/// <summary>
	/// Multiplies particle sizes, velocities and forces in place by _fxScale, so applying it twice
	/// to the same object compounds. With _fxScale 2, a startSize of 0.5 becomes 1; a zero scale
	/// collapses them. Portals are skipped.
	/// </summary>
	private void SetFxScale(GameObject effectObj)
	{
		if (this._isPortal)
		{
			return;
		}
		float fxScale = this._fxScale;
		ParticleEmitter[] particleEmitters = effectObj.GetComponentsInChildren<ParticleEmitter>();
		foreach (ParticleEmitter particleEmitter in particleEmitters)
		{
			particleEmitter.minSize *= fxScale;
			particleEmitter.maxSize *= fxScale;
			particleEmitter.worldVelocity *= fxScale;
			particleEmitter.localVelocity *= fxScale;
			particleEmitter.rndVelocity *= fxScale;
			particleEmitter.emitterVelocityScale *= fxScale;
		}
		ParticleAnimator[] particleAnimators = effectObj.GetComponentsInChildren<ParticleAnimator>();
		foreach (ParticleAnimator particleAnimator in particleAnimators)
		{
			particleAnimator.sizeGrow *= fxScale;
			particleAnimator.force *= fxScale;
			particleAnimator.rndForce *= fxScale;
		}
		ParticleRenderer[] particleRenderers = effectObj.GetComponentsInChildren<ParticleRenderer>();
		foreach (ParticleRenderer particleRenderer in particleRenderers)
		{
			particleRenderer.lengthScale *= fxScale;
			particleRenderer.velocityScale *= fxScale;
			particleRenderer.maxPartileSize *= fxScale;
			particleRenderer.maxParticleSize *= fxScale;
		}
		ParticleSystem[] particleSystems = effectObj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.startSize *= fxScale;
		}
	}

	/// <summary>
	/// Works like CharacterAddEffect, except that a non-attached effect is then pushed toward the
	/// main camera by 1.5 times the agent radius, which is 0.6 units for radius 0.4. Here the
	/// prefab is loaded before the agent is checked.
	/// </summary>
	public GameObject CharacterAddEffectOnTop(EffectID effectID, bool attach)
	{
		EffectInfo effectInfo = EffectInfoTable.GetPropertyFromEffectID(effectID);
		if (effectInfo != null)
		{
			GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(effectInfo.PrefabPath);
			if (this._navAgent == null)
			{
				this._navAgent = base.gameObject.GetComponent<NavMeshAgent>();
			}
			if (prefab != null && this._navAgent != null)
			{
				if (!string.IsNullOrEmpty(effectInfo.EffectSound))
				{
					SoundManager.Instance.PlaySound(effectInfo.EffectSound);
				}
				GameObject effect = null;
				GameObject boneObj = SystemUtil.FindChild(base.transform, effectInfo.Bone);
				Vector3 position = new Vector3(this._navAgent.transform.position.x, this._navAgent.transform.position.y + this._navAgent.height / 2f, this._navAgent.transform.position.z);
				if (boneObj != null)
				{
					if (attach)
					{
						effect = NGUITools.AddChild(boneObj, prefab);
					}
					else
					{
						effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
						position = boneObj.transform.position;
					}
				}
				else
				{
					effect = (UnityEngine.Object.Instantiate(prefab) as GameObject);
					NativeDebug.LogError("Add Effect Not Found Attach Bone : " + effectInfo.Bone);
					if (attach)
					{
						effect.transform.parent = base.transform.parent;
						position = this.m_Transform.localPosition;
					}
					else
					{
						position = this.m_Transform.position;
					}
				}
				Vector3 normalized = (Camera.main.transform.position - this.m_Transform.position).normalized;
				position += normalized * (this._navAgent.radius * 1.5f);
				Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
				if (effect != null && !attach)
				{
					effect.transform.position = position;
					effect.transform.eulerAngles = eulerAngles;
				}
				this.SetFxScale(effect);
				return effect;
			}
		}
		return null;
	}

	/// <summary>
	/// Timed variant: the effect gets a DestroyTimer with the given frame count and is tracked in
	/// _buffEffectList, so RemoveAllBuff can remove it early. It does not fetch a missing agent and
	/// does nothing without one.
	/// </summary>
	public void CharacterAddEffectOnTime(EffectID effectID, bool attach, int frame)
	{
		EffectInfo effectInfo = EffectInfoTable.GetPropertyFromEffectID(effectID);
		if (effectInfo != null && this._navAgent != null)
		{
			if (!string.IsNullOrEmpty(effectInfo.EffectSound))
			{
				SoundManager.Instance.PlaySound(effectInfo.EffectSound);
			}
			GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(effectInfo.PrefabPath);
			if (prefab != null)
			{
				// Sets the name on the loaded prefab object itself, before instantiation.
				prefab.name = effectID.ToString();
				GameObject effect = null;
				GameObject boneObj = SystemUtil.FindChild(base.transform, effectInfo.Bone);
				Vector3 position = new Vector3(0f, 0f, 0f);
				if (boneObj != null)
				{
					if (attach)
					{
						effect = NGUITools.AddChild(boneObj, prefab);
					}
					else
					{
						effect = UnityEngine.Object.Instantiate(prefab) as GameObject;
						position = boneObj.transform.position;
					}
				}
				else
				{
					effect = (UnityEngine.Object.Instantiate(prefab) as GameObject);
					if (attach)
					{
						if (effect != null)
						{
							effect.transform.parent = base.transform.parent;
						}
						position = this.m_Transform.localPosition;
					}
					else
					{
						position = this.m_Transform.position;
					}
					NativeDebug.LogError("Add Effect Not Found Attach Bone : " + effectInfo.Bone);
				}
				Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
				if (effect != null && !attach)
				{
					effect.transform.position = position;
					effect.transform.eulerAngles = eulerAngles;
				}
				this._buffEffectList.Add(effect);
				if (effect != null)
				{
					DestroyTimer destroyTimer = effect.AddComponent<DestroyTimer>();
					if (destroyTimer != null)
					{
						destroyTimer.LengthFrame = frame;
						destroyTimer.DestroyThisWithoutShow();
					}
				}
				if (effect != null)
				{
					this.SetFxScale(effect);
				}
			}
			else
			{
				NativeDebug.LogError("Effect Prefab Not Found Path : " + effectInfo.PrefabPath);
			}
		}
	}

	/// <summary>
	/// Resolves one base attack hit, only while in the attack state with a target. The skill is the
	/// base attack at the attack state's current index. Missile skills spawn the projectile at the
	/// "Shot" child, or 4.5 units above a town object, and the projectile delivers the hit.
	/// Otherwise the target takes Damage only within _attackRange, edge to edge.
	/// </summary>
	public void Attacked()
	{
		if (this._target != null && this._currentState && this._currentState.StateType == CharacterStateType.eAttack)
		{
			CharacterAttackState characterAttackState = (CharacterAttackState)this._currentState;
			int currectBaseAttackIdx = characterAttackState.GetCurrectBaseAttackIdx();
			SkillTableData skillTableData = this._baseAttackSkillProproperty[currectBaseAttackIdx];
			SkillTargetType targetType = skillTableData.TargetType;
			// Self and party skills aim at this character for the hit. This goes through the
			// setter, whose guards can refuse it.
			if (targetType == SkillTargetType.kOwner || targetType == SkillTargetType.kParty)
			{
				if (this._target != null)
				{
					this._saveTarget = this._target;
				}
				this._target = this;
			}
			if (skillTableData.MissileType != MissileTypeEnum.kNone)
			{
				string path = "Resources/Arts/Effect/fx_Projectile/" + skillTableData.MissileEffectCode;
				GameObject missilePrefab = ResourceManager.Instance.RetrieveObject<GameObject>(path);
				if (missilePrefab != null)
				{
					GameObject missileObj = UnityEngine.Object.Instantiate(missilePrefab) as GameObject;
					GameObject shotBone = SystemUtil.FindChild(base.transform, "Shot");
					Vector3 position = new Vector3(0f, 0f, 0f);
					if (shotBone != null)
					{
						position = shotBone.transform.position;
					}
					else
					{
						position = this.m_Transform.position;
					}
					if (this._isTownObject)
					{
						position = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y + 4.5f, base.gameObject.transform.position.z);
					}
					Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
					missileObj.transform.position = position;
					missileObj.transform.eulerAngles = eulerAngles;
					Missile missile = missileObj.GetComponent<Missile>();
					missile.Fire(this, this._target, skillTableData);
				}
				else
				{
					NativeDebug.LogError("Effect Prefab Not Found Path : " + path);
				}
			}
			else if (Vector3.Distance(this.m_Transform.position, this._target.transform.position) - this._radius - this._target._radius <= this._attackRange)
			{
				this._target.Damage(this, 0, skillTableData);
			}
			// When the target still equals the saved one, for example because the setter refused
			// the swap, it is cleared rather than restored.
			if (this._saveTarget != null)
			{
				if (this._saveTarget == this._target)
				{
					this._target = null;
				}
				else
				{
					this._target = this._saveTarget;
				}
				this._saveTarget = null;
			}
		}
	}

	/// <summary>
	/// Applies the first skill whose AnimationNumber matches. With no match, null is passed on, and
	/// SkillEvent ignores it.
	/// </summary>
	public void SkillAttackedEvent(int skillNumber)
	{
		SkillTableData skill = null;
		for (int i = 0; i < this._skillProperty.Count; i++)
		{
			if (this._skillProperty[i].AnimationNumber == skillNumber)
			{
				skill = this._skillProperty[i];
				break;
			}
		}
		this.SkillEvent(skill);
	}

	/// <summary>
	/// Applies a skill's effect at its hit moment. Summon skills spawn a SummonCharacter, and
	/// knockback or debuff skills aimed at the owner strike nearby opponents directly. Any other
	/// skill needs a target; support skills aimed at self or party take this character as target.
	/// Then one or more missiles are fired, or Damage is called on the target at once.
	/// </summary>
	public void SkillEvent(SkillTableData skill)
	{
		if (skill == null)
		{
			return;
		}
		if (skill.SkillType == SkillType.kSummon)
		{
			// Summoning clears the target first.
			this._target = null;
			int summonID = 0;
			// The summon ID comes from option 1 when that option is kSUMMON; otherwise ID 0 is
			// looked up, and option 2 is tried on a miss.
			if (skill.OptionType_1 == OptionTypeEnum.kSUMMON)
			{
				summonID = skill.OptionPoint_1;
			}
			SummonTableData summonData = Table<SummonTableData>.GetProperty(summonID);
			if (summonData == null)
			{
				if (skill.OptionType_2 == OptionTypeEnum.kSUMMON)
				{
					summonID = skill.OptionPoint_2;
				}
				summonData = Table<SummonTableData>.GetProperty(summonID);
				if (summonData == null)
				{
					NativeDebug.LogError("Not Found SummonCharacter ID");
				}
			}
			// Reached even when both lookups failed and only the error was logged, in which case
			// summonData is null here.
			string path = ResourceManager.CharacterPath() + summonData.DataCode;
			GameObject summonObj = ResourceManager.Instance.RetrieveObject<GameObject>(path);
			if (summonObj != null)
			{
				GameObject boneObj = SystemUtil.FindChild(base.transform, summonData.AttachBoneName);
				if (boneObj != null)
				{
					// AttachType true parents the summon to the bone, or to the character when the
					// bone is missing; false spawns it free at that pose.
					if (summonData.AttachType)
					{
						summonObj = NGUITools.AddChild(boneObj, summonObj);
					}
					else
					{
						summonObj = (UnityEngine.Object.Instantiate(summonObj, boneObj.transform.position, boneObj.transform.rotation) as GameObject);
					}
				}
				else
				{
					if (summonData.AttachType)
					{
						summonObj = NGUITools.AddChild(base.gameObject, summonObj);
					}
					else
					{
						summonObj = (UnityEngine.Object.Instantiate(summonObj, this.m_Transform.position, this.m_Transform.rotation) as GameObject);
					}
					Debug.Log("SummonCharacter Bone Not Found");
				}
				SummonCharacter summonCharacter = summonObj.AddComponent<SummonCharacter>();
				summonCharacter.LoadSummon(this, summonID);
				CharacterManager.Instance.AddCharacter(summonCharacter);
			}
			return;
		}
		if (skill.SkillType == SkillType.kKnockBack || skill.SkillType == SkillType.kDeBuff)
		{
			if (skill.TargetType == SkillTargetType.kOwner)
			{
				// Owner-centred area. Up to TargetNo living, non-portal opponents within Range of
				// this character take Damage with this skill, in CharacterManager's order.
				List<Character> characters = CharacterManager.Instance.GetCharacters();
				int hitCount = 0;
				Vector3 position = this.m_Transform.position;
				for (int i = 0; i < characters.Count; i++)
				{
					if (characters[i] == null)
					{
						continue;
					}
					if (characters[i]._isPortal || characters[i].IsDead)
					{
						continue;
					}
					// The count is checked before each hit, so TargetNo 0 hits nobody.
					if (hitCount >= skill.TargetNo)
					{
						break;
					}
					if (!(characters[i] == this))
					{
						if (characters[i] != this && characters[i]._isEnemy != this._isEnemy && Vector3.Distance(position, characters[i].transform.position) < skill.Range)
						{
							characters[i].Damage(this, 0, skill);
							hitCount++;
						}
					}
				}
				return;
			}
		}
		// Without a target, heal, heal-attack, buff and kAutotoPeople skills on self or party aim
		// at this character instead. kLowHPRecoverHp is not in this list.
		if (this._target == null)
		{
			SkillTargetType targetType = skill.TargetType;
			if (targetType == SkillTargetType.kOwner || targetType == SkillTargetType.kParty)
			{
				if (skill.SkillType == SkillType.kHeal || skill.SkillType == SkillType.kHealAttack || skill.SkillType == SkillType.kBuff || skill.SkillType == SkillType.kAutotoPeople)
				{
					if (this._target != null)
					{
						this._saveTarget = this._target;
					}
					this._target = this;
				}
			}
		}
		if (this._target != null)
		{
			SkillTargetType targetType2 = skill.TargetType;
			// With a target, support types, including kLowHPRecoverHp, are turned onto this
			// character. Damage then spreads party skills to the allies.
			if (targetType2 == SkillTargetType.kOwner || targetType2 == SkillTargetType.kParty)
			{
				if (skill.SkillType == SkillType.kHeal || skill.SkillType == SkillType.kBuff || skill.SkillType == SkillType.kHealAttack || skill.SkillType == SkillType.kAutotoPeople || skill.SkillType == SkillType.kLowHPRecoverHp)
				{
					if (this._target != null)
					{
						this._saveTarget = this._target;
					}
					this._target = this;
				}
			}
			if (skill.MissileType != MissileTypeEnum.kNone)
			{
				// Multi-shot fires one missile from the "Shot" child and one more from each of its
				// children, so three children give four missiles.
				if (skill.MissileType == MissileTypeEnum.kMultiShot)
				{
					string path = "Resources/Arts/Effect/fx_Projectile/" + skill.MissileEffectCode;
					GameObject missilePrefab = ResourceManager.Instance.RetrieveObject<GameObject>(path);
					if (missilePrefab != null)
					{
						GameObject missileObj = UnityEngine.Object.Instantiate(missilePrefab) as GameObject;
						GameObject shotBone = SystemUtil.FindChild(base.transform, "Shot");
						Vector3 shotPosition = new Vector3(0f, 0f, 0f);
						if (shotBone != null)
						{
							shotPosition = shotBone.transform.position;
						}
						else
						{
							shotPosition = this.m_Transform.position;
							NativeDebug.LogError("Add Effect Not Found Attach Bone : Hit");
						}
						if (this._isTownObject)
						{
							shotPosition = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y + 4.5f, base.gameObject.transform.position.z);
						}
						Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
						missileObj.transform.position = shotPosition;
						missileObj.transform.eulerAngles = eulerAngles;
						Missile missile = missileObj.GetComponent<Missile>();
						missile.Fire(this, this._target, skill);
					}
					else
					{
						NativeDebug.LogError("Effect Prefab Not Found Path : " + path);
					}
					GameObject multiShotBone = SystemUtil.FindChild(base.transform, "Shot");
					if (multiShotBone)
					{
						for (int j = 0; j < multiShotBone.transform.childCount; j++)
						{
							path = "Resources/Arts/Effect/fx_Projectile/" + skill.MissileEffectCode;
							missilePrefab = ResourceManager.Instance.RetrieveObject<GameObject>(path);
							if (missilePrefab != null)
							{
								GameObject missileObj = UnityEngine.Object.Instantiate(missilePrefab) as GameObject;
								Transform child = multiShotBone.transform.GetChild(j);
								Vector3 shotPosition = new Vector3(0f, 0f, 0f);
								if (child != null)
								{
									shotPosition = child.position;
								}
								else
								{
									shotPosition = this.m_Transform.position;
									NativeDebug.LogError("Add Effect Not Found Attach Bone : Hit");
								}
								if (this._isTownObject)
								{
									shotPosition = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y + 4.5f, base.gameObject.transform.position.z);
								}
								Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
								missileObj.transform.position = shotPosition;
								missileObj.transform.eulerAngles = eulerAngles;
								Missile missile = missileObj.GetComponent<Missile>();
								missile.Fire(this, this._target, skill);
							}
							else
							{
								NativeDebug.LogError("Effect Prefab Not Found Path : " + path);
							}
						}
					}
				}
				else
				{
					string path = "Resources/Arts/Effect/fx_Projectile/" + skill.MissileEffectCode;
					GameObject missilePrefab = ResourceManager.Instance.RetrieveObject<GameObject>(path);
					if (missilePrefab != null)
					{
						GameObject missileObj = UnityEngine.Object.Instantiate(missilePrefab) as GameObject;
						GameObject shotBone = SystemUtil.FindChild(base.transform, "Shot");
						Vector3 shotPosition = new Vector3(0f, 0f, 0f);
						if (shotBone != null)
						{
							shotPosition = shotBone.transform.position;
						}
						else
						{
							shotPosition = this.m_Transform.position;
							NativeDebug.LogError("Add Effect Not Found Attach Bone : Hit");
						}
						if (this._isTownObject)
						{
							shotPosition = new Vector3(base.gameObject.transform.position.x, base.gameObject.transform.position.y + 4.5f, base.gameObject.transform.position.z);
						}
						Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
						missileObj.transform.position = shotPosition;
						missileObj.transform.eulerAngles = eulerAngles;
						Missile missile = missileObj.GetComponent<Missile>();
						missile.Fire(this, this._target, skill);
					}
					else
					{
						NativeDebug.LogError("Effect Prefab Not Found Path : " + path);
					}
				}
			}
			else
			{
				this._target.Damage(this, 0, skill);
			}
			if (this._saveTarget != null)
			{
				if (this._saveTarget == this._target)
				{
					this._target = null;
				}
				else
				{
					this._target = this._saveTarget;
				}
				this._saveTarget = null;
			}
		}
	}

	/// <summary>
	/// The buff sums run over every buff; an empty list gives 0. Point values are in
	/// ten-thousandths where callers divide by 10000.
	/// </summary>
	public float GetBuffOptionPoint(OptionTypeEnum optionType)
	{
		float optionPoint = 0f;
		for (int i = 0; i < this._buffList.Count; i++)
		{
			optionPoint += this._buffList[i].GetOptionPointWithType(optionType);
		}
		return optionPoint;
	}

	public float GetBuffDamageRate(OptionTypeEnum optionType)
	{
		float damageRate = 0f;
		for (int i = 0; i < this._buffList.Count; i++)
		{
			damageRate += this._buffList[i].GetDamageRateWithType(optionType);
		}
		return damageRate;
	}

	public float GetBuffDamagePlus(OptionTypeEnum optionType)
	{
		float damagePlus = 0f;
		for (int i = 0; i < this._buffList.Count; i++)
		{
			damagePlus += this._buffList[i].GetDamagePlusWithType(optionType);
		}
		return damagePlus;
	}

	/// <summary>
	/// Sums one option over the equipment. Each item's own matching options count with its enchant,
	/// and matching options of items socketed in its Slot array count with enchant 0; the item's
	/// own table row converts both. Slot entries of 0 or less are empty.
	/// </summary>
	public float GetItemOptionPoint(OptionTypeEnum optionType)
	{
		float optionPoint = 0f;
		for (int i = 0; i < this._itemList.Count; i++)
		{
			for (int j = 0; j < this._itemList[i].optiontype.Length; j++)
			{
				if ((int)optionType == this._itemList[i].optiontype[j])
				{
					optionPoint += this._itemList[i].tableData.GetOptionPointWithType(optionType, this._itemList[i].optionvalue[j], this._itemList[i].enchant);
				}
			}
			for (int k = 0; k < this._itemList[i].Slot.Length; k++)
			{
				if (this._itemList[i].Slot[k] > 0)
				{
					ItemTableData slotItem = ItemTable.GetProperty(this._itemList[i].Slot[k]);
					for (int l = 0; l < slotItem.OptionType.Length; l++)
					{
						if (slotItem.OptionType[l] == optionType)
						{
							optionPoint += this._itemList[i].tableData.GetOptionPointWithType(optionType, slotItem.OptionPoint[l], 0);
						}
					}
				}
			}
		}
		return optionPoint;
	}

	/// <summary>
	/// True if any buff carries the option in either of its two slots, whatever its point value.
	/// </summary>
	public bool IsBuffOption(OptionTypeEnum optionType)
	{
		for (int i = 0; i < this._buffList.Count; i++)
		{
			if (this._buffList[i]._optionType_1 == optionType)
			{
				return true;
			}
			if (this._buffList[i]._optionType_2 == optionType)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Adds a Buff component that copies the skill's options, damage rate and plus, lifetime
	/// (SupportTime) and ID, tagged with uid so the hero record can be matched on removal. Attack
	/// speed buffs refresh clip speed at once, taunt buffs set tauntRange from the skill's Range,
	/// and heroes also get a BuffStructInHero record.
	/// </summary>
	public void AddBuff(SkillTableData skill, string uid = "")
	{
		Buff buff = base.gameObject.AddComponent<Buff>();
		buff._owner = this;
		buff._optionType_1 = skill.OptionType_1;
		buff._optionType_2 = skill.OptionType_2;
		buff._optionPoint_1 = skill.OptionPoint_1;
		buff._optionPoint_2 = skill.OptionPoint_2;
		buff.DamageRate = skill.DamageRate;
		buff.DamagePlus = skill.DamagePlus;
		buff._lifeTime = skill.SupportTime;
		buff.SkillID = skill.ID;
		buff.BuffUID = uid;
		this._buffList.Add(buff);
		if (buff._optionType_1 == OptionTypeEnum.kATTACK_SPEED_RATE || buff._optionType_2 == OptionTypeEnum.kATTACK_SPEED_RATE || buff._optionType_1 == OptionTypeEnum.kHP_RATE_ATK_SPPED || buff._optionType_2 == OptionTypeEnum.kHP_RATE_ATK_SPPED)
		{
			this.SetAttackSpeed();
		}
		if (buff._optionType_1 == OptionTypeEnum.kTaunt || buff._optionType_2 == OptionTypeEnum.kTaunt)
		{
			this.tauntRange = skill.Range;
			NativeDebug.LogError("set the range  + " + this.tauntRange);
		}
		// Re-evaluates taunt immediately instead of waiting for the next LateUpdate.
		this.IsTauntAttack();
		if (this._currentState != null)
		{
			this.ShowApplyEffect(skill);
		}
		if (this._isHero)
		{
			BuffStructInHero heroBuff = new BuffStructInHero(skill, uid);
			this.AddBuffList(heroBuff);
		}
	}

	/// <summary>
	/// Shows the apply text over the HP bar (not while hidden) and the timed buff effect; both need
	/// an HP bar. The frame count is the whole seconds of SupportTime times 30, because the cast
	/// happens before the multiplication: 2.5 s gives 60 frames.
	/// </summary>
	private void ShowApplyEffect(SkillTableData skill)
	{
		if (!string.IsNullOrEmpty(skill.ApplyEffectCode) && this._barUI != null)
		{
			if (this._currentState.StateType != CharacterStateType.eHide)
			{
				GameObject applyEffect = LinkObjects.Instance.ApplyEffect;
				applyEffect = NGUITools.AddChild(this._barUI._progressBar.gameObject, applyEffect);
				applyEffect.transform.localPosition = new Vector3(this._barUI._bg.width / 2f, 50f, 0f);
				ApplyEffect component = applyEffect.GetComponent<ApplyEffect>();
				component.Show(skill.ApplyEffectCode);
			}
			if (skill.BuffEffectCode != EffectID.kNone)
			{
				this.CharacterAddEffectOnTime(skill.BuffEffectCode, true, (int)skill.SupportTime * 30);
			}
		}
	}

	/// <summary>
	/// Removes the buff from the list, refreshes attack speed if the buff affected it, and removes
	/// the hero record, from every hero for party skills, before destroying the component. A skill
	/// ID of -1 skips the record step.
	/// </summary>
	public void RemoveBuff(Buff buff)
	{
		if (buff != null)
		{
			this._buffList.Remove(buff);
			if (buff._optionType_1 == OptionTypeEnum.kATTACK_SPEED_RATE || buff._optionType_2 == OptionTypeEnum.kATTACK_SPEED_RATE || buff._optionType_1 == OptionTypeEnum.kHP_RATE_ATK_SPPED || buff._optionType_2 == OptionTypeEnum.kHP_RATE_ATK_SPPED)
			{
				this.SetAttackSpeed();
			}
			if (buff.SkillID != -1 && this.BuffListWithHero != null)
			{
				SkillTableData buffSkill = SkillTable.GetProperty(buff.SkillID);
				if (buffSkill.TargetType == SkillTargetType.kParty)
				{
					foreach (HeroCharacter heroCharacter in PlayerManager.Instance.Hero)
					{
						heroCharacter.RemoveBuffWithHero(buff);
					}
				}
				else
				{
					this.RemoveBuffWithHero(buff);
				}
			}
			UnityEngine.Object.Destroy(buff);
		}
	}

	/// <summary>
	/// Removes the first record with the buff's skill ID and uid. When this is the player's
	/// character, its tooltip entry is removed too.
	/// </summary>
	public void RemoveBuffWithHero(Buff buff)
	{
		if (this.BuffListWithHero != null)
		{
			for (int i = 0; i < this.BuffListWithHero.Count; i++)
			{
				if (this.BuffListWithHero[i].Skill.ID == buff.SkillID && this.BuffListWithHero[i].UID.Equals(buff.BuffUID))
				{
					BuffStructInHero skillBuffInfo = this.BuffListWithHero[i];
					this.BuffListWithHero.RemoveAt(i);
					if (!this._isEnemy && PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter().Equals(this) && CharacterManager.Instance.GetCurrentBattleBuffToolTip() != null)
					{
						CharacterManager.Instance.GetCurrentBattleBuffToolTip().DestroySkillBuff(skillBuffInfo);
					}
					return;
				}
			}
		}
	}

	/// <summary>
	/// Takes index 0 each time, because RemoveBuff shrinks the list. The timed effects are then
	/// detached from their parents and destroyed.
	/// </summary>
	public void RemoveAllBuff()
	{
		while (this._buffList != null && this._buffList.Count > 0)
		{
			this.RemoveBuff(this._buffList[0]);
		}
		if (this._buffEffectList != null)
		{
			for (int i = 0; i < this._buffEffectList.Count; i++)
			{
				if (this._buffEffectList[i] != null)
				{
					this._buffEffectList[i].transform.parent = null;
					UnityEngine.Object.Destroy(this._buffEffectList[i]);
				}
			}
			this._buffEffectList.Clear();
		}
	}

	/// <summary>
	/// Entry point for a skill landing on this character. Support skills (buff, heal, heal attack,
	/// kAutotoPeople and low-HP recover) never reach SetSkillDamage; depending on their target type
	/// they resolve on this character or on its side's party, then return. Every other skill goes
	/// to SetSkillDamage. The attacker drops its target when this character dies, and splash
	/// applies the same skill to others.
	/// </summary>
	public void Damage(Character attacker, int damage, SkillTableData skill)
	{
		this._attacker = attacker;
		if (this._isPortal)
		{
			return;
		}
		if (skill.SkillType == SkillType.kBuff || skill.SkillType == SkillType.kHeal || skill.SkillType == SkillType.kHealAttack || skill.SkillType == SkillType.kAutotoPeople || skill.SkillType == SkillType.kLowHPRecoverHp)
		{
			if (!this._isEnemy)
			{
				// Player side: support aimed at the owner resolves on this character.
				switch (skill.TargetType)
				{
				case SkillTargetType.kOwner:
					if (skill.SkillType == SkillType.kHeal)
					{
						this.Heal(skill, 0, false);
					}
					else if (skill.SkillType == SkillType.kLowHPRecoverHp)
					{
						// Low-HP recover packs two numbers into one option value. The value
						// divided by 10^8 is the HP ratio threshold, and the remainder modulo
						// 10000, over 10000, is the share of max HP healed: 30002000 gives a
						// threshold of about 0.3 and heals 0.2.
						float lowHpOption = skill.GetOptionPointWithType(OptionTypeEnum.kLowHPRecoverHp);
						float lowHpLimit = lowHpOption / 10000f / 10000f;
						float lowHpRecover = lowHpOption % 10000f / 10000f;
						if (this.GetHpRatio() < lowHpLimit)
						{
							this.Heal(skill, (int)(lowHpRecover * (float)this._maxHp), true);
						}
					}
					else if (skill.SkillType == SkillType.kHealAttack)
					{
						// The heal-attack amount is the attacker's attack times HPRecovery; heroes
						// use their UI status attack.
						if (attacker._isHero)
						{
							HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus((HeroCharacter)attacker);
							this.Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
						}
						else
						{
							this.Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
						}
					}
					else if (skill.SkillType == SkillType.kAutotoPeople)
					{
						// kAutotoPeople costs the attacker a share of its current HP: DamageRate
						// 2000 takes 1000 HP down to 800. The buff uid joins the arena and pvp
						// UIDs for heroes, or is the monster UID.
						attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
						if (attacker._pvpMode)
						{
							HeroCharacter ownerHero = null;
							if (attacker._isHero)
							{
								ownerHero = (HeroCharacter)attacker;
							}
							this.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
						}
						else
						{
							MonsterCharacter ownerMonster = null;
							if (attacker._isMonster)
							{
								ownerMonster = (MonsterCharacter)attacker;
							}
							this.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
						}
					}
					else
					{
						this.AddBuff(skill, string.Empty);
					}
					break;
				case SkillTargetType.kParty:
					// In PvP team, party support reaches every living member of the player party;
					// in other modes, every living hero in PlayerManager. Plain buffs are tagged
					// with the attacking hero's uid when it is known.
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
					{
						if (skill.SkillType == SkillType.kAutotoPeople)
						{
							attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
						}
						for (int i = 0; i < PvpTeamManager.Instance._playerParty.Count; i++)
						{
							HeroCharacter partyHero = PvpTeamManager.Instance._playerParty[i];
							HeroCharacter attackerHero = null;
							if (attacker != null && attacker._isHero)
							{
								attackerHero = (HeroCharacter)attacker;
							}
							if (partyHero && !partyHero.IsDead)
							{
								if (skill.SkillType == SkillType.kHeal)
								{
									partyHero.Heal(skill, 0, false);
								}
								else if (skill.SkillType == SkillType.kLowHPRecoverHp)
								{
									float lowHpOption = skill.GetOptionPointWithType(OptionTypeEnum.kLowHPRecoverHp);
									float lowHpLimit = lowHpOption / 10000f / 10000f;
									float lowHpRecover = lowHpOption % 10000f / 10000f;
									if (partyHero.GetHpRatio() < lowHpLimit)
									{
										partyHero.Heal(skill, (int)(lowHpRecover * (float)partyHero._maxHp), true);
									}
								}
								else if (skill.SkillType == SkillType.kHealAttack)
								{
									if (attacker._isHero)
									{
										HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus(attackerHero);
										partyHero.Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
									}
									else
									{
										partyHero.Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
									}
								}
								else if (skill.SkillType == SkillType.kAutotoPeople)
								{
									if (attacker._pvpMode)
									{
										HeroCharacter ownerHero = null;
										if (attacker._isHero)
										{
											ownerHero = (HeroCharacter)attacker;
										}
										partyHero.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
									}
									else
									{
										MonsterCharacter ownerMonster = null;
										if (attacker._isMonster)
										{
											ownerMonster = (MonsterCharacter)attacker;
										}
										partyHero.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
									}
								}
								else
								{
									string uid = string.Empty;
									if (attacker == null)
									{
										uid = string.Empty;
									}
									else if (attackerHero == null || attackerHero._heroInfo == null)
									{
										uid = string.Empty;
									}
									else
									{
										uid = attackerHero._heroInfo.uid.ToString();
									}
									partyHero.AddBuff(skill, uid);
								}
							}
						}
					}
					else
					{
						if (skill.SkillType == SkillType.kAutotoPeople)
						{
							attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
						}
						for (int j = 0; j < PlayerManager.Instance.GetHeroCount(); j++)
						{
							HeroCharacter hero = PlayerManager.Instance.GetHeorWithIdx(j);
							HeroCharacter attackerHero = null;
							if (attacker != null && attacker._isHero)
							{
								attackerHero = (HeroCharacter)attacker;
							}
							if (hero && !hero.IsDead)
							{
								if (skill.SkillType == SkillType.kHeal)
								{
									hero.Heal(skill, 0, false);
								}
								else if (skill.SkillType == SkillType.kLowHPRecoverHp)
								{
									float lowHpOption = skill.GetOptionPointWithType(OptionTypeEnum.kLowHPRecoverHp);
									float lowHpLimit = lowHpOption / 10000f / 10000f;
									float lowHpRecover = lowHpOption % 10000f / 10000f;
									if (hero.GetHpRatio() < lowHpLimit)
									{
										hero.Heal(skill, (int)(lowHpRecover * (float)hero._maxHp), true);
									}
								}
								else if (skill.SkillType == SkillType.kHealAttack)
								{
									if (attacker._isHero)
									{
										HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus(attackerHero);
										hero.Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
									}
									else
									{
										hero.Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
									}
								}
								else if (skill.SkillType == SkillType.kAutotoPeople)
								{
									if (attacker._pvpMode)
									{
										HeroCharacter ownerHero = null;
										if (attacker._isHero)
										{
											ownerHero = (HeroCharacter)attacker;
										}
										hero.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
									}
									else
									{
										MonsterCharacter ownerMonster = null;
										if (attacker._isMonster)
										{
											ownerMonster = (MonsterCharacter)attacker;
										}
										hero.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
									}
								}
								else
								{
									string uid = string.Empty;
									if (attacker == null)
									{
										uid = string.Empty;
									}
									else if (attackerHero == null || attackerHero._heroInfo == null)
									{
										uid = string.Empty;
									}
									else
									{
										uid = attackerHero._heroInfo.uid.ToString();
									}
									hero.AddBuff(skill, uid);
								}
							}
						}
					}
					break;
				}
				return;
			}
		}
		if (skill.SkillType == SkillType.kBuff || skill.SkillType == SkillType.kHeal || skill.SkillType == SkillType.kHealAttack || skill.SkillType == SkillType.kAutotoPeople || skill.SkillType == SkillType.kLowHPRecoverHp)
		{
			// The enemy side mirrors the player side. PvP team uses the enemy party; other modes
			// scan CharacterManager for same-side characters within Range, up to TargetNo.
			if (this._isEnemy)
			{
				switch (skill.TargetType)
				{
				case SkillTargetType.kOwner:
					if (skill.SkillType == SkillType.kHeal)
					{
						this.Heal(skill, 0, false);
					}
					else if (skill.SkillType == SkillType.kLowHPRecoverHp)
					{
						float lowHpOption = skill.GetOptionPointWithType(OptionTypeEnum.kLowHPRecoverHp);
						float lowHpLimit = lowHpOption / 10000f / 10000f;
						float lowHpRecover = lowHpOption % 10000f / 10000f;
						if (this.GetHpRatio() < lowHpLimit)
						{
							this.Heal(skill, (int)(lowHpRecover * (float)this._maxHp), true);
						}
					}
					else if (skill.SkillType == SkillType.kHealAttack)
					{
						if (attacker._isHero)
						{
							HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus((HeroCharacter)attacker);
							this.Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
						}
						else
						{
							this.Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
						}
					}
					else if (skill.SkillType == SkillType.kAutotoPeople)
					{
						attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
						if (attacker._pvpMode)
						{
							HeroCharacter ownerHero = null;
							if (attacker._isHero)
							{
								ownerHero = (HeroCharacter)attacker;
							}
							this.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
						}
						else
						{
							MonsterCharacter ownerMonster = null;
							if (attacker._isMonster)
							{
								ownerMonster = (MonsterCharacter)attacker;
							}
							this.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
						}
					}
					else
					{
						this.AddBuff(skill, string.Empty);
					}
					break;
				case SkillTargetType.kParty:
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
					{
						if (skill.SkillType == SkillType.kAutotoPeople)
						{
							attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
						}
						for (int k = 0; k < PvpTeamManager.Instance._enemmyParty.Count; k++)
						{
							HeroCharacter partyHero = PvpTeamManager.Instance._enemmyParty[k];
							if (partyHero && !partyHero.IsDead)
							{
								if (skill.SkillType == SkillType.kHeal)
								{
									partyHero.Heal(skill, 0, false);
								}
								else if (skill.SkillType == SkillType.kHealAttack)
								{
									if (attacker._isHero)
									{
										HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus((HeroCharacter)attacker);
										partyHero.Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
									}
									else
									{
										partyHero.Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
									}
								}
								else if (skill.SkillType == SkillType.kAutotoPeople)
								{
									if (attacker._pvpMode)
									{
										HeroCharacter ownerHero = null;
										if (attacker._isHero)
										{
											ownerHero = (HeroCharacter)attacker;
										}
										partyHero.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
									}
									else
									{
										MonsterCharacter ownerMonster = null;
										if (attacker._isMonster)
										{
											ownerMonster = (MonsterCharacter)attacker;
										}
										partyHero.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
									}
								}
								else
								{
									partyHero.AddBuff(skill, string.Empty);
								}
							}
						}
					}
					else
					{
						List<Character> characters = CharacterManager.Instance.GetCharacters();
						int targetCount = 0;
						Vector3 position = this.m_Transform.position;
						if (skill.SkillType == SkillType.kAutotoPeople)
						{
							attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
						}
						for (int l = 0; l < characters.Count; l++)
						{
							if (characters[l] == null)
							{
								continue;
							}
							if (characters[l]._isPortal || characters[l].IsDead || characters[l]._isTownObject || characters[l]._isQuestObject)
							{
								continue;
							}
							if (targetCount >= skill.TargetNo)
							{
								break;
							}
							if (characters[l]._isEnemy == this._isEnemy && Vector3.Distance(position, characters[l].transform.position) < skill.Range)
							{
								// In the arena only characters with this character's pvp UID are
								// affected, yet targetCount counts every same-side character in
								// range.
								if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
								{
									if (characters[l]._pvpUID == this._pvpUID)
									{
										if (skill.SkillType == SkillType.kHeal)
										{
											characters[l].Heal(skill, 0, false);
										}
										else if (skill.SkillType == SkillType.kHealAttack)
										{
											if (attacker._isHero)
											{
												HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus((HeroCharacter)attacker);
												characters[l].Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
											}
											else
											{
												characters[l].Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
											}
										}
										else if (skill.SkillType == SkillType.kAutotoPeople)
										{
											if (attacker._pvpMode)
											{
												HeroCharacter ownerHero = null;
												if (attacker._isHero)
												{
													ownerHero = (HeroCharacter)attacker;
												}
												characters[l].AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
											}
											else
											{
												MonsterCharacter ownerMonster = null;
												if (attacker._isMonster)
												{
													ownerMonster = (MonsterCharacter)attacker;
												}
												characters[l].AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
											}
										}
										else if (skill.SkillType == SkillType.kBuff)
										{
											characters[l].AddBuff(skill, string.Empty);
										}
									}
								}
								else if (skill.SkillType == SkillType.kHeal)
								{
									characters[l].Heal(skill, 0, false);
								}
								else if (skill.SkillType == SkillType.kHealAttack)
								{
									if (attacker._isHero)
									{
										HeroUIConst.HeroStatus ownerStatus = HeroUIDataManager.Instance.HeroStatus((HeroCharacter)attacker);
										characters[l].Heal(skill, (int)(ownerStatus.attack * skill.HPRecovery), true);
									}
									else
									{
										characters[l].Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery), true);
									}
								}
								else if (skill.SkillType == SkillType.kAutotoPeople)
								{
									if (attacker._pvpMode)
									{
										HeroCharacter ownerHero = null;
										if (attacker._isHero)
										{
											ownerHero = (HeroCharacter)attacker;
										}
										characters[l].AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
									}
									else
									{
										MonsterCharacter ownerMonster = null;
										if (attacker._isMonster)
										{
											ownerMonster = (MonsterCharacter)attacker;
										}
										characters[l].AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
									}
								}
								else if (skill.SkillType == SkillType.kBuff)
								{
									characters[l].AddBuff(skill, string.Empty);
								}
								targetCount++;
							}
						}
					}
					break;
				}
				return;
			}
		}
		this.SetSkillDamage(attacker, damage, skill);
		// On a kill, the attacker's target is cleared through its setter.
		if (this._hp <= 0)
		{
			attacker._target = null;
			if (attacker._currentState.StateType == CharacterStateType.eSkill)
			{
				CharacterSkillState characterSkillState = (CharacterSkillState)attacker._currentState;
				if (characterSkillState != null && characterSkillState.IsLastSkillCount())
				{
					attacker._target = null;
				}
			}
			else
			{
				attacker._target = null;
			}
		}
		List<Character> splashTargets = CharacterManager.Instance.GetCharacters();
		// hitCount starts at 1 to count this character, so TargetNo 3 allows two more splash hits.
		int hitCount = 1;
		Vector3 center = new Vector3(0f, 0f, 0f);
		// Splash is centred on this character for enemy-targeted skills and on the attacker for
		// party skills. Other target types keep the origin.
		switch (skill.TargetType)
		{
		case SkillTargetType.kEnemmy:
			center = this.m_Transform.position;
			break;
		case SkillTargetType.kParty:
			center = attacker.transform.position;
			break;
		}
		// Direction missiles never splash.
		if (skill.MissileType == MissileTypeEnum.kDirection)
		{
			return;
		}
		for (int m = 0; m < splashTargets.Count; m++)
		{
			if (splashTargets[m] == null)
			{
				continue;
			}
			if (splashTargets[m]._isPortal)
			{
				continue;
			}
			if (splashTargets[m].IsDead)
			{
				continue;
			}
			if (splashTargets[m] == this)
			{
				continue;
			}
			if (hitCount >= skill.TargetNo)
			{
				break;
			}
			// Splash reuses SetSkillDamage, which recomputes the damage for each extra victim.
			if (skill.TargetType == SkillTargetType.kEnemmy)
			{
				if (splashTargets[m] != attacker)
				{
					if (splashTargets[m] != this)
					{
						if (splashTargets[m]._isEnemy != attacker._isEnemy && Vector3.Distance(center, splashTargets[m].transform.position) < skill.Range)
						{
							splashTargets[m].SetSkillDamage(attacker, damage, skill);
							hitCount++;
						}
					}
				}
			}
			else if (skill.TargetType == SkillTargetType.kParty && splashTargets[m] != attacker && splashTargets[m] != this && splashTargets[m]._isEnemy == attacker._isEnemy && Vector3.Distance(center, splashTargets[m].transform.position) < skill.Range)
			{
				splashTargets[m].SetSkillDamage(attacker, damage, skill);
				hitCount++;
			}
		}
	}

	public virtual void HeroAutoSkillUse(int i)
	{
	}

	/// <summary>
	/// Base versions return 0. Subclasses supply the attack and defence values that SetSkillDamage
	/// and counterattacks use.
	/// </summary>
	public virtual float GetAttackPoint(SkillTableData skill)
	{
		return 0f;
	}

	public virtual float GetDefencePoint()
	{
		return 0f;
	}

	public virtual void UpdateMaxHp()
	{
	}

	/// <summary>
	/// The attacker-side damage terms come straight from the skill. The victim-side terms,
	/// GetGetDamagePlus and GetGetDamageRate, sum buffs and items.
	/// </summary>
	public float GetDamagePlus(SkillTableData skill)
	{
		return skill.DamagePlus;
	}

	public float GetDamageRate(SkillTableData skill)
	{
		return skill.GetOptionPointWithType(OptionTypeEnum.kDAMAGE_RATE);
	}

	public float GetSkillDamageRate(SkillTableData skill)
	{
		return skill.DamageRate;
	}

	public float GetGetDamagePlus()
	{
		float damagePlus = 0f;
		damagePlus += this.GetBuffOptionPoint(OptionTypeEnum.kDAMAGE_PLUS);
		return damagePlus + this.GetItemOptionPoint(OptionTypeEnum.kDAMAGE_PLUS);
	}

	public float GetGetDamageRate()
	{
		float damageRate = 0f;
		damageRate += this.GetBuffOptionPoint(OptionTypeEnum.kDAMAGE_RATE);
		return damageRate + this.GetItemOptionPoint(OptionTypeEnum.kDAMAGE_RATE);
	}

	public float GetAccuracyRate()
	{
		float accuracyRate = 0f;
		accuracyRate += this.GetBuffOptionPoint(OptionTypeEnum.kACCURACY_PLUS);
		return accuracyRate + this.GetItemOptionPoint(OptionTypeEnum.kACCURACY_PLUS);
	}

	/// <summary>
	/// HP_RATE_EVASION is scaled by the missing HP share and divided by 100: a 2000-point buff at
	/// half HP adds 10.
	/// </summary>
	public float GetEvasionRate()
	{
		float evasionRate = 0f;
		evasionRate += this.GetBuffOptionPoint(OptionTypeEnum.kEVASION_PLUS);
		evasionRate += this.GetItemOptionPoint(OptionTypeEnum.kEVASION_PLUS);
		float buffOptionPoint = this.GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_EVASION);
		return evasionRate + buffOptionPoint * (1f - this.GetHpRatio()) / 100f;
	}

	public float GetAttackGrade()
	{
		return this._attackGrade;
	}

	/// <summary>
	/// HP_RATE_CRITICAL is scaled by the missing HP share over 10000, and flat buff and item points
	/// are added. The total is added to the base and divided by 100: base 500 with a 1000-point
	/// flat buff gives 15.
	/// </summary>
	public float GetCriticalRate()
	{
		float criticalRate = 0f;
		float buffOptionPoint = this.GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_CRITICAL);
		criticalRate += buffOptionPoint * (1f - this.GetHpRatio()) / 10000f;
		criticalRate += this.GetBuffOptionPoint(OptionTypeEnum.kCRITICAL_PLUS);
		criticalRate += this.GetItemOptionPoint(OptionTypeEnum.kCRITICAL_PLUS);
		return ((float)this._baseCriticalRate + criticalRate) / 100f;
	}

	public float GetCriticalDamage()
	{
		return ((float)this._baseCriticalDamage + this.GetBuffOptionPoint(OptionTypeEnum.kCRITICAL_DAMAGE_PLUS) + this.GetItemOptionPoint(OptionTypeEnum.kCRITICAL_DAMAGE_PLUS)) / 10000f;
	}

	/// <summary>
	/// Maps each element option to a defence array of the given attribute row. SetSkillDamage reads
	/// one entry by grade.
	/// </summary>
	private void addAttributeType(AttributeTableData attr)
	{
		this.attrHash = new Hashtable();
		this.attrHash.Add(OptionTypeEnum.kFIRE, attr.DefenseFire);
		this.attrHash.Add(OptionTypeEnum.kWATER, attr.DefenseWater);
		this.attrHash.Add(OptionTypeEnum.kTREE, attr.DefenseTree);
		this.attrHash.Add(OptionTypeEnum.kLIGHT, attr.DefenseLight);
		this.attrHash.Add(OptionTypeEnum.kDARK, attr.DefenseDark);
	}

	/// <summary>
	/// Computes the final damage, then applies the skill type's effect. The attribute multiplier
	/// indexes the attacker's defence table by the element and grade of the attacker's target's
	/// attribute; it is 10000 when the attacker has no target. Base damage is attack squared over
	/// defence, times DamageRate/10000, times one plus the rate difference over 10000, plus flat
	/// terms, times the multiplier over 10000.
	/// </summary>
	public void SetSkillDamage(Character attacker, int damage, SkillTableData skill)
	{
		if (this._isPortal || this._isSummon)
		{
			return;
		}
		if (attacker._target != null)
		{
			AttributeTableData attackerAttribute = Table<AttributeTableData>.GetProperty((int)attacker._attributeID);
			AttributeTableData targetAttribute = Table<AttributeTableData>.GetProperty((int)attacker._target._attributeID);
			this.addAttributeType(attackerAttribute);
			OptionTypeEnum attackAttributeType = targetAttribute.AttackAttributeType;
			int attackAttributeGrade = targetAttribute.AttackAttributeGrade;
			this.attrValue = 0;
			if (attackAttributeType != OptionTypeEnum.kNONE_OPTION)
			{
				int[] attributeDefense = (int[])this.attrHash[attackAttributeType];
				// Grade 1 reads index 0. A grade past the end of the array leaves the multiplier
				// at 0.
				if (attackAttributeGrade - 1 < attributeDefense.Length)
				{
					this.attrValue = attributeDefense[attackAttributeGrade - 1];
				}
			}
			else
			{
				this.attrValue = targetAttribute.DefenseNothing;
			}
		}
		else
		{
			this.attrValue = 10000;
		}
		// Example: attack 100 and defence 50 give 100/50 × 100 = 200. DamageRate 10000, equal
		// rates, no flat terms and a 10000 multiplier leave 200.
		damage = (int)((attacker.GetAttackPoint(skill) / this.GetDefencePoint() * attacker.GetAttackPoint(skill) * (skill.DamageRate / 10000f) * (1f + (attacker.GetDamageRate(skill) - this.GetGetDamageRate()) / 10000f) + attacker.GetDamagePlus(skill) - this.GetGetDamagePlus()) * attrValue / 10000f);
		float randomRate = 1f + UnityEngine.Random.Range(-(int)this._randomDamageRate, (int)this._randomDamageRate) * 0.0001f;
		float criticalRate = attacker.GetCriticalRate();
		float criticalDamage = 1f;
		// Random.Range(1, 100) yields 1 to 99, so a rate of 15 is critical on 15 of 99 rolls.
		if (criticalRate > 0f && UnityEngine.Random.Range(1, 100) <= criticalRate)
		{
			criticalDamage = attacker.GetCriticalDamage();
			// In these modes only the player's own critical hits show text and shake the camera.
			// Other modes always show the text.
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
			{
				if (attacker == PlayerManager.Instance.GetPlayCharacter())
				{
					this.AddCriticalText();
					Animation cameraAnimation = Camera.main.gameObject.GetComponent<Animation>();
					if (cameraAnimation)
					{
						cameraAnimation.Play("Shake_Shaking_20f");
					}
				}
			}
			else
			{
				this.AddCriticalText();
			}
			if (this._currentState && this._currentState.StateType != CharacterStateType.eSkill)
			{
				this.CriticalKnockBack();
			}
			if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() && PlayerManager.Instance.GetPlayCharacter() == this)
			{
				this.ShowCriticalScreenEffect();
			}
		}
		// For example, 200 × 1.02 × 1.5 gives 306. Any result below 1 is raised to 1.
		damage = (int)(damage * randomRate * criticalDamage);
		if (damage < 1)
		{
			damage = 1;
		}
		// Buff skills only add the buff. Debuffs deal damage and add the debuff unless the victim
		// is unbeatable or passes its random mez-immune roll; dot skills attach a DotDamage, and
		// stun skills enter the stun state.
		switch (skill.SkillType)
		{
		case SkillType.kBuff:
			this.AddBuff(skill, string.Empty);
			break;
		case SkillType.kDeBuff:
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			if (!this.IsUnbeatable() && !this.IsMezImmune())
			{
				if (attacker._pvpMode)
				{
					HeroCharacter ownerHero = null;
					if (attacker._isHero)
					{
						ownerHero = (HeroCharacter)attacker;
					}
					this.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
				}
				else
				{
					MonsterCharacter ownerMonster = null;
					if (attacker._isMonster)
					{
						ownerMonster = (MonsterCharacter)attacker;
					}
					this.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
				}
			}
			break;
		case SkillType.kHeal:
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			this.Heal(skill, 0, false);
			break;
		case SkillType.kDot:
			if (!this.IsUnbeatable())
			{
				DotDamage dotDamage = base.gameObject.AddComponent<DotDamage>();
				if (dotDamage)
				{
					dotDamage.Setup(attacker, this, skill, damage);
				}
			}
			break;
		case SkillType.kStun:
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			if (!this.IsDead && !this.IsUnbeatable() && !this.IsMezImmune())
			{
				this.ChangeState(CharacterStateType.eStun);
				CharacterStunState characterStunState = (CharacterStunState)this._currentState;
				characterStunState.SetStunDurationTime(skill.SupportTime, skill.StateEffectID);
			}
			break;
		case SkillType.kKnockBack:
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			if (!this.IsMezImmune())
			{
				this.SkillKnockBack(skill, attacker);
			}
			break;
		case SkillType.kAutotomy:
			// kAutotomy costs the attacker OptionPoint_1/10000 of its current HP before the hit.
			attacker._hp = (int)(attacker._hp.Get() * (1f - skill.OptionPoint_1 / 10000f));
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			break;
		case SkillType.kAutotoPeople:
			attacker._hp = (int)(attacker._hp.Get() * (1f - skill.DamageRate / 10000f));
			if (attacker._pvpMode)
			{
				HeroCharacter ownerHero = null;
				if (attacker._isHero)
				{
					ownerHero = (HeroCharacter)attacker;
				}
				this.AddBuff(skill, (!(ownerHero != null)) ? string.Empty : (ownerHero.PvpArenaUID.ToString() + ownerHero._pvpUID.ToString()));
			}
			else
			{
				MonsterCharacter ownerMonster = null;
				if (attacker._isMonster)
				{
					ownerMonster = (MonsterCharacter)attacker;
				}
				this.AddBuff(skill, (!(ownerMonster != null)) ? string.Empty : ownerMonster.UID.ToString());
			}
			break;
		case SkillType.kHealAttack:
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			this.Heal(skill, (int)(attacker._attack.Get() * skill.HPRecovery / 10000f), true);
			break;
		case SkillType.kObsolete:
		{
			// OptionPoint_1 packs two numbers. The remainder modulo 100000 is a damage multiplier
			// in ten-thousandths, and dividing by 10^9 gives an HP ratio: 300015000 gives ×1.5
			// when HP is at or below about 30% of max.
			int damageMultiplier = skill.OptionPoint_1 % 100000;
			float hpThresholdRate = skill.OptionPoint_1 / 100000f / 10000f;
			int hpThreshold = (int)(this._maxHp.Get() * hpThresholdRate);
			damage = ((this._hp.Get() <= hpThreshold) ? ((int)(damage * (damageMultiplier / 10000f))) : damage);
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			break;
		}
		default:
			this.SetDamageHP(attacker, skill, damage, skill.UseHitAny, false);
			break;
		}
		// A surviving victim may retaliate, except for the player's character in four modes.
		// Without a target it takes the attacker, turns toward it, and may enter attack; with a
		// target, it attacks when idle and within reach.
		if (!this.IsDead)
		{
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
			{
				if (this == PlayerManager.Instance.GetPlayCharacter())
				{
					return;
				}
			}
			if (this._target == null)
			{
				if (!this._pvpMode || !this.IsTranscriptBossMode)
				{
					this._target = attacker;
				}
				if (skill.SkillType != SkillType.kStun && skill.SkillType != SkillType.kNotMove && this._isEnemy != attacker._isEnemy && !this._isTownObject && !this._isQuestObject && !this._pvpMode && this._currentState && this._currentState.StateType != CharacterStateType.eHide && this._currentState.StateType != CharacterStateType.eWait && !this.IsTranscriptBossMode)
				{
					this.ChangeState(CharacterStateType.eAttack);
				}
				if (!this._isTownObject && attacker != null && !this._isQuestObject)
				{
					this.m_Transform.LookAt(attacker.gameObject.transform.localPosition);
				}
			}
			else
			{
				// A heal that left a character targeting itself is undone here.
				if (skill.SkillType == SkillType.kHeal && this._target == this)
				{
					this._target = null;
				}
				if (this._currentState && this._currentState.StateType == CharacterStateType.eIdle && this._target && Vector3.Distance(base.transform.position, this._target.transform.position) - this._radius - this._target._radius <= this.NavStopDistance + this._attackRange)
				{
					this.ChangeState(CharacterStateType.eAttack);
				}
			}
		}
	}

	/// <summary>
	/// Only the children are deactivated. The root stays active, so components on it keep running.
	/// </summary>
	public void HideObj()
	{
		this.isHideObj = true;
		int childCount = this.m_Transform.childCount;
		for (int i = 0; i < childCount; i++)
		{
			this.m_Transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	public void ShowObj()
	{
		if (this.isHideObj)
		{
			int childCount = this.m_Transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				this.m_Transform.GetChild(i).gameObject.SetActive(true);
			}
			this.isHideObj = false;
		}
	}

	/// <summary>
	/// The hit flash lasts 0.05 s before the materials are restored.
	/// </summary>
	private IEnumerator UpdateHitShader()
	{
		yield return new WaitForSeconds(0.05f);
		this.isHitShader = false;
		this.ResetHitShader();
		yield break;
	}

	/// <summary>
	/// Gives each skinned renderer that uses the Diffuse Wrapped shader a new material, with the
	/// hit shader and the same properties, then restarts the restore coroutine. Renderers using
	/// other shaders are left alone. A second hit during the flash does nothing.
	/// </summary>
	private void StartHitShader()
	{
		if (this.isHitShader)
		{
			return;
		}
		this.isHitShader = true;
		if (this._skins != null)
		{
			Shader shader = Shader.Find("Custom/HitShader");
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in this._skins)
			{
				Material material = new Material(shader);
				if (skinnedMeshRenderer != null && skinnedMeshRenderer.sharedMaterial != null && skinnedMeshRenderer.sharedMaterial.shader.name.Equals("Custom/Diffuse Wrapped"))
				{
					material.CopyPropertiesFromMaterial(skinnedMeshRenderer.sharedMaterial);
					material.shader = shader;
					skinnedMeshRenderer.sharedMaterial = material;
				}
			}
			// Starting the coroutine is skipped while inactive, because Unity cannot run
			// coroutines on an inactive object.
			base.StopCoroutine("UpdateHitShader");
			if (base.gameObject.activeSelf)
			{
				base.StartCoroutine("UpdateHitShader");
			}
		}
	}

	/// <summary>
	/// Reverses StartHitShader, touching only renderers whose material uses the hit shader.
	/// </summary>
	public void ResetHitShader()
	{
		Shader shader = Shader.Find("Custom/Diffuse Wrapped");
		if (this._skins != null)
		{
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in this._skins)
			{
				Material material = new Material(shader);
				if (skinnedMeshRenderer != null && skinnedMeshRenderer.sharedMaterial != null && skinnedMeshRenderer.sharedMaterial.shader.name.Equals("Custom/HitShader"))
				{
					material.CopyPropertiesFromMaterial(skinnedMeshRenderer.sharedMaterial);
					material.shader = shader;
					skinnedMeshRenderer.sharedMaterial = material;
				}
			}
		}
	}

	/// <summary>
	/// Applies a final damage number. Positive damage is dropped while the character is inactive,
	/// unbeatable, stateless, hidden or appearing, and it can miss. Zero becomes 1 and skips those
	/// checks. A mode gate then decides whether HP changes locally. Each mode subtracts, clamps at
	/// 0, and reports to its manager. Afterwards hit effects play, and the character either dies or
	/// reacts.
	/// </summary>
	public void SetDamageHP(Character attacker, SkillTableData skill, int damage, bool playHitAnimation, bool isCounterAttack = false)
	{
		if (damage > 0)
		{
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			if (this.IsUnbeatable() || this._currentState == null || (this._currentState != null && (this._currentState.StateType == CharacterStateType.eHide || this._currentState.StateType == CharacterStateType.eShow)))
			{
				return;
			}
			// Hit chance is 100 plus the attacker's accuracy minus this character's evasion.
			// Evasion 10 gives 90, so rolls of 91 to 99 miss.
			int hitChance = (int)(100f + attacker.GetAccuracyRate() - this.GetEvasionRate());
			if (UnityEngine.Random.Range(1, 100) > hitChance)
			{
				this.AddEvasionText();
				return;
			}
		}
		if (damage == 0)
		{
			damage = 1;
		}
		// HP changes here outside PvP and guild quests, in guild quests, in the robot arena, and
		// for some PvP hits. Those PvP hits come from team partners, from the player's own
		// summons, or from friend heroes hitting an enemy; any other PvP hit changes nothing here.
		if (!this._pvpMode && !this.IsGuildQuestMode || (this._pvpMode && attacker._isHero && PlayerManager.Instance.IsTeamPartner((HeroCharacter)attacker)) || (this._pvpMode && attacker._isSummon && (SummonCharacter)attacker != null && ((SummonCharacter)attacker)._owner != null && ((SummonCharacter)attacker)._owner == PlayerManager.Instance.GetPlayCharacter()) || (this._pvpMode && attacker._isFriendHero && this._isEnemy) || this.IsGuildQuestMode || (this._pvpMode && PvpArenaManager.Instance.IsRobotMode))
		{
			if (this._isPortal)
			{
				return;
			}
			if (this._pvpMode && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
			{
				// Arena hits count only after the match has started. Damage and kills are tallied
				// per attacker in the victim's user info.
				if (PvpArenaManager.Instance != null && PvpArenaManager.Instance._pvpArenaReady != null && PvpArenaManager.Instance._pvpArenaReady.is_start)
				{
					this._hp -= damage;
					PAUserHeroInfo userHeroInfo = PvpArenaBattleUI.Instance.otherUserList.Find((PAUserHeroInfo rhs) => rhs.user_uid == this._pvpUID);
					if (userHeroInfo != null && userHeroInfo.DamagedDic.ContainsKey(attacker._pvpUID))
					{
						userHeroInfo.DamagedDic[attacker._pvpUID] += damage;
					}
					if (this._hp < 0)
					{
						this._hp = 0;
						if (userHeroInfo != null && userHeroInfo.KilledDic.ContainsKey(attacker._pvpUID))
						{
							userHeroInfo.KilledDic[attacker._pvpUID]++;
						}
					}
					// Robot mode resolves everything locally and returns before hit effects and
					// death handling.
					if (PvpArenaManager.Instance.IsRobotMode)
					{
						if (this.IsBuffOption(OptionTypeEnum.kHP_RATE_ATK_SPPED))
						{
							this.SetAttackSpeed();
						}
						if (this.IsBuffOption(OptionTypeEnum.kCOUNTERATTACK) && !isCounterAttack)
						{
							float counterDamage = this.GetAttackPoint(null) * this.GetBuffDamageRate(OptionTypeEnum.kCOUNTERATTACK) / 10000f + this.GetBuffDamagePlus(OptionTypeEnum.kCOUNTERATTACK);
							attacker.SetDamageHP(this, null, (int)counterDamage, false, true);
						}
						if (attacker.IsBuffOption(OptionTypeEnum.kSUCK_BLOOD))
						{
							float suckBloodHeal = damage * attacker.GetBuffOptionPoint(OptionTypeEnum.kSUCK_BLOOD) / 10000f;
							attacker.Heal(null, (int)suckBloodHeal, false);
						}
						PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
						return;
					}
					// Otherwise the hit goes to the arena server with both heroes' uids, using
					// PvpArenaUID when a hero has no hero info. Local HP was already reduced
					// above.
					int attackerHeroUID = (((HeroCharacter)attacker)._heroInfo == null) ? ((HeroCharacter)attacker).PvpArenaUID : ((HeroCharacter)attacker)._heroInfo.uid;
					int targetHeroUID = (((HeroCharacter)this)._heroInfo == null) ? ((HeroCharacter)this).PvpArenaUID : ((HeroCharacter)this)._heroInfo.uid;
					PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_SetDamage(this._pvpUID, damage, playHitAnimation, attacker._isSummon, attacker._isFriendHero, attacker.PvpSummonHeroID, this._isFriendHero, this.PvpSummonHeroID, attackerHeroUID, targetHeroUID);
				}
			}
			else if (this.IsGuildQuestMode)
			{
				this._hp -= damage;
				if (this._hp < 0)
				{
					this._hp = 0;
				}
			}
			else if (this.IsTranscriptBossMode)
			{
				this._hp -= damage;
				if (this._hp < 0)
				{
					this._hp = 0;
				}
				// Transcript boss hits are reported to their manager after the local change.
				TranscriptBossBattleManager.Instance.Send_Transcript_Battle_SetDamage(damage, attacker.TranscriptBossUserID, this.TranscriptBossUserID, attacker._isSummon, attacker.IsTranscriptSummonHero, attacker.TranscriptBossSummonHeroID, attacker._isMonster, this._isMonster);
			}
			else if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss && attacker._isHero)
			{
				this._hp -= damage;
				if (this._hp < 0)
				{
					this._hp = 0;
				}
				// World boss damage dealt by heroes adds to the score, and the fight end is sent
				// once the boss state is kEnd.
				WorldBossBattleManager.Instance.WorldBossDamage += damage;
				AdvQuestUI.Instance.updateWorldBossIntegralLable();
				if (WorldBossBattleManager.Instance.GetWorldBossState() == WorldBossState.kEnd)
				{
					WorldBossBattleManager.Instance.SendWorldBossEnd();
				}
			}
			else if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp && attacker.IsGuildPVPMode && attacker._isHero)
			{
				this._hp -= damage;
				if (this._hp < 0)
				{
					this._hp = 0;
				}
				GuildPVPBattleManager.Instance.Damage += damage;
			}
			else
			{
				this._hp -= damage;
				if (this._hp < 0)
				{
					this._hp = 0;
				}
			}
			// The hit effect and the flash appear only when a skill is given and the attacker is
			// not a monster.
			if (skill != null && !attacker._isMonster)
			{
				EffectInfo effectInfo = EffectInfoTable.GetPropertyFromEffectID(skill.HitEffectID);
				this.CharacterAddEffect(skill.HitEffectID, effectInfo.attach);
				this.StartHitShader();
			}
			if (this._isTownObject)
			{
				if (!(ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay) && BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
				{
					TownBattleManager.Instance.GetPoint(((TownObjectCharacter)this).Info.uid);
					TownBattleUI.Instance.UpdateTownObjectHpBar(this);
				}
			}
			else if (this._isQuestObject && !(ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay) && BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
			{
				AdvQuestUI.Instance.UpdateTownObjectHpBar(this);
			}
			// On death: the attacker's life steal applies, Main's selected target is cleared, and
			// the attacker's target is cleared unless the attacker is mid-skill. Then the dead
			// state is entered.
			if (this._hp <= 0)
			{
				if (attacker.IsBuffOption(OptionTypeEnum.kSUCK_BLOOD))
				{
					// Life steal heals damage × point / 10000, so 300 damage with a 1000-point
					// buff heals 30.
					float suckBloodHeal = damage * attacker.GetBuffOptionPoint(OptionTypeEnum.kSUCK_BLOOD) / 10000f;
					attacker.Heal(null, (int)suckBloodHeal, true);
				}
				if (this == Main.Instance._targetCharacter)
				{
					Main.Instance._targetCharacter = null;
				}
				if (attacker._target == this && attacker._currentState.StateType != CharacterStateType.eSkill)
				{
					attacker._target = null;
				}
				this.ChangeState(CharacterStateType.eDead);
				if (!string.IsNullOrEmpty(this._damageSound))
				{
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
					{
						SoundManager.Instance.PlaySound(this._damageSound);
					}
					else if (this._isEnemy)
					{
						SoundManager.Instance.PlaySound(this._damageSound);
					}
				}
			}
			else
			{
				if (this.IsBuffOption(OptionTypeEnum.kHP_RATE_ATK_SPPED))
				{
					this.SetAttackSpeed();
				}
				// Counterattack damage is own attack × rate / 10000, plus the flat part. Passing
				// true for isCounterAttack stops the victim from countering the counter.
				if (this.IsBuffOption(OptionTypeEnum.kCOUNTERATTACK) && !isCounterAttack)
				{
					float counterDamage = this.GetAttackPoint(skill) * this.GetBuffDamageRate(OptionTypeEnum.kCOUNTERATTACK) / 10000f + this.GetBuffDamagePlus(OptionTypeEnum.kCOUNTERATTACK);
					attacker.SetDamageHP(this, null, (int)counterDamage, false, true);
				}
				if (attacker.IsBuffOption(OptionTypeEnum.kSUCK_BLOOD))
				{
					float suckBloodHeal = damage * attacker.GetBuffOptionPoint(OptionTypeEnum.kSUCK_BLOOD) / 10000f;
					attacker.Heal(null, (int)suckBloodHeal, true);
				}
				if (this._target == null && !this._pvpMode && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
				{
					this.QuestObjInAttackerAndObject(attacker);
				}
				// Enemies outside PvP switch to the attacker when the gap to their current target
				// reaches the stopping distance plus kChangeTargetDistance.
				if (!this._pvpMode && this._isEnemy && this._target != null && Vector3.Distance(base.transform.position, this._target.transform.position) - this._radius - this._target._radius >= this.NavStopDistance + GlobalConst.kChangeTargetDistance)
				{
					this._target = attacker;
				}
				if (playHitAnimation && this._currentState.StateType == CharacterStateType.eDead && this._currentState.StateType == CharacterStateType.eSkill)
				{
					this.PlayAnimation("damage");
					if (!string.IsNullOrEmpty(this._damageSound) && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam)
					{
						SoundManager.Instance.PlaySound(this._damageSound);
					}
				}
				else if (this._isTownObject)
				{
					this.PlayAnimation("damage");
					if (!string.IsNullOrEmpty(this._damageSound) && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam)
					{
						SoundManager.Instance.PlaySound(this._damageSound);
					}
					this.ChangeState(CharacterStateType.eAttack);
				}
				else if (this._isQuestObject)
				{
					this.PlayAnimation("damage");
					if (!string.IsNullOrEmpty(this._damageSound) && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam)
					{
						SoundManager.Instance.PlaySound(this._damageSound);
					}
				}
				else if (!string.IsNullOrEmpty(this._damageSound))
				{
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
					{
						if (BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam)
						{
							SoundManager.Instance.PlaySound(this._damageSound);
						}
					}
					else if (this._isEnemy && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpTeam)
					{
						SoundManager.Instance.PlaySound(this._damageSound);
					}
				}
			}
		}
	}

	/// <summary>
	/// In adventure quests, lets this character switch to a quest object that is closer to it than
	/// the attacking monster. The scan stops at the first null or dead entry, and the last
	/// qualifying entry wins; quest objects never switch.
	/// </summary>
	private void QuestObjInAttackerAndObject(Character attacker)
	{
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && QuestManager.Instance)
		{
			for (int i = 0; i < QuestManager.Instance._questObjList.Count; i++)
			{
				if (this._isQuestObject)
				{
					break;
				}
				if (QuestManager.Instance._questObjList[i] == null)
				{
					break;
				}
				if (QuestManager.Instance._questObjList[i].IsDead)
				{
					break;
				}
				if (attacker._isMonster && !attacker.IsDead)
				{
					if (Vector3.Distance(QuestManager.Instance._questObjList[i].transform.position, this.m_Transform.position) < Vector3.Distance(attacker.transform.position, this.m_Transform.position))
					{
						this._target = QuestManager.Instance._questObjList[i];
					}
				}
			}
		}
	}

	/// <summary>
	/// Takes HP from the caller instead of computing it, plays the hit effect, and dies at 0 or
	/// below.
	/// </summary>
	public void SetGuildQuestDamage(int hp)
	{
		this._hp = hp;
		this.CharacterAddEffect(EffectID.kHit, false);
		if (this._hp <= 0)
		{
			this._target = null;
			this.ChangeState(CharacterStateType.eDead);
		}
	}

	/// <summary>
	/// Applies the given HP as is, refreshes attack speed and the arena slot UI, and dies at 0 or
	/// below.
	/// </summary>
	public void SetPvpDamage(Character attacker, int damage, int hp, bool playHitAnimation)
	{
		this._hp = hp;
		this.SetAttackSpeed();
		this.CharacterAddEffect(EffectID.kHit, false);
		if (this._hp <= 0)
		{
			this._target = null;
			this.ChangeState(CharacterStateType.eDead);
		}
		PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
	}

	/// <summary>
	/// The amount is hpcovery when ishealattack is set or skill is null; otherwise it is max HP ×
	/// HPRecovery, so 1000 and 0.2 give 200. HP is capped at max, attack speed is refreshed for
	/// HP-scaled buffs, and dead characters are not healed.
	/// </summary>
	public void Heal(SkillTableData skill, int hpcovery = 0, bool ishealattack = false)
	{
		if (this._bDead)
		{
			return;
		}
		int healAmount = 0;
		if (ishealattack)
		{
			healAmount = hpcovery;
		}
		else
		{
			healAmount = ((skill == null) ? hpcovery : ((int)((float)this._maxHp * skill.HPRecovery)));
		}
		this._hp += healAmount;
		if (this._hp > this._maxHp)
		{
			this._hp = this._maxHp;
		}
		this.SetAttackSpeed();
		if (skill != null)
		{
			this.ShowApplyEffect(skill);
		}
		// The arena player's heal is reported to the server as negative damage. Robot mode only
		// refreshes the UI.
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena && PvpArenaManager.Instance != null && PvpArenaManager.Instance._pvpArenaReady != null && PvpArenaManager.Instance._pvpArenaReady.is_start && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter() == this)
		{
			if (PvpArenaManager.Instance.IsRobotMode)
			{
				PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
				return;
			}
			PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_SetDamage(this._pvpUID, -healAmount, false, false, false, 0, false, 0, 0, ((HeroCharacter)this)._heroInfo.uid);
		}
		// In transcript boss battles, heals on characters not in boss mode are reported as
		// negative damage, with monster or hero IDs.
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss && TranscriptBossBattleManager.Instance != null && TranscriptBossInfo.Instance.IsStartBattle && !this.IsTranscriptBossMode)
		{
			if (this._isMonster)
			{
				TranscriptBossBattleManager.Instance.Send_Transcript_Battle_SetDamage(-healAmount, ((MonsterCharacter)this)._monsterTableID, this.TranscriptBossUserID, false, false, 0, true, true);
			}
			else
			{
				TranscriptBossBattleManager.Instance.Send_Transcript_Battle_SetDamage(-healAmount, this.TranscriptBossUserID, this.TranscriptBossUserID, false, this.IsTranscriptSummonHero, ((HeroCharacter)this).Data.ID, false, false);
			}
		}
	}

	public void SetStopDistance(float distance)
	{
	}

	/// <summary>
	/// Returns eIdle when no state has been entered yet.
	/// </summary>
	public CharacterStateType GetStateType()
	{
		if (this._currentState == null)
		{
			return CharacterStateType.eIdle;
		}
		return this._currentState.StateType;
	}

	/// <summary>
	/// Enabling also restores full turn speed and agent-driven position and rotation.
	/// </summary>
	public void NavAgentEnable(bool enable)
	{
		if (this._navAgent != null)
		{
			this._navAgent.enabled = enable;
			if (enable)
			{
				this._navAgent.angularSpeed = kMaxAngularSpeed;
				this._navAgent.updatePosition = true;
				this._navAgent.updateRotation = true;
			}
		}
	}

	public void NavmeshObstacleEnable(bool enable)
	{
		if (this._navmeshObstacle != null)
		{
			this._navmeshObstacle.enabled = enable;
		}
	}

	/// <summary>
	/// Hidden means either the hide state or an inactive GameObject.
	/// </summary>
	public bool IsHide()
	{
		if (this._currentState != null && this._currentState.StateType == CharacterStateType.eHide)
		{
			return true;
		}
		if (!base.gameObject.activeSelf)
		{
			return true;
		}
		return false;
	}

	public string GetPlayAnimationName()
	{
		return this._playAnimationName;
	}

	/// <summary>
	/// Summons stay without avoidance, whatever is requested.
	/// </summary>
	public void SetAvoidance(ObstacleAvoidanceType avoidType)
	{
		if (this._navAgent)
		{
			this._navAgent.obstacleAvoidanceType = avoidType;
			if (this._isSummon)
			{
				this._navAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			}
		}
	}

	/// <summary>
	/// Starts a rush of distance units toward the current target at the given speed. It saves the
	/// agent radius and widens it to 1, switches to high-quality avoidance, and drives MoveRush;
	/// without a target it does nothing. EndRush restores the radius and the priority.
	/// </summary>
	public void SetRush(float distance, float speed)
	{
		if (this._target != null)
		{
			this._navAgent.updatePosition = true;
			this._tempNavAgentRadius = this._navAgent.radius;
			this._navAgent.radius = 1f;
			this.SetAvoidance(ObstacleAvoidanceType.HighQualityObstacleAvoidance);
			// The direction uses local positions. A target 4 units ahead with distance 2 puts
			// destPos 2 units ahead.
			Vector3 direction = (this._target.gameObject.transform.localPosition - this.m_Transform.localPosition).normalized;
			Vector3 destPos = this.m_Transform.localPosition + distance * direction;
			base.StopCoroutine("MoveRush");
			base.StartCoroutine("MoveRush", destPos);
			this._navAgent.speed = speed;
		}
	}

	/// <summary>
	/// Unless this character is a boss, it first lets the agent of every living, active character
	/// (town and quest objects excepted) move its transform. It then re-sets the destination every
	/// 0.01 s until its own position changes, the agent is off, or no path exists. Finally it sets
	/// its own avoidance priority to 30, which outranks 50 and 99.
	/// </summary>
	private IEnumerator MoveRush(Vector3 destPos)
	{
		Vector3 currentPos = this.m_Transform.localPosition;
		List<Character> characters = CharacterManager.Instance.GetCharacters();
		for (int i = 0; i < characters.Count; i++)
		{
			if (!(characters[i] == null))
			{
				if (!characters[i]._isTownObject)
				{
					if (!characters[i]._isQuestObject)
					{
						if (!characters[i].IsDead)
						{
							if (characters[i].gameObject.activeSelf)
							{
								if (!this._isBoss)
								{
									if (characters[i]._navAgent)
									{
										characters[i]._navAgent.updatePosition = true;
									}
								}
							}
						}
					}
				}
			}
		}
		while (currentPos == this.m_Transform.localPosition)
		{
			if (!base.gameObject.activeSelf || !this._navAgent.enabled)
			{
				break;
			}
			this._navAgent.destination = destPos;
			if (!this.HasPath())
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		this._navAgent.avoidancePriority = 30;
		yield break;
	}

	/// <summary>
	/// Stops the rush and restores the avoidance priority (99 for monsters and bosses, otherwise
	/// 50) and the saved radius. It should follow SetRush; otherwise the radius is set to the
	/// field's default of 0.
	/// </summary>
	public void EndRush()
	{
		base.StopCoroutine("MoveRush");
		if (this._isMonster || this._isBoss)
		{
			this._navAgent.avoidancePriority = 99;
		}
		else
		{
			this._navAgent.avoidancePriority = 50;
		}
		this._navAgent.radius = this._tempNavAgentRadius;
	}

	/// <summary>
	/// Moves this character away from its target for the skill with the given animation number. It
	/// travels OptionPoint_1/100 units at a speed of OptionPoint_2/100, so 300 and 800 mean 3 units
	/// at speed 8, with turning and avoidance off.
	/// </summary>
	public void SkillAssureEvent(int skillNumber)
	{
		if (this._target != null)
		{
			SkillTableData skillTableData = null;
			for (int i = 0; i < this._skillProperty.Count; i++)
			{
				if (this._skillProperty[i].AnimationNumber == skillNumber)
				{
					skillTableData = this._skillProperty[i];
					break;
				}
			}
			if (skillTableData != null)
			{
				float distance = skillTableData.OptionPoint_1 / 100f;
				this._navAgent.updatePosition = true;
				this._navAgent.angularSpeed = 0f;
				this._navAgent.speed = skillTableData.OptionPoint_2 / 100f;
				this.SetAvoidance(ObstacleAvoidanceType.NoObstacleAvoidance);
				Vector3 direction = (this._target.gameObject.transform.localPosition - this.m_Transform.localPosition).normalized;
				Vector3 destPos = this.m_Transform.localPosition - distance * direction;
				base.StopCoroutine("MoveAssure");
				base.StartCoroutine("MoveAssure", destPos);
			}
		}
	}

	/// <summary>
	/// Raises _isMoveAssure and pushes toward destPos until the position first changes; the
	/// destination stays set, so the agent keeps moving. updateRotation stays off until MoveToPoint
	/// or NavAgentEnable turns it on.
	/// </summary>
	private IEnumerator MoveAssure(Vector3 destPos)
	{
		this._isMoveAssure = true;
		Vector3 currentPos = this.m_Transform.localPosition;
		this._navAgent.updateRotation = false;
		while (currentPos == this.m_Transform.localPosition)
		{
			if (!base.gameObject.activeSelf || !this._navAgent.enabled)
			{
				break;
			}
			this._navAgent.destination = destPos;
			if (!this.HasPath())
			{
				break;
			}
			yield return new WaitForSeconds(0.01f);
		}
		this._navAgent.angularSpeed = kMaxAngularSpeed;
		this._isMoveAssure = false;
		yield break;
	}

	/// <summary>
	/// Pushes this character backward along its own facing, not away from the attacker. It moves
	/// OptionPoint_1/100 units at a speed of OptionPoint_2/100; town objects, quest objects and
	/// characters without an agent do not move.
	/// </summary>
	public void SkillKnockBack(SkillTableData skill, Character attacker)
	{
		if (this._isTownObject || this._navAgent == null || this._isQuestObject)
		{
			return;
		}
		float distance = skill.OptionPoint_1 / 100f;
		float speed = skill.OptionPoint_2 / 100f;
		this._navAgent.updatePosition = true;
		this._navAgent.angularSpeed = 0f;
		this._navAgent.speed = speed;
		this.SetAvoidance(ObstacleAvoidanceType.NoObstacleAvoidance);
		Vector3 destPos = this.m_Transform.localPosition + this.m_Transform.forward * -distance;
		base.StopCoroutine("MoveKnockBack");
		base.StartCoroutine("MoveKnockBack", destPos);
	}

	public void CriticalKnockBack()
	{
	}

	public void StopCriticalKnockBack()
	{
		base.StopCoroutine("MoveKnockBack");
	}

	/// <summary>
	/// Enters the knock back state unless dead, moves to destPos and waits while a path exists.
	/// Then it restores turn speed and returns to idle if the character is alive.
	/// </summary>
	private IEnumerator MoveKnockBack(Vector3 destPos)
	{
		if (this._currentState != null && this._currentState.StateType != CharacterStateType.eDead)
		{
			this.ChangeState(CharacterStateType.eKnockBack);
			this._navAgent.updateRotation = false;
			if (base.gameObject.activeSelf && this._navAgent.enabled)
			{
				if (this._navAgent.hasPath)
				{
					this._navAgent.Stop();
				}
				this._navAgent.SetDestination(destPos);
				yield return new WaitForSeconds(0.01f);
				while (this.HasPath())
				{
					yield return new WaitForSeconds(0.01f);
				}
			}
		}
		this._navAgent.angularSpeed = kMaxAngularSpeed;
		if (!this.IsDead)
		{
			this.ChangeState(CharacterStateType.eIdle);
		}
		yield break;
	}

	/// <summary>
	/// Requires a current state.
	/// </summary>
	public bool IsMove()
	{
		return this._currentState.StateType != CharacterStateType.eDead && this._currentState.StateType != CharacterStateType.eStun && this._currentState.StateType != CharacterStateType.eHide && this._currentState.StateType != CharacterStateType.eKnockBack;
	}

	public GameObject GetHitBone()
	{
		return this._hitBone;
	}

	/// <summary>
	/// Works like CharacterAddEffect, with an explicit prefab path and bone, plus a DestroyTimer of
	/// frame frames. A missing bone places the effect at the character.
	/// </summary>
	public void AddEffectWithPrefab(string effectPath, bool attach, int frame, string bone)
	{
		if (this._navAgent != null)
		{
			GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(effectPath);
			if (prefab != null)
			{
				GameObject effect = null;
				GameObject boneObj = SystemUtil.FindChild(base.transform, bone);
				Vector3 position = new Vector3(0f, 0f, 0f);
				if (boneObj != null)
				{
					if (attach)
					{
						effect = NGUITools.AddChild(boneObj, prefab);
					}
					else
					{
						effect = (UnityEngine.Object.Instantiate(prefab) as GameObject);
						position = boneObj.transform.position;
					}
				}
				else
				{
					effect = (UnityEngine.Object.Instantiate(prefab) as GameObject);
					position = this.m_Transform.position;
					NativeDebug.LogError("Add Effect Not Found Attach Bone : " + bone);
				}
				Vector3 eulerAngles = this._navAgent.transform.eulerAngles;
				if (effect != null && !attach)
				{
					effect.transform.position = position;
					effect.transform.eulerAngles = eulerAngles;
				}
				DestroyTimer destroyTimer = effect.AddComponent<DestroyTimer>();
				destroyTimer.LengthFrame = frame;
			}
			else
			{
				NativeDebug.LogError("Effect Prefab Not Found Path : " + effectPath);
			}
		}
	}

	public void SetAutoSkill(bool isAuto)
	{
		this._isAutoSkill = isAuto;
	}

	public bool IsUnbeatable()
	{
		return this.IsBuffOption(OptionTypeEnum.kUNBEATABLE);
	}

	/// <summary>
	/// Immunity is a chance. The point total divided by 100 is compared against a roll from 1 to
	/// 99, so 5000 points succeed on 50 of 99 rolls, and each call rolls again.
	/// </summary>
	public bool IsMezImmune()
	{
		if (this.IsBuffOption(OptionTypeEnum.kMEZ_IMMUNE))
		{
			int immunePoint = (int)this.GetBuffOptionPoint(OptionTypeEnum.kMEZ_IMMUNE);
			if (UnityEngine.Random.Range(1, 100) <= (int)(immunePoint / 100f))
			{
				return true;
			}
		}
		return false;
	}

	public void AddDamageMissile(Missile missile)
	{
		this._damageMissileList.Add(missile);
	}

	public int GetDamageMissileCount()
	{
		return this._damageMissileList.Count;
	}

	public void RemoveDamageMissile(Missile missile)
	{
		this._damageMissileList.Remove(missile);
	}

	/// <summary>
	/// Critical text goes under the current mode's UI, and only in PvP team is it placed at the top
	/// bone. Modes not listed show no text.
	/// </summary>
	public void AddCriticalText()
	{
		GameObject parent = null;
		switch (BattleManager.Instance.GetCurrentBattleType())
		{
		case BattleTypeEnum.kAdvQuest:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kGuildQuest:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kGuildPvp:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kPvpArena:
			parent = PvpArenaUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kPvpTeam:
			parent = PvpTeamUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kTownBattle:
			parent = TownBattleUI.Instance.gameObject;
			break;
		}
		if (parent != null)
		{
			GameObject criticalText;
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
			{
				criticalText = NGUITools.AddChild(parent, LinkObjects.Instance.CriticalTextPvpTeam);
				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam && this._topBoneObj != null)
				{
					CriticalTextUI criticalTextUI = criticalText.AddComponent<CriticalTextUI>();
					criticalTextUI.SetCriticalText(this._topBoneObj.transform.position);
				}
			}
			else
			{
				criticalText = NGUITools.AddChild(parent, LinkObjects.Instance.CriticalText);
			}
		}
	}

	/// <summary>
	/// The flag is set in every mode, but only adventure quests show the mark. A monster that first
	/// targets in another mode never shows it later.
	/// </summary>
	public void AddExclamationMark()
	{
		if (!this._bShowExclamationMark)
		{
			this._bShowExclamationMark = true;
			GameObject exclamationMark = null;
			if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
			{
				exclamationMark = NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.ExclamationMark);
				if (this._topBoneObj != null)
				{
					AttachTextUI attachTextUI = exclamationMark.AddComponent<AttachTextUI>();
					if (attachTextUI != null)
					{
						attachTextUI.SetAttachObj(this._topBoneObj);
					}
				}
			}
		}
	}

	/// <summary>
	/// PvP team and modes not listed show no skill name.
	/// </summary>
	public void AddSkillText(string skillName)
	{
		GameObject parent = null;
		switch (BattleManager.Instance.GetCurrentBattleType())
		{
		case BattleTypeEnum.kAdvQuest:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kGuildQuest:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kGuildPvp:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kPvpArena:
			parent = PvpArenaUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kPvpTeam:
			parent = null;
			break;
		case BattleTypeEnum.kTownBattle:
			parent = TownBattleUI.Instance.gameObject;
			break;
		}
		if (parent != null)
		{
			GameObject skillText = NGUITools.AddChild(parent, LinkObjects.Instance.SkillText);
			SkillTextUI skillTextUI = skillText.GetComponent<SkillTextUI>();
			if (skillTextUI != null)
			{
				skillTextUI.SetSkillName(skillName);
			}
		}
	}

	/// <summary>
	/// The evasion text is placed at the top bone only when one was found.
	/// </summary>
	public void AddEvasionText()
	{
		GameObject parent = null;
		switch (BattleManager.Instance.GetCurrentBattleType())
		{
		case BattleTypeEnum.kAdvQuest:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kGuildQuest:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kGuildPvp:
			parent = AdvQuestUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kPvpArena:
			parent = PvpArenaUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kPvpTeam:
			parent = PvpTeamUI.Instance.gameObject;
			break;
		case BattleTypeEnum.kTownBattle:
			parent = TownBattleUI.Instance.gameObject;
			break;
		}
		if (parent != null)
		{
			GameObject evasionText = NGUITools.AddChild(parent, LinkObjects.Instance.EvasionText);
			if (this._topBoneObj != null)
			{
				CriticalTextUI criticalTextUI = evasionText.AddComponent<CriticalTextUI>();
				criticalTextUI.SetCriticalText(this._topBoneObj.transform.position);
			}
		}
	}

	/// <summary>
	/// Modes other than these six show no effect.
	/// </summary>
	public void ShowCriticalScreenEffect()
	{
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
		{
			NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.CriticalScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
		{
			NGUITools.AddChild(PvpTeamUI.Instance.gameObject, LinkObjects.Instance.CriticalScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
		{
			NGUITools.AddChild(TownBattleUI.Instance.gameObject, LinkObjects.Instance.CriticalScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
		{
			NGUITools.AddChild(PvpArenaBattleUI.Instance.gameObject, LinkObjects.Instance.CriticalScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
		{
			NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.CriticalScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
		{
			NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.CriticalScreenEffect);
		}
	}

	public void ShowDieScreenEffect()
	{
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
		{
			NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.DieScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpTeam)
		{
			NGUITools.AddChild(PvpTeamUI.Instance.gameObject, LinkObjects.Instance.DieScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
		{
			NGUITools.AddChild(TownBattleUI.Instance.gameObject, LinkObjects.Instance.DieScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
		{
			NGUITools.AddChild(PvpArenaBattleUI.Instance.gameObject, LinkObjects.Instance.DieScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
		{
			NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.DieScreenEffect);
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
		{
			NGUITools.AddChild(AdvQuestUI.Instance.gameObject, LinkObjects.Instance.DieScreenEffect);
		}
	}

	public void ClearSkillCoolTime()
	{
		if (this._skillCoolTime != null)
		{
			for (int i = 0; i < this._skillCoolTime.Count; i++)
			{
				this._skillCoolTime[i].ClearCoolTime();
			}
		}
		if (this._accessorySkillCoolTime != null)
		{
			this._accessorySkillCoolTime.ClearCoolTime();
		}
	}

	/// <summary>
	/// Adds the record, and mirrors it into the tooltip when this is the player's character.
	/// </summary>
	public void AddBuffList(BuffStructInHero skill)
	{
		this.BuffListWithHero.Add(skill);
		if (PlayerManager.Instance.GetPlayCharacter() == null)
		{
			return;
		}
		if (PlayerManager.Instance.GetPlayCharacter().Equals(this) && CharacterManager.Instance.GetCurrentBattleBuffToolTip() != null)
		{
			CharacterManager.Instance.GetCurrentBattleBuffToolTip().AddSkillBuff(skill);
		}
	}

	public List<BuffStructInHero> GetCharacterBuffList()
	{
		return this.BuffListWithHero;
	}

	/// <summary>
	/// A max HP of zero gives 0 instead of dividing.
	/// </summary>
	public float GetHpRatio()
	{
		if (this._maxHp.Get() == 0)
		{
			return 0f;
		}
		return this._hp.Get() / (float)this._maxHp.Get();
	}

	/// <summary>
	/// The attack clip speed is the AnimationSpeed note / 100, plus the buff and item attack-speed
	/// rates, plus HP_RATE_ATK_SPPED scaled by the missing HP share; the rate is floored at -0.5. A
	/// note of 100 with +1000 and a 2000-point HP buff at 25% HP gives 1 + 0.1 + 0.15 = 1.25.
	/// </summary>
	public void SetAttackSpeed()
	{
		float attackSpeedRate = this.GetBuffOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000f;
		attackSpeedRate += this.GetItemOptionPoint(OptionTypeEnum.kATTACK_SPEED_RATE) / 10000f;
		float buffOptionPoint = this.GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_ATK_SPPED);
		attackSpeedRate += buffOptionPoint / 10000f * (1f - this.GetHpRatio());
		if (attackSpeedRate < -0.5f)
		{
			attackSpeedRate = -0.5f;
		}
		string clipName = string.Format("{0}_{1}", this.DataCode, "attack1");
		if (base.animation[clipName] != null)
		{
			base.animation[clipName].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100f + attackSpeedRate;
		}
		clipName = string.Format("{0}_{1}", this.DataCode, "attack2");
		if (base.animation[clipName] != null)
		{
			base.animation[clipName].speed = Table<GlobalTableData>.GetProperty("AnimationSpeed").Note / 100f + attackSpeedRate;
		}
	}

	/// <summary>
	/// While this character is alive and taunting, every living, non-portal opponent within
	/// tauntRange that is not already on this character is forced to target it through the setter.
	/// Returns true when a taunt buff is active.
	/// </summary>
	public bool IsTauntAttack()
	{
		if (this.IsDead || !this.IsBuffOption(OptionTypeEnum.kTaunt))
		{
			return false;
		}
		List<Character> characters = CharacterManager.Instance.GetCharacters();
		for (int i = 0; i < characters.Count; i++)
		{
			if (!characters[i].IsDead)
			{
				if (!characters[i]._isPortal)
				{
					if (characters[i]._isEnemy != this._isEnemy)
					{
						if (!(characters[i]._target != null) || !characters[i]._target.Equals(this))
						{
							if (Vector3.Distance(this.m_Transform.position, characters[i].m_Transform.position) < this.tauntRange)
							{
								characters[i]._target = this;
							}
						}
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Transform cached in Awake; methods that use it need Awake to have run.
	/// </summary>
	private Transform m_Transform;

	/// <summary>
	/// Real time of the last auto-mode distance check in LateUpdate.
	/// </summary>
	private float _agroCheckTime;

	/// <summary>
	/// Real time of the last hit shader fallback check.
	/// </summary>
	private float _lastUpdateTime;

	/// <summary>
	/// Seconds since the low-HP screen effect last showed.
	/// </summary>
	private float lastShowDangerTimer;

	/// <summary>
	/// Set by HideObj, so ShowObj reactivates the children only after they were hidden.
	/// </summary>
	private bool isHideObj;

	/// <summary>
	/// True while the hit flash material is applied.
	/// </summary>
	public bool isHitShader;

	private SkinnedMeshRenderer[] _skins;

	/// <summary>
	/// Set from the taunt skill's Range in AddBuff. It stays 0 until then, so no opponent is
	/// pulled.
	/// </summary>
	private float tauntRange;
}
