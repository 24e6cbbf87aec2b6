/*
 * An airborne unit that falls, opens its chute, lands and then replaces itself with a
 * Human_Soldier. Each phase is a coroutine that runs while m_State keeps its value and then starts
 * the next phase through NextState. Start fixes every waypoint up front: the landing point at a
 * random x between m_MinLandTarget and m_MaxLandTarget on the ground spawner's height and depth,
 * and a fall point in between. The soldier inherits position, rotation, team, colour and remaining
 * health, and is registered with WaveManager before this unit goes to Cache.Kill.
 */
using System.Collections;
using UnityEngine;

public class Human_Paratrooper : Unit
{
	public enum State
	{
		Fall,
		Deploy,
		Land,
		ToSoldier,
		Die
	}

	public float m_FallSpeed;

	public float m_DeploySpeed;

	public float m_MinLandTarget;

	public float m_MaxLandTarget;

	protected Vector3 m_FallTarget;

	protected Vector3 m_LandTarget;

	protected Vector3 m_Target;

	public State m_State;

	public Human_Soldier m_Soldier;

	protected override void Start()
	{
		base.Start();
		UnitSpawner spawner = UnitSpawner.GetSpawner(SpawnPoint.Ground);
		Vector3 groundPosition;
		if (m_AutoSpawnPosition)
		{
			groundPosition = spawner.GetPosition();
		}
		else
		{
			groundPosition = spawner.GetPosition(m_SpawnPosition);
		}
		Vector3 position = base.transform.position;
		position.z = groundPosition.z;
		// Moving the unit to the ground's z keeps the later movement within x and y.
		base.transform.position = position;
		m_LandTarget.x = m_MinLandTarget + Random.value * (m_MaxLandTarget - m_MinLandTarget);
		m_LandTarget.y = groundPosition.y;
		m_LandTarget.z = groundPosition.z;
		// The free fall ends halfway across in x and a third of the way down. Example: starting at
		// (0, 30) with a landing point of (10, 0) gives a fall point of (5, 20).
		m_FallTarget.x = (position.x + m_LandTarget.x) / 2f;
		m_FallTarget.y = position.y - (position.y - m_LandTarget.y) / 3f;
		m_FallTarget.z = groundPosition.z;
		m_State = State.Fall;
		NextState();
	}

	private void NextState()
	{
		switch (m_State)
		{
		case State.Deploy:
			StartCoroutine(DeployState());
			break;
		case State.Fall:
			StartCoroutine(FallState());
			break;
		case State.Land:
			StartCoroutine(LandState());
			break;
		case State.ToSoldier:
			StartCoroutine(ToSoldierState());
			break;
		case State.Die:
			StartCoroutine(DieState());
			break;
		}
	}

	private IEnumerator FallState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("fall-" + Membership.ColorString);
		while (m_State == State.Fall)
		{
			Vector3 direction = m_FallTarget - base.transform.position;
			direction.Normalize();
			float distance = Vector3.Distance(m_FallTarget, base.transform.position);
			float translation = m_FallSpeed * DeltaTime;
			// When the next step would overshoot, the unit is placed exactly on the waypoint and
			// the phase ends.
			if (distance < translation)
			{
				base.transform.position = m_FallTarget;
				m_State = State.Deploy;
			}
			else
			{
				Vector3 v = direction * translation;
				// Translate works in local axes, so the world offset's x goes to local z and its z
				// to local x. This matches a body yawed 90° about y, as Deploy sets it.
				base.transform.Translate(v.z, v.y, v.x);
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator DeployState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("deploy-" + Membership.ColorString);
		while (m_State == State.Deploy)
		{
			Vector3 direction = m_LandTarget - base.transform.position;
			direction.Normalize();
			float distance = Vector3.Distance(m_LandTarget, base.transform.position);
			float translation = m_DeploySpeed * DeltaTime;
			if (distance < translation)
			{
				base.transform.position = m_LandTarget;
				m_State = State.Land;
				base.transform.localRotation = Quaternion.AngleAxis(90f, new Vector3(0f, 1f, 0f));
			}
			else
			{
				Vector3 v = direction * translation;
				base.transform.Translate(v.z, v.y, v.x);
				// Sways the chute by up to 10 degrees about x, following a cosine of MyTime, on
				// top of the fixed 90° yaw.
				base.transform.localRotation = Quaternion.AngleAxis(90f, new Vector3(0f, 1f, 0f)) * Quaternion.AngleAxis(Mathf.Cos(MyTime * 5f) * 10f, new Vector3(1f, 0f, 0f));
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator LandState()
	{
		base.Sprite.SpriteSheet = Library.GetSpriteSheet("land-" + Membership.ColorString);
		while (m_State == State.Land)
		{
			if (base.Sprite.IsLastFrame)
			{
				m_State = State.ToSoldier;
			}
			yield return null;
		}
		NextState();
	}

	private IEnumerator ToSoldierState()
	{
		Human_Soldier soldier;
		// When Cache.Instance returns true, Start is sent to the soldier by message after its
		// fields are set. Human_Soldier.Start resets its state to Start, which switches to Walk
		// one frame later.
		bool start = Cache.Instance<Human_Soldier>(m_Soldier, out soldier);
		soldier.name = base.name;
		soldier.m_SpawnPoint = SpawnPoint.None;
		soldier.Membership.Color = Membership.Color;
		soldier.Membership.Team = Membership.Team;
		soldier.transform.position = base.transform.position;
		soldier.transform.rotation = base.transform.rotation;
		soldier.transform.localScale = m_Soldier.transform.localScale;
		soldier.m_State = Human_Soldier.State.Walk;
		soldier.Damageable.m_Health = base.Damageable.m_Health;
		WaveManager.Instance.Register(soldier);
		if (start)
		{
			soldier.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
		}
		Cache.Kill(this);
		yield return null;
	}

	private IEnumerator DieState()
	{
		bool ok = true;
		while (ok && m_State == State.Die)
		{
			ok = false;
			yield return null;
		}
		Cache.Kill(this);
	}
}
