/*
 * Fires a flame as a stream of pooled particles. Each Launch keeps the launcher awake for another
 * 0.1 seconds. While awake, Update takes particles from the shared FlamePool at m_ShootPerSecond
 * and places each along the forward axis with a random sideways spread. It then heals the base by
 * the number emitted and wraps that frame's particles in one Flame munition, given by first index
 * and count. When the countdown ends, the audio stops and the launcher sleeps until the next
 * Launch.
 */
using UnityEngine;

public class FlameLauncher : BulletLauncher
{
    public float m_ShootPerSecond = 60f;
    public float flow_speed = 5f;
    public float flow_speed_variance = 0.25f;
    public float flow_pos_variance = 0.1f;

    float m_countdown;
    float m_SpriteTimeTrack;
    bool m_sleeping;
    FlamePool m_flamepool;

    void Start()
    {
        // A tiny countdown makes the first Update call sleep, so m_sleeping starts true and the
        // first wakeup clears the timer and starts the audio.
        m_countdown = 0.0001f;
        m_flamepool = UI.Item<FlamePool>("FlamePool");
    }

    void Update()
    {
        if (m_countdown > 0f)
        {
            // The awake window runs on the team's time, while emission below adds up Team.None
            // time.
            float deltaTime = Timer.get_deltatime(Membership.Team);
            m_countdown = Mathf.Max(0f, m_countdown - deltaTime);
            if (m_countdown == 0f)
            {
                sleep();
            }
            else
            {
                int first = -1;
                int count = 0;
                m_SpriteTimeTrack += Timer.get_deltatime(Team.None);
                float interval = 1f / m_ShootPerSecond;
                // With 60 per second the interval is 1/60; a 0.04 s frame emits two particles and
                // carries about 0.0067 s to the next frame.
                while (m_SpriteTimeTrack > interval)
                {
                    // When no particle slot is free, the slot is skipped but its time is still
                    // used up, so no backlog builds.
                    int index = m_flamepool.alloc_particle();
                    if (index >= 0)
                    {
                        // first keeps the first index handed out; oneshoot passes it with count,
                        // so the flame covers count particles starting at that index.
                        if (first < 0)
                            first = index;
                        count++;

                        Particule particle = m_flamepool[index];
                        // Spread lies in [-1, 1]. At plus or minus 1, forward speed falls to half
                        // of flow_speed, and sideways speed and offset are largest.
                        float spread = Random.Range(-1f, 1f);
                        // The time left over becomes lifetime, so earlier particles in the frame
                        // start further along their path, advanced by speed times lifetime.
                        float lifetime = m_SpriteTimeTrack;
                        Vector3 speed = transform.forward * (flow_speed - Mathf.Abs(spread) * flow_speed * 0.5f) + transform.up * spread * flow_speed_variance;
                        Vector4 position = transform.position + speed * lifetime + transform.up * spread * flow_pos_variance;
                        // Depth is random in [-1, 1], replacing the launcher's z.
                        position.z = Random.Range(-1f, 1f);
                        particle.forward = transform.forward;
                        particle.up = transform.up;
                        particle.pos = position;
                        particle.speed = speed;
                        particle.lifetime = lifetime;
                    }
                    m_SpriteTimeTrack -= interval;
                }
                // Heals the base by one point per particle emitted, so only while this launcher fires.
                Base.Instance.Damageable.Heal(count);
                oneshoot(first, count);
            }
        }
    }

    void sleep()
    {
        if (audio)
        {
            audio.Stop();
        }
        m_sleeping = true;
    }

    void wakeup()
    {
        if (m_sleeping)
        {
            // The timer resets only when waking from sleep, so a new burst does not emit time left
            // from the last one.
            m_SpriteTimeTrack = 0f;
            if (audio)
            {
                audio.Play();
            }
            m_sleeping = false;
        }
        m_countdown = 0.1f;
    }

    public override void Launch(Targettable targettable)
    {
        wakeup();
    }

    public override void Launch(Vector3 target)
    {
        wakeup();
    }

    void oneshoot(int first, int num)
    {
        // The particles emitted this frame make one flame munition, taken as BulletLauncher.Launch
        // takes its munition; a frame that emitted none makes none.
        if (num == 0)
            return;
        Flame flame;
        bool reused = Cache.Instance((Flame)m_Munition, out flame);
        flame.gameObject.layer = LayerMask.NameToLayer("munition " + Membership.Team.ToString().ToLowerInvariant());
        flame.Membership.Team = Membership.Team;
        flame.Membership.Color = Membership.Color;
        flame.m_Pool = m_flamepool;
        // Each flame gets a new ColliderInfo, so a reused instance holds only this frame's
        // particle range.
        flame.m_Info = new ColliderInfo();
        flame.m_Info.id_first_particle = first;
        flame.m_Info.num_particles = num;
        if (reused)
        {
            flame.transform.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
        }
    }
}
