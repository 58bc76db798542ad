/// <summary>
/// Friend search results zero to two, plus kUnKnownErr fixed at 99.
/// </summary>
public enum FriendFindResult
{
	kSuccess,
	kNotFound,
	kAlreadyFriend,
	kUnKnownErr = 99
}
