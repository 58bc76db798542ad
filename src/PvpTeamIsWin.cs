/// <summary>
/// Same numbering as PvpResIsWin: kWin 0, kLose 1, kDraw 2.
/// </summary>
public enum PvpTeamIsWin
{
    kWin,
    kLose,
    kDraw
}
