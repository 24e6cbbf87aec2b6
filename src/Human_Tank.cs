/*
 * A ground vehicle that creeps toward a random x between m_MinTarget and m_MaxTarget in hops of 2
 * to 3 units. Each hop runs the start, move, stop and shoot animations in turn, firing one bullet
 * per shoot cycle. After the hop that reaches the target, it stays in Shoot and repeats the shot
 * each cycle. The states are coroutines chained through NextState, each looping while m_State
 * keeps its value.
 */
using System.Collections;
using UnityEngine;

public class Human_Tank : Unit
{
	public enum State
	{
		Start,
		Move,
		Stop,
		Shoot,
		Die
	}

	public float m_Speed;

	public float m_MinTarget;

	public float m_MaxTarget;

	public float m_Target;

	internal bool m_TargetReached;

	public State m_State;

	protected BulletLauncher m_BulletLauncher;

	protected override void Awake()
	{
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
	}

	protected override void Start()
	{
		base.Start();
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
		case State.Move:
			StartCoroutine(MoveState());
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
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("start-" + Membership.ColorString);
		while (m_State == State.Start)
		{
			if (base.Sprite.IsLastFrame)
			{
				m_State = State.Move;
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator MoveState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("move-" + Membership.ColorString);
		// The hop length is capped at m_Target, and the last frame's step is cut to land exactly
		// on it. Example: at x 5 with m_Target 6.5, a roll of 2.5 is capped to 6.5, so the final
		// step reaches 6.5 and m_TargetReached becomes true.
		float localTarget = base.transform.position.x + Random.Range(2f, 3f);
		if (localTarget > m_Target)
		{
			localTarget = m_Target;
		}
		while (m_State == State.Move)
		{
			float dist = m_Speed * DeltaTime;
			if (base.transform.position.x + dist > localTarget)
			{
				dist = localTarget - base.transform.position.x;
			}
			base.transform.Translate(new Vector3(0f, 0f, dist));
			if (base.transform.position.x >= localTarget)
			{
				m_TargetReached = base.transform.position.x >= m_Target;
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
		bool shot = false;
		while (m_State == State.Shoot)
		{
			// Because of the else, the end-of-animation check is skipped on the frame that fires.
			if (!shot && base.Sprite.CurrentFrame >= 4)
			{
				shot = true;
				Shoot();
			}
			else if (base.Sprite.IsLastFrame)
			{
				if (!m_TargetReached)
				{
					// Going back to Start replays the start animation before the next hop.
					m_State = State.Start;
				}
				else
				{
					base.Sprite.m_TimeOffset = 0f;
					// Clearing shot lets the repeated cycle fire again.
					shot = false;
				}
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator DieState()
	{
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
		// Tilts the launcher about its x axis by minus one degree per unit of distance to the
		// base. For example, 12 units away gives -12°.
		m_BulletLauncher.transform.localRotation = Quaternion.AngleAxis(-1f * Vector3.Distance(base.transform.position, Base.Instance.transform.position), new Vector3(1f, 0f, 0f));
		m_BulletLauncher.Launch(Base.Instance.Targettable);
	}
}
