/// <summary>
/// Cancel results: kSuccess is 0 and kAlreadyCompleate is 1.
/// </summary>
public enum TownObjectUpgradeCancelResult
{
    kSuccess,
    kAlreadyCompleate
}
