/// <summary>
/// Server reply to an offline quest end carrying only a result code.
/// </summary>
public class S2C_Guild_Quest_EndOffLine
{
    public int result;
}
