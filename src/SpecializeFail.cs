/*
 * Shows the failure popup opened by HeroSpecializeUI. Show plays "appear" at 1.5 speed with OK
 * hidden; Update reveals OK once the animation stops; Hide restores normal speed.
 */
using UnityEngine;

public class SpecializeFail : MonoBehaviour
{
	public static SpecializeFail Instance;

	public UIButton _okButton;

	public UILabel _okButtonStaticLabel;

	public Animation _ani;

	private void Awake()
	{
		// Only the first instance claims Instance and starts hidden.
		if (Instance == null)
		{
			Instance = this;
			gameObject.SetActive(false);
		}
	}

	private void Start()
	{
		_okButtonStaticLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");
	}

	private void Update()
	{
		if (_ani != null && !_ani.IsPlaying("appear") && !_okButton.gameObject.activeSelf)
		{
			_okButton.gameObject.SetActive(true);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		_okButton.gameObject.SetActive(false);
		_ani["appear"].speed = 1.5f;
		_ani.Play("appear");
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		_ani["appear"].speed = 1f;
	}

	public void OnOkButtonClick()
	{
		Hide();
	}
}
