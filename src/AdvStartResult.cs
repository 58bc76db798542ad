/// <summary>
/// S2C_AdvStart.advStartResult. The numbers follow the codes GuildTrialInfo reads from the same
/// advStartResult field: 0 success, 2 stage not found, 3 not enough keys; 4 is the gold shortage.
/// </summary>
public enum AdvStartResult
{
	kAdvStartSuccess,
	kInvalidAdvIdx = 2,
	kNotEnoughPP,
	kNotEnoughGold
}
