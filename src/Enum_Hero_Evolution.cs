/// <summary>
/// Result codes of the Hero_Evolution reply; kSuccess is 0.
/// </summary>
public enum Enum_Hero_Evolution
{
	kSuccess = 0,
	kNotExit,
	kNotEnoughHeroCount,
	kNotSameHero,
	kNotEnoughGold,
	kNotEnoughInvenCount,
	kNotEnoughEnchantLevel,
}
