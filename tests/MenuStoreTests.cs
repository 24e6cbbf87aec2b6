using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Catalogue;

/// <summary>Barracks (MenuBarracks) and store (MenuStoreL), pressed and released through the pages' input.</summary>
public class MenuStoreTests
{
	static List<string> Listed(MenuStoreL store)
	{
		List<string> names = new List<string>();
		foreach (Transform t in store.m_slider.transform) names.Add(t.name);
		return names;
	}

	[Fact]
	public void BoxOpensItsCategoryListingTheGoodsThatPassRequirements()
	{
		Good late = UiKit.ShopGood("idEquipment10", Category.Equipment, 1200);
		late.min_app_version = 2;
		Game game = UiKit.MenuGame(UiKit.ShopGood("idAmmo04", Category.Ammo, 300), UiKit.ShopGood("idEquipment04", Category.Equipment, 500),
			UiKit.ShopGood("idEquipment07", Category.Equipment, 800, "idEquipment04"), late, UiKit.ShopGood("idAmmo05", Category.Ammo, 400, "idEquipment04"));
		MenuStoreL store = UiKit.Barracks();
		Engine.Frame();

		UiKit.Click("Box4");
		Assert.True(UI.Page("Shop Menu EcransEtroits").Visible);
		Assert.False(UI.Page("Barracks Menu").Visible);
		Assert.Equal("EQUIPMENT", UI.SubItem<UIText>(store, "Shop Title").m_text);
		Assert.Equal(new[] { "idEquipment04" }, Listed(store));

		// Back to the barracks; once its required product is owned, idEquipment07 shows in its place (not equipment).
		game.m_account.set_marker("idEquipment04");
		UiKit.Click("backButtonStoreL");
		Assert.True(UI.Page("Barracks Menu").Visible);
		UiKit.Click("Box4");
		Assert.Equal(new[] { "idEquipment07" }, Listed(store));
		// A good whose required product is in another category lists with the others.
		UiKit.Click("backButtonStoreL");
		UiKit.Click("Box1");
		Assert.Equal(new[] { "idAmmo04", "idAmmo05" }, Listed(store));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BuyButtonTakesThePriceAddsTheMarkerAndEquipsOnlyWithEnoughCoins()
	{
		Game game = UiKit.MenuGame(UiKit.ShopGood("idAmmo03", Category.Ammo, 0), UiKit.ShopGood("idAmmo04", Category.Ammo, 300));
		MenuStoreL store = UiKit.Barracks();
		Engine.Frame();
		Stockage.Account account = game.m_account;
		account.Coins = 200;

		UiKit.Click("Box1");
		Assert.Equal(new[] { "idAmmo03", "idAmmo04" }, Listed(store));
		UiKit.Click("idAmmo04");
		Assert.False(UI.Item("BuyButton").enabled);

		// Closed and opened again with enough coins, the entry offers the purchase.
		account.Coins = 1000;
		UiKit.Click("idAmmo04");
		UiKit.Click("idAmmo04");
		UiKit.Click("BuyButton");
		Assert.Equal(700u, account.Coins);
		Assert.True(account.test_marker("idAmmo04"));
		Assert.Equal("idAmmo04", account.get_key("ammo_h"));
		Assert.True(game.m_account_dirty);
		Assert.Equal("Buy has been confirmed.", UI.SubItem<UIText>(UIDialog.Instance, "message0").m_text);
		Assert.Equal("MAX", UI.SubItem<UIText>(GameObject.Find("idAmmo04"), "Price").m_text);
		Assert.Empty(Engine.Exceptions);
	}
}
