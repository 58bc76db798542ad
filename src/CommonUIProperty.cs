/// <summary>
/// Values shared by several screens.
/// </summary>
public class CommonUIProperty
{
	/// <summary>
	/// QuestTableData.Type values; an attribute dungeon quest has type 11 (QuestType.Attribute).
	/// </summary>
	public class kQuestType
	{
		public const int kAttributeType = (int)QuestType.Attribute;
	}
}
