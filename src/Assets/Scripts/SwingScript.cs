/*
 * Runs the title screen: FixedUpdate fades the theme music and light in, and once that finishes,
 * OnGUI shows a button that steps through credits, goal text and tips, then loads scene 1. The
 * usevr flag is shared by both: Start restores it from PlayerPrefs, a toggle on the text pages
 * changes it, and either path swaps the flat camera for the three Oculus components. In VR every
 * label, button and toggle is drawn twice, centred on the left and right halves of the screen.
 * FixedUpdate also swings the object back and forth about its y axis.
 */
using UnityEngine;

public class SwingScript : MonoBehaviour {
	public bool swingleft = false;
	
	public float swingamt = 0.02f;
	
	/// <summary>
	/// firstclick and secondclick record progress through the three pages; both set means the next
	/// click starts the game.
	/// </summary>
	public bool firstclick = false;
	public bool secondclick = false;
	
	public bool fadein = false;
	
	public AudioSource theme;
	
	public GUISkin gooey;
	
	public bool usevr = false;
	public Camera cam;
	public Camera ocl;
	public Camera ocr;
	public OVRCameraController oculus;
	
	void OnGUI () {
		
		GUI.skin = gooey;
		
		// Taken before the toggles run so a change this frame can be detected below and the
		// cameras switched once.
		bool oldvr = usevr;
		
		if (fadein) {
			bool clicked;
			string txt = "Ok";
			if (firstclick){
				if (secondclick){
					txt = "Play";
				}else{
					txt = "Next";
				}
			}
			if (usevr){
				bool bLeft = GUI.Button(new Rect(Screen.width / 4,
					Screen.height / 4 * 3 - 25,
					100, 50),
					txt);
				bool bRight = GUI.Button(new Rect(Screen.width / 4 * 3 - 100,
					Screen.height / 4 * 3 - 25,
					100, 50),
					txt);
				// Either eye's copy counts, so a click on one half is enough.
				clicked = bLeft || bRight;
			}else{
				clicked = GUI.Button(new Rect(Screen.width / 2 - 50,
					Screen.height / 4 * 3 - 25,
					100, 50),
					txt);
			}
			if (clicked){
				if (firstclick){
					if (secondclick){
						if (usevr){
							// Saved before loading so Start can restore the choice when this scene
							// is shown again.
							PlayerPrefs.SetInt("usevr", 1);
						}else{
							PlayerPrefs.SetInt("usevr", 0);
						}
						// Loads the scene at build index 1.
						Application.LoadLevel(1);
					}else{
						secondclick = true;
					}
				}else{
					firstclick = true;
					// Turns off this object's light, so it drops once the credits page is left.
					light.enabled = false;
				}
			}
			
			if (firstclick){
				if (secondclick){
					if (usevr){
						GUI.Label(new Rect(Screen.width / 4 - 100,
							Screen.height / 2 - 75,
							300, 150),
							"Watch your back, as the wraith will attempt to sneak up behind you early on in the game.\n\nAfter firing your bullet, you can right click (default) to see your coordinates, to help you escape easier.");
						GUI.Label(new Rect(Screen.width / 4 * 3 - 200,
							Screen.height / 2 - 75,
							300, 150),
							"Watch your back, as the wraith will attempt to sneak up behind you early on in the game.\n\nAfter firing your bullet, you can right click (default) to see your coordinates, to help you escape easier.");
						// Both toggles read and write usevr, so toggling either one flips the
						// shared value.
						usevr = GUI.Toggle(new Rect(Screen.width / 4 - 25,
							Screen.height / 4 * 3 - 50,
							150, 25),
							usevr,
							"Use Oculus Rift");
						usevr = GUI.Toggle(new Rect(Screen.width / 4 * 3 - 125,
							Screen.height / 4 * 3 - 50,
							150, 25),
							usevr,
							"Use Oculus Rift");
					}else{
						GUI.Label(new Rect(Screen.width / 2 - 150,
							Screen.height / 2 - 75,
							300, 150),
							"Watch your back, as the wraith will attempt to sneak up behind you early on in the game.\n\nAfter firing your bullet, you can right click (default) to see your coordinates, to help you escape easier.");
						usevr = GUI.Toggle(new Rect(Screen.width / 2 - 75,
							Screen.height / 4 * 3 - 50,
							150, 25),
							usevr,
							"Use Oculus Rift");
					}
				}else{
					if (usevr){
						GUI.Label(new Rect(Screen.width / 4 - 100,
							Screen.height / 2 - 75,
							300, 150),
							"Your goal is either to make it to the end of the maze, or to kill the wraith inhabiting it.\n\nYou only get one bullet for your gun, and the wraith sends false shadows after you, so make it count and shoot at only the real wraith.");
						GUI.Label(new Rect(Screen.width / 4 * 3 - 200,
							Screen.height / 2 - 75,
							300, 150),
							"Your goal is either to make it to the end of the maze, or to kill the wraith inhabiting it.\n\nYou only get one bullet for your gun, and the wraith sends false shadows after you, so make it count and shoot at only the real wraith.");
						usevr = GUI.Toggle(new Rect(Screen.width / 4 - 25,
							Screen.height / 4 * 3 - 50,
							150, 25),
							usevr,
							"Use Oculus Rift");
						usevr = GUI.Toggle(new Rect(Screen.width / 4 * 3 - 125,
							Screen.height / 4 * 3 - 50,
							150, 25),
							usevr,
							"Use Oculus Rift");
					}else{
						GUI.Label(new Rect(Screen.width / 2 - 150,
							Screen.height / 2 - 75,
							300, 150),
							"Your goal is either to make it to the end of the maze, or to kill the wraith inhabiting it.\n\nYou only get one bullet for your gun, and the wraith sends false shadows after you, so make it count and shoot at only the real wraith.");
						usevr = GUI.Toggle(new Rect(Screen.width / 2 - 75,
							Screen.height / 4 * 3 - 50,
							150, 25),
							usevr,
							"Use Oculus Rift");
					}
					
				}
				
				// On a change, exactly one of the flat camera and the Oculus rig is left enabled.
				if (usevr != oldvr){
					if (usevr){
						cam.enabled = false;
						oculus.enabled = true;
						ocl.enabled = true;
						ocr.enabled = true;
					}else{
						cam.enabled = true;
						oculus.enabled = false;
						ocl.enabled = false;
						ocr.enabled = false;
					}
				}
				
			}else{
				// Shown only before the first click.
				if (usevr){
					GUI.Label(new Rect(Screen.width / 4 - 50,
						Screen.height / 4 - 25,
						200, 50),
						"Created by: Sam Example\nfor Ludum Dare 28");
					GUI.Label(new Rect(Screen.width / 4 * 3 - 150,
						Screen.height / 4 - 25,
						200, 50),
						"Created by: Sam Example\nfor Ludum Dare 28");
				}else{
					GUI.Label(new Rect(Screen.width / 2 - 100,
						Screen.height / 4 - 25,
						200, 50),
						"Created by: Sam Example\nfor Ludum Dare 28");
				}
			}
		}
		
	}
	
	// Use this for initialization
	void Start () {
		// Missing key defaults to 0, so the flat camera is used.
		if (PlayerPrefs.GetInt("usevr", 0) == 1){
			usevr = true;
			cam.enabled = false;
			oculus.enabled = true;
			ocl.enabled = true;
			ocr.enabled = true;
		}
		// Set whether or not VR is on, so the rig is ready if the toggle enables it later.
		oculus.BackgroundColor = new Color(0.0f,0.0f,0.0f);
	}
	
	void FixedUpdate () {
		if (!fadein){
			// Volume and light intensity both rise by 0.01 per fixed step; starting from volume 0,
			// the fade ends after 100 steps.
			theme.volume = theme.volume + 0.01f;
			light.intensity = light.intensity + 0.01f;
			if (theme.volume >= 1){
				fadein = true;
			}
		}
		
		transform.Rotate(new Vector3(0,swingamt,0));
		// rotation.y is the quaternion's y component, not an angle in degrees.
		if (transform.rotation.y < 90){
			if (transform.rotation.y >= 0){
				swingleft = true;
			}
		}
		
		if (transform.rotation.y >= 90 || transform.rotation.y < 0){
			swingleft = false;
		}
		
		// The swing speed changes by 0.0003 per step. It falls while swingleft is set and rises
		// otherwise, so the rotation slows and reverses around the point where y changes sign.
		if (swingleft){
			swingamt = swingamt - 0.0003f;
		}else{
			swingamt = swingamt + 0.0003f;
		}
	}
}
