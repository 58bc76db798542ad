using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class LoginChainTests
{
	/// <summary>
	/// The start as the example runs it: the first scene's objects, the engine's frames, the real
	/// ClientSocket, PacketManager and handlers against the server stand-in on a free loopback
	/// port, from the platform login through the server list, pre-login, login, the new account's
	/// nickname and user_info to the town lobby scene.
	/// </summary>
	[Fact]
	public void LoginReachesTheLobbyWithTheServersAccount()
	{
		CultureInfo.CurrentUICulture = new CultureInfo("en");
		string dir = Path.Combine(Path.GetTempPath(), "login-chain-" + Guid.NewGuid().ToString("N"));
		Engine.Reset();
		Engine.PersistentDataPath = dir;
		Engine.PlayerPrefsPath = Path.Combine(dir, "PlayerPrefs.txt");
		GameServer server = new GameServer();
		server.Log = line => { };
		server.Start(0);
		try
		{
			Scenes.Start(server.Port);
			Stopwatch clock = Stopwatch.StartNew();
			while (Application.loadedLevelName != "town_main" && clock.Elapsed < TimeSpan.FromSeconds(30))
			{
				Engine.RunFrame();
				Thread.Sleep(5);
			}

			Assert.Equal("town_main", Application.loadedLevelName);
			GameServer.Account account = server.FindAccount(ClientSocket.Instance._loginResult.strAccountId);
			Assert.NotNull(account);
			Assert.NotEqual(string.Empty, account.nickname);
			Assert.Equal(account.nickname, UserInfo.Instance.UserInfoData.nickname);
			Assert.Equal(account.gold, UserInfo.Instance.UserInfoData.gold);
			Assert.Equal(account.level, UserInfo.Instance.UserInfoData.accountInfo.level);
		}
		finally
		{
			Engine.Reset();
			server.Stop();
			Directory.Delete(dir, true);
		}
	}
}
