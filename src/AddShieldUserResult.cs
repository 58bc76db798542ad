/// <summary>
/// Two result codes for adding a shield user: kSuccess is 0, kInvalidError is 1.
/// </summary>
public enum AddShieldUserResult
{
	kSuccess,
	kInvalidError
}
