/*
 * Unity component that loads the request message rows. Awake sets the static Instance, which the
 * last object to wake replaces, and names the file before base.Awake; GetProperty then finds a row
 * by ID.
 */
using UnityEngine;

public class RequestMessageTable : InfoTable 
	{
	
	public static RequestMessageTable Instance;

	public RequestMessageTableData[] Table { get { return (RequestMessageTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "RequestMessageTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new RequestMessageTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new RequestMessageTableData();
	}
	
	public static RequestMessageTableData GetProperty(int id)
	{
		// Returns the first row with the matching ID, or null if none matches. Calling it before
		// any Awake has run leaves Instance null.
		RequestMessageTableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
