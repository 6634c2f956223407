/*
 * Runs a talking NPC that may be tied to a level through LevelConnection. Start reads that level's
 * PlayerPrefs flags to hide the ghost or choose a shaking or bobbing idle. Entering the trigger
 * asks the HUD for an interact button, and each Interact call shows the next dialog line, taken
 * from dialogList until the linked level has a completion value and from dialogListComplete after.
 * After the last line, focus and backdrop are cleared, and a level ghost reveals its portal, hides
 * itself and stores its Discovered flag.
 */
using UnityEngine;

public class NPCInteraction : MonoBehaviour {
	
	
	public GameObject buttonEmpty;
	public GameObject eyeRight, eyeLeft;
	
	public ParticleSystem disappearFX;
	public ParticleSystem dialogFX;
	
	public GameObject backdrop;
	
	private GameObject player;	
	private PlayerMovement playerScript;
	private CameraFollow cameraScript;
	
	private AudioSource interactSound;
	public AudioClip[] interactSoundClip;
	public AudioClip apparateSFX;
	
	private int LevelCompleted;
	
	/// <summary>
	/// Starts at -1 because Interact increments before indexing, so the first call reads element 0;
	/// it is set back to -1 after the last line so the next conversation starts over.
	/// </summary>
	private int dialogCount = -1;
	public string[] dialogList, dialogListComplete;
	private bool doneTalking;
	
	private bool levelGhost;
	/// <summary>
	/// The literal string "null" means no linked level; Start then skips every PlayerPrefs read and
	/// LevelCompleted stays 0.
	/// </summary>
	public string LevelConnection = "null";
	
	public GameObject portalObject;
	
	private bool Active;
	
	private string characterType = "npc";
	public string platform = "null";
	

	void Start () {
		
		if(LevelConnection != "null"){
		
			LevelCompleted = PlayerPrefs.GetInt(LevelConnection + "Complete", 0);
			levelGhost = true;
		
			// A ghost already discovered whose level is still uncompleted stays hidden when the
			// scene loads again.
			if(PlayerPrefs.GetInt(LevelConnection + "Discovered", 0) == 1 && LevelCompleted <= 0){
			
				HideGhost();
			
			}
		}
		
		player = GameObject.FindGameObjectWithTag("Player");
		playerScript = player.GetComponent<PlayerMovement>();
		
		cameraScript = Camera.main.GetComponent<CameraFollow>();
		interactSound = this.gameObject.AddComponent<AudioSource>();
		
		// Only an uncompleted linked level shakes; an NPC with LevelConnection "null" also has
		// LevelCompleted 0 but fails the second test, so it bobs.
		if(LevelCompleted <= 0 && LevelConnection != "null"){
			
		AnimateCharacterUnstable();
		}else{
		
		AnimateCharacterUp();

		}
		
	}
	
	void OnTriggerEnter(Collider other) {

		if(other.tag == "Player"){
			
			// Active records that the player is inside; OnTriggerExit uses it to decide whether a
			// leaving SoulSearch object gets this NPC.
			Active = true;
			doneTalking = false;
			HUD.Instance.interactCharacterButton(buttonEmpty,gameObject,characterType);
			
		}
		
	}
	
	public void Reactivate () {
		
		// doneTalking is cleared on each trigger entry, so a finished conversation brings no
		// button back until the player leaves and returns.
		if(!doneTalking){
			HUD.Instance.interactCharacterButton(buttonEmpty,gameObject,characterType);
		}
		
	}
	
	public void Deactivate () {
		
		Active = false;
		
	}
	
	void OnTriggerExit(Collider other) {
	
		// Either tag leaving drops the focus, button, dialog and backdrop, fading the backdrop to
		// clear over 0.5 seconds.
		if(other.tag == "Player" || other.tag == "SoulSearch"){

			cameraScript.ClearCharacter();
			playerScript.ClearCharacter();
			HUD.Instance.interactCharacterButtonClear();
			HUD.Instance.ClearDialog();
			
			iTween.ColorTo(backdrop, new Color(0,0,0,0), 0.5f);
				
		}
		
		if(other.tag == "SoulSearch" && Active){
			
			other.GetComponent<SoulSearchController>().SaveCharacter(this);
				
		}
		
		if(other.tag == "Player"){

			Active = false;
			
		}
		
	}
	
	public void Interact () {
		
		dialogCount++;
		
		if(!doneTalking){
			
			
			playerScript.FocusCharacter(gameObject);
			cameraScript.FocusCharacter(gameObject);
			iTween.ColorTo(backdrop, new Color(0,0,0,0.6f), 1f);

			// A level with any nonzero completion value switches to dialogListComplete.
			if(LevelConnection == "null" || LevelCompleted == 0){

			// An empty entry shows blank dialog instead of looking up an empty key.
			if(dialogList[dialogCount] != string.Empty){
			HUD.Instance.DisplayDialog(LanguageManager.Instance.GetTextValue(dialogList[dialogCount]));
			}else{
			HUD.Instance.DisplayDialog(string.Empty);	
			}
		
			dialogFX.Play();
			// Random.Range with ints excludes the upper bound, so any clip index from 0 to
			// Length-1 can come up.
			interactSound.clip = interactSoundClip[Random.Range(0, interactSoundClip.Length)];
			interactSound.Play();

			// With three lines, the third call has dialogCount 2, equal to Length-1, so the
			// conversation ends there.
			if(dialogCount == dialogList.Length -1){
			
				HUD.Instance.interactCharacterButtonClear();
			
				doneTalking = true;
			
				playerScript.ClearCharacter();
				cameraScript.ClearCharacter();
			
				iTween.ColorTo(backdrop, new Color(0,0,0,0), 0.5f);
					
				dialogCount = -1;
				
				// The portal reveal, hiding and Discovered flag happen only for an NPC with a
				// linked level, and only on the uncompleted list.
				if(levelGhost){
				
					HUD.Instance.ClearDialog();
					portalObject.GetComponent<PortalInteraction>().RevealPortal();
					HideGhost();
					interactSound.clip = apparateSFX;
					interactSound.Play();
					disappearFX.Play();
					PlayerPrefs.SetInt(LevelConnection + "Discovered", 1);
					
				}
				
			}
			}else{
				
				interactSound.clip = interactSoundClip[Random.Range(0, interactSoundClip.Length)];
				interactSound.Play();
			HUD.Instance.DisplayDialog(LanguageManager.Instance.GetTextValue(dialogListComplete[dialogCount]));
				dialogFX.Play();
				if(dialogCount == dialogListComplete.Length -1){
					
					HUD.Instance.interactCharacterButtonClear();
					
					doneTalking = true;
					
					playerScript.ClearCharacter();
					cameraScript.ClearCharacter();
					
					iTween.ColorTo(backdrop, new Color(0,0,0,0), 0.5f);
					
					dialogCount = -1;
				
				}
				
				
			}
		}
		
	}
	
	void FixedUpdate () {
		
		//Allows the NPCs to look at you when you are near (except they can only move in the Y axis since they're trapped 2D)
		if(this.gameObject.collider.enabled){
		// HideGhost is the only place here that disables the collider, so hidden ghosts stop
		// tracking; the target's z is moved to the eyes' plane so they turn only toward the
		// player's x and y.
		Vector3 playerPos = player.transform.position;
		playerPos.z = eyeLeft.transform.position.z;
		
		eyeRight.transform.LookAt(playerPos,Vector3.forward);
		eyeLeft.transform.LookAt(playerPos,Vector3.forward);
		}
	}
	
	/// <summary>
	/// Disabling the collider stops further trigger events; GetComponentsInChildren includes this
	/// object, so its own renderer is hidden too, and disappearFX's renderer is switched back on so
	/// the effect stays visible.
	/// </summary>
	void HideGhost () {
		
		this.gameObject.collider.enabled = false;
			
		Transform[] trans = this.GetComponentsInChildren<Transform>();
		foreach (Transform child in trans)
			if (child.renderer){                    
				child.renderer.enabled = false;
			}
			
		disappearFX.renderer.enabled = true;
			
	}
	void AnimateCharacterUnstable () {
		
		// Shakes up to 1 unit in x and y, looping every 2 seconds.
		iTween.ShakePosition(gameObject, iTween.Hash("amount", new Vector3(1,1,0), "looptype","loop", "time", 2.0f));
	}
	
	void AnimateCharacterUp () {
		
			// Each call tweens 0.5 units from the current position and its oncomplete calls the
			// opposite method, giving a bob of one second per leg.
			iTween.MoveTo(gameObject, iTween.Hash("position",new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z),"easetype","linear","oncomplete","AnimateCharacterDown", "time", 1.0f));
	}
	
	void AnimateCharacterDown () {
		
			iTween.MoveTo(gameObject, iTween.Hash("position",new Vector3(transform.position.x, transform.position.y - 0.5f, transform.position.z),"easetype","linear","oncomplete","AnimateCharacterUp", "time", 1.0f));
	}
}
