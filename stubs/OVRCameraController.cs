// Stand-in for the Oculus Rift SDK's OVRCameraController (a device): it holds what the scripts set.
using UnityEngine;

public class OVRCameraController : MonoBehaviour {
	public float IPD;
	public float NearClipPlane;
	public float FarClipPlane;
	public Color BackgroundColor;
}
