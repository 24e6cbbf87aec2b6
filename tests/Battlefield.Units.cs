using System;
using System.Collections.Generic;
using SimpleSprite;
using UnityEngine;

/// <summary>Builders of every unit class (see Battlefield): blank 10-frame sheets under the names each class asks
/// its library for, and what each needs beside them; the banner and the zeppelins' spawner.</summary>
public static partial class Battlefield
{
	/// <summary>A unit prefab T (see Unit) from the spawn point, on its class's layer ("unit human" for Human_*),
	/// with the AudioSource its engine sound plays on, and 10-frame sheets state-green and state-red.</summary>
	static T Side<T>(SpawnPoint point, params string[] states) where T : Unit
	{
		return Side<T>(point, Sheets(10, Colours(states)));
	}

	static T Side<T>(SpawnPoint point, SpriteSheet[] sheets) where T : Unit
	{
		T u = Unit<T>(typeof(T).Name.ToLowerInvariant(), sheets);
		if (typeof(T).Name.StartsWith("Human_")) u.gameObject.layer = LayerMask.NameToLayer("unit human");
		u.gameObject.AddComponent<AudioSource>();
		u.m_SpawnPoint = point;
		return u;
	}

	/// <summary>The InvisibleDispatcher on the unit's sprite that jetfighters and aircraft listen to.</summary>
	static T Visible<T>(T u) where T : Unit
	{
		u.transform.FindChild("sprite").gameObject.AddComponent<InvisibleDispatcher>();
		return u;
	}

	static Bomb BombOf50()
	{
		Bomb bomb = Prefab<Bomb>("bomb", Sheets(1, "bomb"));
		bomb.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		bomb.m_Damage = 50;
		return bomb;
	}

	/// <summary>A zeppelin prefab of its class's team, placed (no spawn point), with a child "bonus_launcher" under it.</summary>
	static T Zeppelin<T>(params string[] sheets) where T : Unit
	{
		T z = Side<T>(SpawnPoint.None, Sheets(10, sheets));
		z.GetComponent<TeamMember>().Team = typeof(T).Name.StartsWith("Human_") ? Team.Human : Team.Alien;
		Engine.Prefab("bonus_launcher", z.gameObject).transform.localPosition = new Vector3(0f, -0.5f, 0f);
		return z;
	}

	/// <summary>A bonus prefab (trigger collider) carrying "laser-gun", a weapon of 2 seconds.</summary>
	static Bonus GunBonus()
	{
		GameObject bonus = Engine.Prefab("bonus");
		bonus.AddComponent<BoxCollider>().isTrigger = true;
		Weapon gun = Weapon("laser-gun");
		gun.m_LifeTime = 2f;
		bonus.AddComponent<Bonus>().m_Weapon = gun;
		return bonus.GetComponent<Bonus>();
	}

	/// <summary>A human soldier prefab as AlienSoldier is for aliens.</summary>
	public static Human_Soldier HumanSoldier()
	{
		Human_Soldier s = Side<Human_Soldier>(SpawnPoint.Ground, "start", "walk", "stop", "shoot");
		s.m_Speed = 2f; s.m_MinTarget = -3f; s.m_MaxTarget = -2f; s.m_Cooldown = 0.5f;
		return s;
	}

	static Human_Paratrooper HumanParatrooper(SpawnPoint point)
	{
		Human_Paratrooper p = Side<Human_Paratrooper>(point, "fall", "deploy", "land");
		p.m_Soldier = HumanSoldier(); p.m_FallSpeed = 3f; p.m_DeploySpeed = 1.5f; p.m_MinLandTarget = -3f; p.m_MaxLandTarget = -2f;
		return p;
	}

	/// <summary>The prefab of each unit class but Alien_Soldier, Alien_Jetpack and Alien_Aircraft (see their builders):
	/// ground units (walking at 2) stop in x [-3, -2] and shoot; fliers from Air1 shoot from x [-3, -1], y [4, 5], or, for
	/// jetfighters, while in x (-4, 3); bombers drop one 50-damage bomb at x 4.8; the aircraft drops two paratroopers
	/// from x -4; paratroopers from Air1 land in x [-3, -2] and turn soldiers; zeppelins (placed, see Zeppelins) stop over the base.</summary>
	public static readonly Dictionary<Type, Func<Unit>> UnitPrefabs = new Dictionary<Type, Func<Unit>>
	{
		{ typeof(Human_Soldier), () => HumanSoldier() },
		{ typeof(Human_Supersoldier), () => { var u = Side<Human_Supersoldier>(SpawnPoint.Ground, "move", "stop", "shoot", "start");
			u.m_Speed = 2f; u.m_MinTarget = -3f; u.m_MaxTarget = -2f; u.m_MinMoveTime = 0.5f; u.m_MaxMoveTime = 1f; u.m_Cooldown = 0.5f; return u; } },
		{ typeof(Alien_Supersoldier), () => { var u = Side<Alien_Supersoldier>(SpawnPoint.Ground, "start", "walk", "stop", "shoot");
			u.m_Speed = 2f; u.m_MinTarget = -3f; u.m_MaxTarget = -2f; u.m_MinMoveTime = 0.5f; u.m_MaxMoveTime = 1f; return u; } },
		{ typeof(Human_Jeep), () => { var u = Side<Human_Jeep>(SpawnPoint.Ground, "move", "stop", "shoot"); u.m_Speed = 2f; u.m_MinTarget = -3f; u.m_MaxTarget = -2f; return u; } },
		{ typeof(Alien_Jeep), () => { var u = Side<Alien_Jeep>(SpawnPoint.Ground, "start", "idle", "stop", "shoot"); u.m_Speed = 2f; u.m_MinTarget = -3f; u.m_MaxTarget = -2f; return u; } },
		{ typeof(Human_Tank), () => { var u = Side<Human_Tank>(SpawnPoint.Ground, "start", "move", "stop", "shoot"); u.m_Speed = 2f; u.m_MinTarget = -3f; u.m_MaxTarget = -2f; return u; } },
		{ typeof(Alien_Tank), () => { var u = Side<Alien_Tank>(SpawnPoint.Ground, "start", "move", "stop", "shoot"); u.m_Speed = 2f; u.m_MinTarget = -3f; u.m_MaxTarget = -2f; return u; } },
		{ typeof(Human_Jetpack), () => { var u = Side<Human_Jetpack>(SpawnPoint.Air1, "front", "back", "up", "down", "shoot"); u.m_TargetZone = new Rect(-3f, 4f, 2f, 1f); u.m_Speed = 2f; return u; } },
		{ typeof(Human_Helicopter), () => { var u = Side<Human_Helicopter>(SpawnPoint.Air1, "move", "shoot");
			u.m_TargetZone = u.m_TargetZoneMove = new Rect(-3f, 4f, 2f, 1f); u.m_Speed = u.m_SpeedBeta = 3f; return u; } },
		{ typeof(Alien_HelicopterMissile), () => { var u = Side<Alien_HelicopterMissile>(SpawnPoint.Air1, "move", "shoot");
			u.m_TargetZone = u.m_TargetZoneMove = new Rect(-3f, 4f, 2f, 1f); u.m_Speed = u.m_SpeedBeta = 3f; return u; } },
		{ typeof(Human_HelicopterRpg), () => { var u = Side<Human_HelicopterRpg>(SpawnPoint.Air1, "move", "shoot"); u.m_TargetZone = new Rect(-3f, 4f, 2f, 1f); u.m_Speed = 3f; return u; } },
		{ typeof(Alien_HelicopterLaser), () => { var u = Side<Alien_HelicopterLaser>(SpawnPoint.Air1, "move", "shoot"); u.m_TargetZone = new Rect(-3f, 4f, 2f, 1f); u.m_Speed = 3f; return u; } },
		{ typeof(Human_Jetfighter), () => { var u = Visible(Side<Human_Jetfighter>(SpawnPoint.Air1, "move", "crash01")); u.m_Speed = 3f; u.m_MinTarget = -4f; u.m_MaxTarget = 3f; return u; } },
		{ typeof(Alien_Jetfighter), () => { var u = Visible(Side<Alien_Jetfighter>(SpawnPoint.Air1, "idle", "fall")); u.m_Speed = 3f; u.m_MinTarget = -4f; u.m_MaxTarget = 3f; return u; } },
		{ typeof(Human_Bomber), () => { var u = Side<Human_Bomber>(SpawnPoint.Air1, "idle");
			u.m_Bomb = BombOf50(); u.m_NumDrop = 1; u.m_Speed = 4f; u.m_DropFrom = 4.8f; u.m_DropTo = 5.2f; return u; } },
		{ typeof(Alien_Bomber), () => { var u = Side<Alien_Bomber>(SpawnPoint.Air1, "idle");
			u.m_Bomb = BombOf50(); u.m_NumDrop = 1; u.m_Speed = 4f; u.m_DropFrom = 4.8f; u.m_DropTo = 5.2f; return u; } },
		{ typeof(Human_Aircraft), () => { var u = Visible(Side<Human_Aircraft>(SpawnPoint.Air1, "idle", "open", "idle-open", "close"));
			u.m_Paratrooper = HumanParatrooper(SpawnPoint.None); u.m_NumDrop = 2; u.m_Speed = 3f;
			u.m_DropFromMin = u.m_DropFromMax = -4f; u.m_DropToMin = u.m_DropToMax = 0f; return u; } },
		{ typeof(Human_Paratrooper), () => HumanParatrooper(SpawnPoint.Air1) },
		{ typeof(Alien_Paratrooper), () => { var u = Side<Alien_Paratrooper>(SpawnPoint.Air1, "fall", "deploy", "land");
			u.m_Soldier = AlienSoldier(); u.m_FallSpeed = 3f; u.m_DeploySpeed = 1.5f; u.m_MinLandTarget = -3f; u.m_MaxLandTarget = -2f; return u; } },
		{ typeof(Alien_Zeppelin), () => { var u = Zeppelin<Alien_Zeppelin>("idle", "drop", "idle-no-ball"); u.m_DroppedMunition = GunBonus(); u.m_Speed = 2f; u.m_WaitTime = 0.5f; return u; } },
		{ typeof(Human_Zeppelin), () => { var u = Zeppelin<Human_Zeppelin>("move", "drop", "leave"); u.m_DroppedMunition = GunBonus(); u.m_Speed = 2f; u.m_WaitTime = 0.5f; return u; } },
	};

	/// <summary>Turns the player's base alien (team and layer), for human units to attack or an alien zeppelin to serve.</summary>
	public static Base AlienBase()
	{
		Base b = global::Base.Instance;
		b.Membership.Team = Team.Alien;
		b.gameObject.layer = LayerMask.NameToLayer("base alien");
		return b;
	}

	/// <summary>A ZeppelinSpawner at (-7, 4) launching the zeppelin prefab every second, beside the level's wave manager (running no waves).</summary>
	public static ZeppelinSpawner Zeppelins(Unit zeppelin)
	{
		new GameObject("wavemanager").AddComponent<WaveManager>().enabled = false;
		GameObject go = new GameObject("zeppelin spawner");
		go.transform.position = new Vector3(-7f, 4f, 0f);
		ZeppelinSpawner s = go.AddComponent<ZeppelinSpawner>();
		s.m_PrefabZeppelin = zeppelin.gameObject;
		s.m_PeriodMin = s.m_PeriodMax = 1f;
		return s;
	}

	/// <summary>The HUD's achievement banner: an item "message" sliding in half a second from y -100 to 20, its text
	/// "message_line" and HUDmessage, on the HUD page; and the UI sounds it plays.</summary>
	public static HUDmessage Banner()
	{
		UiKit.Sounds();
		UIBaseItem item = Ui<UIBaseItem>("message", UI.Page("HUD ingame"));
		UIAnimation anim = item.gameObject.AddComponent<UIAnimation>();
		anim.m_ReducedPosition = new Vector2(300, -100);
		anim.m_DeployedPosition = new Vector2(300, 20);
		anim.m_TransitionTime = 0.5f;
		Ui<UIText>("message_line", item);
		return item.gameObject.AddComponent<HUDmessage>();
	}
}
