/// <summary>
/// Result codes carried in a reply's result field; BASE_NONE (0) means no error.
/// </summary>
public enum PACKET_ERROR
{
	BASE_NONE = 0
}
