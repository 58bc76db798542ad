using UnityEngine;

/// <summary>
/// The login screen; ClientSocket hides it when a new account must first make a nickname.
/// </summary>
public class LoginUI : MonoBehaviour
{
	public static LoginUI Instance;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
