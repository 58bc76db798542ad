/// <summary>
/// Result of the Login packet (S2C_Login.result). 1 is success and 2 a plain failure, as
/// S2C_Login's comment gives; 2 and any code not listed here fall to ClientSocket's
/// "Error. Code : n" message.
/// </summary>
public enum LoginResult
{
	kLoginSuccess = 1,
	kEmptyNickname = 3,
	kWaitConnectPlunder,
	kLimitedBlock,
	kUnLimitedBlock,
	kVerifyLogin
}
