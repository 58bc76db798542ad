/// <summary>
/// Five members numbered 0 to 4, with OpenedMode explicitly zero.
/// </summary>
public enum eGameBase
{
    OpenedMode = 0,
    MarkOpenMode,
    GameMode,
    Heart,
    LatestHeartTime
}
