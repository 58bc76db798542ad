/*
 * Data classes for the knight duel mode: info, ranked list, rewards, HP upgrade, battle start and
 * end, cancel, logs and reward list. Each holds public fields. Its arrays stay null until
 * assigned, except hps in the end message.
 */
using UnityEngine;

public class C2S_KnightDuel_Info
{
    public C2S_KnightDuel_Info() { }
}

public class S2C_KnightDuel_Info
{
    public int result;
    public int cur_rank;
    public int stay_seconds;
    public int[] hps;
    public int ticket_count;
}

public class C2S_KnightDuel_RankList
{
    public int start_rank;
    public int enemy_count;
    public int rank;
}

public class S2C_KnightDuel_RankList
{
    public int result;
    public KnighDuel_RankInfo[] mines_list;
}

public class C2S_KnightDuel_Reward
{
    public C2S_KnightDuel_Reward() { }
}

public class S2C_KnightDuel_Reward
{
    public int result;
}

public class C2S_KnightDuel_HpUp
{
    public C2S_KnightDuel_HpUp() { }
}

public class S2C_KnightDuel_HpUp
{
    public int result;
}

public class C2S_KnightDuel_Start
{
    /// <summary>
    /// portion_uids and enemy_uid are null until assigned.
    /// </summary>
    public int[] portion_uids;
    public string enemy_uid;
}

/// <summary>
/// Has the same opponent and stat fields as S2C_GuildNewWar_Start, but no end_time_seconds.
/// </summary>
public class S2C_KnightDuel_Start
{
    public int result;
    public pvpteamhero[] match_user_hero;
    public int match_user_power;
    public string match_user_nickname;
    public int attackPoint;
    public int defencePoint;
    public int hp;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}

public class C2S_KnightDuel_End
{
    public int is_win;
    /// <summary>
    /// Starts as three zeros, while S2C_KnightDuel_Info.hps has no size until assigned.
    /// </summary>
    public int[] hps = new int[3];
}

public class S2C_KnightDuel_End
{
    public int result;
    public int cur_rank;
}

public class C2S_KnightDuel_Cancel
{
    public C2S_KnightDuel_Cancel() { }
}

public class C2S_KnightDuel_Log
{
    public bool is_attacker;
}

public class S2C_KnightDuel_Log
{
    public KnightDuel_Log[] log_list;
}

public class C2S_KnightDuel_RewardList
{
    public C2S_KnightDuel_RewardList() { }
}

public class S2C_KnightDuel_RewardList
{
    public int result;
    public RewardListItem[] reward_item;
}
