/// <summary>
/// Achievement mission type as stored in AchievementTable's MissionType; the values follow
/// AchievementUI.MissionTypeEnum.
/// </summary>
public enum EAchieveType
{
	Continue = AchievementUI.MissionTypeEnum.kContinue
}
