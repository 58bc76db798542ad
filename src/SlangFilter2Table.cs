using UnityEngine;

/// <summary>
/// Unity component that loads the second list of filter words, set up in the same way as the first.
/// Awake sets the static Instance and the file name before base.Awake runs.
/// </summary>
public class SlangFilter2Table : InfoTable 
	{
	
	public static SlangFilter2Table Instance;

	public SlangFilter2TableData[] Table { get { return (SlangFilter2TableData[])_infoes; } }
	
	public override void Awake()
	{	
		Instance = this;
		InfoFileName = "SlangFilter2Table";
		
		base.Awake();
	}
	
	public override TableInfo[] CreateInfoContainer(int size)
	{
		return new SlangFilter2TableData[size];
	}
	
	public override TableInfo CreateInfoInstance()
	{
		return new SlangFilter2TableData();
	}
	
	public static SlangFilter2TableData GetProperty(int id)
	{
		// Returns the first row whose ID matches, or null. A null slot in Table would throw here.
		SlangFilter2TableData data = System.Array.Find(Instance.Table, (rsh)=> rsh.ID == id);
		
		return data;
	   }
	}
