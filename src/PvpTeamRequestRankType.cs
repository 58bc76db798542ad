/// <summary>
/// NONE is -1, leaving ALL at 0 and GROUP at 1.
/// </summary>
public enum PvpTeamRequestRankType
{
    NONE = -1,
    ALL,
    GROUP
}
