// The player's commands, read one per line: they reach the game the way a finger reaches NGUI's
// UICamera, and `show` prints what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Turns each text command into simulated touches, key presses, pauses or alert answers, and
	/// runs engine frames so the game reacts before the next command. It also remembers the objects
	/// that the last `show` numbered, so a `#N` argument works only after a `show` has listed
	/// something.
	/// </summary>
	public class Player
	{
		/// <summary>
		/// Every lookup starts at this scene's Root: `Find` walks from it, and `PathOf` stops at
		/// it.
		/// </summary>
		readonly Scene scene;
		readonly TextWriter output;
		/// <summary>
		/// Objects in the order the last `show` gave them numbers: entry k−1 answers to #k. `Show`
		/// clears it, so numbers never carry over from an earlier listing.
		/// </summary>
		readonly List<GameObject> numbered = new List<GameObject>();

		public Player(Scene scene, TextWriter output)
		{
			this.scene = scene;
			this.output = output;
		}

		public void Execute(string line)
		{
			// A null separator splits on any whitespace and empty entries are dropped, so "tap
			// Play" and "tap Play" mean the same.
			string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with "#" return before the echo, so they leave no
			// trace in the output.
			if (w.Length == 0 || w[0].StartsWith("#"))
				return;
			output.WriteLine("> " + line.Trim());
			switch (w[0])
			{
				case "tap": Tap(Arg(w, 1)); break;
				case "drag": Drag(Arg(w, 1), Arg(w, 2)); break;
				// The two numbers are screen offsets added to the object's screen point. A missing
				// or unreadable offset counts as 0, so "flick Play" presses and lets go in place.
				case "flick": Flick(Arg(w, 1), Number(w, 2), Number(w, 3)); break;
				case "key":
					// Escape is the only key known. It is sent as a key-down, and one frame runs
					// so the game reads it.
					if (Arg(w, 1) != "escape") { output.WriteLine("unknown key: " + Arg(w, 1)); break; }
					Input.SimulateKeyDown(KeyCode.Escape);
					Engine.Frame();
					break;
				case "wait": Engine.Run(Number(w, 1)); break;
				case "pause": Engine.ApplicationPause(true); break;
				// After unpausing, a frame runs so the game's reaction shows before the next
				// command; `pause` itself runs none.
				case "resume": Engine.ApplicationPause(false); Engine.Frame(); break;
				case "alert":
					// With no alert open, the message is printed, but a frame still runs.
					if (!NativePluginManager.AnswerAlert(Arg(w, 1))) output.WriteLine("no alert is open");
					Engine.Frame();
					break;
				case "show": Show(); break;
				case "quit": Engine.Quit(); break;
				default: output.WriteLine("unknown command: " + w[0]); break;
			}
		}

		/// <summary>
		/// A missing word reads as an empty string rather than throwing. A short command therefore
		/// ends in the lookup's "nothing is called" message or in a 0 number.
		/// </summary>
		static string Arg(string[] w, int i)
		{
			return i < w.Length ? w[i] : "";
		}

		static float Number(string[] w, int i)
		{
			float f;
			// The invariant culture makes "1.5" mean one and a half on any machine locale. Absent
			// or unparseable text yields 0.
			return float.TryParse(Arg(w, i), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
		}

		// ---------- touches ----------

		void Tap(string path)
		{
			// The hit under the point is reported before pressing. Press and release each get
			// their own frame, so the game sees a down and then an up rather than both in one
			// frame.
			Vector2 p;
			if (!Point(path, out p))
				return;
			GameObject hit = UICamera.Raycast(p);
			output.WriteLine(hit == null ? "nothing to touch there" : "touched " + PathOf(hit));
			UICamera.SimulatePress(p);
			Engine.Frame();
			UICamera.SimulateRelease();
			Engine.Frame();
		}

		void Drag(string from, string to)
		{
			Vector2 a, b;
			// If either lookup fails, nothing is pressed; `Find` has already printed why.
			if (!Point(from, out a) || !Point(to, out b))
				return;
			// Ten moves make a slow drag. `Flick` below uses three moves over its offset, which
			// makes a quick one.
			Move(a, b, 10);
		}

		void Flick(string path, float dx, float dy)
		{
			Vector2 a;
			if (Point(path, out a))
				Move(a, a + new Vector2(dx, dy), 3);
		}

		// Presses at a, moves the finger to b over the given frames and lets go.
		void Move(Vector2 a, Vector2 b, int frames)
		{
			// The reported object is what lies under the starting point, not where the finger
			// ends.
			GameObject hit = UICamera.Raycast(a);
			output.WriteLine(hit == null ? "nothing to touch there" : "pressed " + PathOf(hit));
			UICamera.SimulatePress(a);
			Engine.Frame();
			for (int i = 1; i <= frames; i++)
			{
				// Step i is i/frames of the way, so the last step lands exactly on b. With 3
				// frames the finger passes a+1/3, a+2/3 and b, and the whole gesture takes 5
				// frames counting press and release.
				UICamera.SimulateMove(Vector2.Lerp(a, b, (float)i / frames));
				Engine.Frame();
			}
			UICamera.SimulateRelease();
			Engine.Frame();
		}

		/// <summary>
		/// Gives the centre of the object's BoxCollider2D bounds when it has one, because that is
		/// the area a touch hits; otherwise it gives its transform position. Returns false only
		/// when `Find` fails, and the screen point is then left at zero.
		/// </summary>
		bool Point(string path, out Vector2 screen)
		{
			screen = Vector2.zero;
			GameObject go = Find(path);
			if (go == null)
				return false;
			BoxCollider2D box = go.GetComponent<BoxCollider2D>();
			Vector3 world = box != null ? box.bounds.center : go.transform.position;
			screen = UICamera.WorldToScreen(world);
			return true;
		}

		// A path from the UI root, a name unique among the active objects, or #N of the last `show`.
		public GameObject Find(string path)
		{
			GameObject found = null;
			int n;
			if (path.StartsWith("#") && int.TryParse(path.Substring(1), out n))
			{
				// #N counts from 1. An entry destroyed since (Unity's null comparison) or now
				// inactive yields nothing, so numbers from an old `show` can stop working.
				if (n >= 1 && n <= numbered.Count && numbered[n - 1] != null && numbered[n - 1].activeInHierarchy)
					found = numbered[n - 1];
			}
			else if (path.Contains("/"))
			{
				Transform t = scene.Root.transform;
				foreach (string part in path.Split('/'))
				{
					Transform next = null;
					// Among children sharing a segment's name, the first is taken and a later one
					// replaces it only if active. So the last active match wins, and the first
					// match is used only when none is active. Once a segment finds nothing, t
					// stays null through the remaining segments and the path fails.
					for (int i = 0; t != null && i < t.childCount; i++)
						if (t.GetChild(i).name == part && (next == null || t.GetChild(i).gameObject.activeInHierarchy))
							next = t.GetChild(i);
					t = next;
				}
				if (t != null)
					found = t.gameObject;
			}
			else
			{
				// A bare name must be unique among active objects. An ambiguous one lists every
				// candidate's path and returns before the not-found message.
				List<GameObject> all = Active().Where(g => g.name == path).ToList();
				if (all.Count > 1)
				{
					output.WriteLine(path + " names " + all.Count + " objects; use its path: " + string.Join(", ", all.Select(PathOf)));
					return null;
				}
				if (all.Count == 1)
					found = all[0];
			}
			if (found == null)
				output.WriteLine("nothing is called " + path);
			return found;
		}

		IEnumerable<GameObject> Active()
		{
			// `GetComponentsInChildren` without includeInactive returns only active objects, and
			// the root itself among them.
			return scene.Root.GetComponentsInChildren<Transform>().Select(t => t.gameObject);
		}

		public string PathOf(GameObject go)
		{
			List<string> names = new List<string>();
			// Collects names from the object up to, but not including, the root; for example
			// Menu/StartView/Play. For an object outside the root, the chain runs up to its
			// topmost ancestor.
			for (Transform t = go.transform; t != null && t != scene.Root.transform; t = t.parent)
				names.Insert(0, t.name);
			return string.Join("/", names);
		}

		// ---------- show ----------

		public void Show()
		{
			// Numbering restarts here. Numbers are handed out in printing order (store items,
			// column trash, other trash, bins), so `tap #3` means the third numbered line of this
			// listing.
			numbered.Clear();
			output.WriteLine("view: " + OpenView() + Fading());
			List<string> open = Popups().Select(p => p.name).ToList();
			output.WriteLine("popups: " + (open.Count == 0 ? "none" : string.Join(", ", open)));

			Transform[] columns = scene.Columns.Select(c => c.transform).ToArray();
			Transform[] bins = scene.BinSlots;
			output.WriteLine("labels:");
			// Labels inside bin slots are skipped because the bins section below reports their
			// capacity.
			foreach (UILabel l in scene.Root.GetComponentsInChildren<UILabel>())
				if (l.enabled && !string.IsNullOrEmpty(l.text) && !Under(l.transform, bins))
					output.WriteLine("  " + PathOf(l.gameObject) + " = " + l.text);
			List<string> toggles = new List<string>();
			foreach (UIToggle t in scene.Root.GetComponentsInChildren<UIToggle>())
				toggles.Add("  " + PathOf(t.gameObject) + " = " + (t.value ? "on" : "off"));
			foreach (ToggleCheckbox c in scene.Root.GetComponentsInChildren<ToggleCheckbox>())
				toggles.Add("  " + PathOf(c.gameObject) + " = " + (c.checkSprite.alpha > 0.5f ? c.checkSprite : c.uncheckSprite).spriteName);
			if (toggles.Count > 0)
			{
				output.WriteLine("toggles:");
				toggles.ForEach(output.WriteLine);
			}
			foreach (UIScrollView v in scene.Root.GetComponentsInChildren<UIScrollView>())
				output.WriteLine("scrolled: " + PathOf(v.gameObject) + " by " + (-v.panel.clipOffset.y).ToString("0", CultureInfo.InvariantCulture));
			List<string> sprites = new List<string>();
			foreach (UISprite s in scene.Root.GetComponentsInChildren<UISprite>())
				if (!string.IsNullOrEmpty(s.spriteName) && !Under(s.transform, columns) && !Under(s.transform, bins) && (s.GetComponentInParent<Popup>() != null || s.GetComponentInParent<InfoPopup>() != null || s.GetComponentInParent<UpgradeItem>() != null))
					sprites.Add("  " + PathOf(s.gameObject) + " = " + s.spriteName);
			if (sprites.Count > 0)
			{
				output.WriteLine("sprites:");
				sprites.ForEach(output.WriteLine);
			}

			// The shop's rows share one name: numbered, so that `tap #N` buys one.
			foreach (StoreItem si in scene.Root.GetComponentsInChildren<StoreItem>())
				output.WriteLine("store item " + Number(si.gameObject) + " " + si.name.text + "  " + si.price.text);

			// The board sections appear only while the game view is active.
			if (scene.Board.gameObject.activeInHierarchy)
			{
				output.WriteLine("trash (#N, path, type, state, y):");
				for (int c = 0; c < columns.Length; c++)
				{
					List<TrashItem> items = columns[c].GetComponentsInChildren<TrashItem>().OrderBy(i => i.transform.position.y).ToList();
					// Scene's camera has orthographicSize 1, so world y 1 is the top edge of the
					// screen. Pieces above it are only counted, and only those at or below it get
					// numbers.
					int above = items.Count(i => i.transform.position.y > 1f);
					ColumnController cc = scene.Columns[c];
					// Lap is the duration in seconds of the second part's position tween; quantity
					// is the column's `randomRange`.
					output.WriteLine("  column " + (c + 1) + ": lap " + cc.SecondPart.GetComponent<TweenPosition>().duration.ToString("0.0", CultureInfo.InvariantCulture)
						+ " s, quantity " + cc.randomRange + (above > 0 ? ", " + above + " more above the screen" : ""));
					foreach (TrashItem i in items.Where(i => i.transform.position.y <= 1f))
						output.WriteLine("    " + Number(i.gameObject) + " " + PathOf(i.gameObject) + "  " + i.TypeOfTrash + "  " + i.CurrentState
							+ "  y=" + i.transform.position.y.ToString("0.00", CultureInfo.InvariantCulture)
							+ (i.configurate == null ? "" : "  " + i.configurate.spriteName + ", " + i.configurate.coins + " coins"));
				}
				// Lists trash outside every column, leaving out any piece whose parent is itself a
				// TrashItem.
				foreach (TrashItem i in scene.Root.GetComponentsInChildren<TrashItem>().Where(i => !Under(i.transform, columns) && i.transform.parent.GetComponent<TrashItem>() == null))
					output.WriteLine("  elsewhere: " + Number(i.gameObject) + " " + PathOf(i.gameObject) + "  " + i.TypeOfTrash + "  " + i.CurrentState);
				if (scene.Controller.trashFail.alpha > 0f)
					output.WriteLine("red alert (alpha " + scene.Controller.trashFail.alpha.ToString("0.00", CultureInfo.InvariantCulture) + ")");
				output.WriteLine("bins:");
				for (int s = 0; s < bins.Length; s++)
				{
					Bin bin = bins[s].GetComponentInChildren<Bin>();
					if (bin == null)
						continue;
					// A bin is FULL while its trace object is active.
					bool full = bin.trace != null && bin.trace.activeSelf;
					output.WriteLine("  " + (s + 1) + ". " + Number(bin.gameObject) + " " + bin.trashType + " " + bin.labelCapacity.text + (full ? " FULL" : "")
						+ " (cover " + bin.coverSprite.spriteName + ")");
				}
				Camera cam = scene.Board.GetComponentInChildren<Camera>();
				output.WriteLine("board camera: rect x " + F(cam.rect.x) + " y " + F(cam.rect.y) + " w " + F(cam.rect.width) + " h " + F(cam.rect.height) + ", size " + F(cam.orthographicSize));
			}

			List<string> playing = new List<string>();
			// `FindObjectsOfType` searches all active objects, not only those under the root, so
			// music and ambient sources count too. Volume is shown only when below 1.
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
				if (a.isPlaying && a.clip != null)
					playing.Add((a.gameObject.name == "Music" ? "music " : "") + a.clip.name + (a.loop ? " (loop)" : "") + (a.mute ? " (muted)" : "")
						+ (a.volume < 1f ? " at " + a.volume.ToString("0.##", CultureInfo.InvariantCulture) : ""));
			output.WriteLine("playing: " + (playing.Count == 0 ? "nothing" : string.Join(", ", playing)));
			RequestChars chars = scene.Root.GetComponentInChildren<RequestChars>();
			CharacterInfo ci;
			// Size n is listed when 'a' or '0' has character info at that size in the RequestChars
			// style; sizes 1 to 300 are tried.
			output.WriteLine("font " + chars.font.name + " ready at sizes: " + string.Join(" ", Enumerable.Range(1, 300).Where(n =>
				chars.font.GetCharacterInfo('a', out ci, n, chars.style) || chars.font.GetCharacterInfo('0', out ci, n, chars.style))));
			if (Engine.Logged.Count > 0)
			{
				output.WriteLine("log:");
				foreach (string l in Engine.Logged)
					output.WriteLine("  " + l);
				// Clearing after printing means the next `show` lists only entries logged since.
				Engine.Logged.Clear();
			}
		}

		static string F(float f)
		{
			return f.ToString("0.00", CultureInfo.InvariantCulture);
		}

		// The views of the open managers that are still fading in or out, with their alpha.
		string Fading()
		{
			List<string> fading = new List<string>();
			// Only the direct children of each view manager are checked. A child counts when it is
			// active, has a TweenAlpha and its panel alpha is under 1, for example "StartView
			// 0.40".
			foreach (BaseViewManager m in scene.Root.GetComponentsInChildren<BaseViewManager>())
				foreach (Transform v in m.transform)
					if (v.gameObject.activeSelf && v.GetComponent<TweenAlpha>() != null && v.GetComponent<UIPanel>().alpha < 1f)
						fading.Add(v.name + " " + F(v.GetComponent<UIPanel>().alpha));
			return fading.Count == 0 ? "" : " (fading: " + string.Join(", ", fading) + ")";
		}

		string Number(GameObject go)
		{
			// Returns the new 1-based position, so the first call after a clear gives "#1".
			numbered.Add(go);
			return "#" + numbered.Count;
		}

		static bool Under(Transform t, Transform[] parents)
		{
			// The walk starts at t itself, so an object that is one of the parents counts as under
			// them.
			for (; t != null; t = t.parent)
				if (Array.IndexOf(parents, t) >= 0)
					return true;
			return false;
		}

		string OpenView()
		{
			MainViewManager main = scene.Main;
			if (main.currentView == null)
				return "none";
			BaseViewManager inner = main.currentView.GetComponent<BaseViewManager>();
			string view = main.currentView.name;
			// With an inner manager that has a current view, the name is nested, for example
			// "Menu/StartView"; otherwise it is only the outer view's name.
			if (inner != null && inner.currentView != null)
				view += "/" + inner.currentView.name;
			return view;
		}

		IEnumerable<GameObject> Popups()
		{
			// Only direct children of the root are checked: active ones carrying a Popup or
			// InfoPopup.
			foreach (Transform t in scene.Root.transform)
				if (t.gameObject.activeInHierarchy && (t.GetComponent<Popup>() != null || t.GetComponent<InfoPopup>() != null))
					yield return t.gameObject;
		}
	}
}
