/// <summary>
/// Friend request answer outcomes, numbered zero to four, kSuccess first.
/// </summary>
public enum FriendRequestAnswerResult
{
	kSuccess,
	kAlreadyFriend,
	kGameFriendFull,
	kRefusalSuccess,
	kMaxProposeWait
}
