/*
 * One tutorial scenario step read from a table row. It holds scene, UI, spawn, clip and message
 * references, a shape type parsed into an enum, and three integer flags converted to bools.
 * DisableUI is a comma list of names. RequestMessageID is an integer that
 * RequestMessageTable.GetProperty can look up.
 */
using UnityEngine;

public class TutorialScenarioTableData : TableInfo
{
	public int ID;
	public int ScenarioGroup;
	public int ConditionScene;
	public ScenarioShapeType ShapeType;
	public int DialogueID;
	public string TargetUIName;
	public int CreateHeroID;
	public int HP;
	public int RegisterEventID;
	public string SpawnPositionID;
	public string LoadSceneID;
	public string ClipName;
	public string ScenePlayName;
	public string TitleMessage;
	public bool AutoPlayType;

	public string TargetMark;
	
	public bool BlindPanel;
	public bool GamePause;
	public string[] DisableUI;
	public int RequestMessageID;

	public int NextTutorialID;

	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		ScenarioGroup = table.GetInt (index, "ScenarioGroup");
		ConditionScene = table.GetInt (index, "ConditionScene");
		// Enum.Parse throws on an empty cell or an unknown name, so every row needs a valid
		// ShapeType, in any letter case.
		ShapeType = (ScenarioShapeType)System.Enum.Parse(typeof(ScenarioShapeType), table.GetString(index, "ShapeType"), true);
		DialogueID = table.GetInt (index, "DialogueID");
		TargetUIName = table.GetString(index, "TargetUIName");
		CreateHeroID = table.GetInt(index, "CreateHeroID");
		HP = table.GetInt (index, "HP");
		RegisterEventID = table.GetInt(index, "RegisterEventID");
		SpawnPositionID = table.GetString(index, "SpawnPositionID");
		LoadSceneID = table.GetString(index, "LoadSceneID");
		ClipName = table.GetString(index, "ClipName");
		ScenePlayName = table.GetString(index, "ScenePlayName");
		TitleMessage = table.GetString(index, "TitleMessage");
		// Each of these flags is true for any non-zero value and false for 0.
		AutoPlayType = System.Convert.ToBoolean(table.GetInt(index, "AutoPlayType"));
		TargetMark = table.GetString(index, "TargetMark");
		BlindPanel = System.Convert.ToBoolean(table.GetInt(index, "BlindPanel"));
		GamePause = System.Convert.ToBoolean(table.GetInt(index, "GamePause"));

		// Strips double quotes from both ends and splits on commas, so a cell holding "A,B" inside
		// quotes gives {A, B}. An empty cell still yields an array with one empty string, never
		// null.
		string[] ss = table.GetString(index, "DisableUI").TrimStart('"').TrimEnd('"').Split(',');
		DisableUI = ss;

		RequestMessageID = table.GetInt (index, "RequestMessageID");
		NextTutorialID = table.GetInt (index, "NextTutorialID");
	}

}
