using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. Loads the first scene (Intro, or the one named by the
/// argument) and runs the typed commands, one a line, at 30 frames a second of game time.
/// </summary>
public static class Program
{
	public const float Frame = 1.0f / 30;

	public static void Main(string[] args)
	{
		Engine.SceneBuilder = Scenes.Build;
		Application.LoadLevel(args.Length > 0 ? args[0] : "Intro");
		Engine.Step(0);
		string line;
		while (!Engine.Quitting && (line = Console.ReadLine()) != null)
			Run(line);
		if (Engine.Quitting) Console.WriteLine("quit");
	}

	public static void Run(string line)
	{
		string[] word = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0) return;
		switch (word[0])
		{
			case "wait":
				for (int i = (int)Math.Round(Number(word[1]) / Frame); i > 0 && !Engine.Quitting; i--) Engine.Step(Frame);
				break;
			case "press":
				Input.SetKey(Key(word[1]), true);
				Engine.Step(Frame);
				Input.SetKey(Key(word[1]), false);
				break;
			case "hold":
			case "release":
				Input.SetKey(Key(word[1]), word[0] == "hold");
				break;
			case "axis":
				Input.SetAxis(word[1], Number(word[2]));
				break;
			case "click":
				Input.SetMouse(Pixel(word), true);
				Engine.Step(Frame);
				Input.SetMouse(Pixel(word), false);
				Engine.Step(Frame);
				break;
			case "mouse":
				Input.SetMouse(Pixel(word), true);
				break;
			case "mouseup":
				Input.SetMouse(Input.mousePosition, false);
				break;
			case "show":
				Show();
				break;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static KeyCode Key(string s) { return (KeyCode)Enum.Parse(typeof(KeyCode), s); }

	// Typed with the origin top-left, as show prints; Unity's mouse has it bottom-left.
	static Vector3 Pixel(string[] word) { return new Vector3(Number(word[1]), Screen.height - Number(word[2]), 0); }

	// What differs from the default: scale, facing, alpha, texture offset, a hidden renderer.
	static string Looks(GameObject go)
	{
		string looks = "";
		Vector3 scale = go.transform.localScale;
		if (scale != Vector3.one) looks += string.Format(CultureInfo.InvariantCulture, " scale ({0:F2}, {1:F2}, {2:F2})", scale.x, scale.y, scale.z);
		if (go.transform.forward != Vector3.forward) looks += " facing " + go.transform.forward;
		Renderer renderer = go.renderer;
		if (renderer == null) return looks;
		Vector2 offset = renderer.material.mainTextureOffset;
		if (renderer.material.color.a < 1) looks += " alpha " + renderer.material.color.a.ToString("F2", CultureInfo.InvariantCulture);
		if (offset.x != 0 || offset.y != 0) looks += string.Format(CultureInfo.InvariantCulture, " offset ({0:F2}, {1:F2})", offset.x, offset.y);
		return renderer.enabled ? looks : looks + " hidden";
	}

	// The level and the fade; what the UI shows; each tagged object; each sound playing.
	static void Show()
	{
		Console.WriteLine("level " + Application.loadedLevelName + " fade " + iTween.cameraFadeAmount.ToString("F2", CultureInfo.InvariantCulture));
		foreach (GameObject go in Engine.Objects)
		{
			UIToolkit toolkit = go.GetComponent<UIToolkit>();
			if (toolkit != null)
				foreach (UIObject element in toolkit.elements)
					if (!element.hidden) Console.WriteLine("  " + element);
			if (go.GetComponent<GUIText>() != null) Console.WriteLine("  text \"" + go.GetComponent<GUIText>().text + "\"");
		}
		foreach (GameObject go in Engine.Objects)
			if (go.tag != "Untagged") Console.WriteLine("  " + go.tag + " " + go.name + " " + go.transform.position + Looks(go));
		foreach (GameObject go in Engine.Objects)
			foreach (AudioSource source in go.transform.GetComponentsInChildren<AudioSource>())
				if (source.isPlaying && source.transform == go.transform)
					Console.WriteLine("  sound " + source.clip.name + " on " + go.name + " volume " + source.volume.ToString("F2", CultureInfo.InvariantCulture) + " pitch " + source.pitch.ToString("F2", CultureInfo.InvariantCulture));
	}
}
