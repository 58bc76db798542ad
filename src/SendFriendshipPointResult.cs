/// <summary>
/// Two results: kSuccess is 0 and kWaitTime is 1.
/// </summary>
public enum SendFriendshipPointResult
{
    kSuccess,
    kWaitTime
}
