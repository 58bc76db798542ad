/// <summary>
/// Starts a revenge battle from a history entry, sending the item uids in portion_uids. The reply
/// returns the target's town objects, level and defence record.
/// </summary>
public class C2S_Town_Battle_Revenge_Start
{
    public int history_uid;
    public int[] portion_uids;
}

public class S2C_Town_Battle_Revenge_Start
{
    public int town_battle_revenge_start_result;
    public string uid;
    public string nickname;

    public int town_table_id;
    public int level;
	public TownObjectInfo[] town_objects;

	public int defence_win_count;
	public int defence_lose_count;
}
