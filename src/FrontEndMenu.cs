/*
 * Builds and drives a title-screen menu, plus a small component that removes its own GameObject a
 * few seconds after it starts. On Start the menu fades the camera in and starts the front-end
 * music. If GameData's boot check returns false, it builds the menu at once; otherwise it waits in
 * Update for a click or key press and then builds it in LateStart. Touch handlers and gamepad
 * input in Update share the same press methods. The state kept in menuLevel, selectorPos and
 * newGamePos decides whether input moves through the main list or through the yes/no delete
 * confirmation.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Waits destroyTimer seconds after Start and then destroys the whole GameObject this component is
/// attached to.
/// </summary>
public class ExplosionCleanup : MonoBehaviour
{
	private float destroyTimer = 3.0f;

	// Use this for initialization
	void Start ()
	{
		// The coroutine is started by name, so it must match the Destroy() iterator below; an
		// instance method named Destroy hides Object.Destroy only for this zero-argument call.
		StartCoroutine("Destroy");

	}
	
	IEnumerator Destroy()
	{
		// this coroutine occurs for a destroytimer duration
		yield return new WaitForSeconds(destroyTimer);
			
		// destroy the current instance
		Destroy(gameObject);
	}
}
/// <summary>
/// Each UI element is created in LateStart, not in Start, so every field except the toolkits, text
/// and titleText stays null until LateStart has run.
/// </summary>
public class FrontEndMenu : MonoBehaviour 
{
	
	// toolkits
	public UIToolkit buttonToolkit;
	public UIToolkit textToolkit;

	// strings
	private UIText text;

	// buttons
	private UIButton[] menuButton;
	/// <summary>
	/// Entries are filled in order by buttonCount, not by the loop index, so slots 0 to 3 hold
	/// Start, Replay, Delete and Quit, and the last two slots are never set.
	/// </summary>
	private UITextInstance[] menuButtonText;
	private UIVerticalLayout mainMenu;

	// submenu
	private UIHorizontalLayout newGameConfirmLayout;
	/// <summary>
	/// Slot 0 confirms, slot 1 cancels, and slot 2 is a highlight moved onto whichever of the two
	/// is selected.
	/// </summary>
	private UIButton[] newGameConfirmButton;
	private UITextInstance[] newGameConfirmText;
	
	// prompts
	private UIButton[] pauseButtonPrompts;
	
	// demo
	private UITextInstance demoText;

	// position of layouts
	private Vector3 mainMenuPos;
	/// <summary>
	/// Captured while the confirmation layout is at its on-screen spot, before it is moved away, so
	/// that sliding in can return to this point.
	/// </summary>
	private Vector3 extraMenuPos;
	
	// assigning inputs to positions
	private UIButton selectorIcon;
	private int selectorPos = 0;
	/// <summary>
	/// 0 means the highlight is on the cancel button and 1 means it is on the confirm button.
	/// </summary>
	private int newGamePos = 0;
	
	// fading effects
	private UIButton blackScreenOverlay;
	
	// title card
	private UITextInstance titleText;
	
	// quickfixes
	private int nextUIElement = 0;
	private int buttonCount = 0;
	/// <summary>
	/// Gates all menu input in Update and keeps LateStart from running a second time, because
	/// LateStart destroys titleText and rebuilds every element.
	/// </summary>
	private bool DisplayMenu;
	
	// resolution
	private float menuRatio = 1.0f;
	
	// menu state
	private int menuLevel = 0;

	// world ranking
	private UITextInstance worldRank;
	private List<GoogleLeaderboardScore> m_LastScoresLoaded;
	private string rank;

	// joystick state
	private bool joystickEngaged = false;

	void Start ()
	{
			// Adds a full-screen fade texture and fades it from fully opaque to clear over one
			// second, so the scene opens from black.
			iTween.CameraFadeAdd();
			iTween.CameraFadeFrom(iTween.Hash("amount", 1.0f, "time", 1.0f, "easetype", "linear"));
		
			AudioListener.volume = 1.0f;
			GameData.Instance.StartFEMusic();

			text = new UIText(textToolkit, "font", "font.png");
		
		titleText =  text.addTextInstance("", 25, 25, 1.5f);
		titleText.positionFromCenter(0.3f, 0.0f); 
		
			// When the check returns false, the menu is built right away and the press-any-key
			// step is skipped; otherwise Update waits for input.
			if (!GameData.Instance.initBootCheck())
			{
					LateStart();
					DisplayMenu  = true;
			}
	}

	void LateStart()
	{   
		// Marks the boot as done through GameData, which is presumably what makes later
		// initBootCheck calls return false.
		GameData.Instance.initBootDone();
		
		// transform camera
			TitleScreenFollowCamera cam = Camera.main.GetComponent<TitleScreenFollowCamera>();
			cam.DisplayMenu();
		
		// title card
		titleText.destroy();
		
		// first-time players go straight to the tutorial
		if (PlayerPrefs.GetInt("TutorialComplete", 0) == 0 && PlayerPrefs.GetInt("TutBegin", 0) == 0)
		{
			GameData.Instance.SetReplayMode(false);
			GameData.Instance.StopFEMusic();
			Application.LoadLevel("Tutorial_ouya");
		}
		
		// worldly standing
		worldRank = text.addTextInstance("", 200, 200, 0.5f);
		worldRank.positionFromBottomLeft(0.05f, 0.1f);
		worldRank.alignMode = UITextAlignMode.Left;

		// buttons
			mainMenu = new UIVerticalLayout(10);
			
			menuButton = new UIButton[6];
			menuButtonText = new UITextInstance[6];

			// Only iterations 0, 1, 3 and 4 create a button, so buttonCount ends at 4 and
			// selectorPos can range from 0 to 3.
			for (int i = 0; i < 6; i++)
			{
				if (i == 0)	
				{
					menuButton[buttonCount] = UIButton.create(buttonToolkit, "Door.png", "Door.png", 0, 0, 1);
					menuButton[buttonCount].onTouchUp += StartButtonPressed;
					if (GameData.Instance.GetOverworldString() != "null")
						menuButtonText[buttonCount] = text.addTextInstance(LanguageManager.Instance.GetTextValue("FE_RESUME"), 0, 0, 1.0f);
					else
						menuButtonText[buttonCount] = text.addTextInstance(LanguageManager.Instance.GetTextValue("FE_RESUME"), 0, 0, 1.0f);
					menuButtonText[buttonCount].parentUIObject = menuButton[buttonCount];
					menuButtonText[buttonCount].positionFromLeft(1.2f);
					mainMenu.addChild(menuButton[buttonCount]);
						buttonCount++;
				}

				if (i == 1)	
				{
					menuButton[buttonCount] = UIButton.create(buttonToolkit, "Retry.png", "Retry.png", 0, 0, 1);
					menuButton[buttonCount].onTouchUp += LevelSelectButtonPressed;
					menuButtonText[buttonCount] = text.addTextInstance(LanguageManager.Instance.GetTextValue("FE_REPLAY"), 0, 0, 1.0f);
					menuButtonText[buttonCount].parentUIObject = menuButton[buttonCount];
					menuButtonText[buttonCount].positionFromLeft(1.2f);
					mainMenu.addChild(menuButton[buttonCount]);
						buttonCount++;
				}

				if (i == 3)	
				{
					menuButton[buttonCount] = UIButton.create(buttonToolkit, "Left.png", "Left.png", 0, 0, 1);
					menuButton[buttonCount].onTouchUp += DeleteButtonPressed;
					menuButtonText[buttonCount] = text.addTextInstance(LanguageManager.Instance.GetTextValue("FE_START"), 0, 0, 1.0f);
					menuButtonText[buttonCount].parentUIObject = menuButton[buttonCount];
					menuButtonText[buttonCount].positionFromLeft(1.2f);
					mainMenu.addChild(menuButton[buttonCount]);
					buttonCount++;
				}
				
				if (i == 4)	
				{
					menuButton[buttonCount] = UIButton.create(buttonToolkit, "Quit.png", "Quit.png", 0, 0, 1);
					menuButton[buttonCount].onTouchUp += QuitButtonPressed;
					menuButtonText[buttonCount] = text.addTextInstance(LanguageManager.Instance.GetTextValue("FE_QUIT"), 0, 0, 1.0f);
					menuButtonText[buttonCount].parentUIObject = menuButton[buttonCount];
					menuButtonText[buttonCount].positionFromLeft(1.2f);
					mainMenu.addChild(menuButton[buttonCount]);
					buttonCount++;
				}
				
			}
		
		mainMenu.matchSizeToContentSize();
		// Scales the menu so that its height plus 200 pixels fills the screen. For example, a
		// 1080-pixel screen and a 340-pixel layout give 1080 / 540 = 2.0.
		menuRatio =  Screen.height / (mainMenu.height+200);
		
		mainMenu.scale = new Vector3(menuRatio,menuRatio,1);
		// Re-measured after scaling so that positionFromCenter centres the scaled size, not the
		// unscaled one.
		mainMenu.matchSizeToContentSize();
		mainMenu.positionFromCenter(0.0f, 0.05f);

		// selection icon
		selectorIcon = UIButton.create(buttonToolkit, "Highlight.png", "Highlight.png", 0, 0, 1);
		selectorIcon.localScale = mainMenu.localScale;
		// Starts on the first button; z is zeroed so only x and y come from the button.
		selectorIcon.position = new Vector3(menuButton[selectorPos].position.x,menuButton[selectorPos].position.y,0);
		// Disabled so the highlight never takes touches meant for the button beneath it; parenting
		// it to mainMenu makes it slide along with the menu.
		selectorIcon.disabled = true;
		selectorIcon.parentUIObject = mainMenu;
		
		mainMenuPos = mainMenu.localPosition;
		
		// confirmation menu
		// parent layouts
		newGameConfirmLayout = new UIHorizontalLayout(50);
		newGameConfirmButton = new UIButton[3];
		
		// confirm button
		newGameConfirmButton[0] = UIButton.create(buttonToolkit, "Door.png", "Door.png", -100, -100);
		newGameConfirmButton[0].onTouchUp += StartNewGamePressed;
		newGameConfirmLayout.addChild(newGameConfirmButton[0]);
		
		// cancel button
		newGameConfirmButton[1] = UIButton.create(buttonToolkit, "Quit.png", "Quit.png", -100, -100);
		newGameConfirmButton[1].onTouchUp += CancelNewGamePressed;
		newGameConfirmLayout.addChild(newGameConfirmButton[1]);
		
		// selector
		newGameConfirmButton[2] = UIButton.create(buttonToolkit, "Highlight.png", "Highlight.png", -100, -100);
			
		// scale the menu
		newGameConfirmLayout.localScale = new Vector3(menuRatio,menuRatio,1);
		newGameConfirmLayout.matchSizeToContentSize();
		newGameConfirmLayout.positionFromCenter(0.2f,0.2f);
		
		//text that is above the button
		newGameConfirmText = new UITextInstance[3];
		
		newGameConfirmText[0] = text.addTextInstance("This will delete all save data.\nProceed?", 0, 0, 1.0f);
		// Works out to Screen.width / (3 × text width), so the warning spans a third of the
		// screen. For example, 1920 / 320 = 6, 3 / 6 = 0.5, and 1 / 0.5 = 2, giving a scaled width
		// of 640.
		float warningScale = 1.0f/(3.0f/(Screen.width/newGameConfirmText[0].width));
	    newGameConfirmText[0].localScale = new Vector3(warningScale, warningScale, 1);
		newGameConfirmText[0].alignMode = UITextAlignMode.Center;
		newGameConfirmText[0].positionFromCenter(0.0f, 0.2f);
		
		newGameConfirmText[1] = text.addTextInstance("Yes", 0, 0, 1.0f);
		newGameConfirmText[1].localScale = newGameConfirmText[0].localScale;
		newGameConfirmText[1].alignMode = UITextAlignMode.Center;
		newGameConfirmText[1].parentUIObject = newGameConfirmButton[0];
		// A negative offset from the top of the parent button places the label above that button.
		newGameConfirmText[1].positionFromTop(-0.4f);
		
		newGameConfirmText[2] = text.addTextInstance("No", 0, 0, 1.0f);
		newGameConfirmText[2].localScale = newGameConfirmText[0].localScale;		
		newGameConfirmText[2].alignMode = UITextAlignMode.Center;
		newGameConfirmText[2].parentUIObject = newGameConfirmButton[1];
		newGameConfirmText[2].positionFromTop(-0.4f);
		
		newGameConfirmText[0].parentUIObject = newGameConfirmLayout;
		
		newGameConfirmButton[2].disabled = true;
		
		// button prompts
		pauseButtonPrompts = new UIButton[2];
			pauseButtonPrompts[0] = UIButton.create("A-Select.png", "A-Select.png", 0, 0);
		pauseButtonPrompts[0].positionFromBottomLeft(0.05f, 0.05f);
		
		// Saved before the next positionFromCenter call pushes the layout two screen-heights off,
		// so DeleteButtonPressed can slide it back here.
		extraMenuPos = newGameConfirmLayout.localPosition;
				
		newGameConfirmButton[2].localScale = newGameConfirmLayout.localScale;
		newGameConfirmLayout.positionFromCenter(0.0f,2.0f);
		
		// The highlight starts on the cancel button, matching newGamePos 0, so a careless select
		// backs out instead of wiping data.
		newGameConfirmButton[2].position = newGameConfirmButton[1].position;
		newGameConfirmButton[2].parentUIObject = newGameConfirmLayout;

		// A tiny black sprite scaled by 1000 covers the screen. It fades from opaque to clear over
		// one second and is then hidden by HideBlackScreen.
		blackScreenOverlay = UIButton.create(buttonToolkit, "black_micro.png", "black_micro.png", 0, 0, -1);
			blackScreenOverlay.positionCenter();
		blackScreenOverlay.localScale = new Vector3(1000.0f, 1000.0f, 1000.0f);
		blackScreenOverlay.alphaTo(1.0f, 0.0f, Easing.Linear.easeIn);
		StartCoroutine("HideBlackScreen");	
	}

	IEnumerator HideBlackScreen()
	{
		// Matches the one-second alpha fade above, so the overlay is hidden only once it is
		// already invisible.
		yield return new WaitForSeconds(1.0f);
		blackScreenOverlay.hidden = true;
	}

	// start button
	void StartButtonPressed(UIButton sender)
	{
		GameData.Instance.SetReplayMode(false);
		GameData.Instance.StopFEMusic();
		GameData.Instance.PlayButtonForwardSFX();
		// GetInt returns 0 when the key is missing, so only a completed tutorial sends the player
		// to the stored overworld scene; any other value loads the tutorial.
		if (PlayerPrefs.GetInt("TutorialComplete") == 1) {
			string overworldResume = GameData.Instance.GetOverworldString();
			Application.LoadLevel(overworldResume);
			return;
		}
		Application.LoadLevel("Tutorial_ouya");
	} 
	
	// web button
	void WebButtonPressed(UIButton sender)
	{
		GameData.Instance.PlayButtonForwardSFX();
		Application.OpenURL("http://studio.example/forums/forum/soul-power-forum/");
		}	

	// delete button
	void DeleteButtonPressed(UIButton sender)
	{
		// Switches input to the confirmation submenu, then slides the main menu 2000 units left
		// and brings the confirmation layout to its saved position.
		menuLevel = 1;
		GameData.Instance.PlayButtonBackSFX();
		mainMenu.positionTo(0.3f, new Vector3(mainMenuPos.x-2000.0f, mainMenuPos.y, mainMenuPos.z), Easing.Linear.easeIn);
		newGameConfirmLayout.positionTo(0.3f, extraMenuPos, Easing.Linear.easeIn);
	
	}

	void StartNewGamePressed(UIButton sender)
	{
		// DeleteAll clears TutorialComplete along with every other key. Unless ResetAll writes it
		// back, the StartButtonPressed call below therefore loads the tutorial.
		PlayerPrefs.DeleteAll();
		GameData.Instance.ResetAll();
		StartButtonPressed(newGameConfirmButton[0]);
		
	}

	void CancelNewGamePressed(UIButton sender)
	{
		menuLevel = 0;
		GameData.Instance.PlayButtonBackSFX();
		// Slides the confirmation layout 2000 units right of its on-screen spot rather than back
		// to where it first started; DeleteButtonPressed always moves it back to extraMenuPos
		// anyway.
		newGameConfirmLayout.positionTo(0.3f, new Vector3(extraMenuPos.x+2000.0f, extraMenuPos.y, extraMenuPos.z), Easing.Linear.easeIn);
		mainMenu.positionTo(0.3f, mainMenuPos, Easing.Linear.easeIn);
	}
	
	// unlock button
	void UnlockButtonPressed(UIButton sender)
	{
		GameData.Instance.DebugMemories();
	}
	
	
	// quit button
	void QuitButtonPressed(UIButton sender)
	{
		Application.Quit();
	}

	// level select button
	void LevelSelectButtonPressed(UIButton sender)
	{
		GameData.Instance.PlayButtonForwardSFX();
		GameData.Instance.SetReplayMode(true);
		Application.LoadLevel("Level_Select_Screen");
	}
	
	
	// button controls
	void menuUp()
	{
		// On the main list, up moves toward index 0 and stops there, so there is no wrap-around.
		if (menuLevel == 0)
		{	
			if (selectorPos > 0)
			{
				selectorPos = selectorPos-1;
				
				selectorIcon.position = new Vector3(menuButton[selectorPos].position.x,menuButton[selectorPos].position.y,0);
				GameData.Instance.PlayTickSFX();
			} 
		}
		
		if (menuLevel == 1)
		{
			// In the confirmation submenu, up moves the highlight from cancel to confirm.
			if (newGamePos == 0)
			{
				newGamePos = 1;
				newGameConfirmButton[2].position = newGameConfirmButton[0].position;
				GameData.Instance.PlayTickSFX();
			}
		}
	}
	void menuDown()
	{
		if (menuLevel == 0)
		{	
			// Stops at buttonCount - 1, which is 3, the Quit button.
			if (selectorPos < buttonCount-1)
			{
				selectorPos = selectorPos+1;
				
				selectorIcon.position = new Vector3(menuButton[selectorPos].position.x,menuButton[selectorPos].position.y,0);
				GameData.Instance.PlayTickSFX();
			}
		}
		
		if (menuLevel == 1)
		{
			// Down moves the highlight from confirm back to cancel.
			if (newGamePos == 1)
			{
				newGamePos = 0;
				newGameConfirmButton[2].position = newGameConfirmButton[1].position;
				GameData.Instance.PlayTickSFX();
			}
		}
	}
	
	void menuBack()
	{
		if (menuLevel == 1)
			CancelNewGamePressed(newGameConfirmButton[1]);
	}
	
	void menuSelect()
	{
		if (menuLevel == 0)
		{	
			// These indices follow the order the buttons were added in, not the loop indices in
			// LateStart.
			if (selectorPos == 0)
				StartButtonPressed(menuButton[0]);
			
			if (selectorPos == 1)
				LevelSelectButtonPressed(menuButton[1]);
			
			if (selectorPos == 2)
				DeleteButtonPressed(menuButton[2]);
			
			if (selectorPos == 3)
				QuitButtonPressed(menuButton[3]);
			
			if (selectorPos == 4)
				WebButtonPressed(menuButton[4]);
		}
		else if (menuLevel == 1)
		{
			// Acts on whichever yes/no button the highlight sits on, which is set by menuUp and
			// menuDown.
			if (newGamePos == 0)
				CancelNewGamePressed(newGameConfirmButton[1]);
			
			if (newGamePos == 1)
				StartNewGamePressed(newGameConfirmButton[0]);
		}
	
	}

	// OUYA joystick inputs
	void ResetJoystick()
	{
		joystickEngaged = false;
	}

	// Update is called once per frame
	void Update ()
	{
		if (DisplayMenu)
		{
			// Gamepad button 0 selects and button 1 backs out; back does something only inside the
			// confirmation submenu.
			if (Input.GetKeyDown(KeyCode.JoystickButton0))
				menuSelect();

			if (Input.GetKeyDown(KeyCode.JoystickButton1))
				menuBack();

			// Any of the four axes past 0.5 in the "up" direction counts as up, so horizontal
			// movement also steps through the vertical list.
			if( Input.GetAxisRaw("DVert") < -0.5f || Input.GetAxisRaw("Vertical") > 0.5f || Input.GetAxisRaw("DHor") < -0.5f || Input.GetAxisRaw("Horizontal") > 0.5f)
			{
				if(!joystickEngaged)
				{ 
					joystickEngaged = true;
					menuUp();
					GameData.Instance.PlayTickSFX();
					// joystickEngaged blocks further steps until ResetJoystick runs 0.3 seconds
					// later. Holding the stick therefore repeats about three times a second rather
					// than every frame.
					Invoke("ResetJoystick", 0.3f);
				}
			}
		
			if( Input.GetAxisRaw("DVert") > 0.5f || Input.GetAxisRaw("Vertical") < -0.5f || Input.GetAxisRaw("DHor") > 0.5f || Input.GetAxisRaw("Horizontal") < -0.5f)
			{
				if(!joystickEngaged)
				{ 
					joystickEngaged = true;
					menuDown();
					GameData.Instance.PlayTickSFX();
					Invoke("ResetJoystick", 0.3f);
				}
			}
		}

		// Before the menu exists, any mouse click or key press builds it once; DisplayMenu then
		// stays true and this branch never runs again.
		if (!DisplayMenu)
			if (Input.GetMouseButtonDown(0) || Input.anyKeyDown)
			{
				GameData.Instance.PlayTitleSFX();
				LateStart();
				DisplayMenu  = true;
			}
	}
}
