/// <summary>
/// Holds the result codes that the server sends as small numbers.
/// </summary>
public class CSByteEnum
{
	public enum ActivityGetKeyResult
	{
		Success,
		FullKey
	}
}
