/*
 * One dialogue step: portrait images, sizes and display conditions for the left and right sides, a
 * speaker name, a step number and up to five text lines.
 */
using UnityEngine;
using System;

public class DialogueTableData : TableInfo 
{
	public int ID;
	
	public string LeftImage;
	public string RightImage;

	/// <summary>
	/// An empty size cell also gives 0 through GetInt.
	/// </summary>
	public int LeftWidth = 0;
	public int LeftHeight = 0;
	public int RightWidth = 0;
	public int RightHeight = 0;

	public DialogueImageConditionType LeftCondition;
	public DialogueImageConditionType RightCondition;

	public string Name;

	public int Step;

    /// <summary>
    /// Always has five slots; Text_1 to Text_5 alias them, so each sheet column lands at index 0 to
    /// 4.
    /// </summary>
    public string[] Text = new string[5];

	public DialogueTableData () {
	}
	
	public string Text_1 { get { return Text[0]; } set { Text[0] = value;} }
	public string Text_2 { get { return Text[1]; } set { Text[1] = value;} }
	public string Text_3 { get { return Text[2]; } set { Text[2] = value;} }
	public string Text_4 { get { return Text[3]; } set { Text[3] = value;} }
	public string Text_5 { get { return Text[4]; } set { Text[4] = value;} }

	public override void ReadInfo( TextDataTable table, int index )
	{
		ID = table.GetInt( index, "ID" );
		
		LeftImage = table.GetString( index, "LeftImage" );
		RightImage = table.GetString( index, "RightImage" );
	
		LeftWidth = table.GetInt( index, "LeftWidth");
		LeftHeight = table.GetInt( index, "LeftHeight");
		RightWidth = table.GetInt( index, "RightWidth");
		RightHeight = table.GetInt( index, "RightHeight");
	
		// Parsed with ignoreCase true, so the cell's case need not match the member name. Unlike
		// GetEnum, an empty cell gets no default and Enum.Parse throws, and that error is not
		// rewrapped with the line number.
		LeftCondition = (DialogueImageConditionType)Enum.Parse(typeof(DialogueImageConditionType), table.GetString( index, "LeftCondition"), true );
		RightCondition = (DialogueImageConditionType)Enum.Parse(typeof(DialogueImageConditionType), table.GetString( index, "RightCondition"), true );
	
		Name = table.GetString( index, "Name");
		
		Step = table.GetInt( index, "Step" );
		
		Text_1 = table.GetString( index, "Text_1" );
		Text_2 = table.GetString( index, "Text_2" );
		Text_3 = table.GetString( index, "Text_3" );
		Text_4 = table.GetString( index, "Text_4" );
		Text_5 = table.GetString( index, "Text_5" );
	}
}
