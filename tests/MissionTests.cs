/*
 * Plays missions and the overworld with scripted frames and checks the player's flight, the power
 * meter, the pickups, the hazards and the results saved at a mission's end. Put and Pin place the
 * player directly, and Collect parks it under a memory long enough for the memory to charge.
 * Meter, Timer and Sounds read the power bar, the timer text and the clips that are playing. Watch
 * samples the screen every 0.034 s, so texts shown only briefly, star counts and the fade can be
 * checked afterwards. Finish plays M_01_01 to its end, with a chosen delay before the three
 * memories are collected.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Flight and its power, pickups and hazards, missions won and lost, and the chase.
/// </summary>
public class MissionTests : Play
{
	static PlayerMovement Put(float x, float y)
	{
		PlayerMovement player = Find<PlayerMovement>();
		player.transform.position = new Vector3(x, y, 0);
		// The velocity is zeroed so that the move carries no motion from before it.
		player.rigidbody.velocity = Vector3.zero;
		return player;
	}

	// Put, then held at that height.
	static PlayerMovement Pin(float x, float y)
	{
		PlayerMovement player = Put(x, y);
		// In the physics step this zeroes the vertical speed every frame. Nothing here clears the
		// flag, so the player also stays at height through later Puts.
		player.rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		return player;
	}

	/// <summary>
	/// Reads the number after value on the BarInner line; the tests treat 1 as a full meter and 0
	/// as an empty one.
	/// </summary>
	static float Meter() { return float.Parse(Regex.Match(Shown(), "BarInner.* value (\\S+)").Groups[1].Value); }

	/// <summary>
	/// The first quoted number with one decimal, such as "12.3", is taken as the timer.
	/// </summary>
	static float Timer() { return float.Parse(Regex.Match(Shown(), "text \"(-?\\d+\\.\\d)\"").Groups[1].Value); }

	static bool Sounds(string clip)
	{
		// Sources on children count too, and one source playing that clip anywhere is enough.
		foreach (GameObject go in Engine.Objects)
			foreach (AudioSource source in go.transform.GetComponentsInChildren<AudioSource>())
				if (source.isPlaying && source.clip.name == clip) return true;
		return false;
	}

	// Just under the memory at x, landed: it charges for 2 s.
	static void Collect(float x)
	{
		// A height of 2.9 lies within the 2.8 to 3 range the player lands at, and 2.2 s leaves 0.2
		// s beyond the 2 s charge.
		Put(x, 2.9f);
		Run("wait 2.2");
	}

	// Every line shown frame by frame, with the stars on screen, the fade and the level.
	static string Watch(float seconds)
	{
		var seen = new HashSet<string>();
		// Thirty samples of 0.034 s per second cover slightly more than asked: Watch(8) takes 240
		// samples over 8.16 s. The set catches lines shown only briefly but keeps neither their
		// order nor their count.
		for (int i = 0; i < seconds * 30; i++)
		{
			Run("wait 0.034");
			string shown = Shown();
			seen.UnionWith(shown.Split('\n'));
			seen.Add("stars " + Regex.Matches(shown, "oneStars").Count);
			// The fade is rounded to one decimal, so "fade 1.0 in M_01_01" means a full fade
			// before the level changed.
			seen.Add("fade " + iTween.cameraFadeAmount.ToString("0.0") + " in " + Application.loadedLevelName);
		}
		return string.Join("\n", seen);
	}

	// The mission played from the end of its intro, waiting first, and on to what follows.
	static string Finish(float wait)
	{
		Load("M_01_01");
		// The first 3 s are the intro, so the extra wait runs on the mission timer and decides the
		// stars.
		Run("wait " + (3 + wait));
		Collect(6);
		Collect(8);
		Collect(10);
		return Watch(13);
	}

	[Fact]
	public void FlightPushesLiftsWhilePowerLastsLandsAndRecharges()
	{
		Load("Overworld");
		PlayerMovement player = Find<PlayerMovement>();
		Rigidbody body = player.rigidbody;
		Run("wait 1.5");
		// After 1.5 s the meter is full.
		Assert.Equal(1, Meter());
		// JoystickButton4 alone pushes the player sideways at about 15 units per second, and
		// letting go stops the player dead.
		Run("hold JoystickButton4", "wait 1");
		Assert.True(player.transform.position.x > 5);
		Assert.InRange(body.velocity.x, 15, 15.5f);
		Run("release JoystickButton4", "wait 0.1");
		Assert.Equal(Vector3.zero, body.velocity);
		// Both buttons lift the player while power lasts. After 7 s the meter is empty and the
		// player falls.
		Run("hold JoystickButton4", "hold JoystickButton5", "wait 3");
		Assert.True(player.transform.position.y > 20);
		Assert.InRange(Meter(), 0.01f, 0.99f);
		Assert.InRange(body.velocity.y, 0, 15.5f);
		Run("wait 4");
		Assert.Equal(0, Meter());
		Assert.True(body.velocity.y < 0);
		// GotFallCharge restores some power: a second later the player is still above 10 and the
		// meter reads 0.1 to 0.2.
		player.GotFallCharge();
		Run("release JoystickButton4", "release JoystickButton5", "wait 1");
		Assert.True(player.transform.position.y > 10);
		Assert.InRange(Meter(), 0.1f, 0.2f);
		Run("wait 6");
		// Left alone, the player lands at 2.5 to 3, stops and refills to 1.
		Assert.InRange(player.transform.position.y, 2.5f, 3);
		Assert.Equal(Vector3.zero, body.velocity);
		Assert.Equal(1, Meter());
		player.MaxFloatIncrease(3.5f);
		// Raising the maximum by 3.5 leaves 7 saved as maxFloatPowerSave.
		Assert.Equal(7, PlayerPrefs.GetFloat("maxFloatPowerSave"));
		player.HideSoulMeter();
		Assert.DoesNotContain("Bar", Shown());
		// Spawn point 1 starts the overworld player at x 28, with the meter bar shown again.
		GameData.Instance.SaveSpawnPoint(1);
		Load("Overworld");
		Run("wait 0.1");
		Assert.Equal(28, Tagged("Player").transform.position.x);
		Assert.Contains("BarOuter.png (274, 598, 731, 64)", Shown());
	}

	[Fact]
	public void PlayerLandsWithinThreeUnitsOfGround()
	{
		Load("Overworld");
		PlayerMovement player = Put(0, 3.2f);
		// From 3.2 the player is still falling after 0.1 s, with gravity on and no SoulSearch
		// icon.
		Run("wait 0.1");
		Assert.True(player.rigidbody.useGravity);
		Assert.DoesNotContain("SoulSearch.png", Shown());
		Run("wait 0.5");
		// Within another 0.5 s the player lands at 2.8 to 3: it stops, gravity goes off and
		// SoulSearch.png appears.
		Assert.InRange(player.transform.position.y, 2.8f, 3);
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);
		Assert.False(player.rigidbody.useGravity);
		Assert.Contains("SoulSearch.png", Shown());
	}

	[Fact]
	public void DrainCountsOverlappingZonesAndInstantRechargeSetsTheFraction()
	{
		Load("Overworld");
		Run("wait 1.5");
		// A second zone over the first.
		Object.Instantiate(Find<SoulDrainZone>().gameObject, new Vector3(-12, 9.5f, 0), Quaternion.identity);
		PlayerMovement player = Pin(-12, 7.5f);
		Run("wait 0.5");
		// The meter after 0.5 s at y 7.5 is the baseline.
		float both = Meter();
		Pin(-12, 6);
		Run("wait 0.5");
		Assert.True(Sounds("soulDrain"));
		// Another half second at y 6 takes 0.12 to 0.16 more off the meter while the drain sound
		// plays.
		Assert.InRange(Meter(), both - 0.16f, both - 0.12f);
		Pin(0, 20);
		Run("wait 0.5");
		Assert.False(Sounds("soulDrain"));
		// Away from the zones the sound stops and the meter holds.
		Assert.InRange(Meter(), both - 0.16f, both - 0.12f);
		// InstantRecharge sets the fraction rather than adding to it: 1 gives a full meter, and
		// 0.5 then gives exactly half.
		player.InstantRecharge(1);
		Run("wait 0.1");
		Assert.Equal(1, Meter());
		player.InstantRecharge(0.5f);
		Run("wait 0.1");
		Assert.Equal(0.5f, Meter());
	}

	[Fact]
	public void RechargeSphereRefillsDrainZoneDrainsAndZapZoneZaps()
	{
		Load("M_01_01");
		PlayerMovement player = Pin(12, 6);
		Run("wait 0.1");
		// The sphere at (12, 6) fills the meter within 0.1 s.
		Assert.Equal(1, Meter());
		Pin(-12, 6);
		Run("wait 1");
		// A second in the drain zone at (-12, 6) leaves 0.68 to 0.74, so about 0.3 was drained.
		Assert.InRange(Meter(), 0.68f, 0.74f);
		Assert.True(Sounds("soulDrain"));
		Pin(0, 20);
		Run("wait 0.5");
		Assert.InRange(Meter(), 0.68f, 0.74f);
		Assert.False(Sounds("soulDrain"));
		Pin(-20, 15);
		Run("wait 0.1");
		// The zap zone at (-20, 15) empties the meter within 0.1 s.
		Assert.Equal(0, Meter());
		// Refilled inside, zapped again within the second.
		player.InstantRecharge(1);
		Run("wait 0.1");
		Assert.Equal(1, Meter());
		Run("wait 1");
		Assert.Equal(0, Meter());
	}

	[Fact]
	public void MissionFreezesControlsCountsMemoriesAndRewardsSuccess()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		// Three stars take the world from 18 souls past 20.
		CryptoPlayerPrefs.SetInt("world1Souls", 18);
		Load("M_01_01");
		PlayerMovement player = Find<PlayerMovement>();
		HauntMemory first = Find<HauntMemory>();
		Run("wait 1.5", "hold JoystickButton4", "wait 1");
		// During the intro the held button moves nothing: at 2.5 s x is still 0, and the timer and
		// count read 0.0 and 0/3.
		Assert.Equal(0, player.transform.position.x);
		Assert.Contains("\"Collect 3 Memories\"", Shown());
		Assert.Contains("\"0.0\"", Shown());
		Assert.Contains("\"0/3\"", Shown());
		Run("wait 1", "release JoystickButton4");
		// At 3.5 s Go! shows, and the held button has moved the player past x 1.
		Assert.True(player.transform.position.x > 1);
		Assert.Contains("\"Go!\"", Shown());
		Put(6, 2.9f);
		// The memory charges for 2 s: at 1.9 s the count is still 0/3, and at 2.2 s it is 1/3.
		Run("wait 1.9");
		Assert.Contains("\"0/3\"", Shown());
		Run("wait 0.3");
		Assert.Contains("\"1/3\"", Shown());
		Collect(8);
		// The collected memory follows the player, which is now near x 8.
		Assert.InRange(first.transform.position.x, 7, 8.5f);
		Assert.Contains("\"Combo x2\"", Shown());
		Collect(10);
		// The timer is read at the third pickup so it can be compared with the saved best time.
		float time = Timer();
		Assert.Contains("\"Success!\"", Shown());
		Run("wait 4.5");
		// 4.5 s after Success! the three earned stars show.
		Assert.Equal(3, Regex.Matches(Shown(), "oneStars").Count);
		string seen = Watch(8);
		Assert.Contains("\"Level Unlocked!\"", seen);
		Assert.Contains("\"You got 3 Souls\"", seen);
		// The fade completes before Overworld loads.
		Assert.Contains("fade 1.0 in M_01_01", seen);
		Assert.Equal("Overworld", Application.loadedLevelName);
		// The saves hold 3 stars, the time to one decimal and memoryCount 3. World 1 souls are 18
		// + 3 = 21, which sets the achievement for passing 20.
		Assert.Equal(3, PlayerPrefs.GetInt("M_01_01Complete"));
		Assert.Equal(time, CryptoPlayerPrefs.GetFloat("M_01_01Time", 0), 1);
		Assert.Equal(3, PlayerPrefs.GetInt("memoryCount"));
		Assert.Equal(21, CryptoPlayerPrefs.GetInt("world1Souls", 0));
		Assert.Equal(1, PlayerPrefs.GetInt("world1SoulAchievement"));
	}

	[Fact]
	public void StarsFollowGoalTimesOnlyImprovementsAreSavedAndReplayReturnsToLevelSelect()
	{
		PlayerPrefs.SetInt("TutorialComplete", 1);
		string seen = Finish(25);
		// Waiting 25 s after the intro earns 2 stars and a best time between 20 and 40.
		Assert.Contains("stars 2", seen);
		Assert.DoesNotContain("stars 3", seen);
		Assert.Contains("\"Level Unlocked!\"", seen);
		Assert.Contains("\"You got 2 Souls\"", seen);
		float best = CryptoPlayerPrefs.GetFloat("M_01_01Time", 0);
		Assert.InRange(best, 20, 40);
		Assert.Equal(2, PlayerPrefs.GetInt("M_01_01Complete"));

		seen = Finish(45);
		// A run with a 45 s wait reaches no 2 stars and is slower, so nothing is unlocked or given
		// and the saves stay as they were.
		Assert.DoesNotContain("stars 2", seen);
		Assert.DoesNotContain("\"Level Unlocked!\"", seen);
		Assert.DoesNotContain("\"New Best Time!\"", seen);
		Assert.DoesNotContain("You got", seen);
		Assert.Equal(best, CryptoPlayerPrefs.GetFloat("M_01_01Time", 0));
		Assert.Equal(2, PlayerPrefs.GetInt("M_01_01Complete"));
		Assert.Equal(2, PlayerPrefs.GetInt("memoryCount"));

		// In replay mode a run with no wait earns 3 stars and a best time under 20. Only the one
		// star above the saved 2 is given as a soul and added to memoryCount.
		GameData.Instance.SetReplayMode(true);
		seen = Finish(0);
		Assert.Contains("stars 3", seen);
		Assert.Contains("\"New Best Time!\"", seen);
		Assert.Contains("\"You got 1 Soul\"", seen);
		Assert.True(CryptoPlayerPrefs.GetFloat("M_01_01Time", 0) < 20);
		Assert.Equal(3, PlayerPrefs.GetInt("M_01_01Complete"));
		Assert.Equal(3, PlayerPrefs.GetInt("memoryCount"));
		Assert.Equal(1, PlayerPrefs.GetInt("levelsCompleted"));
		// Replay mode ends in level select rather than in the overworld.
		Assert.Equal("Level_Select_Screen", Application.loadedLevelName);
	}

	[Fact]
	public void ComboTakesItsCountOffTheTimerUntilTheLanding()
	{
		Load("M_01_01");
		Run("wait 3");
		Collect(6);
		float time = Timer();
		Collect(8);
		// The second pickup is a combo of 2: the 2.2 s wait raises the timer by only 0.1 to 0.3,
		// so 2 s came off.
		Assert.InRange(Timer(), time + 0.1f, time + 0.3f);
		// Dropped from y 10, the player lands within 1.5 s, which ends the combo. The third pickup
		// therefore adds the full wait, and no combo shows.
		Put(0, 10);
		Run("wait 1.5");
		time = Timer();
		Collect(10);
		Assert.InRange(Timer(), time + 1.9f, time + 2.2f);
		Assert.DoesNotContain("Combo", Shown());
	}

	[Fact]
	public void MemoryChargeResetsWhenThePlayerLeavesBeforeTwoSeconds()
	{
		Load("M_01_01");
		Run("wait 3");
		Put(6, 2.9f);
		Run("wait 1.5");
		// Leaving for 0.1 s resets the charge. 1.5 s after the return, and 3 s in all, the count
		// is still 0/3; it needs a full 2 s from the return.
		Put(0, 1.5f);
		Run("wait 0.1");
		Put(6, 2.9f);
		Run("wait 1.5");
		Assert.Contains("\"0/3\"", Shown());
		Run("wait 0.6");
		Assert.Contains("\"1/3\"", Shown());
	}

	[Fact]
	public void DarknessBallFailsTheMissionAndTheRetryScreenRetriesOrGoesBack()
	{
		Load("M_01_01");
		Run("wait 3.5");
		// The player is pinned straight above the ball at y 20, where the ball meets it.
		PlayerMovement player = Pin(Find<MovingDarknessBall>().transform.position.x, 20);
		Run("hold JoystickButton4", "wait 0.5");
		// The failed mission freezes the player despite the held button, plays missionFailed and
		// fades halfway. The retry screen shows only after another 0.6 s.
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);
		Assert.True(Sounds("missionFailed"));
		Assert.InRange(iTween.cameraFadeAmount, 0.4f, 0.6f);
		Assert.DoesNotContain("Retry.png", Shown());
		Run("release JoystickButton4", "wait 0.6");
		Assert.Contains("Quit.png", Shown());
		// The ball passes the frozen player again and again: still one retry screen.
		Run("wait 9");
		Assert.Single(Regex.Matches(Shown(), "Retry.png"));
		// Retry clears the fade and reloads the mission with a new player object.
		Click("Retry.png");
		Assert.Equal(0, iTween.cameraFadeAmount);
		Assert.NotSame(player, Find<PlayerMovement>());
		Run("wait 3.5");
		Pin(Find<MovingDarknessBall>().transform.position.x, 20);
		Run("wait 1.2", "press JoystickButton1", "wait 0.1");
		// Before the tutorial is complete, back to the tutorial.
		Assert.Equal("Tutorial_ouya", Application.loadedLevelName);
	}

	[Fact]
	public void HazardsMoveFireFadeCleanUpAndStopAtTheMissionsEnd()
	{
		Load("M_01_01");
		Transform ball = Find<MovingDarknessBall>().transform;
		GameObject barrier = Find<SpiritBarrier>().gameObject;
		Run("wait 1.9");
		// The ball moves left, from 57–60 at 1.9 s to 51–54 at 2.8 s.
		Assert.InRange(ball.position.x, 57, 60);
		Run("wait 0.9");
		Assert.InRange(ball.position.x, 51, 54);
		// By then a cannonball has been fired and is at x -31.5.
		GameObject shot = Tagged("cannonball");
		Assert.Equal(-31.5f, shot.transform.position.x, 1);
		Run("wait 0.5");
		// The barrier's alpha is falling and reads 0.6 to 0.9 at 3.3 s.
		Assert.InRange(barrier.renderer.material.color.a, 0.6f, 0.9f);
		Put(-25, 1.5f);
		// With the barrier faded, a second of JoystickButton5 carries the player from -25 to past
		// -32.
		Run("hold JoystickButton5", "wait 1", "release JoystickButton5");
		Assert.True(Tagged("Player").transform.position.x < -32);
		Run("wait 1");
		Assert.InRange(ball.position.x, 50, 54);
		// The shot has been destroyed. The engine's == counts a destroyed object as null, which
		// Assert.Null on the bare reference would not.
		Assert.True(shot == null);
		// Touching the darkness ball ends the mission; then no balls and no zaps.
		Pin(ball.position.x, 20);
		Run("wait 0.1");
		Pin(-20, 15);
		Run("wait 3.5");
		// After the mission ends, the zap zone at (-20, 15) no longer drains the meter and no
		// cannonball is left.
		Assert.Equal(1, Meter());
		Assert.Null(Tagged("cannonball"));
	}

	[Fact]
	public void HunterChasesFailsOnContactAndItsShutdownLoadsTheLastTunnel()
	{
		Load("StoryTunnel_3");
		GameObject hunter = Tagged("hunter");
		Run("wait 1.5");
		AudioSource noise = hunter.GetComponent<AudioSource>();
		// The hunter closes in from 21–24 at 1.5 s to 11–14 at 3.5 s, and its noise grows by more
		// than 0.3 as it nears.
		Assert.InRange(hunter.transform.position.x, 21, 24);
		float far = noise.volume;
		Run("wait 2");
		Assert.InRange(hunter.transform.position.x, 11, 14);
		Assert.True(noise.volume > far + 0.3f);
		Assert.True(Sounds("badNoise"));
		Assert.DoesNotContain("SoulSearch.png", Shown());
		Run("wait 4.5");
		Vector3 caught = hunter.transform.position;
		// By 8 s the hunter has caught the player: the retry screen shows, and the hunter then
		// stays where it stopped.
		Assert.Contains("Retry.png", Shown());
		Run("wait 1");
		Assert.Equal(caught, hunter.transform.position);
		Click("Retry.png");
		hunter = Tagged("hunter");
		Run("wait 1.5");
		// On the retry, the player placed at x -60 makes the hunter stop for good. The fade then
		// runs, halfway after 3.5 s and full after 7.6 s.
		Put(-60, 1.5f);
		Run("wait 0.5");
		Vector3 stopped = hunter.transform.position;
		Run("wait 3.5");
		Assert.Equal(stopped, hunter.transform.position);
		Assert.InRange(iTween.cameraFadeAmount, 0.45f, 0.55f);
		Run("wait 4.1");
		Assert.Equal(1, iTween.cameraFadeAmount);
		Assert.Equal("StoryTunnel_3", Application.loadedLevelName);
		Run("wait 2");
		// The next level, StoryTunnel_10, loads only 2 s after the fade is full.
		Assert.Equal("StoryTunnel_10", Application.loadedLevelName);
	}
}
