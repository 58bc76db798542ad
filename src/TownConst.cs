/// <summary>
/// Holds a single town limit, kMaxTownPlace, set to 20.
/// </summary>
class TownConst
{
	public const int kMaxTownPlace = 20;
}
