/// <summary>
/// Result of the Activity_PackageCode request (gift package code).
/// </summary>
public enum ActivityPackageResult
{
	kSuccess,
	kAlreadyUseAccount,
	kUnknownError,
	kAlreadyUseCoupon,
	kUselessCoupon
}
