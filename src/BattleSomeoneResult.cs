/// <summary>
/// S2C_Pvp_Arena_Battle_Someone.result: 0 is success, every other value a refusal.
/// </summary>
public enum BattleSomeoneResult
{
	kSuccess,
	kNotExist,
	kNotOnLine,
	kSearchTimeRange,
	kInPlayTime,
	kNotEnoughPoint,
	kNotCorrectTime,
	kRefuseTime,
	kNotOpen,
	kTimeLimit
}
