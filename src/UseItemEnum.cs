/// <summary>
/// kConsumeItem starts at 4, so kFragmentItem is 5 and kUpstar 6.
/// </summary>
public enum UseItemEnum
{
    kConsumeItem = 4,
    kFragmentItem,
    kUpstar
}
