/*
 * Loads the "HeroTable" sheet into HeroTableData rows on Awake and exposes them through a static
 * Instance with a lookup by ID.
 */
using UnityEngine;

public class HeroTable : InfoTable 
{
	static public HeroTable Instance;
	public HeroTable ()
	{
	}

	public HeroTableData [] Table { get { return (HeroTableData [])_infoes; } }

	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "HeroTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
		return new HeroTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new HeroTableData();
	}
	
	/// <summary>
	/// Linear scan that returns the first row with that ID, or null.
	/// </summary>
	static public HeroTableData GetProperty( int id )
	{
		HeroTableData ret = System.Array.Find(Instance.Table, delegate(HeroTableData rsh) {
			return rsh.ID == id;
		});
		
		return ret;
	}
}
