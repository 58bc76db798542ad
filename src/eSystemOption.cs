/// <summary>
/// Option passed to SystemSaveType.Create when a scene starts.
/// </summary>
public enum eSystemOption
{
	TestOptionDisable
}
