using UnityEngine;

/// <summary>
/// Shows one legal text from the message table, e.g. "JP_Law1", opened from the options screen.
/// </summary>
public class LicenesUI : MonoBehaviour
{
	public static LicenesUI Instance;

	public UILabel _textLabel;

	void Awake()
	{
		Instance = this;
		Hide();
	}

	public void Show(string textKey)
	{
		gameObject.SetActive(true);
		_textLabel.text = InGameMessageTable.GetPropertyFromLanguage(textKey);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
