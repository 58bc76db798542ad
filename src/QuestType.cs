/// <summary>
/// Common 0, Elite 1; Attribute jumps to 11, making Unknow 12.
/// </summary>
public enum QuestType
{
    Common,
    Elite,
    Attribute = 11,
    Unknow
}
