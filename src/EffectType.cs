/// <summary>
/// Four effect kinds with implicit values zero to three, None first.
/// </summary>
public enum EffectType
{
	None,
	Once,
	Loop,
	Missile
}
