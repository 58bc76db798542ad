/*
 * Loads the "GiveNameTable" sheet into GiveNameData rows on Awake and offers lookups by ID or by
 * first name through a static Instance.
 */
using UnityEngine;

class GiveName : InfoTable 
{
	static public GiveName Instance;
	public GiveName ()
	{
	}

	public GiveNameData [] Table { get { return (GiveNameData [])_infoes; } }

	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "GiveNameTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
		return new GiveNameData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new GiveNameData();
	}
	
	static public GiveNameData GetProperty( int id )
	{
		GiveNameData ret = System.Array.Find(Instance.Table, delegate(GiveNameData rsh) {
			return rsh.ID == id;
		});
		
		return ret;
	}
	
	/// <summary>
	/// Matches firstname, taken from the "Name" column, with an exact case-sensitive comparison;
	/// returns the first match or null.
	/// </summary>
	static public GiveNameData GetPropertyFromName( string spriteName )
	{
		GiveNameData ret = System.Array.Find(Instance.Table, delegate(GiveNameData rsh) {
			return rsh.firstname == spriteName;
		});
		
		return ret;
	}
}
