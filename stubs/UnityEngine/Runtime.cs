// A plain stand-in for the Unity engine (UnityEngine), written from this project's callers:
// input set by the host, time, the screen, the application and saved preferences. It is not
// Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Space,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static bool mouseHeld, mouseDown, mouseUp;

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		// True only in the frame the key went down.
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool anyKeyDown { get { return down.Count > 0 || mouseDown; } }
		public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		// Screen pixels, origin bottom-left.
		public static Vector3 mousePosition { get; private set; }

		// The host's side.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed) held.Remove(key);
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetMouse(Vector3 position, bool pressed)
		{
			mousePosition = position;
			mouseDown |= pressed && !mouseHeld;
			mouseUp |= !pressed && mouseHeld;
			mouseHeld = pressed;
		}

		internal static void EndFrame()
		{
			down.Clear();
			mouseDown = mouseUp = false;
		}

		internal static void Reset()
		{
			held.Clear();
			axes.Clear();
			mouseHeld = false;
			mousePosition = Vector3.zero;
			EndFrame();
		}
	}

	public static class Time
	{
		// Game time: scaled by timeScale, the fixed step inside FixedUpdate.
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }

		static Screen() { SetResolution(1280, 720, true); }

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit() { Engine.Quitting = true; }

		// Prints the address and opens nothing.
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Debug
	{
		// Draws nothing: there is no renderer.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// Kept in memory; where PLAYER_PREFS names a file, read from it at first use and written back
	// on each change, one key=value a line.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, string>();
				string file = Environment.GetEnvironmentVariable("PLAYER_PREFS");
				if (!string.IsNullOrEmpty(file) && File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
						if (line.Contains("=")) prefs[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				return prefs;
			}
		}

		static void Set(string key, string value)
		{
			if (value == null) Prefs.Remove(key); else Prefs[key] = value;
			string file = Environment.GetEnvironmentVariable("PLAYER_PREFS");
			if (!string.IsNullOrEmpty(file))
			{
				var lines = new List<string>();
				foreach (var pair in Prefs) lines.Add(pair.Key + "=" + pair.Value);
				File.WriteAllLines(file, lines);
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return Prefs.ContainsKey(key) && int.TryParse(Prefs[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			float v;
			return Prefs.ContainsKey(key) && float.TryParse(Prefs[key], NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void DeleteAll()
		{
			Prefs.Clear();
			Set("", null);
		}

		internal static void Reset() { prefs = null; }
	}
}
