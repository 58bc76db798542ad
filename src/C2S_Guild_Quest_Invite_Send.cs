/// <summary>
/// Request body: an array of user ids, a SendUserID, and two integers.
/// </summary>
public class C2S_Guild_Quest_Invite_Send
{
    public string[] UserID;
    public string SendUserID;
    public int BossType;
    public int TableID;
}
