/*
 * One tip row: an ID and its Text, each read by column name.
 */
using UnityEngine;

public class TipStringTableData : TableInfo
{
	public int ID;  
	public string Text; 
	
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		Text = table.GetString(index, "Text");
	}

}
