/*
 * Shows the announcement page in a UniWebView component kept on this object. Start takes the URL
 * from the login info and Setup can replace it. OnClickShow attaches the callbacks, then shows the
 * view and loads the URL. OnClickHide hides the view and detaches the callbacks.
 */
using UnityEngine;

public class HTMLView : MonoBehaviour
{
    public static HTMLView Instance;
    string strUrl;
    UniWebView _webView;

    void Awake()
    {
        if (Instance == null) Instance = this;

        OnClickHide();
        AnnouncementUI.Instance.Hide();
    }

    public void Start()
    {
        // This runs after Awake, so a URL passed to Setup before this point is replaced by the
        // login announcement URL.
        strUrl = ClientSocket.Instance.clientLoginInfo.stringAnnounceUrl;
    }

    public void Setup(string str)
    {
        strUrl = str;
    }

    public void OnClickShow()
    {
        // The component stays on the object after a hide, so later shows reuse it instead of
        // adding another one.
        _webView = GetComponent<UniWebView>();

        // Event handlers are attached on every show, once each.
        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
        }
        // Removing each handler before adding it means a second show without a hide still leaves
        // one handler of each kind.
        _webView.OnLoadComplete -= OnLoadComplete;
        _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
        _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
        _webView.OnLoadComplete += OnLoadComplete;
        _webView.OnWebViewShouldClose += OnWebViewShouldClose;
        _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;

        _webView.url = strUrl;
        _webView.Show();
        _webView.Load();
    }

    public void OnClickHide()
    {
        if (_webView != null)
        {
            _webView.Hide();
            _webView.OnLoadComplete -= OnLoadComplete;
            _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;

            _webView = null;
        }
    }

    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        // On a failed load the error message is ignored and the exit button is left as it was.
        if (success)
        {
            webView.Show();
            AnnouncementUI.Instance.btn_exit.SetActive(true);
        }
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        // Only the view opened here may close. Clearing _webView makes a later OnClickHide skip
        // its work, and the next OnClickShow attaches the handlers again.
        if (webView == _webView)
        {
            _webView = null;
            return true;
        }
        return false;
    }

    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // Both orientations reserve the top tenth of the screen, truncated: a screen 1334 pixels
        // tall gives a top inset of 133.
        int height = (int)(UniWebViewHelper.screenHeight * 0.1f); //10%
        if (orientation == UniWebViewOrientation.Portrait)
        {
            return new UniWebViewEdgeInsets(height, 0, 0, 0);
        }
        else
        {
            return new UniWebViewEdgeInsets(height, 0, 0, 0);
        }
    }
}
