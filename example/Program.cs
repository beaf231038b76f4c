// The start: Unity is not here, so this program does the host's part. It starts the game server
// stand-in, builds the scene the way the inspector would have, runs frames on the engine stand-in and
// reads the player's touch commands from standard input, one per line (see README.md).
using System;
using UnityEngine;

namespace Example
{
	public static class Program
	{
		public static int Main()
		{
			NetworkController.BASE_URL = GameServer.Start();
			Scene scene = Scene.Build();
			Player player = new Player(scene, Console.Out);
			string line;
			while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
				player.Execute(line);
			if (!Engine.HasQuit)
				Engine.Quit();
			GameServer.Stop();
			return 0;
		}
	}
}
