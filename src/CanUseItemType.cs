/// <summary>
/// Which equipment list the hero info screen opens for a slot: weapons, armour pieces or
/// accessories.
/// </summary>
public enum CanUseItemType
{
	WeaponList,
	ArmorList,
	AccessoryList,
}
