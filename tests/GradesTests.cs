using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Missions and grades: counters fed by the battle complete lines, Grades keeps ranks, bonuses and the pool.</summary>
public class GradesTests : System.IDisposable
{
	public void Dispose() { Battlefield.Leave(); }

	static Mission Mission(MissionCode code, int stars, MissionAudience audience = MissionAudience.all)
	{
		return new Mission { code = code, description = code.ToString(), stars = stars, audience = audience };
	}

	/// <summary>Line i's counter says done and Grades takes it, as its Update does each frame.</summary>
	static void Complete(Grades grades, params int[] lines)
	{
		foreach (int i in lines) MissionCounters.missions[i].f_completed = true;
		grades.refresh();
	}

	[Fact]
	public void KillAndItemUseCompleteLinesThatAreSavedAndRefilledAtTheDebrief()
	{
		UiKit.Battle();
		Battlefield.ItemButtons();
		Game game = Game.Instance;
		Grades grades = game.GetComponent<Grades>();
		game.m_account.set_marker("idEquipment04");	// the stopwatch
		(Object.FindObjectOfType(typeof(HUD)) as HUD).update_cooldowns();
		// A player's saved progress: four super-soldiers of five, the stopwatch not yet used, one game of five.
		game.m_account.m_grade = new Grades.GradeSaveData {
			m_missions = new[] { MissionCode.MIF04, MissionCode.MIF10, MissionCode.MIF15 }, m_states = new[] { 4, 0, 0 },
			m_pool = new[] { MissionCode.MIF01, MissionCode.MIF02, MissionCode.MIM01, MissionCode.MIM03, MissionCode.MID04 } };
		grades.load();
		Mission[] before = (Mission[])grades.Missions.Clone();
		MenuDebrief debrief = UiKit.Debrief();
		Battlefield.Play();
		Engine.Frame();

		Unit super = (Unit)Object.Instantiate(Battlefield.Unit<Alien_Supersoldier>("alien_supersoldier", Battlefield.Sheets(3, Battlefield.Colours("start", "walk"))));
		super.Damageable.Kill();
		UiKit.Click(UI.Item("CaseItemStop"));

		Assert.Equal(new[] { before[0], before[1], null }, grades.Completions);
		Assert.Equal(new Mission[] { null, null, before[2] }, grades.Missions);
		Assert.Equal(new[] { MissionCode.MIF15 }, game.m_account.m_grade.m_missions);
		Assert.Equal(new[] { 1 }, game.m_account.m_grade.m_states);	// this battle counts as a game

		UI.GoPage("EcranGradeFinPartie");
		Assert.True(Engine.RunUntil(() => UI.SubItem<UIBaseItem>(debrief, "NextGradeFinPartie").enabled, 1000));
		Assert.Equal(2, grades.Stars);
		Assert.NotNull(grades.Missions[0]);
		Assert.NotNull(grades.Missions[1]);
		Engine.Frame();
		Assert.Equal(3, Stockage.AccountManager.Load("1").m_grade.m_missions.Length);	// the debrief saved the new lines
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ProgressSavedWithAnEmptyLineLoadsWithThatLineEmpty()
	{
		Game game = Battlefield.Boot();
		Grades grades = game.GetComponent<Grades>();
		game.m_account.m_grade = new Grades.GradeSaveData {
			m_missions = new[] { MissionCode.MIF04 }, m_states = new[] { 4 }, m_pool = new[] { MissionCode.MIF01 } };
		grades.init();	// as a sign-in does, then load
		grades.load();
		Assert.Equal(MissionCode.MIF04, grades.Missions[0].code);
		Assert.Equal(4, MissionCounters.missions[0].counter);
		Assert.Equal(new Mission[] { grades.Missions[0], null, null }, grades.Missions);
		Assert.Equal(new[] { MissionCounters.missions[0], null, null }, MissionCounters.missions);
	}

	[Fact]
	public void FourBattlesInARowOnTheHumanSideCompleteMIF07()
	{
		Missions.MissionCounter streak = MissionCounters.create(MissionCode.MIF07);
		for (int i = 1; i <= 4; i++)
		{
			Battlefield.Build();	// the player's base is human
			MissionCounters.missions[0] = streak;
			Engine.Frame();	// the base's Start begins the battle
			Assert.Equal(i == 4, streak.f_completed);
			Battlefield.Leave();
		}
	}

	[Fact]
	public void StarsGiveRanksAtThresholdsAndEachRankChangePaysOneBonus()
	{
		// FirstScene: 3 stars a rank below rank 10, then 4; a 100-coin bonus below rank 10, then 200.
		Game game = Battlefield.Boot();
		Grades grades = game.GetComponent<Grades>();
		List<string> shown = new List<string>();
		grades.changedStars += (from, to) => shown.Add(from + ">" + to);

		grades.Stars = 2;
		Assert.Equal(1, grades.Rank);
		grades.Stars = 3;
		Assert.Equal(2, grades.Rank);
		Assert.Equal(100u, game.m_account.Coins);
		grades.Stars = 13;	// ranks 3, 4 and 5 at once: one bonus
		Assert.Equal(5, grades.Rank);
		Assert.Equal(200u, game.m_account.Coins);
		Assert.Equal(1, grades.OverStars);
		Assert.Equal(new[] { "0>2", "0>0", "0>1" }, shown);	// a new rank counts up from its start

		// Loaded stars set the rank without a bonus; the next rank pays the loaded rank's bonus.
		game.m_account.m_grade.m_stars = 30;
		grades.load();
		Assert.Equal(10, grades.Rank);
		Assert.Equal(200u, game.m_account.Coins);
		grades.Stars = 31;
		Assert.Equal(11, grades.Rank);
		Assert.Equal(400u, game.m_account.Coins);
	}

	[Fact]
	public void AUserSignedInAfterAnotherStartsWithNoStarAtRankOne()
	{
		Game game = Battlefield.Boot();
		Grades grades = game.GetComponent<Grades>();
		SocialCandy.Instance.switch_user(55, "55");
		grades.Stars = 7;
		Assert.Equal(3, grades.Rank);

		SocialCandy.Instance.switch_user(91, "91");
		Assert.Equal("91", game.m_account.m_user_id);
		Assert.Equal(0, grades.Stars);
		Assert.Equal(1, grades.Rank);
		Assert.Equal(0, grades.OverStars);
		Assert.Equal(0, game.m_account.m_grade.m_stars);
		Assert.Equal(0u, game.m_account.Coins);
	}

	[Fact]
	public void RefillDrawsWithinTheRankStarCapAndAudienceThenRestartsThePool()
	{
		Game game = Battlefield.Boot();
		UiKit.Sounds();
		Grades grades = game.GetComponent<Grades>();
		Mission one = Mission(MissionCode.MIF10, 1), two = Mission(MissionCode.MIM03, 2), three = Mission(MissionCode.MID04, 3);
		Mission human = Mission(MissionCode.MIM01, 2, MissionAudience.humans);
		grades.mission_def = new[] { one, two, three, human };
		grades.init();
		Assert.Equal(new[] { one, null, null }, grades.Missions);	// rank 1: one star

		Complete(grades, 0);
		grades.Stars = 6;	// rank 3: up to two stars; no human missions without the human side (idCusto05)
		grades.refill_missions();
		Assert.Equal(new[] { two, null, null }, grades.Missions);

		Complete(grades, 0);
		game.m_account.set_marker("idCusto05");
		grades.refill_missions();
		Assert.Equal(new[] { human, null, null }, grades.Missions);

		Complete(grades, 0);	// every line empty and nothing left fits: the pool starts again
		grades.refill_missions();
		Assert.Equal(new HashSet<Mission> { one, two, human }, new HashSet<Mission>(grades.Missions));

		Complete(grades, 0, 1, 2);
		grades.Stars = 27;	// rank 10: no cap
		grades.refill_missions();
		Assert.Equal(new[] { three, null, null }, grades.Missions);
		Assert.Equal(new[] { MissionCode.MID04 }, game.m_account.m_grade.m_missions);
	}
}
