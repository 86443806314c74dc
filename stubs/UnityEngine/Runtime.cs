// Stand-in for the Unity engine's runtime services (UnityEngine namespace, Unity 4 API): Time, Input,
// Event, Screen, Application, SystemInfo, Debug, PlayerPrefs (kept in a file), Resources (read from
// Application.dataPath/Resources), GUI.Button, and the HideInInspector attribute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode {
		None = 0, Return = 13, Space = 32, Plus = 43, Minus = 45, Equals = 61,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, PageUp = 280, PageDown = 281,
	}
	public enum EventType { MouseDown = 0, KeyDown = 4, KeyUp = 5 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public class Event {
		public static Event current { get; internal set; }
		public EventType type;
		public KeyCode keyCode;
		public bool shift, alt;
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
	}

	public static class Input {
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Unknown;
		public static int touchCount { get { return 0; } }
		internal static void Press(KeyCode k) { pressed.Add(k); }
		internal static void Clear() { pressed.Clear(); down.Clear(); }
		internal static void BeginFrame() { down = pressed; pressed = new HashSet<KeyCode>(); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(string name) {
			KeyCode k;
			if (name.Length == 1) name = name.ToUpperInvariant();
			// Only KeyCode member names are recognised, so Unity key names such as "up" give false
			// here; an unknown name also gives false, where Unity throws.
			return Enum.TryParse(name, true, out k) && GetKeyDown(k);
		}
		/// <summary>
		/// Always false here, as touchCount is always 0, unlike Unity, which reports the real
		/// input.
		/// </summary>
		public static bool GetMouseButton(int button) { return false; }
	}

	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application {
		/// <summary>The app's data folder; Resources are read from its Resources folder. Set by the host.</summary>
		public static string dataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static int targetFrameRate = -1;
		public static void OpenURL(string url) { Console.WriteLine("[Application] OpenURL " + url); }
	}

	public static class SystemInfo {
		/// <summary>The device model; reports this machine unless the host names another.</summary>
		public static string deviceModel = Environment.MachineName;
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		/// <summary>
		/// Errors go to standard output exactly as Log does, without Unity's error level.
		/// </summary>
		public static void LogError(object message) { Console.WriteLine(message); }
	}

	/// <summary>Preferences kept in the file prefs.txt in the folder named by the environment variable
	/// FLE_PREFS_DIR (default: the user's application-data folder, under FLE).</summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string Folder() {
			string dir = Environment.GetEnvironmentVariable("FLE_PREFS_DIR");
			if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FLE");
			return dir;
		}
		static string FilePath() { return Path.Combine(Folder(), "prefs.txt"); }
		internal static void Reload() { values = null; }
		static Dictionary<string, string> Values() {
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(FilePath())) {
				foreach (string line in File.ReadAllLines(FilePath())) {
					int tab = line.IndexOf('\t');
					if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			}
			return values;
		}
		/// <summary>
		/// Each set rewrites the whole file at once, while Unity keeps changes in memory until they
		/// are saved.
		/// </summary>
		static void Set(string key, string v) { Values()[key] = v; Save(); }
		static void Save() {
			Directory.CreateDirectory(Folder());
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values()) lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value));
			File.WriteAllLines(FilePath(), lines);
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue) {
			string v; int r;
			return Values().TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue;
		}
		public static string GetString(string key, string defaultValue) {
			string v;
			return Values().TryGetValue(key, out v) ? v : defaultValue;
		}
	}

	public static class Resources {
		/// <summary>Loads Application.dataPath/Resources/name.*: a .wav file as an AudioClip, .bytes or .txt as a TextAsset.</summary>
		public static Object Load(string name) {
			string dir = Path.Combine(Application.dataPath, "Resources");
			string wav = Path.Combine(dir, name + ".wav");
			if (File.Exists(wav)) return AudioClip.FromWav(name, File.ReadAllBytes(wav));
			foreach (string ext in new string[] { ".bytes", ".txt" }) {
				string p = Path.Combine(dir, name + ext);
				if (File.Exists(p)) { TextAsset t = new TextAsset(File.ReadAllBytes(p)); t.name = name; return t; }
			}
			return null;
		}
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object {
		byte[] data;
		public TextAsset(byte[] data) { this.data = data; }
		public byte[] bytes { get { return data; } }
	}

	public static class GUI {
		internal static string clicked;
		internal static bool clickTaken;
		/// <summary>True on the OnGUI pass that the host's click on this label is delivered to.</summary>
		public static bool Button(Rect position, string text) {
			if (clicked == null || clicked != text || clickTaken) return false;
			clickTaken = true;
			return true;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
}
