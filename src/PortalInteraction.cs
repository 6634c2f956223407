/*
 * Marks a level entrance that the player opens by standing in its trigger. If enough memories are
 * collected, it shows the HUD interact button with looping effects; otherwise it shows the
 * requirement. Interact fades out and, after a 1.5 second timer in Update, loads the linked level,
 * going to initialLevelLink first while that level is incomplete. Mission portals stay sunk and
 * flat until revealed, and vanish once their level is complete. A soul leaving the trigger records
 * this portal, so SoulSearchController can later call Reactivate or Deactivate.
 */
using UnityEngine;

public class PortalInteraction : MonoBehaviour
{
	public GameObject buttonEmpty;
	public GameObject spawnPoint;
	public int spawnPointInt;
	public int memoryReq;
	float loadTimer = 1.5f;
	bool loadActivated = false;
	public string levelLink;
	int storyCompletion;

	bool revealed;
	float origYScale;

	int completion;
	
	/// <summary>
	/// The string "null" means no initial level is set.
	/// </summary>
	public string initialLevelLink = "null";

	public int leaderboardNum;

	public string portalType;

	AudioSource interactSound;

	public AudioClip interactSoundClip;
	public AudioClip loopClip;
	public ParticleSystem doorFX;

	public string portalTitle;

	public bool isDemo;

	bool Active = false;

	void Start ()
	{
		// Progress keys are levelLink plus "Complete" or "Discovered"; overworld portals are
		// always revealed.
		completion = PlayerPrefs.GetInt(levelLink + "Complete", 0);
		if (PlayerPrefs.GetInt(levelLink + "Discovered", 0) == 1) revealed = true;
		if (portalType == "overworld") revealed = true;
		origYScale = gameObject.transform.localScale.y;
		// An unrevealed mission portal is lowered 10 units and flattened to zero height.
		// RevealPortal tweens it back the same 10 units and to origYScale over 1 second.
		if(!revealed && portalType == "mission")
		{
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y - 10, gameObject.transform.position.z);
			gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, 0, gameObject.transform.localScale.z);
		}
		// A completed mission portal hides every child renderer and disables its collider, so it
		// gives no prompt.
		if(completion > 0 && portalType == "mission")
		{
			var children =  GetComponentsInChildren<Transform>();
			foreach (Transform child in children)
				{
					if(child.renderer != null)
						{
						child.renderer.enabled = false;
						}
				}
			gameObject.collider.enabled = false;
		}
			
		interactSound = gameObject.AddComponent<AudioSource>();
		interactSound.clip = interactSoundClip;
	}
	
	void OnTriggerEnter(Collider other)
	{
			if(other.tag == "Player")
			{
				Active = true;
					// The requirement is met when memoryCount equals or exceeds memoryReq.
					if(GameData.Instance.memoryCount >= memoryReq)
					{
					HUD.Instance.interactPortalButton(buttonEmpty, gameObject, completion, portalTitle);
						doorFX.Play();
						interactSound.clip = loopClip;
						interactSound.loop = true;
						interactSound.Play();
					}
					else
					{
						HUD.Instance.DisplayPortalReq(memoryReq, buttonEmpty);
					}
			}
	}
	
	void OnTriggerExit(Collider other)
	{
		// The player or the soul leaving clears the prompt, effects and loop sound.
		if (other.tag ==  "Player" || other.tag ==  "SoulSearch")
		{
			HUD.Instance.interactPortalButtonClear();
			if(doorFX.isPlaying)
			{
				doorFX.Clear();
				doorFX.Stop();
				interactSound.Stop();
			}
		}
		// Active means the player is still inside, so this portal is handed to the soul's
		// controller to be restored when the search ends.
		if (other.tag ==  "SoulSearch" && Active)
		{
			other.GetComponent<SoulSearchController>().SavePortal(this);
		}

		if (other.tag ==  "Player")
		{
			Active = false;
		}
	}

	/// <summary>
	/// Repeats the entry logic without a tag check, and only for revealed portals.
	/// </summary>
	public void Reactivate ()
	{
		if (revealed)
		{
			if(GameData.Instance.memoryCount >= memoryReq)
			{
				HUD.Instance.interactPortalButton(buttonEmpty, gameObject, completion, portalTitle);
				doorFX.Play();
				interactSound.clip = loopClip;
				interactSound.loop = true;
				interactSound.Play();
			}
			else
			{
				HUD.Instance.DisplayPortalReq(memoryReq, buttonEmpty);
			}
		}
	}

	public void Deactivate ()
	{
		Active = false;
	}

	public void Interact()
	{
		HUD.Instance.FadeOut();
		interactSound.clip = interactSoundClip;
		interactSound.loop = false;
		interactSound.Play();
		loadActivated = true;

		// The spawn index is saved only when leaving from the overworld.
		string overworldLevel = GameData.Instance.GetOverworldString();

		if (Application.loadedLevelName == overworldLevel)
		{
			GameData.Instance.SaveSpawnPoint(spawnPointInt);
		}
	}
	
	public void RevealPortal ()
	{
		revealed = true;
		iTween.MoveTo(gameObject, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 10, gameObject.transform.position.z), 1);
		iTween.ScaleTo(gameObject, new Vector3(gameObject.transform.localScale.x, origYScale, gameObject.transform.localScale.z), 1);
	}
	
	void Update()
	{
		if (loadActivated)
			loadTimer -= Time.deltaTime;
		
		// An unfinished initial level is loaded first; once its Complete key is set, levelLink
		// loads instead.
		if(loadTimer < 0)
			{
			if (PlayerPrefs.GetInt(initialLevelLink + "Complete", 0) == 0 && initialLevelLink != "null")
				Application.LoadLevel(initialLevelLink);
			else
				Application.LoadLevel(levelLink);
			}
	}
}
