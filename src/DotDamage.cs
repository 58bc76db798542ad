using UnityEngine;
using System.Collections;

public class DotDamage : MonoBehaviour
{
	/// <summary>
	/// 공격 대상자
	/// </summary>
	private Character _target = null;

	/// <summary>
	/// 공격자
	/// </summary>
	private Character _attacker = null;

	/// <summary>
	/// 스킬정보
	/// </summary>
	private SkillTableData _skillInfo = null;

	/// <summary>
	/// 대미지
	/// </summary>
	private int _damage = 0;

	/// <summary>
	/// 스킬 공격 횟수
	/// </summary>
	private int _skillNo = 0;

	/// <summary>
	/// 지속 대미지 시간
	/// </summary>
	private float _dotTime;

	private void Awake()
	{
	}

	void Start()
	{

	}

	void Update()
	{

	}

	public void Setup(Character attacker, Character target, SkillTableData skillInfo, int damage)
	{
		_skillInfo = skillInfo;
		_attacker = attacker;
		_target = target;
		_skillNo = skillInfo.SkillNo;
		// Total damage is split evenly over SkillNo ticks with integer division: 100 over 3 ticks
		// is 33 each, 99 in all. SkillNo 0 throws.
		_damage = damage / _skillNo;
		_dotTime = skillInfo.DotTime;
		// DotTime is stored times 100, so 50 means a tick every 0.5 seconds.
		_dotTime = _dotTime * 0.01f;

		if (_target != null && _target._currentState.StateType != CharacterStateType.eDead)
		{
			StartCoroutine(StartDot());
		}
	}

	/// <summary>
	/// 지속 대미지를 준다.
	/// </summary>
	IEnumerator StartDot()
	{
		for (int i = 0; i < _skillNo; ++i)
		{
			if (_target != null && _target._currentState.StateType != CharacterStateType.eDead)
				_target.SetDamageHP(_attacker, _skillInfo, _damage, _skillInfo.UseHitAny, false);
			else
				break;

			// Stops right after a killing tick instead of waiting out the interval.
			if (_target._currentState.StateType == CharacterStateType.eDead)
				break;

			yield return new WaitForSeconds(_dotTime);
		}

		Destroy(this);
		yield return null;
	}
}
