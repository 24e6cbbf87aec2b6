// The first scene ("Splash") as the engine would build it from its scene file, which is not written here:
// the object "Game" (Game, Grades, ShopPubData and the sign-in service SocialCandy) with its inspector data,
// and a SplashLoader. Level 1 is the menu level.
using Catalogue;
using UnityEngine;

public static class FirstScene
{
	public static readonly string[] Levels = { "Splash", "Menu_en" };

	public static GameObject Build()
	{
		Engine.LevelNames.Clear();
		Engine.LevelNames.AddRange(Levels);

		// Inspector data is in place before Awake, as when a scene loads: the object wakes up once filled.
		GameObject go = new GameObject("Game");
		go.active = false;
		Game game = go.AddComponent<Game>();
		game.m_CurrentVersionCode = 1;
		game.m_CurrentVersionString = "1.0";
		game.m_catalogue = new Catalogue.Catalogue();
		game.m_catalogue.version = "1";
		game.m_catalogue.goods = new Good[] {
			Good("idAmmo00", Category.Ammo, 0, false),
			Good("idAmmo03", Category.Ammo, 0, false),
			Good("idAmmo10", Category.Ammo, 0, false),
			Good("idAmmo04", Category.Ammo, 300, false),
			Good("idEquipment04", Category.Equipment, 500, false),
			Good("idEquipment07", Category.Equipment, 800, false),
			Good("idEquipment10", Category.Equipment, 1200, false),
			Good("idCusto00", Category.Customization, 0, false),
			Good("idCusto05", Category.Customization, 2000, false),
			Good("idGetCoins00", Category.GetCoins, 99, true),
		};
		game.m_icons = new ProductIcon[0];

		Grades grades = go.AddComponent<Grades>();
		grades.mission_def = new Mission[] {
			Mission(MissionCode.MIF01, "Kill 50 aliens.", 1),
			Mission(MissionCode.MIF02, "Destroy 10 helicopters.", 1),
			Mission(MissionCode.MIF04, "Destroy 5 super-soldiers.", 1),
			Mission(MissionCode.MIF10, "Use the stopwatch.", 1),
			Mission(MissionCode.MIF15, "Play 5 games.", 1),
			Mission(MissionCode.MIM01, "Destroy 30 pests.", 2),
			Mission(MissionCode.MIM03, "Repel 50 bullets.", 2),
			Mission(MissionCode.MID04, "Destroy 50 air units.", 3),
		};
		grades.m_StarsToNext = new int[101];
		grades.m_BonusToNext = new int[100];
		for (int i = 0; i < 101; i++) grades.m_StarsToNext[i] = 3 + i / 10;
		for (int i = 0; i < 100; i++) grades.m_BonusToNext[i] = 100 * (1 + i / 10);

		go.AddComponent<ShopPubData>().m_items = new ShopPubItem[0];
		go.AddComponent<SocialCandy>();
		go.active = true;

		new GameObject("SplashLoader").AddComponent<SplashLoader>();
		return go;
	}

	static Good Good(string code, Category category, int price, bool real_money)
	{
		Good g = new Good();
		g.name = code;
		g.description = code;
		g.productcode = code;
		g.category = category;
		g.price = price;
		g.currencyPapaya = real_money;
		g.markerName = code;
		g.max_app_version = 1000;
		g.requiredProducts = new string[0];
		return g;
	}

	static Mission Mission(MissionCode code, string description, int stars)
	{
		Mission m = new Mission();
		m.code = code;
		m.description = description;
		m.stars = stars;
		m.audience = MissionAudience.all;
		return m;
	}
}
