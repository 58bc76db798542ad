/// <summary>
/// The three legal texts GameOptionsUI can open in LicenesUI (keys JP_Law1 to JP_Law3).
/// </summary>
public enum lawType
{
	kLaw1,
	kLaw2,
	kLaw3
}
