using UnityEngine;

/// <summary>
/// Unity component that loads the tip text rows. Awake registers the static Instance and the file
/// name before base.Awake runs, and GetProperty looks up a row by ID.
/// </summary>
public class TipStringTable : InfoTable 
	{
	
	public static TipStringTable Instance;

	public TipStringTableData[] Table { get { return (TipStringTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "TipStringTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new TipStringTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new TipStringTableData();
	}
	
	public static TipStringTableData GetProperty(int id)
	{
		// Returns the first row with the matching ID, or null. A null slot in Table would throw
		// here.
		TipStringTableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
