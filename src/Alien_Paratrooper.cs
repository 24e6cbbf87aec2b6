/*
 * Drops a unit from its spawn point to a random ground point, then replaces it with a pooled
 * Alien_Soldier. Start matches depth with the ground spawner and computes a landing point and a
 * midair point. Fall moves to the midair point at m_FallSpeed. Deploy continues to the landing
 * point at m_DeploySpeed while rocking. Land waits for its animation to finish. ToSoldier passes
 * position, rotation, team, color and health to the soldier, then returns this unit to Cache.
 */
using UnityEngine;
using System.Collections;

public class Alien_Paratrooper : Unit {

	public enum State {
		Fall,
		Deploy,
		Land,
		ToSoldier,
		Die
	}

	public State m_State;
	public Alien_Soldier m_Soldier;
	public float m_FallSpeed;
	public float m_DeploySpeed;
	public float m_MinLandTarget;
	public float m_MaxLandTarget;

	protected Vector3 m_FallTarget;
	protected Vector3 m_LandTarget;
	protected Vector3 m_Target;

	protected override void Start () {
		base.Start();

		UnitSpawner spawner = UnitSpawner.GetSpawner(SpawnPoint.Ground);
		Vector3 groundpos;

		if(m_AutoSpawnPosition) {
			groundpos = spawner.GetPosition();
		} else {
			// When automatic placement is off, takes the ground position for this unit's own spawn
			// index.
			groundpos = spawner.GetPosition(m_SpawnPosition);
		}

		Vector3 pos = transform.position;
		pos.z = groundpos.z;
		transform.position = pos;

		m_LandTarget.x = UnityEngine.Random.Range(m_MinLandTarget, m_MaxLandTarget);
		m_LandTarget.y = groundpos.y;
		m_LandTarget.z = groundpos.z;

		// The midair point lies halfway across in x and a third of the way down; e.g. a start at
		// (10, 30) landing at (20, 0) gives (15, 20).
		m_FallTarget.x = (pos.x + m_LandTarget.x) / 2;
		m_FallTarget.y = pos.y - (pos.y - m_LandTarget.y) / 3;
		m_FallTarget.z = groundpos.z;

		m_State = State.Fall;
		NextState();
	}

	private void NextState() {
		switch(m_State) {
			case State.Deploy: StartCoroutine(DeployState()); break;
			case State.Fall: StartCoroutine(FallState()); break;
			case State.Land: StartCoroutine(LandState()); break;
			case State.ToSoldier: StartCoroutine(ToSoldierState()); break;
			case State.Die: StartCoroutine(DieState()); break;
		}
	}

	private IEnumerator FallState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("fall-" + Membership.ColorString);

		while(m_State == State.Fall) {
			Vector3 direction = m_FallTarget - transform.position;
			direction.Normalize();

			float distance = Vector3.Distance(m_FallTarget, transform.position);
			float translation = m_FallSpeed * DeltaTime;

			// If this frame's step would overshoot, the unit snaps onto the point and the fall
			// ends.
			if(distance < translation) {
				transform.position = m_FallTarget;
				m_State = State.Deploy;
			} else {
				Vector3 translate = direction * translation;
				transform.Translate(translate.z, translate.y, translate.x);
			}
			yield return null;
		}

		NextState();
	}

	private IEnumerator DeployState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("deploy-" + Membership.ColorString);

		while(m_State == State.Deploy) {
			Vector3 direction = m_LandTarget - transform.position;
			direction.Normalize();

			float distance = Vector3.Distance(m_LandTarget, transform.position);
			float translation = m_DeploySpeed * DeltaTime;

			if(distance < translation) {
				transform.position = m_LandTarget;
				m_State = State.Land;
				transform.localRotation = Quaternion.AngleAxis(90, new Vector3(0,1,0));
			} else {
				Vector3 translate = direction * translation;
				transform.Translate(translate.z, translate.y, translate.x);

				// Rocks about local x by up to 10 degrees, following cos(Time.time * 5), on top of
				// the 90-degree yaw.
				transform.localRotation = Quaternion.AngleAxis(90, new Vector3(0,1,0)) * Quaternion.AngleAxis(Mathf.Cos(Time.time * 5) * 10, new Vector3(1,0,0));
			}
			yield return null;
		}

		NextState();
	}

	private IEnumerator LandState() {
		Sprite.SpriteSheet = Library.GetSpriteSheet("land-" + Membership.ColorString);
		
		while(m_State == State.Land) {
			if(Sprite.IsLastFrame)
				m_State = State.ToSoldier;

			yield return null;
		}

		NextState();
	}

	private IEnumerator ToSoldierState() {
		Alien_Soldier soldier;
		// The result of Cache.Instance decides whether Start is sent explicitly below.
		bool f_start = Cache.Instance<Alien_Soldier>(m_Soldier, out soldier);
		soldier.name = name;
		soldier.m_SpawnPoint = SpawnPoint.None;
		soldier.Membership.Color = Membership.Color;
		soldier.Membership.Team = Membership.Team;
		soldier.transform.position = transform.position;
		soldier.transform.rotation = transform.rotation;
		// The scale comes from the prefab, not from this unit.
		soldier.transform.localScale = m_Soldier.transform.localScale;

		soldier.m_State = Alien_Soldier.State.Walk;
		// The soldier keeps the health the paratrooper has left.
		soldier.Damageable.m_Health = this.Damageable.m_Health;

		WaveManager.Instance.Register(soldier);
		if(f_start) {
			soldier.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
		}

		Cache.Kill(this);
		yield return null;
	}

	private IEnumerator DieState() {
		bool ok = true;
		// The loop body runs at most once: it waits one frame if the unit is still in Die, then
		// returns it to the pool.
		while(ok && m_State == State.Die) {
			ok = false;
			yield return null;
		}

		Cache.Kill(this);
	}
}
