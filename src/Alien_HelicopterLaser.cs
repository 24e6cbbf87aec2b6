/*
 * Drives a hovering gun unit as a coroutine state machine. It flies to a random point inside
 * m_TargetZone, plays its shoot animation and fires at the base's target, then picks a new point
 * and repeats. NextState starts the coroutine that matches m_State. Each coroutine loops while
 * m_State still matches and calls NextState once it changes. Setting the public m_State from
 * elsewhere, such as to Idle or Die, therefore takes effect on the next frame.
 */
using System;
using UnityEngine;
using System.Collections;

public class Alien_HelicopterLaser : Unit
{
    /// <summary>
    /// Internal states.
    /// </summary>
    public enum State
    {
        Move,
        Shoot,
        Idle,
        Die
    }
    public State m_State ;

    public float m_MinIdleTime;
    public float m_MaxIdleTime;
    public Rect m_TargetZone;
    public float m_Speed;

    protected Vector3 m_Target ;

    protected Vector3 m_Direction ;
    protected string m_directionString ;

    protected BulletLauncher m_BulletLauncher;
    protected Vector3 m_LocalTarget ;

    protected override void Awake()
    {
        base.Awake();
        m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
        // The launcher is handed this unit's TeamMember, so anything it reads from Membership
        // matches the helicopter's team.
        m_BulletLauncher.Membership = Membership;
    }

    protected override void Start()
    {
        base.Start();
        m_Target = new Vector3 (
                        UnityEngine.Random.Range(m_TargetZone.xMin, m_TargetZone.xMax),
                        UnityEngine.Random.Range(m_TargetZone.yMin, m_TargetZone.yMax),
                        transform.position.z) ;
        m_State = State.Move;
        NextState();
    }

    /// <summary>
    /// Raises the inner state event to the proper process.
    /// </summary>
    private void NextState()
    {
        switch (m_State)
        {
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

    private IEnumerator MoveState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("move-" + Membership.ColorString);
        // A fresh target is drawn on every entry into Move. It keeps the current z, so movement
        // stays in the x-y plane.
        m_LocalTarget.x = UnityEngine.Random.Range(m_TargetZone.xMin, m_TargetZone.xMax);
        m_LocalTarget.y = UnityEngine.Random.Range(m_TargetZone.yMin, m_TargetZone.yMax);
        m_LocalTarget.z = transform.position.z;

        while (m_State == State.Move)
        {
            Vector3 pos = transform.position;
            // Exact equality can be reached because Move snaps the position onto the target once
            // it is within 0.01. Shoot therefore begins on the frame after the snap.
            if(pos.Equals(m_LocalTarget))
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
        Sprite.SpriteSheet = Library.GetSpriteSheet ("shoot-" + Membership.ColorString);
        bool shot = false;
        while (m_State == State.Shoot)
        {
            // The shot flag limits firing to the first update past frame 5, so later frames of the
            // same animation do not fire again.
            if (! shot && Sprite.CurrentFrame > 5)
            {
                Shoot();
                shot = true;
            }
            if (Sprite.IsLastFrame)
            {
                // Shoot always hands back to Move, so the unit alternates Move and Shoot. Idle is
                // reached only when m_State is set from outside.
                m_State = State.Move;
            }

            yield return null;
        }
        NextState();
    }

    private IEnumerator IdleState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("move-" + Membership.ColorString);
        float idleTime = UnityEngine.Random.Range(m_MinIdleTime, m_MaxIdleTime);

        while (m_State == State.Idle)
        {
            // The countdown uses the team clock, which reads zero while the unit is slowed, so a
            // slow stretches the wait.
            idleTime -= DeltaTime;

            if (idleTime < 0.0f)
            {
                // Even odds between flying to a new point and shooting from where it hovers.
                if(UnityEngine.Random.value > 0.5f)
                {
                    m_State = State.Move;
                }
                else
                {
                    m_State = State.Shoot ;
                }
            }
            yield return null;
        }
        NextState();
    }

    private IEnumerator DieState()
    {
        if (m_State == State.Die)
        {
            yield return null;
        }

        // The unit is removed one frame after entering Die.
        Cache.Kill(this);
    }

    private void Move()
    {
        Vector3 pos = transform.position;
        float dist = Vector3.Distance(pos, m_LocalTarget);
        // Within 0.01 the unit lands exactly on the target, which ends MoveState's equality loop.
        if (dist < .01f)
        {
            transform.position = m_LocalTarget ;
        }
        else
        {
            float dt = m_Speed * DeltaTime;

            Vector3 dir = m_LocalTarget - pos;
            dir.Normalize();

            // Inside a radius of m_Speed / 3 the step shrinks in proportion to the remaining
            // distance, easing the arrival. With m_Speed 3 the radius is 1, and at distance 0.5
            // the step is 3 × DeltaTime × 0.5, half the full step.
            if (dist < m_Speed / 3.0f)
            {
                float s = dist / (m_Speed / 3.0f);
                dir *= dt * s ;
            }
            else dir *= dt ;

            transform.Translate(dir, Space.World);
        }
    }

    private void Shoot()
    {
        m_BulletLauncher.Launch(Base.Instance.Targettable);
    }
}
