/// <summary>
/// Five prologue action kinds numbered 0 to 4 in declaration order.
/// </summary>
public enum PrologueActionTypeEnum
{
    kText,
    kScenePlay,
    kSceneOff,
    kTextClear,
    kPlaySound
}
