// Plain stand-in for the iTween plug-in, written from the project's callers. A tween is an
// iTween component on its target that runs on game time in Update and removes itself when done,
// then sends its "oncomplete" message to the target. Every easetype runs linearly. A new tween
// stops a running one of the same kind on the same object. The camera fade is one black overlay
// object (made by CameraFadeAdd, gone with its scene) whose alpha is iTween.cameraFadeAmount.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	enum Kind { Move, Scale, Color, Audio, Shake, Fade }

	/// <summary>
	/// The full-screen black overlay of the camera fade; alpha 0 is clear, 1 is black.
	/// </summary>
	public class CameraFadeOverlay : MonoBehaviour
	{
		public float alpha;
	}

	static List<iTween> running = new List<iTween>();
	static CameraFadeOverlay fade;

	Kind kind;
	float time, delay, speed, elapsed;
	bool loop, started, done;
	string oncomplete;
	Vector3 fromV, toV;
	Color fromC, toC;
	float fromF, toF, fromF2, toF2;
	bool fadeFrom;

	/// <summary>
	/// Alpha of the camera fade overlay (0 when there is none).
	/// </summary>
	public static float cameraFadeAmount
	{
		get { return fade != null ? fade.alpha : 0.0f; }
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	// moves

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween t = Add(target, Kind.Move, args);
		t.toV = (Vector3)args["position"];
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween t = Add(target, Kind.Scale, args);
		t.toV = (Vector3)args["scale"];
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		ScaleTo(target, Hash("scale", scale, "time", time));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		iTween t = Add(target, Kind.Shake, args);
		t.toV = (Vector3)args["amount"];
	}

	// colour and sound

	public static void ColorTo(GameObject target, Color color, float time)
	{
		iTween t = Add(target, Kind.Color, Hash("time", time));
		t.toC = color;
	}

	public static void AudioTo(GameObject target, float volume, float pitch, float time)
	{
		iTween t = Add(target, Kind.Audio, Hash("time", time));
		t.toF = volume;
		t.toF2 = pitch;
	}

	// camera fade

	public static GameObject CameraFadeAdd()
	{
		if (fade == null)
		{
			GameObject overlay = new GameObject("iTween Camera Fade");
			fade = overlay.AddComponent<CameraFadeOverlay>();
		}
		return fade.gameObject;
	}

	/// <summary>
	/// Jumps the overlay to "amount" and fades it back to where it was.
	/// </summary>
	public static void CameraFadeFrom(Hashtable args)
	{
		if (fade == null)
			return;
		iTween t = Add(fade.gameObject, Kind.Fade, args);
		t.toF = Float(args, "amount", 1.0f);
		t.fadeFrom = true;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (fade == null)
			return;
		iTween t = Add(fade.gameObject, Kind.Fade, args);
		t.toF = Float(args, "amount", 1.0f);
	}

	// runner

	static iTween Add(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.time = Float(args, "time", 1.0f);
		t.speed = Float(args, "speed", 0.0f);
		t.delay = Float(args, "delay", 0.0f);
		t.loop = args["looptype"] as string == "loop";
		t.oncomplete = args["oncomplete"] as string;
		running.Add(t);
		return t;
	}

	static float Float(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	// Takes the start values once the delay is over, and stops older tweens of the same kind.
	void Begin()
	{
		started = true;
		running.RemoveAll(t => t == null || t.done);
		foreach (iTween other in running.ToArray())
		{
			if (other != this && other.started && other.kind == kind && other.gameObject == gameObject)
				other.Finish(false);
		}

		switch (kind)
		{
		case Kind.Move:
			fromV = transform.position;
			if (speed > 0.0f)
				time = Vector3.Distance(fromV, toV) / speed;
			break;
		case Kind.Scale:
			fromV = transform.localScale;
			break;
		case Kind.Shake:
			fromV = transform.position;
			break;
		case Kind.Color:
			if (renderer != null)
				fromC = renderer.material.color;
			break;
		case Kind.Audio:
			AudioSource source = GetComponent<AudioSource>();
			if (source != null)
			{
				fromF = source.volume;
				fromF2 = source.pitch;
			}
			break;
		case Kind.Fade:
			CameraFadeOverlay overlay = GetComponent<CameraFadeOverlay>();
			fromF = overlay != null ? overlay.alpha : 0.0f;
			if (fadeFrom)
			{
				// "from": start at the amount, end where the overlay was
				float end = fromF;
				fromF = toF;
				toF = end;
			}
			break;
		}
	}

	void Update()
	{
		if (done)
			return;
		if (delay > 0.0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0.0f)
				return;
		}
		if (!started)
			Begin();

		elapsed += Time.deltaTime;
		float p = time > 0.0f ? Mathf.Clamp01(elapsed / time) : 1.0f;
		Apply(p);
		if (p >= 1.0f)
		{
			if (loop)
				elapsed = 0.0f;
			else
				Finish(true);
		}
	}

	void Apply(float p)
	{
		switch (kind)
		{
		case Kind.Move:
			transform.position = Vector3.Lerp(fromV, toV, p);
			break;
		case Kind.Scale:
			transform.localScale = Vector3.Lerp(fromV, toV, p);
			break;
		case Kind.Shake:
			// jitters within amount around the start, calming down over the time
			float k = 1.0f - p;
			transform.position = p >= 1.0f ? fromV : fromV + new Vector3(
				UnityEngine.Random.Range(-toV.x, toV.x) * k,
				UnityEngine.Random.Range(-toV.y, toV.y) * k,
				UnityEngine.Random.Range(-toV.z, toV.z) * k);
			break;
		case Kind.Color:
			if (renderer != null)
				renderer.material.color = Color.Lerp(fromC, toC, p);
			break;
		case Kind.Audio:
			AudioSource source = GetComponent<AudioSource>();
			if (source != null)
			{
				source.volume = Mathf.Lerp(fromF, toF, p);
				source.pitch = Mathf.Lerp(fromF2, toF2, p);
			}
			break;
		case Kind.Fade:
			CameraFadeOverlay overlay = GetComponent<CameraFadeOverlay>();
			if (overlay != null)
				overlay.alpha = Mathf.Lerp(fromF, toF, p);
			break;
		}
	}

	void Finish(bool complete)
	{
		done = true;
		running.Remove(this);
		GameObject target = gameObject;
		Destroy(this);
		if (complete && !string.IsNullOrEmpty(oncomplete))
			target.SendMessage(oncomplete);
	}
}
