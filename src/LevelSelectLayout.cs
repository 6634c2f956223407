/*
 * Builds a level-select screen in two steps: a row of eight world doors, then a row of five level
 * buttons for the chosen world. Touch, or a controller with InteractPressed and BackPressed, moves
 * between them; worldLocked says whether left and right move the world or the level highlight.
 * Choosing a world refreshes the level images from saved ranks and the soul and thought counts
 * from encrypted prefs. A level loads only if it has been completed at least once.
 */
using UnityEngine;

public class LevelSelectLayout : MonoBehaviour 
{
	public UIToolkit buttonToolkit;
	public UIToolkit textToolkit;
	private UIText text;

	private UIHorizontalLayout worldList;
	private UIHorizontalLayout levelList;

	private UIButton[] worldButton;
	private UITextInstance[] worldButtonText;

	private UIButton[] levelButton;

	private UIButton backButton;

	private UITextInstance soulCountText;
	private UITextInstance thoughtCountText;
	private UITextInstance totalSoulCountText;
	private UITextInstance totalThoughtCountText;

	private UITextInstance worldNameText;

	private UIButton[] pauseButtonPrompts;

	private UIButton worldHighlight;
	private UIButton levelHighlight;

	private bool worldLocked;

	private int worldHighlightInt;
	private int levelHighlightInt;

	private int worldSelected;

	private bool joystickEngaged;

	private float UIratio = 1.0f;

	/// <summary>
	/// Each entry starts with a space because it is appended directly to the localized FE_WORLD
	/// text.
	/// </summary>
	private string[] worldName = {" 1", " 2", " 3", " 4", " 5", " 6", " 7", " 8"};
	private string[] worldString = {"M_01", "M_02", "M_03", "M_04", "M_05", "M_06", "M_07", "M_08"};
	private string[] levelString = {"_01", "_02", "_03", "_04", "_05"};
	
	void Start () 
	{
		GameData.Instance.StartFEMusic();

		worldSelected = GameData.Instance.GetWorldSelected();

		////////////
		/// TEXT ///
		////////////
		
		this.text = new UIText(this.textToolkit, "font", "font.png");

		//worldTitles
		
		worldNameText = text.addTextInstance(LanguageManager.Instance.GetTextValue("FE_WORLD") + worldName[worldSelected], 0.0f,0.0f,1.0f);
		
		// Scales the text to a quarter of the screen width. With a 1280-pixel screen and text 160
		// wide: 1280 / 160 = 8, 4 / 8 = 0.5, and the inverse 2 doubles the text to 320.
		UIratio = 1 / (4.0f / (Screen.width / worldNameText.width));
		worldNameText.localScale = new Vector3(UIratio, UIratio, 1.0f);
		
		worldNameText.alignMode = UITextAlignMode.Center;
		
		worldNameText.positionCenter();
		worldNameText.positionFromTop(0.28f);
		
		//soulCount

		string currentWorld = (worldSelected + 1).ToString();
		// Worlds are stored one-based here. worldSelected 2 reads the key world3Souls, and an
		// unsaved key counts as 0.
		int soulCount = CryptoPlayerPrefs.GetInt("world" + currentWorld + "Souls", 0);
		
		soulCountText = text.addTextInstance(soulCount + "/20 " + LanguageManager.Instance.GetTextValue("FE_SOULS"), 0.0f,0.0f,1.0f);
		
		UIratio = 1 / (6.0f / (Screen.width / soulCountText.width));
		soulCountText.localScale = new Vector3(UIratio, UIratio, 1.0f);
		
		soulCountText.positionFromLeft(0.2f, 0.15f);
		
		//thoughtCount
		
		int thoughtCount = CryptoPlayerPrefs.GetInt("world" + currentWorld + "Thoughts", 0);
		
		thoughtCountText = text.addTextInstance(thoughtCount + "/3 " + LanguageManager.Instance.GetTextValue("FE_STRAYTHOUGHTS"), 0.0f,0.0f,1.0f);
		
		// Reuses the ratio computed for the soul text, so all four count labels share one scale.
		thoughtCountText.localScale = new Vector3(UIratio, UIratio, 1.0f);
		
		thoughtCountText.positionFromLeft(0.3f, 0.15f);
		
		//totalSoulCount
		
		totalSoulCountText = text.addTextInstance(GameData.Instance.GetSoulCount().ToString() + "/160 " + LanguageManager.Instance.GetTextValue("FE_TOTAL"), 0.0f,0.0f,1.0f);
		
		totalSoulCountText.localScale = new Vector3(UIratio, UIratio, 1.0f);
		
		totalSoulCountText.alignMode = UITextAlignMode.Right;
		
		totalSoulCountText.positionFromRight(0.2f, 0.15f);
		
		//totalThoughtCount
		
		totalThoughtCountText = text.addTextInstance(GameData.Instance.GetThoughtCount().ToString() + "/24 " + LanguageManager.Instance.GetTextValue("FE_TOTAL"), 0.0f,0.0f,1.0f);
		
		totalThoughtCountText.localScale = new Vector3(UIratio, UIratio, 1.0f);
		
		totalThoughtCountText.alignMode = UITextAlignMode.Right;
		
		totalThoughtCountText.positionFromRight(0.3f, 0.15f);

		////////////////
		/// WORLD SELECT
		////////////////

		this.worldList = new UIHorizontalLayout(10);

		worldButton = new UIButton[8];
		this.worldButtonText = new UITextInstance[8];
		
		for(int i = 0; i < 8; i++)
		{
			worldButton[i] = UIButton.create(buttonToolkit, "Door.png", "Door.png", 0, 0);
			// These eight buttons are created first on buttonToolkit, so their index is 0 to 7 and
			// SelectWorld uses it directly as the world number.
			worldButton[i].onTouchUp += this.SelectWorld;
			this.worldList.addChild( worldButton[i] );
			
			string worldNum = (i + 1).ToString();

			worldButtonText[i] = text.addTextInstance(worldNum, 0.0f,0.0f,1.0f, -2);

			worldButtonText[i].alignMode = UITextAlignMode.Center;
			worldButtonText[i].parentUIObject = worldButton[i];
			worldButtonText[i].positionCenter();
		}
		
		this.worldList.matchSizeToContentSize();
		
		this.UIratio = 1 / (1.3f / (Screen.width / this.worldList.width));
		this.worldList.scale = new Vector3(UIratio, UIratio, 1.0f);
		
		// Sizes are matched again after scaling so that positionFromTop works from the scaled
		// width and height.
		this.worldList.matchSizeToContentSize();
	
		this.worldList.positionFromTop (0.05f);

		/////////////////
		/// LEVEL SELECT
		/////////////////
		
		this.levelList = new UIHorizontalLayout(10);

		levelButton = new UIButton[5];

		for(int i = 0; i < 5; i++)
		{
			// The key joins world and level codes: world 2 (index 2) and level index 1 give
			// M_03_02Complete. A missing key reads 0.
			int rank = PlayerPrefs.GetInt(worldString[worldSelected] + levelString[i] + "Complete", 0);

			levelButton[i] = UIButton.create(buttonToolkit, "lock.png", "lock.png", 0, 0);
			
			// Ranks 1 to 3 swap the lock image for a star image. Any other value leaves the lock.
			if(rank == 1)
			{
				levelButton[i].setSpriteImage("oneStars.png");
			}

			if(rank == 2)
			{
				levelButton[i].setSpriteImage("twoStars.png");
			}

			if(rank == 3)
			{
				levelButton[i].setSpriteImage("threeStars.png");
			}
			
			levelButton[i].onTouchUp += this.SelectLevel;
			this.levelList.addChild( levelButton[i] );
		}
		
		this.levelList.matchSizeToContentSize();
		
		UIratio = 1 / (2.0f / (Screen.width / this.levelList.width));
		levelList.localScale = new Vector3(UIratio, UIratio, 1.0f);
		
		this.levelList.matchSizeToContentSize();
		
		this.levelList.positionFromCenter();
		
		this.backButton = UIButton.create( this.buttonToolkit, "Retry.png", "Retry.png", 0, 0);
	
		this.UIratio = 1 / (17.0f / (Screen.width / this.backButton.width));
		this.backButton.onTouchUp += this.ReturnToMainMenu;
		this.backButton.localScale = new Vector3(UIratio, UIratio,1);
		this.backButton.hidden = true;

		///////////////////
		/// HIGHLIGHT/SELECT
		///////////////////

		worldHighlight = UIButton.create(buttonToolkit, "Highlight.png", "Highlight.png", 0, 0);
		worldHighlight.localScale = worldList.localScale;
		// Starts the highlight on the world saved in GameData, not always on the first door.
		worldHighlight.position = worldButton[worldSelected].position;
		worldHighlightInt = worldSelected;
		worldHighlight.disabled = true;

		levelHighlight = UIButton.create(buttonToolkit, "Highlight.png", "Highlight.png", 0, 0);
		levelHighlight.localScale = levelList.localScale;
		// The level highlight starts on the first level and stays hidden until InteractPressed
		// locks a world.
		levelHighlight.position = levelButton[0].position;
		levelHighlight.hidden = true;
		levelHighlight.disabled = true;

		/////////////////////
		/// PAUSE PROMPTS
		/////////////////////
		
		this.pauseButtonPrompts = new UIButton[2];
		
		this.pauseButtonPrompts[0] = UIButton.create("A-Select.png", "A-Select.png", 0, 0);
		this.pauseButtonPrompts[0].positionFromBottomLeft(0.05f, 0.05f);
		
		this.pauseButtonPrompts[1] = UIButton.create("B-Back.png", "B-Back.png", 0, 0);
		this.pauseButtonPrompts[1].positionFromBottomRight(0.05f, 0.05f);
	}

	void SelectWorld(UIButton sender)
	{
		// The world buttons' index doubles as the world number, and worldHighlightInt is kept
		// equal to it so the arrow-key steps stay in sync.
		this.worldSelected = sender.index;
		
		worldNameText.text = LanguageManager.Instance.GetTextValue("FE_WORLD") + worldName[worldSelected];
		
		worldHighlightInt = sender.index;
		worldHighlight.position = worldButton[worldHighlightInt].position;

		for(int i = 0; i < 5; i++)
		{
			int rank = PlayerPrefs.GetInt(worldString[worldSelected] + levelString[i] + "Complete", 0);
			
			if(rank == 1)
			{
				levelButton[i].setSpriteImage("oneStars.png");
			}
			
			if(rank == 2)
			{
				levelButton[i].setSpriteImage("twoStars.png");
			}
			
			if(rank == 3)
			{
				levelButton[i].setSpriteImage("threeStars.png");
			}
			
			// Unlike Start, this resets rank 0 to the lock, because the buttons may still show
			// stars from the previously viewed world. A value above 3 keeps the old image.
			if(rank == 0)
			{
				levelButton[i].setSpriteImage("lock.png");
			}
		}

		GameData.Instance.SetWorldSelected(worldSelected);
		GameData.Instance.PlayTickSFX();

		string currentWorld = (worldSelected + 1).ToString();
		int soulCount = CryptoPlayerPrefs.GetInt("world" + currentWorld + "Souls", 0);
		soulCountText.text = soulCount + "/20 " + LanguageManager.Instance.GetTextValue("FE_SOULS");

		int thoughtCount = CryptoPlayerPrefs.GetInt("world" + currentWorld + "Thoughts", 0);
		thoughtCountText.text = thoughtCount + "/3 " + LanguageManager.Instance.GetTextValue("FE_STRAYTHOUGHTS");
	}

	void SelectLevel(UIButton sender)
	{
		// The level buttons were created on buttonToolkit right after the eight world buttons, so
		// their indexes are 8 to 12; subtracting 8 gives levels 0 to 4.
		int selectedLevel = PlayerPrefs.GetInt(worldString[worldSelected] + levelString[sender.index-8] + "Complete", 0);

		// Only a level with a saved rank above 0 loads. Otherwise the press does nothing and plays
		// no sound.
		if(selectedLevel > 0)
		{
			GameData.Instance.PlayButtonForwardSFX();
			GameData.Instance.StopFEMusic();
			Application.LoadLevel(worldString[worldSelected] + levelString[sender.index-8]);
		}
	}
	
	void ReturnToMainMenu(UIButton sender)
	{
		GameData.Instance.PlayButtonBackSFX();
		Application.LoadLevel("FrontEnd");
	}

	void RightPressed()
	{
		if(!worldLocked)
		{
			// Stepping at 7 or 0 is blocked so worldHighlightInt never leaves the eight buttons.
			// SelectWorld then refreshes the name, ranks and counts.
			if(worldSelected < 7)
			{
				worldHighlightInt++;
				SelectWorld(worldButton[worldHighlightInt]);
				worldHighlight.position = worldButton[worldHighlightInt].position;
			}
		}

		if(worldLocked)
		{
			if(levelHighlightInt < 4)
			{
				levelHighlightInt++;
				levelHighlight.position = levelButton[levelHighlightInt].position;
				GameData.Instance.PlayTickSFX();
			}
		}
	}
	
	void LeftPressed()
	{
		if(!worldLocked)
		{
			if(worldSelected > 0)
			{
				worldHighlightInt--;
				SelectWorld(worldButton[worldHighlightInt]);
				worldHighlight.position = worldButton[worldHighlightInt].position;
			}
		}

		if(worldLocked)
		{
			// levelHighlightInt is not reset on unlock, so the highlight returns to the last level
			// chosen in any world.
			if(levelHighlightInt > 0)
			{
				levelHighlightInt--;
				levelHighlight.position = levelButton[levelHighlightInt].position;
				GameData.Instance.PlayTickSFX();
			}
		}
	}
	
	void InteractPressed()
	{
		// The first press commits to the current world and shows the level highlight. Later
		// presses try to load the highlighted level through SelectLevel.
		if(!worldLocked)
		{
			worldLocked = true;
			levelHighlight.hidden = false;
			GameData.Instance.PlayButtonForwardSFX();
		}
		else
		{
			SelectLevel(levelButton[levelHighlightInt]);
		}
	}
	
	void BackPressed()
	{
		// The first branch only runs unlocked, and the second only when locked: back either leaves
		// for the front end or returns from level to world choice.
		if(!worldLocked)
		{
			ReturnToMainMenu(backButton);
		}

		if(worldLocked)
		{
			worldLocked = false;
			levelHighlight.hidden = true;
			GameData.Instance.PlayButtonBackSFX();
		}
	}

	void ResetJoystick()
	{
		joystickEngaged = false;
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.JoystickButton0))
		{
			InteractPressed();
		}
		
		if(Input.GetKeyDown(KeyCode.JoystickButton1))
		{
			BackPressed();
		}

		// Either stick or d-pad past half travel counts as one left step: DVert below -0.5,
		// Vertical above 0.5, DHor below -0.5 or Horizontal above 0.5. The opposite signs in the
		// next test give a right step.
		if (Input.GetAxisRaw("DVert") < -0.5f || Input.GetAxisRaw("Vertical") > 0.5f || Input.GetAxisRaw("DHor") < -0.5f || Input.GetAxisRaw("Horizontal") > 0.5f)
		{
			if(!joystickEngaged)
			{
				joystickEngaged = true;
				LeftPressed();
				GameData.Instance.PlayTickSFX();
				// joystickEngaged blocks further steps until ResetJoystick runs 0.3 s later, so a
				// held stick repeats about three times a second instead of every frame.
				Invoke("ResetJoystick", 0.3f);
			}
		}
		
		if (Input.GetAxisRaw("DVert") > 0.5f || Input.GetAxisRaw("Vertical") < -0.5f || Input.GetAxisRaw("DHor") > 0.5f || Input.GetAxisRaw("Horizontal") < -0.5f)
		{
			if(!joystickEngaged)
			{
				joystickEngaged = true;
				RightPressed();
				GameData.Instance.PlayTickSFX();
				Invoke("ResetJoystick", 0.3f);
			}
		}
	}
}
