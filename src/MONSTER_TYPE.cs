/// <summary>
/// Monster kinds zero to nine; Boss, TownObject and QeustObject alias kBoss, kTownObject and
/// kQuestObject.
/// </summary>
public enum MONSTER_TYPE
{
	kNormal,
	kNamed,
	kBoss,
	kItemBox,
	kPortalStart,
	kPortalEnd,
	kWallObject,
	kTownObject,
	kTutorialObject,
	kQuestObject,
	Boss = kBoss,
	TownObject = kTownObject,
	QeustObject = kQuestObject,
}
