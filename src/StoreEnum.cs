/// <summary>
/// The only member, kMaxSellItemCount, holds the value 6.
/// </summary>
public enum StoreEnum
{
    kMaxSellItemCount = 6
}
