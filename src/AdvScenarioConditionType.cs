/// <summary>
/// When a story scenario plays, parsed by name from AdvScenarioTable's ConditionType column.
/// </summary>
public enum AdvScenarioConditionType
{
	kAdventureStart,
	kAdventureClear
}
