// Stand-in for Unity's Camera, Light, Renderer, Material, Collider, ParticleSystem and audio: sounds are lines on standard output.
using System;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Color backgroundColor;

		public static Camera main { get { return Engine.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
	}

	public class Light : Behaviour {
		public float intensity = 1f;
	}

	public class Renderer : Component {
		Material shared = new Material();
		Renderer owner;

		public Material material {
			get {
				if (owner != this) {
					shared = new Material { color = shared.color };
					owner = this;
				}
				return shared;
			}
		}

		public bool isVisible {
			get {
				// Visibility here is a 30-degree cone around any enabled camera's forward axis,
				// not Unity's camera frustum.
				return Engine.All<Camera>().Any(c => c.enabled && N.Vector3.Dot(N.Vector3.Normalize((N.Vector3)transform.position - c.transform.position), c.transform.forward) >= MathF.Cos(MathF.PI / 6f));
			}
		}
	}

	public class Material : Object {
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Collider : Component {
		public float radius = 0.5f;
	}

	public class ParticleSystem : Component {
		public float duration = 1f;
		internal float left;

		public bool isStopped { get { return left <= 0f; } }

		public void Play() {
			left = duration;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;
		float loudness = 1f;

		public float volume {
			get { return loudness; }
			set { loudness = Math.Clamp(value, 0f, 1f); }
		}

		public void Play() {
			PlayClipAtPoint(clip, transform.position);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			// Prints a line instead of playing audio, ignoring volume and pitch.
			Console.WriteLine("sound: " + clip.name + " at " + position);
		}
	}
}
