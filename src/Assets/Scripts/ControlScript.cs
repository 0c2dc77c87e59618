/*
 * Generates a 15×15 maze over several frames, builds it from wall prefabs, then runs the game: it
 * tracks how far the player has wandered, spawns shadow and death apparitions, handles the single
 * gunshot and draws status labels. Start allocates the cells and launches BuildMaze. BuildMaze
 * carves random walks with BuildPart, floods from cell (0,0) with SpreadFlow and patches unreached
 * cells with CheckFlow until all are connected, then instantiates pieces with AssembleMaze. Update
 * and FixedUpdate act only after donebuilding is set, while IncreaseDistance darkens the scene as
 * maxdist grows and detects the exit. gameover, youwin, firedbullet and dactive are shared with
 * DeathScript, which can end the game and clears dactive when it fades.
 */
using UnityEngine;
using System.Collections;

public class ControlScript : MonoBehaviour {
	
	/// <summary>
	/// One maze cell. The four booleans mark open sides, where north is j+1, south j-1, east i+1
	/// and west i-1. which indexes MazeParts, parts holds the instantiated piece, and flow marks
	/// reachability from (0,0) during the connectivity pass.
	/// </summary>
	public class Section {
		public bool built;
		public bool north;
		public bool south;
		public bool east;
		public bool west;
		public bool flow;
		public int which;
		public GameObject parts;
		
		public Section() {
			built = false;
			north = false;
			south = false;
			east = false;
			west = false;
			which = 0;
			parts = null;
			flow = false;
		}
	}

	/// <summary>
	/// Indexed [i,j]. Cell (i,j) sits at world (i*10, 0, j*10). Start must fill it with Sections
	/// before BuildMaze runs.
	/// </summary>
	public Section[,] Maze = new Section[15,15];
	
	public bool donebuilding;
	public GameObject[] MazeParts = new GameObject[3];
	public GameObject spawnpoint;

	/// <summary>
	/// Fixed steps between game over and the Play Again buttons appearing.
	/// </summary>
	public int countdown = 125;
	/// <summary>
	/// Fixed steps of movement input between footstep sounds.
	/// </summary>
	public int footcount = 20;
	public AudioSource footstep;
	public bool playagain;
	public Transform player;
	
	public AudioClip[] shsound = new AudioClip[8];
	/// <summary>
	/// Fixed steps until the next spawn roll. It is re-rolled to 100–300 after each roll.
	/// </summary>
	public int spawnchance = 200;
	public DeathScript dactive;
	public GameObject shadow;
	public GameObject death;
	public GameObject poof;
	public AudioClip surprise;
	
	/// <summary>
	/// The gun fires once. After that, Fire only plays the empty click, and spawns become more
	/// likely and can appear in view.
	/// </summary>
	public bool firedbullet;
	public AudioClip gunshot;
	public AudioClip empty;
	public ParticleSystem flash;
	public ParticleSystem smoke;
	public AudioSource uhoh;
	public Light flashlight;
	public Light nearby;
	public ParticleSystem fogcloud;
	/// <summary>
	/// Farthest distance the player has reached from the world origin. It only grows, and drives
	/// darkness, audio volume and spawn odds.
	/// </summary>
	public float maxdist;
	
	public bool gameover;
	public bool youwin;
	public GUISkin gooey;
	public bool usevr;
	public Camera cam;
	public Camera ocl;
	public Camera ocr;
	public OVRCameraController oculus;
	public Light altflashlight;
	public GlowEffect glowy;
	/// <summary>
	/// Fixed steps after the shot before the muzzle-lit nearby light is dimmed.
	/// </summary>
	public int flashcd = 5;
				
	/// <summary>
	/// Returns the Respawn-tagged object closest to the player but more than 2 units away, or
	/// (-10,-10,-10) when none qualifies.
	/// </summary>
	private Vector3 FindNearestSpawn() {
		float dlow = 99999f;
		GameObject obj = null;
		GameObject[] objs = GameObject.FindGameObjectsWithTag("Respawn");
		foreach(GameObject o in objs) {
			// Points in view are skipped until the player is deep in (maxdist ≥ 135) or has fired.
			if(!o.renderer.isVisible || maxdist >= 135f || firedbullet) {
				if(Vector3.Distance(o.transform.position, player.position) < dlow && Vector3.Distance(o.transform.position, player.position) > 2f) {
					obj = o;
					dlow = Vector3.Distance(o.transform.position, player.position);
				}
			}
		}
		if(obj != null) {
			return obj.transform.position;
		}
		// Sentinel far outside the maze. Callers test pos.x > -6 to reject it.
		return new Vector3(-10f, -10f, -10f);
	}
	
	/// <summary>
	/// Carves a random walk from (i,j), with dir being the side it was entered through (0 for a
	/// fresh start). It opens the exit side, then either recurses into an unbuilt neighbour or
	/// opens that built neighbour's facing side and stops, so every passage is open on both cells.
	/// </summary>
	private void BuildPart(int i, int j, int dir) {
		int d;
		int fi = 0;
		int fj = 0;

		Maze[i,j].built = true;
		Maze[i,j].which = (int)(Random.value*3);

		switch(dir) {
		case 0:
			break;
		case 1:
			Maze[i,j].north = true;
			break;
		case 2:
			Maze[i,j].south = true;
			break;
		case 3:
			Maze[i,j].east = true;
			break;
		case 4:
			Maze[i,j].west = true;
			break;
		}
			
		// Re-rolls until the direction stays inside the grid and is not the entry side. Outer
		// edges are therefore never opened here, which SpreadFlow relies on.
		do {
			d = (int)(Random.value*4)+1;
			switch(d) {
			case 1:
				if(j >= 14) {
					d = 0;
				} else {
					fi = i;
					fj = j+1;
				}
				break;
			case 2:
				if(j <= 0) {
					d = 0;
				} else {
					fi = i;
					fj = j-1;
				}
				break;
			case 3:
				if(i >= 14) {
					d = 0;
				} else {
					fi = i+1;
					fj = j;
				}
				break;
			case 4:
				if(i <= 0) {
					d = 0;
				} else {
					fi = i-1;
					fj = j;
				}
				break;
			}
		} while(d == dir || d == 0);

		// After opening the side, d is flipped to the opposite direction so it names the
		// neighbour's side facing back. For example, north (1) becomes 2, the south side of (i,
		// j+1).
		switch(d) {
		case 1:
			Maze[i,j].north = true;
			d = 2;
			break;
		case 2:
			Maze[i,j].south = true;
			d = 1;
			break;
		case 3:
			Maze[i,j].east = true;
			d = 4;
			break;
		case 4:
			Maze[i,j].west = true;
			d = 3;
			break;
		}

		// Recursion depth can reach the length of the walk, at most 225 cells.
		if(!Maze[fi,fj].built) {
			BuildPart(fi, fj, d);
		} else {
			switch(d) {
			case 1:
				Maze[fi,fj].north = true;
				d = 2;
				break;
			case 2:
				Maze[fi,fj].south = true;
				d = 1;
				break;
			case 3:
				Maze[fi,fj].east = true;
				d = 4;
				break;
			case 4:
				Maze[fi,fj].west = true;
				d = 3;
				break;
			}	
		}
	}

	/// <summary>
	/// True once every one of the 225 cells has been carved into by some walk.
	/// </summary>
	private bool MazeDone() {
		for(int i = 0; i <= 14; i++) {
			for(int j = 0; j <= 14; j++) {
				if(!Maze[i,j].built) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Places the chosen piece and removes each tagged wall child whose side is open. It also drops
	/// a spawnpoint 2.5 units from the centre toward that opening, so spawns sit in doorways.
	/// </summary>
	private void AssembleMaze(int i, int j) {
		Maze[i,j].parts = (GameObject) Instantiate(MazeParts[Maze[i,j].which], new Vector3(i*10, 0, j*10), Quaternion.identity);

		// Destroy is deferred to the end of the frame, so childCount and child indices stay stable
		// while walls are removed.
		for (int h = 0; h < Maze[i,j].parts.transform.childCount; h++) {
			if(Maze[i,j].parts.transform.GetChild(h).tag == "NorthWall") {
				if(Maze[i,j].north) {
					DestroyObject(Maze[i,j].parts.transform.GetChild(h).gameObject);
					Instantiate(spawnpoint, new Vector3(i*10, 0.5f, j*10+2.5f), Quaternion.identity);
				}
			} else if(Maze[i,j].parts.transform.GetChild(h).tag == "SouthWall") {				
				if(Maze[i,j].south) {
					DestroyObject(Maze[i,j].parts.transform.GetChild(h).gameObject);
					Instantiate(spawnpoint, new Vector3(i*10, 0.5f, j*10-2.5f), Quaternion.identity);
				}
			} else if (Maze[i,j].parts.transform.GetChild(h).tag == "EastWall") {				
				if(Maze[i,j].east) {
					DestroyObject(Maze[i,j].parts.transform.GetChild(h).gameObject);
					Instantiate(spawnpoint, new Vector3(i*10+2.5f, 0.5f, j*10), Quaternion.identity);
				}
			} else if (Maze[i,j].parts.transform.GetChild(h).tag == "WestWall") {				
				if(Maze[i,j].west) {
					DestroyObject(Maze[i,j].parts.transform.GetChild(h).gameObject);
					Instantiate(spawnpoint, new Vector3(i*10-2.5f, 0.5f, j*10), Quaternion.identity);
				}
			}
		}
	}

	/// <summary>
	/// Depth-first flood fill through open sides. A neighbour's flow is set before recursing, so
	/// each cell is entered once. There are no bounds checks, which holds only while no outer side
	/// is open.
	/// </summary>
	private void SpreadFlow(int i, int j) {
		bool n = false;
		bool s = false;
		bool e = false;
		bool w = false;
		
		if(Maze[i,j].north && !Maze[i,j+1].flow) {
			Maze[i,j+1].flow = true;
			n = true;
		}
		if(Maze[i,j].south && !Maze[i,j-1].flow) {
			Maze[i,j-1].flow = true;
			s = true;
		}
		if(Maze[i,j].east && !Maze[i+1,j].flow) {
			Maze[i+1,j].flow = true;
			e = true;
		}
		if(Maze[i,j].west && !Maze[i-1,j].flow) {
			Maze[i-1,j].flow = true;
			w = true;
		}

		if(n) {
			SpreadFlow(i, j+1);
		}
		if(s) {
			SpreadFlow(i, j-1);
		}
		if(e) {
			SpreadFlow(i+1, j);
		}
		if(w) {
			SpreadFlow(i-1, j);
		}
	}

	/// <summary>
	/// Returns true while any cell is unreached. Each unreached cell that borders a reached cell
	/// gets a two-sided passage to the first such neighbour in north, south, east, west order, so
	/// repeated flood passes eventually connect the whole grid.
	/// </summary>
	private bool CheckFlow() {
		bool stop = false;

		for(int i = 0; i <= 14; i++) {
			for(int j = 0; j <= 14; j++) {
				if(!Maze[i,j].flow) {
					stop = true;
					if(!Maze[i,j].north && j < 14 && Maze[i,j+1].flow) {
						Maze[i,j].north = true;
						Maze[i,j+1].south = true;
					} else if(!Maze[i,j].south && j > 0 && Maze[i,j-1].flow) {
						Maze[i,j].south = true;
						Maze[i,j-1].north = true;
					} else if(!Maze[i,j].east && i < 14 && Maze[i+1,j].flow) {
						Maze[i,j].east = true;
						Maze[i+1,j].west = true;
					} else if(!Maze[i,j].west && i > 0 && Maze[i-1,j].flow) {
						Maze[i,j].west = true;
						Maze[i-1,j].east = true;
					}
				}
			}
		}

		return stop;
	}

	/// <summary>
	/// Every 0.1 s until gameover, updates the darkness from maxdist and checks the distance to the
	/// exit at (150,0,140), the east edge of cell (14,14).
	/// </summary>
	private IEnumerator IncreaseDistance() {
		float colorcalc;
		float endcalc;

		do {
			if(Vector3.Distance(player.position, new Vector3(0f,0f,0f)) > maxdist) {
				maxdist = Vector3.Distance(player.position, new Vector3(0f,0f,0f));
				// For example, maxdist 100 gives flashlight intensity 0.5, ambient 0.03125 - 0.05
				// (below zero) and volume 1.0. Ambient reaches zero at maxdist 62.5.
				flashlight.intensity = 1f-(maxdist/200f);
				colorcalc = 32f/1024f - maxdist/2000f;
				RenderSettings.ambientLight = new Color(colorcalc, colorcalc, colorcalc);
				cam.backgroundColor = new Color(colorcalc, colorcalc, colorcalc);
				ocl.backgroundColor = new Color(colorcalc, colorcalc, colorcalc);
				ocr.backgroundColor = new Color(colorcalc, colorcalc, colorcalc);
				GetComponent<AudioSource>().volume = maxdist/100f;
			}
			
			// Within 10 units of the exit, glow turns on. Within 1 unit the player wins.
			endcalc = Vector3.Distance(player.position, new Vector3(150f, 0f, 140f));
			
			if(endcalc > 10f) {
				glowy.glowIntensity = 0f;
				glowy.enabled = false;
			} else {
				glowy.enabled = true;
				// For example, endcalc 2 gives (6-2)/4 = 1.0 and endcalc 6 gives 0.
				glowy.glowIntensity = (6f - endcalc)/4f;
				
				if(endcalc < 1f) {
					player.position = new Vector3(-20f, 0.26f, -20f);
					RenderSettings.ambientLight = new Color(0, 0, 0);
					flashlight.enabled = false;
					nearby.enabled = false;
					gameover = true;
					youwin = true;
				}
			}
			
			yield return new WaitForSeconds(0.1f);
		} while(!gameover);
	}
	
	/// <summary>
	/// Spreads generation across frames so the LOADING label can draw. The order is carve until all
	/// cells are built, connect until flow reaches all, then open the exit, assemble one cell per
	/// frame and finally release the player.
	/// </summary>
	private IEnumerator BuildMaze() {
		int attempts = 0;
		int i, j;
		
		do {
			do {
				i = (int)(Random.value*15);
				j = (int)(Random.value*15);
				attempts++;
				// Yields every 1000 failed picks so that finding the last few unbuilt cells cannot
				// stall a single frame.
				if(attempts == 1000) {
					attempts = 0;
					yield return null;
				}
			} while(Maze[i,j].built);
			attempts = 0;
			BuildPart(i, j, 0);
			yield return null;
		} while(!MazeDone());

		// Resets reachability to just (0,0) on each pass, because CheckFlow's new passages can
		// make more cells reachable than the last flood found.
		do {
			for(i = 0; i <= 14; i++) {
				for(j = 0; j <= 14; j++) {
					if(i == 0 && j == 0) {
						Maze[0, 0].flow = true;
					} else {
						Maze[i,j].flow = false;
					}
				}
			}
			SpreadFlow(0, 0);
			yield return null;
		} while(CheckFlow());
		
		Maze[0,0].which = 1;
		// The exit is opened only after the flood passes. An open east side on i=14 would make
		// SpreadFlow index i=15.
		Maze[14,14].east = true;
		
		// One AssembleMaze call per frame, for 225 frames.
		for(i = 0; i <= 14; i++) {
			for(j = 0; j <= 14; j++) {
				AssembleMaze(i, j);
				yield return null;
			}
		}
		
		player.position = new Vector3(0f, 0.26f, 0f);
		flashlight.enabled = true;
		nearby.enabled = true;
		StartCoroutine("IncreaseDistance");
		donebuilding = true;
	}
	
	// Use this for initialization
	private void Start () {
		Screen.lockCursor = true;

		// A stored usevr of 1 switches to the two eye cameras.
		if(PlayerPrefs.GetInt("usevr", 0) == 1) {
			usevr = true;
		}
		if(usevr) {
			cam.enabled = false;
			ocl.enabled = true;
			ocr.enabled = true;
			// Every later use of flashlight then drives the alternate light.
			flashlight = altflashlight;
			oculus.enabled = true;
			oculus.IPD = 0.016f;
			oculus.NearClipPlane = 0.01f;
			oculus.FarClipPlane = 20f;
		}
		
		// Must complete before BuildMaze starts, because BuildPart and MazeDone dereference every
		// cell.
		for(int i = 0; i <= 14; i++) {
			for(int j = 0; j <= 14; j++) {
				Maze[i,j] = new Section();
			}
		}
		StartCoroutine("BuildMaze");
	}
	
	private void OnGUI() {
		GUI.skin = gooey;

		// In VR, each label is drawn twice, at a quarter and at three quarters of the screen
		// width, once per eye.
		if(!donebuilding) {
			if(usevr) {
				GUI.Label(new Rect(Screen.width/4, Screen.height/2-25, 100, 50), "LOADING...");
				GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2-25, 100, 50), "LOADING...");
			} else {
				GUI.Label(new Rect(Screen.width/2-50, Screen.height/2-25, 100, 50), "LOADING...");
			}
		} else if(gameover) {
			if(youwin) {
				if(usevr) {
					GUI.Label(new Rect(Screen.width/4, Screen.height/2-25, 100, 50), "You win!");
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2-25, 100, 50), "You win!");
				} else {
					GUI.Label(new Rect(Screen.width/2-50, Screen.height/2-25, 100, 50), "You win!");
				}
			} else {
				if(usevr) {
					GUI.Label(new Rect(Screen.width/4, Screen.height/2-25, 100, 50), "You are dead...");
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/2-25, 100, 50), "You are dead...");
				} else {
					GUI.Label(new Rect(Screen.width/2-50, Screen.height/2-25, 100, 50), "You are dead...");
				}
			}
			if(playagain) {
				if(usevr) {
					if(GUI.Button(new Rect(Screen.width/4-50, Screen.height/2+25, 100, 50), "Play Again") || GUI.Button(new Rect(Screen.width/4*3-150, Screen.height/2+25, 100, 50), "Play Again")) {
						Application.LoadLevel(0);
					}
					if(GUI.Button(new Rect(Screen.width/4+50, Screen.height/2+25, 100, 50), "Quit") || GUI.Button(new Rect(Screen.width/4*3-50, Screen.height/2+25, 100, 50), "Quit")) {
						Application.Quit();
					}
				} else {
					if(GUI.Button(new Rect(Screen.width/2-100, Screen.height/2+25, 100, 50), "Play Again")) {
						Application.LoadLevel(0);
					}
					if(GUI.Button(new Rect(Screen.width/2, Screen.height/2+25, 100, 50), "Quit")) {
						Application.Quit();
					}		
				}
			}
		} else if(Input.GetButton("Coordinates")) {
			if(firedbullet) {
				// Cells are 10 units wide and centred on multiples of 10, so adding 5 and dividing
				// by 10 gives the cell index. For example, x = 37 gives 42/10 = 4.
				var coordx = (int)((player.transform.position.x+5)/10);
				var coordz = (int)((player.transform.position.z+5)/10);
				if(usevr) {
					GUI.Label(new Rect(Screen.width/4, Screen.height/4*3-25, 100, 50), coordx.ToString() + " / " + coordz.ToString());
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/4*3-25, 100, 50), coordx.ToString() + " / " + coordz.ToString());
				} else {
					GUI.Label(new Rect(Screen.width/2-50, Screen.height/4*3-25, 100, 50), coordx.ToString() + " / " + coordz.ToString());
				}
			} else {
				if(usevr) {
					GUI.Label(new Rect(Screen.width/4, Screen.height/4*3-25, 100, 50), "? / ?");
					GUI.Label(new Rect(Screen.width/4*3-100, Screen.height/4*3-25, 100, 50), "? / ?");
				} else {
					GUI.Label(new Rect(Screen.width/2-50, Screen.height/4*3-25, 100, 50), "? / ?");
				}
			}
		}
	}
	
	// Update is called once per frame
	private void Update () {
		if(donebuilding && !gameover) {
			fogcloud.transform.position = player.position;
			// The first press fires the only bullet. Later presses play the empty clip.
			if(Input.GetButtonDown("Fire")) {
				Screen.lockCursor = true;
				if(firedbullet) {
					AudioSource.PlayClipAtPoint(empty, player.transform.position);
				} else {
					AudioSource.PlayClipAtPoint(gunshot, player.transform.position);
					firedbullet = true;
					nearby.intensity = 2f;
					flash.Play();
					smoke.Play();
					if(dactive != null) {
						RaycastHit hit;
						
						// The ray can end the game only while a death apparition exists, and only
						// if it hits an object tagged Death.
						Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
						if(Physics.Raycast(ray, out hit)) {
							print (hit.collider.gameObject.name);
							if(hit.collider.gameObject.tag == "Death") {
								AudioSource.PlayClipAtPoint(shsound[7], player.position);
								dactive.decay = true;
								gameover = true;
								youwin = true;
							}
						}
					}
				}
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	// Update is called a fixed amount per second
	private void FixedUpdate () {
		// After the shot, nearby (set to 2) is dimmed to 0.05 when the counter passes 1, about
		// four fixed steps later.
		if(firedbullet && flashcd > 0) {
			flashcd--;
			if(flashcd == 1) {
				nearby.intensity = 0.05f;
			}
		}
		if(donebuilding && !gameover) {

			// A footstep sounds every 20 fixed steps of held movement, at pitch 1.5–2.0. Releasing
			// the input restarts the count.
			if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0) {
				footcount--;
				if(footcount <= 0) {
					footcount = 20;
					footstep.pitch = Random.value/2 + 1.5f;
					footstep.Play();
				}
			} else {
				footcount = 20;
			}

			if(firedbullet && uhoh.volume < 1f) {
				uhoh.volume += 0.001f;
			}

			// A roll of spawnpick is compared against multiples of maxdist. For example, with
			// maxdist 80, a pick under 60 spawns something, under 6 a death if none is active, and
			// under 160 only plays a sound. The range is halved after the shot, so these become
			// more likely.
			spawnchance--;
			if(spawnchance <= 0) {
				spawnchance = (int)(Random.value*200)+100;
				float spawnpick;
				if(firedbullet) {
					spawnpick = Random.value*200;
				} else {
					spawnpick = Random.value*400;
				}
				if(spawnpick < maxdist*0.75f) {
					Vector3 pos = FindNearestSpawn();
					// Skips the spawn when FindNearestSpawn found no candidate.
					if(pos.x > -6f) {
						if(spawnpick < maxdist*0.075f && dactive == null) {
							GameObject wraith = (GameObject)Instantiate(death, pos, Quaternion.identity);
							Instantiate(poof, pos, Quaternion.identity);
							dactive = wraith.GetComponent<DeathScript>();
						} else {
							Instantiate(shadow, pos, Quaternion.identity);
							Instantiate(poof, pos, Quaternion.identity);
						}
						AudioSource.PlayClipAtPoint(shsound[(int)(Random.value*6)], pos);
					}
				} else if(spawnpick < maxdist*2f) {
					Vector3 pos = FindNearestSpawn();
					AudioSource.PlayClipAtPoint(shsound[(int)(Random.value*6)], pos);
				}
			}
		} else if(gameover && countdown > 0) {
			// Runs only after game over. It frees the cursor and, after 125 fixed steps, blacks
			// out the scene and enables the Play Again and Quit buttons.
			countdown--;
			Screen.lockCursor = false;
			if(countdown <= 0) {
				player.position = new Vector3(-20f, 0.26f, -20f);
				RenderSettings.ambientLight = new Color(0, 0, 0);
				flashlight.enabled = false;
				nearby.enabled = false;
				playagain = true;
			}
		}
	}
}
