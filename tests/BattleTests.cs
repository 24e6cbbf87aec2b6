/*
 * Battle scenes are built by Battlefield and run frame by frame through Engine, with input set on
 * the Input stub. The tests check that a click in the zone aims and fires, that flames burn a unit
 * for MID05, and that waves spawn at the ground spawner and wait for their dead. They also check
 * that Stop then Play keeps one timeline, that squad sorting orders entries, and that soldier and
 * jetpack units shoot the base. xUnit builds a new instance per test and Dispose calls
 * Battlefield.Leave after each, so scene state is torn down between tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests : IDisposable
{
	public void Dispose() { Battlefield.Leave(); }

	/// <summary>
	/// Scans every live Bullet in the scene and keeps those whose Membership is on the given team.
	/// </summary>
	static List<Bullet> Bullets(Team team)
	{
		List<Bullet> l = new List<Bullet>();
		foreach (Bullet b in UnityEngine.Object.FindObjectsOfType(typeof(Bullet)))
			if (b.Membership.Team == team) l.Add(b);
		return l;
	}

	[Fact]
	public void ClickInTheZoneAimsTheWeaponAndFiresABulletThere()
	{
		Battlefield.Boot();
		Battlefield.Camera();
		Battlefield.Effects();
		ClickZone zone = Battlefield.ClickZone();
		Base b = Battlefield.Base();
		MissionCounters.missions[0] = MissionCounters.create(MissionCode.MIF11);	// counts basic shots
		Engine.Frames(10);	// Start: the base takes its weapon

		Input.mousePosition = new Vector3(720, 480, 0);	// right half, upper half of the screen
		Input.SetMouseButton(0, true);
		Engine.Frames(2);	// the zone takes the click, the weapon fires on its next update
		// The expected aim comes from the camera stub's own mapping. With a 960 by 640 screen and
		// an orthographic size of 5, (720, 480) gives a view offset of (3.75, 2.5), as 0.5 / (1 /
		// 7.5) and 0.5 / (1 / 5). The camera's position and rotation are then added; z is zeroed
		// to match the targets.
		Vector3 aim = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		aim.z = 0f;
		Assert.Equal(aim, zone.Target);
		Assert.Equal(aim, b.Weapon.Target);
		Bullet bullet = Assert.Single(Bullets(Team.Human));
		Assert.Equal(aim, bullet.Target);
		Assert.Equal(LayerMask.NameToLayer("munition human"), bullet.gameObject.layer);
		// Exactly one basic shot counted for MIF11.
		Assert.Equal(1, MissionCounters.missions[0].counter);
		// The bullet is expected to be closer to the aim one frame later, so it moves toward its
		// target.
		float distance = Vector3.Distance(bullet.transform.position, aim);
		Engine.Frame();
		Assert.True(Vector3.Distance(bullet.transform.position, aim) < distance);

		// Below the zone the press counts as released: no new aim, no shot.
		Input.mousePosition = new Vector3(480, 10, 0);
		// The button is still held here, yet ten frames must add no shot and leave the aim
		// unchanged.
		Engine.Frames(10);
		Assert.False(zone.Click);
		Assert.Equal(aim, b.Weapon.Target);
		Assert.Equal(1, MissionCounters.missions[0].counter);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void FlameThrowerFlamesBurnTheUnitInThemForMID05ThenGoBackToTheCache()
	{
		Battlefield.Build();
		Base.Instance.m_Weapons[0] = Battlefield.FlameThrower();
		MissionCounters.missions[0] = MissionCounters.create(MissionCode.MID05);	// flame-thrower kills
		Unit unit = null;
		Battlefield.Waves(Battlefield.AlienSoldier()).OnUnitSpawn += (sender, u) => unit = u;
		Battlefield.Play();
		Assert.True(Engine.RunUntil(() => unit != null, 300));
		Base.Instance.Damageable.Hit(100, UnitColor.None);
		Engine.Frames(10);
		Assert.Equal(300, Base.Instance.Damageable.m_Health);	// the launcher at rest heals nothing

		Input.mousePosition = new Vector3(720, 480, 0);
		Input.SetMouseButton(0, true);
		// Four held frames are expected to give at least two Flame objects; indexes 0 and 1 are
		// read below.
		Engine.Frames(4);
		Input.SetMouseButton(0, false);
		UnityEngine.Object[] flames = UnityEngine.Object.FindObjectsOfType(typeof(Flame));
		Flame first = (Flame)flames[0], second = (Flame)flames[1];
		// The pool draws all particles in one mesh, four vertices per quad; vertices 0 and 3 bound
		// the first quad.
		Vector3[] quads = GameObject.Find("FlamePool").GetComponent<MeshFilter>().mesh.vertices;
		unit.transform.position = (quads[0] + quads[3]) / 2f;	// the first particle as drawn
		Vector3 half = ((BoxCollider)first.collider).size / 2f, centre = first.transform.position;
		Assert.True(half.x > 0f && half.y > 0f);
		Assert.InRange(unit.transform.position.x, centre.x - half.x, centre.x + half.x);	// in the first flame's box
		Assert.InRange(unit.transform.position.y, centre.y - half.y, centre.y + half.y);

		// Engine.Trigger stands for a trigger contact. The first flame leaves 15 health and the
		// second takes it to 0, and that one kill counts once for MID05.
		Engine.Trigger(first.collider, unit.collider);
		Assert.Equal(15, unit.Damageable.m_Health);
		Engine.Trigger(second.collider, unit.collider);
		Assert.Equal(0, unit.Damageable.m_Health);
		Assert.Equal(1, MissionCounters.missions[0].counter);
		Assert.True(Engine.RunUntil(() => !first.gameObject.active && !second.gameObject.active, 60));	// the particles die in a second
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WaveSpawnsItsSquadAtTheSpawnerAndTheNextWaitsForTheDead()
	{
		Battlefield.Build();
		Alien_Soldier soldier = Battlefield.AlienSoldier();
		WaveManager wm = Battlefield.Waves(soldier, soldier);
		List<Unit> units = new List<Unit>();
		int waves = 0;
		wm.OnUnitSpawn += (sender, u) => units.Add(u);
		wm.OnWaveSpawn += (sender, w) => waves++;

		Engine.Frames(60);	// the briefing holds the battle
		Assert.Equal(0, waves);
		Battlefield.Play();
		Assert.True(Engine.RunUntil(() => units.Count == 2, 300));
		Engine.Frame();	// their Start places them on the ground lane
		Transform ground = UnitSpawner.GetSpawner(SpawnPoint.Ground).transform;
		foreach (Unit u in units)
		{
			// Spawned units share the spawner's x and lie within 0.25 of its y.
			Assert.Equal(ground.position.x, u.transform.position.x);
			Assert.InRange(u.transform.position.y, ground.position.y - 0.25f, ground.position.y + 0.25f);
			Assert.Contains(u.Membership.Color, new[] { UnitColor.Green, UnitColor.Red });	// entries say None
			Assert.Equal(Team.Alien, u.Membership.Team);
		}

		Engine.Frames(300);	// ten seconds, well past the pause between waves
		Assert.Equal(1, waves);
		foreach (Unit u in units) u.Damageable.Kill();
		// Killing both units of the first wave is what lets the second one come within 300 frames.
		Assert.True(Engine.RunUntil(() => waves == 2, 300));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StopThenPlayRunsASingleTimeline()
	{
		Battlefield.Build();
		WaveManager wm = Battlefield.Waves(Battlefield.AlienSoldier());
		List<Unit> units = new List<Unit>();
		wm.OnUnitSpawn += (sender, u) => units.Add(u);
		Battlefield.Play();
		Assert.True(Engine.RunUntil(() => units.Count == 1, 300));

		// Stop and Play in the same frame; the counts below show the old timeline no longer
		// spawns.
		wm.Stop();
		wm.Play();
		Assert.True(Engine.RunUntil(() => units.Count == 2, 300));	// the new timeline's first wave
		foreach (Unit u in units) u.Damageable.Kill();
		Engine.Frames(300);
		Assert.Equal(3, units.Count);	// one next wave, not one per timeline
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void SquadSortPutsEntriesWithNoSlotFirstThenOrdersByDelay()
	{
		TestWorld.Fresh();
		WaveManager wm = Battlefield.Waves(Battlefield.AlienSoldier());
		wave.Squad squad = wm.Squads[0];
		string id = squad.GetEntry(0).m_UnitId;
		for (int i = 0; i < 24; i++)	// two entries in three name a slot since removed
		{
			wave.UnitEntry e = squad.AddEntry();
			e.m_UnitId = i % 3 == 0 ? id : "removed";
			// Delays cycle through (i * 5) % 7: i = 0, 1, 2, 3 give 0, 5, 3, 1. So the 8 entries
			// with the real id (i = 0, 3, 6, ...) are not in order before sorting.
			e.m_Delay = (i * 5) % 7;
		}
		squad.SortUnits(wm);
		for (int i = 1; i < squad.NumEntries; i++)
		{
			wave.UnitEntry a = squad.GetEntry(i - 1), b = squad.GetEntry(i);
			// Each neighbour pair holds if the left entry names the removed slot, or both name the
			// real slot with delays not going down. So all removed entries come first, then the
			// real ones by delay.
			Assert.True(a.m_UnitId == "removed" || (b.m_UnitId == id && a.m_Delay <= b.m_Delay));
		}
	}

	[Fact]
	public void SoldierAndJetpackRunTheirStatesToShootingTheBase()
	{
		// Run once per unit type; each run builds and leaves its own scene.
		ShootsTheBase(Battlefield.AlienSoldier, u => ((Alien_Soldier)u).m_State == Alien_Soldier.State.Shoot);
		ShootsTheBase(Battlefield.AlienJetpack, u => ((Alien_Jetpack)u).m_State == Alien_Jetpack.State.Shoot);
	}

	static void ShootsTheBase(Func<Unit> prefab, Func<Unit, bool> shooting)
	{
		Battlefield.Build();
		WaveManager wm = Battlefield.Waves(prefab());
		Unit unit = null;
		wm.OnUnitSpawn += (sender, u) => unit = u;
		Battlefield.Play();
		Assert.True(Engine.RunUntil(() => unit != null && shooting(unit), 1000));

		Base b = Base.Instance;
		int health = b.Damageable.m_Health;
		Bullet shot = null;
		// Waits for an alien bullet within 0.4 of the base's position, then treats it as the hit.
		Assert.True(Engine.RunUntil(() => (shot = Bullets(Team.Alien).Find(s => Vector3.Distance(s.transform.position, b.transform.position) < 0.4f)) != null, 300));
		Engine.Trigger(shot.collider, b.collider);	// the shot meets the base
		// One alien shot costs the base 10 health.
		Assert.Equal(health - 10, b.Damageable.m_Health);
		Assert.Empty(Engine.Exceptions);
		// Left here so the second run of ShootsTheBase builds on an empty scene; Dispose calls
		// Leave once more after the test.
		Battlefield.Leave();
	}
}
