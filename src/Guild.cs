/*
 * Data classes for the guild war: ranking, altar choice, war info, rewards, and the start, end and
 * broadcast messages of a battle. Each class is a set of public fields with an empty constructor,
 * and no class holds logic.
 */
using UnityEngine;

public class C2S_GUILD_NEWWAR_RANK
{
    public C2S_GUILD_NEWWAR_RANK() { }
}

public class S2C_GUILD_NEWWAR_RANK
{
    public int result;
    /// <summary>
    /// rank_list stays null until assigned. Each RankInfo carries rank, beliefs, guild name and
    /// guild ID.
    /// </summary>
    public RankInfo[] rank_list;

    public S2C_GUILD_NEWWAR_RANK() { }
}

public class RankInfo
{
    public int rank;
    public int beliefs;
    public string guildName;
    public string guildID;

    public RankInfo() {}
}

public class C2S_GUILD_NEWWAR_ALTAR
{
    public int altarId;

    public C2S_GUILD_NEWWAR_ALTAR() { }
}

public class S2C_GUILD_NEWWAR_ALTAR
{
    public int result;

    public S2C_GUILD_NEWWAR_ALTAR() { }
}


public class C2S_GuildWar_Info
{
    public C2S_GuildWar_Info() { }
}

public class S2C_GuildWar_Info
{
    public int result;
    public int beliefs;
    public S2C_GuildWar_Info() { }
}

public class C2S_GuildNewWar_Reward
{
    public C2S_GuildNewWar_Reward() { }
}

public class S2C_GuildNewWar_Reward
{
    public int result;
    public S2C_GuildNewWar_Reward() { }
}

public class C2S_GuildNewWar_End
{
    /// <summary>
    /// is_win and is_occupy are plain ints, and nothing here limits them to 0 or 1.
    /// </summary>
    public int is_win;
    public int is_occupy;
    public C2S_GuildNewWar_End() { }
}
public class S2C_GuildNewWar_End
{
    public int result;
    public S2C_GuildNewWar_End() { }
}


public class C2S_GuildNewWar_Start
{
    public int altarId;
    public C2S_GuildNewWar_Start() { }
}

/// <summary>
/// Carries the matched user's heroes, nickname and power. It also holds attack, defence and HP
/// values, three guild levels, and end_time_seconds.
/// </summary>
public class S2C_GuildNewWar_Start
{
    public int result;
    public int attackPoint;
    public int defencePoint;
    public int hp;

    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
    public pvpteamhero[] match_user_hero;
    public string match_user_nickname;
    public int match_user_power;
    public int end_time_seconds;
    public S2C_GuildNewWar_Start() { }
}

public class S2C_GuildNewWar_Message
{
    public int isOccupy; //점령/삭제
    public int altarId; // 제단아이디
    public string player; // 플레이어 아이디
    public S2C_GuildNewWar_Message() { }
}
