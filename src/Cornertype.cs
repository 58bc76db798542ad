/// <summary>
/// Corner badge of an activity tab, from ActivityRewardTableData.Corner.
/// </summary>
public enum Cornertype
{
	OverBalance,
	Free,
	SellHotCakes,
	TimeLimit,
	knull
}
