/*
 * Drives the game for the tests through text commands. Begin stores the usevr preference and
 * starts play, Game also loads level 1 and returns its ControlScript, and Build waits until the
 * maze is built. Run captures all console output, which is where the tests read sounds and screen
 * text. Tests run one at a time because they share the engine's static state and redirect
 * Console.Out.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host {
	public static void Begin(int usevr) {
		PlayerPrefs.SetInt("usevr", usevr);
		Play.Begin();
	}

	public static ControlScript Game(int usevr) {
		Begin(usevr);
		Engine.Load(1);
		return Find<ControlScript>();
	}

	public static ControlScript Built(int usevr) {
		return Build(Game(usevr));
	}

	public static ControlScript Build(ControlScript cs) {
		// Gives up after 100 waits of 10 ticks and returns cs even if the maze is still unbuilt.
		for (int n = 0; n < 100 && !cs.donebuilding; n++) {
			Run("wait 10");
		}
		return cs;
	}

	public static string Wraith(ControlScript cs) {
		string heard = Run("goto 100 100");
		// Polls one tick at a time. heard keeps only the last output, so it holds the tick in
		// which the wraith appeared.
		for (int n = 0; n < 200000 && cs.dactive == null; n++) {
			heard = Run("wait 1");
		}
		return heard;
	}

	public static string Face(Vector3 place) {
		// Invariant formatting always writes decimal points as '.', so the command parses the same
		// under any culture.
		return Run(FormattableString.Invariant($"face {place.x} {place.z}"));
	}

	public static string Run(params string[] commands) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			foreach (string command in commands) {
				Play.Command(command);
			}
		} finally {
			// Restoring Console.Out in finally means a throwing command cannot leave output
			// captured.
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static T Find<T>() {
		return Engine.All<T>().First();
	}
}
