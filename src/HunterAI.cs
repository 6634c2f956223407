/*
 * An enemy that turns toward its target every physics step. While hunting, it is pushed forward in
 * bursts and plays a looping noise that grows louder as it closes in. The target is the tagged
 * player, found one second after Start; SoulSearch and SoulSearchStop swap it to another object
 * and back. Touching the player ends the hunt and fails the mission, as does StopHunt from
 * outside, after which the noise fades and the body halts.
 */
using UnityEngine;
using System.Collections;

public class HunterAI : MonoBehaviour 
{
	public float speed = 5.0f;

	public float moveTimer = 3.0f;
	public float moveTime = 2.0f;

	private float farDistance = 30.0f;
	private float nearDistance = 5.0f;

	private GameObject player;

	private ParticleSystem myParticles;

	private AudioSource badNoise;
	public AudioClip badNoiseClip;

	private float distance;
	private float moveTimerActive;

	private float unloadTimer = 2.0f;

	private bool hunting;
	private bool hidden;
	private bool unloadActive;

	// Use this for initialization
	void Start () 
	{
		myParticles = gameObject.GetComponent<ParticleSystem>();
		badNoise = gameObject.AddComponent<AudioSource>();
		badNoise.loop = true;
		badNoise.clip = badNoiseClip;

		hunting = true;

		StartCoroutine("DelayedStart");
	}

	IEnumerator DelayedStart()
	{
		yield return new WaitForSeconds(1.0f);

		player = GameObject.FindGameObjectWithTag("Player");
	}

	// Update is called once per frame
	void FixedUpdate () 
	{
		// Nothing runs until DelayedStart has found the player, so the hunter stays idle for its
		// first second.
		if(player != null)
		{
			distance = Vector3.Distance(transform.position, player.transform.position);

			transform.LookAt(player.transform.position);

			if(hunting)
			{
				if(myParticles.isStopped)
				{
					myParticles.Play();
				}

				gameObject.renderer.enabled = true;

				moveTimerActive -= Time.deltaTime;

				// moveTimerActive starts at 0, so the first step pushes at once and resets it to
				// moveTimer. With the defaults of 3 and 2, it falls below 2 again after about one
				// second, giving one push per second.
				if(moveTimerActive < moveTime)
				{
					rigidbody.velocity = transform.forward * speed;

					moveTimerActive = moveTimer;
				}

				if(!badNoise.isPlaying)
				{
					badNoise.Play();
				}

				// Volume rises linearly from 0 at farDistance to 1 at nearDistance. At 17.5 units
				// it is (30 - 17.5) / 25 = 0.5.
				badNoise.volume = Mathf.Clamp((farDistance - distance) / (farDistance - nearDistance), 0.0f, 1.0f);
			}
			else if(!hunting)
			{
				iTween.AudioTo(gameObject, 0.0f, 1.0f, 0.5f);

				rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
			}

			if(hidden)
			{
				gameObject.renderer.enabled = false;
				myParticles.Stop();
			}
		}
	}

	void Update()
	{
		if(unloadActive)
		{
			unloadTimer -= Time.deltaTime;
		}

		if(unloadTimer < 0.0f)
		{
			Application.LoadLevel("Overworld");
		}
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player")
		{
			hunting = false;
			MissionManager.Instance.MissionFailed();
		}
	}

	public void StopHunt()
	{
		hunting = false;
	}

	public void SoulSearch(GameObject soul)
	{
		player = soul;
	}

	public void SoulSearchStop()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}
}
