/*
 * Loads the "ChatFilterTable" text sheet into ChatFilterTableData rows when the component awakes
 * and exposes them through a static Instance with a linear lookup by ID.
 */
using UnityEngine;

public class ChatFilterTable : InfoTable 
{
	static public ChatFilterTable Instance;
	public ChatFilterTable ()
	{
	}

	public ChatFilterTableData [] Table { get { return (ChatFilterTableData [])_infoes; } }

	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "ChatFilterTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
        return new ChatFilterTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new ChatFilterTableData();
	}
	
	/// <summary>
	/// Returns the first row whose ID matches, scanning in sheet order, or null when none does.
	/// </summary>
	static public ChatFilterTableData GetProperty( int id )
	{
		ChatFilterTableData ret = System.Array.Find(Instance.Table, delegate(ChatFilterTableData rsh) {
			return rsh.ID == id;
		});
		
		return ret;
	}
}
