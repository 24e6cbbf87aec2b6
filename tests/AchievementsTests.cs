using System.Collections.Generic;
using Stockage;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void KillsReachingGoalRaiseAchievedOnceEvenAfterSaveAndLoad()
	{
		// The first scene's sign-in of the stand-in's user "1" loads that account and its achievements.
		Account first = Battlefield.Boot().m_account;
		Game.Instance.OnApplicationQuit(); // saved: no longer dirty
		List<string> titles = new List<string>();
		Achievements.AchievedHandler handler = info => titles.Add(info.title);
		Achievements.Achieved += handler;
		try
		{
			for (int i = 0; i < 99; i++) Achievements.unit_killed(null);
			Assert.Empty(titles);
			Achievements.unit_killed(null);
			Assert.Equal(new[] { "100 kills" }, titles);

			// the dirty account is saved on the user change, then read back from its file
			Account again = null;
			Game.Instance.AccountChanged += a => again = a;
			SocialCandy.Instance.switch_user(int.Parse(first.m_user_id), first.m_user_id);
			Assert.NotSame(first, again);
			for (int i = 0; i < 100; i++) Achievements.unit_killed(null);
			Assert.Single(titles);
		}
		finally { Achievements.Achieved -= handler; }
	}
}
