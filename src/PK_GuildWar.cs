/*
 * Packet shapes for the guild war altars: a paged list request (start position, count), its reply
 * pairing a result code with an Altar_Info array, and a request and reply for leaving one altar by
 * ID; PK_GuildWar itself holds nothing.
 */
using UnityEngine;


public class PK_GuildWar : MonoBehaviour
{
    public PK_GuildWar()
    {
    }
}

// 사도 정보 요청
public class C2S_GUILD_NEWWAR_LIST
{
    public int startPos;
    public int queryCount;
}

// 사도 정보 응답
public class S2C_GUILD_NEWWAR_LIST
{
    public int result;
    public Altar_Info[] altars_list;
}

// 사도 정보
public class Altar_Info
{
    public int Id;
    public string occupantUserId;
    public string occupatUserName;
    public string occupatGuildId;
    public string occupatGuildName;
    public int BattleStartTime;
    public int GainTime;
}

public class C2S_GUILD_NEWWAR_DESERT // 사도에서 철수
{
    public int altarId;
}

public class S2C_GUILD_NEWWAR_DESERT
{
    public int result;
    public int altarId;
}
