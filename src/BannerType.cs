/// <summary>
/// What a lobby banner opens. Web is set for a banner whose SystemID is a URL; any other SystemID
/// is the number of one of the game modes below.
/// </summary>
public enum BannerType
{
	Web = 0,
	Draw,
	Shop,
	Knight,
	Free,
	MagicTrial,
	Resource,
	WorldBoss,
	Chanllenge,
	AttributeBattle,
	FirstRecharge
}
