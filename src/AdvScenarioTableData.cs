/*
 * Holds one scenario row parsed from a TextDataTable row by ReadInfo. Text columns become enums,
 * 0/1 integers become bools, and a comma-separated cell becomes a string array.
 */
using System;
using UnityEngine;

public class AdvScenarioTableData : TableInfo
{
	public int ID;
	public int ScenarioGroup;
    public AdvScenarioConditionType ConditionType;
	public int AdventureID;
	public ScenarioShapeType ShapeType;
	public int DialogueID;
	public string ScenePlayName;
    public string TitleMessage;
    public string TitleSubMessage;
    public bool BlindPanel;
	public bool GamePause;
	public string[] DisableUI;
	public int RequestMessageID;
	public int NextScenarioID;

	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		ScenarioGroup = table.GetInt(index, "ScenarioGroup");
		AdventureID = table.GetInt(index, "AdventureID");
		// Enum.Parse ignores case here but throws if the text names no member of the enum.
		ConditionType = (AdvScenarioConditionType)System.Enum.Parse(typeof(AdvScenarioConditionType), table.GetString(index, "ConditionType"), true);
		ShapeType = (ScenarioShapeType)System.Enum.Parse(typeof(ScenarioShapeType), table.GetString(index, "ShapeType"), true);
		DialogueID = table.GetInt(index, "DialogueID");
		ScenePlayName = table.GetString(index, "ScenePlayName");
        TitleMessage = table.GetString(index, "TitleMessage");
        TitleSubMessage = table.GetString(index, "TitleSubMessage");
        // Convert.ToBoolean on an int is false only for 0; any other value, such as 2, gives true.
        BlindPanel = Convert.ToBoolean(table.GetInt(index, "BlindPanel"));
        GamePause = Convert.ToBoolean(table.GetInt(index, "GamePause"));
		// Split keeps empty entries, and a cell with no commas yields a one-element array rather
		// than an empty one.
		string[] tokens = table.GetString(index, "DisableUI").Split(',');
		DisableUI = tokens;
		RequestMessageID = table.GetInt(index, "RequestMessageID");
		NextScenarioID = table.GetInt(index, "NextScenarioID");
	}
}
