/*
 * Messages for the PVP arena: info and join exchanges, readiness, start and end-time notices, and
 * per-action messages for moving, switching heroes, changing targets, attacking, using skills,
 * damage, death and user responses. Many actions come as a C2S and S2C class with matching fields,
 * the S2C side adding an int result. Players and heroes are mostly identified by int uids.
 * PAUserHeroInfo gathers one player's heroes, positions, combat counters and stats.
 */
using System.Collections.Generic;

public class C2S_PAInfo
{
}

public class S2C_PAInfo
{
    public int result;
    public int pvp_arena_play_point;
    public int pvp_arena_play_point_charge_time_seconds;
    public int cur_season_group;
    public int cur_season_rank;
    public int cur_season_total_user_count;
    public int cur_season_point;
    public int cur_season_play_count;
    public int cur_season_end_seconds;
    public int next_season_start_seconds;
    public int pre_season_reward;
    public int cur_season_kill;
    public int cur_season_death;
    public int cur_season_assist;
    public int cur_season_group_rank;
    public bool isReward;
}

public class C2S_PAJoin
{
    public int[] portion_uids;
}

public class S2C_PAJoin
{
    public int pvp_grade;
    public int PAJoinResult;
    /// <summary>
    /// pvp_server and pvp_port give a host and port, separate from the PAJoinResult code.
    /// </summary>
    public string pvp_server;
    public int pvp_port;
}

/// <summary>
/// One player's arena state: nickname, uid, heroes with their characters and positions, kill and
/// death counts, battle score, stats, guild levels and kill-streak counters.
/// </summary>
public class PAUserHeroInfo
{
    public string nick_name;
    public int user_uid;
    public SomeoneInfo[] hero;
    public int play_hero_index;
    public int start_zone_index;
    public HeroCharacter[] heroCharacter;
	public int killCount;
	public int deadCount;
	public HeroPosInfo[] heroposinfo;

	public int battleScore;
	/// <summary>
	/// Both dictionaries are created with the object, so they start empty rather than null.
	/// </summary>
	public Dictionary<int, int> DamagedDic = new Dictionary<int, int>();    // <유저uid, 조각>
	public Dictionary<int, int> KilledDic = new Dictionary<int, int>();    // <유저uid, 조각>
	public SomeoneInfo[] SummonHero;
	public int attackPoint;
	public int defencePoint;
	public int hp;
	public int GuildAttackLevel;
	public int GuildDefenceLevel;
	public int GuildHpLevel;
	public int StartPosIndex;

	/// <summary>
	/// These three counters are plain ints; nothing in this class updates them.
	/// </summary>
	public int lastKillTime;
	public int KillContinueCount;
	public int KillMuchCount;
}

public class C2S_PAAllUserHeroInfo
{
    public int pvp_room_uid;
}

public class S2C_PAAllUserHeroInfo
{
    public int result;
    public PAUserHeroInfo[] user_info_list;
}

public class S2C_PAOtherUserInfoHeroInfo
{
    public PAUserHeroInfo[] user_infos;

    /// <summary>
    /// Returns the first entry, so user_infos must be non-null and hold at least one element or the
    /// getter throws.
    /// </summary>
    public PAUserHeroInfo user_info
    {
        get
        {
            return user_infos[0];
        }
    }

    public bool isBot;
}


/// <summary>
/// Per-hero position with its hp; PvpHeroPos below has the same coordinates and uid without hp.
/// </summary>
public class HeroPosInfo
{
	public int hp;
	public float x, y, z;
	public int herouid;
}

public class C2S_PAStart
{
    public int user_uid;
	public HeroPosInfo[] heroposinfo;
    public int play_hero_index;
}

public class S2C_PAStart
{
    public int result;
    public int buffId;
    public int end_time_seconds;
}

public class C2S_Pvp_Arena_Battle_Ready
{
    /// <summary>
    /// This uid is a string, while the other messages use int user uids.
    /// </summary>
    public string uid;
    public int pvp_grade;
	public bool isAuto;
}

public class S2C_Pvp_Arena_Battle_Ready
{
    public int result;
    public int user_uid;
    public int start_zone_index;
    public int end_time_seconds;
    public bool is_start;
}

public class C2S_Pvp_Arena_Battle_EndTime
{
}

public class S2C_Pvp_Arena_Battle_EndTime
{
    public int end_time_seconds;
    public bool is_start;
}

/// <summary>
/// isRebirth exists only on the request; the response echoes the other fields but not this one.
/// </summary>
public class C2S_PAChangeHero
{
    public int user_uid;
    public int max_hp;
    public int play_hero_index;
    public float x;
    public float y;
    public float z;
	public bool isRebirth;
}

public class S2C_PAChangeHero
{
    public int result;
    public int user_uid;
    public int max_hp;
    public int play_hero_index;
    public float x;
    public float y;
    public float z;
}

public class PvpHeroPos
{
    public float x;
    public float y;
    public float z;
    public int herouid;
}

public class C2S_PAMove
{
    public int user_uid;
    public PvpHeroPos[] heroposinfo;
}

public class S2C_PAMove
{
    public int result;
    public PvpHeroPos[] heroposinfo;
    public int user_uid;
}

public class C2S_PAChangeTarget
{
    public int user_uid;
    public int target_user_uid;
    public int user_herouid;
    public int target_user_herouid;
}

public class S2C_PAChangeTarget
{
    public int result;
    public int user_uid;
    public int target_user_uid;
    public int user_herouid;
    public int target_user_herouid;
}

public class C2S_PABaseAttack
{
    public int attacker_uid;
    public int target_uid;
}

public class S2C_PABaseAttack
{
    public int result;
    public int attacker_uid;
    public int target_uid;
}

public class C2S_PAUseSkill
{
    public int attacker_uid;
    public int attacker_herouid;
    public int target_uid;
    public int target_herouid;
    public int skill_number;
}

public class S2C_PAUseSkill
{
    public int result;
    public int attacker_uid;
    public int attacker_herouid;
    public int target_uid;
    public int target_herouid;
    public int skill_number;
}

/// <summary>
/// The friend-hero fields mark whether the attacker or the target is a friend hero and which one,
/// alongside the regular hero uids.
/// </summary>
public class C2S_PASetDamage
{
    public int attacker_uid;
    public int attacker_herouid;
    public int target_uid;
    public int target_herouid;
    public int damage;
    public bool is_summon;
	public bool is_friendhero;
	public int friendheroid;
	public bool target_isfriendhero;
	public int target_friendheroid;
}

/// <summary>
/// The response adds target_hp alongside the echoed attacker, target and friend-hero fields.
/// </summary>
public class S2C_PASetDamage
{
    public int result;
    public int attacker_uid;
    public int target_uid;
    public int damage;
    public int target_hp;
    public bool is_summon;
	public bool is_friendhero;
	public int friendheroid;
	public bool target_isfriendhero;
	public int target_friendheroid;
	public int target_herouid;
	public int attacker_herouid;
}

/// <summary>
/// is_assist flags whether attacker_uid is credited as an assist rather than as the kill.
/// </summary>
public class S2C_PAUserDead
{
    public int user_uid;
    public bool is_assist;
    public int attacker_uid;
}

public class C2S_PAUserResponse
{
    public int user_uid;
    public int start_zone_index;
}

public class S2C_PAUserResponse
{
    public int result;
    public int user_uid;
    public int start_zone_index;
}

public class C2S_PAImmedietUserRespone
{
	public int user_uid;
	public int start_zone_index;
}

public class S2C_PAImmediateUserRespone
{
	public int result;
	public int user_uid;
	public int start_zone_index;
}
