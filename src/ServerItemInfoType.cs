/// <summary>
/// Item info markers: none is 0 and recomm is 1.
/// </summary>
public enum ServerItemInfoType
{
    none,
    recomm
}
