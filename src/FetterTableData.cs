/*
 * One fetter: an ID, a name, a type stored as an integer, five hero group entries and one effect
 * value.
 */
using UnityEngine;

public class FetterTableData : TableInfo 
{
	public int ID;
	public FetterType FetterType;
    public int[] FetterHeroGroup = new int[5];
    public int[] FetterEffect = new int[1];
    public string FetterTip;
    public string name = string.Empty;

    public string Name
    {
        get { return name; }
    }

	public FetterTableData () {

	}

	public override void ReadInfo( TextDataTable table, int index )
	{
		ID = table.GetInt( index, "ID" );
		name = table.GetString(index, "Name");
		// The integer is cast straight to FetterType, so a value with no named member is kept as
		// that number; an empty cell gives 0.
		FetterType = (FetterType)table.GetInt(index, "FetterType");
		// Columns FetterHeroGroup1 to FetterHeroGroup5 fill indices 0 to 4.
		FetterHeroGroup[0] = table.GetInt(index, "FetterHeroGroup1");
		FetterHeroGroup[1] = table.GetInt(index, "FetterHeroGroup2");
		FetterHeroGroup[2] = table.GetInt(index, "FetterHeroGroup3");
		FetterHeroGroup[3] = table.GetInt(index, "FetterHeroGroup4");
		FetterHeroGroup[4] = table.GetInt(index, "FetterHeroGroup5");
		FetterEffect[0] = table.GetInt(index, "FetterEffect1");
		FetterTip = table.GetString(index, "FetterTip");
	}
}
