/// <summary>
/// Enemy change results: kSuccess 0, kNotEnoughGold 1, kNotEnoughGem 2.
/// </summary>
public enum TownBattleEnemmyChangeResult
{
    kSuccess,
    kNotEnoughGold,
    kNotEnoughGem
}
