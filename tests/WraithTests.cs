/*
 * Tests the shadows, the wraith and the single bullet. Away measures distance from the player.
 * Behind gives the point that mirrors a thing through the player, so facing it turns the player's
 * back on that thing. Host.Wraith waits until ControlScript.dactive holds a wraith. Private
 * FindNearestSpawn is reached by reflection.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WraithTests {
	static float Away(ControlScript cs, Component thing) {
		return Vector3.Distance(cs.player.position, thing.transform.position);
	}

	static Vector3 Behind(ControlScript cs, Component thing) {
		// For example, a player at (10, 0, 10) and a thing at (12, 0, 10) give (8, 0, 10).
		return new Vector3(2 * cs.player.position.x - thing.transform.position.x, 0f, 2 * cs.player.position.z - thing.transform.position.z);
	}

	[Fact]
	public void ShadowsAndTheWraithAppearComeCloserFadeAndKill() {
		ControlScript cs;
		ShadowScript shadow;
		string heard;
		// A shadow may not come before the wraith does, so the game is rebuilt until one shadow
		// appears first.
		do {
			cs = Host.Built(0);
			heard = Host.Run("goto 100 100");
			while ((shadow = Engine.All<ShadowScript>().FirstOrDefault()) == null && cs.dactive == null) {
				heard = Host.Run("wait 1");
			}
		} while (shadow == null);
		string at = shadow.transform.position.ToString();
		Assert.Matches("sound: shadow[0-5] at " + Regex.Escape(at), heard);
		// The shadow's sound and its poof both appear at one of the maze's spawn points.
		Assert.Contains(at, GameObject.FindGameObjectsWithTag("Respawn").Select(g => g.transform.position.ToString()));
		PoofScript poof = Host.Find<PoofScript>();
		Assert.Equal(at, poof.transform.position.ToString());
		Host.Face(Behind(cs, shadow));
		float distance = Away(cs, shadow);
		Host.Run("wait 10");
		// With the player's back turned, the shadow closes in and does not start to decay.
		Assert.True(Away(cs, shadow) < distance && !shadow.decay);
		Host.Face(shadow.transform.position);
		Host.Run("wait 50");
		// Looking at the shadow makes it fade, while the material at cs.shadow stays opaque.
		Assert.True(shadow.decay && shadow.mat.color.a < 1f && cs.shadow.renderer.material.color.a == 1f);
		Assert.DoesNotContain(poof.gameObject, Engine.scene);

		heard = Host.Wraith(cs);
		DeathScript wraith = cs.dactive;
		at = wraith.transform.position.ToString();
		Assert.Matches("sound: shadow[0-5] at " + Regex.Escape(at), heard);
		Assert.Contains(Engine.All<PoofScript>(), p => p.transform.position.ToString() == at);
		Host.Face(Behind(cs, wraith));
		distance = Away(cs, wraith);
		Host.Run("wait 1");
		// With the player's back turned, the wraith comes 0.03 closer per tick.
		Assert.Equal(0.03f, distance - Away(cs, wraith), 3);
		Assert.Contains("sound: shadow6", Host.Face(wraith.transform.position));
		distance = Away(cs, wraith);
		Host.Run("wait 1");
		// Once the player faces it, shadow6 sounds and it comes 0.04 closer per tick.
		Assert.Equal(0.04f, distance - Away(cs, wraith), 3);
		Assert.Contains("screen: You are dead...", Host.Run("wait 60"));
		Host.Run("wait 110");
		Assert.Null(cs.dactive);
		// After the death screen, the wraith is cleared from dactive and removed from the scene.
		Assert.DoesNotContain(wraith.gameObject, Engine.scene);
	}

	[Fact]
	public void TheBulletHitsTheWraithAndWins() {
		ControlScript cs = Host.Built(0);
		Host.Wraith(cs);
		Host.Face(cs.dactive.transform.position);
		string shot = Host.Run("press Fire");
		// Output order is the gunshot, then the name of the hit object, then the wraith's shadow7
		// sound.
		Assert.Matches("sound: gunshot .*\nWraith\\(Clone\\)\nsound: shadow7 ", shot);
		Assert.Contains("screen: You win!", shot);
		Assert.True(cs.dactive.decay && !cs.flash.isStopped && !cs.smoke.isStopped);
		Assert.Equal(2f, cs.nearby.intensity);
		Host.Run("wait 5");
		// nearby flashes to 2 on the shot and is back to 0.05 five ticks later.
		Assert.Equal(0.05f, cs.nearby.intensity);
	}

	[Fact]
	public void AMissedShotWinsNothingSlowsTheWraithAndLeavesOnlyAnEmptyClick() {
		ControlScript cs = Host.Built(0);
		Host.Wraith(cs);
		DeathScript wraith = cs.dactive;
		Host.Face(wraith.transform.position);
		// Turning away just before firing makes the shot miss.
		Host.Face(Behind(cs, wraith));
		Assert.DoesNotContain("shadow7", Host.Run("press Fire"));
		Assert.False(cs.gameover || wraith.decay);
		float distance = Away(cs, wraith);
		Host.Run("wait 10");
		// 0.3 over 10 ticks keeps the wraith at 0.03 per tick, the turned-back speed.
		Assert.Equal(0.3f, distance - Away(cs, wraith), 3);
		Assert.True(cs.uhoh.volume > 0.009f);
		string again = Host.Run("press Fire");
		// There is only one bullet, so the second press gives just the empty click.
		Assert.Contains("sound: empty at ", again);
		Assert.DoesNotContain("gunshot", again);
	}

	[Fact]
	public void ASpawnPointInSightIsPassedOverBeforeTheShotAndTakenAfter() {
		ControlScript cs = Host.Built(0);
		Host.Run("goto 60 80");
		MethodInfo find = typeof(ControlScript).GetMethod("FindNearestSpawn", BindingFlags.Instance | BindingFlags.NonPublic);
		Vector3 nearest = GameObject.FindGameObjectsWithTag("Respawn").Select(g => g.transform.position).OrderBy(p => Vector3.Distance(p, cs.player.position)).First();
		Host.Face(nearest);
		// While the nearest spawn point is in view it is passed over, and once the shot is fired
		// it is chosen.
		Assert.NotEqual(nearest, find.Invoke(cs, null));
		Host.Run("press Fire");
		Assert.Equal(nearest, find.Invoke(cs, null));
	}
}
