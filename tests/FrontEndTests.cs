/*
 * Drives the front-end scenes with scripted input and checks what the screen shows, which level is
 * loaded and what the saves hold. Each test seeds PlayerPrefs and enters a scene with Load, Enter
 * or Menu. It then feeds commands such as wait, press, click and axis through Run and reads the
 * shown UI text. The private helpers parse that text: At takes a line's rectangle from the
 * bracketed numbers after it, and Sprites lists the button sprites in order. Tap clicks the centre
 * of a button, and Pad pushes an axis long enough to clear the menus' repeat delay.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The intro, the title card and menu, the level pickers, the title character and the saves.
/// </summary>
public class FrontEndTests : Play
{
	[Fact]
	public void IntroGrowsTheLogoFadesAndLoadsFrontEndAfterFourSeconds()
	{
		Load("Intro");
		GameObject logo = Find<IntroFlow>().logo;
		Run("wait 2");
		// Two seconds in, the logo's x scale is about 1.1 and no fade has begun.
		Assert.InRange(logo.transform.localScale.x, 1.09f, 1.11f);
		Assert.Equal(0, iTween.cameraFadeAmount);
		Run("wait 1.5");
		// At 3.5 s the fade is about halfway and Intro is still loaded. By 4.1 s FrontEnd has
		// replaced it, so the switch falls between the two.
		Assert.InRange(iTween.cameraFadeAmount, 0.4f, 0.6f);
		Assert.Equal("Intro", Application.loadedLevelName);
		Run("wait 0.6");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}

	[Fact]
	public void TitleCardBuildsTheMenuOnAnyKeyOrClickOncePerRun()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		Enter("FrontEnd");
		Run("wait 1");
		Assert.DoesNotContain("Resume", Shown());
		// A click and a pad button both count as the key that passes the card. The single Resume
		// shows that the menu was built once for the two inputs.
		Run("click 10 10", "press JoystickButton3", "wait 1");
		Assert.Single(Regex.Matches(Shown(), "Resume"));
		// Passing the card also moves the main camera to an x between 6 and 8.
		Assert.InRange(Camera.main.transform.position.x, 6, 8);
		Enter("Level_Select_Screen");
		// Coming back to FrontEnd in the same run shows the menu with no key pressed, still with
		// one Resume.
		Enter("FrontEnd");
		Assert.Single(Regex.Matches(Shown(), "Resume"));
	}

	[Fact]
	public void MainMenuResumesReplaysStartsNewGamesAndQuitsByPadAndTouch()
	{
		// a first-time player skips the menu
		Menu();
		Assert.Equal("Tutorial_ouya", Application.loadedLevelName);
		PlayerPrefs.SetInt("TutBegin", 1);
		Menu();
		// Once TutBegin is set the menu shows, but its Door.png button still leads to the tutorial
		// until TutorialComplete is saved.
		Click("Door.png");
		Assert.Equal("Tutorial_ouya", Application.loadedLevelName);
		PlayerPrefs.SetInt("TutorialComplete", 1);
		Menu();
		Click("Door.png");
		Assert.Equal("Overworld", Application.loadedLevelName);
		Menu();
		Pad("DVert", 1);
		// stick down, then stick left, which the menu reads as up
		Pad("Vertical", -1);
		// Equal rectangles mean the highlight sprite sits exactly over the Left.png button.
		Assert.Equal(At("button Left.png"), At("button Highlight.png"));
		Pad("Horizontal", 1);
		// Horizontal +1 moves the highlight to Retry.png, and JoystickButton0 there opens
		// Level_Select_Screen.
		Assert.Equal(At("button Retry.png"), At("button Highlight.png"));
		Run("press JoystickButton0");
		Assert.Equal("Level_Select_Screen", Application.loadedLevelName);
		Menu();
		Click("Left.png");
		Run("wait 0.4");
		// These tests count a line whose x lies within 0 to 1280 as on screen. The confirm panel
		// gets there within the 0.4 s wait.
		Assert.InRange(At("text \"This will delete")[0], 0, 1280);
		Menu();
		Click("Quit.png");
		// Quit loads no level; the engine's Quitting flag records the request.
		Assert.True(Engine.Quitting);
	}

	[Fact]
	public void LevelSelectShowsCountsAndStarsAndPicksWorldsAndLevelsByPadAndTouch()
	{
		PlayerPrefs.SetInt("crypto_world1Souls", 4);
		PlayerPrefs.SetInt("crypto_world1Thoughts", 2);
		PlayerPrefs.SetInt("crypto_world2Thoughts", 1);
		PlayerPrefs.SetInt("memoryCount", 9);
		PlayerPrefs.SetInt("M_01_02Complete", 2);
		Enter("Level_Select_Screen");
		// The counts come straight from the saves. World 1 shows 4 of 20 souls and 2 of 3
		// thoughts, and memoryCount gives 9 of 160. The 3 of 24 thoughts are 2 in World 1 plus 1
		// in World 2.
		Has("World 1", "4/20 Souls", "2/3 Stray Thoughts", "9/160 Total", "3/24 Total");
		// Each level button shows its saved stars, and a level with none shows the lock. Only
		// M_01_02, saved with 2, shows twoStars.
		Assert.Contains("lock.png twoStars.png lock.png lock.png lock.png", Sprites());
		Pad("DHor", 1);
		Has("World 2", "0/20 Souls", "1/3 Stray Thoughts");
		// The stick's Horizontal +1 moves back to World 1, the opposite way to DHor +1.
		Pad("Horizontal", 1);
		Has("World 1", "4/20 Souls");
		// JoystickButton0 steps into World 1's levels, where DHor moves along the levels and the
		// world stays. The second press loads the second level, M_01_02.
		Run("press JoystickButton0");
		Pad("DHor", 1);
		Has("World 1");
		Run("press JoystickButton0");
		Assert.Equal("M_01_02", Application.loadedLevelName);
		Enter("Level_Select_Screen");
		// JoystickButton1 steps back out of the levels, so DHor changes world again, and a second
		// JoystickButton1 leaves for FrontEnd.
		Run("press JoystickButton0", "press JoystickButton1");
		Pad("DHor", 1);
		Has("World 2");
		Run("press JoystickButton1");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Enter("Level_Select_Screen");
		// By touch, the Door.png buttons pick worlds in their order: the third gives World 3 and
		// the first World 1, whose twoStars button loads M_01_02.
		Tap("Door.png", 2);
		Has("World 3");
		Tap("Door.png", 0);
		Click("twoStars.png");
		Assert.Equal("M_01_02", Application.loadedLevelName);
	}

	[Fact]
	public void LevelListShowsFortyLevelsUnderWorldTitlesAndATapLoadsOne()
	{
		PlayerPrefs.SetInt("M_02_02Complete", 1);
		Enter("Level_List");
		string[] sprites = Sprites().Split(' ');
		// The forty buttons are eight worlds of five. M_02_02, the seventh level, sits at index 6
		// and is the only one showing Right.png; the other 39 show Quit.png.
		Assert.Equal(40, sprites.Length);
		Assert.Equal(6, Array.IndexOf(sprites, "Right.png"));
		Assert.Equal(39, sprites.Count(s => s == "Quit.png"));
		for (int w = 1; w <= 8; w++)
			Assert.InRange(At("text \"World " + w + "\"")[1], w == 1 ? 0 : At("button", 5 * w - 6)[1], At("button", 5 * w - 5)[1]);
		Click("Right.png");
		Assert.Equal("M_02_02", Application.loadedLevelName);
	}

	[Fact]
	public void TitleCharacterMovesWithTheStickTheTitleTrailsAndStoryMemoriesFollow()
	{
		PlayerPrefs.SetInt("StoryTunnel_1Complete", 1);
		PlayerPrefs.SetInt("StoryTunnel_10Complete", 1);
		Load("FrontEnd");
		PlayerInactive character = Find<PlayerInactive>();
		Transform title = character.titleObject.transform;
		// Holding both axes for 2 s brings the character to about (10, 10). The title trails
		// behind, more than 7.5 below it.
		Run("axis Horizontal 1", "axis Vertical 1", "wait 2");
		Vector3 p = character.transform.position;
		Assert.InRange(p.x, 9.5f, 10.5f);
		Assert.InRange(p.y, 9.5f, 10.5f);
		Assert.True(title.position.y < p.y - 7.5f);
		// After 3 s at rest the title settles 7 to 7.5 above the character and within 0.5 of it in
		// x.
		Run("axis Horizontal 0", "axis Vertical 0", "wait 3");
		p = character.transform.position;
		Assert.InRange(title.position.y - p.y, 7, 7.5f);
		Assert.InRange(title.position.x - p.x, -0.5f, 0.5f);
		// With tunnels 1 and 10 complete, the first two memories stay 0.4 to 1 from the character,
		// while the third stays at (3, -4).
		for (int i = 0; i < 2; i++)
			Assert.InRange(Vector3.Distance(character.memories[i].transform.position, p), 0.4f, 1);
		Assert.Equal(3, character.memories[2].transform.position.x);
		Assert.Equal(-4, character.memories[2].transform.position.y);
	}

	[Fact]
	public void GameDataKeepsWorldSpawnPointReplayModeAndTheFrontEndMusic()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		PlayerPrefs.SetInt("spawnPoint", 1);
		PlayerPrefs.SetInt("M_02_01Complete", 1);
		Menu();
		// The music source sits on the GameData object, so the same source is checked across level
		// loads.
		AudioSource music = Find<GameData>().GetComponent<AudioSource>();
		Run("wait 1");
		Click("Retry.png");
		Run("wait 0.5");
		Assert.True(music.isPlaying);
		// time since its last Play: not restarted on entering level select
		Assert.True(Get<float>(music, "played") > 1.5f);
		Pad("DHor", 1);
		// One DHor push saves worldSelected 1, the second world counting from 0.
		Assert.Equal(1, PlayerPrefs.GetInt("worldSelected"));
		// The first press enters World 2's levels and the second loads its first level, M_02_01,
		// where the front-end music stops.
		Run("press JoystickButton0", "press JoystickButton0");
		Assert.Equal("M_02_01", Application.loadedLevelName);
		Assert.False(music.isPlaying);
		Run("wait 0.1");
		// ReturnToOverworld, from a level entered through level select, comes back to
		// Level_Select_Screen with World 2 still picked.
		Find<MissionManager>().ReturnToOverworld();
		Run("wait 0.1");
		Assert.Equal("Level_Select_Screen", Application.loadedLevelName);
		Has("World 2");
		Menu();
		Click("Door.png");
		Run("wait 0.1");
		Assert.Equal("Overworld", Application.loadedLevelName);
		// Saved spawn point 1 puts the overworld player at x 28, compared to one decimal place.
		Assert.Equal(28, Tagged("Player").transform.position.x, 1);
	}

	[Fact]
	public void ConfirmPanelYesErasesSavesAndStartsTheTutorialNoAndBackLeaveThem()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		Menu();
		Click("Left.png");
		Run("wait 0.4");
		// Left.png opens the confirm panel, which brings Yes on screen and moves the main menu's
		// Resume off to the left.
		Assert.InRange(At("text \"Yes\"")[0], 0, 1280);
		Assert.True(At("text \"Resume\"")[0] < 0);
		// JoystickButton1 closes the panel and brings the main menu back.
		Run("press JoystickButton1", "wait 0.4");
		Assert.True(At("text \"Yes\"")[0] > 1280);
		Assert.InRange(At("text \"Resume\"")[0], 0, 1280);
		Pad("DVert", 1);
		Pad("DVert", 1);
		// After two pushes down, JoystickButton0 opens the panel again.
		Run("press JoystickButton0", "wait 0.4");
		Assert.InRange(At("text \"Yes\"")[0], 0, 1280);
		// the panel's No, the main menu's Quit being off-screen left
		Tap("Quit.png", 1);
		Run("wait 0.4");
		Assert.True(At("text \"Yes\"")[0] > 1280);
		// No keeps both the saves and the level.
		Assert.Equal("FrontEnd", Application.loadedLevelName);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
		// JoystickButton0 reopens the panel and a DVert push of -1 moves to Yes. Yes deletes the
		// TutorialComplete key, so GetInt returns the default -1, and then loads the tutorial.
		Run("press JoystickButton0", "wait 0.4");
		Pad("DVert", -1);
		Run("press JoystickButton0");
		Assert.Equal(-1, PlayerPrefs.GetInt("TutorialComplete", -1));
		Assert.Equal("Tutorial_ouya", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectEntersNoLevelWithoutAStarAndLocksThemAgainOnAnotherWorld()
	{
		PlayerPrefs.SetInt("M_01_01Complete", 3);
		PlayerPrefs.SetInt("M_01_03Complete", 1);
		Enter("Level_Select_Screen");
		Run("press JoystickButton0");
		Pad("DHor", 1);
		Run("press JoystickButton0");
		// The second level of World 1 has no star, so clicking its lock enters nothing and the
		// screen stays.
		Click("lock.png");
		Assert.Equal("Level_Select_Screen", Application.loadedLevelName);
		// M_01_01's three stars and M_01_03's one star show, and the starless second level stays
		// locked.
		Assert.Contains("threeStars.png lock.png oneStars.png lock.png lock.png", Sprites());
		Run("press JoystickButton1");
		Pad("DHor", 1);
		// Backed out and moved to World 2, where no level has a star, all five level buttons show
		// locks again.
		Assert.Contains("Door.png lock.png lock.png lock.png lock.png lock.png", Sprites());
	}

	[Fact]
	public void GameDataTotalsAddUpEveryWorldAndANewGameResetsThem()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		PlayerPrefs.SetInt("memoryCount", 7);
		PlayerPrefs.SetInt("worldSelected", 4);
		PlayerPrefs.SetInt("crypto_world1Thoughts", 1);
		PlayerPrefs.SetInt("crypto_world5Thoughts", 2);
		PlayerPrefs.SetInt("crypto_world8Thoughts", 3);
		Enter("Level_Select_Screen");
		// worldSelected 4 opens World 5 with its 2 thoughts. The totals add up every world: 1 + 2
		// + 3 = 6 of 24 thoughts, with memoryCount giving 7 of 160.
		Has("World 5", "7/160 Total", "6/24 Total", "2/3 Stray Thoughts");
		Menu();
		Click("Left.png");
		Run("wait 0.4");
		// On the confirm panel, the second Door.png button is the one that starts a new game.
		Tap("Door.png", 1);
		Assert.Equal("Tutorial_ouya", Application.loadedLevelName);
		Enter("Level_Select_Screen");
		// The new game zeroed both totals and set the world back to World 1.
		Has("World 1", "0/160 Total", "0/24 Total");
	}

	[Fact]
	public void LevelListTapsOnTheFirstAndTheLastButtonBelowTheScreenLoadTheirOwnLevels()
	{
		Enter("Level_List");
		// The list opens with its first levels on the screen.
		Assert.InRange(At("button")[1], 0, Screen.height - 64);
		Tap("Quit.png", 0);
		Assert.Equal("M_01_01", Application.loadedLevelName);
		Enter("Level_List");
		// The fortieth button starts below the bottom edge of the screen. Tapping its centre still
		// loads M_08_05, world 8 level 5.
		Assert.True(At("button", 39)[1] > Screen.height);
		Tap("Quit.png", 39);
		Assert.Equal("M_08_05", Application.loadedLevelName);
	}

	// The title card passed, and the black overlay that takes touches for 1 s gone.
	static void Menu()
	{
		Load("FrontEnd");
		Run("press Space", "wait 1");
	}

	// A push of an axis, held past the menus' 0.3 s repeat.
	static void Pad(string axis, int value)
	{
		Run("axis " + axis + " " + value, "wait 0.1", "axis " + axis + " 0", "wait 0.3");
	}

	static void Has(params string[] texts)
	{
		// Each text must appear as a quoted text line somewhere on screen, in any order.
		foreach (string text in texts) Assert.Contains("text \"" + text + "\"", Shown());
	}

	static string Sprites()
	{
		// Collects the sprite of every line that starts with button, in screen order, joined by
		// spaces, so that a run of buttons can be matched as one string.
		return string.Join(" ", Regex.Matches(Shown(), @"^button (\S+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value));
	}

	// x, y, width, height of the nth visible UI line that starts so.
	static int[] At(string start, int n = 0)
	{
		// The pattern skips to the first bracket on the line and reads four integers, of which x
		// and y may be negative. "button Quit.png (10, 20, 64, 64)" gives {10, 20, 64, 64}, and an
		// n past the last match throws.
		Match m = Regex.Matches(Shown(), "^" + Regex.Escape(start) + @"[^(\n]*\((-?\d+), (-?\d+), (\d+), (\d+)\)", RegexOptions.Multiline)[n];
		return new[] { 1, 2, 3, 4 }.Select(g => int.Parse(m.Groups[g].Value)).ToArray();
	}

	static void Tap(string sprite, int n)
	{
		int[] r = At("button " + sprite, n);
		// Clicks the button's centre, so the rectangle (10, 20, 64, 64) is clicked at (42, 52).
		Run("click " + (r[0] + r[2] / 2) + " " + (r[1] + r[3] / 2));
	}
}
