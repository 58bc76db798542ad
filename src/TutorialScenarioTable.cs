using UnityEngine;

/// <summary>
/// Unity component that loads the tutorial scenario rows. Awake sets the static Instance and the
/// file name before base.Awake runs, and the overrides supply typed arrays and rows to the base.
/// </summary>
public class TutorialScenarioTable : InfoTable 
	{
	
	public static TutorialScenarioTable Instance;

	public TutorialScenarioTableData[] Table { get { return (TutorialScenarioTableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "TutorialScenarioTable";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new TutorialScenarioTableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new TutorialScenarioTableData();
	}
	
	public static TutorialScenarioTableData GetProperty(int id)
	{
		// Linear search returning the first row whose ID matches, or null. A null slot in Table
		// would throw here.
		TutorialScenarioTableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
