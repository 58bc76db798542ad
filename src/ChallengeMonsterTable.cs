/*
 * Single loaded table of challenge-monster rows filled through InfoTable, read back as
 * MonsterTableData through a static ID lookup.
 */
using System;
using UnityEngine;
 
public class ChallengeMonsterTable : InfoTable
{
	public static  ChallengeMonsterTable Instance;
	
	public  ChallengeMonsterTableData[] table
	{
		get
		{
			return (ChallengeMonsterTableData[])_infoes;
		}		
	}
	
	public override void Awake()
	{
		Instance = this;
		InfoFileName = "ChallengeMonsterTable";
		base.Awake();
	}

	public override TableInfo[] CreateInfoContainer( int size )
	{
		return new ChallengeMonsterTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new ChallengeMonsterTableData();
	}
	
    static public MonsterTableData GetPropertys(int id)
    {
        // Linear search over the table that returns null when no row has the id; the match is
        // returned as its base monster row type.
        MonsterTableData tableData = Array.Find(Instance.table, (ChallengeMonsterTableData rsh) => rsh.ID == id);
        return tableData;
    }
}
