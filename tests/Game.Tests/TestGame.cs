// Plays the game through the start's own scene and commands, one game at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Audio;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public sealed class TestGame : IDisposable
	{
		public Scene Scene;
		public Player Player;
		readonly StringWriter output = new StringWriter();
		readonly string prefs = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".json");

		// A new player, or one who has seen the tutorials already.
		public TestGame(bool tutorials = false)
		{
			Environment.SetEnvironmentVariable("GAME_PREFS", prefs);
			NetworkController.BASE_URL = GameServer.Start();
			Start(() => { if (!tutorials) new[] { "IsPlayLearnToPlay", "IsPlayHeapTutorial", "IsPlayToxicTutorial", "IsPlayBinTutorial" }.ToList().ForEach(k => PlayerPrefs.SetInt(k, 0)); });
		}

		// Leaves the app and starts it again on the same saves.
		public void Restart()
		{
			Engine.Quit();
			Start(null);
		}

		void Start(Action beforeScene)
		{
			Engine.Reset();
			// The game's plain singletons live as long as the process: a new start makes them anew.
			foreach (Type t in new[] { typeof(BinItemsManager), typeof(HeartsManager), typeof(TrashItemManager), typeof(AchievementsManager), typeof(PlayerInfo), typeof(GameSettings) })
				t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).First(f => f.FieldType == t).SetValue(null, null);
			GoogleIAB.Reset();
			NativePluginManager.Reset();
			FlurryAndroid.Sent.Clear();
			EnvironmentMusic.reset = true;
			// The game draws its packing key once a process: drawn here, a test's seed gives the same board in any order.
			Utils.Pack(0);
			if (beforeScene != null)
				beforeScene();
			MusicManager.Singleton.Mute = GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE);
			SoundManager.Singleton.Mute = GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE);
			Scene = Scene.Build();
			Player = new Player(Scene, output);
		}

		// Runs the commands and returns what they printed; an exception inside the game fails the test.
		public string Do(params string[] commands)
		{
			output.GetStringBuilder().Clear();
			foreach (string c in commands)
			{
				Player.Execute(c);
				string thrown = Engine.Logged.Find(l => l.StartsWith("Exception"));
				Assert.True(thrown == null, thrown);
			}
			return output.ToString();
		}

		public T Find<T>(string path) where T : Component
		{
			return Player.Find(path).GetComponent<T>();
		}

		public void Dispose()
		{
			Engine.Reset();
			File.Delete(prefs);
		}
	}
}
