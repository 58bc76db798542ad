/// <summary>
/// Mail sort keys: RECV zero, EXPIRE one, ITEM two.
/// </summary>
public enum MailSortType
{
	RECV,
	EXPIRE,
	ITEM
}
