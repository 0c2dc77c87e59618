// The engine's host part: builds what the title (level 0) and game (level 1) scenes hold, and plays them from typed commands.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Drives the engine from text: each Command applies one input, runs Engine.Frame and calls Report,
/// which prints only what changed.
/// </summary>
public static class Play {
	/// <summary>
	/// Hold the screen text and level last printed, so Report skips output that has not changed.
	/// </summary>
	static string shown;
	static int level;

	public static void Main() {
		Begin();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Command(line);
		}
	}

	public static void Begin() {
		Engine.levels = new Action[] { Title, Game };
		Engine.quit = false;
		Engine.held.Clear();
		Engine.drawn.Clear();
		Engine.Load(0);
		shown = "";
		// As -1 matches no level, the first Report prints level 0; no screen line appears, as no
		// frame has drawn yet.
		level = -1;
		Report();
	}

	public static void Command(string line) {
		// Splitting into at most two parts keeps spaces inside the argument: "click New Game"
		// gives the command click and rest New Game.
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		string[] place = rest.Split(' ');
		float x = 0f, z = 0f, frames = 1f;
		// point needs exactly two numbers and a Player: "goto 3 -2.5" sets x 3 and z -2.5; a third
		// word makes goto and face print ?.
		bool point = place.Length == 2 && player != null && Number(place[0], out x) && Number(place[1], out z);
		// The first GUI control with that label takes the click in the next OnGUI; Frame clears it
		// afterwards.
		if (words[0] == "click" && rest != "") {
			Engine.click = rest;
		} else if (words[0] == "press" && rest != "") {
			// down is emptied at the end of each frame, so press acts for one frame, while hold
			// lasts until release.
			Engine.down.Add(rest);
		} else if (words[0] == "hold" && rest != "") {
			Engine.held.Add(rest);
		} else if (words[0] == "release" && rest != "") {
			Engine.held.Remove(rest);
		} else if (words[0] == "goto" && point) {
			player.transform.position = new Vector3(x, player.transform.position.y, z);
		} else if (words[0] == "face" && point) {
			player.transform.LookAt(new Vector3(x, player.transform.position.y, z));
		} else if (words[0] != "wait" || !Number(rest, out frames)) {
			Console.WriteLine("?");
			return;
		}
		for (int n = 0; n < frames && !Engine.quit; n++) {
			Engine.Frame();
		}
		Report();
	}

	static bool Number(string text, out float value) {
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	static void Report() {
		// Double newlines are replaced first so a blank line becomes one space, not two: "A\n\nB"
		// reports as "A B".
		string screen = string.Join(" | ", Engine.drawn).Replace("\n\n", " ").Replace('\n', ' ');
		if (screen != shown) {
			Console.WriteLine("screen: " + (shown = screen));
		}
		if (Engine.level != level) {
			Console.WriteLine("level " + (level = Engine.level));
		}
		if (Engine.quit) {
			Console.WriteLine("quit");
		}
	}

	static T Make<T>(string name, Transform parent = null, string tag = "Untagged") where T : Component, new() {
		return Thing(name, parent, tag).AddComponent<T>();
	}

	static GameObject Thing(string name, Transform parent, string tag) {
		GameObject g = new GameObject(name);
		g.tag = tag;
		g.transform.parent = parent;
		return g;
	}

	/// <summary>
	/// Frame skips disabled behaviours, so these get no Start or messages until something enables
	/// them.
	/// </summary>
	static T Off<T>(T behaviour) where T : Behaviour {
		behaviour.enabled = false;
		return behaviour;
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}

	static AudioSource Source(string name, float volume, GameObject owner) {
		AudioSource source = owner.AddComponent<AudioSource>();
		source.clip = Clip(name);
		source.volume = volume;
		return source;
	}

	static void Title() {
		SwingScript swing = Make<SwingScript>("Swinging Light");
		swing.gameObject.AddComponent<Light>().intensity = 0f;
		swing.theme = Source("theme", 0f, new GameObject("Theme"));
		swing.gooey = new GUISkin();
		swing.cam = Make<Camera>("Main Camera", null, "MainCamera");
		swing.oculus = Off(Make<OVRCameraController>("OVRCameraController"));
		swing.ocl = Off(Make<Camera>("CameraLeft", swing.oculus.transform));
		swing.ocr = Off(Make<Camera>("CameraRight", swing.oculus.transform));
	}

	static void Game() {
		ControlScript cs = Make<ControlScript>("GameController", null, "GameController");
		Source("ambient", 0f, cs.gameObject);
		cs.player = new GameObject("Player").transform;
		cs.player.gameObject.tag = "Player";
		cs.cam = Make<Camera>("Main Camera", cs.player, "MainCamera");
		cs.glowy = Off(cs.cam.gameObject.AddComponent<GlowEffect>());
		cs.oculus = Off(Make<OVRCameraController>("OVRCameraController", cs.player));
		// ocl also carries the MainCamera tag but starts disabled, so Camera.main finds cs.cam.
		cs.ocl = Off(Make<Camera>("CameraLeft", cs.oculus.transform, "MainCamera"));
		cs.ocr = Off(Make<Camera>("CameraRight", cs.oculus.transform));
		cs.flashlight = Off(Make<Light>("Flashlight", cs.cam.transform));
		cs.altflashlight = Off(Make<Light>("Alternative Flashlight", cs.ocl.transform));
		cs.nearby = Off(Make<Light>("Nearby Light", cs.player));
		cs.fogcloud = Make<ParticleSystem>("fogcloud");
		cs.flash = Make<ParticleSystem>("flash", cs.player);
		cs.smoke = Make<ParticleSystem>("smoke", cs.player);
		cs.footstep = Source("footstep", 1f, cs.player.gameObject);
		cs.uhoh = Source("uhoh", 0f, new GameObject("Uh-oh"));
		for (int i = 0; i < cs.shsound.Length; i++) {
			cs.shsound[i] = Clip("shadow" + i);
		}
		cs.surprise = Clip("surprise");
		cs.gunshot = Clip("gunshot");
		cs.empty = Clip("empty");
		cs.gooey = new GUISkin();
		for (int i = 0; i < cs.MazeParts.Length; i++) {
			cs.MazeParts[i] = new GameObject("MazePart" + i);
			foreach (string wall in new[] { "NorthWall", "SouthWall", "EastWall", "WestWall" }) {
				Thing(wall, cs.MazeParts[i].transform, wall);
			}
			// Prefab takes the part and its walls out of the scene, so they only serve as
			// templates that Instantiate copies.
			Engine.Prefab(cs.MazeParts[i]);
		}
		cs.spawnpoint = Engine.Prefab(Make<Renderer>("SpawnPoint", null, "Respawn").gameObject);
		cs.shadow = Engine.Prefab(Make<ShadowScript>("Shadow").gameObject);
		// Components added after Prefab still reach every copy, as Copy clones the template's
		// components.
		cs.shadow.AddComponent<Renderer>();
		cs.death = Engine.Prefab(Make<DeathScript>("Wraith", null, "Death").gameObject);
		cs.death.AddComponent<Renderer>();
		cs.death.AddComponent<Collider>();
		cs.poof = Engine.Prefab(Make<ParticleSystem>("Poof").gameObject);
		cs.poof.AddComponent<PoofScript>();
	}
}
