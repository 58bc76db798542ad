/*
 * Loads the "EquipUpAttributeTable" sheet into EquipUpAttributeTableData rows on Awake, holds them
 * in a static Instance and looks them up by upgrade level.
 */
using UnityEngine;

public class EquipUpAttributeTable : InfoTable 
{
	static public EquipUpAttributeTable Instance;
	public EquipUpAttributeTable ()
	{
	}

	public EquipUpAttributeTableData [] Table { get { return (EquipUpAttributeTableData [])_infoes; } }

	public override void Awake ()
	{
		Instance = this;
		InfoFileName = "EquipUpAttributeTable";
		base.Awake();
	}
	
	public override TableInfo [] CreateInfoContainer( int size)
	{
		return new EquipUpAttributeTableData[size];
	}

	public override TableInfo CreateInfoInstance()
	{
		return new EquipUpAttributeTableData();
	}
	
	/// <summary>
	/// Compares id with nEquipUpLevel, read from the "EquipUpGrade" column, not with an ID column;
	/// returns the first match or null.
	/// </summary>
	static public EquipUpAttributeTableData GetProperty( int id )
	{
		EquipUpAttributeTableData ret = System.Array.Find(Instance.Table, delegate(EquipUpAttributeTableData rsh) {
            return rsh.nEquipUpLevel == id;
		});
		
		return ret;
	}
}
