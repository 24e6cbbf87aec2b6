/*
 * Drives the game's munition, bonus and storm components against hand-built units, then reads back
 * health, score, credits, mission counters and unit clocks. Each test first calls World, which
 * resets the engine and registers the Combo, spark and explosion resources that a hit or kill
 * loads by path. It then assembles what it needs with Enemy, Launcher, Beam, Home or Drop. Hits
 * are delivered with Engine.Trigger on two colliders, so the test decides when contact happens
 * instead of waiting for movement. Most tests end by asserting that the engine recorded no
 * exceptions.
 */
using UnityEngine;
using Xunit;

/// <summary>Munitions and unit parts: bullets hit, slow and push units; kills score; the bonus arms the base; the storm's thunder kills.</summary>
public class MunitionTests
{
	/// <summary>What a kill needs: combo ratios, the spark and explosion effects, the wave manager; team clocks at one step a frame.</summary>
	static void World()
	{
		TestWorld.Fresh();
		Engine.Frame();
		// The timers are initialised after the first frame, so the team clocks start from the
		// reset engine's time.
		Timer.init();
		Combo combo = Engine.Prefab("Combo").AddComponent<Combo>();
		// Ratios are indexed by combo length: the second same-colour kill in a row is multiplied
		// by 2, which the first test checks as 100 points becoming 200.
		combo.m_ComboRatio = new[] { 1, 2, 3 };
		// Registered under "Combo" so code that loads the resource by that name gets this object
		// with its ratios.
		Engine.AddResource("Combo", combo.gameObject);
		Effect<Spark>("Effects/spark/spark");
		Effect<Explosion>("Effects/explosion/explosion");
		new GameObject("wavemanager").AddComponent<WaveManager>().enabled = false;
		// Score is a single shared instance that outlives each engine reset, so points and credits
		// from an earlier test must be cleared here.
		Score.Instance.Reset();
	}

	/// <summary>
	/// Builds an effect prefab with a child Sprite, an empty sheet library and the effect component
	/// T, and registers it under the resource path the effect loads from.
	/// </summary>
	static void Effect<T>(string path) where T : Component
	{
		GameObject go = Engine.Prefab(path);
		Engine.Prefab("sprite", go).AddComponent<Sprite>();
		go.AddComponent<SpriteLibrary>().m_SpriteSheets = new SimpleSprite.SpriteSheet[0];
		go.AddComponent<T>();
		Engine.AddResource(path, go);
	}

	/// <summary>An alien unit worth 100 points and 5 credits.</summary>
	static Unit Enemy(UnitColor color, int health)
	{
		GameObject go = new GameObject("soldier");
		// The "unit alien" layer is how this object is placed on the alien side for collisions.
		go.layer = LayerMask.NameToLayer("unit alien");
		go.AddComponent<BoxCollider>();
		GameObject sprite = new GameObject("sprite");
		sprite.transform.parent = go.transform;
		sprite.AddComponent<Sprite>();
		Unit unit = go.AddComponent<Unit>();
		unit.Membership.Team = Team.Alien;
		unit.Membership.Color = color;
		// Max and current health are set equal, so the unit starts at full health.
		unit.Damageable.m_MaxHealth = unit.Damageable.m_Health = health;
		unit.Scorable.m_Points = 100;
		unit.Scorable.m_Credits = 5;
		return unit;
	}

	static BulletLauncher Launcher(MunitionCategory category, UnitColor color, int damage)
	{
		// The prefab is only a template: the launcher keeps it as m_Munition and launches copies
		// of it, not this object.
		GameObject prefab = Engine.Prefab("bullet");
		prefab.AddComponent<BoxCollider>();
		Bullet bullet = prefab.AddComponent<Bullet>();
		bullet.m_Damage = damage;
		bullet.m_Speed = 6f;
		GameObject go = new GameObject("launcher");
		BulletLauncher launcher = go.AddComponent<BulletLauncher>();
		launcher.Membership = go.AddComponent<TeamMember>();
		launcher.Membership.Team = Team.Human;
		launcher.Membership.Color = color;
		launcher.Category = category;
		launcher.m_Munition = bullet;
		return launcher;
	}

	/// <summary>
	/// FindObjectOfType returns the first Bullet it finds, so this assumes the launched bullet is
	/// the only Bullet present at that moment.
	/// </summary>
	static Bullet Fire(BulletLauncher launcher, Unit unit)
	{
		launcher.Launch(unit.transform.position);
		return (Bullet)Object.FindObjectOfType(typeof(Bullet));
	}

	/// <summary>The player's human base, beside the "Game" object it needs.</summary>
	static Base Home()
	{
		// Base needs an object named "Game" with a Game component to exist beside it.
		new GameObject("Game").AddComponent<Game>();
		GameObject go = new GameObject("base");
		go.layer = LayerMask.NameToLayer("base human");
		go.AddComponent<BoxCollider>();
		new GameObject("weapon_anchor").transform.parent = go.transform;
		go.AddComponent<TeamMember>().Team = Team.Human;
		return go.AddComponent<Base>();
	}

	[Fact]
	public void BulletsHitTheUnitAndAKillInItsColourScoresACombo()
	{
		World();
		Unit green = Enemy(UnitColor.Green, 8);
		green.transform.position = new Vector3(3f, 1f, 0f);
		BulletLauncher launcher = Launcher(MunitionCategory.Basic, UnitColor.Green, 4);

		Bullet bullet = Fire(launcher, green);
		// At speed 6 the bullet covers the √10 ≈ 3.16 distance to (3,1,0) in about half a second,
		// roughly 16 frames at 30 per second, well inside the limit of 60.
		Assert.True(Engine.RunUntil(() => Vector3.Distance(bullet.transform.position, green.transform.position) < 0.3f, 60));
		Engine.Trigger(bullet.collider, green.collider);
		Assert.Equal(4, green.Damageable.m_Health);
		// 8 − 4 leaves the unit at 4. The bullet is deactivated after the hit, not destroyed.
		Assert.False(bullet.gameObject.active);

		// The second green bullet (the cached one again) kills: a combo, the points doubled by its ratio.
		Engine.Trigger(Fire(launcher, green).collider, green.collider);
		// One kill at 100 points with combo ratio 2 gives 200. The 5 credits are not multiplied.
		Assert.Equal(200, Score.Instance.NumPoints);
		Assert.Equal(5, Score.Instance.NumCredits);

		// A red bullet's kill of a green unit is no combo.
		launcher.Membership.Color = UnitColor.Red;
		Unit other = Enemy(UnitColor.Green, 4);
		Engine.Trigger(Fire(launcher, other).collider, other.collider);
		// A different colour breaks the combo: 200 + 100 = 300 points, and the credits simply add
		// up, 5 + 5 = 10.
		Assert.Equal(300, Score.Instance.NumPoints);
		Assert.Equal(10, Score.Instance.NumCredits);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ScoreAndCreditsLabelsShowZero()
	{
		World();
		Transform hud = new GameObject("HUD ingame").transform;
		UIText points = Battlefield.Ui<UIText>("Score", hud);
		points.gameObject.AddComponent<HUD_Score>();
		UIText credits = Battlefield.Ui<UIText>("Credits", hud);
		credits.gameObject.AddComponent<HUD_Credits>();
		Engine.Frame();
		// The labels read the Score after a frame; the freshly reset score shows as "0".
		Assert.Equal("0", points.m_text);

		Score.Instance.AddCredits(1500);
		// Credits are formatted with a thousands separator: 1500 shows as "1,500".
		Assert.Equal("1,500", credits.m_text);
		Score.Instance.RemoveCredits(1500);	// all spent
		Assert.Equal("0", credits.m_text);
	}

	[Fact]
	public void RepulsivBulletPushesTheUnitBackAndSlowingBulletStopsItsClock()
	{
		World();
		// MIM03 is put in slot 0 so its counter can show that a repulsive hit was counted.
		MissionCounters.missions[0] = new Missions.MIM03();
		Unit unit = Enemy(UnitColor.Green, 100);
		unit.transform.position = new Vector3(2f, 0f, 0f);
		Engine.Frame();

		Engine.Trigger(Fire(Launcher(MunitionCategory.Repulsiv, UnitColor.Green, 1), unit).collider, unit.collider);
		Engine.Frame();
		// The unit stood at x = 2, beyond the launcher at the origin, so being pushed back means x
		// drops below 2.
		Assert.True(unit.transform.position.x < 2f);
		Assert.Equal(1, MissionCounters.missions[0].counter);

		// The unit's own clock is running before the slowing bullet lands.
		Assert.True(unit.DeltaTime > 0f);
		Engine.Trigger(Fire(Launcher(MunitionCategory.Slowing, UnitColor.Green, 1), unit).collider, unit.collider);
		Assert.Equal(0f, unit.DeltaTime);
		float start = Time.time;	// the bullet's slow lasts its second of game time
		Assert.True(Engine.RunUntil(() => unit.DeltaTime > 0f, 100));
		// Measured in game time, the freeze lasts one second, give or take a frame on either side.
		Assert.InRange(Time.time - start, 0.95f, 1.05f);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>A beam launcher: a "beam" sheet, a sound, and a child beam (mesh, renderer, box collider, sprite, BeamSizer).</summary>
	static BeamLauncher Beam()
	{
		GameObject go = new GameObject("beam launcher");
		// The launcher's library holds a single "beam" sheet.
		go.AddComponent<SpriteLibrary>().m_SpriteSheets = Battlefield.Sheets(1, "beam");
		go.AddComponent<AudioSource>();
		BeamLauncher launcher = go.AddComponent<BeamLauncher>();
		GameObject beam = new GameObject("beam");
		beam.transform.parent = go.transform;
		beam.AddComponent<MeshFilter>();
		beam.AddComponent<MeshRenderer>();
		beam.AddComponent<BoxCollider>();
		beam.AddComponent<Sprite>();
		beam.AddComponent<BeamSizer>();
		return launcher;
	}

	[Fact]
	public void BeamFiredAgainKeepsItsSoundGoingWithoutATargetKeepsItsLengthAndFacesTheCamera()
	{
		World();
		BeamLauncher launcher = Beam();
		BeamSizer beam = launcher.GetComponentInChildren<BeamSizer>();
		Engine.Frame();
		launcher.Launch(new Vector3(2.5f, 0f, 0f));
		launcher.audio.time = 0.05f;	// the clip plays on
		launcher.Launch(new Vector3(2.5f, 0f, 0f));
		// A second Launch while the clip is still playing leaves its play position at 0.05, so the
		// sound is not restarted.
		Assert.Equal(0.05f, launcher.audio.time);
		launcher.Launch();	// no target
		// With no target, the beam keeps the length from its last launch: 2.5, the distance from
		// the launcher at the origin to (2.5,0,0).
		Assert.Equal(2.5f, beam.Length);
		Assert.True(beam.renderer.enabled);
		// Every triangle winds the same way (clockwise as the camera sees it), so none is culled.
		Mesh mesh = beam.GetComponent<MeshFilter>().mesh;
		for (int i = 0; i < mesh.triangles.Length; i += 3)
		{
			Vector3 a = mesh.vertices[mesh.triangles[i]], b = mesh.vertices[mesh.triangles[i + 1]], c = mesh.vertices[mesh.triangles[i + 2]];
			// Each run of three indices is one triangle. The z of the cross product of its two
			// edges gives its winding, and the sign must be the same for all of them.
			Assert.True(Vector3.Cross(b - a, c - a).z < 0f);
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void BonusIsLostOnTheGroundAndArmsTheBaseItMeetsForMIM19()
	{
		World();
		Base home = Home();
		MissionCounters.missions[0] = new Missions.MIM19();
		GameObject gun = Engine.Prefab("laser-gun");
		Engine.Prefab("cannon", gun);
		GameObject prefab = Engine.Prefab("bonus");
		prefab.AddComponent<BoxCollider>();
		Bonus model = prefab.AddComponent<Bonus>();
		model.m_Weapon = gun.AddComponent<Weapon>();
		GameObject ground = new GameObject("ground");
		ground.tag = "ground";
		ground.AddComponent<BoxCollider>();

		Engine.Trigger(Drop(model).collider, ground.collider);
		// A bonus that meets the ground is lost and arms nothing.
		Assert.Null(home.Weapon);

		Bonus bonus = Drop(model);
		Engine.Trigger(bonus.collider, home.collider);
		// The base gets a cloned instance of the bonus's weapon prefab, not the prefab itself.
		Assert.Equal("laser-gun(Clone)", home.Weapon.name);
		// MIM19 counts one bonus that armed the base.
		Assert.Equal(1, MissionCounters.missions[0].counter);
		Assert.False(bonus.gameObject.active);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>As a human zeppelin drops its bonus.</summary>
	static Bonus Drop(Bonus model)
	{
		Bonus bonus;
		// Cache.Instance hands out a copy of the model, which may be a reused one. Layer and team
		// are set on each copy as it is dropped.
		Cache.Instance(model, out bonus);
		bonus.gameObject.layer = LayerMask.NameToLayer("bonus human");
		bonus.Membership.Team = Team.Human;
		return bonus;
	}

	[Fact]
	public void StormThunderKillsAnEnemyUnitThroughTriggerController()
	{
		World();
		Home();
		GameObject storm = new GameObject("storm");
		storm.AddComponent<TriggerController>();
		GameObject branch = null;
		// Two thunder trees, each with a collecting branch. After the loop, branch refers to the
		// one under thunder2.
		foreach (string name in new[] { "thunder1", "thunder2" })
		{
			GameObject tree = new GameObject(name);
			tree.transform.parent = storm.transform;
			branch = new GameObject("branch");
			branch.transform.parent = tree.transform;
			branch.AddComponent<BoxCollider>();
			branch.AddComponent<TriggerCollector>();
		}
		// Storm is added last, once both thunder trees and their collectors exist beneath it.
		storm.AddComponent<Storm>();
		Unit unit = Enemy(UnitColor.Red, 50);

		Engine.Trigger(branch.collider, unit.collider);
		// A red thunder kill earns the plain 100 points, with no combo multiplier.
		Assert.Equal(0, unit.Damageable.m_Health);
		Assert.Equal(100, Score.Instance.NumPoints);
		Assert.Empty(Engine.Exceptions);
	}
}
