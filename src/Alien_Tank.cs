/*
 * Moves toward a random target x in hops of 2 to 3 units and stops to shoot after each hop. Each
 * cycle plays the start sheet, moves one hop, plays the stop sheet, then fires once at frame 8 of
 * the shoot sheet. Until the target is reached, the last shoot frame goes back to Start; after
 * that the tank keeps firing in place.
 */
using UnityEngine;
using System.Collections;
public class Alien_Tank : Unit {

	public enum State {
		Start,
		Move,
		Stop,
		Shoot,
		Die
	}

	public float m_Speed;
	public float m_MinTarget;
	public float m_MaxTarget;

	public State m_State;
	public float m_Target;
	protected BulletLauncher m_BulletLauncher;
	internal bool m_TargetReached;

	protected override void Awake() {
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
	}

	protected override void Start () {
		base.Start();
		m_Target = m_MinTarget + UnityEngine.Random.value * (m_MaxTarget - m_MinTarget);

		m_State = State.Start;
		NextState();
	}

	private void NextState() {
		switch(m_State) {
			case State.Start: StartCoroutine(StartState()); break;
			case State.Move: StartCoroutine(MoveState()); break;
			case State.Stop: StartCoroutine(StopState()); break;
			case State.Shoot: StartCoroutine(ShootState()); break;
			case State.Die: StartCoroutine(DieState()); break;
		}
	}

	private IEnumerator StartState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("start-" + Membership.ColorString);

		while(m_State == State.Start) {
			if(Sprite.IsLastFrame)
				m_State = State.Move;

			yield return null;
		}

		NextState();
	}

	private IEnumerator MoveState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("move-" + Membership.ColorString);

		// The hop end is clamped so no hop passes m_Target; e.g. x of 1, a roll of 2.5 and a
		// target of 2.8 give 2.8.
		float localTarget = transform.position.x + UnityEngine.Random.Range(2f, 3f);
		if(localTarget > m_Target)
			localTarget = m_Target;

		while(m_State == State.Move) {
			float dist = m_Speed * DeltaTime;
			// Shortens the last step so it lands exactly on the hop end, which makes the >= test
			// below hold.
			if(transform.position.x + dist > localTarget)
				dist = localTarget - transform.position.x;

			transform.Translate(new Vector3(0, 0, dist));

			if(transform.position.x >= localTarget) {
				// The target counts as reached only when the hop ends at m_Target.
				m_TargetReached = transform.position.x >= m_Target;
				m_State = State.Stop;
			}

			yield return null;
		}

		NextState();
	}

	private IEnumerator StopState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("stop-" + Membership.ColorString);

		while(m_State == State.Stop) {
			if(Sprite.IsLastFrame)
				m_State = State.Shoot;

			yield return null;
		}

		NextState();
	}

	private IEnumerator ShootState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("shoot-" + Membership.ColorString);

		bool shot = false;

		while(m_State == State.Shoot) {
			// Because of the else-if, a frame that fires does not also run the last-frame check.
			if(!shot && Sprite.CurrentFrame >= 8) {
				shot = true;
				Shoot();
			}
			else if(Sprite.IsLastFrame) {
				// If the target is not reached, the tank goes back to Start for the next hop. If
				// it is, m_TimeOffset is zeroed and shot cleared so the tank fires again.
				if(!m_TargetReached)
					m_State = State.Start;
				else {
					Sprite.m_TimeOffset = 0;
					shot = false;
				}
			}

			yield return null;
		}

		NextState();
	}

	private IEnumerator DieState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("start-" + Membership.ColorString);

		bool ok = true;
		while(ok && m_State == State.Die) {

			if(Sprite.IsLastFrame) {
				ok = false;
			}
			yield return null;
		}

		Cache.Kill(this);
	}

	private void Shoot() {
		m_BulletLauncher.Launch(Base.Instance.Targettable);
	}
}
