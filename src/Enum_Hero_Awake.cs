/// <summary>
/// Result codes of the Hero_Awake reply; kSuccess is 0.
/// </summary>
public enum Enum_Hero_Awake
{
	kSuccess = 0,
	kFailNotAwakenMaterialID,
	kFailNotAwakenTargetHero,
	kFailNotEnoughItemForAwaken,
	kFailNotEnoughGold,
	kFailIsMaxAwakeLevel,
	kFailNotEnoughJewel,
}
