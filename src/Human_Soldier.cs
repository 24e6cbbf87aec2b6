/*
 * A ground infantry unit that walks along its local forward axis to a random x between m_MinTarget
 * and m_MaxTarget. It then plays a stop animation and shoots at the base at a fixed cadence until
 * something sets Die. Its coroutine states each run while m_State keeps their value and then hand
 * over through NextState.
 */
using System.Collections;
using UnityEngine;

public class Human_Soldier : Unit
{
	public enum State
	{
		Start,
		Walk,
		Stop,
		Shoot,
		Die
	}

	public State m_State;

	public float m_Speed;

	public float m_MinTarget;

	public float m_MaxTarget;

	public float m_Cooldown;

	protected float m_Target;

	protected BulletLauncher m_BulletLauncher;

	protected Damageable m_Base;

	protected override void Awake()
	{
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
		m_SpawnPoint = SpawnPoint.Ground;
		m_AutoSpawnPosition = true;
		m_SpawnPosition = 0f;
		base.name = "human_soldier";
	}

	protected override void Start()
	{
		base.Start();
		Base playerBase = FindObjectOfType(typeof(Base)) as Base;
		m_Base = playerBase.GetComponent<Damageable>();
		// Picks the x where walking ends. Example: bounds 4 and 8 with Random.value 0.25 give 5.
		m_Target = m_MinTarget + Random.value * (m_MaxTarget - m_MinTarget);
		m_State = State.Start;
		NextState();
	}

	private void NextState()
	{
		switch (m_State)
		{
		case State.Start:
			StartCoroutine(StartState());
			break;
		case State.Walk:
			StartCoroutine(WalkState());
			break;
		case State.Stop:
			StartCoroutine(StopState());
			break;
		case State.Shoot:
			StartCoroutine(ShootState());
			break;
		case State.Die:
			StartCoroutine(DieState());
			break;
		}
	}

	private IEnumerator StartState()
	{
		// Only delays Walk by one frame.
		m_State = State.Walk;
		yield return null;
		NextState();
	}

	private IEnumerator WalkState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("walk-" + Membership.ColorString);
		while (m_State == State.Walk)
		{
			base.transform.Translate(new Vector3(0f, 0f, m_Speed * DeltaTime));
			if (base.transform.position.x > m_Target)
			{
				m_State = State.Stop;
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator StopState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("stop-" + Membership.ColorString);
		while (m_State == State.Stop)
		{
			if (base.Sprite.IsLastFrame)
			{
				m_State = State.Shoot;
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator ShootState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("shoot-" + Membership.ColorString);
		float wait = m_Cooldown;
		while (m_State == State.Shoot)
		{
			wait -= DeltaTime;
			if (wait <= 0f)
			{
				Shoot();
				// Adding the cooldown rather than resetting it keeps the cadence even. With
				// m_Cooldown 1 and frames of 0.3 s, wait goes 0.7, 0.4, 0.1, -0.2, fires and
				// becomes 0.8.
				wait += m_Cooldown;
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator DieState()
	{
		// Dying plays the start sheet to its last frame and then hands the unit to Cache.Kill.
		// Leaving Die before that also ends the loop.
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("start-" + Membership.ColorString);
		bool ok = true;
		while (ok && m_State == State.Die)
		{
			if (base.Sprite.IsLastFrame)
			{
				ok = false;
			}
			yield return null;
		}
		Cache.Kill(this);
	}

	private void Shoot()
	{
		m_BulletLauncher.Launch(Base.Instance.Targettable);
	}
}
