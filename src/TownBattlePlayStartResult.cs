/// <summary>
/// Play start results numbered 0 to 3, with kSuccess as zero.
/// </summary>
public enum TownBattlePlayStartResult
{
    kSuccess,
    kNotEnoughPP,
    kNotEnoughBuff,
    kNotEnoughGold
}
