// A plain stand-in for the Unity engine (UnityEngine), written from this project's callers:
// camera, sound, renderers and particles, with nothing drawn or heard. It is not Unity's code.
using System;

namespace UnityEngine
{
	// A perspective camera looking along its transform's forward.
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60;

		// The camera on the object tagged MainCamera.
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		float Focal { get { return Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

		// Screen pixels, origin bottom-left; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width / 2f + p.x * Focal / p.z, Screen.height / 2f + p.y * Focal / p.z, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var local = new Vector3((position.x - Screen.width / 2f) / Focal, (position.y - Screen.height / 2f) / Focal, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	// A blank placeholder clip: a name and a length.
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		float played;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			played = 0;
		}

		public void Stop() { isPlaying = false; }

		// A clip that does not loop stops after its length.
		void Update()
		{
			played += Time.deltaTime;
			if (isPlaying && !loop && played >= clip.length) isPlaying = false;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1;
	}

	public sealed class Material
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();

		// Each renderer has its own material.
		internal override void OnClone() { material = new Material { color = material.color, mainTextureOffset = material.mainTextureOffset, mainTextureScale = material.mainTextureScale }; }
	}

	public sealed class ParticleSystem : Component
	{
		public float startSize = 1, emissionRate = 10, startSpeed = 5;
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Material material = new Material();
	}
}
