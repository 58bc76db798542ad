using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The notice window: the web page that HTMLView was set up with (notices, FAQ or help) and, for
/// the notice board opened from the lobby, the GM notices that came in during play. The exit
/// button appears once the page has loaded.
/// </summary>
public class AnnouncementUI : MonoBehaviour
{
	public static AnnouncementUI Instance;

	public GameObject btn_exit;
	public GameObject _gmAnnouncementObj;
	public UILabel _gmAnnouncementLabel;

	List<string> _gmAnnouncements = new List<string>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// isUrlPageShowOnly false also lists the GM notices, on the notice board only.
	/// </summary>
	public void Show(AnnouncementType type, bool isUrlPageShowOnly = true)
	{
		gameObject.SetActive(true);
		btn_exit.SetActive(false);
		if (_gmAnnouncementObj != null)
		{
			_gmAnnouncementObj.SetActive(!isUrlPageShowOnly && type == AnnouncementType.kAnnouncement && _gmAnnouncements.Count > 0);
		}
		if (HTMLView.Instance != null)
		{
			HTMLView.Instance.OnClickShow();
		}
	}

	public void Hide()
	{
		if (HTMLView.Instance != null)
		{
			HTMLView.Instance.OnClickHide();
		}
		gameObject.SetActive(false);
	}

	public void ClearGmAnnouncement()
	{
		_gmAnnouncements.Clear();
		UpdateGmAnnouncementLabel();
	}

	public void AddGmAnnouncement(string msg)
	{
		_gmAnnouncements.Add(msg);
		UpdateGmAnnouncementLabel();
	}

	void UpdateGmAnnouncementLabel()
	{
		if (_gmAnnouncementLabel != null)
		{
			_gmAnnouncementLabel.text = string.Join("\n", _gmAnnouncements.ToArray());
		}
	}
}
