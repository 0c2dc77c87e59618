// Stand-in for the Unity engine's player loop: the scene, one frame of messages, coroutines and levels, driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();
		public static Action[] levels;
		public static int level;
		public static bool quit;
		public static float time;
		public static HashSet<string> held = new HashSet<string>();
		public static HashSet<string> down = new HashSet<string>();
		public static string click;
		public static List<string> drawn = new List<string>();
		internal static int next = -1;
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static List<(MonoBehaviour owner, IEnumerator routine, float until)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

		public static IEnumerable<T> All<T>() {
			return scene.SelectMany(g => g.components).OfType<T>();
		}

		public static GameObject Prefab(GameObject g) {
			Leave(g);
			return g;
		}

		public static void Load(int n) {
			foreach (GameObject g in scene) {
				g.live = false;
			}
			scene.Clear();
			routines.Clear();
			doomed.Clear();
			next = -1;
			level = n;
			levels[n]();
		}

		public static void Frame() {
			// Every frame advances time by a fixed 0.02 seconds and runs FixedUpdate exactly once,
			// unlike Unity, where frame length varies and FixedUpdate runs zero or more times per
			// frame.
			time += 0.02f;
			List<MonoBehaviour> all = All<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in all) {
				if (b.enabled && !b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}
			Send(all, "FixedUpdate");
			Send(all, "Update");
			foreach (var r in routines.ToList()) {
				if (time >= r.until) {
					routines.Remove(r);
					if (r.owner.gameObject.live) {
						Resume(r.owner, r.routine);
					}
				}
			}
			Send(all.Where(b => b.renderer != null && b.renderer.isVisible).ToList(), "OnWillRenderObject");
			drawn.Clear();
			Send(all, "OnGUI");
			click = null;
			foreach (ParticleSystem p in All<ParticleSystem>()) {
				p.left -= 0.02f;
			}
			down.Clear();
			foreach (GameObject g in doomed) {
				if (g.transform.parent != null) {
					g.transform.parent.children.Remove(g.transform);
				}
				Leave(g);
			}
			doomed.Clear();
			if (next >= 0) {
				Load(next);
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				routines.Add((owner, routine, wait == null ? 0f : time + wait.seconds));
			}
		}

		static void Send(List<MonoBehaviour> all, string message) {
			foreach (MonoBehaviour b in all) {
				if (b.enabled) {
					Send(b, message);
				}
			}
		}

		internal static object Send(MonoBehaviour b, string message) {
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		static void Leave(GameObject g) {
			g.live = false;
			scene.Remove(g);
			foreach (Transform t in g.transform.children) {
				Leave(t.gameObject);
			}
		}
	}
}
