/// <summary>
/// Success is 0; the statuses up to RegisterGuestAccountCancel are numbered 1 to 15 in declaration
/// order; the names after it are the defaults PlatformContext uses when a reply has no "Status".
/// </summary>
public enum PlatformStatus
{
    Success,
    InitFail,
    LoginFail,
    PayFail,
    PayCancel,
    PaySubmitOrder,
    LoginCancel,
    SessionInvalid,
    RequestOrderFail,
    RequestOrderCancel,
    LogoutFail,
    DestroyFail,
    SwitchAccountFail,
    SwitchAccountCancel,
    RegisterGuestAccountFail,
    RegisterGuestAccountCancel,
    Unkown,
    LoginFinish,
    LogoutFinish,
    OrderError = RequestOrderFail,
    PurchaseError = PayFail,
    SwitchAccountError = SwitchAccountFail,
    RegisterGuestAccountError = RegisterGuestAccountFail,
}
