/// <summary>
/// Match outcome codes: kWin is 0, kLose 1, kDraw 2.
/// </summary>
public enum PvpResIsWin
{
    kWin,
    kLose,
    kDraw
}
