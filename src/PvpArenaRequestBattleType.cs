/// <summary>
/// NONE is -1, so TEAM takes 0 and ARENA takes 1.
/// </summary>
public enum PvpArenaRequestBattleType
{
    NONE = -1,
    TEAM,
    ARENA
}
