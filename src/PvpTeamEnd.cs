/// <summary>
/// Team battle end results numbered 0 to 2, with kSuccess zero.
/// </summary>
public enum PvpTeamEnd
{
    kSuccess,
    kInvalidSession,
    kAbusing
}
