/// <summary>
/// Result code: kSuccess is 0 and kInvalidError is 1, by declaration order.
/// </summary>
public enum DeleteGameFriendResult
{
	kSuccess,
	kInvalidError
}
