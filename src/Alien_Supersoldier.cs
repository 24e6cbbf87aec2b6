/*
 * Moves toward a random target x in bursts. Each cycle plays a start animation that moves after
 * frame 4, then walks for a random time between m_MinMoveTime and m_MaxMoveTime. It then plays a
 * stop animation that moves until frame 10, and fires once at frame 5 of the shoot sheet. If the
 * target x has not been passed, the cycle repeats from Start; once it has, the unit stays in Shoot
 * and fires once per pass. The audio plays only during Walk.
 */
using UnityEngine;
using System.Collections;

public class Alien_Supersoldier : Unit {

	public enum State {
		Start,
		Walk,
		Stop,
		Shoot,
		Die
	}

	public float m_Speed;
	public float m_MinTarget;
	public float m_MaxTarget;
	public float m_MinMoveTime;
	public float m_MaxMoveTime;

	public State m_State;

	protected float m_Target;
	protected BulletLauncher m_BulletLauncher;
	internal bool m_TargetReached;

	protected override void Awake() {
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
		m_TargetReached = false;
	}

	protected override void Start() {
		base.Start();
		// The target x is m_MinTarget plus a random fraction of the range.
		m_Target = m_MinTarget + UnityEngine.Random.value * (m_MaxTarget - m_MinTarget);

		m_State = State.Start;
		NextState();
	}

	private void NextState() {
		switch(m_State) {
			case State.Start: StartCoroutine(StartState()); break;
			case State.Walk: StartCoroutine(WalkState()); break;
			case State.Stop: StartCoroutine(StopState()); break;
			case State.Shoot: StartCoroutine(ShootState()); break;
			case State.Die: StartCoroutine(DieState()); break;
		}
	}

	private IEnumerator StartState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("start-" + Membership.ColorString);

		while(m_State == State.Start) {
			if(Sprite.CurrentFrame > 4)
				transform.Translate(new Vector3(0, 0, m_Speed * DeltaTime));

			if(Sprite.IsLastFrame)
				m_State = State.Walk;

			yield return null;
		}

		NextState();
	}

	private IEnumerator WalkState() {
		audio.Play();

		Sprite.SpriteSheet = Library.GetSpriteSheet("walk-" + Membership.ColorString);

		float moveTime = UnityEngine.Random.Range(m_MinMoveTime, m_MaxMoveTime);

		while(m_State == State.Walk) {
			moveTime -= DeltaTime;
			// Walk ends either when its time runs out or when the target is passed; only passing
			// the target sets m_TargetReached.
			if(moveTime <= 0)
				m_State = State.Stop;
			else {
				transform.Translate(new Vector3(0, 0, m_Speed * DeltaTime));
				if(transform.position.x > m_Target) {
					m_TargetReached = true;
					m_State = State.Stop;
				}
			}

			yield return null;
		}

		NextState();
	}

	private IEnumerator StopState() {
		audio.Stop();
		Sprite.SpriteSheet = Library.GetSpriteSheet("stop-" + Membership.ColorString);

		while(m_State == State.Stop) {
			if(Sprite.CurrentFrame < 10)
				transform.Translate(new Vector3(0, 0, m_Speed * DeltaTime));

			if(Sprite.IsLastFrame)
				m_State = State.Shoot;

			yield return null;
		}

		NextState();
	}

	private IEnumerator ShootState() {

		bool shot = false;
		Sprite.SpriteSheet = Library.GetSpriteSheet("shoot-" + Membership.ColorString);
		while(m_State == State.Shoot) {

			// On the last frame, a unit short of its target returns to Start for another burst. At
			// the target, zeroing Sprite.m_TimeOffset and clearing shot let the next pass through
			// frame 5 fire again.
			if(Sprite.IsLastFrame) {
				if(!m_TargetReached)
					m_State = State.Start;
				else {
					Sprite.m_TimeOffset = 0;
					shot = false;
				}
			}
			else if(Sprite.CurrentFrame >= 5 && !shot) {
				shot = true;
				Shoot();
			}
			yield return null;
		}

		NextState();
	}

	private IEnumerator DieState() {
		// Death reuses the start sheet and waits for its last frame before the unit goes back to
		// the pool.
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
