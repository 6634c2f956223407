/*
 * A collectible that the player charges by standing inside its trigger. Entering starts a looping
 * sound and particles, and each frame inside drains activeTimer from baseTimer toward zero while
 * pitch and particle size rise. Leaving before the timer runs out stops the effects, and Update
 * refills the timer. Once the timer drops below zero, Collected reports the memory to
 * MissionManager, recharges the player and plays a one-shot clip. After that the object trails
 * just behind the player, using a smoothing time picked in Start.
 */
using UnityEngine;

public class HauntMemory : MonoBehaviour 
{
	public ParticleSystem collectParticles;
	public GameObject myModel;

	private GameObject player;

	private MissionManager missionManager;

	public float baseTimer = 2.0f;

	private float randomFollowMultiplier;
	private float randomRotateMultiplier;

	private Vector3 followPosition;
	private Vector3 velocity = Vector3.zero;

	private float activeTimer;

	private AudioSource memoryAudio;
	public AudioClip collectedClip;
	public AudioClip collectLoop;

	private bool memoryActive;
	public bool memoryCollected;

	// Use this for initialization
	void Start () 
	{
		activeTimer = baseTimer;
		memoryAudio = gameObject.AddComponent<AudioSource>();
		memoryAudio.clip = collectLoop;
		memoryAudio.loop = true;

		player = GameObject.FindGameObjectWithTag("Player");

		// Picked once per instance, so several collected memories trail the player at different
		// speeds (0.1 to 0.5 s smoothing) and spin at different rates (30 to 45 degrees per
		// second).
		randomFollowMultiplier = Random.Range(0.1f, 0.5f);

		randomRotateMultiplier = Random.Range(30.0f, 45.0f);
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player" && !memoryCollected)
		{
			memoryActive = true;
			
			memoryAudio.volume = 1.0f;
			memoryAudio.Play();
			
			collectParticles.Play();
		}
	}

	void OnTriggerExit(Collider other) 
	{
		if(other.tag == "Player" && !memoryCollected)
		{
			memoryActive = false;
			
			memoryAudio.volume = 0.0f;
			memoryAudio.Stop();
			
			collectParticles.Stop();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(memoryActive)
		{
			activeTimer -= Time.deltaTime;
			// With baseTimer 2 and 1.5 s spent inside, activeTimer is 0.5. That gives a red
			// channel of 0.25, a pitch of 2.5 and a particle start size of 12.
			myModel.renderer.material.color = new Color(activeTimer/baseTimer, 1.0f, 1.0f, 1.0f);

			if(!memoryCollected)
			{
				memoryAudio.pitch = 1.0f + (baseTimer - activeTimer);
				collectParticles.startSize = 8.0f * (baseTimer - activeTimer);
			}
		}

		if(!memoryActive)
		{
			activeTimer = baseTimer;
			myModel.renderer.material.color = new Color(activeTimer/baseTimer, 1.0f, 1.0f, 1.0f);
			memoryAudio.pitch = 1.0f;
			collectParticles.startSize = 8.0f;
		}

		// OnTriggerExit ignores the player once collected, so memoryActive stays true and this
		// branch fires every later frame; the memoryCollected guard in Collected keeps the reward
		// from repeating.
		if(activeTimer < 0.0f)
		{
			Collected();
			collectParticles.Stop();
		}

		if(memoryCollected)
		{
			// The target sits half a unit behind the player on z, so the memory trails the player
			// instead of overlapping it.
			followPosition = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z - 0.5f);
			transform.position = Vector3.SmoothDamp(transform.position, followPosition, ref velocity, 1.0f * randomFollowMultiplier);
		}

		transform.Rotate(Vector3.forward * Time.deltaTime * randomRotateMultiplier);
	}

	void Collected()
	{
		if(!memoryCollected && !MissionManager.Instance.IsMissionFailed())
		{
			memoryCollected = true;

			memoryAudio.volume = 0.0f;
			memoryAudio.Stop();
			
			memoryAudio.pitch = 1.0f;
			memoryAudio.volume = 1.0f;
			memoryAudio.loop = false;
			memoryAudio.clip = collectedClip;
			memoryAudio.Play();

			MissionManager.Instance.PlusMemory(this.gameObject);

			player.GetComponent<PlayerMovement>().InstantRecharge(1.0f);
		}

		if(MissionManager.Instance.IsMissionFailed())
		{
			memoryAudio.Stop();
		}
	}

	/// <summary>
	/// Sets only the flag: no score, sound or recharge. With memoryActive false, Update keeps
	/// refilling the timer, so Collected is never reached, yet the object still follows the player.
	/// </summary>
	public void FakeCollect()
	{
		memoryCollected = true;
	}
}
