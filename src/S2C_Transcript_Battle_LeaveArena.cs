/// <summary>
/// Sent when a player leaves an arena; it names the new owner.
/// </summary>
public class S2C_Transcript_Battle_LeaveArena
{
    public int result;
    public int CurArenaOwnerID;

    // 누가 아레나를 나갓는가?
    public int LeaveUserID;
}
