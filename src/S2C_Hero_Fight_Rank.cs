using UnityEngine;

public class C2S_FightHeroRankList
{
    public int hero_id;
    public int start_rank;
    public int end_rank;
}

/// <summary>
/// Vs_Team_Rank.
/// 權威數據管理類
/// 玩家請求查看英雄戰力排行榜
/// </summary>
public class S2C_FightHeroRankList
{
    public int result;
    /// <summary>
    /// 0 means the player is not ranked or did not request it.
    /// </summary>
    public int cur_rank;            //英雄戰力排行名未上榜或玩家未請求的 預設為0
    /// <summary>
    /// Total hero power the client shows as the player's own value.
    /// </summary>
    public int fight;               //英雄戰力總和
    public Rank_Info[] fight_hero_rank_list;
}
///////////
public class C2S_FightGroupRankList
{
    public int start_rank;
    public int end_rank;
}

/// <summary>
/// Vs_Team_Rank.
/// 權威數據管理類
/// 玩家請求查看隊伍戰力排行榜
/// </summary>
public class S2C_FightGroupRankList
{
    public int result;
    /// <summary>
    /// 0 means the player is not ranked or did not request it.
    /// </summary>
    public int cur_rank;            //隊伍戰力排行名未上榜或玩家未請求的 預設為0
    public int fight;               //隊伍戰力總和
    public Rank_Info[] fight_group_rank_list;
}
///////
public class C2S_FightDefenseRankList
{
    public int start_rank;
    public int end_rank;
}
/// <summary>
/// Vs_Team_Rank.
/// 權威數據管理類
/// 玩家請求查看防守戰力排行榜
/// </summary>
public class S2C_FightDefenseRankList
{
    public int result;
    /// <summary>
    /// 0 means the player is not ranked or did not request it.
    /// </summary>
    public int cur_rank;            //防守隊伍戰力排行名未上榜或玩家未請求的 預設為0
    public int fight;               //防守隊伍戰力總和
    public Rank_Info[] fight_defense_rank_list;
}
public class C2S_ChallengeRankList
{
    public int start_rank;
    public int end_rank;
}
/// <summary>
/// Vs_Team_Rank
/// 權威数据管理类
/// 玩家请求挑战排行榜
/// </summary>
public class S2C_ChallengeRankList
{
    public int result;
    /// <summary>
    /// 0 means the player is not ranked or did not request it.
    /// </summary>
    public int cur_rank;//挑战排行名未上榜或玩家未请求的 预设为0
    public Rank_Info[] challenge_rank_list;//排行榜列表
}

//from client req to server for invitation
public class C2S_Invitation
{
}

//from server to client for Invitation
public class S2C_Invitation
{
    public Player[] invites;
}
//玩家请求

public class Player
{
    public int vip;
    public int leader_table_id;
    public int LoginTime;
    public int level;
    public string nickname;
    public string target_userid; 
    public Reward[] activity_info;
}

public class Reward
{
    public int activityID;
    public int state;
    public int param;
}

//from client req to server for Exchange
public class C2S_Exchange
{
    public string target_userid;
}

//from server to client for Exchange
public class S2C_Exchange
{
    public int result;
}

//from client req to server for TheAward
public class C2S_TheAward
{
    public string target_userid;
    public int activityID;
}

//from server to client for TheAward
public class S2C_TheAward
{
    public int result;
}
