/// <summary>
/// The only member, kMaxDropMonster, holds the value 8.
/// </summary>
public enum QuestEnum
{
    kMaxDropMonster = 8
}
