using UnityEngine;

/// <summary>
/// Battle menu pages as the battle scene holds them (hidden until shown): debrief, base destroyed, game over, pause,
/// credits; and the battle they sit in. Clickable buttons get real rects (UiKit.Item) so presses go through UIRootItem.
/// </summary>
public static partial class UiKit
{
	/// <summary>Battlefield.Build with an idle "wavemanager", the UI sounds, the message box and the "Repairing" effect;
	/// score reset; not yet run.</summary>
	public static void Battle()
	{
		Battlefield.Build();
		Battlefield.Waves().m_FirstWaveDelay = 1e6f;
		Sounds();
		MessageBox();
		GameObject rep = new GameObject("Repairing");
		rep.active = false;
		rep.AddComponent<SpriteLibrary>().m_SpriteSheets = Battlefield.Sheets(4, "repair");
		GameObject sprite = new GameObject("sprite");
		sprite.transform.parent = rep.transform;
		sprite.AddComponent<Sprite>();
		rep.AddComponent<Repair>();
		rep.active = true;
		Score.Instance.Reset();
	}

	/// <summary>A hidden page (Battlefield.Page) holding menu component T; activate it with Show(page).</summary>
	static UIRootItem Hidden(string name) { Camera(); Sounds(); return Battlefield.Page(name, false); }

	static T Finish<T>(UIRootItem page) where T : Component
	{
		T menu = page.gameObject.AddComponent<T>();
		page.gameObject.active = true;
		return menu;
	}

	static UIBaseItem Anim(Component parent, string name, float x, float y)
	{
		UIBaseItem item = Item<UIBaseItem>(parent, name, x, y, 8, 8, false);
		item.gameObject.AddComponent<UIAnimation>().m_ReducedPosition = new Vector2(x, y);
		return item;
	}

	/// <summary>"EcranGradeFinPartie": stars, rank, old and new mission lines, unlock buttons (with "text") and "NextGradeFinPartie".</summary>
	public static MenuDebrief Debrief()
	{
		UIRootItem page = Hidden("EcranGradeFinPartie");
		for (int i = 0; i < 15; i++) Item<UIImage>(page, string.Format("star{0:00}", i), 10 + 30 * i, 10, 20, 20, false);
		Text(page, "grade value", "", 10, 40);
		for (int i = 1; i <= 3; i++)
		{
			foreach (string line in new string[] { "mission", "newmission" })
			{
				UIBaseItem m = Anim(page, line + i, 10, 100 * i);
				Text(m, "desc1", "", 0, 0);
				Text(m, "desc2", "", 0, 20);
				Item<UIImage>(m, "icon", 0, 40, 16, 16, false);
				if (line == "mission") Item<UIBaseItem>(m, "mark", 0, 60, 8, 8, false);
			}
			Text(Item<UIImage>(page, "unlock" + i, 700, 100 * i), "text", "", 4, 4);
		}
		Item<UIImage>(page, "NextGradeFinPartie", 700, 500);
		return Finish<MenuDebrief>(page);
	}

	/// <summary>"Base Destroyed": "revival available", "revival buy" and "time counter".</summary>
	public static MenuBaseDestroyed BaseDestroyed()
	{
		UIRootItem page = Hidden("Base Destroyed");
		Item<UIImage>(page, "revival available", 300, 300);
		Item<UIImage>(page, "revival buy", 500, 300);
		Text(page, "time counter", "", 400, 200);
		return Finish<MenuBaseDestroyed>(page);
	}

	/// <summary>The three rows "LigneMission01..03" that the pause and game over pages fill.</summary>
	static void MissionRows(Component page)
	{
		for (int i = 1; i <= 3; i++)
		{
			UIBaseItem line = Item<UIBaseItem>(page, string.Format("LigneMission{0:00}", i), 10, 400 + 60 * i, 8, 8, false);
			Text(line, "description0", "", 0, 0);
			Text(line, "description1", "", 0, 20);
			Item<UIImage>(line, "Medaillon", 0, 40, 16, 16, false);
			foreach (string n in new string[] { "1Etoile", "2Etoiles", "3Etoiles", "mark" }) Item<UIBaseItem>(line, n, 0, 0, 8, 8, false);
		}
	}

	/// <summary>"GameOver Menu" (and the barracks and shop objects its Start makes sure of): texts, tabs, rows and its buttons.</summary>
	public static MenuGameover Gameover()
	{
		new GameObject("Barracks Menu");
		new GameObject("Shop Menu EcransLarges");
		UIRootItem page = Hidden("GameOver Menu");
		foreach (string n in new string[] { "Coins Text", "Score Text", "Coins Total", "Score Judgement" }) Text(page, n, "", 10, 10);
		foreach (string n in new string[] { "Scores Menu", "Missions Menu03", "Achievements Menu" }) Anim(page, n, 0, 0);
		MissionRows(page);
		string[] buttons = { "PlayButton03", "QuitButton03", "MissionsButton03", "ScoreButton03", "AchievementsButton03", "BarracksButtonBig03" };
		for (int i = 0; i < buttons.Length; i++) Item<UIImage>(page, buttons[i], 10 + 150 * i, 100);
		MenuGameover menu = Finish<MenuGameover>(page);
		menu.judgements = new ScoreJudgement[0];
		return menu;
	}

	/// <summary>"Pause Menu": its texts, panels, rows and every button.</summary>
	public static MenuPause Pause()
	{
		UIRootItem page = Hidden("Pause Menu");
		foreach (string n in new string[] { "PauseTextEn", "ScoreDisplay" }) Item<UIBaseItem>(page, n, 0, 0, 8, 8, false);
		Text(page, "ScoreNumber", "", 10, 10);
		foreach (string n in new string[] { "PanneauDroite02", "Missions Pause" }) Anim(page, n, 0, 0);
		MissionRows(page);
		string[] buttons = { "BarracksButton02", "MissionsButton02", "ResumeButton02", "RestartButton02", "QuitButton02",
			"CanonPointeGauche02", "CanonPointeDroite02", "MusicButton02", "MusicButtonOFF02", "SfxButton02", "SfxButtonOFF02" };
		for (int i = 0; i < buttons.Length; i++) Item<UIImage>(page, buttons[i], 10 + 150 * (i % 6), 100 + 60 * (i / 6));
		return Finish<MenuPause>(page);
	}

	/// <summary>The hidden page "Credits Menu" with MenuGreetings over eight lines, and its "BackButton".</summary>
	public static MenuGreetings Credits()
	{
		UIRootItem page = Battlefield.Page("Credits Menu", false);
		Camera();
		UIText[] lines = new UIText[8];
		for (int i = 0; i < 8; i++) lines[i] = Text(page, "line" + i, "", 100, 100 + 20 * i);
		Button(page, "BackButton", 10, 500);
		MenuGreetings menu = page.gameObject.AddComponent<MenuGreetings>();
		menu.m_lines = lines;
		page.gameObject.active = true;
		return menu;
	}
}
