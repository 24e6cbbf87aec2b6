using System;
using System.Collections.Generic;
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
