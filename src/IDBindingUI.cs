using System.Collections;
using UnityEngine;
using LitJson;

/// <summary>
/// Binds the playing account to an email and password through the login server's
/// users/bind_request.php (ClientSocket.GetBindURL), so the account can later be logged in with
/// AccountLoginUI. The reply is JSON with an int "result", 0 meaning bound.
/// </summary>
public class IDBindingUI : MonoBehaviour
{
	public UIInput InputAccount;
	public UIInput InputPassword;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void OnBtnBindClick()
	{
		if (string.IsNullOrEmpty(InputAccount.value))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_AccountNameError"));
			return;
		}
		if (string.IsNullOrEmpty(InputPassword.value))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_PasswordError2"));
			return;
		}
		StartCoroutine(Bind());
	}

	IEnumerator Bind()
	{
		ConnectUI.Instance.ShowConectUI(true);
		WWWForm form = new WWWForm();
		form.AddField("email", InputAccount.value);
		form.AddField("password", InputPassword.value);
		form.AddField("account", ClientSocket.Instance._loginResult.strAccountId);
		WWW www = new WWW(ClientSocket.Instance.GetBindURL(), form);
		yield return www;
		ConnectUI.Instance.ShowConectUI(false);

		if (www.error != null)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("CanNotDownServerListTip"));
			yield break;
		}
		JsonData data = JsonMapper.ToObject(www.text);
		int result = (int)data["result"];
		if (result == 0)
		{
			Hide();
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error Code : [{0}]", result));
		}
	}
}
