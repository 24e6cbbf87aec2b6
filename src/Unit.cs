/*
 * Base behaviour for the units: it caches its required components, places the unit at a spawn
 * point, and turns the Damageable's hit and death events into its own events, scoring, counters
 * and an explosion. Subclasses move by DeltaTime, the team's clock, which reads zero while the
 * unit is slowed. LateUpdate runs the timed effects each frame: repulsion pushing toward -x, the
 * slow countdown and the white hit flash. On death the unit goes back to the cache only when its
 * explosion raises OnMaskingExplosion.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteLibrary))]
[RequireComponent(typeof(TeamMember))]
[RequireComponent(typeof(Damageable))]
[RequireComponent(typeof(Scorable))]
public class Unit : MonoBehaviour
{
    // PUBLIC ATTRIBUTES
    public delegate void DestroyDelegate(Unit sender);
    public event DestroyDelegate OnUnitDestroy;

    public delegate void HitDelegate(Unit sender, int damage);
    public event HitDelegate OnHit;

    public delegate void DieDelegate(Unit sender);
    public event DieDelegate OnDie;

    // PRIVATE ATTRIBUTES
    private Sprite                  m_Sprite;
    private SpriteLibrary           m_Library;
    private TeamMember              m_Membership;
    private Damageable              m_Damageable;
    private Scorable                m_Scorable;

    private float m_flashcountdown;
    private float m_repulse;
    private bool f_slowed;
    private float m_slowcountdown;

    public SpawnPoint m_SpawnPoint;
    public bool m_AutoSpawnPosition ;
    public float m_SpawnPosition;
    protected UnitSpawner m_Spawner;

    /// <summary>
    /// Gets the team membership.
    /// </summary>
    /// <value>The membership.</value>
    public TeamMember Membership { get { return m_Membership; } }

    /// <summary>
    /// Gets the display sprite.
    /// </summary>
    /// <value>The sprite.</value>
    public Sprite Sprite { get { return m_Sprite; } }

    public SpriteLibrary Library { get { return m_Library; } }

    public Damageable Damageable { get { return m_Damageable; } }

    public Scorable Scorable { get { return m_Scorable; } }

    public UnitSpawner Spawner { get { return m_Spawner; } }

    /// <summary>
    /// Zero while slowed, so anything scaled by DeltaTime halts. Otherwise the team's own clock is
    /// used.
    /// </summary>
    public float DeltaTime { get { return f_slowed ? 0.0f : Timer.get_deltatime(Membership.Team); } }
    public float MyTime { get { return Timer.get_time(Membership.Team); } }

    // PROTECTED METHODS
    protected virtual void Awake()
    {
        m_Library = GetComponent<SpriteLibrary>();
        m_Sprite = GetComponentInChildren<Sprite>();
        m_Membership = GetComponent<TeamMember>();

        m_Damageable = GetComponent<Damageable>();
        m_Scorable = GetComponent<Scorable>();
        if(m_Damageable)
        {
            m_Damageable.OnHit += HitHandler;
            m_Damageable.OnDie += DieHandler;
        }

        f_slowed = false;
        m_repulse = 0.0f;
        m_slowcountdown = 0.0f;
        m_flashcountdown = 0.0f;

        // Rotating 90 degrees about y points local forward (+z) along world +x. Subclasses advance
        // with Translate on z and test progress on position.x.
        transform.eulerAngles = new Vector3(0.0f, 90.0f, 0.0f);
    }

    protected virtual void Start()
    {
        // With SpawnPoint.None the position set in the scene or by the creator is kept and Spawner
        // stays null.
        if (m_SpawnPoint != SpawnPoint.None)
        {
            m_Spawner = UnitSpawner.GetSpawner(m_SpawnPoint);
            if (m_AutoSpawnPosition)
            {
                transform.position = Spawner.GetPosition();
            }
            else
            {
                // Explicit position along the spawner. Alien_Aircraft sets it per paratrooper as
                // dropIndex / (m_NumDrop - 1), a fraction from 0 to 1.
                transform.position = Spawner.GetPosition(m_SpawnPosition);
            }
        }
    }

    // PRIVATE METHODS
    private void HitHandler(Damageable damageable, int damage)
    {
        if (OnHit != null)
            OnHit(this, damage);
        Flash();
    }

    private void DieHandler(Damageable damageable)
    {
        // The combo result is read once and shared by the combo display and the score.
        bool combo = Damageable.IsGoodCombo();
        Combo.Instance.Set(combo);
        if(Scorable != null)  Scorable.Scores(combo);
        if (OnDie != null)
        {
            OnDie(this);
        }
        if(audio != null)  audio.Play();
        Explode();
        MissionCounters.on_unit_die(this, Membership.Team, Membership.Color);
        Achievements.unit_killed(this);
        // While waves are not paused, deaths right of x 0 count as late. The rest, x 0 included,
        // count as early.
        if(WaveManager.Instance.IsPause == false)
        {
            if(transform.position.x > 0)
                WaveManager.Instance.m_numLateDeads += 1;
            else
                WaveManager.Instance.m_numEarlyDeads += 1;
        }
    }

    void OnDestroy()
    {
        if (OnUnitDestroy != null)
        {
            OnUnitDestroy(this);
        }
    }

    private void Explode()
    {
        Explosion explosion = Explosion.Create(gameObject, m_Membership.Team);

        // The unit is not removed here. It stays until the explosion reaches its masking point.
        explosion.OnMaskingExplosion += HandleExOnMaskingExplosion;
    }

    void HandleExOnMaskingExplosion (Explosion sender)
    {
        // The Unity null test skips a unit already destroyed before the explosion masks it.
        if(this)
        {
            if (m_Damageable)
            {
                m_Damageable.OnHit -= HitHandler;
                m_Damageable.OnDie -= DieHandler;
            }
            // Both the Damageable and the explosion subscriptions are dropped before the unit is
            // handed to the cache.
            sender.OnMaskingExplosion -= HandleExOnMaskingExplosion;
            Cache.Kill(this);
        }
    }

    public void Flash()
    {
        Sprite.m_MatRef.color = Color.white;
        // LateUpdate counts this down on Time.deltaTime and sets the material back to gray after
        // 0.1 seconds.
        m_flashcountdown = 0.1f;
    }

    public void Slow(float time)
    {
        // A new slow replaces any time left rather than adding to it.
        m_slowcountdown = time;
        f_slowed = true;
    }

    public void Repulse(float intensity)
    {
        // Pushes stack, because each call adds to the pending intensity.
        m_repulse += intensity;
    }


    void LateUpdate()
    {
        // Units at zero health or below stop accepting hits.
        Damageable.m_CanBeHit = Damageable.m_Health > 0;

        if(m_repulse > 0)
        {
            Vector3 pos = transform.position;
            // Repulsion moves the unit toward -x and then loses the fraction DeltaTime of itself
            // each frame. At intensity 2 with DeltaTime 0.1, the unit moves 0.2 left and the
            // intensity drops to 1.8. While slowed, DeltaTime is zero and the push is frozen.
            pos.x -= m_repulse * DeltaTime;
            transform.position = pos;
            m_repulse -= m_repulse * DeltaTime;
            if(m_repulse < 0.01f)
            {
                // Below 0.01 the remainder is dropped so the decay ends.
                m_repulse = 0.0f;
            }
        }

        if(f_slowed)
        {
            // The slow runs down on Time.deltaTime, not on the team clock, because that clock
            // reads zero while slowed.
            m_slowcountdown -= Time.deltaTime;
            if(m_slowcountdown <= 0)
            {
                m_slowcountdown = 0.0f;
                f_slowed = false;
            }
        }

        if(m_flashcountdown != 0)
        {
            m_flashcountdown -= Time.deltaTime;
            if(m_flashcountdown < 0.0f)
            {
                Sprite.m_MatRef.color = Color.gray;
                m_flashcountdown = 0.0f;
            }
        }
    }
}
