/// <summary>
/// Two-value result code, numbered from 0: kSuccess, then kInvalidError.
/// </summary>
public enum DeleteShieldUserResult
{
	kSuccess,
	kInvalidError
}
