/// <summary>
/// Request and reply pairs for upgrading a town object by uid, finishing an upgrade at once, or
/// cancelling it. Each reply echoes the uid with a result code.
/// </summary>
public class C2S_UpgradeTownObject
{
    public int uid;
    public bool IsUseGem;
}

public class S2C_UpgradeTownObject
{
    public int result;
    public int uid;
}

public class C2S_ImmediateUpgradeTownObject
{
    public int uid;
}

public class S2C_ImmediateUpgradeTownObject
{
    public int result;
    public int uid;
    public int town_object_table_id;  // 강화 끝난 시설물 table id (진동 때문에 추가)
}

public class C2S_TownObjectUpgradeCancel
{
    public int uid;
}

public class S2C_TownObjectUpgradeCancel
{
    public int result;
    public int uid;
}
