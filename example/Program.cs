// The engine's part at start-up, as a console program: it starts the game-server stand-in on a free
// loopback port, builds the objects that the first scene and the scenes the login loads would hold
// (Scenes), and runs the engine stand-in's frames until Application.Quit or the frame count given
// on the command line: dotnet run --project example [-- frames]
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 0;
		// The device's language: the data tables ship in English.
		CultureInfo.CurrentUICulture = new CultureInfo("en");

		GameServer server = new GameServer();
		server.Start(0);
		Console.WriteLine("game server stand-in on 127.0.0.1:" + server.Port);

		Engine.RealTime = true;
		Scenes.Start(server.Port);
		int run = Engine.Run(frames);
		Console.WriteLine("stopped after " + run + " frames in scene " + Application.loadedLevelName);
		server.Stop();
		return 0;
	}
}
