/// <summary>
/// None zero, U3dObj one, NetObj two; All, three, equals U3dObj OR NetObj.
/// </summary>
public enum ObjAmbig
{
	None,
	U3dObj,
	NetObj,
	All
}
