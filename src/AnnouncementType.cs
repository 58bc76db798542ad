/// <summary>
/// Which page AnnouncementUI shows: the notice board, the FAQ or the help page.
/// </summary>
public enum AnnouncementType
{
	kAnnouncement,
	kFAQ,
	kHelp
}
