/*
 * Steps 100 frames with the alien clock at double speed and the human clock frozen. It checks that
 * a frozen clock runs at 0.05 of Team.None's delta, and that pausing zeroes both the delta and
 * Time.timeScale.
 */
using UnityEngine;
using Xunit;

public class TimerTests
{
	[Fact]
	public void TeamClocksFollowSpeedFreezeAndPause()
	{
		TestWorld.Fresh();
		Timer.set_speed(Team.Alien, 2f);
		Timer.set_freeze(Team.Human, true);
		for (int i = 0; i < 100; i++) { Engine.Frame(); Timer.update(); }

		float none = Timer.get_deltatime(Team.None);
		// Team.None runs at normal speed, matching the engine step to three decimals.
		Assert.Equal(Engine.Step, none, 3);
		Assert.Equal(2 * none, Timer.get_deltatime(Team.Alien), 4);
		Assert.Equal(0.05f * none, Timer.get_deltatime(Team.Human), 4);

		Timer.Paused = true;
		Assert.Equal(0f, Timer.get_deltatime(Team.None));
		Assert.Equal(0f, Time.timeScale);
		Timer.Paused = false;
		Timer.set_freeze(Team.Human, false);
	}
}
