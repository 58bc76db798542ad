using UnityEngine;

/// <summary>
/// Base of a screen that is opened and closed as a whole: Show activates its object, Hide
/// deactivates it. Screens override them to do more and call the base.
/// </summary>
public class UIWindow : MonoBehaviour
{
	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
