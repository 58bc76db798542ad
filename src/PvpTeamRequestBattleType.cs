/// <summary>
/// Same values as PvpArenaRequestBattleType: NONE -1, TEAM 0, ARENA 1.
/// </summary>
public enum PvpTeamRequestBattleType
{
    NONE = -1,
    TEAM,
    ARENA
}
