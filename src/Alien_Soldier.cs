/*
 * Runs a ground unit through its states in order. It plays a start animation, then walks along
 * local z until its x passes a random target between m_MinTarget and m_MaxTarget. It then plays a
 * stop animation and fires at the base every m_Cooldown seconds until m_State is changed
 * elsewhere. Each coroutine exits when m_State changes, and NextState starts the next one. Die
 * plays the start sheet once and returns the unit to Cache.
 */
using UnityEngine;
using System.Collections;
public class Alien_Soldier : Unit {

	public enum State {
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
	public Laser m_Laser;
	protected Damageable m_Base;

	protected override void Awake() {
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;

		// Forces automatic ground spawning, whatever the prefab sets.
		m_SpawnPoint = SpawnPoint.Ground;
		m_AutoSpawnPosition = true;
		m_SpawnPosition = 0;
	}

	protected override void Start() {
		base.Start();
		Base b = FindObjectOfType(typeof(Base)) as Base;
		m_Base = b.GetComponent<Damageable>();
		// e.g. min 2, max 6 and a random value of 0.25 give a target x of 3.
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
			if(Sprite.IsLastFrame)
				m_State = State.Walk;

			yield return null;
		}

		NextState();
	}

	private IEnumerator WalkState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("walk-" + Membership.ColorString);

		while(m_State == State.Walk) {

			transform.Translate(new Vector3(0, 0, m_Speed * DeltaTime));

			if(transform.position.x > m_Target)
				m_State = State.Stop;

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

		float wait = m_Cooldown;

		while(m_State == State.Shoot) {
			wait -= DeltaTime;
			if(wait <= 0) {
				Shoot();
				// Adding the cooldown instead of resetting keeps the rate steady; with a cooldown
				// of 1 and wait at -0.02, the next shot comes after 0.98.
				wait += m_Cooldown;
			}

			yield return null;
		}

		NextState();
	}

	private IEnumerator DieState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("start-" + Membership.ColorString);

		bool ok = true;
		// Ends on the last frame of the sheet, or earlier if m_State leaves Die.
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
