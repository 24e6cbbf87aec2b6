using UnityEngine;
using Xunit;

/// <summary>The HUD's special items (storm, airstrike, freeze, repair) and their cooldowns; background skin and side.</summary>
public class ItemsTests : System.IDisposable
{
	public void Dispose() { Battlefield.Leave(); }

	/// <summary>The battle running on its HUD, its item buttons within reach; the account owns the markers (equipment tiers).</summary>
	static HUD Battle(params string[] markers)
	{
		UiKit.Battle();
		Battlefield.ItemButtons();
		foreach (string m in markers) Game.Instance.m_account.set_marker(m);
		HUD hud = Object.FindObjectOfType(typeof(HUD)) as HUD;
		hud.update_cooldowns();	// as when the HUD wakes with this account
		Battlefield.Play();
		Engine.Frame();
		return hud;
	}

	static UIBaseItem Case(string name) { return UI.Item("CaseItem" + name); }

	/// <summary>Runs until the item can be pressed again; the Team.None time that took.</summary>
	static float Cooldown(string name)
	{
		float start = Timer.get_time(Team.None);
		Assert.False(Case(name).m_clickable);
		Assert.True(Engine.RunUntil(() => Case(name).m_clickable, 2000));
		return Timer.get_time(Team.None) - start;
	}

	[Fact]
	public void StormSweepsAcrossStandsAndSleepsThenItsButtonWaitsItsCooldown()
	{
		Battle("idEquipment07");
		int ended = 0;
		Storm.StormEndHandler count = () => ended++;
		Storm.StormEnded += count;
		Storm storm = Battlefield.Storm(-5f, 0f, 1f);
		Engine.Frame();	// Start: the storm waits, disabled
		Assert.False(storm.enabled);
		Assert.Equal(0, ended);	// no storm has run, none has ended

		UiKit.Click(Case("Orage"));
		Assert.True(storm.enabled);
		float last = storm.transform.position.x;
		int still = 0;
		bool flashed = false;
		Assert.True(Engine.RunUntil(() =>
		{
			Assert.False(Case("Orage").m_clickable);	// locked while the storm runs
			flashed |= storm.transform.FindChild("thunder1").collider.enabled;
			if (storm.transform.position.x == last) still++;
			last = storm.transform.position.x;
			return !storm.enabled;
		}, 600));
		Assert.True(flashed);
		Assert.InRange(still, 28, 32);	// one second standing
		Assert.True(last > 10.5f);	// gone to the other side
		Storm.StormEnded -= count;
		Assert.Equal(1, ended);
		Assert.InRange(Cooldown("Orage"), 34.9f, 35.1f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RaidTakesAnAirstrikeAndSendsThreeBombersWhoseBombsHitEnemies()
	{
		Battle();
		Stockage.Account account = Game.Instance.m_account;
		Base.Instance.m_SpecialWeapons = new GameObject[] { Battlefield.Bomber() };
		Assert.True(Case("Raid").m_clickable);

		UiKit.Click(Case("Raid"));
		Assert.Equal(2, account.get_counter("airstrike"));
		Assert.False(Case("Raid").m_clickable);	// one raid a battle
		Assert.True(Engine.RunUntil(() => Object.FindObjectsOfType(typeof(Raid)).Length == 3, 60));
		Bomb bomb = null;
		Assert.True(Engine.RunUntil(() => (bomb = Object.FindObjectOfType(typeof(Bomb)) as Bomb) != null, 300));
		Assert.Equal(Team.Human, bomb.Membership.Team);
		Assert.InRange(bomb.transform.position.x, -4.5f, 4f);

		Unit soldier = (Unit)Object.Instantiate(Battlefield.AlienSoldier());
		Engine.Trigger(bomb.collider, soldier.collider);	// the bomb meets a soldier
		Assert.Equal(0, soldier.Damageable.m_Health);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void StopFreezesTheEnemyClockForFiveSecondsThenWaitsTheBestTiersCooldown()
	{
		Battle("idEquipment04", "idEquipment06");
		UiKit.Click(Case("Stop"));
		Assert.True(Timer.get_deltatime(Team.Alien) < 0.1f * Timer.get_deltatime(Team.Human));
		float start = Time.time;
		Assert.True(Engine.RunUntil(() => Timer.get_deltatime(Team.Alien) == Timer.get_deltatime(Team.Human), 300));
		Assert.InRange(Time.time - start, 4.85f, 5.05f);	// the press was two frames ago
		Assert.InRange(Cooldown("Stop"), 29.9f, 30.1f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void RepairHealsTheBaseThenWaitsItsCooldownAndHealsAgain()
	{
		Battle("idEquipment10");
		Damageable health = Base.Instance.Damageable;
		for (int i = 0; i < 2; i++)
		{
			health.Hit(150, UnitColor.None);
			UiKit.Click(Case("ReparationGauche"));	// the left side's button (the account's side)
			Assert.Equal(400, health.m_Health);
			Assert.InRange(Cooldown("ReparationGauche"), 39.9f, 40.1f);
		}
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void WithoutEquipmentOrAirstrikesNoItemCanBePressed()
	{
		Battle();
		Game.Instance.m_account.set_counter("airstrike", 0);
		Engine.Frame();
		foreach (string n in new[] { "Orage", "Stop", "Raid", "ReparationGauche" }) Assert.False(Case(n).m_clickable);
		UiKit.Click(Case("Stop"));
		Assert.Equal(Timer.get_deltatime(Team.Human), Timer.get_deltatime(Team.Alien));
	}

	[Fact]
	public void UserSwitchedInBattleGetsTheItemsOfItsOwnEquipment()
	{
		Battle();
		Assert.False(Case("Stop").m_clickable);
		Stockage.Account other = Stockage.AccountManager.Load("2");
		other.set_marker("idEquipment04");
		Assert.True(Stockage.AccountManager.Save(other));

		SocialCandy.Instance.switch_user(2, "2");
		Engine.Frame();
		Assert.True(Case("Stop").m_clickable);
	}

	[Fact]
	public void AccountBackgroundKeySelectsItsTexture()
	{
		Game game = Battlefield.Boot();
		game.m_account.set_key("background", "idCusto03");
		Background background = Battlefield.Background("idCusto01", "idCusto03");
		Engine.Frame();
		Material right = GameObject.Find("_sprite_right").renderer.material;
		Assert.Same(background.backgrounds[1].right, right.mainTexture);
		Assert.Equal(1000, right.renderQueue);
	}

	[Fact]
	public void LeftSideMirrorsTheCameraRightSideDoesNot()
	{
		HUD hud = Battle();
		Camera camera = Camera.main;
		Assert.Equal(6.405f / 1.5f, camera.orthographicSize, 3);	// AutoRatio: its width over the screen ratio
		Assert.Equal(camera.orthographicSize, camera.transform.position.y, 3);	// the view's bottom at y 0
		Vector3 right = new Vector3(900, 320, 0);
		Assert.True(camera.ScreenToWorldPoint(right).x < -5f);	// the account's default left side
		hud.ApplySide();
		Assert.True(camera.ScreenToWorldPoint(right).x < -5f);	// applied again, still mirrored once

		Game.Instance.m_account.m_leftside = false;
		hud.ApplySide();
		Assert.True(camera.ScreenToWorldPoint(right).x > 5f);
	}
}
