/// <summary>
/// Keeps the save option that a scene's start object (Main, MapTestSceneMain) chooses.
/// </summary>
public class SystemSaveType
{
	static eSystemOption _option;

	public static void Create(eSystemOption option)
	{
		_option = option;
	}
}
