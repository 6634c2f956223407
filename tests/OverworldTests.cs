/*
 * Drives the Overworld scene, and the Tutorial_ouya scene for portal and save checks, through the
 * Play harness. Each test enters a scene, places the player or the soul-search spirit, and scripts
 * input with Run commands. It then asserts on the shown GUI, tagged objects, which transform holds
 * the audio listener, PlayerPrefs and GameData. Several tests seed PlayerPrefs or
 * CryptoPlayerPrefs before Enter so that the scene starts from that saved progress.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The Overworld: soul search, hidden memories, NPC talk, portals and the scenery.
/// </summary>
public class OverworldTests : Play
{
	/// <summary>
	/// Looked up by tag on every access, so it finds the current player again after Enter reloads a
	/// scene.
	/// </summary>
	static GameObject Player { get { return Tagged("Player"); } }

	/// <summary>
	/// Parent of the player's audio listener; tests compare it with the spirit or player transform
	/// to tell which one the listener is attached to.
	/// </summary>
	static Transform Ear { get { return Player.GetComponent<PlayerMovement>().listener.transform.parent; } }

	// Sets an object down at (x, y, z); a player put aloft is held at its height.
	static void Put(GameObject go, float x, float y, float z = 0)
	{
		go.transform.position = new Vector3(x, y, z);
		// Freezing Y stops a player set above height 2 from dropping under gravity, so Put(Player,
		// 30, 12) keeps it beside the memory while Put(Player, -7, 1.5f) leaves Y free; the |=
		// keeps any constraints already set.
		if (go == Player && y > 2) go.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		// The short wait gives triggers and prompts time to react before the next assertion.
		Run("wait 0.1");
	}

	static GameObject Search()
	{
		// Button 2 starts a search, and after half a second the spirit can be found by its tag.
		Run("press JoystickButton2", "wait 0.5");
		return Tagged("SoulSearch");
	}

	[Fact]
	public void SoulSearchSendsTheSpiritOutSteersItPulsesAndReturns()
	{
		Enter("Overworld");
		// At the tunnel portal, which asks for five memories.
		Put(Player, 24, 1.5f);
		Assert.Contains("button lock.png", Shown());
		Click("SoulSearch.png");
		Run("wait 0.2");
		GameObject spirit = Tagged("SoulSearch");
		Assert.Same(spirit.transform, Ear);
		Assert.Contains(spirit.transform.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "soulSearch");
		Assert.DoesNotContain("SoulSearch.png", Shown());
		// Holding button 4 while pushing right moves only the spirit: the player stays at x 24 and
		// the spirit passes x 30.
		Run("hold JoystickButton4", "axis Horizontal 1", "wait 0.5", "release JoystickButton4", "axis Horizontal 0");
		Assert.Equal(24, Player.transform.position.x, 2);
		Assert.True(spirit.transform.position.x > 30);
		Assert.DoesNotContain("lock.png", Shown());
		float y = spirit.transform.position.y;
		// Holding the mouse at (640, 100) lifts the spirit more than 3 units in 0.5 s, and while
		// it is held the pulse plays and the pitch goes above 1.
		Run("mouse 640 100", "wait 0.5");
		Assert.True(spirit.transform.position.y > y + 3);
		Assert.True(spirit.GetComponent<SoulSearchController>().soulPulse.isPlaying);
		Assert.True(spirit.GetComponent<AudioSource>().pitch > 1);
		// On mouseup the listener returns to the player at once, but the spirit is removed and the
		// prompts come back only within the next 2 s.
		Run("mouseup", "wait 0.1");
		Assert.Same(Player.transform, Ear);
		Run("wait 2");
		Assert.Null(Tagged("SoulSearch"));
		Assert.Contains("SoulSearch.png", Shown());
		Assert.Contains("lock.png", Shown());
	}

	[Fact]
	public void SoulSearchEndsOnReleaseStageExitOrEmptyMeterAndRestoresThePromptUnlessWarped()
	{
		Enter("Overworld");
		// By the ghost, with a full meter.
		Put(Player, -7, 1.5f);
		Run("wait 1.2");
		Search();
		Assert.DoesNotContain("A-Select.png", Shown());
		// Releasing the search hides A-Select only while it lasts; the prompt is back once the
		// spirit has gone.
		Run("mouse 300 300", "wait 0.2", "mouseup", "wait 0.1");
		Assert.Same(Player.transform, Ear);
		Run("wait 2");
		Assert.Null(Tagged("SoulSearch"));
		Assert.Contains("A-Select.png", Shown());

		GameObject spirit = Search();
		// After Warped, moving the spirit far away gives the listener back at once, and here the
		// A-Select prompt stays hidden after the search ends.
		spirit.GetComponent<SoulSearchController>().Warped();
		Put(spirit, 200, 10, 10);
		Assert.Same(Player.transform, Ear);
		Run("wait 3");
		Assert.Null(Tagged("SoulSearch"));
		Assert.DoesNotContain("A-Select.png", Shown());

		Search();
		// With no release, the search is still running after 10 s and has ended by 11 s, which is
		// the empty-meter case.
		Run("wait 10");
		Assert.NotSame(Player.transform, Ear);
		Run("wait 1");
		Assert.Same(Player.transform, Ear);
	}

	[Fact]
	public void HiddenMemoryIsRevealedCollectedSavedAndCounted()
	{
		// Starting from 19 souls and 7 memories, one collection should give 20 and 8, and reaching
		// 20 sets world1SoulAchievement.
		CryptoPlayerPrefs.SetInt("world1Souls", 19);
		PlayerPrefs.SetInt("memoryCount", 7);
		Enter("Overworld");
		MemoryTriggerBounds memory = Find<MemoryTriggerBounds>();
		Assert.False(memory.myModel.renderer.enabled);
		// Putting the spirit at the memory's spot (30, 12) turns on its hidden model.
		Put(Search(), 30, 12, 10);
		Assert.True(memory.myModel.renderer.enabled);
		Put(Player, 30, 12);
		Run("wait 1.8");
		// The read falls back to 1 while no value is saved. It still reads 1 at 1.8 s and reads 0
		// by 2.1 s, so the save happens in that window.
		Assert.Equal(1, PlayerPrefs.GetInt("memoryOverworld.30.12", 1));
		Run("wait 0.3");
		Assert.Equal(0, PlayerPrefs.GetInt("memoryOverworld.30.12", 1));
		Assert.Equal(8, GameData.Instance.memoryCount);
		Assert.Equal(20, CryptoPlayerPrefs.GetInt("world1Souls", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("world1SoulAchievement"));
		Run("wait 4");
		Assert.Null(Tagged("memory"));
		// After a reload the memory is still gone, because the saved key keeps it collected.
		Enter("Overworld");
		Assert.Null(Tagged("memory"));
	}

	[Fact]
	public void HiddenMemoryNeedsTheSpiritAndAnUnbrokenStayAndIsSavedPerLevel()
	{
		Enter("Overworld");
		// Unrevealed, then revealed from the ground below, then left after 1.5 s.
		Put(Player, 30, 12);
		Run("wait 2.5");
		Put(Player, 30, 1.5f);
		Put(Search(), 30, 12, 10);
		// Revealing the memory with the spirit while the player is on the ground still raises
		// memoryAudio to full volume.
		Assert.Equal(1, Get<AudioSource>(Find<MemoryTriggerBounds>(), "memoryAudio").volume);
		Put(Player, 30, 12);
		Run("wait 1.5");
		// Stepping down to y 5 after 1.5 s breaks the stay, so the count is still 0 after a
		// further 1.5 s and becomes 1 only by 2.1 s.
		Put(Player, 30, 5);
		Put(Player, 30, 12);
		Run("wait 1.5");
		Assert.Equal(0, GameData.Instance.memoryCount);
		Run("wait 0.6");
		Assert.Equal(1, GameData.Instance.memoryCount);
		// The memory in Tutorial_ouya is still there, since saves are kept per level.
		Enter("Tutorial_ouya");
		Assert.NotNull(Tagged("memory"));
	}

	[Fact]
	public void GhostTalksInOrderThenRevealsItsPortalAndVanishes()
	{
		Enter("Overworld");
		NPCInteraction npc = Find<NPCInteraction>();
		GameObject portal = npc.portalObject;
		// The ghost's portal starts buried at y -8; after the talk it stands at y 2 with a y scale
		// of 1.
		Assert.Equal(-8, portal.transform.position.y, 1);
		Put(Player, -7, 1.5f);
		Assert.Contains("button A-Select.png", Shown());
		Transform eye = Player.GetComponent<PlayerMovement>().eyeRight.transform;
		// Each A press shows the next line; the first also points the camera at the ghost and
		// tilts the player's eye upward.
		Run("press JoystickButton0");
		Assert.Contains("text \"Who goes there?\"", Shown());
		Assert.Same(npc.gameObject, Get<GameObject>(Find<CameraFollow>(), "character"));
		Assert.True(eye.forward.y > 0.6f);
		Run("press JoystickButton0");
		Assert.Contains("text \"I lost a memory in the dark.\"", Shown());
		Run("press JoystickButton0");
		Assert.Contains("text \"Find it for me.\"", Shown());
		// The fourth press, past the last line, plays apparate. Within 1.1 s the dialog, prompt
		// and camera target are cleared, the ghost is hidden and not solid, and M_01_01Discovered
		// is saved.
		Run("press JoystickButton0");
		Assert.Equal("apparate", npc.GetComponent<AudioSource>().clip.name);
		Run("wait 1.1");
		Assert.DoesNotContain("A-Select.png", Shown());
		Assert.DoesNotContain("I lost", Shown());
		Assert.Null(Get<GameObject>(Find<CameraFollow>(), "character"));
		Assert.Equal(2, portal.transform.position.y, 1);
		Assert.Equal(1, portal.transform.localScale.y, 2);
		Assert.False(npc.renderer.enabled);
		Assert.False(npc.collider.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("M_01_01Discovered"));
		Enter("Overworld");
		Assert.False(Find<NPCInteraction>().collider.enabled);
		Assert.Equal(2, Find<NPCInteraction>().portalObject.transform.position.y, 1);
	}

	[Fact]
	public void GhostOfACompletedLevelSaysItsOtherLinesAndStays()
	{
		// With the level complete, the ghost uses its other lines and stays visible and solid.
		PlayerPrefs.SetInt("M_01_01Complete", 1);
		PlayerPrefs.SetInt("M_01_01Discovered", 1);
		Enter("Overworld");
		NPCInteraction npc = Find<NPCInteraction>();
		Put(Player, -8, 1.5f);
		Run("press JoystickButton0");
		Assert.Contains("text \"You found it.\"", Shown());
		Run("press JoystickButton0");
		Assert.Contains("text \"Thank you.\"", Shown());
		Assert.DoesNotContain("A-Select.png", Shown());
		Assert.True(npc.collider.enabled);
		Assert.True(npc.renderer.enabled);
		// Walking away to x 0 closes the dialog, so coming back starts again from its first line.
		Put(Player, 0, 1.5f);
		Assert.DoesNotContain("Thank you.", Shown());
		Put(Player, -8, 1.5f);
		Run("press JoystickButton0");
		Assert.Contains("text \"You found it.\"", Shown());
	}

	[Fact]
	public void GhostVoicePlaysBothClipsOverTheLinesOfEitherDialog()
	{
		foreach (int complete in new[] { 0, 1 })
		{
			PlayerPrefs.SetInt("M_01_01Complete", complete);
			Enter("Overworld");
			NPCInteraction npc = Find<NPCInteraction>();
			// Splitting 40 commas gives 41 empty lines, so all 40 presses stay inside either
			// dialog and each one can record the clip that plays.
			npc.dialogList = npc.dialogListComplete = new string(',', 40).Split(',');
			Put(Player, -7, 1.5f);
			var clips = new HashSet<string>();
			for (int i = 0; i < 40; i++)
			{
				Run("press JoystickButton0");
				clips.Add(npc.GetComponent<AudioSource>().clip.name);
			}
			Assert.Equal(new HashSet<string> { "voice1", "voice2" }, clips);
		}
	}

	[Fact]
	public void PortalPromptsThenFadesSavesTheSpawnAndLoadsTheFirstLevel()
	{
		// Five memories meet the tunnel portal's requirement, and the value 2 saved for
		// StoryTunnel_2 is what shows the two-star badge.
		PlayerPrefs.SetInt("TutorialComplete", 1);
		PlayerPrefs.SetInt("memoryCount", 5);
		PlayerPrefs.SetInt("StoryTunnel_2Complete", 2);
		PlayerPrefs.SetInt("M_01_01Complete", 1);
		Enter("Overworld");
		GameObject mission = Find<NPCInteraction>().portalObject;
		Assert.False(mission.renderer.enabled);
		Assert.False(mission.collider.enabled);
		Put(Player, 24, 1.5f);
		Assert.Contains("button A-Select.png", Shown());
		// The prompt is labelled StoryTunnel_2, while the press below loads StoryTunnel_1 because
		// that level has no Complete key.
		Assert.Contains("text \"StoryTunnel_2\"", Shown());
		Assert.Contains("button twoStars.png", Shown());
		Run("press JoystickButton0", "wait 1");
		// One second after the press the fade is at least 0.9 and spawnPoint 1 is saved; by 1.6 s
		// the level has loaded.
		Assert.InRange(iTween.cameraFadeAmount, 0.9f, 1);
		Assert.Equal(1, PlayerPrefs.GetInt("spawnPoint"));
		Run("wait 0.6");
		Assert.Equal("StoryTunnel_1", Application.loadedLevelName);
	}

	[Fact]
	public void PortalNeedsEnoughMemoriesAndLeavesItsFirstLevelOnceComplete()
	{
		// Four memories is one short of the 5 shown on the lock, so pressing A does nothing for 2
		// s.
		PlayerPrefs.SetInt("memoryCount", 4);
		PlayerPrefs.SetInt("StoryTunnel_1Complete", 1);
		Enter("Tutorial_ouya");
		Put(Player, 24, 1.5f);
		Assert.Contains("button lock.png", Shown());
		Assert.Contains("text \"5\"", Shown());
		Assert.DoesNotContain("A-Select.png", Shown());
		Run("press JoystickButton0", "wait 2");
		Assert.Equal("Tutorial_ouya", Application.loadedLevelName);
		Put(Player, 0, 1.5f);
		// PlusMemory(1) brings the count to 5; with StoryTunnel_1 already complete, the portal
		// moves on to StoryTunnel_2.
		GameData.Instance.PlusMemory(1);
		Put(Player, 24, 1.5f);
		Assert.Contains("button A-Select.png", Shown());
		Run("press JoystickButton0", "wait 1.6");
		Assert.Equal("StoryTunnel_2", Application.loadedLevelName);
		// Until the tutorial is done, the return is to the tutorial, beside this portal.
		Assert.Equal(1, PlayerPrefs.GetInt("spawnPoint", -1));
	}

	[Fact]
	public void SceneryEyesFollowTheNearPlayerBackgroundScrollsAndFpsShows()
	{
		Enter("Overworld");
		Assert.NotNull(Find<RedemptionPortal>());
		// Once StoryTunnel_10 is complete, the next load has no RedemptionPortal.
		PlayerPrefs.SetInt("StoryTunnel_10Complete", 1);
		Enter("Overworld");
		Run("wait 1");
		Assert.Null(Find<RedemptionPortal>());
		Assert.Equal("30.00 FPS", Find<HUDFPS>().guiText.text);
		// The background offset tracks time, for example -1 at 20 s.
		Assert.Equal(-Time.time / 20, Find<ShiftingBackground>().renderer.material.mainTextureOffset.y, 4);
		Transform eye = Find<JustTheEyes>().eyeRight.transform;
		Assert.True(eye.forward.y < -0.8f);
		// Out of range once the two-second check has run.
		Put(Player, -60, 1.5f);
		// The eyes still point left toward x -60 until the next check, which within 2 s turns them
		// toward the player at x 30.
		Run("wait 2");
		Put(Player, 30, 1.5f);
		Assert.True(eye.forward.x < 0);
		Run("wait 2");
		Assert.True(eye.forward.x > 0);
	}
}
