/// <summary>
/// Declares only SUCCESS at 0; other values have no name here.
/// </summary>
public enum PvpArenaGetBuffResult
{
    SUCCESS = 0
}
