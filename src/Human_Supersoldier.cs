/*
 * A heavier ground unit that advances in bursts. Each move lasts a random time between
 * m_MinMoveTime and m_MaxMoveTime. The unit then stops and shoots on a cooldown through one shoot
 * animation, and moves again unless it has passed its random target x. Once past the target it
 * keeps shooting with no end. The states are coroutines chained through NextState, each looping
 * while m_State keeps its value.
 */
using System.Collections;
using UnityEngine;

public class Human_Supersoldier : Unit
{
	public enum State
	{
		Move,
		Stop,
		Shoot,
		Die
	}

	public float m_Speed;

	public float m_MinTarget;

	public float m_MaxTarget;

	public float m_MinMoveTime;

	public float m_MaxMoveTime;

	public float m_Cooldown;

	public State m_State;

	protected float m_Target;

	/// <summary>
	/// Set once the unit passes m_Target and never cleared, so it decides whether a finished shoot
	/// animation leads back to Move.
	/// </summary>
	protected bool m_TargetReached;

	protected BulletLauncher m_BulletLauncher;

	protected override void Awake()
	{
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
		m_TargetReached = false;
	}

	protected override void Start()
	{
		base.Start();
		m_Target = m_MinTarget + Random.value * (m_MaxTarget - m_MinTarget);
		m_State = State.Move;
		NextState();
	}

	private void NextState()
	{
		switch (m_State)
		{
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

	private IEnumerator MoveState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("move-" + Membership.ColorString);
		float moveTime = Random.Range(m_MinMoveTime, m_MaxMoveTime);
		while (m_State == State.Move)
		{
			moveTime -= DeltaTime;
			if (moveTime <= 0f)
			{
				m_State = State.Stop;
			}
			else
			{
				// The unit stands still on these frames of the move sheet and advances on all the
				// others.
				switch (base.Sprite.CurrentFrame)
				{
				case 0:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 26:
				case 27:
				case 28:
				case 29:
					break;
				default:
					base.transform.Translate(new Vector3(0f, 0f, m_Speed * DeltaTime));
					break;
				}
				// Reaching the target ends the move early even if moveTime remains.
				if (base.transform.position.x > m_Target)
				{
					m_TargetReached = true;
					m_State = State.Stop;
				}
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
				// Within one ShootState the timer runs across animation loops, so after the target
				// is reached the cadence continues unbroken.
				wait += m_Cooldown;
				Shoot();
			}
			if (base.Sprite.IsLastFrame)
			{
				if (!m_TargetReached)
				{
					m_State = State.Move;
				}
				else
				{
					// Past the target the state stays Shoot, and only Sprite.m_TimeOffset is
					// zeroed.
					base.Sprite.m_TimeOffset = 0f;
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
		m_BulletLauncher.Launch(Base.Instance.Targettable);
	}
}
