/// <summary>
/// Eleven skip targets numbered zero to ten, with kNone as zero.
/// </summary>
public enum EventSkipType
{
	kNone,
	kWorldBoss,
	kPvpArena,
	kTownBattle,
	kGhostTrain,
	kChanllenge,
	kMagicTrail,
	kTownLobby,
	kAdventure,
	kInvasionBoss,
	kDraw
}
