// The host's commands: each one drives the player as a person would and echoes what it did.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each Run call handles one text line: it echoes the line, acts on the player through Input,
/// IMGUIHost, NGUIHost or EasyTouch, lets frames pass with Engine.Step or Engine.Run, and writes
/// what happened to the writer given to the constructor.
/// </summary>
public class Commands {
	readonly TextWriter m_out;

	public Commands(TextWriter output) { m_out = output; }

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public void Run(string line) {
		line = line.Trim();
		m_out.WriteLine("> " + line);
		// The verb is the text before the first space, and rest is everything after it, trimmed;
		// parts splits rest on runs of spaces. For "dragto Start  Button 300 200", verb is
		// "dragto" and parts holds Start, Button, 300 and 200.
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (verb) {
				case "wait":
					Engine.Run(Num(rest));
					m_out.WriteLine("time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, frame " + Time.frameCount);
					break;
				case "gui":
					if (!IMGUIHost.Click(rest)) { m_out.WriteLine("no IMGUI control '" + rest + "'"); break; }
					Engine.Step();
					m_out.WriteLine("clicked '" + rest + "'");
					break;
				case "type":
					// Every character becomes its own key event with KeyCode.None, and all are
					// queued before the single Step that follows.
					foreach (char c in rest) IMGUIHost.QueueKey(KeyCode.None, c);
					Engine.Step();
					m_out.WriteLine("typed '" + rest + "'");
					break;
				case "key":
					// For "key Ctrl+Shift+S" the text is lowercased and split on '+'. The last
					// piece, "s", parses to KeyCode.S ignoring case. The pieces before it set a
					// modifier only when they are exactly shift, ctrl, alt or cmd. An unknown key
					// name makes Enum.Parse throw ArgumentException.
					string[] chord = rest.ToLowerInvariant().Split('+');
					KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), chord[chord.Length - 1], true);
					// The key goes down through Input and as an IMGUI KeyDown event in one frame
					// and comes up in the next, so press and release fall in different frames.
					Input.PressKey(key);
					IMGUIHost.QueueEvent(new Event { type = EventType.KeyDown, keyCode = key, shift = chord.Contains("shift"),
						control = chord.Contains("ctrl"), alt = chord.Contains("alt"), command = chord.Contains("cmd") });
					Engine.Step();
					Input.ReleaseKey(key);
					Engine.Step();
					m_out.WriteLine("pressed " + key);
					break;
				case "mouse":
					Input.SetMousePosition(new Vector3(Num(parts[0]), Num(parts[1]), 0));
					Input.SetMouseButton(0, true);
					// Input counts y from the bottom of the screen and IMGUI from the top, so on a
					// screen 600 high "mouse 100 150" puts the IMGUI click at y 450.
					IMGUIHost.QueueMouse(Num(parts[0]), Screen.height - Num(parts[1]));
					Engine.Step();
					Input.SetMouseButton(0, false);
					Engine.Step();
					m_out.WriteLine("clicked the mouse at " + parts[0] + " " + parts[1]);
					break;
				case "tap":
					// A mouse click where the main camera sees the named object, such as a grid tile or a coin.
					GameObject tapped = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == rest);
					if (tapped == null || Camera.main == null) { m_out.WriteLine("no object " + rest + " in view"); break; }
					Vector3 point = ScreenPoint(Camera.main, tapped.transform.position);
					m_out.WriteLine("tapping " + rest);
					// The point is rounded to whole pixels and sent back through Run as a mouse
					// command, so a tap also echoes a "> mouse" line.
					Run(FormattableString.Invariant($"mouse {point.x:0} {point.y:0}"));
					break;
				case "dragto":
					Vector3 from;
					// Four numbers mean a drag from one screen point to another. Otherwise every
					// part but the last two is the text of the IMGUI control to start from, as in
					// "dragto Grid Tile 300 200".
					if (parts.Length == 4 && parts.All(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out _))) {
						from = new Vector3(Num(parts[0]), Num(parts[1]), 0);
					} else {
						string text = string.Join(" ", parts.Take(parts.Length - 2));
						IMGUIHost.Control control = IMGUIHost.Controls.LastOrDefault(c => c.visible && c.text.Trim() == text);
						if (control == null) { m_out.WriteLine("no IMGUI control '" + text + "'"); break; }
						// The drag starts at the control's centre, turned from IMGUI's y-down into
						// Input's y-up: a rect at 10, 20 sized 100 by 40 on a screen 600 high
						// gives 60, 560.
						from = new Vector3(control.rect.x + control.rect.width / 2f, Screen.height - (control.rect.y + control.rect.height / 2f), 0);
					}
					Vector3 target = new Vector3(Num(parts[parts.Length - 2]), Num(parts[parts.Length - 1]), 0);
					// Press for a frame, hold at the target for two, then release there.
					Input.SetMousePosition(from);
					Input.SetMouseButton(0, true);
					Engine.Step();
					// These are the texts present after the press frame, so only text that appears
					// while the button is held at the target gets reported.
					string[] before = IMGUIHost.Controls.Select(c => c.text).ToArray();
					Input.SetMousePosition(target);
					Engine.Step();
					Engine.Step();
					// Text that the drag brought up, such as why a dragged object can't be placed.
					foreach (string shown in IMGUIHost.Controls.Where(c => c.visible && c.text.Length > 0 && !before.Contains(c.text)).Select(c => c.text).Distinct())
						m_out.WriteLine("while held: '" + shown + "'");
					Input.SetMouseButton(0, false);
					Engine.Step();
					m_out.WriteLine("dragged the mouse from " + from.x.ToString(CultureInfo.InvariantCulture) + " " + from.y.ToString(CultureInfo.InvariantCulture) + " to " + parts[parts.Length - 2] + " " + parts[parts.Length - 1]);
					break;
				case "hold":
					// Hold the left button at a screen point for S seconds, as a player paints with a brush.
					Input.SetMousePosition(new Vector3(Num(parts[0]), Num(parts[1]), 0));
					Input.SetMouseButton(0, true);
					Engine.Run(Num(parts[2]));
					Input.SetMouseButton(0, false);
					Engine.Step();
					m_out.WriteLine("held the mouse at " + parts[0] + " " + parts[1] + " for " + parts[2] + " s");
					break;
				case "click":
					string clicked = NGUIHost.Click(rest);
					Engine.Step();
					m_out.WriteLine(clicked);
					break;
				case "slide":
					float value = Num(parts[parts.Length - 1]);
					string slid = NGUIHost.Slide(string.Join(" ", parts.Take(parts.Length - 1)), value);
					Engine.Step();
					m_out.WriteLine(slid);
					break;
				case "drag":
					Vector3 to = new Vector3(Num(parts[parts.Length - 3]), Num(parts[parts.Length - 2]), Num(parts[parts.Length - 1]));
					string dragged = NGUIHost.Drag(string.Join(" ", parts.Take(parts.Length - 3)), to);
					Engine.Step();
					m_out.WriteLine(dragged);
					break;
				case "swipe":
					EasyTouch.Swipe(new Vector2(Num(parts[0]), Num(parts[1])));
					Engine.Step();
					m_out.WriteLine("swiped " + parts[0] + " " + parts[1] + CameraAt());
					break;
				case "pinch":
					EasyTouch.Pinch(Num(rest));
					Engine.Step();
					m_out.WriteLine("pinched " + rest + CameraAt());
					break;
				case "show":
					Show();
					break;
				case "prefs":
					foreach (var kv in PlayerPrefs.All())
						m_out.WriteLine(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
					break;
				case "load":
					if (Engine.LoadSceneNow(rest)) m_out.WriteLine("loaded " + rest);
					break;
				default:
					m_out.WriteLine("unknown command '" + verb + "'");
					break;
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			m_out.WriteLine("bad arguments: " + e.Message);
		}
	}

	static string CameraAt() {
		if (Camera.main == null) return string.Empty;
		Vector3 p = Camera.main.transform.position;
		return ": camera at " + string.Join(" ", new[] { p.x, p.y, p.z }.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
	}

	// The screen point (y up) where the camera sees a world position: Camera.ScreenPointToRay reversed.
	static Vector3 ScreenPoint(Camera camera, Vector3 world) {
		Vector3 local = Quaternion.Inverse(camera.transform.rotation) * (world - camera.transform.position);
		Rect r = camera.pixelRect;
		float tan = MathF.Tan(camera.fieldOfView * Mathf.Deg2Rad * 0.5f);
		// Both coordinates are divided by local.z and by tan, and x also by the aspect ratio; they
		// then map from -1..1 onto the pixel rect. With a 60° view on an 800 by 600 rect at the
		// origin, local (0.577, 0, 1) gives x = (0.75 + 1) * 0.5 * 800 = 700 and y = 300.
		return new Vector3(r.x + (local.x / local.z / (tan * r.width / r.height) + 1f) * 0.5f * r.width, r.y + (local.y / local.z / tan + 1f) * 0.5f * r.height, 0f);
	}

	void Show() {
		m_out.WriteLine("scene " + Engine.LoadedScene);
		foreach (string line in NGUIHost.Describe())
			m_out.WriteLine("  ngui " + line);
		foreach (IMGUIHost.Control c in IMGUIHost.Controls)
			m_out.WriteLine("  gui " + c.kind + " '" + c.text + "'" + (c.enabled ? string.Empty : " (disabled)"));
	}
}
