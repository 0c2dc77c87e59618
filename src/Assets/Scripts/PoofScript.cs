using UnityEngine;

/// <summary>
/// Removes the spawn puff once its particles have stopped.
/// </summary>
public class PoofScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if(particleSystem.isStopped) {
			DestroyObject(gameObject);
		}
	}
}
