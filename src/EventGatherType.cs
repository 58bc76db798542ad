/// <summary>
/// Four gather source modes with implicit values zero through three.
/// </summary>
public enum EventGatherType
{
	kAdventure,
	kTownBattle,
	kPvpTeam,
	kPvpArena
}
