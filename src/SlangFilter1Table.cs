/*
 * Unity component that loads the first list of filter words. Awake sets the static Instance and
 * the file name before base.Awake runs, and the overrides supply typed containers and rows.
 */
using UnityEngine;

public class SlangFilter1Table : InfoTable 
	{
	
	public static SlangFilter1Table Instance;

	public SlangFilter1TableData[] Table { get { return (SlangFilter1TableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "SlangFilter1Table";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new SlangFilter1TableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new SlangFilter1TableData();
	}
	
	public static SlangFilter1TableData GetProperty(int id)
	{
		// Linear search returning the first row with the matching ID, or null. A null slot in
		// Table would throw here.
		SlangFilter1TableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
