/// <summary>
/// What a draw result card shows. kHero is 0, the same value a draw box entry carries in its type
/// field for a hero.
/// </summary>
public enum ItemType
{
	kHero = 0,
	kItem = 1,
}
