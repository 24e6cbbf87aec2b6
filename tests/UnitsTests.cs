using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Every unit class at its job against the base; the zeppelin's bonus; the achievement banner; the camera shake.</summary>
public class UnitsTests : IDisposable
{
	public void Dispose() { Battlefield.Leave(); }

	/// <summary>A munition of the team within 0.4 of the base (a shot, a bomb, a bonus), or null.</summary>
	static Munition AtTheBase(Base b, Team team)
	{
		foreach (Munition m in UnityEngine.Object.FindObjectsOfType(typeof(Munition)))
			if (m.Membership.Team == team && Vector3.Distance(m.transform.position, b.transform.position) < 0.4f) return m;
		return null;
	}

	/// <summary>Units of a class's side attack the other side's base ("hits": its shot or bomb meets the base; "drops":
	/// it drops its paratrooper), and one that hits does so again when the next wave takes it back from the cache; a
	/// zeppelin, placed by a ZeppelinSpawner, serves its own base ("bonus").</summary>
	[Theory]
	[InlineData(typeof(Human_Soldier), "hits")]
	[InlineData(typeof(Human_Supersoldier), "hits")]
	[InlineData(typeof(Alien_Supersoldier), "hits")]
	[InlineData(typeof(Human_Jeep), "hits")]
	[InlineData(typeof(Alien_Jeep), "hits")]
	[InlineData(typeof(Human_Tank), "hits")]
	[InlineData(typeof(Alien_Tank), "hits")]
	[InlineData(typeof(Human_Jetpack), "hits")]
	[InlineData(typeof(Human_Helicopter), "hits")]
	[InlineData(typeof(Alien_HelicopterMissile), "hits")]
	[InlineData(typeof(Human_HelicopterRpg), "hits")]
	[InlineData(typeof(Alien_HelicopterLaser), "hits")]
	[InlineData(typeof(Human_Jetfighter), "hits")]
	[InlineData(typeof(Alien_Jetfighter), "hits")]
	[InlineData(typeof(Human_Bomber), "hits")]
	[InlineData(typeof(Alien_Bomber), "hits")]
	[InlineData(typeof(Human_Paratrooper), "hits")]	// lands and turns soldier
	[InlineData(typeof(Alien_Paratrooper), "hits")]
	[InlineData(typeof(Human_Aircraft), "drops")]
	[InlineData(typeof(Alien_Zeppelin), "bonus")]
	public void EachUnitClassRunsItsStatesToItsJobAgainstTheBase(Type type, string job)
	{
		Battlefield.Build();
		Unit prefab = Battlefield.UnitPrefabs[type]();
		Team team = type.Name.StartsWith("Human_") ? Team.Human : Team.Alien;
		Base b = (team == Team.Human) == (job != "bonus") ? Battlefield.AlienBase() : Base.Instance;
		List<Unit> dropped = new List<Unit>();
		int spawned = 0;
		if (job == "bonus") Battlefield.Zeppelins(prefab);
		else
		{
			WaveManager wm = Battlefield.Waves(prefab);
			wm.Team = team;
			wm.OnUnitSpawn += (sender, u) => { if (u.GetType() == type) spawned++; else dropped.Add(u); };
		}
		Battlefield.Play();
		int health = b.Damageable.m_Health;

		Munition m = null;
		Assert.True(Engine.RunUntil(() => job == "drops" ? dropped.Count > 0 : (m = AtTheBase(b, team)) != null, 3000));
		if (job == "hits")
		{
			Engine.Trigger(m.collider, b.collider);	// the shot or bomb meets the base
			Assert.Equal(health - m.Damage, b.Damageable.m_Health);
			// The next wave takes the unit back from the cache: it runs its states over again.
			WaveManager.Instance.KillAll();
			Assert.True(Engine.RunUntil(() => spawned > 1 && (m = AtTheBase(b, team)) != null, 3000));
		}
		else if (job == "drops") Assert.IsType<Human_Paratrooper>(dropped[0]);
		else Assert.IsType<Bonus>(m);
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>The prefab of a unit class (Alien_Jetpack's builder included) spawned by the battle; the first one spawned.</summary>
	static Unit Spawned(Type type)
	{
		Battlefield.Build();
		Unit prefab = type == typeof(Alien_Jetpack) ? Battlefield.AlienJetpack() : Battlefield.UnitPrefabs[type]();
		Unit unit = null;
		if (type.Name.EndsWith("_Zeppelin")) Battlefield.Zeppelins(prefab);
		else Battlefield.Waves(prefab).OnUnitSpawn += (sender, u) => { if (unit == null) unit = u; };
		Battlefield.Play();
		Assert.True(Engine.RunUntil(() => (unit = unit ?? UnityEngine.Object.FindObjectOfType(type) as Unit) != null, 300));
		Engine.Frame();	// its Start has run
		return unit;
	}

	static string State(Unit unit) { return unit.GetType().GetField("m_State").GetValue(unit).ToString(); }

	/// <summary>A unit whose state is set to Die leaves the scene: back to the cache, or destroyed for a zeppelin.</summary>
	[Theory]
	[InlineData(typeof(Alien_Jetpack))]
	[InlineData(typeof(Human_Jetpack))]
	[InlineData(typeof(Human_HelicopterRpg))]
	[InlineData(typeof(Human_Helicopter))]
	[InlineData(typeof(Alien_HelicopterMissile))]
	[InlineData(typeof(Alien_HelicopterLaser))]
	[InlineData(typeof(Alien_Zeppelin))]
	[InlineData(typeof(Human_Zeppelin))]
	public void UnitSetToDieLeavesTheScene(Type type)
	{
		Unit unit = Spawned(type);
		FieldInfo state = type.GetField("m_State");
		state.SetValue(unit, Enum.Parse(state.FieldType, "Die"));
		Assert.True(Engine.RunUntil(() => !unit || !unit.gameObject.active, 30));
		Assert.Empty(Engine.Exceptions);
	}

	/// <summary>A jetpack that shot moves on with its move sheet, even heading the way its sheet last pointed (up: its
	/// last hop's end, where it shoots, is no offset).</summary>
	[Theory]
	[InlineData(typeof(Alien_Jetpack))]
	[InlineData(typeof(Human_Jetpack))]
	public void JetpackMovingUpAfterShootingShowsItsMoveSheet(Type type)
	{
		Unit unit = Spawned(type);
		Assert.True(Engine.RunUntil(() => State(unit) == "Shoot", 1000));
		Vector3 p = unit.transform.position;
		type.GetField("m_TargetZone").SetValue(unit, new Rect(p.x, p.y + 1f, 0f, 0f));	// the next move goes up
		Assert.True(Engine.RunUntil(() => State(unit) == "Move", 300));
		Engine.Frame();	// the move state's first update
		Assert.Equal("up-" + unit.Membership.ColorString, unit.Sprite.SpriteSheet.m_Name);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void ZeppelinDropsABonusOnItsBaseWhoseWeaponLastsItsTimeThenTheBasicComesBack()
	{
		Battlefield.Build();
		Battlefield.Zeppelins(Battlefield.UnitPrefabs[typeof(Human_Zeppelin)]());
		Battlefield.Play();
		Base b = Base.Instance;
		Bonus bonus = null;
		Assert.True(Engine.RunUntil(() => (bonus = AtTheBase(b, Team.Human) as Bonus) != null, 1000));

		Engine.Trigger(bonus.collider, b.collider);	// the base picks it up
		Assert.Equal("laser-gun(Clone)", b.Weapon.name);
		Assert.False(bonus.gameObject.active);
		float start = Timer.get_time(Team.Human);
		Assert.True(Engine.RunUntil(() => b.Weapon.name == "weapon0(Clone)", 300));
		Assert.InRange(Timer.get_time(Team.Human) - start, 1.9f, 2.1f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void KillReachingAnAchievementShowsItsTitleOnTheHudBannerWhichThenHides()
	{
		Battlefield.Build();
		HUDmessage banner = Battlefield.Banner();
		WaveManager wm = Battlefield.Waves(Battlefield.AlienSoldier());
		Unit unit = null;
		wm.OnUnitSpawn += (sender, u) => unit = u;
		Achievements.s_state.m_counts["kills"] = 99;	// the account's progress: one kill short of "100 kills"
		Battlefield.Play();
		Assert.True(Engine.RunUntil(() => unit != null, 300));

		UIBaseItem item = banner.GetComponent<UIBaseItem>();
		unit.Damageable.Kill();
		Assert.True(Engine.RunUntil(() => item.m_localCoord == new Vector2(300, 20), 60));	// deployed
		Assert.Equal("100 kills", UI.SubItem<UIText>(banner.gameObject, "message_line").m_text);
		Assert.True(Engine.RunUntil(() => item.m_localCoord == new Vector2(300, -100), 90));	// hidden after its display time
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void HitChangingTheBasesDamageStateShakesTheCameraUntilTheIntensityIsSpent()
	{
		Battlefield.Build();
		new GameObject("wavemanager").AddComponent<WaveManager>().enabled = false;	// the level's, running no waves
		Battlefield.Play();
		Transform camera = Camera.main.transform;
		Vector3 origin = camera.position;
		Base.Instance.Damageable.Hit(150, UnitColor.None);	// 250 of 400: damage state 1
		List<float> offsets = new List<float>();
		for (int i = 0; i < 35; i++)
		{
			Engine.Frame();
			offsets.Add(Vector3.Distance(camera.position, origin));
		}
		Assert.True(offsets[0] > 0f);
		for (int i = 0; i < 30; i++) Assert.True(offsets[i] <= 0.15f - 0.005f * i + 1e-5f);	// within the decaying intensity
		Assert.Equal(offsets[32], offsets[34]);	// spent: the camera rests
		Assert.Empty(Engine.Exceptions);
	}
}
