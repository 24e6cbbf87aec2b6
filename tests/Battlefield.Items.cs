using UnityEngine;

/// <summary>Builders for the HUD's special items and the background (see Battlefield).</summary>
public static partial class Battlefield
{
	/// <summary>Gives the HUD's item frames ("Case" + name) a blank 64x64 image each, side by side along the
	/// bottom of the 960x640 page, so presses reach them through the page's input.</summary>
	public static void ItemButtons()
	{
		string[] names = { "Orage", "Stop", "Raid", "ReparationGauche", "ReparationDroite" };
		for (int i = 0; i < names.Length; i++)
		{
			UIImage frame = UI.Item<UIImage>("CaseItem" + names[i]);
			frame.m_localCoord = new Vector2(100 + 100 * i, 560);
			frame.m_image = new Texture2D(64, 64);
			frame.m_imageRect = new Rect(0, 0, 64, 64);
		}
	}

	/// <summary>A storm at x (its sweep starts at 11 on that side): a 12-frame "thunder" sheet, a TriggerController and
	/// the trees "thunder1" and "thunder2" (trigger colliders with TriggerCollector); it faces across the screen.</summary>
	public static Storm Storm(float x, float standby, float time)
	{
		GameObject go = new GameObject("storm");
		go.active = false;
		go.transform.position = new Vector3(x, 4f, 0f);
		go.transform.eulerAngles = new Vector3(0f, x < 0f ? 90f : -90f, 0f);
		go.AddComponent<SpriteLibrary>().m_SpriteSheets = Sheets(12, "thunder");
		GameObject sprite = new GameObject("sprite");
		sprite.transform.parent = go.transform;
		sprite.AddComponent<Sprite>();
		go.AddComponent<TriggerController>();
		foreach (string n in new string[] { "thunder1", "thunder2" })
		{
			GameObject tree = new GameObject(n);
			tree.transform.parent = go.transform;
			tree.AddComponent<BoxCollider>().isTrigger = true;
			tree.AddComponent<TriggerCollector>();
		}
		Storm storm = go.AddComponent<Storm>();
		storm.m_StandbyAbscisse = standby;
		storm.m_StanbyTime = time;
		go.active = true;
		return storm;
	}

	/// <summary>The base's special weapon "bomber": a green human Raid from Air1 flying along +x at 4, dropping three
	/// 50-damage bombs between x -4 and 4, from its child "launcher".</summary>
	public static GameObject Bomber()
	{
		Raid raid = Prefab<Raid>("bomber", Sheets(2, "idle-green", "idle-red"));
		raid.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		raid.GetComponent<TeamMember>().Team = Team.Human;
		raid.GetComponent<TeamMember>().Color = UnitColor.Green;
		Engine.Prefab("launcher", raid.gameObject);
		Bomb bomb = Prefab<Bomb>("bomb", Sheets(1, "bomb"));
		bomb.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		bomb.m_Damage = 50;
		raid.m_Bomb = bomb;
		raid.m_SpawnPoint = SpawnPoint.Air1;
		raid.m_NumDrop = 3;
		raid.m_Speed = 4f;
		raid.m_DropFrom = -4f;
		raid.m_DropTo = 4f;
		return raid.gameObject;
	}

	/// <summary>The right-hand background sprite "_sprite_right" and a Background offering a blank texture per name.</summary>
	public static Background Background(params string[] names)
	{
		new GameObject("_sprite_right").AddComponent<MeshRenderer>();
		GameObject go = new GameObject("background");
		go.active = false;
		Background b = go.AddComponent<Background>();
		b.backgrounds = System.Array.ConvertAll(names, n => new Background.BackSet { name = n, right = new Texture2D(64, 64) });
		go.active = true;
		return b;
	}
}
