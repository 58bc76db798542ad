/// <summary>
/// Response outcomes 0 to 4, kSuccess zero through kNoPlayRecord four.
/// </summary>
public enum ResponseResult
{
    kSuccess,
    kRefuse,
    kNotOnline,
    kNotEnoughPoint,
    kNoPlayRecord
}
