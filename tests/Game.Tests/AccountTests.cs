using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs of the account and the login (jobs.md D1); the login to the lobby (D1.4) is LoginChainTests.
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

	static int Count(GameSession s, string name)
	{
		lock (s.Server.Received)
		{
			return s.Server.Received.Count(r => r.Key == name);
		}
	}

	/// <summary>
	/// D1.1: the SDK's answers drive the platform login; a failed login leaves no account, and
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
	/// D1.1: a platform login that succeeds again while in the game (the SDK re-authenticates)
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
}
