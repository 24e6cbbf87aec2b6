/*
 * Checks SimpleSprite animation as the game's units and effects use it: frames stepping on team
 * clocks, a sheet's grid position as a texture offset, sheet changes on a last frame, effects
 * going back to the cache, the on-screen test, and the bundle loader on a bare name. Fresh resets
 * the world and the team timers. Run advances one engine frame and one Timer.update per loop, so
 * sprites only move as their team's clock does. AddSprite puts the Sprite on a child and the
 * SpriteLibrary on the owner, which is where the sprite finds its sheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleSprite;
using UnityEngine;
using Xunit;

public class SpriteTests
{
	// 10 frames a second against the engine's 30: a sprite frame lasts three engine frames.
	static SpriteSheet Sheet(string name, int frames, int columns = 1, int rows = 1)
	{
		return new SpriteSheet { m_Name = name, m_FrameCount = frames, m_Columns = columns, m_Rows = rows, m_FramesPerSecond = 10f, m_Texture = new Texture2D(64, 64) };
	}

	static void Fresh()
	{
		TestWorld.Fresh();
		Engine.Frame();
		Timer.init();
	}

	// Game.Update steps the team clocks once a frame.
	static bool Run(Func<bool> cond, int max = 200)
	{
		for (int i = 0; i < max; i++)
		{
			if (cond()) return true;
			Engine.Frame();
			Timer.update();
		}
		// The condition is tested once more after the last frame, so a state reached on the final
		// step still counts.
		return cond();
	}

	static Sprite AddSprite(GameObject owner, bool asset, params SpriteSheet[] sheets)
	{
		// For an asset the child is made as part of the prefab, so it is copied whenever the
		// prefab is instantiated.
		GameObject child = asset ? Engine.Prefab("_sprite", owner) : new GameObject("_sprite");
		child.transform.parent = owner.transform;
		child.AddComponent<MeshRenderer>();
		Sprite sprite = child.AddComponent<Sprite>();
		owner.AddComponent<SpriteLibrary>().m_SpriteSheets = sheets;
		return sprite;
	}

	static Alien_Aircraft Aircraft()
	{
		GameObject go = new GameObject("aircraft");
		// open-green has 4 frames on a 2×2 grid. The other sheets are single strips of 2 frames.
		Sprite sprite = AddSprite(go, false, Sheet("idle-green", 2), Sheet("open-green", 4, 2, 2), Sheet("idle-open-green", 2));
		sprite.gameObject.AddComponent<InvisibleDispatcher>();
		new GameObject("launcher").transform.parent = go.transform;
		Alien_Aircraft unit = go.AddComponent<Alien_Aircraft>();
		unit.m_SpawnPoint = SpawnPoint.None;
		unit.m_Speed = 1f;
		unit.m_DropFromMin = unit.m_DropFromMax = -1f;
		unit.m_DropToMin = unit.m_DropToMax = 100f;
		unit.Membership.Team = Team.Alien;
		unit.Membership.Color = UnitColor.Green;
		return unit;
	}

	static bool Opening(Alien_Aircraft unit)
	{
		return unit.Sprite.SpriteSheet == unit.Library.GetSpriteSheet("open-green");
	}

	[Fact]
	public void AircraftStaysOpenUntilTheOpenSheetsLastFrameThenDrops()
	{
		Fresh();
		Alien_Aircraft unit = Aircraft();
		Assert.True(Run(() => Opening(unit)));
		Sprite sprite = unit.Sprite;
		// Frame 0 of a 2×2 grid is the top-left cell. With texture coordinates starting at the
		// bottom, that is offset (0, 0.5).
		Assert.Equal(new Vector2(0f, 0.5f), sprite.m_MatRef.mainTextureOffset);

		List<int> seen = new List<int>();
		Assert.True(Run(() => { if (unit.m_State == Alien_Aircraft.State.Open) seen.Add(sprite.CurrentFrame); return unit.m_State != Alien_Aircraft.State.Open; }));
		Assert.Equal(Alien_Aircraft.State.Drop, unit.m_State);
		// The aircraft stays Open through frames 0 to 2 and leaves that state on frame 3, so only
		// 0, 1 and 2 are recorded.
		Assert.Equal(new[] { 0, 1, 2 }, seen.ToArray().Distinct());
		// It switched on frame 3 of the 2x2 grid: bottom right.
		Assert.True(sprite.IsLastFrame);
		// Frame 3 sits in column 1, row 1 from the top, giving offset (0.5, 0).
		Assert.Equal(new Vector2(0.5f, 0f), sprite.m_MatRef.mainTextureOffset);
		Assert.Same(unit.Library.GetSpriteSheet("open-green").m_Texture, sprite.m_MatRef.mainTexture);

		// One more step moves the sprite on from the open sheet to idle-open-green.
		Run(() => false, 1);
		Assert.Equal("idle-open-green", sprite.SpriteSheet.m_Name);
	}

	[Fact]
	public void FreezingATeamsTimerHoldsOnlyThatTeamsSprites()
	{
		Fresh();
		Alien_Aircraft unit = Aircraft();
		GameObject human = new GameObject("human");
		human.AddComponent<TeamMember>().Team = Team.Human;
		Sprite humanSprite = AddSprite(human, false, Sheet("loop", 4));
		humanSprite.SpriteSheet = humanSprite.transform.parent.GetComponent<SpriteLibrary>().GetSpriteSheet("loop");
		int humanLoops = 0;
		humanSprite.OnLastFrame += delegate(Sprite s) { humanLoops++; };
		Assert.True(Run(() => Opening(unit)));

		Timer.set_freeze(Team.Alien, true);
		// The frozen alien clock runs at 0.05 speed, so 30 engine frames give it only 1.5 frames
		// of time, short of the 3 one sprite frame needs. The human sheet of 4 frames × 3 = 12
		// engine frames loops twice in 30.
		Run(() => false, 30);
		Assert.Equal(0, unit.Sprite.CurrentFrame);
		Assert.Equal(Alien_Aircraft.State.Open, unit.m_State);
		Assert.True(humanLoops >= 2);

		Timer.set_freeze(Team.Alien, false);
		// Unfrozen, the aircraft needs three more sprite frames × 3 = 9 engine frames to reach
		// frame 3 and drop, within the 15 allowed.
		Assert.True(Run(() => unit.m_State == Alien_Aircraft.State.Drop, 15));
	}

	[Fact]
	public void ExplosionMasksPastItsBigFrameAndReturnsToTheCacheOnItsLastOnItsOwnClock()
	{
		Fresh();
		GameObject prefab = Engine.Prefab("explosion");
		AddSprite(prefab, true, Sheet("alien", 6), Sheet("human", 6));
		// The masking event fires once, on the first frame past frame 2.
		prefab.AddComponent<Explosion>().m_BigExplosionFrameNumber = 2;
		Engine.AddResource("Effects/explosion/explosion", prefab);
		// The explosion keeps going while its team's clock is frozen.
		Timer.set_freeze(Team.Alien, true);

		Explosion e = Explosion.Create(Vector3.zero, Team.Alien, 1f);
		List<int> masked = new List<int>();
		e.OnMaskingExplosion += delegate(Explosion s) { masked.Add(s.Sprite.CurrentFrame); };
		// Six frames × 3 = 18 engine frames, under the limit of 25, even though the alien clock is
		// frozen.
		bool done = Run(() => !e.gameObject.active, 25);
		Timer.set_freeze(Team.Alien, false);
		Assert.True(done);
		// The sheet is picked by team name: Team.Alien plays "alien".
		Assert.Equal("alien", e.Sprite.SpriteSheet.m_Name);
		Assert.Equal(new[] { 3 }, masked.ToArray());
		Assert.True(e.Sprite.IsLastFrame);
		// Once deactivated, the explosion is back in the cache, and the next Create hands out the
		// same object.
		Assert.Same(e, Explosion.Create(Vector3.zero, Team.Human, 1f));
	}

	[Fact]
	public void SparkGoesBackToTheCacheWhenItsSheetReachesTheLastFrame()
	{
		Fresh();
		GameObject prefab = Engine.Prefab("spark");
		AddSprite(prefab, true, Sheet("hit", 3), Sheet("hit-green", 3), Sheet("hit-red", 5));
		prefab.AddComponent<Spark>();
		Engine.AddResource("Effects/spark/spark", prefab);

		// Red selects "hit-red", the only sheet with 5 frames, so frame 3 is not yet its last.
		Spark spark = Spark.Create(new GameObject("muzzle").transform, UnitColor.Red);
		Assert.True(Run(() => spark.Sprite.CurrentFrame == 3));
		Assert.True(spark.gameObject.active);
		// Frame 4, the last one, comes three engine frames after frame 3, and the spark then
		// deactivates, within the 4 frames allowed.
		Assert.True(Run(() => !spark.gameObject.active, 4));
		Assert.Equal("hit-red", spark.Sprite.SpriteSheet.m_Name);
		Assert.True(spark.Sprite.IsLastFrame);
	}

	[Fact]
	public void IsOnScreenWhenTheRendererMeetsTheMainCamerasView()
	{
		Fresh();
		GameObject cam = new GameObject("camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// Orthographic size 5 on 960x640: the view spans x -7.5..7.5.
		Sprite sprite = AddSprite(new GameObject("unit"), false);
		sprite.transform.position = new Vector3(7.9f, 0f, 0f);
		// 7.9 lies past the view edge at 7.5 but still counts as on screen, because the test
		// compares the renderer's bounds, not its centre, with the view. At 8.1 they no longer
		// meet.
		Assert.True(sprite.IsOnScreen);
		sprite.transform.position = new Vector3(8.1f, 0f, 0f);
		Assert.False(sprite.IsOnScreen);
	}

	[Fact]
	public void BundleLoaderPassesOverAPathThatNamesNoBundle()
	{
		Fresh();
		AutoBundleLoader loader = new GameObject("loader").AddComponent<AutoBundleLoader>();
		loader.LoadObject("star");	// no '/': no bundle to load
		Assert.Empty(Engine.Exceptions);
	}
}
