/*
 * Holds one achievement row, which ReadInfo fills from one TextDataTable row by reading each
 * column by name. The reward slots come from numbered columns. ReadInfo never assigns name, so
 * Name keeps its empty default unless something else sets the field.
 */
using UnityEngine;

public class AchievementTableData : TableInfo
{
	public int ID;
	
	public int isJump;
	public int JumpType;

    public int MissionType;
    public int AccountLevel;
	public int KindType;
	public string name = string.Empty;
	public string Sdate = string.Empty;
	public string Edate = string.Empty;
	public int Step;
	/// <summary>
	/// ID of the next row in a chain, with 0 ending it; AchievementTable walks these links.
	/// </summary>
	public int NextMission;
	public int ConditionType;
	public int ConditionDetail;
	public int ConditionCount;
	public int ConditionComplete;
	
	public string Title = string.Empty;
	public string Text = string.Empty;
	
	public int TaskRank;
	public int AccountEXP;
	/// <summary>
	/// Both arrays have three reward slots, and their length sets how many reward columns ReadInfo
	/// reads.
	/// </summary>
	public int[] ItemID = new int[3];
	public int[] ItemCount = new int[3];
	
	public int HeroID;
	public int PetID;
	
	public string RewardIcon_1 = string.Empty;
	public string RewardText_1 = string.Empty;
	public string RewardIcon_2 = string.Empty;
	public string RewardText_2 = string.Empty;
	public string StoreAchievementID = string.Empty;

    public int LevelType;

    public string Name
    {
        get
        {
            return name;
        }
    }

	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		isJump = table.GetInt(index, "isJump");
		JumpType = table.GetInt(index, "JumpType");
		MissionType = table.GetInt(index, "MissionType");
		AccountLevel = table.GetInt(index, "AccountLevel");
		KindType = table.GetInt(index, "KindType");
		Sdate = table.GetString(index, "Sdate");
		Edate = table.GetString(index, "Edate");
		Step = table.GetInt(index, "Step");
		NextMission = table.GetInt(index, "NextMission");
		ConditionType = table.GetInt(index, "ConditionType");
		ConditionDetail = table.GetInt(index, "ConditionDetail");
		ConditionCount = table.GetInt(index, "ConditionCount");
		ConditionComplete = table.GetInt(index, "ConditionComplete");
		
		Title = table.GetString(index, "Title");
		Text = table.GetString(index, "Text");
		
		TaskRank = table.GetInt(index, "TaskRank");
		AccountEXP = table.GetInt(index, "AccountEXP");
			
		// The first slot's columns have no number and later slots are numbered from 2. For
		// example, i=0 reads ItemID and ItemCount, i=1 reads Item2ID and Item2Count, and i=2 reads
		// Item3ID and Item3Count.
		for(int i = 0; i< ItemID.Length; i++)
		{
			ItemID[i] = table.GetInt(index, "Item" + (i == 0 ? string.Empty : (i+1).ToString()) + "ID");
			ItemCount[i] = table.GetInt(index, "Item" + (i == 0 ? string.Empty : (i+1).ToString()) + "Count");
		}
			
		HeroID = table.GetInt(index, "HeroID");
		PetID = table.GetInt(index, "PetID");
		
		RewardIcon_1 = table.GetString(index, "RewardIcon_1");
		RewardText_1 = table.GetString(index, "RewardText_1");
		RewardIcon_2 = table.GetString(index, "RewardIcon_2");
		RewardText_2 = table.GetString(index, "RewardText_2");
		StoreAchievementID = table.GetString(index, "StoreAchievementID");
        LevelType = table.GetInt(index, "LevelType");
	}
}
