/*
 * Controls the soul a player sends out during a soul search. Start freezes the player's controls,
 * hands the soul to the camera, the audio manager and any hunter, and, without a MissionManager,
 * finds the nearest memory once a second. While active, mouse or axis input sets a target that the
 * soul eases toward at a fixed depth, and the pulse and song pitch rise as it nears the memory.
 * SoulSearchStop restores or drops any saved NPC or portal, releases everything and marks the soul
 * expired, after which it flies back and is destroyed near the player.
 */
using UnityEngine;

public class SoulSearchController : MonoBehaviour
{
	
	Vector3 travelToPoint;
	Vector3 smoothVelocity = Vector3.zero;

	GameObject player;
	GameObject hunter;

	public ParticleSystem soulPulse;

	public AudioClip soulSongClip;
	AudioSource soulSong;

	public GameObject rotCenter;
	public GameObject pointer;

	Vector3 relativePos;

	GameObject closestMemory;

	float maxDistanceFromPlayer = 200;
	
	float distanceToClosestMemory;
	float distanceFromPlayer;
	float distanceForRay;
	
	bool expired = false;
	bool hasWarped = false;

	void Start ()
	{
		soulSong = gameObject.AddComponent<AudioSource>();
		soulSong.clip = soulSongClip;
		soulSong.loop = true;
		soulSong.volume = 0.6f;
		Camera.main.GetComponent<CameraFollow>().SoulSearch();
		
		player = GameObject.FindGameObjectWithTag("Player");
		gameObject.transform.Rotate (Vector3.right * 90);
		player.GetComponent<PlayerMovement>().SoulSearch(gameObject);
		AudioManager.Instance.SoulSearch(gameObject);
		// The first target is 5 units above the player.
		travelToPoint = new Vector3 (player.transform.position.x, player.transform.position.y + 5, player.transform.position.z);
		hunter = GameObject.FindGameObjectWithTag("hunter");
		if(hunter != null)
			{
			hunter.GetComponent<HunterAI>().SoulSearch(gameObject);
			}
		if(MissionManager.Instance == null) InvokeRepeating("FindClosestMemory", 1, 1);
	}

	void FindClosestMemory ()
	{
		//find closest memory

		float closestDistance = Mathf.Infinity;
		GameObject[] memories = GameObject.FindGameObjectsWithTag("memory");
		// A linear scan over every tagged memory; closestMemory stays unset if none exist.
		foreach (GameObject go in memories)
		{
			float currentDistance = Vector3.Distance(go.transform.position, gameObject.transform.position);
			if(currentDistance < closestDistance)
			{
				closestDistance = currentDistance;
				closestMemory = go;
			}
		}
	}

	
	void Update ()
	{

		
		if (!expired)
		{
			
			// While the mouse is held, the target is 40 units along the camera ray through the
			// cursor.
			if (Input.GetMouseButton(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				travelToPoint = ray.GetPoint(40);
			}
			
			if (Input.GetMouseButtonUp(0))
			{
				SoulSearchStop ();
			}
			
			// Axis input sets the target 15 times (h, v, 7) from the current position, so full
			// right gives a target 15 units right. The z part is dropped below.
			Vector3 travelDirection = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 7);
			
			if (Mathf.Abs(Input.GetAxis("Horizontal")) > 0.1f || Mathf.Abs(Input.GetAxis("Vertical")) > 0.1f)
			{
				travelToPoint = transform.position + (travelDirection * 15);
			}
			if (travelToPoint != transform.position)
			{
				// Eases over about 0.2 seconds, with z held at 10.
				transform.position = Vector3.SmoothDamp(transform.position, new Vector3(travelToPoint.x, travelToPoint.y, 10), ref smoothVelocity, 0.2f);
			}
			if (closestMemory != null)
			{
				if (!soulPulse.isPlaying){
				soulPulse.Play();
				soulSong.Play();}
				distanceToClosestMemory = Vector3.Distance(gameObject.transform.position, closestMemory.transform.position);
				// Within 100 units, size = 40 * (1 - d/100) and pitch = 1 + 2 * (1 - d/100), so d
				// = 50 gives 20 and 2. Beyond 100 units the pitch is 1 and the size keeps its last
				// value.
				if(distanceToClosestMemory < 100)
					{
					soulPulse.startSize = (8 * (1 - (distanceToClosestMemory) / 100)) * 5;
					soulSong.pitch = (1 - (distanceToClosestMemory / 100)) *2 + 1;
					}
				else{soulSong.pitch = 1;}
				
				// Within 60 units, rotCenter points at the memory projected to z = 0; otherwise it
				// looks at its own position.
				if (distanceToClosestMemory < 60)
				{
					
					Vector3 point = new Vector3 (closestMemory.transform.position.x, closestMemory.transform.position.y, 0);
					rotCenter.transform.LookAt(point, Vector3.forward);
				}
				
				else
				{
					rotCenter.transform.LookAt(rotCenter.transform.position, Vector3.forward);
				}
			}
		
			if (closestMemory == null && soulPulse.isPlaying){
				soulPulse.Stop();
				soulSong.Stop();}
			
		}
		
		//return to player function
		if (expired)
		{
			
			// The distance is measured before this frame's move. Within 5 units the HUD is told
			// and the soul is destroyed.
			distanceFromPlayer = (Vector3.Distance(transform.position, player.transform.position));
			transform.position = Vector3.SmoothDamp(transform.position, player.transform.position, ref smoothVelocity, 0.4f);

			if (distanceFromPlayer < 5)
			{
				HUD.Instance.SoulSearchComplete();
				Destroy(gameObject);
			}		
		}
		
		
	}
	
	public void Warped ()
	{
		hasWarped = true;
	}

	public void SoulSearchStop ()
	{
			// Without a warp, the saved NPC or portal prompt is restored for the player, who is
			// still there; after a warp, it is deactivated.
			if(!hasWarped)
			{
				if(characterHold != null)
					{
				ReactivateCharacter();
					}
				if(portalHold != null)
					{
				ReactivatePortal();
					}
			}
			if (hasWarped)
			{
				if(characterHold != null)
					{
					characterHold.Deactivate();
					}
				if(portalHold != null)
					{
					portalHold.Deactivate();
					}
			}
		
			characterHold = null;
			portalHold = null;	
		
			Camera.main.GetComponent<CameraFollow>().SoulSearchStop();
			if(hunter != null)
			{
			hunter.GetComponent<HunterAI>().SoulSearchStop();
			}
			// The collider is disabled so that triggers no longer react to the returning soul.
			collider.enabled = false;
			player.GetComponent<PlayerMovement>().SoulSearchStop();
			AudioManager.Instance.StopSoulSearch();
			soulPulse.Stop();
			soulPulse.Clear();
			soulSong.volume = 0;
		
			expired = true;
	}



	/// <summary>
	/// Filled from trigger exits via SaveCharacter and SavePortal, and cleared on stop.
	/// </summary>
	NPCInteraction characterHold;
	PortalInteraction portalHold;

	public void SaveCharacter (NPCInteraction characterScript)
	{
		characterHold = characterScript;
	}

	public void SavePortal (PortalInteraction portalScript)
	{
		portalHold = portalScript;
	}

	public void ReactivateCharacter ()
	{
		characterHold.Reactivate();
	}

	public void ReactivatePortal ()
	{
		portalHold.Reactivate();
	}

}
