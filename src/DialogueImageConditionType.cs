/// <summary>
/// How a dialogue portrait is shown, parsed by name from DialogueTable's LeftCondition and
/// RightCondition columns.
/// </summary>
public enum DialogueImageConditionType
{
	kActive,
	kDeActive,
	kHide
}
