/// <summary>
/// Plain data holder with public fields for a server address and port, a version string, two UI
/// flags, and a set of service, announcement and update URLs; it has no methods.
/// </summary>
public class ClientLogin
{
    public string address;
    public int port;
    public string version;
    public string downloadURL;
    public bool ui_present;
    public bool ui_coupon;
    public string login_server;
    public string devilerUrl;
    public string orderUrl;
    public string serverId185Json;

    public string bannerUrl;    //图片前
    public string stringAnnounceUrl;    //公告
    public string stringFAQUrl;         //FAQ
    public string stringHelpUrl;
    public string stringGoogleUpdataURL;
    public string stringIOSUpdataURL;
    public string stringOtherUpdataURL;
}
