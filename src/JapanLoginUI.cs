using UnityEngine;

/// <summary>
/// Login screen of the Japanese build. Its buttons work once a server is chosen; starting asks for
/// the terms (TreatyUI) first, and accepting them goes on with the platform login, as a delayed
/// login does after the server choice. The account button opens the email login.
/// </summary>
public class JapanLoginUI : MonoBehaviour
{
	public static JapanLoginUI Instance;

	public GameObject[] _loginButtons;
	public GameObject _treatyObj;
	public AccountLoginUI _accountLoginUI;

	void Awake()
	{
		Instance = this;
		SetBtnActive(false);
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void SetBtnActive(bool active)
	{
		for (int i = 0; i < _loginButtons.Length; i++)
		{
			_loginButtons[i].SetActive(active);
		}
	}

	public void OnClickStart()
	{
		_treatyObj.SetActive(true);
	}

	public void OnClickAccountLogin()
	{
		_accountLoginUI.Show();
		gameObject.SetActive(false);
	}

	public void AcceptTreaty()
	{
		_treatyObj.SetActive(false);
		SetBtnActive(false);
		PreLogin.GetInstance().Login();
	}

	public void RefuseTreaty()
	{
		_treatyObj.SetActive(false);
	}
}
