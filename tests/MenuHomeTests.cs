/*
 * Drives the home menu and tutorial pages by clicking named items. It checks the account settings
 * and dirty flag, the credits text cycle, and the levels loaded and tutorial counter that the
 * clicks produce. Home builds the signed-in game and home menu and runs one frame before the first
 * click. Toggle checks one setting button: the shown button and its hidden pair swap, the setting
 * takes the expected value, and the account is marked dirty. Engine.LoadedLevels records each
 * level that a click loads.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Home menu (MenuMain) and tutorial (MenuTuto), pressed and released through the pages' input.</summary>
public class MenuHomeTests
{
	static Game Home()
	{
		Game game = UiKit.MenuGame();
		UiKit.HomeMenu();
		Engine.Frame();
		return game;
	}

	static void Toggle(Game game, string shown, string hidden, Func<bool> setting, bool expected)
	{
		// Cleared first, so the check after the click proves that this click set it.
		game.m_account_dirty = false;
		Assert.True(UI.Item(shown).enabled);
		Assert.False(UI.Item(hidden).enabled);
		UiKit.Click(shown);
		Assert.Equal(expected, setting());
		Assert.True(game.m_account_dirty);
		Assert.False(UI.Item(shown).enabled);
		Assert.True(UI.Item(hidden).enabled);
	}

	[Fact]
	public void SettingButtonsChangeTheAccountMarkItDirtyAndSwapTheirPair()
	{
		Game game = Home();
		Stockage.Account account = game.m_account;
		// A new account has music and sound on, the cannon on the left side.
		Toggle(game, "MusicButton01", "MusicButtonOFF01", () => account.m_mute_zik, true);
		Toggle(game, "MusicButtonOFF01", "MusicButton01", () => account.m_mute_zik, false);
		Toggle(game, "SfxButton01", "SfxButtonOFF01", () => account.m_mute_sfx, true);
		// A new account has the cannon on the left, so the right-cannon button sets m_leftside to
		// false.
		Toggle(game, "CanonPointeDroite01", "CanonPointeGauche01", () => account.m_leftside, false);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void CreditsOpenFromHomeCycleParagraphsAndGoBack()
	{
		Home();
		MenuGreetings credits = UiKit.Credits();
		// Short fade and display times, so a full cycle of paragraphs fits within the RunUntil
		// limits below.
		credits.m_FadeTime = credits.m_DisplayTime = 0.2f;
		UIText[] lines = credits.m_lines;

		UiKit.Click("CreditsButton");
		Assert.True(UI.Item("Credits Menu").enabled);
		Assert.False(UI.Item("Home Menu").enabled);
		Assert.Equal("DEVELOPED BY", lines[2].m_text);
		Assert.True(Engine.RunUntil(() => lines[0].m_text == "GM / EXECUTIVE PRODUCER", 200));
		Assert.Equal("ALEX MARTIN", lines[1].m_text);
		Assert.True(Engine.RunUntil(() => lines[7].m_text == "KEVIN MOREL", 1000));
		// lines[2] and then lines[0] show their first texts again: the paragraphs start over after
		// the last one.
		Assert.True(Engine.RunUntil(() => lines[2].m_text == "DEVELOPED BY", 200));
		Assert.True(Engine.RunUntil(() => lines[0].m_text == "GM / EXECUTIVE PRODUCER", 200));

		UiKit.Click("BackButton");
		Assert.True(UI.Item("Home Menu").enabled);
		Assert.False(UI.Item("Credits Menu").enabled);
		UiKit.Click("CreditsButton");
		// Opened again, the credits restart from their first paragraph.
		Assert.Equal("DEVELOPED BY", lines[2].m_text);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData(0, "Tutorial_Partie1", 1)]
	[InlineData(3, "Battlefield Alien", 4)]
	[InlineData(5, "Battlefield Alien", 5)]
	public void PlayHumanGoesThroughGameLoadAndTheTutorialSteps(int tuto, string level, int next)
	{
		Game game = Home();
		game.m_account.set_counter("tuto", tuto);
		UiKit.Click("PlayHumanButton");
		Assert.Equal(new[] { level }, Engine.LoadedLevels);
		Assert.Equal(next, game.m_account.get_counter("tuto"));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BuyAlienSideNeedsItsPriceThenUnlocksIt()
	{
		// 1500 coins is too few, while 2500 buys the side and leaves 500, so it costs 2000.
		Game game = Home();
		game.m_account.Coins = 1500;
		UiKit.Click("CadenasAlien");
		UiKit.Click("BuyAlienButton");
		Assert.Equal("You do not have enough coins !", UI.SubItem<UIText>(UIDialog.Instance, "message0").m_text);
		Assert.Equal(1500u, game.m_account.Coins);
		Assert.False(game.m_account.test_marker("idCusto05"));
		Assert.True(UI.Item("CadenasAlien").enabled);
		Assert.False(UI.Item("BuyPanel").enabled);

		// Closes the not-enough-coins dialog before the second attempt.
		UiKit.Click("button center");
		game.m_account.Coins = 2500;
		UiKit.Click("CadenasAlien");
		UiKit.Click("BuyAlienButton");
		Assert.Equal(500u, game.m_account.Coins);
		Assert.True(game.m_account.test_marker("idCusto05"));
		Assert.False(UI.Item("CadenasAlien").enabled);
		Assert.True(UI.Item("PlayAlienButton").enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TutorialNextPagesThroughThenLoadsTheLevelAskedFor()
	{
		Game game = UiKit.MenuGame();
		// When the tutorial level loads, this handler gives it a MenuTuto with three pages.
		Engine.LevelLoaded = level => { if (level == "Tutorial_Partie1") UiKit.Tutorial(3); };
		game.load("Battlefield Alien");
		MenuTuto tuto = (MenuTuto)UnityEngine.Object.FindObjectOfType(typeof(MenuTuto));
		for (int i = 0; i < 3; i++)
		{
			// At step i, only page i's image is shown, and page i is the last page whose first
			// text is enabled.
			Assert.Equal(i, Array.FindIndex(tuto.pages, p => p.image.enabled));
			Assert.Equal(i, Array.FindLastIndex(tuto.pages, p => p.textes[0].enabled));
			UiKit.Click("BoutonNextTutorial");
		}
		// After the third Next, the tutorial level is followed by the level that load asked for.
		Assert.Equal(new[] { "Tutorial_Partie1", "Battlefield Alien" }, Engine.LoadedLevels);
		Assert.Empty(Engine.Exceptions);
	}
}
