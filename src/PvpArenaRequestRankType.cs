/// <summary>
/// NONE is -1, so ALL takes 0 and GROUP takes 1.
/// </summary>
public enum PvpArenaRequestRankType
{
    NONE = -1,
    ALL,
    GROUP
}
