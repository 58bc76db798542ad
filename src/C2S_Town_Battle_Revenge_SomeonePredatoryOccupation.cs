/// <summary>
/// The empty request asks for predatory occupation entries. The reply lists targets with loot and
/// timing, and S2C_Town_BeAttack names an attacking player.
/// </summary>
public class C2SPredatoryOccupation
{
}

public class S2CPredatoryOccupation
{
    public TownPredatoryInfo[] PredatoryInfos;
}

public class S2C_Town_BeAttack
{
    public string player;
}

public class TownPredatoryInfo
{
    public string target_uid;
    public string nickname;
    public int vip;
    public int time_seconds;
    public LootedMateriel[] materiels;

	public int last_collect_time;
}
