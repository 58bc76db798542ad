/// <summary>
/// Start request outcomes numbered 0 to 2, with kSuccess as zero.
/// </summary>
public enum PAStartResult
{
    kSuccess,
    kPvpRoomFull,
    kInvalidSession
}
