/*
 * Loads the "FetterTable" sheet into FetterTableData rows on Awake and exposes them through a
 * static Instance.
 */
using UnityEngine;

public class FetterTable : InfoTable 
{
	static public FetterTable Instance;
	public FetterTable ()
	{
	}

	public FetterTableData [] Table { get { return (FetterTableData [])_infoes; } }

	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "FetterTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
		return new FetterTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new FetterTableData();
	}
	
	static public FetterTableData GetProperty( int id )
	{
		FetterTableData ret = System.Array.Find(Instance.Table, delegate(FetterTableData rsh) {
				// Skips null slots, which remain after a row whose ReadInfo threw during the load,
				// so the search can run past them.
				if (rsh == null)
					return false;
				else
					return rsh.ID == id;
		});
		
		return ret;
	}
}
