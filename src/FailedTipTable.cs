/*
 * Loads the "FailedTipTable" sheet into FailedTipTableData rows on Awake and exposes them through
 * a static Instance.
 */
using UnityEngine;

public class FailedTipTable : InfoTable 
{
	static public FailedTipTable Instance;
	public FailedTipTable ()
	{
	}

	public FailedTipTableData [] Table { get { return (FailedTipTableData [])_infoes; } }

	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "FailedTipTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
		return new FailedTipTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new FailedTipTableData();
	}
	
	/// <summary>
	/// Returns the first row whose ID matches, scanning in sheet order, or null.
	/// </summary>
	static public FailedTipTableData GetProperty( int id )
	{
		FailedTipTableData ret = System.Array.Find(Instance.Table, delegate(FailedTipTableData rsh) {
			return rsh.ID == id;
		});
		
		return ret;
	}
}
