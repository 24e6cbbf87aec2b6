/*
 * A hovering enemy unit driven by coroutine states, each running while m_State keeps its value and
 * then passing control on through NextState. It first engages by hopping forward in x toward a
 * random point inside m_TargetZone, taking a new spawner altitude for each hop. It then fires one
 * bullet per shoot animation and flies to a fresh random point in the zone, alternating Move and
 * Shoot. Arrival is detected by exact Vector3 equality, which works because Move snaps the
 * position onto m_LocalTarget once it is within 0.01.
 */
using System.Collections;
using UnityEngine;

public class Human_Jetpack : Unit
{
	public enum State
	{
		Engage,
		Move,
		Shoot,
		Idle,
		Die
	}

	public State m_State;

	public float m_MinIdleTime;

	public float m_MaxIdleTime;

	public Rect m_TargetZone;

	public float m_Speed;

	protected Vector3 m_Target;

	protected Vector3 m_Direction;

	/// <summary>
	/// Name of the directional sheet last loaded. It is cleared when a shoot or idle sheet replaces
	/// it, so the next move reloads its direction sheet.
	/// </summary>
	protected string m_directionString;

	protected BulletLauncher m_BulletLauncher;

	/// <summary>
	/// Waypoint that Move heads for. Its z is copied from the start position in EngageState and is
	/// not changed later.
	/// </summary>
	protected Vector3 m_LocalTarget;

	protected override void Awake()
	{
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
	}

	protected override void Start()
	{
		base.Start();
		m_Target = new Vector3(Random.Range(m_TargetZone.xMin, m_TargetZone.xMax), Random.Range(m_TargetZone.yMin, m_TargetZone.yMax), base.transform.position.z);
		m_State = State.Engage;
		m_directionString = string.Empty;
		NextState();
	}

	private void NextState()
	{
		switch (m_State)
		{
		case State.Engage:
			StartCoroutine(EngageState());
			break;
		case State.Move:
			StartCoroutine(MoveState());
			break;
		case State.Shoot:
			StartCoroutine(ShootState());
			break;
		case State.Idle:
			StartCoroutine(IdleState());
			break;
		case State.Die:
			StartCoroutine(DieState());
			break;
		}
	}

	private IEnumerator EngageState()
	{
		Vector3 position = base.transform.position;
		m_LocalTarget.x = position.x;
		m_LocalTarget.y = position.y;
		m_LocalTarget.z = position.z;
		while (m_State == State.Engage)
		{
			position = base.transform.position;
			if (position.Equals(m_LocalTarget))
			{
				if (m_LocalTarget.Equals(m_Target))
				{
					m_State = State.Shoot;
				}
				else
				{
					// Each hop advances x by a random amount between 1 and m_Speed. Once x reaches
					// m_Target.x, the waypoint becomes the final target exactly, so the next
					// arrival passes the equality test above and switches to Shoot.
					m_LocalTarget.x += Random.Range(1f, m_Speed);
					if (m_LocalTarget.x >= m_Target.x)
					{
						m_LocalTarget.x = m_Target.x;
						m_LocalTarget.y = m_Target.y;
					}
					else
					{
						m_LocalTarget.y = base.Spawner.GetAltitude(Random.value);
					}
				}
				UpdateMoveAnimation(m_LocalTarget);
			}
			Move();
			yield return null;
		}
		NextState();
	}

	private IEnumerator MoveState()
	{
		m_LocalTarget.x = Random.Range(m_TargetZone.xMin, m_TargetZone.xMax);
		m_LocalTarget.y = Random.Range(m_TargetZone.yMin, m_TargetZone.yMax);
		UpdateMoveAnimation(m_LocalTarget);
		while (m_State == State.Move)
		{
			Vector3 position = base.transform.position;
			if (position.Equals(m_LocalTarget))
			{
				m_State = State.Shoot;
			}
			else
			{
				Move();
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator ShootState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("shoot-" + Membership.ColorString);
		m_directionString = string.Empty;
		bool shot = false;
		while (m_State == State.Shoot)
		{
			// The bullet leaves once per animation, on the first frame after frame 4.
			if (!shot && base.Sprite.CurrentFrame > 4)
			{
				Shoot();
				shot = true;
			}
			if (base.Sprite.IsLastFrame)
			{
				m_State = State.Move;
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator IdleState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("idle-" + Membership.ColorString);
		m_directionString = string.Empty;
		// Waits a random time between the two bounds, then picks Move or Shoot with equal odds.
		float idleTime = Random.Range(m_MinIdleTime, m_MaxIdleTime);
		while (m_State == State.Idle)
		{
			idleTime -= DeltaTime;
			if (idleTime < 0f)
			{
				if (Random.value > 0.5f)
				{
					m_State = State.Move;
				}
				else
				{
					m_State = State.Shoot;
				}
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator DieState()
	{
		// Yields one frame only when the state really is Die; otherwise the unit is killed at
		// once.
		if (m_State == State.Die)
		{
			yield return null;
		}
		Cache.Kill(this);
	}

	private void UpdateMoveAnimation(Vector3 target)
	{
		Vector3 offset = target - base.transform.position;
		// Picks the sheet by the dominant axis of the offset, with ties going to up or down.
		// Example: an offset of (3, -1) gives front, and (0.5, -2) gives down.
		string direction = Mathf.Abs(offset.x) > Mathf.Abs(offset.y) ? (offset.x >= 0f ? "front" : "back") : (offset.y >= 0f ? "up" : "down");
		if (!direction.Equals(m_directionString))
		{
			base.Sprite.SpriteSheet = Library.GetSpriteSheet(direction + "-" + Membership.ColorString);
			m_directionString = direction;
		}
	}

	internal void Move()
	{
		Vector3 position = base.transform.position;
		Vector3 offset = m_LocalTarget - position;
		float distance = offset.magnitude;
		// direction is only used after the distance check, so a zero distance never reaches
		// Translate.
		Vector3 direction = offset / distance;
		if (distance < 0.01f)
		{
			base.transform.position = m_LocalTarget;
			return;
		}
		float step = m_Speed * DeltaTime;
		// The final step is shortened to the remaining distance. At speed 5 and DeltaTime 0.02 the
		// step is 0.1, so 0.04 left gives a 0.04 step; the next frame is then below 0.01 and
		// snaps.
		if (distance < step)
		{
			float ratio = distance / step;
			step *= ratio;
		}
		direction *= step;
		base.transform.Translate(direction, Space.World);
	}

	private void Shoot()
	{
		m_BulletLauncher.Launch(Base.Instance.Targettable);
	}
}
