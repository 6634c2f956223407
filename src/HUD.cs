/*
 * Draws the level's overlay with UIToolkit and routes touch and joystick presses to NPCs, portals,
 * soul search and the retry screen. Start builds every widget hidden; other scripts then show or
 * clear them through the public Display, Clear and interact calls. Prompts remember the
 * world-space empty they belong to, so Update can re-place them on screen each frame and send
 * presses on. SetMissionActive must run before any mission timer, count or record call, since
 * those texts exist only after it. Pause freezes time and blocks every press path.
 */
using UnityEngine;

/// <summary>
/// The level's screen: mission texts, timer, count and stars, the NPC and portal prompts, dialog,
/// pause, the retry screen after a failure and the soul-search button.
/// </summary>
public class HUD : MonoBehaviour{

	private static HUD instance;
	
	public UIToolkit buttonToolkit;
	public UIToolkit textToolkit;
	
	public GameObject soulSearchPrefab;//The level's spirit: tagged SoulSearch, with a SoulSearchController
	
	private UIText text;
	private UITextInstance missionText, comboText, dialogText, pauseText, portalTitleText, portalReqText;
	private UITextInstance timerText, memoryCountText, recordText;
	
	private UIButton[] rankStars;
	private UIButton characterButton, portalButton, portalStars, lockButton, soulSearchButton, retryButton, backButton;
	/// <summary>
	/// Indexed by stars minus one.
	/// </summary>
	private string[] starSprites = {"oneStars.png", "twoStars.png", "threeStars.png"};
	
	private GameObject characterObject, characterEmpty, portalObject, portalEmpty, lockEmpty;
	
	/// <summary>
	/// flying starts true, so the soul-search button stays hidden until the player reports landing.
	/// </summary>
	private bool pauseAllowed = true, paused, flying = true, soulSearchAllowed = true, soulSearching, retryDisplayed;
	
	/// <summary>
	/// Found in the scene but never created or kept across loads, so it is null in a scene without
	/// a HUD.
	/// </summary>
	public static HUD Instance {
		get {
			if ( instance == null ) {
				instance = FindObjectOfType(typeof( HUD )) as HUD;
			}
			
			return instance;
		}
	}
	
	void Start () {//Build what every level shows, hidden until it is needed
		
		// Every text instance below is drawn from this one font, so it must exist first.
		text = new UIText(textToolkit, "font", "font.png");
		
		missionText = CenteredText(1.5f, 0.0f);
		comboText = CenteredText(1.0f, 0.1f);
		dialogText = CenteredText(1.0f, 0.3f);
		pauseText = CenteredText(1.5f, -0.2f);
		pauseText.text = "Paused";
		pauseText.hidden = true;
		
		// Three stars side by side above the middle of the screen.
		rankStars = new UIButton[3];
		for(int i = 0; i < 3; i++){
			rankStars[i] = HiddenButton("oneStars.png");
			// With a 1280-wide screen and star width w, the stars start at 640 - 1.5w, 640 - 0.5w
			// and 640 + 0.5w, a row of three centred on the middle.
			rankStars[i].position = new Vector3(Screen.width / 2 + (i - 1.5f) * rankStars[i].width, Screen.height * 0.25f, 0);
		}
		
		characterButton = HiddenButton("A-Select.png");
		characterButton.onTouchUp += CharacterPressed;
		
		portalButton = HiddenButton("A-Select.png");
		portalButton.onTouchUp += PortalPressed;
		portalStars = HiddenButton("oneStars.png");
		// The star badge is display only, so it takes no touches; the lock below is the same.
		portalStars.disabled = true;
		portalTitleText = text.addTextInstance("", 0, 0, 1.0f);
		portalTitleText.alignMode = UITextAlignMode.Center;
		portalTitleText.parentUIObject = portalButton;
		portalTitleText.positionFromTop(-0.4f);//Above its button
		portalTitleText.hidden = true;
		
		lockButton = HiddenButton("lock.png");
		lockButton.disabled = true;
		portalReqText = text.addTextInstance("", 0, 0, 1.0f);
		portalReqText.alignMode = UITextAlignMode.Center;
		portalReqText.parentUIObject = lockButton;
		portalReqText.positionFromTop(-0.4f);
		portalReqText.hidden = true;
		
		soulSearchButton = HiddenButton("SoulSearch.png");
		soulSearchButton.positionFromBottomRight(0.05f, 0.05f);
		soulSearchButton.onTouchUp += SoulSearchPressed;
		
		// The retry screen's pair, side by side in the middle.
		retryButton = HiddenButton("Retry.png");
		// Retry covers centre - 1.5w to - 0.5w and Quit covers + 0.5w to + 1.5w, one button width
		// apart, across the middle.
		retryButton.position = new Vector3(Screen.width / 2 - retryButton.width * 1.5f, Screen.height / 2, 0);
		retryButton.onTouchUp += RetryPressed;
		backButton = HiddenButton("Quit.png");
		backButton.position = new Vector3(Screen.width / 2 + backButton.width * 0.5f, Screen.height / 2, 0);
		backButton.onTouchUp += BackPressed;
	}
	
	UITextInstance CenteredText(float scale, float fromCenter){
		
		UITextInstance line = text.addTextInstance("", 0, 0, scale);
		line.alignMode = UITextAlignMode.Center;
		line.positionFromCenter(fromCenter, 0.0f);
		return line;
	}
	
	UIButton HiddenButton(string sprite){
		
		// The same sprite is used for the up and down states.
		UIButton button = UIButton.create(buttonToolkit, sprite, sprite, 0, 0);
		button.hidden = true;
		return button;
	}
	
	//////////////
	/// MISSION
	//////////////
	
	public void SetMissionActive(){//Only missions show a timer, the memory count and the personal record
		
		timerText = text.addTextInstance("", 0, 0, 1.0f);
		timerText.alignMode = UITextAlignMode.Left;
		timerText.positionFromLeft(0.05f, 0.05f);
		
		recordText = text.addTextInstance("", 0, 0, 0.7f);
		recordText.alignMode = UITextAlignMode.Left;
		recordText.positionFromLeft(0.12f, 0.05f);
		
		memoryCountText = text.addTextInstance("", 0, 0, 1.0f);
		memoryCountText.alignMode = UITextAlignMode.Right;
		memoryCountText.positionFromRight(0.05f, 0.05f);
	}
	
	public void DisplayMissionText(string line){//Shown for 3 s across the middle, or until the next line
		
		missionText.text = line;
		CancelInvoke("ClearMissionText");
		// Cancelling first gives each new line its full 3 s: lines at t = 0 and t = 2 are cleared
		// at t = 5, not t = 3.
		Invoke("ClearMissionText", 3.0f);
	}
	
	void ClearMissionText(){
		
		missionText.text = "";
	}
	
	public void DisplayMissionTimer(float time){
		
		// One decimal: 12.345 shows as "12.3".
		timerText.text = time.ToString("F1");
		timerText.hidden = false;
	}
	
	public void ClearMissionTimer(){
		
		timerText.hidden = true;
	}
	
	public void DisplayMissionMemoryCount(int count, int total){
		
		// E.g. "2/3".
		memoryCountText.text = count + "/" + total;
		memoryCountText.hidden = false;
	}
	
	public void ClearMissionMemoryCount(){
		
		memoryCountText.hidden = true;
	}
	
	public void DisplayMissionPersonalRecord(string record){
		
		recordText.text = record;
	}
	
	public void DisplayComboScore(int combo){//Shown for 2 s
		
		comboText.text = "Combo x" + combo;
		CancelInvoke("ClearComboScore");
		Invoke("ClearComboScore", 2.0f);
	}
	
	void ClearComboScore(){
		
		comboText.text = "";
	}
	
	public void DisplayNewMissionRank(int star){
		
		// star must be 0 to 2, an index into the three rank stars.
		rankStars[star].hidden = false;
	}
	
	public void ClearNewMissionRank(){
		
		foreach(UIButton star in rankStars){
			star.hidden = true;
		}
	}
	
	public void FadeOut(){
		
		iTween.CameraFadeAdd();
		// Adds the camera fade layer, then takes it to full cover over 1 s.
		iTween.CameraFadeTo(iTween.Hash("amount", 1.0f, "time", 1.0f));
	}
	
	public void DisplayRetryScreen(){//After a failure: retry reloads the level, back leaves it
		
		retryButton.hidden = false;
		backButton.hidden = false;
		retryDisplayed = true;
	}
	
	void RetryPressed(UIButton sender){
		
		// The flag lets each button act once, and only while the retry screen is up; Retry reloads
		// the current level by name.
		if(retryDisplayed){
			retryDisplayed = false;
			Application.LoadLevel(Application.loadedLevelName);
		}
	}
	
	void BackPressed(UIButton sender){
		
		if(retryDisplayed){
			retryDisplayed = false;
			MissionManager.Instance.ReturnToOverworld();
		}
	}
	
	public void PauseEnabled(bool on){//A mission's end turns pausing off
		
		pauseAllowed = on;
		if(!on && paused){
			Pause(false);
		}
	}
	
	void Pause(bool on){
		
		paused = on;
		// Invoke runs on scaled time, so pending text clears wait while paused.
		Time.timeScale = on ? 0.0f : 1.0f;
		pauseText.hidden = !on;
	}
	
	//////////////
	/// PROMPTS
	//////////////
	
	public void interactCharacterButton(GameObject buttonEmpty, GameObject character, string type){
		
		// The empty is kept so Update can move the button as the camera moves.
		characterEmpty = buttonEmpty;
		characterObject = character;
		characterButton.hidden = false;
		PlaceOn(characterButton, characterEmpty);
	}
	
	public void interactCharacterButtonClear(){
		
		characterObject = null;
		characterButton.hidden = true;
	}
	
	public void interactPortalButton(GameObject buttonEmpty, GameObject portal, int completion, string title){
		
		portalEmpty = buttonEmpty;
		portalObject = portal;
		portalButton.hidden = false;
		portalTitleText.text = title;
		portalTitleText.hidden = false;
		
		// Stars only for a portal already completed.
		if(completion > 0){
			// Clamped so any completion above 3 still shows three stars: 5 gives "threeStars.png",
			// 1 gives "oneStars.png".
			portalStars.setSpriteImage(starSprites[Mathf.Clamp(completion, 1, 3) - 1]);
		}
		portalStars.hidden = completion <= 0;
		PlacePortal();
	}
	
	public void DisplayPortalReq(int memoryReq, GameObject buttonEmpty){//The lock and the memories needed
		
		lockEmpty = buttonEmpty;
		lockButton.hidden = false;
		portalReqText.text = memoryReq.ToString();
		portalReqText.hidden = false;
		PlaceOn(lockButton, lockEmpty);
	}
	
	public void interactPortalButtonClear(){//Takes away the portal's prompt and its requirement
		
		portalObject = null;
		// Clearing lockEmpty stops Update from re-placing the lock.
		lockEmpty = null;
		portalButton.hidden = true;
		portalStars.hidden = true;
		portalTitleText.hidden = true;
		lockButton.hidden = true;
		portalReqText.hidden = true;
	}
	
	public void DisplayDialog(string line){
		
		dialogText.text = line;
	}
	
	public void ClearDialog(){
		
		dialogText.text = "";
	}
	
	void PlaceOn(UIButton button, GameObject empty){//Stand a button where the empty is on screen
		
		Vector3 point = Camera.main.WorldToScreenPoint(empty.transform.position);
		// Screen points count y up from the bottom, but this toolkit counts down from the top,
		// hence the flip. On a 720-high screen, a point at (400, 500) with a 64-wide button gives
		// (368, 220).
		button.position = new Vector3(point.x - button.width / 2, Screen.height - point.y, 0);
	}
	
	void PlacePortal(){//Button on the portal, its stars just below
		
		PlaceOn(portalButton, portalEmpty);
		Vector3 buttonPos = portalButton.position;
		// Stars are centred under the button, and one button width (not height) lower: with a
		// 64-wide button and 48-wide stars, that is x + 8 and y + 64.
		portalStars.position = new Vector3(buttonPos.x + (portalButton.width - portalStars.width) / 2, buttonPos.y + portalButton.width, 0);
	}
	
	void CharacterPressed(UIButton sender){
		
		if(characterObject != null && !paused){
			characterObject.GetComponent<NPCInteraction>().Interact();
		}
	}
	
	void PortalPressed(UIButton sender){
		
		if(portalObject != null && !paused){
			// Read before the clear below, which nulls portalObject.
			PortalInteraction portal = portalObject.GetComponent<PortalInteraction>();
			interactPortalButtonClear();//Entered once only
			portal.Interact();
		}
	}
	
	//////////////
	/// SOUL SEARCH
	//////////////
	
	public void SetFlyingStatus(bool flying){
		
		this.flying = flying;
	}
	
	public void EnableSoulSearchButton(bool on){
		
		soulSearchAllowed = on;
	}
	
	public void SoulSearchComplete(){//The spirit is back; the search is offered again
		
		soulSearching = false;
	}
	
	bool SoulSearchOffered(){
		
		// The button shows only when all four hold.
		return soulSearchAllowed && !flying && !soulSearching && !paused;
	}
	
	void SoulSearchPressed(UIButton sender){//Send the spirit out from the landed player
		
		if(SoulSearchOffered()){
			// Stays true until SoulSearchComplete; the button hides now rather than on the next
			// Update.
			soulSearching = true;
			soulSearchButton.hidden = true;
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			Instantiate(soulSearchPrefab, player.transform.position, Quaternion.identity);
		}
	}
	
	void Update () {
		
		// Read here, as Update still runs while Time.timeScale is 0.
		if(pauseAllowed && Input.GetKeyDown(KeyCode.JoystickButton3)){
			Pause(!paused);
		}
		
		// While paused, no prompt moves and no joystick press acts; the touch handlers check
		// paused themselves.
		if(paused){
			return;
		}
		
		soulSearchButton.hidden = !SoulSearchOffered();
		
		// Prompts follow their empties as the camera moves.
		if(characterObject != null){
			PlaceOn(characterButton, characterEmpty);
		}
		if(portalObject != null){
			PlacePortal();
		}
		if(lockEmpty != null){
			PlaceOn(lockButton, lockEmpty);
		}
		
		// One press, in priority order: the retry screen, then a character, then a portal.
		if(Input.GetKeyDown(KeyCode.JoystickButton0)){
			if(retryDisplayed){
				RetryPressed(retryButton);
			}else if(characterObject != null){
				CharacterPressed(characterButton);
			}else if(portalObject != null){
				PortalPressed(portalButton);
			}
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton1)){
			// BackPressed acts only while the retry screen is up.
			BackPressed(backButton);
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton2)){
			// Goes through the same checks as a touch of the button.
			SoulSearchPressed(soulSearchButton);
		}
	}
}
