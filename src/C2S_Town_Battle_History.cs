/// <summary>
/// Town battle history: the request picks a list with is_attack and gives a history_uid. The reply
/// echoes is_attack and returns entries with opponent, score, time and looted materials.
/// </summary>
public class TownBattleHistoryInfo
{
    public int capture_status;
    public string capture_nickname;

    public int history_uid;
    public string uid;
    public string nickname;
    public int Score;
    public int attacked_time_seconds;
    public int isRevenged;
    public int destroy_object_count;
    public LootedMateriel[] materiels;

	public bool recent_logout_history;
}

public class C2S_Town_Battle_History
{
	public bool is_attack;
    public int history_uid;
}

public class S2C_Town_Battle_History
{
	public bool is_attack;
	public TownBattleHistoryInfo[] history_list;
}
