using System.Collections;
using UnityEngine;

/// <summary>
/// Gold coin dropped by a dead monster (pooled prefab "Instant_Coin"). It lies on the ground for a
/// moment and then pays its gold to the running mode's manager; GetGoldImmediate pays at once,
/// as the managers do for every coin left when a stage is cleared. A coin pays only once per drop.
/// </summary>
public class InstantCoin : MonoBehaviour
{
	/// <summary>
	/// Seconds a coin lies before it is picked up, shorter than the pool's 3 s return.
	/// </summary>
	const float kPickUpDelay = 1.0f;

	int _gold;

	public void SetDropCoin(int gold)
	{
		_gold = gold;
		StopCoroutine("PickUp");
		StartCoroutine("PickUp");
	}

	IEnumerator PickUp()
	{
		yield return new WaitForSeconds(kPickUpDelay);
		GetGoldImmediate();
	}

	public void GetGoldImmediate()
	{
		if (_gold <= 0)
		{
			return;
		}

		int gold = _gold;
		_gold = 0;
		StopCoroutine("PickUp");

		switch (BattleManager.Instance.GetCurrentBattleType())
		{
		case BattleTypeEnum.kAdvQuest:
			QuestManager.Instance.GetGold(gold);
			break;
		case BattleTypeEnum.kBattleChallenge:
			ChallengeBattleManager.Instance.GetGold(gold);
			break;
		case BattleTypeEnum.kBatttleTrial:
			TrialBattleManager.Instance.GetGold(gold);
			break;
		case BattleTypeEnum.kWorldBoss:
			WorldBossBattleManager.Instance.GetGold(gold);
			break;
		}
	}
}
