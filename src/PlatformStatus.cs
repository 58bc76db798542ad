/// <summary>
/// Success is 0; the remaining statuses are numbered 1 to 15 in declaration order.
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
    RegisterGuestAccountCancel
}
