/// <summary>
/// The only member, MultiPlayerId, is explicitly set to zero.
/// </summary>
public enum eMultiplay
{
    MultiPlayerId = 0
}
