/*
 * Single loaded table of scenario rows filled through InfoTable. It offers static lookups by row
 * ID and by the adventure and condition that start a scenario.
 */
using System;
using UnityEngine;
 
public class AdvScenarioTable : InfoTable
{
	public static  AdvScenarioTable Instance;
	
	public  AdvScenarioTableData[] Table
	{
		get
		{
			return (AdvScenarioTableData[])_infoes;
		}		
	}
	
	public override void Awake()
	{
		// Each Awake overwrites Instance, so the static lookups read whichever table woke last.
		Instance = this;
        InfoFileName = "AdvScenarioTable";
		base.Awake();
	}

	public override TableInfo[] CreateInfoContainer( int size )
	{
		return new AdvScenarioTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new AdvScenarioTableData();
	}
	
    static public AdvScenarioTableData GetProperty(int id)
    {
        AdvScenarioTableData tableData = Array.Find(Instance.Table, (AdvScenarioTableData rsh) => rsh.ID == id);
        return tableData;
    }
    
    static public int GetStartID(AdvScenarioConditionType contidionType, int advID)
    {
        for (int i = 0; i < Instance.Table.Length; i++)
        {
            if( (Instance.Table[i].AdventureID == advID) && (Instance.Table[i].ConditionType == contidionType) )
            {
                return Instance.Table[i].ID;
            }
        }
        // Returns the first match in table order, or 0 when no row has both the adventure and the
        // condition.
        return 0;
    }
}
