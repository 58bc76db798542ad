/*
 * One prologue step read from a table row by column name. Two columns are parsed into enums
 * regardless of case, and OutPutType is stored as an integer and converted to a bool.
 */
using UnityEngine;

public class PrologueTableData : TableInfo
{
	public int ID;  
	public int Group;  
	public PrologueActionTypeEnum ActionType;
	public int Position;  
	public PrologueTextAlignTypeEnum Textalign;
	public bool OutPutType;
	public int DurationTime;
	public int NextPlayTime; 
	public string Text; 
	
	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		Group = table.GetInt (index, "Group");  
		// Enum.Parse throws on an empty cell or an unknown name, so every row needs a valid
		// ActionType and Textalign.
		ActionType = (PrologueActionTypeEnum)System.Enum.Parse(typeof(PrologueActionTypeEnum), table.GetString(index, "ActionType"), true);
		Position = table.GetInt (index, "Position");
		Textalign = (PrologueTextAlignTypeEnum)System.Enum.Parse(typeof(PrologueTextAlignTypeEnum), table.GetString(index, "Textalign"), true);
		// Any non-zero integer becomes true; 0 becomes false.
		OutPutType = System.Convert.ToBoolean(table.GetInt(index, "OutPutType"));  
		DurationTime = table.GetInt (index, "DurationTime");  
		NextPlayTime = table.GetInt (index, "NextPlayTime");  
		Text = table.GetString(index, "Text");
	}

}
