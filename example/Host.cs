// The player's part around the scripts, on the host's "Host" object.
using UnityEngine;

/// <summary>
/// The player at the login screens: picks the preselected server once the list shows, and accepts
/// the suggested nickname when a new account is asked for one.
/// </summary>
public class PlayerPart : MonoBehaviour
{
	bool _serverChosen;
	bool _nicknameSent;

	void Update()
	{
		ServerManagerUI servers = ServerManagerUI.instance;
		if (!_serverChosen && servers != null && servers.ServerItemInfo != null)
		{
			_serverChosen = true;
			Debug.Log("player: chooses server " + servers.ServerItemInfo.name);
			servers.OnClickServerChoose();
		}
		MakeNicknameUI nickname = MakeNicknameUI.Instance;
		if (!_nicknameSent && nickname != null && nickname.gameObject.activeInHierarchy)
		{
			_nicknameSent = true;
			Debug.Log("player: takes the nickname " + nickname._nicknameInput.value);
			nickname.OnLoginButtonClick();
		}
	}
}
