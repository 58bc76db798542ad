/*
 * Per-frame attack behaviour: the character goes idle when its target vanishes, hides, dies, is a
 * portal or is on the same side outside PvP arena and boss mode, walks toward the target while out
 * of reach, and otherwise plays one of two attack animations. Enemies run this about every 0.1
 * seconds. A manually steered player drops a target beyond the joystick attack distance, and
 * LateUpdate switches to the wait state while an adventure quest is paused.
 */
using UnityEngine;

public class CharacterAttackState : CharacterState
{
	private string _curAanimationStr = "attack1";
	private int _curAttackIdx = 0;
	private float updateTime = 0.0f;

	public int GetCurrectBaseAttackIdx()
	{
		return _curAttackIdx;
	}

	private void ResetAttackAnimation()
	{
		if (CharacterObj != null)
		{
			// 기본공격1과 기본공격2를 사용하게 된다.
			_curAttackIdx = Random.Range(0, 10000) < CharacterObj._baseAttackRate ? 0 : 1;

			if (_curAttackIdx == 0)
			{
				_curAanimationStr = "attack1";
			}
			else
			{
				_curAanimationStr = "attack2";
			}
		}
	}

	public override void Awake()
	{
		base.Awake();
		StateType = CharacterStateType.eAttack;
	}
	
	public override void Execute()
	{
		base.Execute();
	}
	
	private void Update()
	{
		// The timer lets a frame through only once it passes 0.1 s and then restarts, so enemies
		// re-evaluate about ten times a second while players do every frame.
		if (CharacterObj && CharacterObj._isEnemy)
		{
			updateTime += Time.deltaTime;
			if (updateTime > 0.1f)
			{
				updateTime = 0;
			}
			else
			{
				return;
			}
		}

		if (CharacterObj == null)
			return;

		// 목표가 사라졌다면
		if (CharacterObj._target == null)
		{
			// Without a target the swing in progress is allowed to finish before going idle.
			if (CharacterObj.IsPlayAnimation(_curAanimationStr) == false)
				CharacterObj.ChangeState(CharacterStateType.eIdle);
			return;
		}

		// 타겟이 죽었는가?
		if (CharacterObj._target.IsHide())
		{
			CharacterObj._target = null;
			CharacterObj.ChangeState(CharacterStateType.eIdle);
			return;
		}

		// Same-side targets are only kept in the PvP arena or in transcript boss mode.
		if (CharacterObj._target._isEnemy == CharacterObj._isEnemy)
		{
			if(BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena &&
				CharacterObj.IsTranscriptBossMode == false)
			{
				CharacterObj._target = null;
				CharacterObj.ChangeState(CharacterStateType.eIdle);
				return;
			}
		}

		// 몬스터는 damage 애니메이션 중에 공격하지 않는다.
		if (CharacterObj._isEnemy)
		{
			if (CharacterObj.IsPlayAnimation("damage"))
			{
				return;
			}
		}

		// While the current attack animation plays, this whole block does nothing; the
		// manual-control check at the end still runs.
		if (CharacterObj.IsPlayAnimation(_curAanimationStr))
		{
		}
		else
		{
			// 네비게이션 이동 중이 아니라면
			if (CharacterObj.HasPath() == false)
			{
				// 공격 거리에 대상자가 있는가
				if (CharacterObj._target && (Vector3.Distance(CharacterObj.transform.position, CharacterObj._target.transform.position) - CharacterObj._radius - CharacterObj._target._radius)
					<= CharacterObj.NavStopDistance + CharacterObj._attackRange)
				{
					// In range means edge-to-edge distance: centres 3.0 apart with radii 0.5 and
					// 0.5 leave a gap of 2.0, which attacks when NavStopDistance plus _attackRange
					// is at least 2.0.
					if (CharacterObj._target && CharacterObj._isTownObject == false)
						CharacterObj.transform.LookAt(CharacterObj._target.transform.localPosition);

					if (CharacterObj._target._isPortal == true)
					{
						CharacterObj.ChangeState(CharacterStateType.eIdle);
						return;
					}
					// 해당 애니메이션이 플레이 중이 아니라면 공격!
					if (CharacterObj.IsPlayAnimation(_curAanimationStr) == false)
					{
						if (CharacterObj._target.IsDead)
						{
							CharacterObj._target = null;
							CharacterObj.ChangeState(CharacterStateType.eIdle);
							return;
						}

						// The animation is re-rolled before playing, so each new swing can pick
						// either attack.
						ResetAttackAnimation();
						if (CharacterObj._isTownObject == false)
							CharacterObj.gameObject.transform.LookAt(CharacterObj._target.transform.localPosition);

						CharacterObj.PlayAnimation(_curAanimationStr);
						CharacterObj.NavMeshAgentStopMove();
					}
					CharacterObj.MoveStop();
				}
				else if (CharacterObj._target != null && !CharacterObj.HasPath() && !CharacterObj.IsPlayAnimation(_curAanimationStr))
				{
					// Out of range and not on a path: start a path to the target.
					CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
				}
			}
			// 이동 중에 공격 거리에 들어왔다면
			else if (CharacterObj._target && CharacterObj._target._isPortal == false &&
				(Vector3.Distance(CharacterObj.transform.position, CharacterObj._target.transform.position) - CharacterObj._radius - CharacterObj._target._radius)
				<= CharacterObj.NavStopDistance + CharacterObj._attackRange)
			{
				// Came into range while still walking a path: stop before swinging.
				CharacterObj.MoveStop();

				if (CharacterObj.IsPlayAnimation(_curAanimationStr) == false)
				{
					if (CharacterObj._target.IsDead)
					{
						CharacterObj._target = null;
						CharacterObj.ChangeState(CharacterStateType.eIdle);
						return;
					}

					ResetAttackAnimation();
					CharacterObj.gameObject.transform.LookAt(CharacterObj._target.transform.localPosition);

					CharacterObj.PlayAnimation(_curAanimationStr);
					CharacterObj.NavMeshAgentStopMove();
				}
			}
			else if (CharacterObj.IsPlayAnimation(_curAanimationStr) == false && CharacterObj._target != null)
			{
				// Still on a path but not yet in range: the destination is refreshed to where the
				// target is now.
				CharacterObj.MoveToPoint(CharacterObj._target.transform.localPosition);
			}
		}

		// 수동 조작 중인 플레이어가 공격 거리를 벗어나면 타겟 해제
		if (CharacterObj == PlayerManager.Instance.GetPlayCharacter() && CharacterObj._target != null && CharacterObj._bAuto == false)
		{
			HeroCharacter hero = (HeroCharacter)CharacterObj;
			float attackDistance = CharacterManager.Instance.GetAttackDistanceFromRocker(hero);
			// This distance is centre to centre, without the radii used by the range checks above.
			float distance = Vector3.Distance(CharacterObj.transform.position, CharacterObj._target.transform.position);
			if (distance > attackDistance)
			{
				// Only the auto flag of the manager for the current battle type is cleared; other
				// battle types just lose the target.
				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
				{
					QuestManager.Instance.IsAutoNomal = false;
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
				{
					ChallengeBattleManager.Instance.IsAutoNomal = false;
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
				{
					WorldBossBattleManager.Instance.IsAutoNomal = false;
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
				{
					TrialBattleManager.Instance.IsAutoNomal = false;
				}

				CharacterObj._target = null;
				CharacterObj.MoveStop();
			}
		}
	}

	private void LateUpdate()
	{
		if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && QuestManager.Instance.IsPause)
		{
			if (CharacterObj != null)
			{
				CharacterObj.ChangeState(CharacterStateType.eWait);
			}
		}
	}
}
