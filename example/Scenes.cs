/*
 * Turns a scene name into live objects, dispatching in Build by exact name and, for levels, by
 * name prefix. Every call first makes a GameData with its clips. Levels then share a common layer
 * (camera, HUD, audio, player, ground, stage bounds and props), and Mission, Chase or Overworld
 * add their own parts. The small helpers layer on one another: Make creates and places, Shown adds
 * a Renderer, Part offsets a Shown child from its parent, and Particles and Box attach components.
 * Objects handed to scripts are wired as soon as they exist, so most scripts find their references
 * filled in.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds, for each scene name that the code loads, the objects that its scripts need: scenes
/// are not written, so this plays their part. Clips and sprites are blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The branches compare exact, case-sensitive names. Any name that matches none of the four, a
	/// typo included, is built as a level, so a wrong name still gives a playable scene rather than
	/// an error.
	/// </summary>
	public static void Build(string name)
	{
		// Writes e.g. "level Overworld" to the console for each scene built.
		Console.WriteLine("level " + name);
		// Every scene has its GameData; GameData.Start lets it give way to the one kept from the first.
		GameData data = Make("GameData").AddComponent<GameData>();
		// Only the front-end music gets a 60-second length; the menu sounds take Clip's default of
		// 1.
		data.feMusicClip = Clip("feMusic", 60);
		data.buttonForwardClip = Clip("buttonForward");
		data.buttonBackClip = Clip("buttonBack");
		data.tickClip = Clip("tick");
		data.titleClip = Clip("title");
		if (name == "Intro")
			Make("Intro").AddComponent<IntroFlow>().logo = Make("Logo", 0, 0, 0, null, "logo");
		else if (name == "FrontEnd")
			FrontEnd();
		else if (name == "Level_Select_Screen")
		{
			LevelSelectLayout layout = Make("Level Select").AddComponent<LevelSelectLayout>();
			layout.buttonToolkit = Toolkit("Buttons");
			layout.textToolkit = Toolkit("Text");
		}
		else if (name == "Level_List")
		{
			LevelSelectScreen list = Make("Level List").AddComponent<LevelSelectScreen>();
			list.buttonToolkit = Toolkit("Buttons");
			list.textToolkit = Toolkit("Text");
		}
		else
			Level(name);
	}

	/// <summary>
	/// Parent is set before position, and position is world space, so a child lands at exactly (x,
	/// y, z) whatever its parent's place. Unless a tag is passed, the object is "Untagged".
	/// </summary>
	static GameObject Make(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null, string tag = "Untagged")
	{
		var go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// Size is in the object's local axes; trigger boxes report overlaps without blocking, while
	/// solid ones collide.
	/// </summary>
	static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return box;
	}

	static ParticleSystem Particles(string name, GameObject parent)
	{
		// The emitter copies the parent's x and y but always sits at z 0, whatever the parent's
		// depth.
		return Make(name, parent.transform.position.x, parent.transform.position.y, 0, parent).AddComponent<ParticleSystem>();
	}

	/// <summary>
	/// Length defaults to 1 second; only music and long cues pass their own.
	/// </summary>
	static AudioClip Clip(string name, float length = 1) { return new AudioClip(name, length); }

	static UIToolkit Toolkit(string name) { return Make(name).AddComponent<UIToolkit>(); }

	/// <summary>
	/// Make plus a Renderer, for the objects that are meant to be seen.
	/// </summary>
	static GameObject Shown(string name, float x, float y, float z = 0, GameObject parent = null, string tag = "Untagged")
	{
		GameObject go = Make(name, x, y, z, parent, tag);
		go.AddComponent<Renderer>();
		return go;
	}

	/// <summary>
	/// Offsets are from the parent's world position, and z is always 0. A right eye on the level
	/// player at (0, 1.5) with (-0.3, 0.5) lands at (-0.3, 2.0, 0).
	/// </summary>
	static GameObject Part(string name, GameObject parent, float x = 0, float y = 0)
	{
		return Shown(name, parent.transform.position.x + x, parent.transform.position.y + y, 0, parent);
	}

	/// <summary>
	/// The title screen's character floats with gravity off. Its ten memory orbs carry no
	/// colliders, unlike those made by Memory.
	/// </summary>
	static void FrontEnd()
	{
		FrontEndMenu menu = Make("Menu").AddComponent<FrontEndMenu>();
		menu.buttonToolkit = Toolkit("Buttons");
		menu.textToolkit = Toolkit("Text");
		GameObject player = Make("Title Character", 0, 0, 0, null, "Player");
		player.AddComponent<Rigidbody>().useGravity = false;
		PlayerInactive character = player.AddComponent<PlayerInactive>();
		character.titleObject = Make("Title", 0, 7.5f, 0, null, "title");
		character.listener = Make("Listener", 0, 0, 0, player);
		character.rotCenter = Part("Body", player);
		character.lookAt = Part("Look At", character.rotCenter, 0, 2);
		character.eyeRight = Part("Right Eye", player, -0.3f, 0.5f);
		character.eyeLeft = Part("Left Eye", player, 0.3f, 0.5f);
		character.rightShoulder = Part("Right Shoulder", player, -0.6f);
		character.leftShoulder = Part("Left Shoulder", player, 0.6f);
		character.memories = new HauntMemory[10];
		for (int i = 0; i < 10; i++)
		{
			// Spaced 1.5 apart along y -4: memory 1 at x 6 down to memory 10 at x 6 - 9 * 1.5 =
			// -7.5.
			GameObject orb = Make("Memory " + (i + 1), 6 - i * 1.5f, -4, 0, null, "orb");
			character.memories[i] = orb.AddComponent<HauntMemory>();
			character.memories[i].myModel = Part("Orb", orb);
			character.memories[i].collectParticles = Particles("Sparks", orb);
		}
		// The camera stands 30 units out on z, looking back at the row of orbs at z 0.
		GameObject cam = Make("Main Camera", 0, 0, 30, null, "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<TitleScreenFollowCamera>();
	}

	// Every other name is a level; missions, chases and the overworlds add their own parts.
	static void Level(string name)
	{
		GameObject cam = Make("Main Camera", 0, 3, 30, null, "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraFollow>();
		HUD hud = Make("HUD").AddComponent<HUD>();
		hud.buttonToolkit = Toolkit("Buttons");
		hud.textToolkit = Toolkit("Text");
		// The spirit is built once per level and kept on the HUD, which clones it at the player's
		// position when a soul search starts.
		hud.soulSearchPrefab = Spirit();
		AudioManager audio = Make("Audio").AddComponent<AudioManager>();
		audio.levelMusicClip = Clip("levelMusic", 60);
		audio.secondaryMusicClip = Clip("secondaryMusic", 60);
		audio.missionCompleteClip = Clip("missionComplete", 5);
		audio.soulSearchClip = Clip("soulSearch", 10);

		GameObject player = Make("Player", 0, 1.5f, 0, null, "Player");
		player.AddComponent<Rigidbody>();
		Box(player, 1, 1, 1, false);
		PlayerMovement movement = player.AddComponent<PlayerMovement>();
		// The player reads input through the same button toolkit the HUD draws on.
		movement.buttonToolkit = hud.buttonToolkit;
		// Unlike the title character's listener, this one is tagged "listener".
		movement.listener = Make("Listener", 0, 1.5f, 0, player, "listener");
		movement.rotCenter = Part("Body", player);
		// Look At hangs off the body, not the player: 2 above the body's (0, 1.5) gives (0, 3.5).
		movement.lookAt = Part("Look At", movement.rotCenter, 0, 2);
		movement.eyeRight = Part("Right Eye", player, -0.3f, 0.5f);
		movement.eyeLeft = Part("Left Eye", player, 0.3f, 0.5f);
		movement.rightShoulder = Part("Right Shoulder", player, -0.6f);
		movement.leftShoulder = Part("Left Shoulder", player, 0.6f);
		movement.soulSearchStartClip = Clip("soulSearchStart");
		movement.soulSearchStopClip = Clip("soulSearchStop");
		movement.soulDrainClip = Clip("soulDrain");

		// The ground box is centred at y -1 and is 2 high, so its top is y 0. The player's unit
		// box, centred at 1.5, starts with its bottom at y 1, half a unit up.
		Box(Make("Ground", 0, -1, 0, null, "ground"), 400, 2, 40, false);
		// A trigger centred at (0, 60) spanning x -150..150, y -20..140 and z -30..30, the play
		// space StageBoundary watches.
		Box(Make("Stage", 0, 60, 0), 300, 160, 60, true).gameObject.AddComponent<StageBoundary>();
		Box(Make("Recharge", 12, 6), 2, 2, 2, true).gameObject.AddComponent<RechargeSphere>();
		GameObject drain = Shown("Drain", -12, 6);
		Box(drain, 4, 4, 4, true);
		drain.AddComponent<SoulDrainZone>();
		JustTheEyes eyes = Make("Eyes", 5, 12, -5).AddComponent<JustTheEyes>();
		eyes.eyeRight = Part("Right Eye", eyes.gameObject, -0.5f);
		eyes.eyeLeft = Part("Left Eye", eyes.gameObject, 0.5f);
		// Part left both eyes "Untagged"; this retags them together.
		eyes.eyeRight.tag = eyes.eyeLeft.tag = "eye";
		Shown("Background", 0, 0, -20, null, "background").AddComponent<ShiftingBackground>();
		GameObject fps = Make("FPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<HUDFPS>();
		// The barrier sits at x -30, the point the mission cannon is turned toward.
		GameObject barrier = Shown("Barrier", -30, 5, 0, null, "barrier");
		Box(barrier, 2, 10, 4, false);
		barrier.AddComponent<SpiritBarrier>();

		// "M_01_01" goes to Mission and "StoryTunnel_2" to Chase; "Overworld", "Tutorial_ouya" and
		// any other name go to Overworld.
		if (name.StartsWith("M_0"))
			Mission(name);
		else if (name.StartsWith("StoryTunnel_"))
			Chase();
		else
			Overworld();
	}

	// The spirit a soul search sends out, a prefab for the HUD to clone.
	static GameObject Spirit()
	{
		GameObject spirit = Make("Spirit", 0, 0, 0, null, "SoulSearch");
		// A long trigger, 40 deep on z, so it spans the whole depth of the play space.
		Box(spirit, 2, 2, 40, true);
		SoulSearchController controller = spirit.AddComponent<SoulSearchController>();
		controller.soulPulse = Particles("Pulse", spirit);
		controller.soulSongClip = Clip("soulSong");
		controller.rotCenter = Make("Pointer Center", 0, 0, 0, spirit);
		// The pointer stands 1 above its centre, so turning the centre swings it round like a
		// needle.
		controller.pointer = Part("Pointer", controller.rotCenter, 0, 1);
		// The HUD keeps what MakePrefab returns, not the spirit built here.
		return Engine.MakePrefab(spirit);
	}

	/// <summary>
	/// The returned component is not needed by Mission, which only places three of these.
	/// </summary>
	static HauntMemory Memory(float x, float y)
	{
		GameObject orb = Make("Memory", x, y, 0, null, "orb");
		Box(orb, 2, 2, 2, true);
		HauntMemory memory = orb.AddComponent<HauntMemory>();
		memory.myModel = Part("Orb", orb);
		memory.collectParticles = Particles("Sparks", orb);
		memory.collectedClip = Clip("memoryCollected");
		memory.collectLoop = Clip("memoryLoop");
		return memory;
	}

	/// <summary>
	/// Each mission-style level gets one manager carrying the four result and failure sounds.
	/// </summary>
	static MissionManager Manager()
	{
		MissionManager manager = Make("Mission").AddComponent<MissionManager>();
		manager.starAwardClip = Clip("starAward");
		manager.completeClip = Clip("missionComplete");
		manager.missionNoteClip = Clip("missionNote");
		manager.missionFailedClip = Clip("missionFailed");
		return manager;
	}

	// M_0w_0l: three memories against goal times, a darkness ball, a cannon aimed at the
	// barrier (its balls clean themselves up) and a zap zone.
	static void Mission(string name)
	{
		MissionManager manager = Manager();
		manager.totalMissionMemoryCount = 3;
		// One goal time for each star rank, in seconds.
		manager.goalTimes = new float[] { 20, 40, 60 };
		// Characters 2 and 3 of the name, leading zeros trimmed: "M_01_01" gives "01", then "1",
		// then "world1"; "M_10_02" would give "world10".
		manager.worldNumber = "world" + name.Substring(2, 2).TrimStart('0');
		Memory(6, 4);
		Memory(8, 4);
		Memory(10, 4);

		MovingDarknessBall ball = Make("Darkness", 40, 20, 0, null, "darkness").AddComponent<MovingDarknessBall>();
		Box(ball.gameObject, 2, 2, 2, true);
		// The ball's two points lie 20 apart along x at height 20.
		ball.point1 = Make("Point 1", 40, 20);
		ball.point2 = Make("Point 2", 60, 20);

		// A template for the cannon to fire; it only becomes the cannon's ammunition through
		// MakePrefab below.
		GameObject shot = Shown("Cannonball", 0, 0);
		shot.tag = "cannonball";
		shot.AddComponent<Rigidbody>();
		shot.AddComponent<ExplosionCleanup>();
		Box(shot, 1, 1, 1, false);
		DarknessCannon cannon = Make("Cannon", -45, 5, 0, null, "cannon").AddComponent<DarknessCannon>();
		// From (-45, 5) toward the barrier at (-30, 5), so the cannon faces +x, 15 units away.
		cannon.transform.LookAt(new Vector3(-30, 5, 0));
		cannon.cannonball = Engine.MakePrefab(shot);

		Box(Make("Zap", -20, 15, 0, null, "zapzone"), 6, 6, 6, true).gameObject.AddComponent<ZapZone>();
	}

	// StoryTunnel_n: a hunter behind the player and the trigger that ends the hunt ahead.
	static void Chase()
	{
		// Only the count is set here; the manager's clips come from Manager.
		Manager().hunterCount = 1;
		GameObject hunter = Make("Hunter", 25, 4, 0, null, "hunter");
		hunter.AddComponent<Rigidbody>().useGravity = false;
		hunter.AddComponent<ParticleSystem>();
		Box(hunter, 2, 2, 2, true);
		hunter.AddComponent<HunterAI>().badNoiseClip = Clip("badNoise");
		// A tall trigger centred at (-60, 20), spanning y -10..50; it stands on the side away from
		// the hunter, which starts at x 25.
		Box(Make("Shutdown", -60, 20), 4, 60, 40, true).gameObject.AddComponent<HunterShutdown>();
	}

	static PortalInteraction Portal(string name, float x, string type, string level, int point)
	{
		// Door at height 2, its button anchor 3 above at y 5, and its spawn point 4 to the right
		// at the player's starting height of 1.5.
		GameObject door = Shown(name, x, 2, 0, null, "portal");
		Box(door, 3, 4, 20, true);
		PortalInteraction portal = door.AddComponent<PortalInteraction>();
		portal.buttonEmpty = Make("Button", x, 5, 0, door);
		portal.spawnPointInt = point;
		portal.spawnPoint = Make("Spawn " + point, x + 4, 1.5f);
		portal.portalType = type;
		portal.levelLink = level;
		// The HUD prompt shows the linked level's name as the title.
		portal.portalTitle = level;
		portal.doorFX = Particles("Door Glow", door);
		portal.interactSoundClip = Clip("portalEnter");
		portal.loopClip = Clip("portalLoop");
		return portal;
	}

	// Overworld and Tutorial_ouya: an NPC level ghost tied to M_01_01, whose mission portal stays
	// hidden until it has talked; an overworld portal that needs five memories; a hidden memory;
	// the redemption portal.
	static void Overworld()
	{
		PortalInteraction mission = Portal("Mission Portal", -16, "mission", "M_01_01", 0);
		PortalInteraction tunnel = Portal("Tunnel Portal", 24, "overworld", "StoryTunnel_2", 1);
		// The first story tunnel comes before levelLink's second, under a separate field.
		tunnel.initialLevelLink = "StoryTunnel_1";
		tunnel.memoryReq = 5;
		tunnel.gameObject.AddComponent<OverworldPortal>();
		SpawnPointManager spawns = Make("Spawn Points").AddComponent<SpawnPointManager>();
		// The array index must match each portal's spawnPointInt: mission 0, tunnel 1.
		spawns.spawnPoints = new GameObject[] { mission.spawnPoint, tunnel.spawnPoint };

		// The ghost stands at x -8, between the mission portal at -16 and the player at 0.
		GameObject ghost = Shown("Ghost", -8, 2, 0, null, "ghost");
		Box(ghost, 4, 4, 20, true);
		NPCInteraction npc = ghost.AddComponent<NPCInteraction>();
		npc.LevelConnection = "M_01_01";
		npc.portalObject = mission.gameObject;
		npc.buttonEmpty = Make("Button", -8, 5, 0, ghost);
		npc.eyeRight = Part("Right Eye", ghost, -0.3f, 1);
		npc.eyeLeft = Part("Left Eye", ghost, 0.3f, 1);
		npc.disappearFX = Particles("Vanish", ghost);
		npc.dialogFX = Particles("Talk", ghost);
		npc.backdrop = Shown("Backdrop", 0, 0, 10);
		npc.interactSoundClip = new AudioClip[] { Clip("voice1"), Clip("voice2") };
		npc.apparateSFX = Clip("apparate");
		// A level ghost's last entry is cleared as it is shown: left empty.
		npc.dialogList = new string[] { "Who goes there?", "I lost a memory in the dark.", "Find it for me.", "" };
		npc.dialogListComplete = new string[] { "You found it.", "Thank you." };

		GameObject hidden = Make("Hidden Memory", 30, 12, 0, null, "memory");
		Box(hidden, 3, 3, 20, true);
		// Added before MemoryTriggerBounds so it can be handed over below as ambientSong.
		hidden.AddComponent<AudioSource>();
		MemoryTriggerBounds memory = hidden.AddComponent<MemoryTriggerBounds>();
		memory.worldNumber = "world1";
		memory.myModel = Part("Orb", hidden);
		memory.myParticles = Particles("Burst", hidden);
		memory.collectParticles = Particles("Sparks", hidden);
		memory.discoverParticles = Particles("Reveal", hidden);
		memory.ambientParticles = Particles("Ambient", hidden);
		memory.ambientSong = hidden.GetComponent<AudioSource>();
		memory.ambientSongClip = Clip("ambientSong");
		memory.collectedClip = Clip("memoryCollected");
		memory.discoveredClip = Clip("memoryDiscovered");
		memory.collectLoop = Clip("memoryLoop");

		// Carries only a Renderer and its script, with no collider of its own.
		Shown("Redemption Portal", 40, 3, 0, null, "portal").AddComponent<RedemptionPortal>();
	}
}
