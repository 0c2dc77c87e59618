/*
 * Walks through the title scene: the theme and light fade in over 50 ticks, and the Ok, Next, VR
 * toggle and Play buttons follow. The toggle switches between the single camera and the eye
 * cameras, and Play loads level 1 with the chosen usevr value stored in PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void TitleFadesInAndPlayStoresUsevr() {
		Host.Begin(0);
		SwingScript swing = Host.Find<SwingScript>();
		// Nothing is printed during the first 50 ticks.
		Assert.Equal("", Host.Run("wait 50"));
		// Halfway through the fade-in, both values are near 0.5.
		Assert.InRange(swing.theme.volume, 0.45f, 0.55f);
		Assert.InRange(swing.light.intensity, 0.45f, 0.55f);
		Assert.NotEqual(0f, swing.transform.rotation.y);
		Assert.Contains("screen: [Ok] | Created by: Sam Example for Ludum Dare 28", Host.Run("wait 60"));
		Assert.Contains("[ ] Use Oculus Rift", Host.Run("click Ok"));
		Assert.False(swing.light.enabled);
		Assert.Contains("Watch your back", Host.Run("click Next"));
		Assert.Contains("[x] Use Oculus Rift", Host.Run("click Use Oculus Rift"));
		Assert.True(!swing.cam.enabled && swing.ocl.enabled && swing.ocr.enabled && swing.oculus.enabled);
		Host.Run("click Use Oculus Rift");
		Assert.True(swing.cam.enabled && !swing.ocl.enabled && !swing.ocr.enabled && !swing.oculus.enabled);
		// A third toggle leaves VR on, so Play stores 1.
		Assert.EndsWith("level 1\n", Host.Run("click Use Oculus Rift", "click Play"));
		Assert.Equal(1, PlayerPrefs.GetInt("usevr", 0));
	}
}
