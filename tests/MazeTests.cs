/*
 * Checks the built 15×15 maze and the game's reactions as the player moves. The first test
 * inspects every section's prefab, walls, spawn points and links, then searches outward from (0,0)
 * to prove every cell can be reached. The later tests move the player with goto and wait and
 * compare light, sound and screen output before and after. They also cover the exit, the
 * coordinate display, the game-over menu, VR mode and firing after the game ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MazeTests {
	[Fact]
	public void MazeIsBuiltWhollyReachableWithSpawnPointsInItsOpenings() {
		ControlScript cs = Host.Game(0);
		Assert.Contains("screen: LOADING...", Host.Run("wait 1"));
		Host.Build(cs);
		// Positions are compared as formatted strings, so each spawn point can be struck off
		// exactly once with Remove.
		List<string> spawns = GameObject.FindGameObjectsWithTag("Respawn").Select(g => g.transform.position.ToString()).ToList();
		string[] walls = { "NorthWall", "SouthWall", "EastWall", "WestWall" };
		// Offsets from a section's centre to the middle of each side, in the same north, south,
		// east, west order as walls and open.
		Vector3[] gaps = { new Vector3(0f, 0f, 2.5f), new Vector3(0f, 0f, -2.5f), new Vector3(2.5f, 0f, 0f), new Vector3(-2.5f, 0f, 0f) };
		for (int i = 0; i < 15; i++) {
			for (int j = 0; j < 15; j++) {
				ControlScript.Section s = cs.Maze[i, j];
				bool[] open = { s.north, s.south, s.east, s.west };
				Assert.Equal("MazePart" + s.which + "(Clone)", s.parts.name);
				// Sections lie on a 10-unit grid. For example, Maze[3, 7] sits at (30, 0, 70).
				Assert.Equal(new Vector3(i * 10, 0f, j * 10).ToString(), s.parts.transform.position.ToString());
				for (int k = 0; k < 4; k++) {
					// A side has a wall child exactly when that side is closed.
					Assert.Equal(!open[k], Enumerable.Range(0, s.parts.transform.childCount).Any(h => s.parts.transform.GetChild(h).tag == walls[k]));
					// Each opening holds one spawn point at height 0.5. Remove is true only while
					// that spawn is still in the list, so a spawn cannot be counted twice.
					Assert.Equal(open[k], spawns.Remove(new Vector3(i * 10 + gaps[k].x, 0.5f, j * 10 + gaps[k].z).ToString()));
				}
				// Neighbouring sections must agree about the side they share.
				Assert.True(j == 14 || s.north == cs.Maze[i, j + 1].south);
				Assert.True(i == 14 || s.east == cs.Maze[i + 1, j].west);
			}
		}
		// Every spawn point was matched to an opening, so there are no spares.
		Assert.Empty(spawns);
		// Breadth-first search over open sides, starting at section (0,0).
		HashSet<(int, int)> reached = new HashSet<(int, int)> { (0, 0) };
		Queue<(int i, int j)> next = new Queue<(int, int)>(reached);
		while (next.Count > 0) {
			(int i, int j) = next.Dequeue();
			ControlScript.Section s = cs.Maze[i, j];
			foreach ((bool open, int x, int z) in new[] { (s.north, i, j + 1), (s.south, i, j - 1), (s.east, i + 1, j), (s.west, i - 1, j) }) {
				// reached.Add is false for a visited cell, so each cell is queued once.
				if (open && x < 15 && reached.Add((x, z))) {
					next.Enqueue((x, z));
				}
			}
		}
		// 225 = 15 × 15, so every section is reachable.
		Assert.Equal(225, reached.Count);
		// The east side of the far corner section (centre 140, 140) is the opening that the win
		// tests walk out through at (150, 140).
		Assert.True(cs.Maze[14, 14].east && cs.Maze[0, 0].which == 1);
		Assert.Equal("(0.0, 0.3, 0.0)", cs.player.position.ToString());
		Assert.True(cs.flashlight.enabled && cs.nearby.enabled);
	}

	[Fact]
	public void GoingDeeperDarkensAndFootstepsSoundWhileWalking() {
		ControlScript cs = Host.Built(0);
		AudioSource ambient = cs.GetComponent<AudioSource>();
		Host.Run("goto 30 40", "wait 10");
		// Readings taken at (30, 40), to compare with the deeper point (60, 80).
		float[] before = { cs.maxdist, cs.flashlight.intensity, RenderSettings.ambientLight.r, cs.cam.backgroundColor.r, cs.ocl.backgroundColor.r, cs.ocr.backgroundColor.r, ambient.volume };
		Host.Run("goto 60 80", "wait 10");
		Assert.True(cs.maxdist > before[0] && cs.flashlight.intensity < before[1] && ambient.volume > before[6]);
		Assert.True(RenderSettings.ambientLight.r < before[2] && cs.cam.backgroundColor.r < before[3] && cs.ocl.backgroundColor.r < before[4] && cs.ocr.backgroundColor.r < before[5]);
		// Holding Horizontal for 40 ticks gives exactly two footsteps.
		Assert.Equal(2, Host.Run("hold Horizontal", "wait 40").Split("sound: footstep").Length - 1);
		// Vertical is pressed and released before any tick passes, so the player does not walk and
		// no footstep sounds.
		Assert.DoesNotContain("footstep", Host.Run("release Horizontal", "hold Vertical", "release Vertical", "wait 40"));
	}

	[Fact]
	public void GlowGrowsNearTheExitAndReachingItWins() {
		ControlScript cs = Host.Built(0);
		// At (130, 140) the player is still too far from the exit for the glow.
		Host.Run("goto 130 140", "wait 10");
		Assert.False(cs.glowy.enabled);
		Host.Run("goto 145 140", "wait 10");
		float glow = cs.glowy.glowIntensity;
		Host.Run("goto 147 140", "wait 10");
		Assert.True(cs.glowy.enabled && cs.glowy.glowIntensity > glow && glow > 0f);
		Assert.Contains("screen: You win!", Host.Run("goto 150 140", "wait 10"));
		Assert.False(cs.flashlight.enabled || cs.nearby.enabled);
	}

	[Fact]
	public void CoordinatesShowOnlyAfterTheShot() {
		Host.Built(0);
		Assert.Contains("screen: ? / ?", Host.Run("hold Coordinates"));
		// The display shows position divided by 10: (30, 70) gives "3 / 7".
		Assert.Contains("screen: 3 / 7", Host.Run("press Fire", "goto 30 70"));
		Assert.Contains("screen: \n", Host.Run("release Coordinates"));
	}

	[Fact]
	public void GameOverOffersPlayAgainAndQuitAndEscapeQuits() {
		Host.Built(0);
		// The menu is not offered within 100 ticks of winning but appears within 30 more.
		Assert.DoesNotContain("[Quit]", Host.Run("goto 150 140", "wait 100"));
		Assert.Contains("screen: You win! | [Play Again] | [Quit]", Host.Run("wait 30"));
		// Play Again loads level 0, which is the title scene.
		Assert.Contains("level 0", Host.Run("click Play Again"));
		Host.Built(0);
		Assert.EndsWith("quit\n", Host.Run("goto 150 140", "wait 130", "click Quit"));
		Host.Built(0);
		Assert.Equal("quit\n", Host.Run("press Escape"));
	}

	[Fact]
	public void OculusRiftModeUsesTheEyeCamerasAndDrawsForEachEye() {
		ControlScript cs = Host.Game(1);
		// In VR mode each screen line is drawn once per eye, so it appears twice.
		Assert.Contains("screen: LOADING... | LOADING...", Host.Run("wait 1"));
		Host.Build(cs);
		Assert.True(!cs.cam.enabled && cs.ocl.enabled && cs.ocr.enabled && cs.oculus.enabled);
		Assert.True(cs.flashlight == cs.altflashlight && cs.altflashlight.enabled);
		// In this mode the camera controller is set up with these IPD and clip-plane values.
		Assert.Equal((0.016f, 0.01f, 20f), (cs.oculus.IPD, cs.oculus.NearClipPlane, cs.oculus.FarClipPlane));
		Assert.Contains("screen: ? / ? | ? / ?", Host.Run("hold Coordinates"));
		Assert.Contains("screen: You win! | You win! | [Play Again] | [Play Again] | [Quit] | [Quit]", Host.Run("goto 150 140", "wait 130"));
		Assert.Contains("level 0", Host.Run("click Play Again", "wait 1"));
		SwingScript swing = Host.Find<SwingScript>();
		// Returning to the title keeps VR mode on there as well.
		Assert.True(!swing.cam.enabled && swing.ocl.enabled && swing.ocr.enabled && swing.usevr);
	}

	[Fact]
	public void DarknessKeepsToTheFarthestPointAndGameOverIgnoresFire() {
		ControlScript cs = Host.Built(0);
		// The player goes out to (60, 80) and then back near the start. The flashlight stays at
		// the darkness of the farthest point reached.
		Host.Run("goto 60 80", "wait 10", "goto 10 0", "wait 10");
		Assert.Equal(0.5f, cs.flashlight.intensity, 3);
		Host.Run("goto 150 140", "wait 10");
		// After winning, Fire neither sounds nor sets firedbullet.
		Assert.DoesNotContain("gunshot", Host.Run("press Fire"));
		Assert.False(cs.firedbullet);
	}
}
