/// <summary>
/// Pushed to the inviter with the invited player name and the answer.
/// </summary>
public class S2C_Guild_Quest_Invite_Response
{
    public string Name;
    public bool IsReceive;
}
