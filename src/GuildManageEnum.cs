/// <summary>
/// Five guild management actions numbered zero to four, starting at ManageAccept.
/// </summary>
public enum GuildManageEnum
{
	ManageAccept,
	ManageJoinCondition,
	ManageInvite,
	ManageGuildNotice,
	ManageGuildRelease
}
