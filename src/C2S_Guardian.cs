/// <summary>
/// Message types for listing guardians and running their upgrades. Each client request (C2S) names
/// a guardian by table id, and upgrade requests also say whether gems pay. The matching server
/// reply (S2C) returns a result code with the table id and an end time or level. GuardianInfo is
/// the list element: setting table_id through the property stores the id and looks up its
/// GuardianTableData row in one step.
/// </summary>
public class GuardianInfo
{
	public GuardianTableData _tableData;
	public int _tableId;
	/// <summary>
	/// Assigning _tableId directly skips the lookup, so _tableData keeps whatever row was loaded
	/// for the previous id.
	/// </summary>
	public int table_id
	{
		get { return _tableId; }
		set
		{
			_tableId = value;
			_tableData = Table<GuardianTableData>.GetProperty(_tableId);
		}
	}

	public bool is_upgrade;
	public int upgrade_end_seconds;
	public float lastSummonTime;
	public int level;
}

public class C2S_Guardian_List
{
    public string uid;
}

public class S2C_Guardian_List
{
    public string uid;
    public GuardianInfo[] guardian_list;
}

public class C2S_Guardian_Upgrade
{
	public int table_id;
	public bool IsUseGem;
}

public class C2S_Guardian_Upgrade_Level
{
	public int table_id;
	public bool IsUseGem;
}

public class S2C_Guardian_Upgrade_Level_Up
{
	public int result;
	public int level;
}

public class S2C_Guardian_Upgrade
{
	public int result;
	public int table_id;
	public int upgrade_end_seconds;
}

public class S2C_Guardian_Upgrade_Level
{
	public int result;
	public int table_id;
	public int baselevel;
}

public class C2S_Guardian_Upgrade_Cancel
{
	public int table_id;
}

public class S2C_Guardian_Upgrade_Cancel
{
	public int result;
	public int table_id;
}

public class S2C_Guardian_Update_UpgradeTime
{
	public int table_id;
	public int upgrade_end_seconds;
}

public class S2C_Guardian_Upgrade_Compleate
{
	public int table_id;
}

public class C2S_Guardian_Upgrade_Immediate_Gem
{
	public int table_id;
}

public class S2C_Guardian_Upgrade_Immediate_Gem
{
	public int table_id;
	public int immediate_gem_count;
}

public class C2S_Guardian_Upgrade_Immediate
{
	public int table_id;
}

public class S2C_Guardian_Upgrade_Immediate
{
	public int result;
	public int table_id;
}
