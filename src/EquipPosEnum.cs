/// <summary>
/// Ten equipment slot values, zero to nine, with kNone as zero.
/// </summary>
public enum EquipPosEnum
{
	kNone,
	KWeapon,
	KAramor,
	kShield,
	KHelmet,
	KShoes,
	KAccessory,
	KNecklace,
	KRing,
	KBracelet
}
