// Stand-in for Unity's GUI, GUISkin, Screen, Input, KeyCode, PlayerPrefs, Application, RenderSettings and WaitForSeconds.
using System.Collections.Generic;

namespace UnityEngine {
	public class GUISkin : Object {
	}

	public static class GUI {
		public static GUISkin skin;

		public static void Label(Rect position, string text) {
			Engine.drawn.Add(text);
		}

		public static bool Button(Rect position, string text) {
			Engine.drawn.Add("[" + text + "]");
			return Clicked(text);
		}

		public static bool Toggle(Rect position, bool value, string text) {
			value ^= Clicked(text);
			Engine.drawn.Add((value ? "[x] " : "[ ] ") + text);
			return value;
		}

		static bool Clicked(string text) {
			if (Engine.click != text) {
				return false;
			}
			Engine.click = null;
			return true;
		}
	}

	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static bool lockCursor;
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		public static bool GetButton(string buttonName) {
			return Engine.held.Contains(buttonName) || Engine.down.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName) {
			return Engine.down.Contains(buttonName);
		}

		public static bool GetKeyDown(KeyCode key) {
			return Engine.down.Contains(key.ToString());
		}

		/// <summary>
		/// GetAxis is 1 while the axis name is held and 0 otherwise, unlike Unity, which gives
		/// values from -1 to 1.
		/// </summary>
		public static float GetAxis(string axisName) {
			return Engine.held.Contains(axisName) ? 1f : 0f;
		}
	}

	/// <summary>
	/// Values live in memory only and are lost on exit, unlike Unity, which saves them.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) {
			return values.GetValueOrDefault(key, defaultValue);
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}
	}

	public static class Application {
		public static void LoadLevel(int index) {
			Engine.next = index;
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}

	public static class RenderSettings {
		public static Color ambientLight;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
