/// <summary>
/// Four values starting at one, so the default zero matches no member.
/// </summary>
public enum LuaEnumType
{
	AAA = 1,
	BBB,
	CCC,
	DDD
}
