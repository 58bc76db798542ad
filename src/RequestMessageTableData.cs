/*
 * One request message row, holding its ID, a Position number and the Text, each read by its column
 * name.
 */
using UnityEngine;

public class RequestMessageTableData : TableInfo
{
	public int ID;  
	public int Position;  
	public string Text; 
	
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		Position = table.GetInt (index, "Position");  
		Text = table.GetString(index, "Text");
	}

}
