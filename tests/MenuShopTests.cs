/*
 * Tests the promotion and gift panels shown on the game over page, and the home menu's missions,
 * achievements, quit and upgrade flows, by clicking named items. Promo builds the signed-in game,
 * gives ShopPubData the products to promote, pushes the first wave a million seconds away and
 * returns the promotion page made with the given gifts. After UI.GoPage the tests run a frame,
 * then read which panel deploys through UIAnimation.m_DeployIsAim. Purchases and the quit and
 * upgrade offers go through UIDialog.Instance, whose "button left" confirms.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Promotion panel (MenuShopPub, ShopPubData.choose_best) and gifts (MenuGift) on a battle page; the home
/// menu's mission and achievement panels, quit and upgrade offer; pressed through the pages' input.</summary>
public class MenuShopTests
{
	/// <summary>The signed-in "Game" promoting the given products, an idle alien "wavemanager" and the promotion page.</summary>
	static MenuShopPub Promo(out Stockage.Account account, ShopPubItem[] items, params Gift[] gifts)
	{
		Game game = UiKit.MenuGame();
		account = game.m_account;
		game.GetComponent<ShopPubData>().m_items = items;
		Battlefield.Waves().m_FirstWaveDelay = 1e6f;
		return UiKit.Promo(gifts);
	}

	static T Sub<T>(Component parent, string name) where T : Component { return UI.SubItem<T>(parent, name); }

	[Fact]
	public void PromotionShowsTheFirstUnownedEquipmentAndItsButtonBuysItThenOffersTheNext()
	{
		ShopPubItem ammo = UiKit.Pub("idAmmo04"), equipment = UiKit.Pub("idEquipment07");
		equipment.m_team = Team.Alien; // a side choose_best leaves out here, but the three equipments come first all the same
		MenuShopPub promo = Promo(out Stockage.Account a, new[] { ammo, equipment });
		// The equipment's price is 800, so 200 coins remain after the purchase.
		a.Coins = 1000;
		Engine.Frame();
		UI.GoPage("GameOver Menu");
		Engine.Frame();

		Assert.Equal("Get idEquipment07", Sub<UIText>(promo, "TextBuyItemMultiScreen").m_text);
		Assert.Equal("Only 800", Sub<UIText>(promo, "Text2BuyItemMultiScreen").m_text);
		Assert.Same(equipment.m_image, Sub<UIImage>(promo, "ImageBuyItemMultiScreen").Image);
		// The coin icon is shown and the currency icon hidden: the price is in coins.
		Assert.True(Sub<UIImage>(promo, "PieceBuyItemMultiScreen").enabled);
		Assert.False(Sub<UIImage>(promo, "CurrencyBuyItemMultiScreen").enabled);
		Assert.True(promo.GetComponent<UIAnimation>().m_DeployIsAim);

		UiKit.Click(Sub<UIBaseItem>(promo, "ButtonBuyItemMultiScreen"));
		Assert.Equal("Do you want to by this item ?", Sub<UIText>(UIDialog.Instance, "message0").m_text);
		UiKit.Click(Sub<UIBaseItem>(UIDialog.Instance, "button left"));

		Assert.Equal(200u, a.Coins);
		Assert.True(a.test_marker("idEquipment07"));
		// With the equipment owned, the panel moves on to the next product it offers, the ammo.
		Assert.Equal("Get idAmmo04", Sub<UIText>(promo, "TextBuyItemMultiScreen").m_text);
		Assert.Same(ammo.m_image, Sub<UIImage>(promo, "ImageBuyItemMultiScreen").Image);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void TenthGameShowsTheGiftInsteadOfThePromotionAndGivesItOnce()
	{
		Gift lives = new Gift { description = "1 life", image = new Texture2D(32, 32), marker = "liveup" };
		MenuShopPub promo = Promo(out Stockage.Account a, new[] { UiKit.Pub("idEquipment07") }, lives);
		MenuGift board = Object.FindObjectOfType(typeof(MenuGift)) as MenuGift;
		// Ten started games make this game the tenth, the one that earns the gift.
		for (int i = 0; i < 10; i++) Achievements.start_game();
		Engine.Frame();
		// Cleared, so the assert further down shows that giving the gift marked the account dirty.
		Game.Instance.m_account_dirty = false;
		UI.GoPage("GameOver Menu");
		Engine.Frame();

		Assert.Equal("1 life", Sub<UIText>(board, "GiftName").m_text);
		Assert.Same(lives.image, Sub<UIImage>(board, "GiftIcon").Image);
		Assert.True(board.GetComponent<UIAnimation>().m_DeployIsAim);
		Assert.False(promo.GetComponent<UIAnimation>().m_DeployIsAim);
		// A new account has three liveups, and the gift's marker adds one.
		Assert.Equal(4, a.get_counter("liveup"));
		Assert.True(Game.Instance.m_account_dirty);

		// Shown again (the same game count): no second gift, the promotion opens.
		UI.GoPage("none");
		UI.GoPage("GameOver Menu");
		Engine.Frame();
		Assert.Equal(4, a.get_counter("liveup"));
		Assert.False(board.GetComponent<UIAnimation>().m_DeployIsAim);
		Assert.True(promo.GetComponent<UIAnimation>().m_DeployIsAim);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void MissionRowsShowGradesLinesAndTheButtonsSwapMissionAndAchievementPanels()
	{
		Game game = UiKit.MenuGame();
		UiKit.Sounds();	// the completed line's success sound
		Grades grades = game.GetComponent<Grades>();
		Mission done = grades.Missions[0];
		// One frame lets Grades move the line into Completions before the home menu is built.
		MissionCounters.missions[0].f_completed = true;
		Engine.Frame();
		UiKit.HomeMenu();
		Engine.Frame();

		UIBaseItem row1 = UI.Item("LigneMission01"), row2 = UI.Item("LigneMission02");
		Assert.Equal(done.description, Sub<UIText>(row1, "description0").m_text);
		Assert.True(Sub<UIBaseItem>(row1, "mark").enabled);
		Assert.Equal(grades.Missions[1].description, Sub<UIText>(row2, "description0").m_text);
		// The second row shows the one-star icon for its one-star mission, with no mark.
		Assert.True(Sub<UIBaseItem>(row2, "1Etoile").enabled);
		Assert.False(Sub<UIBaseItem>(row2, "mark").enabled);

		UIBaseItem missions = UI.Item("Missions Menu"), achievements = UI.Item("Achievements Menu");
		Assert.False(missions.enabled);
		UiKit.Click("MissionsButton");
		Assert.True(Engine.RunUntil(() => missions.enabled, 300));
		UiKit.Click("AchievementsButton");
		// Opening achievements hides the missions panel; the panels swap over frames, hence
		// RunUntil.
		Assert.True(Engine.RunUntil(() => achievements.enabled, 300));
		Assert.False(missions.enabled);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void QuitConfirmedSavesTheDirtyAccountAndQuitsAfterTheAdvert()
	{
		Game game = UiKit.MenuGame();
		UiKit.QuitConfirm();
		UiKit.HomeMenu();
		Engine.Frame();
		Assert.False(UI.Page("QuitConfirm").enabled);
		game.m_account.Coins = 4321;
		// Changed coins and a dirty flag, so the save made on quitting can be checked by loading
		// account "1" again.
		game.m_account_dirty = true;

		UiKit.Click("QuitGameButton");
		Assert.True(UI.Page("QuitConfirm").enabled);
		// The button only opens the confirmation; nothing quits before "button left" is pressed.
		Assert.False(Engine.QuitRequested);
		UiKit.Click(Sub<UIBaseItem>(UI.Page("QuitConfirm"), "button left"));

		Assert.True(Engine.QuitRequested);
		// Saving on quit clears the dirty flag.
		Assert.False(game.m_account_dirty);
		Assert.Equal(4321u, Stockage.AccountManager.Load("1").Coins);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void NewVersionMakesTheHomeMenuOfferTheUpgradeWhichOpensTheStoreAndQuits()
	{
		Game game = UiKit.MenuGame();
		// What the version check (StartTests) leaves when the served VersionCode is above the game's.
		typeof(Game).GetField("m_newVersionAvailable", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, true);
		// This display string is what the dialog's first message reports.
		typeof(Game).GetField("m_newVersionDisplay", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, "2.0");
		UiKit.HomeMenu();
		Engine.Frame();

		Assert.True(UIDialog.Instance.enabled);
		Assert.Equal("Version 2.0 is available.", Sub<UIText>(UIDialog.Instance, "message0").m_text);
		Assert.Equal("Do you want to upgrade now ?", Sub<UIText>(UIDialog.Instance, "message1").m_text);
		// Confirming opens the store page and requests quit in the same click.
		UiKit.Click(Sub<UIBaseItem>(UIDialog.Instance, "button left"));

		Assert.StartsWith("https://play.google.com/store/apps/details", Engine.OpenedURL);
		Assert.True(Engine.QuitRequested);
		Assert.Empty(Engine.Exceptions);
	}
}
