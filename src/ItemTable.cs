/*
 * Loads item rows from the file named ItemTable and finds rows by ID, name or attribute ID. Awake
 * stores the component in the static Instance, so the static lookups work only after it has run;
 * each lookup scans the whole array and returns the first match, or null.
 */
using System;
using UnityEngine;


public class ItemTable : InfoTable
{
	public ItemTableData[] Table
	{
		// The cast holds because CreateInfoContainer allocates ItemTableData arrays.
		get { return (ItemTableData[])_infoes; }
	}

	public static ItemTable Instance;

	public override void Awake()
	{
		Instance = this;

		InfoFileName = "ItemTable";
		base.Awake();
	}

	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new ItemTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new ItemTableData();
	}
	
	public static ItemTableData GetProperty( int id )
	{
		ItemTableData oInfo = System.Array.Find (Instance.Table, delegate(ItemTableData rsh) { return rsh.ID == id; } );
		return oInfo;
	}
	
	public static ItemTableData GetPropertyFromName( string spriteName )
	{
		ItemTableData oInfo = System.Array.Find (Instance.Table, delegate(ItemTableData rsh) { return rsh.Name == spriteName; } );
		return oInfo;
	}

	public static ItemTableData GetPropertyFromAttributeID( int id )
	{
		ItemTableData oInfo = System.Array.Find (Instance.Table, delegate(ItemTableData rsh) { return rsh.AttributeID == id; } );
		return oInfo;
	}
}
