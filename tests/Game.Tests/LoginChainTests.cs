using UnityEngine;
using Xunit;

public class LoginChainTests
{
	/// <summary>
	/// The start as the example runs it, from the platform login through the server list,
	/// pre-login, login, the new account's nickname and user_info to the town lobby scene.
	/// </summary>
	[Fact]
	public void LoginReachesTheLobbyWithTheServersAccount()
	{
		using (GameSession session = new GameSession())
		{
			Assert.Equal("town_main", Application.loadedLevelName);
			GameServer.Account account = session.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			Assert.NotNull(account);
			Assert.NotEqual(string.Empty, account.nickname);
			Assert.Equal(account.nickname, UserInfo.Instance.UserInfoData.nickname);
			Assert.Equal(account.gold, UserInfo.Instance.UserInfoData.gold);
			Assert.Equal(account.level, UserInfo.Instance.UserInfoData.accountInfo.level);
		}
	}
}
