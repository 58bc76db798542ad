/*
 * Holds monster rows loaded on demand from a named binary file and finds rows by ID. Awake only
 * stores the static Instance; ReadFile later swaps in a data set, and GetProperty scans the
 * current array and returns null when no row matches.
 */
using UnityEngine;
using System;

public class MonsterTable : InfoTable
{
	public MonsterTableData[] Table
	{
		get { return (MonsterTableData[])_infoes; }
	}
	
	public static MonsterTable Instance;

	public override void Awake()
	{
		Instance = this;
	}

	public void ReadFile(string fileName)
	{
		// Requesting the file that is already loaded returns at once; otherwise the old rows are
		// dropped and a name such as "Monster01" loads from
		// Assets/Resources/DataTable/Monster01_bin.bytes before Done is called.
		if (fileName.CompareTo(InfoFileName) == 0)
			return;

		_infoes = null;

		InfoFileName = fileName;

		string fileTable = string.Format("Assets/Resources/DataTable/{0}_bin.bytes", InfoFileName);

		ReadTextAndSaveBinary(fileTable);
		
		Done();
	}

	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new MonsterTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new MonsterTableData();
	}
	
	public static MonsterTableData GetProperty( int id )
	{
		MonsterTableData oInfo = Array.Find (Instance.Table, delegate(MonsterTableData rsh) { return rsh.ID == id; } );
		return oInfo;
	}
}
