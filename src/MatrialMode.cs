/// <summary>
/// Four material selection modes, heroPic zero through itemUp three.
/// </summary>
public enum MatrialMode
{
	heroPic,
	heroUp,
	townUp,
	itemUp
}
