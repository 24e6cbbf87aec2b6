/*
 * A flying enemy unit run as a chain of coroutine states. Each state loops once per frame while
 * m_State keeps its value, then calls NextState to start the coroutine for whatever value it left
 * behind. The jet flies along its local forward axis and fires at the base while its x lies
 * strictly between m_MinTarget and m_MaxTarget. It turns into a diving kamikaze once it passes
 * m_MaxTarget or takes its first hit. Becoming invisible switches it to Die, and touching the
 * collider named "base" damages the base and kills the jet.
 */
using System.Collections;
using UnityEngine;

public class Human_Jetfighter : Unit
{
	public float m_Speed;

	public float m_MinTarget;

	public float m_MaxTarget;

	public float m_CoolDown = 0.5f;

	public int m_CrashDamage = 100;

	/// <summary>
	/// Seconds left until the next shot. It starts at zero and is not reset between shooting
	/// spells, so the first frame in the zone fires at once.
	/// </summary>
	protected float m_countdown;

	internal bool m_TargetReached;

	public State m_State;

	protected BulletLauncher m_BulletLauncher;

	public enum State
	{
		Move,
		Shoot,
		Kamikaze,
		Die
	}

	protected override void Awake()
	{
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
	}

	protected override void Start()
	{
		base.Start();
		// Yawing 90° about y points local forward along world +x, the axis that Move advances on
		// and that the target window is measured on.
		base.transform.eulerAngles = new Vector3(0f, 90f, 0f);
		m_State = State.Move;
		NextState();
		// Both handlers unsubscribe themselves on their first call, so only the first hit forces
		// Kamikaze and only the first invisibility forces Die. A running state loop then sees the
		// changed m_State, ends and starts the new state.
		base.Damageable.OnHit += HandleDamageableOnHit;
		GetComponentInChildren<InvisibleDispatcher>().OnInvisible += HandleOnInvisible;
	}

	private void HandleOnInvisible(InvisibleDispatcher sender)
	{
		sender.OnInvisible -= HandleOnInvisible;
		m_State = State.Die;
	}

	private void HandleDamageableOnHit(Damageable sender, int damage)
	{
		base.Damageable.OnHit -= HandleDamageableOnHit;
		m_State = State.Kamikaze;
	}

	private void OnTriggerEnter(Collider c)
	{
		if (c.name == "base")
		{
			Base.Instance.Damageable.Hit(m_CrashDamage, Damageable.HitSource.storm);
			base.Damageable.Kill();
		}
	}

	private void NextState()
	{
		switch (m_State)
		{
		case State.Move:
			StartCoroutine(MoveState());
			break;
		case State.Shoot:
			StartCoroutine(ShootState());
			break;
		case State.Kamikaze:
			StartCoroutine(KamikazeState());
			break;
		case State.Die:
			StartCoroutine(DieState());
			break;
		}
	}

	private IEnumerator MoveState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("move-" + Membership.ColorString);
		while (m_State == State.Move)
		{
			Move();
			if (base.transform.position.x > m_MinTarget && base.transform.position.x < m_MaxTarget)
			{
				m_State = State.Shoot;
			}
			yield return null;
		}
		yield return null;
		NextState();
	}

	private IEnumerator ShootState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("move-" + Membership.ColorString);
		while (m_State == State.Shoot)
		{
			Move();
			if (base.transform.position.x > m_MinTarget && base.transform.position.x < m_MaxTarget)
			{
				Shoot();
			}
			else
			{
				// Once the jet passes m_MaxTarget, Move sets Kamikaze but this branch overwrites
				// it with Move. The Move call inside MoveState then sets Kamikaze again on the
				// next step.
				m_State = State.Move;
			}
			yield return null;
		}
		yield return null;
		NextState();
	}

	private IEnumerator KamikazeState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("crash01-" + Membership.ColorString);
		while (m_State == State.Kamikaze)
		{
			// The first two loops each end when the crash sheet reaches its last frame, and then
			// reload it. The third loop keeps diving until m_State changes, for example to Die
			// when the jet becomes invisible.
			AimToBase();
			Move();
			yield return null;
			if (base.Sprite.IsLastFrame)
			{
				base.Sprite.SpriteSheet = Library.GetSpriteSheet("crash01-" + Membership.ColorString);
				break;
			}
		}
		while (m_State == State.Kamikaze)
		{
			AimToBase();
			Move();
			yield return null;
			if (base.Sprite.IsLastFrame)
			{
				base.Sprite.SpriteSheet = Library.GetSpriteSheet("crash01-" + Membership.ColorString);
				break;
			}
		}
		while (m_State == State.Kamikaze)
		{
			AimToBase();
			Move();
			yield return null;
		}
		yield return null;
		NextState();
	}

	private IEnumerator DieState()
	{
		yield return null;
		Cache.Kill(this);
	}

	private void AimToBase()
	{
		Vector3 toBase = (Base.Instance.transform.localPosition - base.transform.position);
		float angle = Vector3.Angle(base.transform.forward, toBase);
		float limit = toBase.magnitude * 10f;
		// The jet only pitches when its heading misses the base by more than 10 degrees per unit
		// of distance, and it turns at most 40 degrees per second. Example: 30° off with the base
		// 2 units away gives a limit of 20 and an excess of 10, which at DeltaTime 0.02 is capped
		// to 0.8°.
		float rotation = angle - limit;
		if (rotation > 0f)
		{
			if (rotation > DeltaTime * 40f)
			{
				rotation = DeltaTime * 40f;
			}
			base.transform.Rotate(rotation, 0f, 0f);
		}
	}

	private void Move()
	{
		float step = m_Speed * DeltaTime;
		base.transform.Translate(new Vector3(0f, 0f, step));
		if (base.transform.position.x > m_MaxTarget)
		{
			m_State = State.Kamikaze;
		}
	}

	private void Shoot()
	{
		m_countdown -= DeltaTime;
		if (m_countdown <= 0f)
		{
			m_BulletLauncher.Launch(Base.Instance.Targettable);
			m_countdown = m_CoolDown;
		}
	}
}
