/// <summary>
/// State of the honour shop screen, kept by HonorShopManager.
/// </summary>
public enum HonorShopState
{
}
