/// <summary>
/// User response outcomes numbered 0 to 2, with kSuccess as zero.
/// </summary>
public enum PAUserResponeResult
{
    kSuccess,
    kWaitTime,
    kNotEnoughGem
}
