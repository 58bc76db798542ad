/*
 * A stationary enemy object built from a monster row: only defence, HP, damage sound, collider and
 * effect scale are taken, it cannot move, see or attack, starts idle and uses attribute 0.
 */
using UnityEngine;

public class QuestObjectCharacter : Character
{
	public MonsterTableData MonsterData;

	public override float GetDefencePoint()
	{
		// 방어력 = (기본방어력 * (1 + ((방어력 % + 스킬방어력 %) * 0.0001))) + 방어력 +
		float optionPlus = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_PLUS);
		float optionRate = GetBuffOptionPoint(OptionTypeEnum.kDEFENCE_RATE);

		// 방어력 증가(체력비)
		float optHpRate = GetBuffOptionPoint(OptionTypeEnum.kHP_RATE_DEFENCE);
		// Here the HP-based bonus is added to the flat part after dividing by 10000: 5000 at 40%
		// HP adds 5000 * 0.6 / 10000 = 0.3.
		optionPlus += optHpRate * (1f - GetHpRatio())/10000f;

		float result = ((_defence * (1f + (optionRate / 10000f))) + optionPlus);
		return result;
	}

	public void LoadQuestObject(MonsterTableData monsterData)
	{
		_isQuestObject = true;

		MonsterData = monsterData;
		_defence = monsterData.Defense;
		_hp = monsterData.HP;
		_maxHp = monsterData.HP;
		_damageSound = monsterData.DamageSound;

		_moveActive = false;
			
		_isEnemy = true;
		_sightDistance = 0f;
		_attackRange = 0f;
		_radius = monsterData.ColliderSize / 100f;
		_fxScale = monsterData.FxScale / 10000f;

		ChangeState(CharacterStateType.eIdle);

		_attributeID = 0;
		_attributeTableData = Table<AttributeTableData>.GetProperty(_attributeID);
	}
}
