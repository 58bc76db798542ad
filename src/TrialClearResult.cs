/// <summary>
/// kTrialClearSuccess 0, kTrialClearFail 1, and kTrialClearMax fixed at 4.
/// </summary>
public enum TrialClearResult
{
    kTrialClearSuccess,
    kTrialClearFail,
    kTrialClearMax = 4
}
