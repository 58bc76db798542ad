/// <summary>
/// Nickname results: kNicknameMakeSuccess is zero and the others run from one to three.
/// </summary>
public enum MakeNicknameResult
{
	kNicknameMakeSuccess,
	kInvalidNickname,
	kAlreadyMakeNickname,
	kSameNickname
}
