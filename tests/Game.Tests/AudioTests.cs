/*
 * Drives a TestGame through text commands and checks the audio and a few widgets. It covers the
 * looping music and its volume, short game sounds and the shared Bin_full loop, the ambient clips,
 * the confirm popup's countdown, the settings checkbox, the board camera and font, and the XML
 * form of SerializableDictionary. Each test reads either the text that show returns or live
 * objects found with Object.FindObjectsOfType. The music volume set on MusicManager.Singleton is
 * put back in finally, whatever the asserts do.
 */
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Audio;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AudioTests
	{
		/// <summary>
		/// Counts a source only while it is playing, so a finished source that still exists is left
		/// out; sources are matched by the name of their clip.
		/// </summary>
		static AudioSource[] Playing(string clip)
		{
			return Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying && a.clip.name == clip).ToArray();
		}

		[Fact]
		public void TheMusicLoopsATrackOfThePlaylistAndFollowsItsVolume()
		{
			using (TestGame game = new TestGame())
			{
				// The first track may be either of the two, so the pattern accepts both; the music
				// starts at volume 0.5, which show prints after " at ".
				Assert.Matches(@"playing: music Music_(Theme|Street) \(loop\) at 0.5\n", game.Do("show"));
				// With EnvironmentMusic.reset set and 130 seconds of play, exactly one source
				// named Music must remain.
				EnvironmentMusic.reset = true;
				game.Do("wait 130");
				Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.name == "Music");
				try
				{
					MusicManager.Singleton.Volume = 0.2f;
					// The new volume shows in the listing at once, without any wait.
					Assert.Matches(@"music Music_\w+ \(loop\) at 0.2[,\n]", game.Do("show"));
					MusicManager.Singleton.Volume = 3f;
					// At 3 the line ends right after (loop), with no " at " value printed.
					Assert.Matches(@"music Music_\w+ \(loop\)[,\n]", game.Do("show"));
				}
				finally
				{
					MusicManager.Singleton.Volume = GameSettings.Instance.defaultMusicVolume;
				}
			}
		}

		[Fact]
		public void GameSoundsPlayByTheirKeyAndGoWhenTheyEnd()
		{
			using (TestGame game = new TestGame())
			{
				GameSoundManager.Instance.PlaySound("Item_swap");
				// An unknown key must not throw; only Item_swap is checked in the listing.
				GameSoundManager.Instance.PlaySound("No_such_sound");
				Assert.Contains(", Item_swap\n", game.Do("show"));
				// After 1.1 seconds no source with the Item_swap clip is found at all, playing or
				// not.
				game.Do("wait 1.1");
				Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "Item_swap");

				// The bin-full loop lasts while one holder keeps it.
				GameSoundManager sounds = GameSoundManager.Instance;
				sounds.PlaySound("Bin_full", true, 100f);
				sounds.PlaySound("Bin_full", true, 100f);
				// Two calls with 100 and one with 50 leave the loop playing five seconds later.
				sounds.PlaySound("Bin_full", true, 50f);
				Assert.Contains("Bin_full (loop)", game.Do("wait 5", "show"));
				// One more call with 50 stops it within 0.1 seconds.
				sounds.PlaySound("Bin_full", true, 50f);
				game.Do("wait 0.1");
				Assert.Empty(Playing("Bin_full"));
				sounds.PlaySound("Bin_full", true, 50f);
				sounds.PlaySound("Bin_full", true, 100f);
				sounds.PlaySound("Bin_full", true, 100f);
				// A call with 0 stops it even though it follows two calls with 100.
				sounds.PlaySound("Bin_full", true, 0f);
				game.Do("wait 0.1");
				Assert.Empty(Playing("Bin_full"));
				sounds.PlaySound("Bin_full", true, 100f);
				game.Do("wait 0.1");
				// Single, not merely non-empty: starting again must not leave two Bin_full sources
				// playing.
				Assert.Single(Playing("Bin_full"));
			}
		}

		[Fact]
		public void TheAmbientPlaysItsClipsAfterTheirRandomDelays()
		{
			using (TestGame game = new TestGame())
			{
				// A fixed seed makes the random delays the same on every run, so the ranges below
				// hold.
				UnityEngine.Random.seed = 3;
				int first = -1, plays = 0;
				AudioSource last = null;
				// 1800 frames: one minute of play at the 30 frames per second the asserts divide
				// by.
				for (int frame = 1; frame <= 60 * 30; frame++)
				{
					Engine.Frame();
					AudioSource a = Object.FindObjectsOfType<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name.StartsWith("Ambient_"));
					// A play is counted whenever the playing ambient source differs from last
					// frame's, which includes a start after silence; one source playing on across
					// frames counts once.
					if (a != null && a != last)
					{
						plays++;
						if (first < 0)
							first = frame;
					}
					last = a;
				}
				// The first clip starts between 5 and 15.1 seconds in; frame 300, for example, is
				// 10 seconds.
				Assert.InRange(first / 30f, 5f, 15.1f);
				// Between 3 and 8 clip starts fall within the minute.
				Assert.InRange(plays, 3, 8);
			}
		}

		[Fact]
		public void TheConfirmPopupCountsDownInItsThreeStylesAndTimesOut()
		{
			using (TestGame game = new TestGame())
			{
				int timeOuts = 0, cancels = 0;
				// The same popup flow runs once per style, each ending in a timeout.
				foreach (TimerType type in new[] { TimerType.Digital, TimerType.Analog, TimerType.AnalogShort })
				{
					PopupStack.Instance.ShowConfirm("constExitApplication", null, null, null, () => cancels++, null, true);
					ConfirmPopup popup = PopupStack.CurrentPopup.GetComponent<ConfirmPopup>();
					popup.timerType = type;
					// The popup's own text label and the Yes icon's sprite serve as the timer
					// label and the fill sprite, so each style has something to draw on.
					popup.timer = popup.lblText;
					popup.lblText.enabled = true;
					popup.timerSprite = popup.buttonYesIcon.GetComponent<UISprite>();
					popup.onTimeOut = () => timeOuts++;
					// Digital: 75.5 seconds less the 1 second waited leaves 74.5, shown as 01:14.
					// Analog styles: 4.5 less 1 leaves 3.5, shown as 03 or 3, and the fill 3.5 /
					// 4.5 ≈ 0.78 falls in the 0.75 to 0.8 range checked.
					popup.Lifetime = type == TimerType.Digital ? 75.5f : 4.5f;
					game.Do("wait 1");
					string expected = type == TimerType.Digital ? "01:14" : type == TimerType.Analog ? "03" : "3";
					Assert.Contains("ConfirmPopup(Clone)/Text = " + expected + "\n", game.Do("show"));
					if (type != TimerType.Digital)
						Assert.InRange(popup.timerSprite.fillAmount, 0.75f, 0.8f);
					// With Lifetime cut to 1 second, the popup times out within the 1.2 seconds
					// waited, closes, and calls onTimeOut rather than the cancel action.
					popup.Lifetime = 1f;
					game.Do("wait 1.2");
					Assert.Null(PopupStack.CurrentPopup);
				}
				Assert.Equal(3, timeOuts);
				// While onTimeOut was set, no timeout reached the cancel action.
				Assert.Equal(0, cancels);

				// Without a timeout handler the countdown cancels, once.
				PopupStack.Instance.ShowConfirm("constExitApplication", null, null, null, () => cancels++, null, true);
				ConfirmPopup last = PopupStack.CurrentPopup.GetComponent<ConfirmPopup>();
				last.timer = last.lblText;
				// 0.5 seconds runs out inside the 1 second waited.
				last.Lifetime = 0.5f;
				game.Do("wait 1");
				Assert.Equal(1, cancels);
			}
		}

		[Fact]
		public void TheCheckboxViewportAndFontWidgetsWork()
		{
			using (TestGame game = new TestGame())
			{
				// Vibration starts on, and its receiver logs each change as a [Checkbox] line.
				string settings = game.Do("tap Settings", "wait 1", "show");
				Assert.Contains("MainView/Menu/SettingsView/Vibration = checkbox_on", settings);
				Assert.Contains("MainView/Menu/SettingsView/Vibration/Label = Vibration", settings);
				Assert.Contains("[Checkbox] Vibration on", settings);
				string off = game.Do("tap Vibration", "wait 1", "show");
				Assert.Contains("MainView/Menu/SettingsView/Vibration = checkbox_off", off);
				Assert.Contains("[Checkbox] Vibration off", off);
				// ToggleCheckbox.current names the checkbox just tapped.
				Assert.Equal("Vibration", ToggleCheckbox.current.name);
				Assert.Contains("= checkbox_on", game.Do("tap Vibration", "wait 1", "show"));
				// A checkbox with no sprite for off still tells its receiver.
				ToggleCheckbox vibration = game.Find<ToggleCheckbox>("Vibration");
				UISprite uncheck = vibration.uncheckSprite;
				vibration.uncheckSprite = null;
				game.Do("tap Vibration", "wait 1");
				Assert.Equal("[Checkbox] Vibration off", Engine.Logged.Last());
				vibration.uncheckSprite = uncheck;
				// Toggling vibration changed neither mute option.
				Assert.False(GameSettings.Instance.GetBoolOption(GameSettings.Options.MUSIC_MUTE) || GameSettings.Instance.GetBoolOption(GameSettings.Options.SOUND_MUTE));

				string board = game.Do("tap Back", "wait 1", "tap Play", "wait 1", "show");
				// The board camera is read once the round's board shows; moving the
				// BoardBottomRight anchor then changes its rect and size after one short wait.
				Assert.Contains("board camera: rect x 0.00 y 0.10 w 1.00 h 0.90, size 0.90", board);
				game.Find<Transform>("BoardBottomRight").localPosition = new Vector3(0, -320, 0);
				Assert.Contains("board camera: rect x 0.00 y 0.25 w 0.50 h 0.75, size 0.75", game.Do("wait 0.1", "show"));

				Assert.Contains("font GameFont ready at sizes: 54 55 60 80 90 100 105 120 130 140 150 160 200 250\n", board);
				Font font = game.Find<RequestChars>("RequestChars").font;
				CharacterInfo info;
				// At size 105 bold the font answers for '7' but not for 'a'.
				Assert.False(font.GetCharacterInfo('a', out info, 105, FontStyle.Bold));
				Assert.True(font.GetCharacterInfo('7', out info, 105, FontStyle.Bold));
			}
		}

		[Fact]
		public void TheSerializableDictionaryWritesAndReadsItsItems()
		{
			// Two items in insertion order; the XML must keep that order and wrap each key and
			// value in an element named for its type, such as string or int.
			SerializableDictionary<string, int> d = new SerializableDictionary<string, int> { { "coins", 120 }, { "best", 40 } };
			XmlSerializer xml = new XmlSerializer(typeof(SerializableDictionary<string, int>));
			StringWriter w = new StringWriter();
			xml.Serialize(w, d);
			Assert.Matches(@"<dictionary>\s*<item>\s*<key>\s*<string>coins</string>\s*</key>\s*<value>\s*<int>120</int>", w.ToString());
			SerializableDictionary<string, int> back = (SerializableDictionary<string, int>)xml.Deserialize(new StringReader(w.ToString()));
			Assert.Equal(new[] { "coins", "best" }, back.Keys.ToArray());
			Assert.Equal(40, back["best"]);
			// An empty dictionary element reads back as an empty dictionary, without error.
			Assert.Empty((SerializableDictionary<string, int>)xml.Deserialize(new StringReader("<dictionary />")));
		}
	}
}
