/// <summary>
/// kSuccess 0, kNotFoundFriend 1, and kUnkownErr set apart at 99.
/// </summary>
public enum ShopUI_Present_Result
{
    kSuccess,
    kNotFoundFriend,
    kUnkownErr = 99
}
