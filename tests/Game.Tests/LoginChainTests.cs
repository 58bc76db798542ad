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

	/// <summary>
	/// The lobby's notice ticker and board go as their scene goes; a notice that comes after
	/// that is left alone, not handled by the gone ticker.
	/// </summary>
	[Fact]
	public void ANoticeAfterTheTickerIsGoneIsLeftAlone()
	{
		using (GameSession s = new GameSession())
		{
			GameObject ngui = GameObject.Find("UIRoot");
			AnnouncementUI board = Scenes.Add<AnnouncementUI>(ngui, "AnnouncementUI");
			InGameNoticeUI ticker = LobbyTests.AddTicker(ngui);
			Assert.True(s.RunUntil(() => s.Count("activity_info") == 2));
			Object.Destroy(ticker.gameObject);
			Object.Destroy(board.gameObject);
			s.Frames(1);
			Assert.True(s.Server.Push("ingamenotice", new S2C_InGameNotice { msgNotice = new GameNoticeMsg[] { new GameNoticeMsg { msg = "Maintenance at 03:00" } } }));
			Assert.True(s.Server.Push("user_infochange", new { gold = 77 }));
			Assert.True(s.RunUntil(() => UserInfo.Instance.UserInfoData.gold == 77));
			LobbyParts.NoJobExceptions(s);
		}
	}
}
