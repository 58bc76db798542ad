using UnityEngine;

/// <summary>
/// Unity component that loads the tutorial setting rows. Awake sets the static Instance, which the
/// last object to wake replaces, and the file name before base.Awake runs.
/// </summary>
public class TutorialSettingTable : InfoTable 
	{
	
	public static TutorialSettingTable Instance;

	public TutorialSettingTableData[] Table { get { return (TutorialSettingTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "TutorialSettingTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new TutorialSettingTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new TutorialSettingTableData();
	}
	
	public static TutorialSettingTableData GetProperty(int id)
	{
		// Returns the first row whose ID matches, or null. A null slot in Table would throw here.
		TutorialSettingTableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
