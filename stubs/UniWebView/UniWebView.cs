// Stand-in for the UniWebView plug-in's web view. No page is drawn here: the view keeps the URL it is given,
// fetches that page through the engine's WWW when told to load, and raises OnLoadComplete on the frame the fetch
// ends. Show asks InsetsForScreenOreitation for the margins the page would sit in; the back key, while shown, asks
// OnWebViewShouldClose whether to close.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public event Action<UniWebView, bool, string> OnLoadComplete;
	public event Func<UniWebView, bool> OnWebViewShouldClose;
	public event Func<UniWebView, UniWebViewOrientation, UniWebViewEdgeInsets> InsetsForScreenOreitation;

	public string url;

	WWW _loading;
	bool _shown;

	public void Load()
	{
		_loading = new WWW(url);
	}

	public void Show()
	{
		_shown = true;
		if (InsetsForScreenOreitation != null)
			InsetsForScreenOreitation(this, Screen.height >= Screen.width ? UniWebViewOrientation.Portrait : UniWebViewOrientation.LandScape);
	}

	public void Hide()
	{
		_shown = false;
	}

	void Update()
	{
		if (_loading != null && _loading.isDone)
		{
			WWW done = _loading;
			_loading = null;
			if (OnLoadComplete != null)
				OnLoadComplete(this, string.IsNullOrEmpty(done.error), done.error);
		}
		if (_shown && Input.GetKeyUp(KeyCode.Escape) && OnWebViewShouldClose != null && OnWebViewShouldClose(this))
			Hide();
	}
}
