/*
 * One tip row read by column name: ID and TipNumber as integers, where empty cells give 0, plus
 * title, image, description and position strings.
 */
using UnityEngine;

public class FailedTipTableData : TableInfo 
{
	public int ID;
	public int TipNumber;
	public string Title;
    public string Image;
	public string Description;
    public string PositionInfo;

	public FailedTipTableData () {
	}

	public override void ReadInfo( TextDataTable table, int index )
	{
		ID = table.GetInt( index, "ID" );
		TipNumber = table.GetInt( index, "TipNumber" );
		Title = table.GetString( index, "Title" );
		Image = table.GetString( index, "Image");
		Description = table.GetString( index, "Description" );
		PositionInfo = table.GetString( index, "PositionInfo");
	}
}
