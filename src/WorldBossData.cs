/*
 * Keeps client-side world boss state in a singleton that is created lazily, and derives table
 * lookups from it. BossLevel selects the boss table row, BossID selects the monster row, and two
 * global table entries supply a time value and a diamond value. The msg region declares the
 * request and reply message shapes for boss info, ranking, battle start and end, leaving, cooldown
 * and reward claims. Every message class holds only public fields.
 */
using LitJson;
using UnityEngine;

public class WorldBossManager
{
    // 单例
    static WorldBossManager _instance;


    /// <summary>
    /// Created on first access and never reset, so values set on BossLevel, BossID and
    /// CurrentMonsterStep persist between reads.
    /// </summary>
    public static WorldBossManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new WorldBossManager();
            }
            return _instance;
        }
    }

    public int CurQuestId { get { return 80001; } }

    public int CurrentMonsterStep = 0;

    public int BossLevel = 0;
    /// <summary>
    /// Boss rows are keyed as 80000 plus the level, so BossLevel 3 gives 80003 and the default
    /// level 0 gives 80000.
    /// </summary>
    public int CurBossTableId
    {
        get
        {
            return 80000 + BossLevel;
        }
    }

    public int TotalTime // 挑战时间
    {
        get
        {
            return Table<GlobalTableData>.GetProperty("WorldBossCoolingTime").Note;
        }
    }

    public int CoolTimeDiamond  //冷却的花费钻石
    {
        get
        {
            return Table<GlobalTableData>.GetProperty("WorldBossCoolingJewel").Note;
        }
    }

    public WorldBossTableData CurBossTable
    {
        get
        {
            // Searches the whole table on every read and yields null when no row has the derived
            // ID; the reward window checks for that null.
            return System.Array.Find<WorldBossTableData>(Table<WorldBossTableData>.DataList, rhs => rhs.ID == Instance.CurBossTableId);
        }
    }

    public int BossID = 0;
    public MonsterTableData WorldBossMonsterTable
    {
        get
        {
            // Looked up again on each read from the current BossID, so assigning BossID is enough
            // to switch the monster row.
            MonsterTableData _mst = MonsterTable.GetProperty(BossID);
            return _mst;
        }
    }
}

#region msg

// 请求世界boss信息
public class C2S_WorldBoss_Info
{
    public string uid;
}

// 返回世界boss信息
public class S2C_WorldBoss_Info
{
    public int level;  // 档次
    public int BossID; // 怪物ID
    public string killer; // 击杀者
    public int leftTime; // 挑战boss的总时间
    public int leftHp;  // boss剩余血量
    public int coolTime; // 挑战boss 冷却的时间
    public int cdTime; // 挑战boss 冷却结束时的时间
    public bool getReward; // 是否领取奖励
    public bool isBossTime;//判断是否是boss挑战开始, 
    public int canbattlenum;
}


// 请求世界boss 排行列表
public class C2S_WorldBossRankList
{
    public int start_rank;
    public int end_rank;
}

// 返回世界boss 排行列表
public class S2C_WorldBossRankList
{
    public int result;
    public int cur_rank;
    public int damage;
    public Rank_Info[] world_boss_rank_list;
}

// 请求世界boss结束
public class C2S_WorldBossEnd
{
    public string uid;
    public int damage;
}

// 返回世界boss结束
public class S2C_WorldBossEnd
{
    public int leftHp;
    public bool isKillBoss;
}

// 请求世界boss战斗开始
public class C2S_WorldBossStart
{
}

// 返回世界boss战斗开始
public class S2C_WorldBossStart
{
    public int result; // 是否在冷却和被人击杀之后
}

// 请求离开世界boss地图
public class C2S_WorldBossLeave
{
    public string uid;
}

// 返回世界boss排行变动通知
public class S2C_WorldBossUpdate
{
    public int leftHp;
    public string kill_nickname;
}

// 请求世界boss冷却时间
public class C2S_WorldBossCoolTime
{
}

// 返回世界boss冷却时间
public class S2C_WorldBossCoolTime
{
    public int result; //是否已经冷却完了
}

// 请求领取奖励
public class C2S_WorldBossGetReward
{

}

// 返回领取奖励
public class S2C_WorldBossGetReward
{
    public int result;
}

#endregion
