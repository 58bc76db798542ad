/// <summary>
/// Refresh result codes: kSuccess is zero, kUseMaxReflesh is one.
/// </summary>
public enum EventGatherRefleshResult
{
	kSuccess,
	kUseMaxReflesh
}
