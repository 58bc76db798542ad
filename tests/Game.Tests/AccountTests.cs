using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of the account and the login; the login to the lobby is LoginChainTests.
/// </summary>
public class AccountTests
{
	/// <summary>
	/// Plays a callback of the platform SDK's Java side, as it calls back into the game.
	/// </summary>
	static void Sdk(string callback, string json)
	{
		GameObject.Find("PlatformContext").SendMessage(callback, json);
	}

	/// <summary>
	/// Stops the example's part of the SDK or of the player, so the test plays it.
	/// </summary>
	static void Stop<T>() where T : MonoBehaviour
	{
		GameObject.Find("Host").GetComponent<T>().enabled = false;
	}

	/// <summary>
	/// The text of the message box on show, which the player then closes with its OK button.
	/// </summary>
	static string TakeMessage(GameSession s)
	{
		Assert.True(s.RunUntil(() => MessageBoxUI.Instance.gameObject.activeInHierarchy), "no message box");
		string text = MessageBoxUI.Instance._message.text;
		MessageBoxUI.Instance._okButtonMessage.SendMessage("OnClick");
		return text;
	}

	/// <summary>
	/// A packet the server sends, on the client's connection.
	/// </summary>
	static void Push(GameSession s, PacketType type, object body)
	{
		Assert.True(s.Server.Push(type.ToString().ToLower(), body));
	}

	/// <summary>
	/// The SDK's answers drive the platform login; a failed login leaves no account, and
	/// the account, session and extra info of a successful one go to the game server with the
	/// pre-login.
	/// </summary>
	[Fact]
	public void ThePlatformLoginGoesToThePreLogin()
	{
		using (GameSession s = new GameSession(false))
		{
			Stop<AndroidSdk>();
			s.Frames(2);
			Sdk("InitContextCallback", "{}");
			Sdk("LoginCallback", "{\"Status\":" + (int)PlatformStatus.LoginFail + "}");
			Assert.Null(PlatformContext.Instance.Account);
			Sdk("LoginCallback", "{\"Status\":0,\"Account\":\"sdk-7\",\"Session\":\"token-7\",\"ExtraInfo\":\"extra\"}");
			Assert.Equal(LoginMain.LoginState.kCDNInfoServerConnect, LoginMain.Instance._state);
			Assert.True(LoginLoadingUI.Instance._progressPanel.activeSelf);

			JObject pre = s.Request("preloginbyplatform");
			Assert.Equal("sdk-7", (string)pre["strPlatformAccId"]);
			Assert.Equal("token-7", (string)pre["strSessionId"]);
			Assert.Equal("extra", (string)pre["strExtraData"]);
		}
	}

	/// <summary>
	/// A platform login that succeeds again while in the game (the SDK re-authenticates)
	/// sends the pre-login with the new account at once.
	/// </summary>
	[Fact]
	public void APlatformLoginInTheGameLogsInAgain()
	{
		using (GameSession s = new GameSession())
		{
			Sdk("LoginCallback", "{\"Status\":0,\"Account\":\"sdk-8\",\"Session\":\"token-8\",\"ExtraInfo\":\"\"}");
			JObject pre = s.Request("preloginbyplatform", 1);
			Assert.Equal("sdk-8", (string)pre["strPlatformAccId"]);
			Assert.Equal("token-8", (string)pre["strSessionId"]);
		}
	}

	/// <summary>
	/// The server list the login server sends shows as area tabs with the new server
	/// recommended and chosen; confirming connects to it, logs in there and keeps it as the last
	/// server.
	/// </summary>
	[Fact]
	public void TheChosenServerIsLoggedInToAndKept()
	{
		using (GameSession s = new GameSession(false))
		{
			Stop<PlayerPart>();
			Assert.True(s.RunUntil(() => ServerManagerUI.instance.ServerItemInfo != null));
			ServerManagerUI ui = ServerManagerUI.instance;
			Assert.Equal("Local", ui.ServerItemInfo.name);
			Assert.Equal(1, ui.areaTable.transform.childCount);
			Assert.Equal("Local", ui.recommList.Single().name);

			ui.OnClickServerChoose();
			Assert.False(ui.uiroot.activeSelf);
			Assert.Equal("1", PlayerPrefs.GetString(ServerManagerUI.LASTSERVERNAME));
			Assert.Contains("\"serverName\":\"Local\"", PlayerPrefs.GetString(RoleInfoManager.roleKey));
			Assert.Equal("1", (string)s.Request("preloginbyplatform")["strServerID"]);
		}
	}

	/// <summary>
	/// Servers group by area; with no new server the last one listed is recommended; the
	/// last server played is chosen even when it is down for maintenance, and then confirming is
	/// refused; a server under maintenance can't be picked.
	/// </summary>
	[Fact]
	public void AServerUnderMaintenanceIsRefused()
	{
		using (GameSession s = new GameSession(false))
		{
			Stop<PlayerPart>();
			PlayerPrefs.SetString(ServerManagerUI.LASTSERVERNAME, "2");
			// The test's own list goes in place of the stand-in's one-server list.
			s.Server.Reply = (name, body) => name == "countplayers" ? new { } : null;
			s.Request("countplayers");
			string ip = "127.0.0.1";
			Push(s, PacketType.CountPlayersReturn, new S2C_ServerInfo
			{
				count = 3,
				name = new string[] { "East 1", "East 2", "West 1" },
				states = new int[] { 1, 0, 2 },
				ipaddress = new string[] { ip, ip, ip },
				ports = new int[] { s.Server.Port, s.Server.Port, s.Server.Port },
				serverIDs = new int[] { 1, 2, 3 },
				Areas = new string[] { "East", "East", "West" }
			});
			ServerManagerUI ui = ServerManagerUI.instance;
			Assert.True(s.RunUntil(() => ui.areaTable.transform.childCount == 2));
			Assert.Equal("West 1", ui.recommList.Single().name);
			Assert.Equal("East 2", ui.ServerItemInfo.name);

			ui.OnClickServerChoose();
			Assert.Equal("The server is under maintenance", TakeMessage(s));
			Assert.True(ui.uiroot.activeSelf);

			ServerItemsGameObject east1 = ui.allServerItems.First(i => i.serverinfo.name == "East 1");
			ServerItemsGameObject east2 = ui.allServerItems.First(i => i.serverinfo.name == "East 2");
			east1.serverChooseeItem.OnClickServerChoose();
			east2.serverChooseeItem.OnClickServerChoose();
			Assert.Equal("East 1", ui.ServerItemInfo.name);
			ui.OnClickServerChoose();
			Assert.Equal("1", (string)s.Request("preloginbyplatform")["strServerID"]);
			Assert.Equal("1", PlayerPrefs.GetString(ServerManagerUI.LASTSERVERNAME));
		}
	}

	/// <summary>
	/// The account web server (users/*.php) over https on a free loopback port, with a certificate
	/// of its own that the current user trusts while it runs: answer(path, form body) gives the JSON
	/// reply, or null for a server error.
	/// </summary>
	sealed class AccountWeb : IDisposable
	{
		readonly TcpListener _tcp = new TcpListener(IPAddress.Loopback, 0);
		readonly X509Store _root = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
		readonly X509Certificate2 _certificate;
		public readonly List<string> Requests = new List<string>();
		public readonly string Host;

		public AccountWeb(Func<string, string, string> answer)
		{
			using (RSA rsa = RSA.Create(2048))
			{
				CertificateRequest request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddIpAddress(IPAddress.Loopback);
				names.AddDnsName("localhost");
				request.CertificateExtensions.Add(names.Build());
				using (X509Certificate2 made = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
					_certificate = X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
			}
			_root.Open(OpenFlags.ReadWrite);
			_root.Add(X509CertificateLoader.LoadCertificate(_certificate.RawData));
			_tcp.Start();
			Host = "127.0.0.1:" + ((IPEndPoint)_tcp.LocalEndpoint).Port;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						using (TcpClient client = _tcp.AcceptTcpClient())
						using (SslStream ssl = new SslStream(client.GetStream()))
						{
							ssl.AuthenticateAsServer(_certificate);
							StreamReader reader = new StreamReader(ssl, Encoding.ASCII);
							string path = reader.ReadLine().Split(' ')[1];
							int length = 0;
							for (string line = reader.ReadLine(); line != string.Empty; line = reader.ReadLine())
								if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
									length = int.Parse(line.Substring(15));
							char[] body = new char[length];
							reader.ReadBlock(body, 0, length);
							lock (Requests)
							{
								Requests.Add(path + "?" + new string(body));
							}
							string reply = answer(path, new string(body));
							byte[] bytes = Encoding.UTF8.GetBytes(reply ?? string.Empty);
							ssl.Write(Encoding.ASCII.GetBytes((reply == null ? "HTTP/1.1 500 Internal Server Error" : "HTTP/1.1 200 OK")
								+ "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n"));
							ssl.Write(bytes);
						}
					}
				}
				catch (Exception)
				{
					// Stopped, or a client that dropped the connection; the test fails on what it then shows.
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			_tcp.Stop();
			_root.Remove(_certificate);
			_root.Dispose();
		}
	}

	/// <summary>
	/// The email login checks the address and the password before it posts them to the
	/// account server (users/login.php on clientLoginInfo.login_server); a wrong password and a
	/// server error show a message, and a good one names the account, as which the chosen server's
	/// pre-login and login then log in to the lobby. A forgotten password asks
	/// users/reset_request.php to send a new one.
	/// </summary>
	[Fact]
	public void TheEmailLoginLogsInAsTheAccountItNames()
	{
		using (GameSession s = new GameSession(false))
		{
			Stop<PlayerPart>();
			// The account server and the game server share the email account, which has its nickname.
			GameServer.Account mail = s.Server.AccountFor("player@example.com");
			mail.nickname = "Mailer";
			using (AccountWeb web = new AccountWeb((path, body) =>
				path == "/users/reset_request.php" ? "{\"result\":0}"
				: body.Contains("password=secret7") ? "{\"result\":0,\"account\":\"" + mail.id + "\"}"
				: body.Contains("password=wrong1") ? "{\"result\":1}" : null))
			{
				Assert.True(s.RunUntil(() => ServerManagerUI.instance.ServerItemInfo != null));
				ClientSocket.Instance.clientLoginInfo.login_server = web.Host;
				GameObject login = GameObject.Find("LoginRoot");
				AccountLoginUI ui = Scenes.Add<AccountLoginUI>(login, "AccountLoginUI");
				JapanLoginUI japan = Scenes.Add<JapanLoginUI>(login, "JapanLoginUI", j => j._accountLoginUI = ui);
				japan.OnClickAccountLogin();
				Assert.True(ui.gameObject.activeSelf);
				Assert.False(japan.gameObject.activeSelf);

				ui.InputAccount.value = "player.example.com";
				ui.OnBtnAccountLoginClick();
				Assert.Equal("Please enter a valid email address", TakeMessage(s));
				ui.InputAccount.value = "player@example.com";
				ui.OnBtnAccountLoginClick();
				Assert.Equal("Please enter a password", TakeMessage(s));
				ui.InputPassword.value = "se cret!";
				ui.OnBtnAccountLoginClick();
				Assert.Equal("The password may hold only letters and digits", TakeMessage(s));
				Assert.Empty(web.Requests);

				ui.InputPassword.value = "wrong1";
				ui.OnBtnAccountLoginClick();
				Assert.Equal("Wrong password", TakeMessage(s));
				Assert.Equal("/users/login.php?email=player%40example.com&password=wrong1", web.Requests.Single());
				ui.InputPassword.value = "down0";
				ui.OnBtnAccountLoginClick();
				Assert.Equal("Cannot reach the server", TakeMessage(s));
				ui.OnClickChanPassworld();
				Assert.Equal("A new password has been sent to your email", TakeMessage(s));
				Assert.Equal("/users/reset_request.php?email=player%40example.com", web.Requests.Last());

				ui.InputPassword.value = "secret7";
				ui.OnBtnAccountLoginClick();
				Assert.True(s.RunUntil(() => web.Requests.Count == 4 && !ConnectUI.Instance.gameObject.activeSelf));
				ServerManagerUI.instance.OnClickServerChoose();
				Assert.Equal(mail.id, (string)s.Request("preloginbyimei")["strAccountId"]);
				Assert.Equal(mail.id, (string)s.Request("login")["uid"]);
				Assert.True(s.RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading, 30));
				Assert.Equal("Mailer", UserInfo.Instance.UserInfoData.nickname);
				Assert.Equal(0, s.Count("preloginbyplatform"));
				Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
			}
		}
	}

	/// <summary>
	/// The lobby's binding button opens the account binding; an empty address or password
	/// is refused before anything is sent; the bind posts them with the playing account to
	/// users/bind_request.php, a refusal shows its code and a bind closes the screen.
	/// </summary>
	[Fact]
	public void BindingTheAccountPostsItWithTheEmail()
	{
		using (GameSession s = new GameSession())
		using (AccountWeb web = new AccountWeb((path, body) =>
			path != "/users/bind_request.php" ? null : body.Contains("password=taken1") ? "{\"result\":3}" : "{\"result\":0}"))
		{
			ClientSocket.Instance.clientLoginInfo.login_server = web.Host;
			IDBindingUI binding = Scenes.Add<IDBindingUI>(GameObject.Find("UIRoot"), "IDBindingUI");
			TownLobbyUI.Instance.UIBinding = binding;
			binding.Hide();

			TownLobbyUI.Instance.OnClickIDBindingBtn();
			Assert.True(binding.gameObject.activeSelf);
			binding.OnBtnBindClick();
			Assert.Equal("Please enter a valid email address", TakeMessage(s));
			binding.InputAccount.value = "player@example.com";
			binding.OnBtnBindClick();
			Assert.Equal("Please enter a password", TakeMessage(s));
			Assert.Empty(web.Requests);

			binding.InputPassword.value = "taken1";
			binding.OnBtnBindClick();
			Assert.Equal("Error Code : [3]", TakeMessage(s));
			Assert.True(binding.gameObject.activeSelf);
			binding.InputPassword.value = "secret7";
			binding.OnBtnBindClick();
			Assert.True(s.RunUntil(() => !binding.gameObject.activeSelf));
			Assert.Equal("/users/bind_request.php?email=player%40example.com&password=secret7&account=" + ClientSocket.Instance._loginResult.strAccountId, web.Requests.Last());
			Assert.True(s.Exceptions.Count == 0, string.Join("\n", s.Exceptions));
		}
	}

	/// <summary>
	/// The Japanese start asks for the terms first; refusing closes them, accepting starts
	/// the platform login with the progress shown.
	/// </summary>
	[Fact]
	public void TheTermsComeBeforeThePlatformLogin()
	{
		using (GameSession s = new GameSession(false))
		{
			Stop<PlayerPart>();
			Assert.True(s.RunUntil(() => ServerManagerUI.instance.ServerItemInfo != null));
			GameObject login = GameObject.Find("LoginRoot");
			TreatyUI treaty = Scenes.Add<TreatyUI>(login, "TreatyUI");
			JapanLoginUI japan = Scenes.Add<JapanLoginUI>(login, "JapanLoginUI", j =>
			{
				j._treatyObj = treaty.gameObject;
				j._loginButtons = new GameObject[] { new GameObject("StartButton") };
			});
			s.Frames(1);
			Assert.False(treaty.gameObject.activeSelf);
			Assert.False(japan._loginButtons[0].activeSelf);
			ServerManagerUI.instance.OnClickServerChoose();
			Assert.True(japan._loginButtons[0].activeSelf);

			LoginLoadingUI.Instance._progressPanel.SetActive(false);
			japan.OnClickStart();
			Assert.True(treaty.gameObject.activeSelf);
			Assert.Equal("OK", treaty.LabelAcceptBtn.text);
			treaty.OnCancelBtnClick();
			Assert.False(treaty.gameObject.activeSelf);
			Assert.False(LoginLoadingUI.Instance._progressPanel.activeSelf);
			japan.OnClickStart();
			treaty.OnAcceptBtnClick();
			Assert.False(treaty.gameObject.activeSelf);
			Assert.False(japan._loginButtons[0].activeSelf);
			Assert.True(LoginLoadingUI.Instance._progressPanel.activeSelf);
		}
	}

	/// <summary>
	/// A new account is offered a name from GiveNameTable; a name too long, with other
	/// characters than letters and digits, or empty is refused before it is sent; one the server
	/// refuses keeps the screen; an accepted one goes on with the login.
	/// </summary>
	[Fact]
	public void ANewAccountMakesItsNickname()
	{
		using (GameSession s = new GameSession(false))
		{
			Stop<PlayerPart>();
			int asked = 0;
			s.Server.Reply = (name, body) => name == "user_nickname" && asked++ == 0
				? new S2C_MakeNickname { result = (int)MakeNicknameResult.kSameNickname } : null;
			Assert.True(s.RunUntil(() => ServerManagerUI.instance.ServerItemInfo != null));
			ServerManagerUI.instance.OnClickServerChoose();
			MakeNicknameUI ui = MakeNicknameUI.Instance;
			Assert.True(s.RunUntil(() => ui.gameObject.activeSelf));
			string[] names = (from family in new[] { "Stone", "Vale", "Hart" } from given in new[] { "Alden", "Brin", "Cora" } select family + given).ToArray();
			Assert.Contains(ui._nicknameInput.value, names);
			ui.RandomNameClick();
			Assert.Contains(ui._nicknameInput.value, names);

			ui._nicknameInput.value = "Knight7890123";
			ui.OnLoginButtonClick();
			Assert.Equal("The nickname is too long", TakeMessage(s));
			ui._nicknameInput.value = "Knight 7!";
			ui.OnLoginButtonClick();
			Assert.Equal("The nickname may hold only letters and digits", TakeMessage(s));
			ui._nicknameInput.value = string.Empty;
			ui.OnLoginButtonClick();
			Assert.Equal("Please enter a nickname", TakeMessage(s));
			Assert.Equal(0, s.Count("user_nickname"));

			ui._nicknameInput.value = "Taken7";
			ui.OnLoginButtonClick();
			Assert.Equal("Taken7", (string)s.Request("user_nickname")["nickname"]);
			Assert.Equal("Someone has already made this nickname", TakeMessage(s));
			Assert.True(ui.gameObject.activeSelf);
			Assert.Equal(0, s.Count("user_info"));

			ui._nicknameInput.value = "Knight7";
			ui.OnLoginButtonClick();
			s.Request("user_info");
			Assert.False(ui.gameObject.activeSelf);
			Assert.Equal("Knight7", s.Server.FindAccount(ClientSocket.Instance._loginResult.strAccountId).nickname);
		}
	}

	/// <summary>
	/// A nickname holding a word of a filter table (ChatFilterTable, SlangFilter1Table) or
	/// one that is a word of SlangFilter2Table is refused before it is sent.
	/// </summary>
	[Fact]
	public void ANicknameWithAListedWordIsRefused()
	{
		using (GameSession s = AtTheServerList())
		{
			ServerManagerUI.instance.OnClickServerChoose();
			MakeNicknameUI ui = MakeNicknameUI.Instance;
			Assert.True(s.RunUntil(() => ui.gameObject.activeSelf));
			foreach (string name in new[] { "Idiot7", "BeStupid", "Admin" })
			{
				ui._nicknameInput.value = name;
				ui.OnLoginButtonClick();
				Assert.Equal(Screens.Say("SlangNickname"), TakeMessage(s));
			}
			Assert.Equal(0, s.Count("user_nickname"));
			Assert.Empty(s.Exceptions);
		}
	}

	/// <summary>
	/// A first scene whose login has reached the server list (the SDK callbacks are set and the
	/// tables loaded).
	/// </summary>
	static GameSession AtTheServerList()
	{
		GameSession s = new GameSession(false);
		Stop<PlayerPart>();
		Assert.True(s.RunUntil(() => ServerManagerUI.instance.ServerItemInfo != null));
		return s;
	}

	/// <summary>
	/// The SDK's answers to switching account and to quitting: a cancelled switch shows
	/// nothing, a switch asks first; a failed exit asks before it quits, a done one quits at once;
	/// the game server's kick, pushed to a player in the lobby, tells the player and quits.
	/// </summary>
	[Fact]
	public void QuittingAndSwitchingGoThroughTheSdk()
	{
		using (GameSession s = AtTheServerList())
		{
			Sdk("SwitchAccountCallback", "{\"Status\":" + (int)PlatformStatus.SwitchAccountCancel + "}");
			Assert.False(MessageBoxUI.Instance.gameObject.activeSelf);
			Sdk("SwitchAccountCallback", "{\"Status\":0}");
			Assert.Equal("EnsureSwitchAccount", MessageBoxUI.Instance._okButtonMessage.functionName);
			Assert.Equal("Switch to another account?", TakeMessage(s));

			Sdk("DestroyContextCallback", "{\"Status\":" + (int)PlatformStatus.DestroyFail + "}");
			ExitMessageBoxUI exit = ExitMessageBoxUI.Instance;
			Assert.True(exit.gameObject.activeSelf);
			Assert.Equal("Quit the game?", exit._message.text);
			s.Frames(1);
			Assert.False(Engine.QuitRequested);
			exit._okButtonMessage.SendMessage("OnClick");
			Assert.True(Engine.QuitRequested);
		}
		using (GameSession s = AtTheServerList())
		{
			Sdk("DestroyContextCallback", "{\"Status\":0}");
			Assert.True(Engine.QuitRequested);
		}
		using (GameSession s = new GameSession())
		{
			Push(s, PacketType.Kick, new { });
			Assert.Equal("You have been disconnected by the server", TakeMessage(s));
			Assert.True(Engine.QuitRequested);
		}
	}

	/// <summary>
	/// The SDK's log-out clears the saved login key and the story flags and quits; a failed
	/// one keeps them.
	/// </summary>
	[Fact]
	public void LoggingOutClearsTheSavedLogin()
	{
		using (GameSession s = AtTheServerList())
		{
			PlayerPrefs.SetString("KakaoKey", "1000001");
			PlayerPrefs.SetInt("ShowAdvScenario_10060_kAdventureClear", 1);
			Sdk("LogoutCallback", "{\"Status\":" + (int)PlatformStatus.LogoutFail + "}");
			Assert.Equal("1000001", PlayerPrefs.GetString("KakaoKey"));
			Assert.False(Engine.QuitRequested);
			Sdk("LogoutCallback", "{\"Status\":0}");
			Assert.True(Engine.QuitRequested);
			Assert.Equal(string.Empty, PlayerPrefs.GetString("KakaoKey"));
			Assert.Equal(0, PlayerPrefs.GetInt("ShowAdvScenario_10060_kAdventureClear"));
		}
	}

	/// <summary>
	/// Restarting from the game closes the connection, clears every object and loads the
	/// first scene again.
	/// </summary>
	[Fact]
	public void RestartingLoadsTheFirstSceneAgain()
	{
		using (GameSession s = new GameSession())
		{
			ClientSocket socket = ClientSocket.Instance;
			PlatformHelper.Instance.ReStartGame();
			Assert.Equal(ClientSocket.SocketState.DisConnectState, socket._SocketState);
			s.Frames(2);
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.True(TownLobbyUI.Instance == null);
			Assert.True(GameObject.Find("UserInfo") == null);
		}
	}
}
