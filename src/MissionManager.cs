using UnityEngine;
using System.Collections;

/// <summary>
/// Runs one timed mission: counts collected memories, applies combo bonuses, awards up to three
/// stars against goalTimes and stores the best time.
/// </summary>
public class MissionManager : MonoBehaviour{

	private static MissionManager instance;
	
	private int currentMissionMemoryCount;
	public int totalMissionMemoryCount;
	
	public string missionName;
	
	private float startTime;
	/// <summary>
	/// The intro lasts 3 s; DelayedStart freezes controls at 1 s, and Intro unfreezes them at 3 s.
	/// </summary>
	private float introTimer = 3.0f, unloadTimer = 12.0f, failExitTimer = 1.0f;
	
	private bool introCompleted, failed, unloadActive, retryDisplayed, fadeOut;
	private bool rewards, firstCompletion, recordAnnounced;
	private int rankAnnounced;
	private bool missionCompleted;
	private bool newRecord;
	private int pastRewards, currentRewards, newRewards;
	private float newDiff;
	private float oldTime;
	
	private string leaderboardID = "null";
	public int leaderboardNumber;
	
	public int hunterCount;
	private HunterAI hunter;
	private GameObject player;
	
	public float[] goalTimes = new float[3];
	
	private int comboCount;
	
	private float missionTimer;
	
	private AudioSource missionAudio;
	public AudioClip starAwardClip, completeClip, missionNoteClip, missionFailedClip;
	
	public string worldNumber;
	
	private MissionManager(){
			
	}
	public static MissionManager Instance {
	        get {
	            // Resolved lazily from the scene, so it is null in scenes without a
	            // MissionManager.
	            if ( instance == null ) {
	                instance = FindObjectOfType(typeof( MissionManager )) as MissionManager;
	            }
	               
	            return instance;
	        }
	}
	
	void Start () {//prepare the mission variables and establish basic mission data
	
		missionAudio = this.gameObject.AddComponent<AudioSource>();//Attach the basic audiosource component
		
		player = GameObject.FindGameObjectWithTag("Player");
		if(hunterCount > 0){
			// Requires an object tagged "hunter" with HunterAI whenever hunterCount is above 0, or
			// this throws.
			hunter = GameObject.FindGameObjectWithTag("hunter").GetComponent<HunterAI>();
		}
		missionTimer = startTime;
		missionName = Application.loadedLevelName;
		
		pastRewards = PlayerPrefs.GetInt(missionName + "Complete", 0);//Load in previous number of star rewards based on the missionName
		// 9999 marks "no record yet"; DisplayPersonalRecord hides the record when it sees that
		// value.
		oldTime = CryptoPlayerPrefs.GetFloat(missionName + "Time", 9999);//Load in previous fastest time completed based on the missionName
		
		StartCoroutine("Intro");//Begin the intro coroutine
		StartCoroutine("DelayedStart");//Begin the delayedstart coroutine.

	}
	
	IEnumerator DelayedStart(){
		
		yield return new WaitForSeconds (1.0f);
		
		player.GetComponent<PlayerMovement>().FreezeControls();
		HUD.Instance.SetMissionActive();//Let the HUD script know that we are a mission
		
		// Missions with no memories show no text, timer or record, and Update never advances their
		// timer.
		if(totalMissionMemoryCount > 0){
			DisplayPersonalRecord();//Show the player's current best time on the mission
			HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_COLLECT") + " " + totalMissionMemoryCount + " " + LanguageManager.Instance.GetTextValue("FE_MEMORIES"));//Display the current number of the total amount of Memories in this mission, AND update it whenever necessary
			HUD.Instance.DisplayMissionTimer(missionTimer);//Start the mission timer
			HUD.Instance.DisplayMissionMemoryCount(0, totalMissionMemoryCount);
		}
		
		if(leaderboardNumber > 0){
			leaderboardID = GameData.Instance.GetLeaderboardID(leaderboardNumber);
		}
	}
	
	void DisplayPersonalRecord(){//Get the saved best time based on the missionName
		
		float personalRecord = CryptoPlayerPrefs.GetFloat(missionName + "Time", 9999);
		string fastTime = LanguageManager.Instance.GetTextValue("FE_PERSONALBEST") + ": " + personalRecord.ToString("F1");
		
		if(personalRecord != 9999){
		HUD.Instance.DisplayMissionPersonalRecord(fastTime);
		}
	}
	
	public void PlusMemory(GameObject colMem){//Add to the number of Memories collected. Have each individual collectible Memory call this function when touched by the Player. This returns the combo counter back to 0 until a new Memory has been collect. This also updates the mission timer by subtracting the current combo score.
		
		currentMissionMemoryCount++;
		comboCount++;
		
		HUD.Instance.DisplayMissionMemoryCount(currentMissionMemoryCount, totalMissionMemoryCount);
		
		// The first memory of a combo gives no bonus; with a combo of 3 the third memory cuts 3 s
		// off the timer.
		if(comboCount > 1){
			HUD.Instance.DisplayComboScore(comboCount);
			missionTimer -= comboCount;
			HUD.Instance.DisplayMissionTimer(missionTimer);
		}
		
		// Equality means a mission with 0 memories can never be completed here.
		if(currentMissionMemoryCount == totalMissionMemoryCount){// If the total memories collected is equal to the total amount in the mission, the mission has been successfully completed. Call the missionCompletedFunction. Yay!
			MissionCompleted();
		}
	}
	
	public void ClearComboScore(){//Clear the combo multiplier, set at 0. Call this for all walls and events that have an effect, such as falling, being zapped, etc.
		
		comboCount = 0;
	
	}
	
	public void MissionCompleted () {
		LevelEndSystems();
		missionCompleted = true;
		HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_SUCCESS"));
		AudioManager.Instance.PlayMissionCompleteMusic();
		
		missionAudio.clip = completeClip;
		missionAudio.Play();
		
		HUD.Instance.ClearMissionMemoryCount();//Clear the HUD display of the Mission Memory Count
		
		player.GetComponent<PlayerMovement>().FreezePlayer();//Set the Player to an inactive control state
		
		unloadActive = true;
		
		// pastRewards of 0 means no earlier clear, so the level counts as newly completed only
		// once.
		if(pastRewards == 0){//If the player has not completed this mission before, return a value of true to "firstCompletion" and increment plus 1 to the number of completed world Missions
			firstCompletion = true;
			GameData.Instance.NewLevelCompleted();
		}
		
		// goalTimes must be in ascending order: under [0] gives 3 stars, under [1] gives 2,
		// anything slower gives 1.
		if(missionTimer < goalTimes[0]){//Determine how many Soul Gold-Stars to award the player based on their current time in the mission when they complete it.
			currentRewards = 3;//Give the player a star based on their time being less than the first goalTimes array element
			// Only improvements are saved, and newRewards holds just the extra stars; with 1
			// earlier star and 3 now, newRewards is 2.
			if(pastRewards < currentRewards){
				PlayerPrefs.SetInt(missionName + "Complete", currentRewards);
				newRewards = currentRewards - pastRewards;
			}
		}else if(missionTimer < goalTimes[1]){
			currentRewards = 2;
			if(pastRewards < currentRewards){
				PlayerPrefs.SetInt(missionName + "Complete", currentRewards);
				newRewards = currentRewards - pastRewards;
			}
		}else{
			currentRewards = 1;
			if(pastRewards < currentRewards){
				PlayerPrefs.SetInt(missionName + "Complete", currentRewards);
				newRewards = currentRewards - pastRewards;
			}
		}
		
		// A first clear always beats the 9999 default, so newRecord is also true on a first
		// completion.
		if(oldTime > missionTimer){//If the player has finished this mission faster than their last time, make the new time the personal record. Also, let the player know when they're finished that they had beat their previous record. Return newRecord a value of true to tell the player a new record has been set at the end of this mission.
			newRecord = true;
			CryptoPlayerPrefs.SetFloat(missionName + "Time", missionTimer);
		}
		
		StartCoroutine("SuccessFlow");//Begin the success flow coroutine, which will automatically return to the Overworld environment when elapsed
	}
		
	public void MissionFailed () {
		missionAudio.clip = missionFailedClip;
		missionAudio.Play();
		LevelEndSystems();
		player.GetComponent<PlayerMovement>().FreezePlayer();
		HUD.Instance.FadeOut();
		failed = true;
		StartCoroutine("FailedFlow");
	}
	public bool IsMissionFailed(){
		
		return failed;
		
	}
	
	public void ReturnToOverworld () {
		
		bool replayMode = GameData.Instance.GetReplayMode();
		if(!replayMode){
			
			string levelString = GameData.Instance.GetOverworldString();
			
			Application.LoadLevel(levelString);

		}else{
			
			Application.LoadLevel("Level_Select_Screen");

		}
	}
	
	IEnumerator Intro () {//Intro coroutine, which unfreezes the player's controls after a set amount of time
		
		yield return new WaitForSeconds (introTimer);
		
		introCompleted = true;
		player.GetComponent<PlayerMovement>().UnfreezeControls();
		
		HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_LEVELSTART"));
	}
	
	IEnumerator SuccessFlow () {//Success coroutine that goes through the star awarding, mission statistics, and end functions before unloading the Mission
		
		yield return new WaitForSeconds (2.0f);
		
		// rankAnnounced makes sure each star is shown once and in order, each one second apart.
		if(currentRewards > 0 && rankAnnounced == 0){
			rankAnnounced += 1;
			HUD.Instance.DisplayNewMissionRank(0);
			missionAudio.clip = starAwardClip;
			missionAudio.Play();
			yield return new WaitForSeconds (1.0f);
		}
			if(currentRewards > 1 && rankAnnounced == 1){
				rankAnnounced += 1;
				HUD.Instance.DisplayNewMissionRank(1);
				missionAudio.clip = starAwardClip;
				missionAudio.Play();
				yield return new WaitForSeconds (1.0f);
			}
				if(currentRewards > 2 && rankAnnounced == 2){
					rankAnnounced += 1;
					HUD.Instance.DisplayNewMissionRank(2);
					missionAudio.clip = starAwardClip;
					missionAudio.Play();
					yield return new WaitForSeconds (1.0f);
				}

		if(newRecord){
			// A first clear always sets newRecord, so it shows the unlock message instead of a new
			// best.
			if(firstCompletion){
				HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_UNLOCKED"));
			}else{
				HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_NEWBEST"));
			}
			
			missionAudio.clip = missionNoteClip;
			missionAudio.Play();
			
			yield return new WaitForSeconds (2.0f);
		}
		
			
		HUD.Instance.ClearNewMissionRank();
		
		// Star gains also count toward the world's soul total and can trigger the same 20-soul
		// achievement as memories.
		if(newRewards > 0){
			
			GameData.Instance.PlusMemory(newRewards);
			
			int worldSoulCount = CryptoPlayerPrefs.GetInt(worldNumber + "Souls", 0);
			CryptoPlayerPrefs.SetInt(worldNumber + "Souls", (worldSoulCount + newRewards));
			
			// Several stars at once can pass 20 without landing on it.
			if(worldSoulCount < 20 && worldSoulCount + newRewards >= 20){
				string worldIntString = worldNumber.Remove(0,5);
				int worldInt = int.Parse(worldIntString);
				
				GameData.Instance.AwardWorldSoulAchievement(worldInt);
			}
			
			if(newRewards > 1){
				HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_YOUGOT") + " " + newRewards + " " + LanguageManager.Instance.GetTextValue("FE_SOULS"));
			}else if(newRewards == 1){
				HUD.Instance.DisplayMissionText(LanguageManager.Instance.GetTextValue("FE_YOUGOT") + " " + newRewards + " " + LanguageManager.Instance.GetTextValue("FE_SOUL"));
			}
			
			missionAudio.clip = missionNoteClip;
			missionAudio.Play();
			
			yield return new WaitForSeconds (2.0f);
		}
			
		yield return new WaitForSeconds (1.0f);
		
		HUD.Instance.FadeOut();
		HUD.Instance.ClearMissionTimer();
		
		yield return new WaitForSeconds (2.0f);
		
		ReturnToOverworld ();
	}
	
	IEnumerator FailedFlow () {//Mission failed coroutine
		
		yield return new WaitForSeconds (failExitTimer);
		HUD.Instance.DisplayRetryScreen();
		retryDisplayed = true;
	}
	
	void Update () {
		
		if(!missionCompleted && introCompleted && !failed){
			
			if(totalMissionMemoryCount > 0){
				
					missionTimer += Time.deltaTime;
					HUD.Instance.DisplayMissionTimer(missionTimer);
				
			}
		}
		
	}
	
	/// <summary>
	/// Halts every hazard in the scene so nothing can fail the mission after it has ended.
	/// </summary>
	void LevelEndSystems () {
		
		HUD.Instance.PauseEnabled(false);
		
		GameObject[] cannons = GameObject.FindGameObjectsWithTag("cannon");
		foreach (GameObject cannon in cannons){
			cannon.GetComponent<DarknessCannon>().SetActive(false);
		}
		
		GameObject zapzones = GameObject.FindGameObjectWithTag("zapzone");
		if(zapzones != null){
		zapzones.GetComponent<ZapZone>().StopZaps();
		}
		
		if(hunterCount > 0){
		hunter.StopHunt();
		}
		
	}
}
