/*
 * One name entry: firstname comes from the "Name" column and lastName from "FamilyName", and both
 * start as empty strings.
 */
using UnityEngine;

class GiveNameData : TableInfo 
{
    public int ID;
    public string firstname = string.Empty;
    public string lastName = string.Empty;

	public GiveNameData () {
	}

	public override void ReadInfo( TextDataTable table, int index )
	{
        ID = table.GetInt(index, "ID");
        firstname = table.GetString(index, "Name");
        lastName = table.GetString(index, "FamilyName");
	}
}
