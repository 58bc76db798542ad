/// <summary>
/// One online guild member in the guild quest invite list.
/// </summary>
public class GuildInviteMember
{
	public string UserUID;
	public string nickname;
	public int Vip;
	public string FightNum;
	public int HeroID;
}
