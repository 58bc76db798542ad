/// <summary>
/// S2C_AdvClear.advClearResult. 0 is success (AdvQuestResultUI and the guild trial test for 0);
/// kAdvClearMax is 4 as in TrialClearResult.
/// </summary>
public enum AdvClearResult
{
	kAdvClearSuccess,
	kAdvClearFail,
	kAdvClearInvalidSession,
	kAdvClearServerError,
	kAdvClearMax,
	kInvalidMessage
}
