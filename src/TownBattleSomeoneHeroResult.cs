/// <summary>
/// Two lookup results: kSuccess is 0 and kNotFoundUserUID is 1.
/// </summary>
public enum TownBattleSomeoneHeroResult
{
    kSuccess,
    kNotFoundUserUID
}
