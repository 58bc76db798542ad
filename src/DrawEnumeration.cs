/// <summary>
/// How many cards the mystery shop turns over: one, five or all of them.
/// </summary>
public enum DrawEnumeration
{
	One,
	Five,
	All,
}
