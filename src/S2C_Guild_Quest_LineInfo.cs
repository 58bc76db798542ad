/// <summary>
/// Guild members online that can be invited to a guild quest room.
/// </summary>
public class S2C_Guild_Quest_LineInfo
{
    public int result;
    public GuildInviteMember[] Members;
}
