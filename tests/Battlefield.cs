using System;
using System.Collections.Generic;
using SimpleSprite;
using UnityEngine;

/// <summary>
/// A battle level as the engine would build it from its scene file (not written): a human base against
/// alien units. World: the camera (AutoRatio) shows x in [-6.4, 6.4], y in [0, 8.5]; the base stands at
/// (5, 1.5), units come from x = -7 (ground spawner at y 0.5, air spawner Air1 at y 5).
/// Other test files may add builders in their own `partial class Battlefield`.
/// </summary>
public static partial class Battlefield
{
	/// <summary>Fresh world; the first scene's "Game" signed in (account and grades loaded), its splash loader gone, the clocks running.</summary>
	public static Game Boot()
	{
		TestWorld.Fresh();
		FirstScene.Build();
		Engine.Frame();
		UnityEngine.Object.Destroy(GameObject.Find("SplashLoader"));
		return Game.Instance;
	}

	/// <summary>The whole battlefield but the wave manager (see Waves): Boot, camera, effects, click zone, base, spawners, briefing and HUD pages.</summary>
	public static void Build()
	{
		Boot();
		Camera();
		Effects();
		ClickZone();
		Base();
		Spawner(SpawnPoint.Ground, new Vector3(-7f, 0.5f, 0f), 0.5f);
		Spawner(SpawnPoint.Air1, new Vector3(-7f, 5f, 0f), 1f);
		Hud();
		Briefing();
	}

	/// <summary>Runs the level's first frame (the briefing pauses the battle) then leaves the briefing for the HUD, as its button "NextGradeFinPartie" does.</summary>
	public static void Play()
	{
		Engine.Frame();
		UI.GoPage("HUD ingame");
		if (WaveManager.Instance != null) WaveManager.Instance.Resume(2);
	}

	/// <summary>Leaves the battle as a level change does (call it as a test ends): OnDestroy unhooks the HUD from the static Score and Storm; the static clock its on_disable paused runs again.</summary>
	public static void Leave()
	{
		Application.LoadLevel("Menu_en");
		Timer.Paused = false;
	}

	/// <summary>Blank art: one sheet of `frames` frames at 30 per second for each name.</summary>
	public static SpriteSheet[] Sheets(int frames, params string[] names)
	{
		return Array.ConvertAll(names, n => new SpriteSheet { m_Name = n, m_Texture = new Texture2D(64, 64), m_FrameCount = frames, m_Columns = frames });
	}

	/// <summary>The names state-green and state-red for each state, as units and weapons name their sheets.</summary>
	public static string[] Colours(params string[] states)
	{
		List<string> l = new List<string>();
		foreach (string s in states) { l.Add(s + "-green"); l.Add(s + "-red"); }
		return l.ToArray();
	}

	/// <summary>A prefab holding T, a SpriteLibrary of the given sheets and a child "sprite" (Sprite and Renderer).</summary>
	public static T Prefab<T>(string name, SpriteSheet[] sheets) where T : Component
	{
		GameObject go = Engine.Prefab(name);
		go.AddComponent<SpriteLibrary>().m_SpriteSheets = sheets;
		Engine.Prefab("sprite", go).AddComponent<Sprite>();
		return go.AddComponent<T>();
	}

	/// <summary>The camera tagged MainCamera, with the AutoRatio the side and shake use.</summary>
	public static Camera Camera()
	{
		GameObject go = new GameObject("Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = go.AddComponent<Camera>();
		go.AddComponent<AutoRatio>();
		return cam;
	}

	/// <summary>Registers the resources a battle loads: the explosion and spark prefabs and "Combo".</summary>
	public static void Effects()
	{
		Explosion explosion = Prefab<Explosion>("explosion", Sheets(4, "alien", "human"));
		explosion.m_BigExplosionFrameNumber = 1;
		Engine.AddResource("Effects/explosion/explosion", explosion.gameObject);
		Engine.AddResource("Effects/spark/spark", Prefab<Spark>("spark", Sheets(3, "hit-green", "hit-red", "hit")).gameObject);
		GameObject combo = Engine.Prefab("Combo");
		combo.AddComponent<Combo>().m_ComboRatio = new int[] { 1, 2, 3, 4 };
		Engine.AddResource("Combo", combo);
	}

	/// <summary>A bullet prefab (trigger collider) of the given damage and speed; its launcher gives it a team.</summary>
	public static Bullet Bullet(string name, int damage, float speed)
	{
		Bullet b = Engine.Prefab(name).AddComponent<Bullet>();
		b.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		b.m_Damage = damage;
		b.m_Speed = speed;
		return b;
	}

	/// <summary>A child "launcher" of parent firing the munition.</summary>
	public static BulletLauncher Launcher(GameObject parent, Munition munition)
	{
		BulletLauncher bl = Engine.Prefab("launcher", parent).AddComponent<BulletLauncher>();
		bl.m_Munition = munition;
		return bl;
	}

	/// <summary>A weapon prefab: a rotative Weapon with a child "cannon" holding a launcher of 10-damage bullets.</summary>
	public static Weapon Weapon(string name)
	{
		Weapon w = Engine.Prefab(name).AddComponent<Weapon>();
		w.m_Rotative = true;
		w.m_RotMin = -80f;
		w.m_RotMax = 10f;
		w.m_CoolDown = 0.2f;
		Launcher(Engine.Prefab("cannon", w.gameObject), Bullet("bullet", 10, 10f));
		return w;
	}

	/// <summary>A "flame-thrower" weapon prefab: a child "cannon" holding a FlameLauncher of 15-damage flames (trigger collider), and the "FlamePool" it emits into.</summary>
	public static Weapon FlameThrower()
	{
		FlamePool pool = new GameObject("FlamePool").AddComponent<FlamePool>();
		pool.m_Filter = pool.gameObject.AddComponent<MeshFilter>();
		Flame flame = Engine.Prefab("flame").AddComponent<Flame>();
		flame.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		flame.m_Damage = 15;
		Weapon w = Engine.Prefab("flame-thrower").AddComponent<Weapon>();
		Engine.Prefab("cannon", w.gameObject).AddComponent<FlameLauncher>().m_Munition = flame;
		return w;
	}

	/// <summary>The ClickZone over the sky, x in [-6, 6], y in [1, 8].</summary>
	public static ClickZone ClickZone()
	{
		ClickZone zone = new GameObject("ClickZone").AddComponent<ClickZone>();
		zone.m_TargetZone = new Rect(-6f, 1f, 12f, 7f);
		return zone;
	}

	/// <summary>The player's green human "base" (400 health, layer "base human", collider), its three weapons and its "weapon_anchor".</summary>
	public static Base Base()
	{
		GameObject go = new GameObject("base");
		go.active = false;
		go.layer = LayerMask.NameToLayer("base human");
		go.transform.position = new Vector3(5f, 1.5f, 0f);
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<SpriteLibrary>().m_SpriteSheets = new SpriteSheet[0];
		GameObject sprite = new GameObject("sprite");
		sprite.transform.parent = go.transform;
		sprite.AddComponent<Sprite>();
		GameObject anchor = new GameObject("weapon_anchor");
		anchor.transform.parent = go.transform;
		anchor.transform.localPosition = new Vector3(-0.5f, 1f, 0f);
		Base b = go.AddComponent<Base>();
		go.GetComponent<TeamMember>().Team = Team.Human;
		go.GetComponent<TeamMember>().Color = UnitColor.Green;
		go.GetComponent<Damageable>().m_MaxHealth = 400;
		b.dmg_per_level = new int[] { 400, 500, 600 };
		b.m_Weapons = new Weapon[] { Weapon("weapon0"), Weapon("weapon1"), Weapon("weapon2") };
		b.m_SpecialWeapons = new GameObject[0];
		go.active = true;
		return b;
	}

	/// <summary>A UnitSpawner of the point: a lane of height width centred on position.</summary>
	public static UnitSpawner Spawner(SpawnPoint point, Vector3 position, float width)
	{
		GameObject go = new GameObject("spawner " + point);
		go.transform.position = position;
		UnitSpawner s = go.AddComponent<UnitSpawner>();
		s.m_Point = point;
		s.m_Width = width;
		return s;
	}

	/// <summary>An alien unit prefab of type T (30 health, layer "unit alien", collider) with a launcher of 10-damage bullets.</summary>
	public static T Unit<T>(string name, SpriteSheet[] sheets) where T : Unit
	{
		T u = Prefab<T>(name, sheets);
		u.gameObject.layer = LayerMask.NameToLayer("unit alien");
		u.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		u.GetComponent<Damageable>().m_MaxHealth = 30;
		u.GetComponent<Scorable>().m_Points = 10;
		u.GetComponent<Scorable>().m_Credits = 1;
		Launcher(u.gameObject, Bullet("alien bullet", 10, 10f));
		return u;
	}

	/// <summary>A ground soldier prefab: walks at 2 to x in [-3, -2], then shoots every half second.</summary>
	public static Alien_Soldier AlienSoldier()
	{
		Alien_Soldier s = Unit<Alien_Soldier>("alien_soldier", Sheets(3, Colours("start", "walk", "stop", "shoot")));
		s.m_Speed = 2f;
		s.m_MinTarget = -3f;
		s.m_MaxTarget = -2f;
		s.m_Cooldown = 0.5f;
		return s;
	}

	/// <summary>A flying jetpack prefab from Air1: hops at up to 2 toward x in [-2, 0], y in [4, 5], then shoots.</summary>
	public static Alien_Jetpack AlienJetpack()
	{
		Alien_Jetpack j = Unit<Alien_Jetpack>("alien_jetpack", Sheets(3, Colours("front", "back", "up", "down", "idle")));
		SpriteLibrary library = j.GetComponent<SpriteLibrary>();
		library.m_SpriteSheets = Concat(library.m_SpriteSheets, Sheets(8, Colours("shoot")));
		j.m_SpawnPoint = SpawnPoint.Air1;
		j.m_TargetZone = new Rect(-2f, 4f, 2f, 1f);
		j.m_Speed = 2f;
		return j;
	}

	static SpriteSheet[] Concat(SpriteSheet[] a, SpriteSheet[] b)
	{
		List<SpriteSheet> l = new List<SpriteSheet>(a);
		l.AddRange(b);
		return l.ToArray();
	}

	/// <summary>The "wavemanager" of the alien team: a slot per unit prefab and two waves (a wave is not drawn twice in a row) of one squad holding an entry (colour None, delay 0) per unit given.</summary>
	public static WaveManager Waves(params Unit[] entries)
	{
		GameObject go = new GameObject("wavemanager");
		go.active = false;
		WaveManager wm = go.AddComponent<WaveManager>();
		wm.Team = Team.Alien;
		wm.m_Speed = 1f;
		wm.m_BossWavePeriodicity = 1000;
		wm.m_FirstWaveDelay = 0.5f;
		wm.m_MinInterWaveTime = wm.m_MaxInterWaveTime = 1f;
		wm.m_MinInterSquadTime = wm.m_MaxInterSquadTime = 0.5f;
		wm.m_SpeedCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(100f, 1f));
		List<wave.UnitSlot> slots = new List<wave.UnitSlot>();
		wave.Squad squad = wm.AddSquad();
		squad.Name = "squad";
		foreach (Unit u in entries)
		{
			wave.UnitSlot slot = slots.Find(s => s.Unit == u);
			if (slot == null) slots.Add(slot = new wave.UnitSlot(u));
			squad.AddEntry().m_UnitId = slot.Id;
		}
		wm.m_UnitSlots = slots.ToArray();
		for (int i = 1; i <= 2; i++)
		{
			wave.Wave w = wm.AddWave();
			w.Name = "wave " + i;
			w.AddSquad(squad);
		}
		go.active = true;
		return wm;
	}

	static BitmapFont s_font;

	/// <summary>A UI item T named name under parent; texts get a blank font.</summary>
	public static T Ui<T>(string name, Component parent) where T : UIBaseItem
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		T item = go.AddComponent<T>();
		UIText text = item as UIText;
		if (text != null)
		{
			if (s_font == null) s_font = new BitmapFont { m_lineHeight = 16, m_pageSize = new Vector2(64, 64), m_chars = new BitmapChar[0], m_material = new Material((Shader)null) };
			text.m_font = s_font;
		}
		return item;
	}

	/// <summary>An inactive page root named name with its UIRootItem (enabled or not); add the menu component, then set active.</summary>
	public static UIRootItem Page(string name, bool shown)
	{
		GameObject go = new GameObject(name);
		go.active = false;
		UIRootItem page = go.AddComponent<UIRootItem>();
		page.m_editionRez = new Vector2(960, 640);
		page.enabled = shown;
		return page;
	}

	/// <summary>The hidden page "HUD ingame" with HUD and every item it looks up (item buttons, gauges, score, combo, side clicks, wave texts).</summary>
	public static HUD Hud()
	{
		UIRootItem page = Page("HUD ingame", false);
		foreach (string n in new string[] { "ItemOrage", "ItemStop", "ItemRaid", "ItemReparationGauche", "ItemReparationDroite" })
		{
			UIBaseItem frame = Ui<UIImage>("Case" + n, page);
			Ui<UIBaseItem>("jauge", frame);
			Ui<UIImage>("jauge level", frame);
			Ui<UIImage>(n, page);
			Ui<UIText>("Nb" + n, page);
		}
		foreach (string n in new string[] { "UltimateAffichage", "PauseHUD", "jauge base left", "jauge base right", "clic gauche", "clic droit" })
			Ui<UIBaseItem>(n, page);
		foreach (string n in new string[] { "Combo1Affichage", "Combo2Affichage", "Combo3Affichage", "jauge level left", "jauge level right" })
			Ui<UIImage>(n, page);
		foreach (string n in new string[] { "Score", "Credits", "combo" })
			Ui<UIText>(n, page);
		UIBaseItem debug = Ui<UIBaseItem>("DebugInfo", page);
		Ui<UIText>("CurrentWave", debug);
		Ui<UIText>("CurrentSquad", debug);
		HUD hud = page.gameObject.AddComponent<HUD>();
		page.gameObject.active = true;
		return hud;
	}

	/// <summary>The shown briefing page "Briefing" with MenuBriefing, its stars, rank, three mission boxes and the button "NextGradeFinPartie".</summary>
	public static MenuBriefing Briefing()
	{
		UIRootItem page = Page("Briefing", true);
		for (int i = 0; i < 15; i++) Ui<UIImage>(string.Format("star{0:00}", i), page);
		Ui<UIText>("grade value", page);
		for (int i = 1; i <= 3; i++)
		{
			UIBaseItem m = Ui<UIBaseItem>("mission" + i, page);
			Ui<UIText>("desc1", m);
			Ui<UIText>("desc2", m);
			Ui<UIImage>("icon", m);
		}
		Ui<UIBaseItem>("NextGradeFinPartie", page).m_clickable = true;
		MenuBriefing menu = page.gameObject.AddComponent<MenuBriefing>();
		page.gameObject.active = true;
		return menu;
	}
}
