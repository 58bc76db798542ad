/*
 * One filter word per row. On reading it is lowercased using the current culture's rules.
 */
using UnityEngine;

public class SlangFilter1TableData : TableInfo
{
	public int ID;
	public string FilterStr = string.Empty;
	
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		FilterStr = table.GetString(index, "FilterStr").ToLower();
	}

}
