/// <summary>
/// OtherInfos holds the invited users that joined, in the order the server returns them.
/// </summary>
public class S2C_Guild_Quest_Invite_Send
{
    public int result;
    public GuildQuestUserInfo[] OtherInfos;
}
