/*
 * Drives the battle's menu pages (briefing, debrief, base destroyed, game over and pause) by
 * clicking their items with UiKit.Click. It then reads back which pages are visible, the pause
 * state of Timer and WaveManager, the account's coins and counters, and the Grades component. Most
 * tests build a scene with the UiKit and Battlefield helpers and show a page, either with
 * UI.GoPage or by killing the base. They then run frames with Engine.Frame or Engine.RunUntil
 * until the page reacts. Dispose calls Battlefield.Leave after each test, and KillBase, Paused and
 * ShowDebriefAndWait hold the set-up order that several tests share.
 */
using UnityEngine;
using Xunit;

/// <summary>Briefing and debrief, base destroyed, game over, pause and credits pages, pressed through the real input path.</summary>
public class MenuBattleTests : System.IDisposable
{
	public void Dispose() { Battlefield.Leave(); }

	static UIBaseItem Sub(Component page, string name) { return UI.SubItem<UIBaseItem>(page, name); }

	/// <summary>
	/// Runs one frame, then shows the debrief page and waits, up to a limit of 1000, until its
	/// NextGradeFinPartie button is enabled; the asserts that follow in the callers expect the
	/// debrief's stars and refills to be applied by then.
	/// </summary>
	static void ShowDebriefAndWait(MenuDebrief debrief)
	{
		Engine.Frame();
		UI.GoPage("EcranGradeFinPartie");
		Assert.True(Engine.RunUntil(() => Sub(debrief, "NextGradeFinPartie").enabled, 1000));
	}

	[Fact]
	public void BriefingShowsStarsAndPausesUntilNext()
	{
		UiKit.Battle();
		Game.Instance.GetComponent<Grades>().Stars = 2;
		MenuBriefing briefing = UnityEngine.Object.FindObjectOfType(typeof(MenuBriefing)) as MenuBriefing;
		// New textures, so Assert.Same can tell which one each star image was given.
		briefing.m_FilledStar = new Texture2D(8, 8);
		briefing.m_EmptyStar = new Texture2D(8, 8);
		Engine.Frame();

		Assert.Same(briefing.m_FilledStar, UI.SubItem<UIImage>(briefing, "star01").Image);
		Assert.Same(briefing.m_EmptyStar, UI.SubItem<UIImage>(briefing, "star02").Image);
		Assert.False(UI.SubItem<UIImage>(briefing, "star03").Visible);
		Assert.Equal("1", UI.SubItem<UIText>(briefing, "grade value").m_text);
		// Showing the briefing pauses both the Timer and the WaveManager, and its Next button
		// resumes both.
		Assert.True(Timer.Paused);
		Assert.True(WaveManager.Instance.IsPause);

		UiKit.Click(Sub(briefing, "NextGradeFinPartie"));
		Assert.True(UI.Page("HUD ingame").Visible);
		Assert.False(Timer.Paused);
		Assert.False(WaveManager.Instance.IsPause);	// no cause is left: the waves run
	}

	[Fact]
	public void DebriefAddsCompletedLineStarsAndRaisesRankWithBonus()
	{
		Game game = UiKit.MenuGame();
		Grades grades = game.GetComponent<Grades>();
		MenuDebrief debrief = UiKit.Debrief();
		grades.Stars = 2;
		Mission done = grades.Missions[0];
		// A done counter plus one frame moves the line into Completions without paying its stars:
		// coins stay at 0 until the debrief.
		MissionCounters.missions[0].f_completed = true;
		Engine.Frame();
		Assert.Same(done, grades.Completions[0]);
		Assert.Equal(0u, game.m_account.Coins);

		ShowDebriefAndWait(debrief);

		// Rank 1 lines are one-star, so 2 + 1 = 3 stars, which reaches rank 2 and pays its
		// 100-coin bonus.
		Assert.Equal(2 + done.stars, grades.Stars);
		Assert.Equal(2, grades.Rank);
		Assert.Equal(100u, game.m_account.Coins);
		Assert.Equal("2", UI.SubItem<UIText>(debrief, "grade value").m_text);
		Assert.True(UI.SubItem<UIBaseItem>(Sub(debrief, "mission1"), "mark").enabled);
		// The completed line has already been refilled with a new mission.
		Assert.NotNull(grades.Missions[0]);
	}

	[Fact]
	public void DebriefUnlockTakesPriceAndCompletesLine()
	{
		Game game = UiKit.MenuGame();
		Grades grades = game.GetComponent<Grades>();
		MenuDebrief debrief = UiKit.Debrief();
		// 2500 coins and 500 left after the unlock, so unlocking this one-star line costs 2000.
		game.m_account.Coins = 2500;
		Mission todo = grades.Missions[1];
		Assert.Equal(1, todo.stars);
		ShowDebriefAndWait(debrief);

		// unlock2 is the second line's button (index 1); the dialog's "button left" confirms the
		// purchase.
		UiKit.Click(Sub(debrief, "unlock2"));
		UiKit.Click(UI.SubItem<UIBaseItem>(UIDialog.Instance, "button left"));

		Assert.Equal(500u, game.m_account.Coins);
		// The unlocked line's one star is paid at once: the mission is in Completions, and its
		// line already holds a different mission.
		Assert.Equal(1, grades.Stars);
		Assert.Same(todo, grades.Completions[1]);
		Assert.NotSame(todo, grades.Missions[1]);
	}

	/// <summary>The battle running on its HUD, the base-destroyed and debrief pages hidden; the base dies and its page shows.</summary>
	static MenuBaseDestroyed KillBase(System.Action<Stockage.Account> setup = null)
	{
		UiKit.Battle();
		// setup runs before the pages exist and before Play, so the counters and coins it sets are
		// in place when the base dies.
		if (setup != null) setup(Game.Instance.m_account);
		MenuBaseDestroyed menu = UiKit.BaseDestroyed();
		UiKit.Debrief();
		Battlefield.Play();
		Engine.Frame();
		Base.Instance.Damageable.Kill();
		// The dead base brings up the base-destroyed page, and one further frame runs before the
		// menu is returned.
		Assert.True(Engine.RunUntil(() => menu.GetComponent<UIRootItem>().Visible, 200));
		Engine.Frame();
		return menu;
	}

	[Fact]
	public void RevivalAvailableRespawnsBaseAndTakesOneLiveup()
	{
		MenuBaseDestroyed menu = KillBase();
		Stockage.Account account = Game.Instance.m_account;
		// A new account starts with three liveups; the free revival uses one and brings the base
		// back to 400 health.
		Assert.Equal(3, account.get_counter("liveup"));
		Assert.True(Base.Instance.Damageable.Dead);

		UiKit.Click(Sub(menu, "revival available"));

		Assert.Equal(2, account.get_counter("liveup"));
		Assert.False(Base.Instance.Damageable.Dead);
		Assert.Equal(400, Base.Instance.Damageable.m_Health);
		Assert.True(UI.Page("HUD ingame").Visible);
		Assert.False(menu.GetComponent<UIRootItem>().Visible);
		Assert.True(ClickZone.Instance.enabled);
	}

	[Fact]
	public void RevivalBoughtRespawnsBaseAndClearsTheEnemiesAsTheFreeOneDoes()
	{
		MenuBaseDestroyed menu = KillBase(a => { a.set_counter("liveup", 0); a.Coins = 500; });
		// A catalogue with one consumable good that feeds the liveup counter at price 100, so 500
		// - 100 = 400 coins remain.
		Game.Instance.m_catalogue = new Catalogue.Catalogue { goods = new[] { new Catalogue.Good { productcode = "idEquipment00",
			name = "revival", consommable = true, markerName = "liveup", price = 100, requiredProducts = new string[0] } } };
		Unit soldier = (Unit)Object.Instantiate(Battlefield.AlienSoldier());
		// Registered with the WaveManager so that the revival's clearing of enemies reaches this
		// soldier.
		WaveManager.Instance.Register(soldier);

		UiKit.Click(Sub(menu, "revival buy"));
		UiKit.Click(UI.SubItem<UIBaseItem>(UIDialog.Instance, "button left"));

		Assert.Equal(400u, Game.Instance.m_account.Coins);
		Assert.False(Base.Instance.Damageable.Dead);
		Assert.True(UI.Page("HUD ingame").Visible);
		Assert.True(soldier.Damageable.Dead);
	}

	[Fact]
	public void CountdownOutWithoutLiveupPaysDoubledCreditsAndShowsDebrief()
	{
		// With the idGetCoins00 marker, 150 battle credits become 300 coins, so the marker doubles
		// the credits paid.
		MenuBaseDestroyed menu = KillBase(a => { a.set_counter("liveup", 0); a.set_marker("idGetCoins00"); Score.Instance.AddCredits(150); });
		Stockage.Account account = Game.Instance.m_account;
		Assert.False(Sub(menu, "revival available").enabled);
		Assert.True(Sub(menu, "revival buy").enabled);

		// Nothing is clicked: the countdown runs out by itself and the debrief page follows.
		Assert.True(Engine.RunUntil(() => UI.Page("EcranGradeFinPartie").Visible, 400));

		Assert.Equal(300u, account.Coins);
		Assert.False(menu.GetComponent<UIRootItem>().Visible);
	}

	[Fact]
	public void GameoverPlayReloadsTheLevel()
	{
		Game game = UiKit.MenuGame();
		// With tuto at 5, Play goes straight to the battlefield, as the MenuHomeTests theory
		// shows, so no tutorial level comes between the two loads.
		game.m_account.set_counter("tuto", 5);
		Application.LoadLevel("Battlefield Human");
		Battlefield.Effects();
		MenuGameover menu = UiKit.Gameover();
		Engine.Frame();
		UI.GoPage("GameOver Menu");
		Engine.Frame();

		UiKit.Click(Sub(menu, "PlayButton03"));
		// Its result isn't asserted; the next line checks that the same level was loaded twice.
		Engine.RunUntil(() => Engine.LoadedLevels.Count > 1, 10);

		Assert.Equal(new[] { "Battlefield Human", "Battlefield Human" }, Engine.LoadedLevels.ToArray());
	}

	[Fact]
	public void GameoverMarksTheCompletedMissionLine()
	{
		Game game = UiKit.MenuGame();
		MenuGameover menu = UiKit.Gameover();
		MissionCounters.missions[0].f_completed = true;
		Engine.Frame();
		Assert.NotNull(game.GetComponent<Grades>().Completions[0]);

		UI.GoPage("GameOver Menu");
		Assert.True(UI.SubItem<UIBaseItem>(Sub(menu, "LigneMission01"), "mark").enabled);
		Assert.False(UI.SubItem<UIBaseItem>(Sub(menu, "LigneMission02"), "mark").enabled);
	}

	/// <summary>The battle on its HUD, then its "PauseHUD" pressed: the pause page shows over it.</summary>
	static MenuPause Paused()
	{
		UiKit.Battle();
		MenuPause menu = UiKit.Pause();
		Battlefield.Play();
		Engine.Frame();
		UIBaseItem pause = UI.Item("PauseHUD");
		// Set clickable so that the click is accepted however the HUD has set this button.
		pause.m_clickable = true;
		UiKit.Click(pause);
		Assert.True(menu.GetComponent<UIRootItem>().Visible);
		Assert.False(UI.Page("HUD ingame").Visible);
		return menu;
	}

	[Fact]
	public void PauseResumeGoesBackToHud()
	{
		MenuPause menu = Paused();
		UiKit.Click(Sub(menu, "ResumeButton02"));
		Assert.True(UI.Page("HUD ingame").Visible);
		Assert.False(menu.GetComponent<UIRootItem>().Visible);
		Assert.False(Timer.Paused);
	}

	[Fact]
	public void PauseQuitLeavesForMenuLevelThroughAdvert()
	{
		MenuPause menu = Paused();
		UiKit.Click(Sub(menu, "QuitButton02"));
		Assert.Equal("Menu_en", Application.loadedLevelName);
	}

	[Fact]
	public void PauseSideToggleReachesHud()
	{
		MenuPause menu = Paused();
		Assert.True(Game.Instance.m_account.m_leftside);
		Assert.True(UI.Item("clic gauche").enabled);

		// The right-cannon button clears m_leftside. The HUD moves its click zone and base gauge
		// to the right, and the pause page then offers the left button to switch back.
		UiKit.Click(Sub(menu, "CanonPointeDroite02"));

		Assert.False(Game.Instance.m_account.m_leftside);
		Assert.True(UI.Item("clic droit").enabled);
		Assert.False(UI.Item("clic gauche").enabled);
		Assert.True(UI.Item("jauge base right").enabled);
		Assert.True(Sub(menu, "CanonPointeGauche02").enabled);
	}
}
