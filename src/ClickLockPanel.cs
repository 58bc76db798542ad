/*
 * Singleton overlay that hides itself in Awake and is toggled by Show and Hide.
 */
using UnityEngine;

public class ClickLockPanel : MonoBehaviour
{
	public static ClickLockPanel Instance;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
		this.gameObject.SetActive(false);
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
