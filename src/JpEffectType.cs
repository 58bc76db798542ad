/// <summary>
/// Kind of effect the lucky-box draw screen adds: kNormal effects are tracked for removal, kBG is
/// the background and kFire the item card's fire.
/// </summary>
public enum JpEffectType
{
	kNormal,
	kBG,
	kFire,
}
