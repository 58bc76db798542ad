/// <summary>
/// How one hero duel division slot is drawn by HeroDuelDivision.Setup.
/// </summary>
public enum DivisionState
{
	KNone,
	kCurrent,
	kDown,
	kUnlock,
	kLock
}
