/*
 * Moves a shadow apparition toward the player at 0.02 per fixed step. It begins decaying when
 * first rendered or when the player is over 10 units away. After 25 more fixed steps it fades by
 * 0.005 alpha per step, 200 steps from opaque, and is then destroyed.
 */
using UnityEngine;

public class ShadowScript : MonoBehaviour {
	public Material mat;
	public Transform player;
	public ControlScript cs;
	public bool decay;
	public int decaydelay = 25;

	// Use this for initialization
	private void Start () {
		cs = GameObject.FindGameObjectWithTag("GameController").GetComponent<ControlScript>();
		mat = renderer.material;
		player = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void OnWillRenderObject() {
		if(!decay) {
			decay = true;
			if(Vector3.Distance(player.position, transform.position) < 2.5f) {
				AudioSource.PlayClipAtPoint(cs.surprise, transform.position);
			}
		}
	}

	// Update is called once per frame
	private void FixedUpdate () {
		transform.LookAt(player);
		transform.Rotate(0f, 180f, 0f);

		if(Vector3.Distance(player.position, transform.position) > 10f) {
			decay = true;
		}
		
		transform.Translate(Vector3.back*0.02f);
		
		if(decay) {
			if(decaydelay <= 0) {
				mat.color = new Color(1f,1f,1f,mat.color.a-0.005f);
				if(mat.color.a <= 0f) {
					DestroyObject(gameObject);
				}
			} else {
				decaydelay--;
			}
		}
	}
}
