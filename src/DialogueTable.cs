/*
 * Loads the "DialogueTable" sheet into DialogueTableData rows on Awake and keeps the component in
 * a static Instance for lookups by ID.
 */
using UnityEngine;

public class DialogueTable : InfoTable 
{
	static public DialogueTable Instance;

	public DialogueTable ()
	{
	}

	public DialogueTableData [] Table { get { return (DialogueTableData [])_infoes; } }
	
	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "DialogueTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
		return new DialogueTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new DialogueTableData();
	}
	
	/// <summary>
	/// Linear search that returns the first row with the given ID, or null.
	/// </summary>
	static public DialogueTableData GetProperty( int id )
	{
		DialogueTableData ret = System.Array.Find(Instance.Table, delegate(DialogueTableData rsh) {
			return rsh.ID == id;
		});
		
		return ret;
	}
}
