using System;
using UnityEngine;

/// <summary>
/// The menu level's pages as its scene would hold them: home ("Home Menu" with MenuMain), tutorial ("Tutorial" with
/// MenuTuto), barracks ("Barracks Menu" with MenuBarracks) and the narrow-screen shop ("Shop Menu EcransEtroits" with
/// MenuStoreL). Buttons stand apart so no two overlap, except each ON/OFF pair, which shares one spot.
/// </summary>
public static partial class UiKit
{
	/// <summary>The first scene's "Game" signed in (Battlefield.Boot), the message box resource, and, when goods are
	/// given, that catalogue with an icon for each good.</summary>
	public static Game MenuGame(params Catalogue.Good[] goods)
	{
		Game game = Battlefield.Boot();
		MessageBox();
		if (goods.Length > 0)
		{
			game.m_catalogue = new Catalogue.Catalogue { goods = goods };
			game.m_icons = Array.ConvertAll(goods, g => new ProductIcon { productName = g.productcode, icon = new Texture2D(32, 32) });
		}
		return game;
	}

	/// <summary>A unique good sold for coins, shown unless it requires products.</summary>
	public static Catalogue.Good ShopGood(string code, Catalogue.Category category, int price, params string[] required)
	{
		return new Catalogue.Good { productcode = code, name = code, description = code + "&line two", category = category,
			price = price, markerName = code, requiredProducts = required };
	}

	/// <summary>"Home Menu": the buttons MenuMain.Start reads, the three mission rows, the ON/OFF pairs, and the
	/// buy panel holding "BuyAlienButton".</summary>
	public static MenuMain HomeMenu()
	{
		UIRootItem page = Page("Home Menu");
		string[] names = { "OpenPanneauButton", "PanneauDroite", "BarracksButton", "PapayaButton", "MissionsButton",
			"AchievementsButton", "QuitGameButton", "Achievements Menu", "Missions Menu", "CadenasAlien", "PlayAlien",
			"PlayAlienButton", "PlayHumanButton", "CreditsButton" };
		for (int i = 0; i < names.Length; i++)
		{
			UIImage b = Button(page, names[i], 10 + i % 4 * 130, 10 + i / 4 * 50);
			if (names[i].Contains("Pann") || names[i].Contains(" Menu"))
				b.gameObject.AddComponent<UIAnimation>().m_ReducedPosition = b.m_localCoord;
		}
		string[][] pairs = { new[] { "CanonPointeGauche01", "CanonPointeDroite01" }, new[] { "MusicButton01", "MusicButtonOFF01" },
			new[] { "SfxButton01", "SfxButtonOFF01" } };
		for (int i = 0; i < 3; i++)
			foreach (string n in pairs[i]) Button(page, n, 10 + i * 130, 260);
		Button(Item<UIImage>(page, "BuyPanel", 10, 330, 300, 100, false), "BuyAlienButton", 10, 40);
		for (int l = 1; l <= 3; l++)
		{
			UIImage line = Item<UIImage>(page, "LigneMission0" + l, 560, 10 + l * 60, 380, 50, false);
			Text(line, "description0", "", 60, 4);
			Text(line, "description1", "", 60, 24);
			foreach (string n in new[] { "Medaillon", "1Etoile", "2Etoiles", "3Etoiles", "mark" })
				Item<UIImage>(line, n, 0, 0, 50, 50, false);
		}
		return page.gameObject.AddComponent<MenuMain>();
	}

	/// <summary>"Tutorial": `count` pages, each an image and a text; built inactive then woken, as a level loads it.</summary>
	public static MenuTuto Tutorial(int count)
	{
		Camera();
		Sounds();
		GameObject go = new GameObject("Tutorial");
		go.active = false;
		UIRootItem page = go.AddComponent<UIRootItem>();
		page.m_editionRez = new Vector2(Screen.width, Screen.height);
		MenuTuto tuto = go.AddComponent<MenuTuto>();
		tuto.pages = new TutoPage[count];
		for (int i = 0; i < count; i++)
			tuto.pages[i] = new TutoPage { image = Item<UIImage>(page, "image" + i, 10, 10, 600, 400, false),
				textes = new[] { Text(page, "text" + i, "page " + i, 10, 420) } };
		Button(page, "BoutonNextTutorial", 700, 560);
		go.active = true;
		return tuto;
	}

	/// <summary>The barracks page (boxes on the left) and the shop page it opens (entries from x = 300); the barracks
	/// page shows, as the home menu's barracks button leaves it.</summary>
	public static MenuStoreL Barracks()
	{
		UIRootItem shop = Page("Shop Menu EcransEtroits");
		MenuStoreL store = shop.gameObject.AddComponent<MenuStoreL>();
		store.m_slider = Item<UISlidingPanel>(shop, "Slider", 0, 0, 960, 640, false).gameObject;
		store.m_PrefabEntryShrinked = ShopEntry("Entry Shrinked", false);
		store.m_PrefabEntryDeployed = ShopEntry("Entry Deployed", true);
		foreach (string n in new[] { "Shop Title", "Shop Account Amount", "appversion" }) Text(shop, n, "", 10, 500);
		Button(shop, "backButtonStoreL", 10, 580);

		UIRootItem barracks = Page("Barracks Menu");
		barracks.gameObject.AddComponent<MenuBarracks>();
		string[] names = { "BackButton", "TitleBarracks", "GetIcons", "Customization", "Ammo", "SpecialGuns", "Equipment",
			"Box1", "Box2", "Box3", "Box4", "Box5" };
		for (int i = 0; i < names.Length; i++) Button(barracks, names[i], 10, 10 + i * 45, 200, 40);
		Text(barracks, "appversion", "", 400, 600);
		UI.GoPage("Barracks Menu");
		return store;
	}

	/// <summary>A list entry prefab: 400 wide at x = 300; the deployed one holds the description and the buttons.</summary>
	static GameObject ShopEntry(string name, bool deployed)
	{
		GameObject asset = Engine.Prefab(name);
		UIImage e = asset.AddComponent<UIImage>();
		e.m_clickable = true;
		e.m_localCoord = new Vector2(300, 0);
		e.m_image = new Texture2D(400, deployed ? 200 : 50);
		e.m_imageRect = new Rect(0, 0, 400, deployed ? 200 : 50);
		foreach (string n in new[] { "Check", "PapayaIconShop", "PieceIconShop", deployed ? "icon deployed" : "icon shrinked" })
			Item<UIImage>(e, n, 0, 0, 32, 32, false);
		Text(e, "Entry Name", "", 40, 4);
		Text(e, "Price", "", 300, 4);
		if (!deployed) return asset;
		for (int i = 1; i <= 3; i++) Text(e, "Description" + i, "", 40, 10 + i * 20);
		Button(e, "EquipButton", 20, 140);
		Button(e, "BuyButton", 200, 140);
		return asset;
	}
}
