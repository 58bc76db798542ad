/*
 * Tracks which battle type is running. StartBattle records the type and resets per-battle state;
 * EndBattle stops all characters, clears battle buffs and resets the type to kBattleTypeNone.
 * IsPause asks the quest or town battle manager whether play is paused.
 */
using UnityEngine;

public class BattleManager : MonoBehaviour {

	public static BattleManager Instance;

    private BattleTypeEnum _battleType;

    public bool _isAuto;
	public bool IsInBattleSecene;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
            Destroy(gameObject);
		}
	}

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void StartBattle(BattleTypeEnum battleType)
    {
        /*自動戦闘をOFFにする*/
        if (Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            QuestManager.Instance.IsAutoNomal = false;
        }
        else if (Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            ChallengeBattleManager.Instance.IsAutoNomal = false;
        }
        else if (Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            WorldBossBattleManager.Instance.IsAutoNomal = false;
        }
		else if (Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
		{
			TrialBattleManager.Instance.IsAutoNomal = false;
		}

		// The checks above read the type before it is overwritten here, so they clear auto mode
		// for the previous battle's type; after EndBattle that type is kBattleTypeNone and no flag
		// is cleared.
		_battleType = battleType;
        MonsterDirectionEffect.ShowCount = 0;
		IsInBattleSecene = true;
    }

    //戦闘中Pause状態を取得する
    public bool IsPause()
    {
        // Only adventure quest and town battle can report a pause; any other type returns false.
        if (Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (QuestManager.Instance.IsPause)
            {
                return true;
            }
        }
        else if (Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
        {
            if (TownBattleManager.Instance.State == TownBattleState.kPause)
            {
                return true;
            }
        }
        return false;
    }

    //戦闘終了
    public void EndBattle()
    {
        CharacterManager.Instance.SetAllStop();

        if (CharacterManager.Instance.GetCurrentBattleBuffToolTip() != null)
        {
            CharacterManager.Instance.GetCurrentBattleBuffToolTip().DestroyAllBuff();
        }
		
		_battleType = BattleTypeEnum.kBattleTypeNone;

		// Vibrates only when the stored AlertEndBattle value is 1; an unset key reads as 0.
		int vibrator = PlayerPrefs.GetInt("AlertEndBattle", 0);
		if (vibrator == 1)
		{
			Handheld.Vibrate();	
		}
	}
    //現在の戦闘のタイプを取得する
    public BattleTypeEnum GetCurrentBattleType()
    {
        return _battleType;
    }
}
