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
		ControlScript cs = Game(usevr);
		for (int n = 0; n < 100 && !cs.donebuilding; n++) {
			Run("wait 10");
		}
		return cs;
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
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static T Find<T>() {
		return Engine.All<T>().First();
	}
}
