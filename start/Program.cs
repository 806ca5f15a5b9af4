// The start: does the host's part, as Unity's player would. It builds scene 0 from the scene table,
// runs frames at the pace of the wall clock, and reads typed lines on standard input as the stand-in for
// the touch screen. A command that fails prints its exception and the console goes on.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program {
	public static int Main(string[] args) {
		if (args.Length > 0) {
			SceneTable.Channel = args[0];
		}
		// As on a device, game time follows the wall clock and the game runs on while no line is typed.
		Player.WallClock = true;
		Boot();
		Wait(1f);
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => {
			string typed;
			while ((typed = Console.ReadLine()) != null) {
				lines.Add(typed);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (!lines.IsCompleted) {
			if (!lines.TryTake(out string line)) {
				Player.Frame();
			} else if (!Execute(line)) {
				break;
			}
		}
		return 0;
	}

	/// <summary>Builds scene 0 as Unity's player loads the first scene (Awake has run, no frame yet).</summary>
	public static void Boot() {
		Player.SceneBuilder = SceneTable.Build;
		Application.LoadLevel(0);
	}

	/// <summary>Runs one console command; false on quit.</summary>
	public static bool Execute(string line) {
		try {
			return Run(line);
		} catch (Exception e) {
			Console.WriteLine("command failed: " + e);
			return true;
		}
	}

	/// <summary>A touch lands within a frame: tap and type run one frame after the press.</summary>
	static bool Run(string line) {
		string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) {
			return true;
		}
		switch (parts[0]) {
		case "tap":
			string target = line.Trim().Substring(4).Trim();
			Report(target, EZTouch.Tap(FindPath(target)));
			Player.Frame();
			break;
		case "type":
			// The path is the shortest start of the line that names an object (paths may hold spaces).
			string rest = line.Trim().Substring(4).Trim();
			int cut = rest.IndexOf(' ');
			while (cut >= 0 && FindPath(rest.Substring(0, cut)) == null) {
				cut = rest.IndexOf(' ', cut + 1);
			}
			string text = cut < 0 ? "" : rest.Substring(cut + 1);
			string field = cut < 0 ? rest : rest.Substring(0, cut);
			Report(field, EZTouch.Type(FindPath(field), text));
			Player.Frame();
			break;
		case "drag":
			string[] ends = line.Trim().Substring(4).Split(new[] { " -> " }, 2, StringSplitOptions.None);
			GameObject drop = FindPath(Arg(ends, 1)?.Trim());
			if (drop == null) {
				Console.WriteLine("no object at " + Arg(ends, 1)?.Trim());
			} else {
				Report(ends[0].Trim(), EZTouch.Drag(FindPath(ends[0].Trim()), drop));
			}
			Player.Frame();
			break;
		case "draw":
			// draw PATH > PATH (a finger drawn from the object onto another) or draw PATH > X Z (onto the ground).
			string[] stroke = line.Trim().Substring(4).Split('>');
			string[] xz = stroke[1].Trim().Split(' ');
			GameObject onto = FindPath(stroke[1].Trim());
			float x = 0f, z = 0f;
			if (onto == null && !(xz.Length == 2 && float.TryParse(xz[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(xz[1], NumberStyles.Float, CultureInfo.InvariantCulture, out z))) {
				Console.WriteLine("no object at " + stroke[1].Trim());
				break;
			}
			Vector3 to = onto != null ? onto.transform.position : new Vector3(x, 0f, z);
			Report(stroke[0].Trim(), EZTouch.Draw(FindPath(stroke[0].Trim()), to));
			Player.Frame();
			break;
		case "wait":
			Wait(float.Parse(Arg(parts, 1) ?? "1", CultureInfo.InvariantCulture));
			break;
		case "screen":
			foreach (string shown in Screen()) {
				Console.WriteLine(shown);
			}
			break;
		case "touch":
			Player.Touch(new Vector2(float.Parse(Arg(parts, 1), CultureInfo.InvariantCulture), float.Parse(Arg(parts, 2), CultureInfo.InvariantCulture)));
			break;
		case "release":
			Player.ReleaseTouches();
			break;
		case "press":
			// One frame presses the button, the next draws what the press changed.
			Player.PressGUI(line.Trim().Substring(5).Trim());
			Player.Frame();
			Player.Frame();
			break;
		case "load":
			// Plays scene N as the editor would: only for a scene that no code of the game loads (the world map, 17).
			Application.LoadLevel(int.Parse(Arg(parts, 1)));
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine("commands: tap PATH | type PATH TEXT | drag PATH -> PATH | draw PATH > PATH | draw PATH > X Z | wait SECONDS | screen | touch X Y | release | press TEXT | load N | quit");
			break;
		}
		return true;
	}

	/// <summary>Lets pending requests finish, then runs that many seconds of frames (real time: a paused game still waits).</summary>
	public static void Wait(float seconds) {
		float end = Time.realtimeSinceStartup + seconds;
		do {
			Player.WaitForRequests(10000);
			Player.Frame();
		} while (Time.realtimeSinceStartup < end || Player.PendingRequests > 0);
	}

	/// <summary>Every active object's path, with the text it shows, then what the immediate-mode GUI drew.</summary>
	public static List<string> Screen() {
		var lines = new List<string>();
		foreach (GameObject root in Player.RootObjects.ToList()) {
			Collect(root.transform, root.name, lines);
		}
		foreach (string shown in GUI.Shown) {
			lines.Add("GUI: " + shown);
		}
		return lines;
	}

	static void Collect(Transform t, string path, List<string> lines) {
		if (!EZTouch.Shown(t.gameObject)) {
			return;
		}
		string text = EZTouch.TextOf(t.gameObject);
		// An object whose renderer is switched off shows nothing itself; its children may. (GetComponents, as a placeholder adds what GetComponent asks for.)
		Renderer[] renderers = t.gameObject.GetComponents<Renderer>();
		if (renderers.Length == 0 || renderers[0].enabled) {
			lines.Add(string.IsNullOrEmpty(text) ? path : path + " = " + text);
		}
		for (int i = 0; i < t.childCount; i++) {
			Transform child = t.GetChild(i);
			Collect(child, path + "/" + child.name, lines);
		}
	}

	/// <summary>The shown object at a path of names from a root object.</summary>
	public static GameObject FindPath(string path) {
		if (string.IsNullOrEmpty(path)) {
			return null;
		}
		string[] names = path.Split('/');
		foreach (GameObject root in Player.RootObjects.ToList()) {
			if (root.name != names[0] || !EZTouch.Shown(root)) {
				continue;
			}
			Transform t = Walk(root.transform, names, 1);
			if (t != null && EZTouch.Shown(t.gameObject)) {
				return t.gameObject;
			}
		}
		return null;
	}

	/// <summary>The child at the names from index i; "name#N" is the Nth shown child of that name (from 1), as copies share a name.</summary>
	static Transform Walk(Transform t, string[] names, int i) {
		if (t == null || i == names.Length) {
			return t;
		}
		int hash = names[i].LastIndexOf('#');
		if (hash < 0) {
			return Walk(t.Find(names[i]), names, i + 1);
		}
		string name = names[i].Substring(0, hash);
		int n = int.Parse(names[i].Substring(hash + 1));
		for (int c = 0; c < t.childCount; c++) {
			Transform child = t.GetChild(c);
			if (child.name == name && EZTouch.Shown(child.gameObject) && --n == 0) {
				return Walk(child, names, i + 1);
			}
		}
		return null;
	}

	static string Arg(string[] parts, int i) {
		return parts.Length > i ? parts[i] : null;
	}

	static void Report(string path, bool done) {
		if (!done) {
			Console.WriteLine("no enabled control at " + path);
		}
	}
}
