/*
 * Fills a scrolling, centred column with forty level buttons grouped into eight worlds of five,
 * each group headed by a world label. A level's saved rank picks its button images, but every
 * button loads its level when released. SelectLevel finds the scene by the button's toolkit index.
 */
using UnityEngine;

public class LevelSelectScreen : MonoBehaviour 
{
	public UIToolkit buttonToolkit;
	public UIToolkit textToolkit;

	private UIText text;

	private UIScrollableVerticalLayout scrollList;
	private UIButton[] levelButton;
	
	private UIVerticalLayout[] worldList;
	private UIButton[] rank;
	private UITextInstance[] worldNameText = new UITextInstance[8];
	private UIButton voidButton;

	private int worldCount = 1;

	private string[] worldName = {"World 1", "World 2", "World 3", "World 4", "World 5", "World 6", "World 7", "World 8" };
	private UISpacer[] worldSpacer = new UISpacer[8];
	private string[] levelName = {"M_01_01", "M_01_02", "M_01_03", "M_01_04", "M_01_05", 
		"M_02_01", "M_02_02", "M_02_03", "M_02_04", "M_02_05", 
		"M_03_01", "M_03_02", "M_03_03", "M_03_04", "M_03_05", 
		"M_04_01", "M_04_02", "M_04_03", "M_04_04", "M_04_05", 
		"M_05_01", "M_05_02", "M_05_03", "M_05_04", "M_05_05", 
		"M_06_01", "M_06_02", "M_06_03", "M_06_04", "M_06_05", 
		"M_07_01", "M_07_02", "M_07_03", "M_07_04", "M_07_05", 
		"M_08_01", "M_08_02", "M_08_03", "M_08_04", "M_08_05"};

	// Use this for initialization
	void Start () 
	{
		AudioListener.volume = 1.0f;

		GameData.Instance.StartFEMusic();

		this.text = new UIText(this.textToolkit, "font", "font.png");

		///////////////////
		/// LEVEL SELECT
		///////////////////

		this.scrollList = new UIScrollableVerticalLayout(10);

		this.scrollList.beginUpdates();

		float layoutHeight = Screen.height;

		// The column is scaleFactor times 400 wide and as tall as the screen. With a 1280 screen
		// and width 400, the left edge sits at (1280 - 400) / 2 = 440.
		this.scrollList.edgeInsets = new UIEdgeInsets(20,75,50,75);

		float layoutWidth = UI.scaleFactor*400.0f;

		this.scrollList.setSize( layoutWidth, layoutHeight );
		this.scrollList.position = new Vector3( ( Screen.width - layoutWidth ) / 2.0f, 0.0f, 0.0f );

		// voidButton is created first on the toolkit, so button i has index i + 1, which
		// SelectLevel maps back to levelName[i]; the 40 buttons must match the 40 names in order.
		this.levelButton = new UIButton[40];

		// instantiate level select buttons
		for(int i=0; i < this.levelButton.Length; i++)
		{
			// The hidden, enlarged voidButton only carries the World 1 label above the first
			// group. Level button 0 is added after it, at the end of this pass.
			if(i == 0)
			{
				voidButton = UIButton.create(buttonToolkit, "black_micro.png", "black_micro.png", 0, 0, 5);
				this.voidButton.localScale = new Vector3(30, 30, 30);
				this.voidButton.hidden = true;
				
				scrollList.addChild( voidButton );
				
				worldNameText[worldCount] = text.addTextInstance(worldName[0], 0.0f, 0.0f);
				worldNameText[worldCount].parentUIObject = voidButton;
			}

			int rank = PlayerPrefs.GetInt(this.levelName[i] + "Complete", 0);

			// A saved rank above 0 marks a completed level, which gets different images. It does
			// not lock anything.
			if(rank > 0)
			{
				this.levelButton[i] = UIButton.create(this.buttonToolkit, "Right.png", "Retry.png", 0, 0);
			}
			else
			{
				this.levelButton[i] = UIButton.create(this.buttonToolkit, "Quit.png", "SoulSearch.png", 0, 0);
			}

			this.levelButton[i].onTouchUp += this.SelectLevel;

			if(i > 0)
			{
				scrollList.addChild( this.levelButton[i] );
			}

			// A spacer labelled with the next world follows every fifth button. At i = 9,
			// worldCount is 2, so the spacer reads World 3. Once worldCount reaches 8, no spacer
			// follows level 40.
			if((i + 1) % 5 == 0 && worldCount < 8)
			{
				worldSpacer[worldCount] = new UISpacer(50, 50);

				scrollList.addChild(worldSpacer[worldCount]);

				worldNameText[worldCount] = text.addTextInstance(worldName[worldCount], 0.0f, 0.0f);
				worldNameText[worldCount].parentUIObject = worldSpacer[worldCount];

				worldCount++;
			}

			if(i == 0)
			{
				scrollList.addChild( this.levelButton[i] );
			}
		}

		this.scrollList.endUpdates();

		this.scrollList.endUpdates();
	}

	void SelectLevel(UIButton sender)
	{
		GameData.Instance.StopFEMusic();
		GameData.Instance.PlayButtonForwardSFX();

		Application.LoadLevel(this.levelName[sender.index - 1]);
	}
}
