// A plain stand-in for the Unity engine (UnityEngine), written from this project's callers:
// plain physics with axis-aligned boxes. It is not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112
	}

	// A body of unit mass.
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		internal Vector3 force;

		public void AddForce(Vector3 force) { this.force += force; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual void Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		internal bool Live { get { return enabled && this != null && gameObject != null; } }
	}

	// Axis-aligned, scaled by the object's scale.
	public sealed class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			// The box ignores the object's rotation and takes only its local scale, unlike Unity,
			// whose box turns with the transform and also takes the scale of its parents.
			Vector3 s = transform.localScale, c = transform.position + Vector3.Scale(s, center);
			Vector3 half = Vector3.Scale(s, size) / 2;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			min = c - half;
			max = c + half;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public sealed class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
		public Vector3 point;
	}

	public static class Physics
	{
		static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<Tuple<Collider, Collider>> triggers = new HashSet<Tuple<Collider, Collider>>();
		static HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

		// The nearest collider along the ray, passing over colliders that hold the origin.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			foreach (Collider c in Colliders())
			{
				Vector3 min, max;
				c.Bounds(out min, out max);
				if (Inside(origin, min, max)) continue;
				float near = 0, far = best;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far) && Slab(origin.z, d.z, min.z, max.z, ref near, ref far) && near <= best)
				{
					best = near;
					hit.collider = c;
					hit.distance = near;
					hit.point = origin + d * near;
				}
			}
			return hit.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}

		static bool Inside(Vector3 p, Vector3 min, Vector3 max)
		{
			return p.x > min.x && p.x < max.x && p.y > min.y && p.y < max.y && p.z > min.z && p.z < max.z;
		}

		static List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (GameObject go in Engine.scene)
				foreach (Component c in go.components)
					if (c is Collider && ((Collider)c).Live) list.Add((Collider)c);
			return list;
		}

		static bool Overlap(Collider a, Collider b, float skin)
		{
			Vector3 amin, amax, bmin, bmax;
			a.Bounds(out amin, out amax);
			b.Bounds(out bmin, out bmax);
			return amin.x - skin < bmax.x && bmin.x < amax.x + skin && amin.y - skin < bmax.y && bmin.y < amax.y + skin && amin.z - skin < bmax.z && bmin.z < amax.z + skin;
		}

		// The solid collider that a's body has stepped into, if any.
		static Collider Blocker(Collider a, List<Collider> solids, List<Collider> before)
		{
			foreach (Collider b in solids)
				if (b.gameObject != a.gameObject && !before.Contains(b) && Overlap(a, b, 0)) return b;
			return null;
		}

		internal static void Reset()
		{
			triggers.Clear();
			contacts.Clear();
		}

		// One fixed step: move the bodies, then tell the scripts of what began and ended touching.
		internal static void Step(float dt)
		{
			List<Collider> all = Colliders();
			List<Collider> solids = all.FindAll(c => !c.isTrigger);
			foreach (GameObject go in Engine.scene.ToArray())
			{
				Rigidbody body = go.rigidbody;
				if (body == null || go == null) continue;
				body.velocity += (body.force + (body.useGravity ? gravity : Vector3.zero)) * dt;
				body.force = Vector3.zero;
				if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0) body.velocity.y = 0;
				if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0) body.velocity.z = 0;
				Transform t = go.transform;
				Vector3 from = t.position, to = from + body.velocity * dt;
				Collider own = solids.Find(c => c.gameObject == go);
				List<Collider> before = own == null ? null : solids.FindAll(b => b != own && Overlap(own, b, 0));
				t.position = to;
				Collider blocker = own == null ? null : Blocker(own, solids, before);
				if (blocker == null) continue;
				// A body that steps into a solid collider stops where it touches.
				float lo = 0, hi = 1;
				for (int i = 0; i < 12; i++)
				{
					t.position = from + (to - from) * ((lo + hi) / 2);
					if (Blocker(own, solids, before) == null) lo = (lo + hi) / 2; else hi = (lo + hi) / 2;
				}
				t.position = from + (to - from) * lo;
				Rigidbody other = blocker.gameObject.rigidbody;
				Vector3 relative = (other == null ? Vector3.zero : other.velocity) - body.velocity;
				// A touch stops the body in every axis, unlike Unity, which removes only the
				// motion into the surface and lets the rest carry on, slowed by friction.
				body.velocity = Vector3.zero;
				// Only enter and exit messages are sent; Unity also sends OnCollisionStay on each
				// step while two colliders keep touching.
				if (contacts.Add(Tuple.Create(own, blocker)))
				{
					Vector3 min, max;
					blocker.Bounds(out min, out max);
					Vector3 p = t.position;
					var point = new ContactPoint { point = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z)) };
					Engine.SendAll(go, "OnCollisionEnter", new Collision { gameObject = blocker.gameObject, contacts = new[] { point }, relativeVelocity = relative });
					Engine.SendAll(blocker.gameObject, "OnCollisionEnter", new Collision { gameObject = go, contacts = new[] { point }, relativeVelocity = -relative });
				}
			}
			foreach (var pair in new List<Tuple<Collider, Collider>>(contacts))
			{
				if (!pair.Item1.Live || !pair.Item2.Live) contacts.Remove(pair);
				else if (!Overlap(pair.Item1, pair.Item2, 0.01f))
				{
					contacts.Remove(pair);
					Engine.SendAll(pair.Item1.gameObject, "OnCollisionExit", new Collision { gameObject = pair.Item2.gameObject });
					Engine.SendAll(pair.Item2.gameObject, "OnCollisionExit", new Collision { gameObject = pair.Item1.gameObject });
				}
			}
			// Triggers: a pair of enabled colliders, one a trigger, that starts or stops overlapping.
			// A disabled or destroyed collider leaves its pairs without a word.
			all = Colliders();
			var now = new HashSet<Tuple<Collider, Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
					if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j], 0))
						now.Add(Tuple.Create(all[i], all[j]));
			foreach (var pair in now)
				if (!triggers.Contains(pair) && pair.Item1.Live && pair.Item2.Live)
				{
					triggers.Add(pair);
					Engine.SendAll(pair.Item1.gameObject, "OnTriggerEnter", pair.Item2);
					Engine.SendAll(pair.Item2.gameObject, "OnTriggerEnter", pair.Item1);
				}
			foreach (var pair in new List<Tuple<Collider, Collider>>(triggers))
			{
				if (now.Contains(pair)) continue;
				triggers.Remove(pair);
				if (pair.Item1.Live && pair.Item2.Live)
				{
					Engine.SendAll(pair.Item1.gameObject, "OnTriggerExit", pair.Item2);
					Engine.SendAll(pair.Item2.gameObject, "OnTriggerExit", pair.Item1);
				}
			}
		}
	}
}
