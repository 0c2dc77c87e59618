/*
 * Moves the death apparition: each fixed step it faces the player and slides toward them, faster
 * once it has been rendered and while the gun is unfired. It kills the player on contact unless
 * decaying. Decay starts beyond 6 units or when ControlScript's shot hits it, then fades it and
 * clears dactive so another can spawn.
 */
using UnityEngine;

public class DeathScript : MonoBehaviour {
	public Material mat;
	public Transform player;
	public ControlScript cs;
	public bool chasefaster;
	public bool decay;
	
	// Use this for initialization
	private void Start () {
		cs = GameObject.FindGameObjectWithTag("GameController").GetComponent<ControlScript>();
		mat = renderer.material;
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void OnWillRenderObject() {
		if(!chasefaster) {
			chasefaster = true;
			if(Vector3.Distance(player.position, transform.position) < 2.5f) {
				AudioSource.PlayClipAtPoint(cs.surprise, transform.position);
			}
			AudioSource.PlayClipAtPoint(cs.shsound[6], transform.position);
		}
	}

	private void FixedUpdate () {
		transform.LookAt(player);
		// Turning 180° after LookAt makes the local back direction point at the player, so
		// Translate(Vector3.back) closes in.
		transform.Rotate(0f, 180f, 0f);

		if(Vector3.Distance(player.position, transform.position) > 6f) {
			decay = true;
		} else if(Vector3.Distance(player.position, transform.position) < 0.75f && !decay) {
			cs.gameover = true;
			player.position = new Vector3(-20f, 0.26f, -20f);
			cs.flashlight.enabled = false;
			cs.nearby.enabled = false;
			RenderSettings.ambientLight = new Color(0, 0, 0);
			AudioSource.PlayClipAtPoint(cs.surprise, player.position);
		}
		
		if(decay) {
			// At 0.01 per fixed step, a fully opaque apparition fades in 100 steps.
			mat.color = new Color(1f, 1f, 1f, mat.color.a-0.01f);
			if(mat.color.a <= 0f) {
				cs.dactive = null;
				DestroyObject(gameObject);
			}
		} else if(chasefaster && !cs.firedbullet) {
			transform.Translate(Vector3.back*0.04f);
		} else {
			transform.Translate(Vector3.back*0.03f);
		}
	}
}
