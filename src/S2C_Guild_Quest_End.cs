/// <summary>
/// Server reply whose only content is the isWin flag.
/// </summary>
public class S2C_Guild_Quest_End
{
    public bool isWin;
}
