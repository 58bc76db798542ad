/*
 * One chat filter row: an integer ID, where an empty cell reads as 0, and its filter string.
 */
using UnityEngine;

public class ChatFilterTableData : TableInfo 
{
    public int ID;
    public string FilterStr = string.Empty;
	public ChatFilterTableData () {
	}

    public override void ReadInfo(TextDataTable table, int index)
    {

        ID = table.GetInt(index, "ID");
        FilterStr = table.GetString(index, "FilterStr");
    }
}
