/// <summary>
/// Friend request sending outcomes, seven values from zero, kSuccess first.
/// </summary>
public enum FriendRequestResult
{
	kSuccess,
	kAlreadyRequest,
	kGameFriendFull,
	kWaitRequestLock,
	kAlreadyRequestListUser,
	kAlreadyFriend,
	kMaxProposeWait
}
