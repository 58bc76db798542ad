/*
 * Runs the battle screen for one layer. Show starts the battle and the timer label. SetupInfos
 * builds the player's party and spawns three guard monsters as the enemy. The countdown and
 * condition coroutines end the battle as a loss through GhostTrainUIManager.Send_GhostTrain_End.
 * The "GhostTrain_PKLong" global value is the battle length in seconds, and expireTime holds the
 * seconds left; the countdown, GetElapseTime and the condition check all share it. CheckIsEnd
 * reports the result once a count reaches three, and Hide tears the scene down and returns to
 * town.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GhostTrainBattleUI : MonoBehaviour
{
    public GhostTrainUserInfo player_UserInfo;
    public GhostTrainUserInfo enemy_UserInfo;
    /// <summary>
    /// Seconds left in the battle, counted down once a second by PlayTimeCountDown; it stays 0
    /// until a countdown starts.
    /// </summary>
    public int expireTime = 0;
    
    public UILabel countDownLabel;
    
    /// <summary>
    /// Enemy monster table IDs for the current layer: the layer's GuardID and the two IDs after it,
    /// so GuardID 500 gives 500, 501 and 502. The list is rebuilt from the table on every get.
    /// </summary>
    public List<int> guardDatas
    {
        get
        {
            List<int> id = new List<int>();
            for (int i = 0; i < 3; i++)
            {
                id.Add(Table<HeroPagodaTableData>.GetProperty(GhostTrainUIManager.Instance.CurLayerNum).GuardID + i);
            }
            return id;
        }
    }
    
    private GameObject[] _playerPos;

    public GameObject[] playerPos
    {
        get { return _playerPos; }
        set { _playerPos = value; }
    }
    
    /// <summary>
    /// Spawn points for the guards; SetEnemyParty reads enemyPos[i] for each of the three guard
    /// indexes, so it needs at least three entries.
    /// </summary>
    private GameObject[] _enemyPos = new GameObject[3];

    public GameObject[] enemyPos
    {
        get { return _enemyPos; }
        set { _enemyPos = value; }
    }
    public static bool isStartFight =false; 
    public GhostTrainTopInfo playerTopInfo;
    public GhostTrainTopInfo enemyTopInfo;

    public GameObject obj_chat;
    public GameObject obj_exit;

    void Start ()
    {
    
    }
	
	
	void Update ()
    {	
	}
    
    public void Show()
    {
        TopInfoUI.Instance.Hide();
        BattleManager.Instance.StartBattle(BattleTypeEnum.kGhostTrain);
        gameObject.SetActive(true);
        obj_chat.SetActive(true);
        obj_exit.SetActive(true);
        
        // Shows the full battle length before the countdown begins, as minutes and zero-padded
        // seconds: 185 seconds shows 3 and "05".
        countDownLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime"), 
                                                        Table<GlobalTableData>.GetProperty("GhostTrain_PKLong").Note / 60, (Table<GlobalTableData>.GetProperty("GhostTrain_PKLong").Note % 60).ToString("D2"));
        PvpTeamManager.Instance.GhostTrainStart();
    }
    public void Hide()
    {
        TopInfoUI.Instance.Show();
        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.HideSimpleChat();
        }
        if (PlayerManager.Instance != null && PlayerManager.Instance._bBattleStart)
        {
            PlayerManager.Instance._bBattleStart = false;
        }
        PlayerManager.Instance.ClearHero();
        CharacterManager.Instance.SetAllStop();
        // Stops the countdown and the condition check, so neither can report a result after the
        // screen is left.
        StopAllCoroutines();
        TownInfo.Instance.LoadTownWithGhostTrainPlay();
        gameObject.SetActive(false);
    }

    #region CountDown

    public void SetCountDown()
    {
        // Stopped and started by name, so a repeated call restarts the timer instead of running
        // two countdowns at once.
        StopCoroutine("PlayTimeCountDown");
        StartCoroutine("PlayTimeCountDown", Table<GlobalTableData>.GetProperty("GhostTrain_PKLong").Note);
    }

    /// <summary>
    /// Seconds passed since the countdown began: with a 180-second battle and 130 left this returns
    /// 50. Before any countdown expireTime is 0, so it returns the full length.
    /// </summary>
    public int GetElapseTime()
    {
        return Table<GlobalTableData>.GetProperty("GhostTrain_PKLong").Note - expireTime;
    }

    IEnumerator PlayTimeCountDown(int endTime)
    {
        // Starts one above endTime so the first loop pass lands on endTime itself. With endTime 3
        // the label shows 3, 3, 2, 1, 0, each value after the first held for one second, and the
        // loss follows about four seconds after the start.
        expireTime = endTime + 1;
        UpdatePlayTime(expireTime - 1);
        while (expireTime > 0)
        {
            expireTime--;
            UpdatePlayTime(expireTime);
            yield return new WaitForSeconds(1);
        }

        // The loop exits once expireTime reaches zero or less, so this branch runs whenever time
        // has run out.
        if (expireTime <= 0)
        {
            BattleFail();
        }
        
    }

    /// <summary>
    /// Formats a second count as minutes and zero-padded seconds, so 65 gives 1 and "05".
    /// </summary>
    public void UpdatePlayTime(int count)
    {
        countDownLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime"),
                                            count / 60, (count % 60).ToString("D2"));
    }

    #endregion

    #region OnClick
    /// <summary>
    /// Reports a loss to the manager and stops every character. The timer calls it directly, and
    /// the exit confirmation box calls it by method name.
    /// </summary>
    public void BattleFail()
    {
        GhostTrainUIManager.Instance.Send_GhostTrain_End(false);
        CharacterManager.Instance.SetAllStop();
    }

    #region Chat

    public void OnClickChattingBtn()
    {
        if (GhostTrainUIManager.Instance.ghostTrainResult.gameObject.activeInHierarchy == true)
        {
            return;
        }
        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.Show();
        }
    }

    #endregion

    public void OnClickExitBtn()
    {
        if (GhostTrainUIManager.Instance.ghostTrainResult.gameObject.activeInHierarchy == true)
        {
            return;
        }
        // Asks for confirmation first; the message box calls BattleFail on this object by name, so
        // leaving counts as a loss.
        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Out"), gameObject, "BattleFail");
    }

    #endregion

    #region InfoSetup

    public void SetupInfos()
    {
        SetPlayerInfo();
        SetEnemyInfo();
    }

    /// <summary>
    /// player_UserInfo is only read here, so it must already hold the player's info when this runs.
    /// </summary>
    public void SetPlayerInfo()
    {
        PlayerManager.Instance.CreateGhostTrainPlayerParty();
        playerTopInfo.setUp(player_UserInfo, true);
    }

    public void SetEnemyInfo()
    {
        SetEnemyParty();
        enemyTopInfo.setUp(enemy_UserInfo, false);
    }

    /// <summary>
    /// Builds enemy_UserInfo from scratch for the current layer. Each guard ID with a monster-table
    /// row gets its character prefab instantiated at the matching spawn point, registered with
    /// CharacterManager and stored at the same index. A guard with no table row leaves its slot
    /// null.
    /// </summary>
    public void SetEnemyParty()
    {
        GhostTrainUserInfo guardInfo = new GhostTrainUserInfo();
        guardInfo.monsterCharacter = new MonsterCharacter[3];
        for (int i = 0; i < guardDatas.Count; ++i)
        {
            MonsterCharacter monsterChar = new MonsterCharacter();
            MonsterTableData monsterData = MonsterTable.GetProperty(guardDatas[i]);
            if (monsterData != null)
            {
                Vector3 pos = enemyPos[i].transform.localPosition;
                MONSTER_TYPE type = (MONSTER_TYPE)monsterData.MonsterType;
                string path = ResourceManager.CharacterPath() + monsterData.DataCode;
                GameObject normalObj = ResourceManager.Instance.RetrieveObject<GameObject>(path);
                if (normalObj != null)
                {
                    GameObject playerCharacter = (GameObject)GameObject.Instantiate(
                        normalObj,
                        pos,
                        Quaternion.Euler(0, -90, 0)
                        );
                    monsterChar = playerCharacter.AddComponent<MonsterCharacter>();
                    monsterChar.LoadMonster(guardDatas[i]);
                    // _pvpUID below is 1, the same value given to guardInfo.user_uid.
                    monsterChar._groupID = -1;
                    monsterChar._step = 1;
                }
                // These are set inside the loop, so they take effect only once at least one guard
                // has a table row.
                guardInfo.killCount = 0;
                guardInfo.deadCount = 0;
                guardInfo.user_uid = 1;
                guardInfo.nick_name = UserInfo.Instance.UserInfoData.nickname;
                // Guards start idle, fall back to idle by default, and cast skills on their own.
                monsterChar.ChangeState( CharacterStateType.eIdle);
                monsterChar.SetDefaultState(CharacterStateType.eIdle);
                monsterChar._isAutoSkill = true;
                monsterChar._pvpUID = 1;
                CharacterManager.Instance.AddCharacter(monsterChar);
                guardInfo.monsterCharacter[i] = monsterChar;
            }
        }
        enemy_UserInfo = guardInfo;
    }
    #endregion
    /// <summary>
    /// The player's kill count is checked first, so if both counts reach three the result is a win.
    /// Only exactly 3 matches.
    /// </summary>
    public void CheckIsEnd()
    {
        if (player_UserInfo.killCount == 3)
        {
            GhostTrainUIManager.Instance.Send_GhostTrain_End(true);
        }
        else if (player_UserInfo.deadCount == 3)
        {
            GhostTrainUIManager.Instance.Send_GhostTrain_End(false);
        }
    }

    public void CheckCondition()
    {
        StopCoroutine("StartCheckCondition");
        StartCoroutine("StartCheckCondition");
    }

    /// <summary>
    /// Watches the current layer's special condition and sends a loss once it is broken; type 0 has
    /// no condition and ends at once. Type 1 uses ConditionDetails as a time limit in seconds, type
    /// 2 fails on the first hero death, and type 3 fails when any hero's HP drops below a
    /// percentage.
    /// </summary>
    IEnumerator StartCheckCondition()
    {
        HeroPagodaTableData data = Table<HeroPagodaTableData>.GetProperty(GhostTrainUIManager.Instance.CurLayerNum);
        switch (data.ConditionType)
        {
            case 0:
                break;
            case 1:
                {  
                    // Polls once a second until the elapsed time passes the limit: with a
                    // 180-second battle and a limit of 60, the loss comes once expireTime falls
                    // below 120.
                    while (Table<GlobalTableData>.GetProperty("GhostTrain_PKLong").Note - expireTime <= data.ConditionDetails)
                    {
                        yield return new WaitForSeconds(1);
                    }
                    if (Table<GlobalTableData>.GetProperty("GhostTrain_PKLong").Note - expireTime > data.ConditionDetails)
                    {
                        GhostTrainUIManager.Instance.Send_GhostTrain_End(false);
                        yield break;
                    }
                }
                break;
            case 2:
                {  
                    while (player_UserInfo.deadCount == 0)
                    {
                        yield return new WaitForFixedUpdate();
                    }
                    if (player_UserInfo.deadCount > 0)
                    {
                        GhostTrainUIManager.Instance.Send_GhostTrain_End(false);
                        yield break;
                    }
                }
                break;
            case 3:
                {  
                    // ConditionDetails is divided by 100 with integer division to get the percent,
                    // so 5000 checks for a hero under 50% HP and 5099 still gives 50.
                    while (!hasHeroLackHp( (data.ConditionDetails/100)))
                    {
                        yield return new WaitForFixedUpdate();
                    }
                    if (hasHeroLackHp((data.ConditionDetails/100)))
                    {
                        GhostTrainUIManager.Instance.Send_GhostTrain_End(false);
                        
                    }
                }
                break;
        }
        yield break;
    }

    /// <summary>
    /// Returns true if any player hero has HP below targetPercent of its max. The threshold uses
    /// integer math: 50 percent of 999 max HP is 49950 / 100 = 499, so a hero at 498 counts and one
    /// at 499 does not.
    /// </summary>
    public bool hasHeroLackHp(int targetPercent)
    {
        for (int i = 0; i < player_UserInfo.heroCharacter.Length; i++)
        {
            if (player_UserInfo.heroCharacter[i]._hp < (targetPercent * player_UserInfo.heroCharacter[i]._maxHp /100))
            {
                return true;
            }
        }
        return false;
    }


}
