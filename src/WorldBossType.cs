/// <summary>
/// Three types: Common is 0, Elite 1, Unknow 2.
/// </summary>
public enum WorldBossType
{
    Common,
    Elite,
    Unknow
}
