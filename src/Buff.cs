/*
 * A timed stat modifier on a character: it answers flat, rate and option-point queries by option
 * type, and when its lifetime runs out it removes itself from its owner and destroys its own
 * component.
 */
using UnityEngine;

public class Buff : MonoBehaviour
{
	public Character _owner;
	public OptionTypeEnum _optionType_1;
	public OptionTypeEnum _optionType_2;
	public int _optionPoint_1;
	public int _optionPoint_2;
	public int DamageRate;
	public int DamagePlus;
	public float _lifeTime;
	public int SkillID = -1;
	public string BuffUID = string.Empty;

	private float _lastUpdateTime = 0f;
	
	private void Awake()
	{
		_lastUpdateTime = Time.realtimeSinceStartup;
	}

	public int GetDamagePlusWithType(OptionTypeEnum optionType)
	{
		if (_optionType_1 == optionType)
			return DamagePlus;

		return 0;
	}

	public int GetDamageRateWithType(OptionTypeEnum optionType)
	{
		if (_optionType_1 == optionType)
			return DamageRate;

		return 0;
	}

	public int GetOptionPointWithType(OptionTypeEnum optionType)
	{
		int optionPoint = 0;

		if (_optionType_1 == optionType)
			optionPoint += _optionPoint_1;

		// Both slots are checked, so if both carry the queried type their points add, e.g. 100 and
		// 50 give 150.
		if (_optionType_2 == optionType)
			optionPoint += _optionPoint_2;

		return optionPoint;
	}

	private void Update()
	{
		// Counts down in real seconds, so Time.timeScale has no effect on how long a buff lasts.
		_lifeTime -= (Time.realtimeSinceStartup - _lastUpdateTime);
		if (_lifeTime <= 0f)
		{
			DestroyBuff();
		}
		_lastUpdateTime = Time.realtimeSinceStartup;
	}

	private void DestroyBuff()
	{
		_owner.RemoveBuff(this);
		Destroy(this);
	}
}
