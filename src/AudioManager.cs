using UnityEngine;

/// <summary>
/// The level's music: a loop from the start with a flying layer over it, the soul-search loop
/// played from the spirit, and the mission-complete music.
/// </summary>
public class AudioManager : MonoBehaviour{

	private static AudioManager instance;
	
	public AudioClip levelMusicClip, secondaryMusicClip, missionCompleteClip, soulSearchClip;
	public float soulSearchMusicVolume = 0.3f;//Level music while a soul search is on
	
	private AudioSource levelMusic, secondaryMusic, missionMusic, soulSearchAudio;
	
	private bool flyingLayer = true, searching;
	
	public static AudioManager Instance {
		get {
			if ( instance == null ) {
				instance = FindObjectOfType(typeof( AudioManager )) as AudioManager;
			}
			
			return instance;
		}
	}
	
	void Start () {
		
		levelMusic = MusicSource(levelMusicClip);
		secondaryMusic = MusicSource(secondaryMusicClip);
		missionMusic = gameObject.AddComponent<AudioSource>();
		missionMusic.clip = missionCompleteClip;
		
		// Both loops start together so the flying layer stays in time; its volume brings it in and out.
		SetVolumes();
		levelMusic.Play();
		secondaryMusic.Play();
	}
	
	AudioSource MusicSource(AudioClip clip){
		
		AudioSource source = gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = true;
		return source;
	}
	
	void SetVolumes(){//Level music drops during a soul search; the flying layer only plays in the air
		
		float volume = searching ? soulSearchMusicVolume : 1.0f;
		levelMusic.volume = volume;
		secondaryMusic.volume = flyingLayer ? volume : 0.0f;
	}
	
	public void StartSecondaryMusic(){
		
		flyingLayer = true;
		SetVolumes();
	}
	
	public void StopSecondaryMusic(){
		
		flyingLayer = false;
		SetVolumes();
	}
	
	public void PlayMissionCompleteMusic(){
		
		levelMusic.Stop();
		secondaryMusic.Stop();
		missionMusic.Play();
	}
	
	public void SoulSearch(GameObject soul){//The search loop plays from the spirit itself
		
		searching = true;
		SetVolumes();
		soulSearchAudio = soul.AddComponent<AudioSource>();
		soulSearchAudio.clip = soulSearchClip;
		soulSearchAudio.loop = true;
		soulSearchAudio.Play();
	}
	
	public void StopSoulSearch(){
		
		searching = false;
		SetVolumes();
		if(soulSearchAudio != null){
			soulSearchAudio.Stop();
		}
	}
}
