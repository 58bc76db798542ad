/// <summary>
/// Result of the Coupon request (gift code).
/// </summary>
public enum CouponResult
{
	kSuccess,
	kAlreadyUseCoupon,
	kInvalidCoupon,
	kOverDue,
	kAlreadyUseAccount,
	kLimitAccountLevel,
	kLimitMaxUseCount
}
