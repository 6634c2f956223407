using UnityEngine;

/// <summary>
/// A memory becomes collectible only after a "SoulSearch" trigger reveals it, and is then collected
/// by the player staying inside the trigger for baseTimer seconds.
/// </summary>
public class MemoryTriggerBounds : MonoBehaviour {
		
	private AudioSource memoryAudio;
	public AudioClip collectedClip, discoveredClip, collectLoop;
	public ParticleSystem myParticles, collectParticles, discoverParticles, ambientParticles;
	public GameObject myModel;
	
	public AudioSource ambientSong;
	public AudioClip ambientSongClip;
		
	private bool memoryActive, memoryCollected, collectionActivated;
	private float activeTimer;
	public float baseTimer = 2;
	private float killTimer = 4;
	private string savename;
	
	public string worldNumber;
	
	void Start () {//Memory is collected permanently when its unique gameobject name/location value equals 0 in PlayerPrefs
		savename = savenameFunction(this.gameObject);
		// A missing key defaults to 1, so only an explicit 0 written by Collected() removes the
		// memory on load.
		if(PlayerPrefs.GetInt(savename, 1) == 0){
			Destroy(this.gameObject);
		}
		
		activeTimer = baseTimer;
		
		memoryAudio = this.gameObject.AddComponent<AudioSource>();//Attach the basic audiosource component
		memoryAudio.clip = collectLoop;//Attach the note sound to the audiosource component
		memoryAudio.loop = true;
		
		myModel.renderer.enabled = false;
		ambientParticles.renderer.enabled = false;
		
		ambientSong.clip = ambientSongClip;
	
	}
	
	//Use the name and transform position as the key value that is unique to this memory. 
	//This is helpful, as it allows you to have unique memories that may be incollectible some times (due to a mission being active)
	private string savenameFunction(GameObject thisobject){
		
		// Positions are truncated to int, so two memories in one level within the same whole-unit
		// cell share a key and are collected together.
		return "memory" + Application.loadedLevelName + "." + (int)thisobject.transform.position.x + "." + (int)thisobject.transform.position.y;
		
	}
	
	
	void OnTriggerEnter(Collider other) {
		
			// Collection only starts once the memory has been revealed; touching an unrevealed
			// memory does nothing.
			if(other.tag == "Player" && memoryCollected == false && collectionActivated == true){

				memoryActive = true;
				
				memoryAudio.volume = 1;
				memoryAudio.clip = collectLoop;
				memoryAudio.loop = true;
				memoryAudio.Play();
				collectParticles.Play();
			}
			
			if(other.tag == "SoulSearch" && collectionActivated == false){
				
				ActivateCollection();
				
			}
			
	}
	
	void OnTriggerExit(Collider other) {
	
		// Leaving resets progress only before collection; after collection the exit must not cut
		// off the collected sound.
		if(other.tag == "Player" && memoryCollected == false){
			
			memoryActive = false;
			memoryAudio.volume = 0;
			memoryAudio.Stop();
			collectParticles.Stop();
		}
	}

	public void ActivateCollection(){//Causes the memory to visually appear by enabling its mesh and changing the audio clip
		
		if(collectionActivated == false){
			
			collectionActivated = true;
				
			memoryAudio.volume = 1;
			memoryAudio.clip = discoveredClip;
			memoryAudio.loop = false;
			
			memoryAudio.Play();
			discoverParticles.Play();
			myModel.renderer.enabled = true;
			ambientParticles.renderer.enabled = true;
			
		}
	}
	
	void Update () {
		
		//visually change the memory by timing the length that the player has their character next to it
		if(memoryActive == true){
			
			activeTimer -= Time.deltaTime;
			
			// Red falls from 1 to 0 as the timer runs down; with baseTimer 2 and 0.5 left, red is
			// 0.25.
			myModel.renderer.material.color = new Color(activeTimer/baseTimer, 1, 1, 1);
				
				if(!memoryCollected){
					// Pitch rises with time spent; with baseTimer 2 and 0.5 left, pitch is 2.5 and
					// emission rate 15.
					memoryAudio.pitch = 1 + (baseTimer-activeTimer);
					
					collectParticles.emissionRate = 10 * (baseTimer-activeTimer);
					collectParticles.startSpeed = (baseTimer-activeTimer) * -2;
				}
			
		}

		
		// Stepping away before completion restores the full timer, so lingering must be
		// continuous.
		if(memoryActive == false && !memoryCollected){
			activeTimer = baseTimer;
			
			myModel.renderer.material.color = new Color(activeTimer/baseTimer, 1, 1, 1);
			collectParticles.emissionRate = 0;
			collectParticles.startSpeed = -1;
		}
		
		//When the activeTimer has run out, collect the memory
		if(activeTimer < 0){
			
			Collected ();
			
		}
		
		if(memoryCollected){//Destroy the Memory from the scene
			
			killTimer -= Time.deltaTime;
			if(killTimer < 0){
				Destroy(this.gameObject);
			}
		}
	}
	
	
	//Award the player their Memory, setting their unique playerPref to 0, which will cause them to never collect this Memory again
	void Collected () {

		if(!memoryCollected){
		
			memoryCollected = true;
			
			PlayerPrefs.SetInt(savename, 0);
			
			memoryAudio.volume = 0;
			memoryAudio.Stop();
			memoryAudio.pitch = 1;
			
			memoryAudio.volume = 1;
			memoryAudio.loop = false;
			memoryAudio.clip = collectedClip;
			memoryAudio.Play();
			
			GameData.Instance.PlusMemory(1);//Add 1 to the game's Memory count
			
			int worldSoulCount = CryptoPlayerPrefs.GetInt(worldNumber + "Souls", 0);
			CryptoPlayerPrefs.SetInt(worldNumber + "Souls", (worldSoulCount + 1));
			
			//award a world memory achievement if they've collected all the Memories int he world
			if(CryptoPlayerPrefs.GetInt(worldNumber + "Souls", 0) == 20){
				// worldNumber must begin with five characters followed by digits, or int.Parse
				// throws.
				string worldIntString = worldNumber.Remove(0,5);
				int worldInt = int.Parse(worldIntString);
				
				GameData.Instance.AwardWorldSoulAchievement(worldInt);
			}
			
			myParticles.Play();
			discoverParticles.Play();
			
			myModel.renderer.enabled = false;
			ambientParticles.renderer.enabled = false;
			
			// Destroys only the ParticleSystem component; the GameObject lives until killTimer (4
			// s) runs out.
			Destroy(collectParticles);
		}
	}
}
