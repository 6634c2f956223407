// A plain stand-in for the Unity engine (UnityEngine), written from this project's callers:
// the frame loop and the host's side, the only API here beyond Unity's. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FixedStep = 0.02f;

		// Called with a level's name when it loads: scenes are not written, the host builds them.
		public static Action<string> SceneBuilder;
		public static bool Quitting;
		public static readonly List<string> Errors = new List<string>();

		internal static List<GameObject> scene = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Routine> routines = new List<Routine>(), invokes = new List<Routine>();
		internal static string pendingLevel;
		static float fixedTime;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		internal class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator enumerator;
			public float wait, repeat;
			public int frame;
		}

		public static IEnumerable<GameObject> Objects { get { return scene.ToArray(); } }

		// Takes an object out of the scene, as an asset for Instantiate to clone.
		public static GameObject MakePrefab(GameObject go)
		{
			scene.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
			return go;
		}

		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) Kill(go);
			scene.Clear();
			destroyQueue.Clear();
			routines.Clear();
			invokes.Clear();
			Errors.Clear();
			pendingLevel = null;
			Quitting = false;
			fixedTime = 0;
			Time.time = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Application.loadedLevelName = null;
			AudioListener.volume = 1;
			Screen.SetResolution(1280, 720, true);
			Input.Reset();
			Physics.Reset();
			PlayerPrefs.Reset();
		}

		// One frame of dt seconds: Start, FixedUpdate with the physics step, Update, then
		// coroutines and invokes, all on game time; destroys and a level load end the frame.
		public static void Step(float dt)
		{
			float scaled = dt * Time.timeScale;
			for (bool more = true; more; )
			{
				more = false;
				foreach (Behaviour b in Behaviours())
					if (!b.hasStarted && b.enabled)
					{
						b.hasStarted = more = true;
						Send(b, "Start");
					}
			}
			for (fixedTime += scaled; fixedTime >= FixedStep - 1e-5f; fixedTime -= FixedStep)
			{
				Time.deltaTime = FixedStep;
				foreach (Behaviour b in Behaviours()) if (b.enabled && b.hasStarted) Send(b, "FixedUpdate");
				Physics.Step(FixedStep);
			}
			Time.deltaTime = scaled;
			Time.time += scaled;
			foreach (Behaviour b in Behaviours()) if (b.enabled && b.hasStarted) Send(b, "Update");
			foreach (Behaviour b in Behaviours()) if (b.enabled && b.hasStarted) Send(b, "LateUpdate");
			foreach (Routine r in routines.ToArray())
			{
				if (r.owner == null) routines.Remove(r);
				else if (r.frame != Time.frameCount && (r.wait -= scaled) <= 0 && !Advance(r)) routines.Remove(r);
			}
			foreach (Routine r in invokes.ToArray())
			{
				if (r.owner == null) invokes.Remove(r);
				else if (r.frame != Time.frameCount && (r.wait -= scaled) <= 0)
				{
					if (r.repeat > 0) r.wait += r.repeat; else invokes.Remove(r);
					Send(r.owner, r.name);
				}
			}
			Input.EndFrame();
			foreach (Object o in destroyQueue.ToArray())
			{
				if (o is GameObject) Kill((GameObject)o);
				else if (o is Component) { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); }
			}
			destroyQueue.Clear();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject go in scene.ToArray())
					if (!go.kept && go.transform.parent == null) Kill(go);
				Physics.Reset();
				Application.loadedLevelName = level;
				if (SceneBuilder != null) SceneBuilder(level);
			}
			Time.frameCount++;
		}

		// Destroys an object with its children.
		static void Kill(GameObject go)
		{
			go.destroyed = true;
			scene.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) Kill(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}

		internal static void Register(GameObject go)
		{
			scene.Add(go);
			foreach (Transform child in go.transform.children) Register(child.gameObject);
		}

		static List<Behaviour> Behaviours()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in scene.ToArray())
				foreach (Component c in go.components)
					if (c is Behaviour) list.Add((Behaviour)c);
			return list;
		}

		// A message method by name, private ones included, as Unity finds them.
		internal static MethodInfo Find(Type type, string name, int parameters)
		{
			string key = type.FullName + "." + name + "/" + parameters;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == parameters) found = m;
			return methods[key] = found;
		}

		// Calls a message on a live behaviour; a script's exception is printed with the script
		// and the message, and the loop goes on, as in Unity.
		internal static void Send(Behaviour b, string message, params object[] args)
		{
			MethodInfo m = Find(b.GetType(), message, args.Length);
			if (m == null || b == null) return;
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e) { Report(b, message, e.InnerException); }
		}

		internal static void SendAll(GameObject go, string message, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour) Send((Behaviour)c, message, arg);
		}

		// Runs a coroutine to its next yield; false when it has ended.
		internal static bool Advance(Routine r)
		{
			try
			{
				if (!r.enumerator.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Report(r.owner, r.name, e);
				return false;
			}
			var wait = r.enumerator.Current as WaitForSeconds;
			r.wait = wait == null ? 0 : wait.seconds;
			r.frame = Time.frameCount;
			return true;
		}

		static void Report(Behaviour b, string message, Exception e)
		{
			string error = b.GetType().Name + "." + message + ": " + e.GetType().Name + ": " + e.Message;
			Errors.Add(error);
			Console.Error.WriteLine(error);
		}
	}
}
