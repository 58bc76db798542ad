/*
 * Message bodies for the collection event: the event list with per-slot reward items, claiming a
 * reward, re-rolling reward choices, and the ranking with its reward table. GatherEventInfo tracks
 * the current item count against the total, and re-rolls used against re-rolls allowed. Rank
 * rewards arrive as groups of items, each tagged with its slot.
 */
using System.Collections.Generic;
using UnityEngine;

#region 모으기 이벤트

public class GatherRewardItemInfo
{
    public int rewatd_type;
    public int table_id;
    public int count;

    /// <summary>
    /// Unlike EventGatherRankRewardItem, each slot item also carries a price.
    /// </summary>
    public int price;        // 각 슬롯에 들어갈 아이템 가격
}

public class GatherEventInfo
{
    public int event_id;
    public int event_type;
    public int gather_item_table_id;
    public bool is_active;
    public int current_gather_item_count;
    public int total_gather_item_count;
    public string event_name;
    public int end_time_seconds;

    /// <summary>
    /// Reward slots keyed by an integer, each holding a type, table id, count and price.
    /// </summary>
    public Dictionary<int, GatherRewardItemInfo> reward_list;

    public int get_reward_idx;
    public int max_reflesh_count;
    public int reflesh_count;
}

// 모임 이벤트
public class C2S_Event_Gather_List { }
public class S2C_Event_Gather_List
{
    public GatherEventInfo[] event_list;
}

// 달성 보상 받기
public class C2S_Event_Gather_GetReward 
{
    public int event_id;
}
public class S2C_Event_Gather_GetReward
{
    public int result;
    public int get_reward_idx;
}

// 보상 품목 다시 뽑기
public class C2S_Event_Gather_Reflesh 
{
    public int event_id;
}
public class S2C_Event_Gather_Reflesh
{
    public int result;
    public int reflesh_count;
}

// 랭킹 리스트 조회
public class EventGatherRankUserInfo
{
    public int rank;
    public string nickname;
    public int total_get_count;
}
public class C2S_Event_Gather_RankList
{
    public int event_id;
}
/// <summary>
/// top_list and my_rank_list are both arrays; rank and rank_rate give the player's own standing as
/// separate numbers.
/// </summary>
public class S2C_Event_Gather_RankList
{
    public EventGatherRankUserInfo[] top_list;
    public EventGatherRankUserInfo[] my_rank_list;

    public int rank;
    public int rank_rate;
}

// 랭킹 보상 목록 조회
public class EventGatherRankRewardItem
{
    public int rewatd_type;
    public int table_id;
    public int count;
}
public class EventGatherRankRewardInfo
{
    public int reward_slot_idx;     // 보상 목록의 슬롯 위치
    public EventGatherRankRewardItem[] reward_items;
}
public class C2S_Event_Gather_RankRewardList { }
public class S2C_Event_Gather_RankRewardList
{
    /// <summary>
    /// Maps an integer key to an array of reward groups, each naming its own slot in
    /// reward_slot_idx.
    /// </summary>
    public Dictionary<int, EventGatherRankRewardInfo[]> reward_list;
}
#endregion
