/// <summary>
/// End results numbered 0 to 3, from kSuccess through kHack.
/// </summary>
public enum TownBattleEndResult
{
    kSuccess,
    kFail,
    kInvalidSession,
    kHack
}
