/// <summary>
/// kUnknown is zero; the rest run up from 1000, so kSummon is 1005.
/// </summary>
public enum MycardEvaluateType
{
	kUnknown,
	kQuestClear = 1000,
	kLoginReward,
	kTownBattleClear,
	kFirstRecharge,
	kFirstDraw,
	kSummon
}
