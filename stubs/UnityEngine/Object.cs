// A plain stand-in for the Unity engine (UnityEngine), written from this project's callers:
// objects, game objects, components and behaviours. It is not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and converts to false, as Unity's do.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Carried out at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			go.kept = true;
		}

		/// <summary>
		/// Only components are searched, so asking for the GameObject type gives null here, unlike
		/// Unity, which can return any loaded object type.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.scene)
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && c != null) return c;
			return null;
		}

		// Clones a game object with its children and components; references inside the clone
		// point into the clone.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			// Only a game object can be cloned here: passing a component fails on this cast,
			// unlike Unity, which clones the component's whole object and returns the copied
			// component.
			GameObject clone = Clone((GameObject)original, map);
			foreach (Object copy in map.Values)
				for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(copy);
						if (v is Object && map.ContainsKey((Object)v)) f.SetValue(copy, map[(Object)v]);
						else if (v is Object[])
						{
							var array = (Object[])((Object[])v).Clone();
							for (int i = 0; i < array.Length; i++)
								if ((object)array[i] != null && map.ContainsKey(array[i])) array[i] = map[array[i]];
							f.SetValue(copy, array);
						}
					}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Register(clone);
			return clone;
		}

		static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			// The clone keeps the original's name, unlike Unity, which adds "(Clone)" to it.
			var go = new GameObject(original.name, false);
			go.tag = original.tag;
			map[original] = go;
			foreach (Component c in original.components)
			{
				var copy = (Component)c.MemberwiseClone();
				copy.gameObject = go;
				copy.OnClone();
				go.components.Add(copy);
				map[c] = copy;
			}
			go.transform = (Transform)map[original.transform];
			foreach (Transform child in original.transform.children)
			{
				Transform copy = Clone(child.gameObject, map).transform;
				copy.parentTransform = go.transform;
				go.transform.children.Add(copy);
			}
			return go;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true)
		{
			AddComponent<Transform>();
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			if (register) Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component
		{
			// Created even where the constructor is private, as MissionManager's is.
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.gameObject = this;
			components.Add(c);
			if (c is Transform) transform = c as Transform;
			// Adding a particle system adds its renderer, as Unity does.
			if (c is ParticleSystem && renderer == null) AddComponent<Renderer>();
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T) return (T)c;
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		// Calls the named method on every behaviour of this object.
		public void SendMessage(string methodName)
		{
			foreach (Component c in components.ToArray())
				if (c is Behaviour) Engine.Send((Behaviour)c, methodName);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (GameObject go in Engine.scene)
				if (go.tag == tag && go != null) return go;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.scene.FindAll(go => go.tag == tag && go != null).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		// This object's components of type T, then its children's, depth first.
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			var found = new List<T>();
			Collect(transform, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found) where T : Component
		{
			foreach (Component c in t.gameObject.components)
				if (c is T) found.Add((T)c);
			foreach (Transform child in t.children) Collect(child, found);
		}

		internal virtual void OnClone() { }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool hasStarted;

		internal override void OnClone() { hasStarted = false; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the named coroutine to its first yield now, and on from there each frame.
		public void StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.Find(GetType(), methodName, 0);
			var routine = new Engine.Routine { owner = this, name = methodName, enumerator = (IEnumerator)m.Invoke(this, null) };
			if (Engine.Advance(routine)) Engine.routines.Add(routine);
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Routine { owner = this, name = methodName, wait = time, repeat = repeatRate, frame = Time.frameCount });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
		}
	}
}
