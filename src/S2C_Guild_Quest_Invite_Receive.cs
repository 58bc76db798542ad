/// <summary>
/// Pushed to an invited player: who invites, and for which boss type.
/// </summary>
public class S2C_Guild_Quest_Invite_Receive
{
    public string Name;
    public string SendUserID;
    public int BossType;
}
