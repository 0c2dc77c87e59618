// Stand-in for Unity Pro's GlowEffect image effect (part of the renderer): it holds what the scripts set.
using UnityEngine;

public class GlowEffect : MonoBehaviour {
	public float glowIntensity;
}
