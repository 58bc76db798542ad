/// <summary>
/// Rank grades run from NONE at 0 up to GUARDIAN at 10.
/// </summary>
public enum PvpArenaRequestRankGrade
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
