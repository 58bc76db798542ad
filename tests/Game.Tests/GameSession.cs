using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the client as the example starts it: the first scene's objects, the engine's frames,
/// the real ClientSocket, PacketManager and handlers against the server stand-in on a free loopback
/// port, with PlayerPrefs in a temp folder. With toLobby it logs in until the town lobby is loaded.
/// </summary>
public sealed class GameSession : IDisposable
{
	public readonly GameServer Server = new GameServer();
	readonly string _dir = Path.Combine(Path.GetTempPath(), "game-session-" + Guid.NewGuid().ToString("N"));
	// Every exception a script threw (the engine logs it and goes on with the frame).
	public readonly List<string> Exceptions = new List<string>();

	public GameSession(bool toLobby = true)
	{
		CultureInfo.CurrentUICulture = new CultureInfo("en");
		Engine.Reset();
		ForgetObjects();
		Engine.PersistentDataPath = _dir;
		Engine.PlayerPrefsPath = Path.Combine(_dir, "PlayerPrefs.txt");
		Engine.Logged += OnLogged;
		Server.Log = line => { };
		Server.Start(0);
		Scenes.Start(Server.Port);
		if (toLobby)
		{
			Assert.True(RunUntil(() => Application.loadedLevelName == "town_main" && !LoadingUI.Instance.IsLoading, 30), "the login did not reach the town lobby");
		}
	}

	/// <summary>
	/// Runs frames until done holds or the seconds pass; tells whether done holds.
	/// </summary>
	public bool RunUntil(Func<bool> done, double seconds = 10)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!done())
		{
			if (clock.Elapsed > TimeSpan.FromSeconds(seconds))
			{
				return false;
			}
			Engine.RunFrame();
			Thread.Sleep(2);
		}
		return true;
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.RunFrame();
		}
	}

	/// <summary>
	/// Runs frames until the server has received a request of this name after the first skip ones;
	/// returns its body.
	/// </summary>
	public JObject Request(string name, int skip = 0)
	{
		JObject body = null;
		RunUntil(() =>
		{
			lock (Server.Received)
			{
				int seen = 0;
				foreach (KeyValuePair<string, JObject> request in Server.Received)
				{
					if (request.Key == name && seen++ == skip)
					{
						body = request.Value;
						return true;
					}
				}
				return false;
			}
		});
		Assert.True(body != null, "the client sent no " + name);
		return body;
	}

	/// <summary>
	/// The requests the server has received so far, in order, copied under the lock its thread adds under.
	/// </summary>
	public List<KeyValuePair<string, JObject>> Requests()
	{
		lock (Server.Received)
		{
			return new List<KeyValuePair<string, JObject>>(Server.Received);
		}
	}

	/// <summary>
	/// How many requests of this name the server has received so far.
	/// </summary>
	public int Count(string name)
	{
		lock (Server.Received)
		{
			return Server.Received.Count(r => r.Key == name);
		}
	}

	/// <summary>
	/// A new run starts as a new process would: no script's static field still holds an object of
	/// an earlier run (the singletons' Instance and the like, the plain classes' own too).
	/// </summary>
	static void ForgetObjects()
	{
		foreach (Type type in typeof(ClientSocket).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly && (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || field.FieldType == type))
				{
					field.SetValue(null, null);
				}
			}
		}
		// The coin pool's static stacks hold the coins of an earlier run.
		ObjectPool.pool.Clear();
	}

	void OnLogged(LogType type, string text)
	{
		if (type == LogType.Exception)
		{
			Exceptions.Add(text);
		}
	}

	public void Dispose()
	{
		Engine.Logged -= OnLogged;
		// Closed first: a late reply on the socket's thread then finds no socket, as on a quit.
		if (ClientSocket.Instance != null)
		{
			ClientSocket.Instance.Shutdown();
		}
		Server.Stop();
		Engine.Reset();
		if (Directory.Exists(_dir))
		{
			Directory.Delete(_dir, true);
		}
	}
}
