/*
 * Runs a missile helicopter as a coroutine state machine. It first flies to a random point in
 * m_TargetZone at m_Speed and shoots once. It then alternates between flying to a random point in
 * m_TargetZoneMove at m_SpeedBeta and shooting again. NextState starts the coroutine for m_State,
 * and each coroutine calls NextState again when m_State stops matching. Move and MoveRandom step
 * the same way but use separate targets, zones and speeds. Idle and Die are entered only when
 * another component sets the public m_State.
 */
using System;
using UnityEngine;
using System.Collections;

public class Alien_HelicopterMissile : Unit
{
    public enum State
    {
        Move,
        Shoot,
        MoveR,
        Idle,
        Die
    }
    public State m_State ;

    public float m_MinIdleTime;
    public float m_MaxIdleTime;
    public Rect m_TargetZone;
    /// <summary>
    /// Zone for each move after the first shot. m_TargetZone is used only by the opening Move.
    /// </summary>
    public Rect m_TargetZoneMove;
    public float m_Speed;
    /// <summary>
    /// Speed of the moves inside m_TargetZoneMove, with its own easing radius of m_SpeedBeta / 6.
    /// </summary>
    public float m_SpeedBeta;

    protected Vector3 m_Target ;

    protected Vector3 m_Direction ;
    protected string m_directionString ;

    protected BulletLauncher m_BulletLauncher;
    protected Vector3 m_LocalTarget ;
    protected Vector3 m_LocalTargetRandomMove ;

    protected override void Awake()
    {
        base.Awake();
        m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
        m_BulletLauncher.Membership = Membership;
    }

    protected override void Start()
    {
        base.Start();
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
            case State.MoveR:
                StartCoroutine(MoveStateRandom());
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
        // The target is drawn on entry, keeping the current z so movement stays in the x-y plane.
        m_LocalTarget.x = UnityEngine.Random.Range(m_TargetZone.xMin, m_TargetZone.xMax);
        m_LocalTarget.y = UnityEngine.Random.Range(m_TargetZone.yMin, m_TargetZone.yMax);
        m_LocalTarget.z = transform.position.z;

        while (m_State == State.Move)
        {
            Vector3 pos = transform.position;
            // Exact equality is reachable because Move snaps onto the target once within 0.01. The
            // shot starts the frame after the snap.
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

    private IEnumerator MoveStateRandom()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("move-" + Membership.ColorString);
        // Each MoveR picks a new point from the second zone, again at the current depth.
        m_LocalTargetRandomMove.x = UnityEngine.Random.Range(m_TargetZoneMove.xMin, m_TargetZoneMove.xMax);
        m_LocalTargetRandomMove.y = UnityEngine.Random.Range(m_TargetZoneMove.yMin, m_TargetZoneMove.yMax);
        m_LocalTargetRandomMove.z = transform.position.z;

        while (m_State == State.MoveR)
        {
            Vector3 pos = transform.position;
            if(pos.Equals(m_LocalTargetRandomMove))
            {
                m_State = State.Shoot;
            }
            else
            {
                MoveRandom();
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
            // Fires once, on the first update past frame 5. The flag stops later frames of the
            // same animation from firing again.
            if (! shot && Sprite.CurrentFrame > 5)
            {
                Shoot();
                shot = true;
            }
            if (Sprite.IsLastFrame)
            {
                // The shoot state leads to MoveR rather than Move, so Move runs only once after
                // Start.
                m_State = State.MoveR;
            }

            yield return null;
        }
        NextState();
    }

    private IEnumerator IdleState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("move-" + Membership.ColorString);
        float idleTime = UnityEngine.Random.Range(m_MinIdleTime, m_MaxIdleTime);

        // Idle holds until m_State is changed from outside. Nothing in this class leaves Idle.
        while (m_State == State.Idle)
        {
            yield return null;
        }
        NextState();
    }

    private IEnumerator DieState()
    {
        // Waits one frame while still in Die, then returns the unit to the cache.
        if (m_State == State.Die)
        {
            yield return null;
        }

        Cache.Kill(this);
    }

    private void MoveRandom()
    {
        {
            Vector3 pos = transform.position;
            float dist = Vector3.Distance(pos, m_LocalTargetRandomMove);
            // Snapping within 0.01 makes the exact Equals test in MoveStateRandom succeed.
            if (dist < .01f)
            {
                transform.position = m_LocalTargetRandomMove ;
            }
            else
            {
                float dt = m_SpeedBeta * DeltaTime;

                Vector3 dir = m_LocalTargetRandomMove - pos;
                dir.Normalize();

                // Easing starts at m_SpeedBeta / 6. With m_SpeedBeta 6 the radius is 1, so at
                // distance 0.25 the step is a quarter of m_SpeedBeta × DeltaTime.
                if (dist < m_SpeedBeta / 6.0f)
                {
                    float s = dist / (m_SpeedBeta / 6.0f);
                    dir *= dt * s ;
                }
                else dir *= dt ;

                transform.Translate(dir, Space.World);
            }
        }
    }
    private void Move()
    {
        {
            Vector3 pos = transform.position;
            float dist = Vector3.Distance(pos, m_LocalTarget);
            if (dist < .01f)
            {
                transform.position = m_LocalTarget ;
            }
            else
            {
                float dt = m_Speed * DeltaTime;

                Vector3 dir = m_LocalTarget - pos;
                dir.Normalize();

                // Same easing against m_Speed / 6. A slowed unit has DeltaTime zero and does not
                // move at all.
                if (dist < m_Speed / 6.0f)
                {
                    float s = dist / (m_Speed / 6.0f);
                    dir *= dt * s ;
                }
                else dir *= dt ;

                transform.Translate(dir, Space.World);
            }
        }
    }

    private void Shoot()
    {
        m_BulletLauncher.Launch(Base.Instance.Targettable);
    }
}
