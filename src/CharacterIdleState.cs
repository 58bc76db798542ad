/*
 * Unity components that each drive one behaviour state of the `Character` on the same GameObject.
 * The base `CharacterState` disables itself in `Awake` and caches that `Character`. Because Unity
 * skips `Update` and `FixedUpdate` on a disabled component, a state's per-frame logic runs only
 * between `Execute` and `StateStop`. Each subclass tags itself in `Awake`, then polls conditions
 * each frame and calls `CharacterObj.ChangeState` to hand control on. The paths run idle to attack
 * or move, show to idle, next position to show, and move, move-back, skill or knock-back to idle.
 * Targets come from `CharacterManager`, and auto-play flags are read from the manager for the
 * current battle type.
 */
using UnityEngine;

public class CharacterIdleState : CharacterState
{
	private float updateTime;

    //--------------------------------------------------------------------------------
    public CharacterIdleState()
    {
	}

    //--------------------------------------------------------------------------------
    public override void Awake()
    {
		// `base.Awake` must run first: it disables the component and fills `CharacterObj`, which
		// every later step reads.
		base.Awake();
		StateType = CharacterStateType.eIdle;
    }

    //-------------------------------------------------------------------------------
    private void Update()
	{
	}

    //--------------------------------------------------------------------------------
    private void FixedUpdate()
    {
		//대기 상태에서 타겟이 있으면 공격 상태로 전환
		if (CharacterObj && CharacterObj._isEnemy && CharacterObj._isPortal)
		{
			// An enemy that is also a portal never leaves idle and never searches for a target.
			return;
		}

		// A character whose sight distance is zero or negative stays idle without searching, even
		// when it already holds a target.
		if (CharacterObj && CharacterObj._sightDistance <= 0)
			return;
		
		// In PvP an existing target goes straight to attack. Otherwise `CharacterManager` is asked
		// for one, which is stored before switching. With no result the idle loop is kept.
		if( CharacterObj._pvpMode)
		{
			if (CharacterObj._target != null)
			{
				CharacterObj.ChangeState(CharacterStateType.eAttack);
			}
			else
			{
				Character curTarget = CharacterManager.Instance.GetFindAttackTarget(CharacterObj);
				if (curTarget != null)
				{
					CharacterObj._target = curTarget;
					CharacterObj.ChangeState(CharacterStateType.eAttack);
				}
				else
				{
					// Checking `IsPlayAnimation` first stops the idle clip from restarting on
					// every physics step.
					if (!CharacterObj.IsPlayAnimation("idle"))
						CharacterObj.PlayAnimation("idle");
				}	
			}
		}
		else
		{
			// In guild quest mode a boss uses the same search-or-idle rule as PvP. Other
			// characters never call the general target search.
			if(CharacterObj.IsGuildQuestMode)
			{
				if(CharacterObj._isBoss)
				{
					if (CharacterObj._target != null)
					{
						CharacterObj.ChangeState(CharacterStateType.eAttack);
					}
					else
					{
						Character curTarget = CharacterManager.Instance.GetFindAttackTarget(CharacterObj);
						if (curTarget != null)
						{
							CharacterObj._target = curTarget;
							CharacterObj.ChangeState(CharacterStateType.eAttack);
						}
						else
						{
							if (!CharacterObj.IsPlayAnimation("idle"))
								CharacterObj.PlayAnimation("idle");
						}
					}
					// This return keeps the boss out of the non-boss rules below.
					return;
				}

				if (CharacterObj._target != null)
				{
					CharacterObj.ChangeState(CharacterStateType.eAttack);
				}
				else
				{
					// Friend heroes and guild quest mates fall back to the guild boss as their
					// target. Any other non-boss character without a target only plays idle.
					if (CharacterObj._target == null && (CharacterObj._isFriendHero || CharacterObj.IsGuildQuestMate))
					{
						if (GuildQuestBattleManager.Instance.GuildBoss != null)
						{
							CharacterObj._target = GuildQuestBattleManager.Instance.GuildBoss;
							CharacterObj.ChangeState(CharacterStateType.eAttack);
						}
						else
						{
							if (!CharacterObj.IsPlayAnimation("idle"))
								CharacterObj.PlayAnimation("idle");
						}
						// Returning here skips the idle call below, which this branch has already
						// handled.
						return;
					}
					
					if (!CharacterObj.IsPlayAnimation("idle"))
						CharacterObj.PlayAnimation("idle");
				}
			}
			else if(CharacterObj.IsTranscriptBossMode)
			{
				// In transcript boss mode, monsters search for targets only on the client where
				// `IsArenaOwner` is true.
				if(CharacterObj._isMonster && TranscriptBossInfo.Instance.IsArenaOwner)
				{
					if (CharacterObj._target != null)
					{
						CharacterObj.ChangeState(CharacterStateType.eAttack);
					}
					else
					{
						Character curTarget = CharacterManager.Instance.GetFindAttackTarget(CharacterObj);
						if (curTarget != null)
						{
							CharacterObj._target = curTarget;
							CharacterObj.ChangeState(CharacterStateType.eAttack);
						}
						else
						{
							if (!CharacterObj.IsPlayAnimation("idle"))
								CharacterObj.PlayAnimation("idle");
						}
					}
					return;
				}
				// Other characters act only when they belong to the current quest user and are a
				// summon or a transcript summon hero. All others leave this step with no state
				// change and no idle call.
				if(CharacterObj.TranscriptBossUserID == TranscriptBossInfo.Instance.CurQuestUserID)
				{
					if(CharacterObj._isSummon || CharacterObj.IsTranscriptSummonHero)
					{
						if (CharacterObj._target != null)
						{
							CharacterObj.ChangeState(CharacterStateType.eAttack);
						}
						else
						{
							if (CharacterObj._target == null)
							{
								Character curTarget = CharacterManager.Instance.GetFindAttackTarget(CharacterObj);
								
								if (curTarget != null)
								{
									CharacterObj._target = curTarget;
									CharacterObj.ChangeState(CharacterStateType.eAttack);
								}
								else
								{
									if (!CharacterObj.IsPlayAnimation("idle"))
										CharacterObj.PlayAnimation("idle");
								}
							}
						}
					}
				}
				// This return ends the step for every transcript boss case.
				return;
			}
			else
			{
				// Only four battle types set `isAuto`, each from its own manager's `IsAutoNomal`.
				// Every other battle type leaves it false.
				bool isAuto = false;
				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
					isAuto = QuestManager.Instance.IsAutoNomal;
				else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
					isAuto = ChallengeBattleManager.Instance.IsAutoNomal;
				else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
					isAuto = WorldBossBattleManager.Instance.IsAutoNomal;
				else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
					isAuto = TrialBattleManager.Instance.IsAutoNomal;

				// Without a target, a new one is looked up and stored before deciding whether to
				// attack.
				if (CharacterObj._target == null)
				{
					Character curTarget = CharacterManager.Instance.GetFindAttackTarget(CharacterObj);
					
					if (curTarget != null && CharacterObj._target != curTarget)
					{
						CharacterObj._target = curTarget;
						
						// A portal target is not attacked. The branch below only walks an auto
						// character to the portal's position.
						if (!curTarget._isPortal)
						{
							// In joystick mode non-heroes attack at once. A hero attacks only if
							// its own `_bAuto` or the current battle's `IsAutoNomal` is set. In
							// any other battle type the hero keeps the target but stays idle.
							if (GameOptionsUI.Instance.IsJoystick)
							{
								if (!CharacterObj._isHero)
								{
									CharacterObj.ChangeState(CharacterStateType.eAttack);
								}
								else
								{
									if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
									{
										if(CharacterObj._bAuto)
										{
											CharacterObj.ChangeState(CharacterStateType.eAttack);
										}
										else
										{
											if(QuestManager.Instance.IsAutoNomal)
											{
												CharacterObj.ChangeState(CharacterStateType.eAttack);
											}
										}
									}
									else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
									{
										if(CharacterObj._bAuto)
										{
											CharacterObj.ChangeState(CharacterStateType.eAttack);
										}
										else
										{
											if(WorldBossBattleManager.Instance.IsAutoNomal)
											{
												CharacterObj.ChangeState(CharacterStateType.eAttack);
											}
										}
									}
									else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
									{
										if(CharacterObj._bAuto)
										{
											CharacterObj.ChangeState(CharacterStateType.eAttack);
										}
										else
										{
											if(ChallengeBattleManager.Instance.IsAutoNomal)
											{
												CharacterObj.ChangeState(CharacterStateType.eAttack);
											}
										}
									}
									else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
									{
										if(CharacterObj._bAuto)
										{
											CharacterObj.ChangeState(CharacterStateType.eAttack);
										}
										else
										{
											if(TrialBattleManager.Instance.IsAutoNomal)
											{
												CharacterObj.ChangeState(CharacterStateType.eAttack);
											}
										}
									}
								}
							}
							else
							{
								//모바일 메뉴에서 auto를 선택하지 않으면..
								if (CharacterObj._bAuto)
								{
									// Without the joystick, attack begins only when the
									// character's own `_bAuto` is set.
									CharacterObj.ChangeState(CharacterStateType.eAttack);
								}
							}

							// The targeting effect is added when the player's own character picks
							// a target, even if the state did not change to attack above.
							if (!CharacterObj._isEnemy)
							{
								if (PlayerManager.Instance)
								{
									if (PlayerManager.Instance.GetPlayCharacter() != null
									    && PlayerManager.Instance.GetPlayCharacter() == CharacterObj)
									{
										curTarget.CharacterAddEffectOnTop(EffectID.kTargeting, true);
									}
								}
							}
						}
						else
						{
							if (CharacterObj._bAuto)
							{
								if (CharacterObj != null && CharacterObj._target != null)
									CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
							}
						}
					}
					else
					{
						// With the joystick, the player's character turns off the current battle's
						// auto flag when nothing is found and returns. For example, in `kAdvQuest`
						// with `QuestManager.IsAutoNomal` true and no target, the flag becomes
						// false. On the next step `isAuto` is false and control falls through to
						// the idle clip.
						if (GameOptionsUI.Instance.IsJoystick)
						{
							if (CharacterObj.Equals(PlayerManager.Instance.GetPlayCharacter()))
							{
								if (isAuto)
								{
									if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
										QuestManager.Instance.IsAutoNomal = false;
									else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
										ChallengeBattleManager.Instance.IsAutoNomal = false;
									else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
										WorldBossBattleManager.Instance.IsAutoNomal = false;
									else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
										TrialBattleManager.Instance.IsAutoNomal = false;
									return;
								}
							}
						}
						
						if (!CharacterObj.IsPlayAnimation("idle"))
							CharacterObj.PlayAnimation("idle");
					}
				}
				else
				{				
					// With a target already held and the joystick in use, non-heroes move toward
					// it and attack. Heroes do so only when `_bAuto` or the battle's auto flag is
					// set.
					if (GameOptionsUI.Instance.IsJoystick)
					{
						if (!CharacterObj._isHero)
						{
							CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
							CharacterObj.ChangeState(CharacterStateType.eAttack);
						}
						else
						{
							if (CharacterObj._bAuto)
							{
								CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
								CharacterObj.ChangeState(CharacterStateType.eAttack);
								return;
							}

							if (isAuto)
							{
								CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
								CharacterObj.ChangeState(CharacterStateType.eAttack);
							}
						}
					}
					else
					{
						//모바일 메뉴에서 auto를 선택하지 않으면..
						if ((ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay) ||
						    CharacterObj._bAuto)
						{
							// Without the joystick, the move and attack happen during a scenario
							// tutorial or when `_bAuto` is set.
							CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
							CharacterObj.ChangeState(CharacterStateType.eAttack);
						}
					}
				}
			}
		}
	}

    //--------------------------------------------------------------------------------
    public override void Execute()
	{
		// Enabling through `base.Execute` is what lets `FixedUpdate` above start polling.
		base.Execute();

		if (CharacterObj != null)
		{
			// Idle is not forced while a path is still active, so a character stopping mid-route
			// keeps its current clip until the path ends.
			if (!CharacterObj.IsPlayAnimation("idle") && !CharacterObj.HasPath())
				CharacterObj.PlayAnimation("idle");
		}

		// An HP bar is created on entry if the character has none.
		if(CharacterObj._barUI == null)
			CharacterObj.CreateHpBar();
		
		// In the PvP arena, entering idle on the player's character is sent to the server with the
		// hero uid. The cast requires that character to be a `HeroCharacter`.
		if ((BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena))
		{
			if (CharacterObj != null && (PlayerManager.Instance != null && CharacterObj == PlayerManager.Instance.GetPlayCharacter()))
			{
				PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_ChangeIdle( ((HeroCharacter) CharacterObj)._heroInfo.uid );
			}
			
			// Clearing a dead target lets the next `FixedUpdate` search for a live one instead of
			// attacking a corpse.
			if (CharacterObj != null && (CharacterObj._target != null && CharacterObj._target.IsDead))
			{
				CharacterObj._target = null;
			}
		}
		
		// Hero duel uses the same dead-target clearing.
		if ((BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kHeroDuel))
		{
			if (CharacterObj != null && (CharacterObj._target != null && CharacterObj._target.IsDead))
			{
				CharacterObj._target = null;
			}
		}
		
		// Guild quest uses the same dead-target clearing.
		if ((BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest))
		{
			if (CharacterObj != null && (PlayerManager.Instance != null && CharacterObj == PlayerManager.Instance.GetPlayCharacter()))
			{
			}
			
			if (CharacterObj != null && (CharacterObj._target != null && CharacterObj._target.IsDead))
			{
				CharacterObj._target = null;
			}
		}
		
		// Transcript boss battles use the same dead-target clearing.
		if ((BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss))
		{
			if (CharacterObj != null && (PlayerManager.Instance != null && CharacterObj == PlayerManager.Instance.GetPlayCharacter()))
			{
			}
			
			if (CharacterObj != null && (CharacterObj._target != null && CharacterObj._target.IsDead))
			{
				CharacterObj._target = null;
			}
		}
	}
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterKnockBackState : CharacterState
{
    //--------------------------------------------------------------------------------
    public CharacterKnockBackState()
    {
    }

    //--------------------------------------------------------------------------------
    public override void Awake()
    {
        base.Awake();
        // The tag identifies this component as the knock-back state.
        StateType = CharacterStateType.eKnockBack;
    }

    //--------------------------------------------------------------------------------
    private void Update()
    {
	}

    //--------------------------------------------------------------------------------
    public override void Execute()
    {
		// This class never changes state on its own. It only halts movement and keeps the damage
		// clip playing.
		base.Execute();

		if (CharacterObj != null)
		{
			// `MoveStop` runs before the clip so the character does not slide while in the damage
			// pose.
			CharacterObj.MoveStop();
			
			// The check avoids restarting the damage clip if it is already running.
			if (!CharacterObj.IsPlayAnimation("damage"))
				CharacterObj.PlayAnimation("damage");
		}
    }
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterMoveBackState : CharacterState
{
    //--------------------------------------------------------------------------------
    public CharacterMoveBackState()
    {
	}
	
    //--------------------------------------------------------------------------------
    public override void Awake()
    {
		base.Awake();
		// The tag identifies this component as the move-back state.
		StateType = CharacterStateType.eMoveBack;
    }

    //--------------------------------------------------------------------------------
    private void FixedUpdate()
	{
		// Once the path is finished, rotation control goes back to the nav agent, then the state
		// returns to idle.
		if (CharacterObj && !CharacterObj.HasPath())
		{
			CharacterObj.NavAgent.updateRotation = true;
			CharacterObj.ChangeState(CharacterStateType.eIdle);
		}
	}

    //--------------------------------------------------------------------------------
    public override void Execute()
	{
		base.Execute();

		// Turning off `updateRotation` lets the agent move the character back without turning it
		// to face the direction of travel.
		CharacterObj.NavAgent.updateRotation = false;
	}
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterMoveState : CharacterState
{
	/// <summary>
	/// `_lastPosSaveTime` holds the real time at which the position last changed. It drives the
	/// one-second stall check in `Update`.
	/// </summary>
	private float _lastPosSaveTime	= 0;
	/// <summary>
	/// `_lastPos` holds the last recorded position, compared each frame to detect movement.
	/// </summary>
	private Vector3 _lastPos	= Vector3.zero;

    //--------------------------------------------------------------------------------
    public CharacterMoveState()
    {
	}

    //--------------------------------------------------------------------------------
    public override void Awake()
    {
		base.Awake();
		// The tag identifies this component as the move state.
		StateType = CharacterStateType.eMove;
    }

    //--------------------------------------------------------------------------------
    private void Update()
	{
		//네비메쉬가 연산을 못하거나 오래 동일 위치에 머물러 있으면 강제로 아이들 상태로 전환
		if (CharacterObj.HasPath() == false || Time.realtimeSinceStartup - _lastPosSaveTime > 1.0f)
		{
			// Stopping happens when the agent has no path or the position has not changed for over
			// one second. `realtimeSinceStartup` ignores time scale, so a paused or slowed game
			// still counts real seconds.
			CharacterObj.MoveStop();
			CharacterObj.ChangeState(CharacterStateType.eIdle);
		}
		else
		{
			if (!CharacterObj.IsPlayAnimation("run"))
				CharacterObj.PlayAnimation("run");

			// The timer is refreshed only when the position actually changes. For example, if it
			// was saved at 10.0 and the character is stuck, the check fires once real time passes
			// 11.0.
			if (_lastPos != CharacterObj.transform.localPosition)
			{
				_lastPosSaveTime = Time.realtimeSinceStartup;
				_lastPos = CharacterObj.transform.localPosition;
			}
		}

		// This applies only to the player's own character that is chasing a target manually. The
		// cast requires it to be a `HeroCharacter`.
		if (CharacterObj == PlayerManager.Instance.GetPlayCharacter() && CharacterObj._target != null && !CharacterObj._bAuto)
		{
			float rDis				= 0;
			HeroCharacter heroObj	= (HeroCharacter)CharacterObj;
			
			rDis = CharacterManager.Instance.GetAttackDistanceFromRocker(heroObj);

			float distance = Vector3.Distance(CharacterObj.transform.position, CharacterObj._target.transform.position);
			// Once the target is farther than `GetAttackDistanceFromRocker`, the current battle's
			// auto flag is turned off, the target is dropped and movement stops.
			if (distance > rDis)
			{
				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
					QuestManager.Instance.IsAutoNomal = false;
				else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
					ChallengeBattleManager.Instance.IsAutoNomal = false;
				else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
					WorldBossBattleManager.Instance.IsAutoNomal = false;
				else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
					TrialBattleManager.Instance.IsAutoNomal = false;
				
				CharacterObj._target = null;
				CharacterObj.MoveStop();
			}
		}
	}

    //--------------------------------------------------------------------------------
    public override void Execute()
	{
		// The timer starts at entry so the stall check gets a full second of grace. `_lastPos` is
		// zeroed so the first frame records the real position, unless the character is exactly at
		// the origin. Both are set before `base.Execute` enables `Update`.
		_lastPosSaveTime	= Time.realtimeSinceStartup;
		_lastPos			= Vector3.zero;
		base.Execute();
	}
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterNextPositionState : CharacterState
{
	//--------------------------------------------------------------------------------
	public CharacterNextPositionState()
	{
	}

	//--------------------------------------------------------------------------------
	public override void Awake()
	{
		base.Awake();
		// The tag identifies this component as the next-position state.
		StateType = CharacterStateType.eNextPosition;
	}

	//--------------------------------------------------------------------------------
	private void Update()
	{
		// On its first frame after `Execute` this state hands straight over to the show state.
		CharacterObj.ChangeState(CharacterStateType.eShow);
	}

	//--------------------------------------------------------------------------------
	public override void Execute()
	{
		base.Execute();
	}
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterShowState : CharacterState
{
	/// <summary>
	/// `_animationStart` separates the first `FixedUpdate` after `Execute` from later ones.
	/// `Execute` resets it.
	/// </summary>
	private bool _animationStart = false;

    //--------------------------------------------------------------------------------
    public CharacterShowState()
    {
	}

    //--------------------------------------------------------------------------------
    public override void Awake()
    {
		base.Awake();
		StateType = CharacterStateType.eShow;
    }

    //--------------------------------------------------------------------------------
    private void Update()
    {		
	}

    //--------------------------------------------------------------------------------
    private void FixedUpdate()
    {
		if (!_animationStart)
		{
			// Only boss monsters play the appear clip. Everyone else goes to idle on the first
			// step, yet still gets the effect and the flag set below.
			if (CharacterObj._isMonster && CharacterObj._isBoss)
				CharacterObj.PlayAnimation("appear");
			else
				CharacterObj.ChangeState(CharacterStateType.eIdle);


			CharacterObj.CharacterAddEffect(EffectID.kPlayer_Change, false);
			_animationStart = true;
		}
		else
		{
			// On later steps the state waits for the appear clip to end before switching to idle.
			if (!CharacterObj.IsPlayAnimation("appear"))
				CharacterObj.ChangeState(CharacterStateType.eIdle);
		}
	}

    //--------------------------------------------------------------------------------
    public override void Execute()
    {
		base.Execute();

		if (CharacterObj != null)
		{
			// The flag is reset on each entry so the appear logic runs again every time the
			// character is shown.
			_animationStart = false;
			CharacterObj.gameObject.SetActive(true);

			if(CharacterObj._barUI != null)
			{
				// An existing bar is reshown. Otherwise a new one is created.
				CharacterObj._barUI.Show();
			}
			else
			{
				CharacterObj.CreateHpBar();
			}

			// The nav agent, hit shader and colliders are restored so the shown character can move
			// and be hit again.
			CharacterObj.NavAgentEnable(true);
			CharacterObj.ResetHitShader();

			if(QuestManager.Instance)
			{
				// A quest still in the warping state moves to playing once a character appears.
				if(QuestManager.Instance.GetQuestState() == QuestState.kWarping)
					QuestManager.Instance.SetQuestState(QuestState.kPlaying);
			}

			CharacterObj.SetColliderEnable(true);
		}
    }
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterSkillState : CharacterState
{
	/// <summary>
	/// `_useSkill` is true while one play of the skill animation is in progress. Many checks in
	/// `Update` wait on it.
	/// </summary>
	private bool _useSkill;
	/// <summary>
	/// `_skillIdx` indexes `CharacterObj._skillCoolTime` and is sent to servers as the skill slot.
	/// </summary>
	private int _skillIdx;
	private string _skillAniName = string.Empty;
	/// <summary>
	/// `_skill` is set from outside this class. `Update` does nothing while it is null.
	/// </summary>
	public SkillTableData _skill;
	/// <summary>
	/// `_playCount` counts plays since `Execute`. The cooldown reset and skill text happen only at
	/// count zero, and replay skills compare it to `SkillNo`.
	/// </summary>
	private int _playCount;
	/// <summary>
	/// `_isPvpArena` is set only by `SetSkillAniPvpArena` and is not cleared in this class. While
	/// true, the range check in `Update` always passes.
	/// </summary>
	private bool _isPvpArena;

    //--------------------------------------------------------------------------------
    public CharacterSkillState()
    {
	}
	
	public bool UseSkill { get {return _useSkill;} }

    //--------------------------------------------------------------------------------
    public override void Awake()
    {
		base.Awake();
		// The tag identifies this component as the skill state.
		StateType = CharacterStateType.eSkill;
    }

    //--------------------------------------------------------------------------------
    private void Update()
    {
		if (_skill == null)
			return;

		// A dead target is dropped only between plays, so a cast already in progress finishes its
		// animation.
		if (CharacterObj._target != null && CharacterObj._target.IsDead && !_useSkill && !CharacterObj.IsPlayAnimation(_skillAniName))
		{
			CharacterObj._target = null;
		}

        // 타겟이 없으면서 스킬 시전 거리가 정해져 있는 스킬 일때..
        if (CharacterObj._target == null && _skill.SkillType != SkillType.kSummon && _skill.Distance > 0f && _useSkill == false)
        {
            // This reads `IsAuto`, not `IsAutoNomal`, and has no world boss entry, so `isAuto`
            // stays false there.
            bool isAuto = false;
            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
                isAuto = QuestManager.Instance.IsAuto;
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
                isAuto = ChallengeBattleManager.Instance.IsAuto;
			else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
				isAuto = TrialBattleManager.Instance.IsAuto;
            
			// Retargeting happens only while the skill clip is not playing.
			if (!CharacterObj.IsPlayAnimation(_skillAniName))
			{
				if (GameOptionsUI.Instance.IsJoystick)
				{
					// A manually controlled player's character searches only within the skill's
					// distance. Every other case searches within 100 units.
					if (CharacterObj.Equals(PlayerManager.Instance.GetPlayCharacter()) && isAuto == false)
						CharacterObj._target = CharacterManager.Instance.GetFindAttackTargetDistance(CharacterObj, _skill.Distance);
					else
						CharacterObj._target = CharacterManager.Instance.GetFindAttackTargetDistance(CharacterObj, 100f);
				}
				else
				{				
					// Without the joystick, guild quest skips the search, so the target stays null
					// and the branch below returns to idle.
					if(BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kGuildQuest)
						CharacterObj._target = CharacterManager.Instance.GetFindAttackTargetDistance(CharacterObj, 100f);		
				}

				if (CharacterObj._target == null)
				{
					if (GameOptionsUI.Instance.IsJoystick)
					{
						// With no target, a manually controlled joystick player still casts into
						// empty space, resetting the cooldown on the first play. Every other case
						// returns to idle.
						if (!_useSkill && CharacterObj.Equals(PlayerManager.Instance.GetPlayCharacter()) && isAuto == false)
						{
							CharacterObj.PlayAnimation(_skillAniName);
							_useSkill = true;
							if(_playCount == 0)
							{
								CharacterObj._skillCoolTime[_skillIdx].ResetCoolTime();
								
								if (CharacterObj != null && PlayerManager.Instance)
								{
									if (PlayerManager.Instance.GetPlayCharacter() == CharacterObj)
									{
										CharacterObj.AddSkillText(_skill.Name);
									}
								}
							}
							_playCount++;
						}
						else
						{
							_useSkill = false;
							CharacterObj.ChangeState(CharacterStateType.eIdle);	
						}
					}
					else
					{
						CharacterObj.ChangeState(CharacterStateType.eIdle);	
					}
					return;
				}
				else
				{
					// When a target is found, the skill use is reported to the PvP arena server
					// and to the transcript boss server when each applies to the player's
					// character.
					if(PvpArenaManager.Instance._isPvpArenaStart)
					{
						if (PlayerManager.Instance != null &&
						    PlayerManager.Instance.GetPlayCharacter() != null &&
						    PlayerManager.Instance.GetPlayCharacter() == CharacterObj)
						{							
							PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_UseSkill( _skillIdx,((HeroCharacter) CharacterObj)._heroInfo.uid );
						}	
					}
					
					if(TranscriptBossBattleManager.Instance != null && TranscriptBossBattleManager.Instance.IsArenaLoadComplete && PlayerManager.Instance.GetPlayCharacter() == CharacterObj)
					{
						TranscriptBossBattleManager.Instance.Send_Transcript_Battle_UseSkill(_skillIdx, false, CharacterObj.IsTranscriptSummonHero, 
							                                                                 CharacterObj.TranscriptBossSummonHeroID, CharacterObj.TranscriptBossUserID, 0, false);
						NativeDebug.LogError("send use skill 4");
					}
				}
			}
		}

        //스킬 타겟이셔 경계가 나왔을 경우
        if (CharacterObj._target != null && CharacterObj._target._isPortal)
        {
            // When the skill's target is a portal, the cast is abandoned and the character walks
            // to the portal in the move state.
            CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
			CharacterObj.ChangeState(CharacterStateType.eMove);
            return;
        }

        if (_useSkill == false)
        {
			// Summon skills cast at once, with no range or target check.
			if(_skill.SkillType == SkillType.kSummon)
			{
				CharacterObj.PlayAnimation(_skillAniName);
				_useSkill = true;
                if (_playCount == 0)
                {
                    CharacterObj._skillCoolTime[_skillIdx].ResetCoolTime();

                    if (CharacterObj != null && PlayerManager.Instance)
                    {
                        if (PlayerManager.Instance.GetPlayCharacter() == CharacterObj)
                        {
                            CharacterObj.AddSkillText(_skill.Name);
                        }
                    }
                }

				CharacterObj.NavMeshAgentStopMove();
                _playCount++;
			}
            else if (_skill.Distance == 0 || (CharacterObj._target != null && Vector3.Distance(CharacterObj.transform.position, CharacterObj._target.transform.position) - CharacterObj._radius - CharacterObj._target._radius <= _skill.Distance) || _isPvpArena == true)
            {
                // A cast starts when distance is zero, when the gap between the two edges is
                // within `Distance`, or in PvP arena mode. For example, centres 5 apart with radii
                // 0.5 and 1 give a gap of 3.5. A distance-4 skill casts, while a distance-3 skill
                // falls to the move branch below.
                CharacterObj.MoveStop();

                if(CharacterObj._target)
                {
                    CharacterObj.transform.LookAt(CharacterObj._target.transform.localPosition);

                    // Reaching a portal as the target ends the skill in idle before any animation
                    // plays.
                    if(CharacterObj._target._isPortal)
                    {
                        CharacterObj.ChangeState(CharacterStateType.eIdle);
                        return;
                    }
                }

                CharacterObj.PlayAnimation(_skillAniName);
                _useSkill = true;

                if (_playCount == 0)
                {
                    // Only the first play of a cast resets the cooldown and shows the skill name
                    // to the player.
                    CharacterObj._skillCoolTime[_skillIdx].ResetCoolTime();

                    if (CharacterObj != null && PlayerManager.Instance)
                    {
                        if (PlayerManager.Instance.GetPlayCharacter() == CharacterObj)
                        {
                            CharacterObj.AddSkillText(_skill.Name);
                        }
                    }
                }

				if(_skill.SkillType == SkillType.kRush)
				{
					// Rush skills move the character using the missile distance and speed. Other
					// skills stop the nav agent so the caster stands still.
					CharacterObj.SetRush(_skill.MissileDistance, _skill.MissileSpeed);
				}
				else
				{
					CharacterObj.NavMeshAgentStopMove();
				}
					
                _playCount++;
            }
            else
            {
				// When out of range, `MoveToPoint` is called again on every frame so the chase
				// follows a moving target.
				if(CharacterObj._target)
				{
                	CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
				}
            }

            // With the joystick, a left-button press during auto quest play cancels a skill that
            // has not yet started, but only in the listed battle types. Avoidance and speed are
            // restored before returning to idle.
            if (GameOptionsUI.Instance.IsJoystick)
			{
				if ((QuestManager.Instance.IsAuto) && CharacterObj == PlayerManager.Instance.GetPlayCharacter() && _useSkill == false && Main.Instance.onLeftButtonDown && CharacterObj._isEnemy == false)
				{
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest
					    || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle
					    || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena
					    || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge
						|| BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
					{
						CharacterObj.MoveStop();
						CharacterObj.SetAvoidance(ObstacleAvoidanceType.HighQualityObstacleAvoidance);
						CharacterObj.SetMoveSpeed(CharacterObj._runSpeed);
						CharacterObj.ChangeState(CharacterStateType.eIdle);
						return;
					}
				}
			}
			else
			{
				//모바일 환경에서..
				if (CharacterObj == PlayerManager.Instance.GetPlayCharacter() && _useSkill == false && Main.Instance.onLeftButtonDown && CharacterObj._isEnemy == false)
				{
					// On mobile the same cancel applies without the auto check. The battle list
					// includes guild quest and guild PvP but not challenge.
					if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest
							|| BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle
							|| BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena
							|| BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial
							|| BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest
							|| BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
					{
						CharacterObj.MoveStop();
						CharacterObj.SetAvoidance(ObstacleAvoidanceType.HighQualityObstacleAvoidance);
						CharacterObj.SetMoveSpeed(CharacterObj._runSpeed);
						CharacterObj.ChangeState(CharacterStateType.eIdle);
						return;
					}
				}
			}
        }
        else
        {
            if (CharacterObj.IsPlayAnimation(_skillAniName) == false)
            {
				if (_skill.SkillType == SkillType.kReplay)
				{
					// Replay skills re-arm until `_playCount` reaches `SkillNo`. With a `SkillNo`
					// of 3 the clip plays at counts 0, 1 and 2, then the state ends at 3.
					if (_playCount < _skill.SkillNo)
					{
						_useSkill = false;	
						return;
					}
				}

                // When the cast ends, movement settings are restored before idle, and a rush is
                // ended after the state change.
                CharacterObj.MoveStop();
                CharacterObj.SetAvoidance(ObstacleAvoidanceType.HighQualityObstacleAvoidance);
                CharacterObj.SetMoveSpeed(CharacterObj._runSpeed);
                CharacterObj.ChangeState(CharacterStateType.eIdle);

				if (_skill.SkillType == SkillType.kRush)
				{
					CharacterObj.EndRush();
				}

                return;
            }
        }

    }

    //--------------------------------------------------------------------------------
    public void SetSkillAni(string skillAniName, int skillNumber)
    {
        // This must run before `Execute` so `Update` knows which clip and cooldown slot to use.
        _skillAniName = skillAniName;
        _skillIdx = skillNumber;
    }

    //--------------------------------------------------------------------------------
    public void SetSkillAniPvpArena(string skillAniName, int skillNumber)
    {
		// The PvP arena variant also sets the flag that bypasses the range check for later casts.
		_isPvpArena	= true;
        _skillAniName = skillAniName;
        _skillIdx = skillNumber;
    }

    //--------------------------------------------------------------------------------
    public override void Execute()
	{
		base.Execute();

		if (CharacterObj != null)
		{
			// Each entry starts a fresh cast with no plays counted.
			_useSkill = false;
			_playCount	= 0;
		}

		if(CharacterObj._isHero && !CharacterObj._isEnemy)
		{
			// The sound name is built from the first three characters of `DataCode` plus `_skill`.
			// `Substring` throws if the code is shorter than three characters.
			string heroCode = CharacterObj.DataCode.Substring(0, 3);
			SoundManager.Instance.PlaySound(heroCode + "_skill");
		}
    }

	/// <summary>
	/// `IsLastSkillCount` is false with no skill set and true for any non-replay skill. A replay
	/// skill is true only once `_playCount` equals `SkillNo`, for example 3 of 3.
	/// </summary>
	public bool IsLastSkillCount()
	{
		if (_skill != null)
		{
			if (_skill.SkillType == SkillType.kReplay)
			{
				if(_playCount == _skill.SkillNo)
					return true;
			}
			else
			{
				return true;
			}
		}
		return false;
	}
}

//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
//--------------------------------------------------------------------------------
public class CharacterState : MonoBehaviour
{
    //--------------------------------------------------------------------------------
    private CharacterStateType _stateType;

    //--------------------------------------------------------------------------------
    private Character _characterObj;

    //--------------------------------------------------------------------------------
    public CharacterState()
    {
	}

	//--------------------------------------------------------------------------------
    public CharacterStateType StateType
    {
        get
        {
            return _stateType;
        }
        set
        {
            _stateType = value;
        }
    }

    //--------------------------------------------------------------------------------
    public Character CharacterObj
    {
        get
        {
            return _characterObj;
        }
    }

    //--------------------------------------------------------------------------------
    public virtual void Awake()
    {
        // Starting disabled keeps this state's `Update` and `FixedUpdate` silent until `Execute`
        // is called.
        enabled = false;
        // `CharacterObj` comes from the same GameObject and stays null if there is no `Character`
        // component there.
        _characterObj = this.gameObject.GetComponent<Character>();
    }

    //--------------------------------------------------------------------------------
    // Start is called before the first frame update
    private void Start()
    {
        
    }
    //--------------------------------------------------------------------------------
    // Update is called once per frame
    private void Update()
    {
        
    }

    //--------------------------------------------------------------------------------
    public virtual void Execute()
    {
        // Subclasses call this first so the component is enabled before their own setup.
        enabled = true;
    }

    //--------------------------------------------------------------------------------
    public virtual void StateStop()
    {
        // Disabling the component stops its per-frame polling.
        enabled = false;
    }
}
