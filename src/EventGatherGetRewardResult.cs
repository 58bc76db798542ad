/// <summary>
/// Gather reward claim results: kSuccess is zero, kNotEnoughGatherItem is one.
/// </summary>
public enum EventGatherGetRewardResult
{
	kSuccess,
	kNotEnoughGatherItem
}
