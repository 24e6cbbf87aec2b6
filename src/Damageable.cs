/*
 * Tracks a health pool and raises events on hit, heal, death and respawn. Each accepted hit is
 * clamped to the health left and logged with its source. Reaching zero calls Die. The log feeds
 * IsGoodCombo and is cleared in Start and Respawn. Hit, Heal and Die test only the private dead
 * flag, while Dead also needs m_CanBeHit to have been cleared by a listener.
 */
using UnityEngine;
using System.Collections.Generic;

public class Damageable : MonoBehaviour
{
    public enum HitSource
    {
        storm,
        special_weapon,
        ammo_red,
        ammo_green
    }
    public class HitData
    {
        public int m_damages;
        public HitSource m_source;
        public HitData(int damage, HitSource src)
        {
            m_damages = damage;
            m_source = src;
        }
    }
    public int m_MaxHealth;
    internal int m_Health;

    bool m_Dead;
    internal bool m_CanBeHit = true;

    /// <summary>
    /// One entry for each accepted hit since the last Start or Respawn, holding the clamped damage.
    /// </summary>
    List<HitData> m_hits = new List<HitData>();

    public delegate void DieDelegate(Damageable sender);
    public delegate void HealDelegate(Damageable sender, int bonus);
    public delegate void HitDelegate(Damageable sender, int damage);
    public delegate void RespawnDelegate(Damageable sender, int health);

    public event HitDelegate OnHit; // if bullet hit, meteorite hit, rock hit
    public event HealDelegate OnHeal; // if hp regen or cure from any factor
    public event DieDelegate OnDie; // if hp touch 0; automatically trigger regarding Hit damages
    public event RespawnDelegate OnRespawn; // respawn from outside or by game interaction

    void Awake()
    {
        m_Health = m_MaxHealth;
        m_Dead = false;
        m_CanBeHit = true;
    }
    void Start()
    {
        m_Health = m_MaxHealth;
        m_hits.Clear();
    }

    public bool Dead { get { return m_Dead && !m_CanBeHit; } }

    public bool IsGoodCombo()
    {
        // Needs a TeamMember on the same object. The coloured ammo check uses its current colour,
        // not its colour when the hit landed.
        TeamMember tm = GetComponent<TeamMember>();
        int total = 0;
        foreach (HitData hit in m_hits)
        {
            switch (hit.m_source)
            {
                case HitSource.storm:
                    break;
                case HitSource.special_weapon:
                    total += hit.m_damages;
                    break;
                case HitSource.ammo_green:
                    if (tm.Color == UnitColor.Green)
                        total += hit.m_damages;
                    break;
                case HitSource.ammo_red:
                    if (tm.Color == UnitColor.Red)
                        total += hit.m_damages;
                    break;
            }
        }
        // Special weapon damage always counts, coloured ammo counts only when it matches the
        // colour, and storm never counts. The result is true at 60% of max health; with max 50, a
        // total of 30 passes because 3000 >= 3000.
        return total * 100 >= m_MaxHealth * 60;
    }
    public void Hit(int damage, UnitColor color)
    {
        // Any colour other than Green or Red is logged as special-weapon damage.
        HitSource src = HitSource.special_weapon;
        if (color == UnitColor.Green)
            src = HitSource.ammo_green;
        if (color == UnitColor.Red)
            src = HitSource.ammo_red;
        Hit(damage, src);
    }

    public void Hit(int damage, HitSource src)
    {
        if (!m_Dead)
        {
            // Clamping keeps the logged damage equal to the health actually removed; with 5 health
            // left, a hit of 20 logs 5.
            damage = Mathf.Min(m_Health, damage);
            m_hits.Add(new HitData(damage, src));
            m_Health -= damage;

            if (OnHit != null)
            {
                OnHit(this, damage);
            }

            if (m_Health <= 0)
            {
                m_Health = 0;
                Die();
            }
        }
    }

    public void Heal(int bonus)
    {
        if (!m_Dead)
        {
            // The bonus is capped at the missing health, so at full health it becomes 0 and no
            // event fires.
            bonus = Mathf.Min(bonus, m_MaxHealth - m_Health);
            if (bonus != 0)
            {
                // A real heal allows hits again.
                m_CanBeHit = true;
                m_Health += bonus;
                if (OnHeal != null)
                {
                    OnHeal(this, bonus);
                }
            }
        }
    }

    public void Kill()
    {
        // Kill is logged as a storm hit, so it never counts toward IsGoodCombo.
        Hit(m_Health, HitSource.storm);
    }

    void Die()
    {
        if (!m_Dead)
        {
            m_Dead = true;

            if (OnDie != null)
            {
                OnDie(this);
            }
        }
    }

    public void Respawn()
    {
        // This does nothing unless the object is dead. Clearing the dead flag also makes Dead
        // false, whatever m_CanBeHit holds.
        if (m_Dead)
        {
            m_Dead = false;
            m_Health = m_MaxHealth;
            m_hits.Clear();
            if (OnRespawn != null)
            {
                OnRespawn(this, m_MaxHealth);
            }
        }
    }
}
