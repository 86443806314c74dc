// The app's start: builds the scene (AppScene), runs frames of 1/60 s and feeds it the commands typed on
// standard input, one a line. Options: --screen WIDTHxHEIGHT, --scene NAME.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	const string Help = "commands: click NAME | drag NAME X1 Y1 X2 Y2 | key KEYCODE [shift|alt] | gui LABEL | wait SECONDS | pause | resume | screen | quit";

	public static int Main(string[] args) {
		// Options are read in pairs. "--screen 800x600" sets a width of 800 and a height of 600
		// before any scene is built, which is when ScreenTexture reads the size.
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--screen") {
				string[] wh = args[i + 1].Split('x');
				UnityEngine.Screen.width = int.Parse(wh[0], CultureInfo.InvariantCulture);
				UnityEngine.Screen.height = int.Parse(wh[1], CultureInfo.InvariantCulture);
			}
		}
		AppScene scene = null;
		// With --scene, `scene` stays null, and Screen then prints only the controls.
		int at = Array.IndexOf(args, "--scene");
		if (at >= 0 && at + 1 < args.Length) {
			if (!TestScenes.Build(args[at + 1])) {
				Console.WriteLine("ERROR: unknown scene '" + args[at + 1] + "'");
				return 1;
			}
		} else {
			scene = AppScene.Build();
		}
		// 0.1 s is 6 frames, run before the first prompt.
		AppScene.Run(0.1f);
		Console.WriteLine(Help);
		string line;
		// The loop ends at the end of input or on quit. Either way Main returns 0.
		while ((line = Console.ReadLine()) != null) {
			if (!Execute(scene, line.Trim())) break;
		}
		return 0;
	}

	/// <summary>Carries out one typed command; false on quit.</summary>
	public static bool Execute(AppScene scene, string line) {
		if (line.Length == 0) return true;
		string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		// rest keeps the inner spaces, so "click Menu Drag Control" names the control "Menu Drag
		// Control".
		string rest = line.Substring(w[0].Length).Trim();
		float f;
		try {
			switch (w[0]) {
			case "quit":
				return false;
			case "click":
				if (AppScene.Click(rest)) AppScene.Run(1f / 60f);
				break;
			case "drag":
				if (w.Length < 6) { Console.WriteLine("ERROR: drag NAME X1 Y1 X2 Y2"); break; }
				// The name is every word between the command and the last four numbers. For
				// example, "drag Chapter List 0 0 10 0" gives the name "Chapter List".
				string name = string.Join(" ", w, 1, w.Length - 5);
				Vector3 from = new Vector3(Num(w[w.Length - 4]), Num(w[w.Length - 3]), 0f);
				Vector3 to = new Vector3(Num(w[w.Length - 2]), Num(w[w.Length - 1]), 0f);
				if (AppScene.Drag(name, from, to)) AppScene.Run(1f / 60f);
				break;
			case "key":
				KeyCode key;
				if (w.Length < 2 || !Enum.TryParse(w[1], true, out key)) { Console.WriteLine("ERROR: unknown key '" + (w.Length < 2 ? "" : w[1]) + "'"); break; }
				// A modifier counts anywhere after the key word, because IndexOf must be greater
				// than 1.
				Engine.Key(key, Array.IndexOf(w, "shift") > 1, Array.IndexOf(w, "alt") > 1);
				AppScene.Run(1f / 60f);
				break;
			case "gui":
				if (!Engine.GuiClick(rest)) Console.WriteLine("ERROR: no GUI button labelled '" + rest + "'");
				break;
			case "wait":
				// A negative or unparsable time is refused. "wait 0" still runs one frame through
				// Run.
				if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out f) || f < 0f) { Console.WriteLine("ERROR: wait SECONDS"); break; }
				AppScene.Run(f);
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				AppScene.Run(1f / 60f);
				break;
			case "screen":
				Console.WriteLine(AppScene.Screen(scene));
				break;
			default:
				Console.WriteLine("ERROR: unknown command '" + w[0] + "'. " + Help);
				break;
			}
		} catch (FormatException) {
			Console.WriteLine("ERROR: bad number in '" + line + "'");
		}
		return true;
	}

	static float Num(string s) { return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }
}
