/// <summary>
/// Craftable item categories numbered zero to four, kWeapon first.
/// </summary>
public enum MakeItemTypeEnum
{
	kWeapon,
	kArmor,
	kBuff,
	kAccessory,
	kAttribute
}
