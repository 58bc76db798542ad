/*
 * Messages for ending a town battle and for rankings. The client reports per-object destruction
 * and overall damage for a history entry, and the server answers with score, rewards and grade.
 * Separate pairs page through the overall and group rank lists by a start and end rank.
 */
using System.Collections.Generic;

public class DestroyTownObjectInfo
{
    public int uid;
	public int get_point;
	public int destroy_rate;
}

public class C2S_Town_Battle_End
{
    public int history_uid;
	public bool is_daily_list;

    public DestroyTownObjectInfo[] destroy_object_info;

	// 대문 체력 (전체파괴율)
	public int total_destroy_count;
	
    public string uid;
    public string nickname;
	public int town_battle_type;

}

public class S2C_Town_Battle_End
{
	public int battle_result;
	public int get_score;
	/// <summary>
	/// This is the same DestroyTownObjectInfo type the request sends, so each object's uid, points
	/// and destroy rate come back in the same shape.
	/// </summary>
	public DestroyTownObjectInfo[] destroy_object_info;
	// 오브젝트파괴시 획득
	public int bonus_item_id;
	public int bonus_item_count;

	//전체파괴시 획득
    public Dictionary<int, int> event_bonus_materiels;

    public int eventGartherItemCount;

    public int soulstone_count; // 티어별로 다름
	public int score;
	public int grade_table_id;
}

public class S2C_Town_Battle_RankChange
{
	public int cur_rank_all;
	public int cur_rank_group;
	public int cur_total_user_count;
	public int score;
	public int grade;
}

public class C2S_Town_Battle_RankList
{
	public int start_rank;
	public int end_rank;
}

public class S2C_Town_Battle_RankList
{
	public Rank_Info[] town_battle_rank_list;
	public int cur_rank;
	public int cur_score;
}

public class C2S_Town_Battle_GroupRankList
{
	public int start_rank;
	public int end_rank;
}

public class S2C_Town_Battle_GroupRankList
{
	public Rank_Info[] town_battle_group_rank_list;
	public int cur_rank;
	public int cur_score;
}
