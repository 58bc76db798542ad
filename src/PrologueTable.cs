/*
 * Unity component that loads the prologue rows. Awake registers this object as the static Instance
 * and sets the file name before the InfoTable base runs; the two overrides give the base typed
 * arrays and rows.
 */
using UnityEngine;

public class PrologueTable : InfoTable 
	{
	
	public static PrologueTable Instance;

	public PrologueTableData[] Table { get { return (PrologueTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "PrologueTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new PrologueTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new PrologueTableData();
	}
	
	public static PrologueTableData GetProperty(int id)
	{
		// Scans the rows in order and returns the first one whose ID matches, or null. A null slot
		// in Table would throw here.
		PrologueTableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
