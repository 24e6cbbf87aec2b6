/*
 * Drives a flying unit through a chain of coroutines: each state coroutine loops once per frame
 * while m_State still holds its own state, then waits a frame and calls NextState, which starts
 * the coroutine for the new m_State. The unit flies along world x. It shoots at the base while its
 * x lies strictly between m_MinTarget and m_MaxTarget. It dives at the base after passing
 * m_MaxTarget or on its first hit. Becoming invisible switches it to Die, which hands it back to
 * Cache.
 */
using UnityEngine;
using System.Collections;
public class Alien_Jetfighter : Unit {

	public float m_Speed;
	public float m_CoolDown = 0.5f;
	public float m_MinTarget;
	public float m_MaxTarget;
	protected float m_countdown;
	internal bool m_TargetReached;
	public State m_State;
	protected BulletLauncher m_BulletLauncher;

	public int m_CrashDamage = 100;

	public enum State {
		Move,
		Shoot,
		Kamikaze,
		Die
	}

	protected override void Awake() {
		base.Awake();
		m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
		m_BulletLauncher.Membership = Membership;
	}

	protected override void Start() {
		base.Start();

		// A yaw of 90 degrees turns local z onto world +x, so the local-z Translate in Move
		// advances the x that is tested against the targets.
		transform.eulerAngles = new Vector3(0,90,0);

		m_State = State.Move;
		NextState();

		Damageable.OnHit += HandleDamageableOnHit;
		GetComponentInChildren<InvisibleDispatcher>().OnInvisible += HandleOnInvisible;
	}

	void HandleOnInvisible (InvisibleDispatcher sender)
	{
		sender.OnInvisible -= HandleOnInvisible;
		m_State = State.Die;
	}

	private void HandleDamageableOnHit (Damageable sender, int damage)
	{
		// Unsubscribing means only the first hit switches the unit to Kamikaze.
		Damageable.OnHit -= HandleDamageableOnHit;
		m_State = State.Kamikaze;
	}

	private void OnTriggerEnter(Collider c) {
		if(c.name == "base") {
			Base.Instance.Damageable.Hit(m_CrashDamage, Damageable.HitSource.storm);
			Damageable.Kill();
		}
	}

	private void NextState() {
		switch(m_State) {
			case State.Move: StartCoroutine(MoveState()); break;
			case State.Shoot: StartCoroutine(ShootState()); break;
			case State.Kamikaze: StartCoroutine(KamikazeState()); break;
			case State.Die: StartCoroutine(DieState()); break;
		}
	}

	private IEnumerator MoveState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("idle-" + Membership.ColorString);

		while(m_State == State.Move) {
			Move();

			if(transform.position.x > m_MinTarget && transform.position.x < m_MaxTarget)
				m_State = State.Shoot;

			yield return null;
		}

		yield return null;
		NextState();
	}

	private IEnumerator ShootState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("idle-" + Membership.ColorString);

		while(m_State == State.Shoot) {
			Move();

			// If Move has just flagged Kamikaze past m_MaxTarget, this x test fails and resets the
			// state to Move; the first Move call in MoveState then sets Kamikaze again.
			if(transform.position.x > m_MinTarget && transform.position.x < m_MaxTarget)
				Shoot();
			else
				m_State = State.Move;
			
			yield return null;
		}

		yield return null;
		NextState();
	}

	private IEnumerator KamikazeState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("fall-" + Membership.ColorString);

		while(m_State == State.Kamikaze) {
			AimToBase();
			Move();

			yield return null;
		}

		yield return null;
		NextState();
	}

	private IEnumerator DieState() {
		yield return null;
		Cache.Kill(this);
	}

	private void AimToBase() {
		Vector3 dir = Base.Instance.transform.position - transform.position;

		// Pitches about local x by up to 40 degrees per second while the angle to the base exceeds
		// five degrees per unit of distance; e.g. 4 units away and 30 degrees off gives 30 - 20 =
		// 10, capped at 0.8 when DeltaTime is 0.02.
		float angle = Vector3.Angle(transform.forward, dir);
		float deltaAngle = dir.magnitude * 5;

		float delta = angle - deltaAngle;
		if(delta > 0) {
			delta = Mathf.Min(delta, DeltaTime * 40);
			transform.Rotate(delta, 0, 0);
		}
	}

	private void Move() {
		float dist = m_Speed * DeltaTime;
		transform.Translate(new Vector3(0, 0, dist));

		if(transform.position.x > m_MaxTarget)
			m_State = State.Kamikaze;
	}

	private void Shoot() {
		// m_countdown starts at 0, so the first Shoot frame fires at once and later shots come
		// once per m_CoolDown.
		m_countdown -= DeltaTime;

		if(m_countdown <= 0) {
			m_BulletLauncher.Launch(Base.Instance.Targettable);
			m_countdown = m_CoolDown;
		}
	}
}
