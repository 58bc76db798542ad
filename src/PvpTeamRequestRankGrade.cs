/// <summary>
/// Grades run NONE 0 through GUARDIAN 10, matching PvpArenaRequestRankGrade's numbering.
/// </summary>
public enum PvpTeamRequestRankGrade
{
    NONE,
    IRON,
    BRONZE,
    SILVER,
    GOLD,
    QUARTZ,
    RUBY,
    DIAMOND,
    CHALLENGER,
    CHAMPION,
    GUARDIAN
}
