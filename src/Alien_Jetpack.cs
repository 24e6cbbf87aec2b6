/*
 * Flies a unit to a random point inside m_TargetZone, then alternates between shooting and flying
 * to new random points in that zone. Engage hops toward m_Target in random x steps at random
 * altitudes, choosing the next hop on each arrival; reaching m_Target starts Shoot. Shoot fires
 * two bullets once, and at its last frame switches to Move, which returns to Shoot on arrival. The
 * snap in Move lets arrivals be tested with an exact Vector3.Equals.
 */
using UnityEngine;
using System.Collections;
public class Alien_Jetpack : Unit {

	public enum State {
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
	protected string m_directionString;
	protected BulletLauncher m_BulletLauncher;
	protected Vector3 m_LocalTarget;

	protected override void Awake () {
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
	}

	protected override void Start () {
		base.Start();

		// z stays at the current depth, which matches the z that Engage copies into m_LocalTarget,
		// so the exact Equals with m_Target can hold.
		m_Target = new Vector3(
			UnityEngine.Random.Range(m_TargetZone.xMin, m_TargetZone.xMax),
			UnityEngine.Random.Range(m_TargetZone.yMin, m_TargetZone.yMax),
			transform.position.z);
		m_State = State.Engage;
		m_directionString = string.Empty;
		NextState();
	}

	private void NextState() {
		switch(m_State) {
			case State.Engage: StartCoroutine(EngageState()); break;
			case State.Move: StartCoroutine(MoveState()); break;
			case State.Shoot: StartCoroutine(ShootState()); break;
			case State.Idle: StartCoroutine(IdleState()); break;
			case State.Die: StartCoroutine(DieState()); break;
		}
	}

	private IEnumerator EngageState() {
		Vector3 pos = transform.position;
		m_LocalTarget.x = pos.x;
		m_LocalTarget.y = pos.y;
		m_LocalTarget.z = pos.z;

		while(m_State == State.Engage) {

			pos = transform.position;
			// Equals compares the components exactly, so it only becomes true after Move has
			// snapped onto m_LocalTarget.
			if(pos.Equals(m_LocalTarget)) {
				if(m_LocalTarget.Equals(m_Target))
					m_State = State.Shoot;
				else {
					m_LocalTarget.x += UnityEngine.Random.Range(1f, m_Speed);

					// When a hop would reach m_Target.x, it lands exactly on m_Target, so the next
					// arrival enters Shoot.
					if(m_LocalTarget.x >= m_Target.x) {
						m_LocalTarget.x = m_Target.x;
						m_LocalTarget.y = m_Target.y;
					} else {
						m_LocalTarget.y = Spawner.GetAltitude(UnityEngine.Random.value);
		        	}
				}
				UpdateMoveAnimation(m_LocalTarget);
			}
			Move();

			yield return null;
		}

		NextState();
	}

	private IEnumerator MoveState() {
		m_LocalTarget.x = UnityEngine.Random.Range(m_TargetZone.xMin, m_TargetZone.xMax);
		m_LocalTarget.y = UnityEngine.Random.Range(m_TargetZone.yMin, m_TargetZone.yMax);
		UpdateMoveAnimation(m_LocalTarget);

		while(m_State == State.Move) {
			Vector3 pos = transform.position;
			if(pos.Equals(m_LocalTarget))
				m_State = State.Shoot;
			else
				Move();

			yield return null;
		}

		NextState();
	}

	private IEnumerator ShootState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("shoot-" + Membership.ColorString);
		// Clearing the stored direction makes the next UpdateMoveAnimation load a direction sheet,
		// even if the direction has not changed.
		m_directionString = string.Empty;

		bool shot = false;

		while(m_State == State.Shoot) {
			// shot keeps the double Shoot to one use per pass through this state.
			if(!shot && Sprite.CurrentFrame > 4) {
				Shoot();
				Shoot();
				shot = true;
			}

			if(Sprite.IsLastFrame)
				m_State = State.Move;

			yield return null;
		}

		NextState();
	}

	private IEnumerator IdleState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("idle-" + Membership.ColorString);
		m_directionString = string.Empty;

		float idleTime = UnityEngine.Random.Range(m_MinIdleTime, m_MaxIdleTime);

		while(m_State == State.Idle) {
			idleTime -= DeltaTime;

			// When the random idle time has run out, a coin flip picks Move or Shoot.
			if(idleTime < 0) {
				if(UnityEngine.Random.value > 0.5)
					m_State = State.Move;
				else
					m_State = State.Shoot;
			}
			
			yield return null;
		}

		NextState();
	}

	/// <summary>
	/// This waits one frame in Die before returning the unit to the pool.
	/// </summary>
	private IEnumerator DieState() {
		if(m_State == State.Die) {
			yield return null;
		}
		Cache.Kill(this);
	}

	private void UpdateMoveAnimation(Vector3 target) {
		Vector3 delta = target - transform.position;
		string dir;

		// Picks the dominant axis of the offset; e.g. (3, -1) gives "front" and (0.5, -2) gives
		// "down". Equal magnitudes go to the vertical pair.
		if(Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
			if(delta.x >= 0)
				dir = "front";
			else
				dir = "back";
		} else {
			if(delta.y >= 0)
				dir = "up";
			else
				dir = "down";
		}

		// The sheet is replaced only when the direction changes.
		if(!dir.Equals(m_directionString)) {
			Sprite.SpriteSheet = Library.GetSpriteSheet(dir + "-" + Membership.ColorString);
			m_directionString = dir;
		}
	}

	internal void Move() {
		Vector3 pos = transform.position;
		Vector3 dist = m_LocalTarget - pos;

		float distMagnitude = dist.magnitude;
		Vector3 dir = dist / distMagnitude;

		// Within 0.01 units the unit snaps onto the target, which is what lets the exact Equals
		// checks succeed.
		if(distMagnitude < 0.01f) {
			transform.position = m_LocalTarget;
		} else {
			float translation = m_Speed * DeltaTime;

			// Scales the step down to the remaining distance so it never overshoots; e.g. speed 5
			// at DeltaTime 0.02 steps 0.1, but with 0.04 left it steps 0.04.
			if(distMagnitude < translation) {
				float factor = distMagnitude / translation;
				translation *= factor;
			}

			dir *= translation;

			transform.Translate(dir, Space.World);
		}
	}

	private void Shoot() {
		m_BulletLauncher.Launch(Base.Instance.Targettable);
	}

	void OnCollisionEnter(Collision collision)
	{
		Debug.Log("Collision " + collision.collider.name);
	}
}
