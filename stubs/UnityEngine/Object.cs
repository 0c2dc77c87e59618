// Stand-in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine {
	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Only GameObjects can be instantiated here, unlike Unity, which also clones
			// components and other objects.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.name += "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void DestroyObject(Object obj) {
			Engine.doomed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool live = true;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// An undefined tag yields null here, whereas Unity throws.
			return Engine.scene.FirstOrDefault(g => g.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.scene.Where(g => g.tag == tag).ToArray();
		}

		internal GameObject Copy(Transform parent) {
			GameObject g = new GameObject(name);
			g.tag = tag;
			g.transform.parent = parent;
			g.transform.local = transform.local;
			g.transform.localRotation = transform.localRotation;
			foreach (Component c in components.Skip(1)) {
				Component k = c.Copy();
				k.gameObject = g;
				// Every copied particle system starts playing, whatever its settings; Unity plays
				// only those set to play on awake.
				g.components.Add(k);
				(k as ParticleSystem)?.Play();
			}
			foreach (Transform t in transform.children) {
				t.gameObject.Copy(g.transform);
			}
			return g;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal Component Copy() {
			// MemberwiseClone leaves fields that point into the original hierarchy pointing there,
			// whereas Unity's Instantiate redirects such references to the clones.
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(string methodName) {
			Engine.Resume(this, (IEnumerator)Engine.Send(this, methodName));
		}

		public static void print(object message) {
			Console.WriteLine(message);
		}
	}

	public class Transform : Component {
		internal N.Vector3 local;
		internal N.Quaternion localRotation = N.Quaternion.Identity;
		internal List<Transform> children = new List<Transform>();
		Transform up;

		public Transform parent {
			get { return up; }
			set {
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public Vector3 position {
			get { return up == null ? local : up.position + N.Vector3.Transform(local, up.rotation); }
			set { local = up == null ? value : N.Vector3.Transform((N.Vector3)value - up.position, N.Quaternion.Inverse(up.rotation)); }
		}

		public Quaternion rotation {
			get { return up == null ? localRotation : up.rotation * localRotation; }
			set { localRotation = up == null ? value : N.Quaternion.Inverse(up.rotation) * value; }
		}

		public Vector3 forward { get { return N.Vector3.Transform(N.Vector3.UnitZ, rotation); } }

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			localRotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulerAngles) {
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z);
		}

		public void Translate(Vector3 translation) {
			position = position + N.Vector3.Transform(translation, rotation);
		}

		public void LookAt(Transform target) {
			LookAt(target.position);
		}

		public void LookAt(Vector3 worldPosition) {
			N.Vector3 d = N.Vector3.Normalize((N.Vector3)worldPosition - position);
			rotation = N.Quaternion.CreateFromYawPitchRoll(MathF.Atan2(d.X, d.Z), -MathF.Asin(d.Y), 0f);
		}
	}
}
