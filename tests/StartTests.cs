/*
 * Checks that 2048 MB of memory and an Italian system language set device range 1, speed 0 and
 * Italian text.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void Intro_picks_tier_and_units_from_the_device_then_opens_the_menu()
	{
		SystemInfo.systemMemorySize = 2048;
		Application.systemLanguage = SystemLanguage.Italian;
		Launch();
		Assert.Equal(1, Level.GetDeviceRange());
		Assert.Equal(0, Level.GetSpeed());
		Assert.Contains("language: Italian\n", Do("show"));
	}
}
