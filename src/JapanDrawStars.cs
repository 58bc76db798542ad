using UnityEngine;

/// <summary>
/// Overlay of the lucky-box reveal: the grade star animation, the name of the prize being shown and
/// the skip button. Skipping stops the chained reveal steps and opens the results at once.
/// </summary>
public class JapanDrawStars : MonoBehaviour
{
	public static JapanDrawStars Instance;

	public Animation starAnimation;
	public GameObject _skipBtn;
	public UILabel _labelName;

	void Awake()
	{
		if (Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	public void ShowSkipBtn()
	{
		_skipBtn.SetActive(true);
	}

	public void HideSkipBtn()
	{
		_skipBtn.SetActive(false);
	}

	/// <summary>
	/// Shows the name of the prize being revealed; the current box entry tells whether the id is a
	/// hero (type 0) or an item.
	/// </summary>
	public void ShowName(int itemId)
	{
		string name = null;
		JapanDrawUI ui = JapanDrawUI.Instance;
		if (ui != null && ui.boxInfo != null && ui.CurDrawIdx < ui.boxInfo.Length && ui.boxInfo[ui.CurDrawIdx].type == 0)
		{
			HeroTableData hero = HeroTable.GetProperty(itemId);
			if (hero != null)
			{
				name = hero.Name;
			}
		}
		else
		{
			ItemTableData item = ItemTable.GetProperty(itemId);
			if (item != null)
			{
				name = item.Name;
			}
		}

		_labelName.text = name ?? string.Empty;
		_labelName.gameObject.SetActive(true);
	}

	public void HideName()
	{
		_labelName.gameObject.SetActive(false);
		starAnimation.gameObject.SetActive(false);
	}

	public void OnClickSkip()
	{
		if (JapanDrawUI.Instance != null)
		{
			// Every reveal step checks isFirstSkip and stops.
			JapanDrawUI.Instance.isFirstSkip = true;
			HideName();
			JapanDrawUI.Instance.CurDrawIdx = 0;
			JapanDrawUI.Instance.ShowResult();
		}
	}
}
