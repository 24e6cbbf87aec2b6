/*
 * Fires a continuous beam. Each Launch keeps the beam's renderer, collider and audio on for
 * another 0.1 seconds and, when given a point, stretches the beam to reach it. Update counts the
 * time down and switches all three off at zero. hit pushes a damageable collider a little toward
 * the launcher and damages it.
 */
using UnityEngine;

public class BeamLauncher : BulletLauncher
{
    public int m_Damage = 10;
    BeamSizer m_beam;
    float m_countdown;
    Renderer m_renderer;
    Collider m_collider;

    void Start()
    {
        m_beam = (GetComponentInChildren(typeof(BeamSizer)) as BeamSizer);

        Sprite s = (GetComponentInChildren(typeof(Sprite)) as Sprite);
        SpriteLibrary l = (GetComponent(typeof(SpriteLibrary)) as SpriteLibrary);
        s.SpriteSheet = l.GetSpriteSheet("beam");

        m_renderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
        m_collider = GetComponentInChildren(typeof(Collider)) as Collider;

        // A tiny positive countdown makes the first Update run the switch-off branch, so audio
        // starts out stopped.
        m_countdown = 0.0001f;
        m_renderer.enabled = false;
        m_collider.enabled = false;
    }

    void Update()
    {
        if (m_countdown > 0f)
        {
            m_countdown = Mathf.Max(0f, m_countdown - Timer.get_deltatime(Team.None));
            if (m_countdown == 0f)
            {
                m_renderer.enabled = false;
                m_collider.enabled = false;
                audio.Stop();
            }
        }
    }

    void wakeup()
    {
        m_countdown = 0.1f;
        m_renderer.enabled = true;
        // The guards stop repeated launches from restarting the sound or toggling a collider that
        // is already on.
        if (!m_collider.enabled) m_collider.enabled = true;
        if (!audio.isPlaying) audio.Play();
    }

    public override void Launch(Targettable targettable)
    {
        // Without a target the beam keeps its length, as a munition keeps its target.
        if (targettable != null) Launch(targettable.transform.position); else wakeup();
    }

    public override void Launch(Vector3 target)
    {
        wakeup();
        m_beam.Length = Vector3.Distance(m_beam.transform.position, target);
    }

    public void hit(Collider other)
    {
        Damageable d = other.GetComponent<Damageable>();
        if (d != null)
        {
            // Knockback of 0.1 units toward the launcher, flattened to the xy plane so the target
            // keeps its depth.
            Vector3 v = 0.1f * (this.transform.position - other.transform.position).normalized;
            v.z = 0;
            other.transform.Translate(v, Space.World);
            d.Hit(m_Damage, Damageable.HitSource.special_weapon);
        }
    }
}
