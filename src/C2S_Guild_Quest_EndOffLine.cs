/// <summary>
/// Request body holding a single integer, BossID, and no behaviour.
/// </summary>
public class C2S_Guild_Quest_EndOffLine
{
    public int BossID;
}
