/*
 * Tracks a skill's remaining cooldown in time-scaled seconds, holds still while the battle is
 * paused, and keeps a 0-to-1 fill fraction for display; ResetCoolTime starts a full cycle and
 * plays the linked button's click.
 */
using UnityEngine;

public class SkillCoolTime : MonoBehaviour
{
	private const float kGLOBAL_COOLTIME = 3f;

	private float _coolTime = 0f;
	public float _waitCoolTime = 0f;
	public float _fillAmount = 0f;

	private bool _isGlobalCoolTime = false;
	private float _latsUpdateTime = 0f;

	private SkillButton _skillButton = null;
	
	void Start()
	{

	}

	void OnEnable()
	{
		_latsUpdateTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (BattleManager.Instance && BattleManager.Instance.IsPause())
		{
			// Moving the timestamp forward keeps paused time from being charged once play resumes.
			_latsUpdateTime = Time.realtimeSinceStartup;
			return;
		}

		if (_waitCoolTime >= 0f)
		{
			// 타임 스케일 때문에 예외적으로 Delta타임값 계산
			_waitCoolTime -= (Time.realtimeSinceStartup - _latsUpdateTime) * Time.timeScale;

			// Fires when less than one frame's delta remains, just before the cooldown ends.
			if ((_waitCoolTime > 0f) && (_waitCoolTime - Time.deltaTime <= 0f) && (_skillButton != null))
			{
				_skillButton.EnableAni();
			}

			if (_waitCoolTime < 0f)
			{
				_waitCoolTime = 0f;
			}

			if (_isGlobalCoolTime == true)
			{
				// Against the fixed 3-second global cooldown, 1.5 seconds left gives a fill of
				// 0.5.
				_fillAmount = _waitCoolTime / kGLOBAL_COOLTIME;
			}
			else
			{
				_fillAmount = _waitCoolTime / _coolTime;
			}

			_latsUpdateTime = Time.realtimeSinceStartup;
		}
	}

	public void SetCoolTime(float time)
	{
		_coolTime = time;
	}

	private void SetGlobalCoolTime(float time)
	{
		if (time > _waitCoolTime)
		{
			_waitCoolTime = time;
			_isGlobalCoolTime = true;
		}
	}

	public void ResetCoolTime()
	{
		_isGlobalCoolTime = false;
		_waitCoolTime = _coolTime;
		_latsUpdateTime = Time.realtimeSinceStartup;

		if (_skillButton != null)
		{
			_skillButton.PlayClick();
		}
	}

	public void SetSkillButton(SkillButton button)
	{
		_skillButton = button;
	}

	public void ClearCoolTime()
	{
		_waitCoolTime = 0f;
	}

}
