/*
 * Drives a ground vehicle that rolls forward to a random stopping point, plays its stop animation,
 * then fires at the base's target once per loop of its shoot animation. States run as coroutines
 * chained through NextState: Start, then Idle while driving, then Stop, then Shoot. Shoot repeats
 * until m_State is changed from outside. Reaching zero health while driving switches to Die, which
 * plays the idle animation to its last frame and returns the unit to the cache.
 */
using System;
using UnityEngine;
using System.Collections;

public class Alien_Jeep : Unit
{
    public float m_Speed;
    public float m_MinTarget;
    public float m_MaxTarget;
    public float m_Target;

    public enum State
    {
        Start,
        Idle,
        Stop,
        Shoot,
        Die
    }

    public State m_State ;

    protected BulletLauncher m_BulletLauncher;

    protected override void Awake()
    {
        base.Awake();
        m_BulletLauncher = GetComponentInChildren<BulletLauncher>();
        m_BulletLauncher.Membership = Membership;
    }

    protected override void Start()
    {
        base.Start();
        // Picks the stopping x uniformly between the bounds. With m_MinTarget 2, m_MaxTarget 4 and
        // a random value of 0.25, the jeep stops once past x 2.5.
        m_Target = m_MinTarget + UnityEngine.Random.value * (m_MaxTarget - m_MinTarget);
        m_State = State.Start ;
        NextState();
    }

    /// <summary>
    /// Raises the inner state event to the proper process.
    /// </summary>
    private void NextState()
    {
        switch (m_State)
        {
            case State.Start:
                StartCoroutine(StartState());
                break;
            case State.Idle:
                StartCoroutine(IdleState());
                break;
            case State.Stop:
                StartCoroutine(StopState());
                break;
            case State.Shoot:
                StartCoroutine(ShootState());
                break;
            case State.Die:
                StartCoroutine(DieState());
                break;
        }
    }

    private IEnumerator StartState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("start-" + Membership.ColorString);
        while (m_State == State.Start)
        {
            if (Sprite.IsLastFrame)
            {
                m_State = State.Idle ;
            }
            yield return null;
        }
        NextState();
    }

    private IEnumerator IdleState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("idle-" + Membership.ColorString);
        while (m_State == State.Idle)
        {
            // Health is checked only while driving. Other states do not enter Die on their own.
            if (Damageable.m_Health == 0)
            {
                m_State = State.Die ;
            }
            else
            {
                // Unit.Awake turns the unit 90 degrees about y, so local forward is world +x. That
                // is why progress is tested on position.x.
                transform.Translate(new Vector3(0.0f, 0.0f, m_Speed * DeltaTime));
                if (transform.position.x > m_Target)
                {
                    m_State = State.Stop ;
                }
            }
            yield return null;
        }
        NextState();
    }

    private IEnumerator StopState()
    {
        // The sound stops as the jeep halts. The check lets units without an AudioSource pass.
        if(audio)
            audio.Stop();

        Sprite.SpriteSheet = Library.GetSpriteSheet ("stop-" + Membership.ColorString);
        while (m_State == State.Stop)
        {
            if (Sprite.IsLastFrame)
            {
                m_State = State.Shoot ;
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
            // One shot per loop of the animation, fired on the first update at frame 5 or later.
            if (! shot && Sprite.CurrentFrame >= 5)
            {
                shot = true ;
                Shoot();
            }
            else if (Sprite.IsLastFrame)
            {
                // At the last frame, the time offset is reset and the shot flag cleared, which
                // arms the next shot for the following loop. Because of the else, a frame that
                // fires does not also reset.
                Sprite.m_TimeOffset = 0.0f ;
                shot = false ;
            }
            yield return null;
        }
        NextState();
    }

    private IEnumerator DieState()
    {
        Sprite.SpriteSheet = Library.GetSpriteSheet ("idle-" + Membership.ColorString);
        bool ok = true ;
        while (ok && m_State == State.Die)
        {
            // The unit is killed once the animation reaches its last frame, or as soon as m_State
            // leaves Die, whichever comes first.
            if(Sprite.IsLastFrame)
            {
                ok = false ;
            }
            yield return null;
        }
        Cache.Kill(this);
    }

    private void Shoot()
    {
        m_BulletLauncher.Launch(Base.Instance.Targettable);
    }
}
