/// <summary>
/// Guild rank values: NONE is zero, then PRESIDENT through COMMON are one to four.
/// </summary>
internal enum GUILDMEMBER
{
	NONE,
	PRESIDENT,
	VICEPRESIDENT,
	ELITE,
	COMMON
}
