/*
 * Drives the player's side-scrolling flight on a Rigidbody. Holding one input pushes sideways, and
 * holding both lifts the player upward at the cost of float power. A downward raycast decides
 * whether the player is grounded or flying. Update reads input, tracks ground contact, recharges
 * or drains float power and animates the eyes and shoulders, while FixedUpdate turns the held
 * flags into forces and clamps speed. Soul search, drain zones and recharge spheres act on it
 * through public calls, and floatPower is the budget they read or change. The power meter shows
 * floatPower as a fraction of maxFloatPower.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
	bool left = false;
	bool right = false;
	/// <summary>
	/// Starts true. It goes false only when the raycast finds ground within 3 units, and each
	/// switch turns gravity off or back on.
	/// </summary>
	bool flying = true;
	/// <summary>
	/// Set to 1 once the fall charge is earned, which enables passive recharge while idle in
	/// FixedUpdate.
	/// </summary>
	int fallChargeUnlocked;
	/// <summary>
	/// While set, input is ignored and Update zeroes the velocity every frame.
	/// </summary>
	bool overrideControls = false;
	bool disableInput = false;
	bool controlsHidden = false;
	
	bool soulSearching = false;
	/// <summary>
	/// Set by HideSoulMeter so that holding both inputs still floats the player at zero power.
	/// </summary>
	bool powerOverride = false;
	/// <summary>
	/// Makes the downward velocity be cancelled only once per press of both inputs.
	/// </summary>
	bool zeroVelSet = false;
	
	float floatPower = 0;
	float maxFloatPower = 3.5f;
	float rechargeTimer = 0;
	
	float speedLimit = 15;
	Vector3 smoothVelocity = Vector3.zero;

	public UIToolkit buttonToolkit;

	UIButton leftButton;
	UIButton rightButton;
	UIButton powerMeterBack;
	UIProgressBar powerMeter;
	float maxButtonOpacity = 0.2f;
	
	float UIratio = 1;
	
	UISwipeDetector downSwipeDetector;

	/// <summary>
	/// Set by a down swipe. It switches FixedUpdate from the per-axis limit of 15 to a total speed
	/// cap of 30.
	/// </summary>
	bool falling =  false;
	float fallingSpeedLimit = 30;

	
	RaycastHit hit;

	float dist = 5f;
	/// <summary>
	/// Count of drain zones the player is currently inside; power drains while it is above zero.
	/// </summary>
	int SoulDrainActive = 0;
	bool wallTouch = false;
	bool ceilingTouch = false;
	Vector3 teleportDirection = new Vector3();

	public GameObject listener;
	public GameObject eyeRight;
	public GameObject eyeLeft;
	public GameObject lookAt;
	public GameObject rotCenter;
	public GameObject rightShoulder;
	public GameObject leftShoulder;


	void Start ()
	{
		// Created first because SoulSearch, FreezePlayer and DrainSoulPower all use this source.
		soulSearchAudio = gameObject.AddComponent<AudioSource>();	
		// The fall charge flag is read through CryptoPlayerPrefs and the saved maximum through
		// plain PlayerPrefs, defaulting to 0 and the field's current value.
		fallChargeUnlocked = CryptoPlayerPrefs.GetInt("fallChargeUnlocked", 0);
		maxFloatPower = PlayerPrefs.GetFloat("maxFloatPowerSave", maxFloatPower);
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		
		leftButton = UIButton.create(buttonToolkit, "Left.png", "Left.png", 0, 0);
		UIratio = Screen.width / leftButton.width;
		leftButton.destroy();
		
		powerMeterBack = UIButton.create(buttonToolkit, "BarOuter.png", "BarOuter.png", 0, 0);
		// UIratio becomes (Screen.width / bar width) / 3.5. Both bars are scaled by UIratio *
		// maxFloatPower / 3.5, so at the default 3.5 the scale equals UIratio, and at 7 it
		// doubles.
		UIratio = 1 / ((3.5f / (Screen.width / powerMeterBack.width)));
		powerMeterBack.localScale = new Vector3(UIratio * (maxFloatPower / 3.5f), 1, 1);
		powerMeterBack.positionCenter ();
		powerMeterBack.autoRefreshPositionOnScaling = true;
		powerMeterBack.positionFromBottom (0.08f);
		powerMeterBack.color = Color.black;
		
		powerMeter = UIProgressBar.create("BarInner.png", 0, 0);
		powerMeter.value = 1;
		powerMeter.localScale = new Vector3(UIratio * (maxFloatPower / 3.5f), 1, 1);
		powerMeter.positionCenter();
		powerMeter.autoRefreshPositionOnScaling = true;
		powerMeter.resizeTextureOnChange = true;
		powerMeter.positionFromBottom (0.08f);


		// A spawn index of -1 means none was saved; otherwise the player starts at that point when
		// a SpawnPointManager exists.
		int levelToLoad = GameData.Instance.GetSpawnPoint();
		if (SpawnPointManager.Instance != null && levelToLoad != -1)
		{
			GameObject spawnPoint = SpawnPointManager.Instance.GetSpawnPoint(levelToLoad);
			transform.position = spawnPoint.transform.position;	
		}
	}

	/// <summary>
	/// Button callbacks only set or clear the held flags. While input is enabled, Update also
	/// overwrites these flags from joystick buttons 4 and 5 every frame.
	/// </summary>
	void leftButtonDown(UIButton sender)
	{
		left = true;
	}
	void rightButtonDown(UIButton sender)
	{
		right = true;
	}
	void leftButtonUp(UIButton sender)
	{
		left = false;
	}
	void rightButtonUp(UIButton sender)
	{
		right = false;
	}
	
	/// <summary>
	/// Raises the cap, refills power, saves the cap under the key Start reads, then rescales both
	/// bars and re-centres them near the bottom of the screen.
	/// </summary>
	public void MaxFloatIncrease (float increase)
	{
		maxFloatPower += increase;
		floatPower = maxFloatPower;
		powerMeter.value = 1;
		PlayerPrefs.SetFloat ("maxFloatPowerSave", maxFloatPower);
		powerMeterBack.localScale = new Vector3(UIratio * (maxFloatPower / 3.5f), 1, 1);
		powerMeterBack.positionCenter ();
		powerMeter.localScale = new Vector3(UIratio * (maxFloatPower / 3.5f), 1, 1);
		powerMeter.positionCenter();
		powerMeterBack.positionFromBottom (0.08f);
		powerMeter.positionFromBottom (0.08f);
	}

	/// <summary>
	/// Stronger than FreezeControls: overrideControls makes Update zero velocity every frame and
	/// gravity is off, so the player hangs in place until UnfreezePlayer. It also stops whatever
	/// soulSearchAudio is playing.
	/// </summary>
	public void FreezePlayer ()
	{
		disableInput = true;
		overrideControls = true;
		rigidbody.useGravity = false;
		soulSearchAudio.Stop ();
	}

	/// <summary>
	/// Stops the body once and clears the held flags, so no stale press resumes on unfreeze.
	/// Gravity and other physics still act.
	/// </summary>
	public void FreezeControls ()
	{
			disableInput = true;
			rigidbody.velocity = new Vector3 (0, 0, 0);
			left = false;
			right = false;
	}

	public void UnfreezeControls ()
	{
			disableInput = false;
	}

	public void UnfreezePlayer ()
	{
		disableInput = false;
		overrideControls = false;
		rigidbody.useGravity = true;
	}

	public AudioClip soulSearchStartClip;
	public AudioClip soulSearchStopClip;
	public AudioClip soulDrainClip;
	AudioSource soulSearchAudio;

	/// <summary>
	/// Plays the start clip, freezes controls and moves the audio listener onto the soul, so the
	/// world is heard from the soul's position. SoulSearchStop reverses each step.
	/// </summary>
	public void SoulSearch (GameObject soul)
	{
		soulSearchAudio.clip = soulSearchStartClip;
		soulSearchAudio.loop = false;
		soulSearchAudio.Play ();
		FreezeControls ();
		soulSearching = true;
		listener.transform.parent = soul.transform;
		listener.transform.position = soul.transform.position;
	}

	public void SoulSearchStop ()
	{
		soulSearchAudio.clip = soulSearchStopClip;
		soulSearchAudio.loop = false;
		soulSearchAudio.Play ();
		listener.transform.parent = transform;
		listener.transform.position = transform.position;
		UnfreezeControls ();
		soulSearching = false;
	}

	/// <summary>
	/// Hides both bars and sets powerOverride, so floating no longer needs power.
	/// </summary>
	public void HideSoulMeter ()
	{
		powerMeter.hidden = true;
		powerMeterBack.hidden = true;
		powerOverride = true;

	}
	/// <summary>
	/// While set, the eyes track this NPC instead of following the velocity direction.
	/// </summary>
	GameObject npcCharacter;
	public void FocusCharacter (GameObject npc)
	{
		npcCharacter = npc;
	}

	public void ClearCharacter ()
	{
		npcCharacter = null;
	}


	/// <summary>
	/// If the first contact point of a ground collision is above the player's centre, it counts as
	/// a ceiling and the player is pushed vertically by 20 times the relative vertical speed.
	/// Otherwise the push follows the relative velocity.
	/// </summary>
	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "ground")
		{
			ContactPoint contact = collision.contacts[0];
			if (contact.point.y > transform.position.y)
			{
				rigidbody.AddForce(0, 20 * collision.relativeVelocity.y, 0);
				ceilingTouch = true;
			}
			else 
			{
				rigidbody.AddForce(20 * collision.relativeVelocity.x, 20 * -collision.relativeVelocity.y, 0);
				ceilingTouch = false;
			}
		}
	}

	void OnCollisionExit(Collision collision)
	{
		if (collision.gameObject.tag == "ground")
		{
			ceilingTouch = false;
		}
	}

	/// <summary>
	/// The net result is floatPower = maxFloatPower * percentCharge, whatever the current value.
	/// For example, 0.5 with a cap of 3.5 gives 1.75.
	/// </summary>
	public void InstantRecharge (float percentCharge)
	{
		floatPower += (maxFloatPower * percentCharge) - floatPower;
	}

	/// <summary>
	/// A downward swipe starts a power fall at -30, the same value as fallingSpeedLimit, with input
	/// frozen.
	/// </summary>
	void downSwiped( UISwipeDetector sender, SwipeDirection direction )
	{ 
		if (direction == SwipeDirection.Down)
		{
			falling = true;
			FreezeControls ();
			rigidbody.velocity = new Vector3(0, -30, 0);
		}
	}

	/// <summary>
	/// Each zone adds 1 on entry and subtracts 1 on exit, so with two overlapping zones, leaving
	/// one keeps the count at 1. The looping drain clip starts only if the source is idle, and
	/// stops when the count reaches zero.
	/// </summary>
	public void DrainSoulPower (bool enabled)
	{
		if (enabled) SoulDrainActive++;
		if (!enabled) SoulDrainActive--;
		if(!soulSearchAudio.isPlaying && SoulDrainActive > 0)
		{
			soulSearchAudio.clip = soulDrainClip;
			soulSearchAudio.loop = true;
			soulSearchAudio.Play();
		}
		if(SoulDrainActive == 0)
		{
			soulSearchAudio.Stop();
		}
	}

	public void ZapSoulPower ()
	{
		floatPower = 0;
	}

	void EnablePowerFall (bool enabled)
	{
		if (enabled) downSwipeDetector.disabled = false;
		if (!enabled) downSwipeDetector.disabled = true;
	}

	public void GotFallCharge ()
	{
		fallChargeUnlocked = 1;
	}


	void Update ()
	{
		// Joystick buttons 4 and 5 feed the same flags as the on-screen buttons.
		if (!overrideControls && !disableInput)
		{
			left = Input.GetKey (KeyCode.JoystickButton4);
			right = Input.GetKey (KeyCode.JoystickButton5);
		}

		if(overrideControls)
		{
			rigidbody.velocity = new Vector3(0, 0 , 0);
		}

		// A ray straight down, dist (5) units long, decides the ground state.
		Vector3 dir = new Vector3 (0, -1, 0);		

		Debug.DrawRay(transform.position, dir * dist, Color.green);		


		
		if (Physics.Raycast (transform.position, dir, out hit, dist))
			{


				
				if (hit.collider.gameObject.tag == "ground")
				{
					// Over ground, power refills at 3 per second unless a soul search is running.
					rechargeTimer += Time.deltaTime;
					if(floatPower < maxFloatPower && !soulSearching)
						floatPower += Time.deltaTime * 3;
					// Landing happens within 3 units: vertical and z velocity are zeroed, gravity
					// is turned off, and the HUD, music and combo score are updated.
					if (flying &&  hit.distance <= 3)
					{
						flying = false;
						HUD.Instance.SetFlyingStatus(false);
						AudioManager.Instance.StopSecondaryMusic();
						rigidbody.velocity = new Vector3(rigidbody.velocity.x, 0 , 0);
						rigidbody.useGravity = false;
						if(MissionManager.Instance != null)
							{
							MissionManager.Instance.ClearComboScore();
							}
					}
					
					// From 3 to 5 units above ground counts as flying again, with gravity back on.
					if(!flying && hit.distance > 3)
						{
						flying = true;
						HUD.Instance.SetFlyingStatus(true);
						AudioManager.Instance.StartSecondaryMusic();
						rigidbody.useGravity = true;
						}
					}


				// A non-ground hit, or no hit within 5 units, means flying and resets the recharge
				// timer.
				if(hit.collider.gameObject.tag != "ground")
				{
					rechargeTimer = 0;
					if(!flying)
					{
						flying = true;
						HUD.Instance.SetFlyingStatus(true);
						AudioManager.Instance.StartSecondaryMusic();
						rigidbody.useGravity = true;
					}
				}


			}

			else 
			{
				rechargeTimer = 0;
				if(!flying)
				{
					flying = true;
					HUD.Instance.SetFlyingStatus(true);
					AudioManager.Instance.StartSecondaryMusic();
					rigidbody.useGravity = true;
				}
			}

		// A soul search costs 1/3 power per second, so 3.5 power lasts 10.5 seconds. Once power
		// drops below 0, the soul is told to stop.
		if(soulSearching)
			{
			floatPower -= Time.deltaTime / 3;
			if(floatPower < 0)
				{
				GameObject.FindGameObjectWithTag("SoulSearch").GetComponent<SoulSearchController>().SoulSearchStop();
				}
			}


		powerMeter.value = floatPower / maxFloatPower;
		
		// Above a tiny speed, the body faces the velocity and the eyes follow lookAt unless an NPC
		// is focused.
		if (rigidbody.velocity.magnitude > 0.01f)
		{
			if(npcCharacter == null)
			{
				rotCenter.transform.rotation = Quaternion.LookRotation(transform.rigidbody.velocity);

				Vector3 point = lookAt.transform.position;
				eyeRight.transform.LookAt(point, Vector3.forward);
				eyeLeft.transform.LookAt(point, Vector3.forward);
			}
				// The shoulders turn about z by 3 degrees per unit of vertical speed, in opposite
				// directions: a vertical speed of 5 gives +15 degrees on the right and -15 degrees
				// on the left.
				rightShoulder.transform.rotation	 =  Quaternion.Euler(Vector3.forward * rigidbody.velocity.y * 3);
				leftShoulder.transform.rotation	 =  Quaternion.Euler(Vector3.forward * -rigidbody.velocity.y * 3);

		}
		// At zero vertical speed, the same formula resets both shoulders to no rotation.
		if (rigidbody.velocity.y == 0)
		{
			rightShoulder.transform.rotation	 =  Quaternion.Euler(Vector3.forward * rigidbody.velocity.y * 3);
			leftShoulder.transform.rotation	 =  Quaternion.Euler(Vector3.forward * -rigidbody.velocity.y * 3);
		}

		// An NPC more than 2 units away horizontally is looked at 0.8 above its position. Closer
		// than that, the eyes aim 3 units above it, at eye depth.
		if (npcCharacter != null)
			{
				if (npcCharacter.transform.position.x > transform.position.x + 2 || npcCharacter.transform.position.x < transform.position.x - 2)
					{
						Vector3 point = new Vector3(npcCharacter.transform.position.x, npcCharacter.transform.position.y + 0.8f, eyeRight.transform.position.z);
						eyeRight.transform.LookAt(point, Vector3.forward);
						eyeLeft.transform.LookAt(point, Vector3.forward);
					}

				else 
				{
					Vector3 point = new Vector3(npcCharacter.transform.position.x, npcCharacter.transform.position.y + 3, eyeRight.transform.position.z);
					eyeRight.transform.LookAt(point, Vector3.forward);
					eyeLeft.transform.LookAt(point, Vector3.forward);
				}
			}

		// Drains 1 per second, however many zones overlap.
		if (SoulDrainActive > 0)
		{
			floatPower -= Time.deltaTime;
		}
	}

	
	void FixedUpdate ()
	{

				
				if (!overrideControls && !disableInput)
				{
				
					// One input alone pushes sideways with force 20: left toward +x, right toward
					// -x.
					if (left && !right)
							{
							rigidbody.AddForce (20, 0, 0);
							}
				
					if (right && !left)
							{
							rigidbody.AddForce (-20, 0, 0);
							}
				
					// Both inputs held lift with force 20 if power remains or powerOverride is
					// set. Power is spent at 1 per second only while rising faster than 0.1.
					if (left && right && floatPower > 0 || left && right && powerOverride)
							{
							rigidbody.AddForce (0, 20, 0);
							if(rigidbody.velocity.y > 0.1f) floatPower -= Time.deltaTime;
							}
				
					// On the first physics step of a two-input press while falling, vertical speed
					// is cut to zero so the lift does not fight the fall. zeroVelSet blocks
					// repeats until release or landing.
					if(left && right && !zeroVelSet && rigidbody.velocity.y < 0 && floatPower > 0 || left && right && !zeroVelSet && rigidbody.velocity.y < 0 && powerOverride) 
					{
						rigidbody.velocity = new Vector3 (rigidbody.velocity.x, 0, 0);
						zeroVelSet = true;
					}
				
					if(!left || !right || !flying)
					{
						zeroVelSet = false;
					}

		
				// Grounded with no input, the player stops dead and stays put, since gravity is
				// off.
				if (!left && !right &&!flying)
					{
					rigidbody.velocity = new Vector3(0, 0, 0);
					}

				// After the fall charge is earned, idling refills 0.5 per second anywhere, on top
				// of any ground recharge.
				if (!left && !right &&	 fallChargeUnlocked == 1  && floatPower < maxFloatPower && !soulSearching)
					{
					floatPower += Time.deltaTime / 2;
					}
				
				}



					// Normally each axis is clamped to ±15 and z is zeroed, so (20, -18) becomes
					// (15, -15). During a power fall, total speed is capped at 30 instead.
					if(!falling)
					{
					float velX = Mathf.Clamp(rigidbody.velocity.x, -speedLimit, speedLimit);
					float velY = Mathf.Clamp(rigidbody.velocity.y, -speedLimit, speedLimit);
					rigidbody.velocity = new Vector3 (velX, velY, 0);
					}
					if(falling) rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, fallingSpeedLimit);
	}
}
