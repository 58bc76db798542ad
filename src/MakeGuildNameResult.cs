/// <summary>
/// Guild name results: success is zero and each failure has an explicit negative value, down to -5.
/// </summary>
public enum MakeGuildNameResult
{
	kGuildNameMakeSuccess = 0,
	DataError = -1,
	ItemNotEnoughTip = -2,
	NotGuildBoos = -3,
	NotGuild = -4,
	kSameNickname = -5
}
