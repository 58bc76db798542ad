/// <summary>
/// Join request outcomes numbered 0 to 3, with kSuccess as zero.
/// </summary>
public enum PAJoinResult
{
    kSuccess,
    kNotEnoughPlayPoint,
    kInFriendPlayTime,
    kNotRightTime
}
