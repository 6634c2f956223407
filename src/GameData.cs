/*
 * Keeps one GameData alive across scene loads and persists the player's progress through
 * PlayerPrefs, with stray thoughts read through CryptoPlayerPrefs. Instance finds or creates the
 * object on first use, marks it to survive loads and runs Load once; later scenes' own copies
 * remove themselves in Start. Setters write straight to PlayerPrefs, while boot and replay flags
 * live in memory only and reset with each run. Music and menu sounds play through two AudioSources
 * that Load attaches.
 */
using UnityEngine;

/// <summary>
/// The save data every scene reads (souls, chosen world, spawn point, story progress), this run's
/// boot and replay flags, and the front-end music and menu sounds. Kept across level loads.
/// </summary>
public class GameData : MonoBehaviour{

	private static GameData instance;
	
	public int memoryCount;
	
	public string[] leaderboardIDs;
	
	public AudioClip feMusicClip, buttonForwardClip, buttonBackClip, tickClip, titleClip;
	private AudioSource musicAudio, sfxAudio;
	
	private int worldSelected, spawnPoint, levelsCompleted;
	
	private bool loaded, bootDone, replayMode;
	
	public static GameData Instance {
		get {
			// Found in the scene, or made on a new GameObject, so every scene has one.
			if ( instance == null ) {
				instance = FindObjectOfType(typeof( GameData )) as GameData;
				if ( instance == null ) {
					instance = new GameObject("GameData").AddComponent<GameData>();
				}
				DontDestroyOnLoad(instance.gameObject);
				// Load reads feMusicClip as it stands, so the clip must be set on the component
				// before Instance is first used.
				instance.Load();
			}
			
			return instance;
		}
	}
	
	void Start () {
		
		// A scene's own GameData gives way to the one kept from an earlier scene.
		if(Instance != this){
			// Only the component is destroyed; the duplicate's GameObject and its clips stay in
			// the scene, unused.
			Destroy(this);
		}
	}
	
	void Load () {//Read the saves and attach the music and sound players, once
		
		if(loaded){
			return;
		}
		loaded = true;
		
		ReadSaves();
		
		musicAudio = gameObject.AddComponent<AudioSource>();
		musicAudio.clip = feMusicClip;
		musicAudio.loop = true;
		sfxAudio = gameObject.AddComponent<AudioSource>();
	}
	
	void ReadSaves () {
		
		memoryCount = PlayerPrefs.GetInt("memoryCount", 0);
		worldSelected = PlayerPrefs.GetInt("worldSelected", 0);
		// -1 means no spawn point has been saved yet.
		spawnPoint = PlayerPrefs.GetInt("spawnPoint", -1);
		levelsCompleted = PlayerPrefs.GetInt("levelsCompleted", 0);
	}
	
	public void PlusMemory(int amount){//Souls collected, memories and stars alike
		
		// No bounds: a negative amount lowers the count, and it is saved at once.
		memoryCount += amount;
		PlayerPrefs.SetInt("memoryCount", memoryCount);
	}
	
	public int GetSoulCount(){
		
		return memoryCount;
	}
	
	public int GetThoughtCount(){//Stray thoughts of all eight worlds
		
		int thoughts = 0;
		for(int i = 1; i <= 8; i++){
			// Reads the keys "world1Thoughts" through "world8Thoughts"; missing ones count 0.
			thoughts += CryptoPlayerPrefs.GetInt("world" + i + "Thoughts", 0);
		}
		return thoughts;
	}
	
	public int GetStoryProgression(){//How many of StoryTunnel_1 to StoryTunnel_10 are complete
		
		int progression = 0;
		for(int i = 1; i <= 10; i++){
			if(PlayerPrefs.GetInt("StoryTunnel_" + i + "Complete", 0) > 0){
				progression++;
			}
		}
		return progression;
	}
	
	public string GetOverworldString(){//The level a player returns to: the tutorial until it is done
		
		// Only a stored 1 counts; any other value keeps the tutorial.
		if(PlayerPrefs.GetInt("TutorialComplete", 0) == 1){
			return "Overworld";
		}
		return "Tutorial_ouya";
	}
	
	public int GetWorldSelected(){
		
		return worldSelected;
	}
	
	public void SetWorldSelected(int world){
		
		worldSelected = world;
		PlayerPrefs.SetInt("worldSelected", worldSelected);
	}
	
	public void SaveSpawnPoint(int point){//Where the player comes back into the overworld
		
		spawnPoint = point;
		PlayerPrefs.SetInt("spawnPoint", spawnPoint);
	}
	
	public int GetSpawnPoint(){
		
		return spawnPoint;
	}
	
	public void NewLevelCompleted(){
		
		levelsCompleted++;
		PlayerPrefs.SetInt("levelsCompleted", levelsCompleted);
	}
	
	public void AwardWorldSoulAchievement(int world){//Recorded once; there is no platform service to tell
		
		if(PlayerPrefs.GetInt("world" + world + "SoulAchievement", 0) == 0){
			PlayerPrefs.SetInt("world" + world + "SoulAchievement", 1);
		}
	}
	
	public string GetLeaderboardID(int number){//Missions count their leaderboards from 1; 0 is none
		
		if(leaderboardIDs != null && number > 0 && number <= leaderboardIDs.Length && !string.IsNullOrEmpty(leaderboardIDs[number - 1])){
			return leaderboardIDs[number - 1];
		}
		// The text "null", not a null reference: index 0, one past the array, or an empty entry
		// all give it.
		return "null";
	}
	
	public bool initBootCheck(){//True until the title card has been passed this run
		
		return !bootDone;
	}
	
	public void initBootDone(){
		
		bootDone = true;
	}
	
	public void SetReplayMode(bool on){
		
		replayMode = on;
	}
	
	public bool GetReplayMode(){
		
		return replayMode;
	}
	
	public void ResetAll(){//Called after PlayerPrefs.DeleteAll: back to a new game
		
		// bootDone is kept, so a reset does not replay the title card in this run.
		ReadSaves();
		replayMode = false;
	}
	
	public void DebugMemories(){
		
		memoryCount = 160;
		PlayerPrefs.SetInt("memoryCount", memoryCount);
	}
	
	public void StartFEMusic(){//Carries on if already playing, from the menu into level select
		
		// Needs Load to have run, as musicAudio is created there; access through Instance ensures
		// this.
		if(!musicAudio.isPlaying){
			musicAudio.Play();
		}
	}
	
	public void StopFEMusic(){
		
		musicAudio.Stop();
	}
	
	public void PlayButtonForwardSFX(){
		
		PlaySFX(buttonForwardClip);
	}
	
	public void PlayButtonBackSFX(){
		
		PlaySFX(buttonBackClip);
	}
	
	public void PlayTickSFX(){
		
		PlaySFX(tickClip);
	}
	
	public void PlayTitleSFX(){
		
		PlaySFX(titleClip);
	}
	
	void PlaySFX(AudioClip clip){
		
		// One source for all menu sounds, so a new sound cuts off the one playing.
		sfxAudio.clip = clip;
		sfxAudio.Play();
	}
}
