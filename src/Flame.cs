using UnityEngine;

/// <summary>
/// Flames of one frame of a FlameLauncher: its trigger box spans the live particles of its group,
/// it hits the enemies it meets with its damage and colour, and goes back to the cache once the
/// particles are dead.
/// </summary>
public class Flame : Munition
{
    public FlamePool m_Pool;
    public ColliderInfo m_Info;

    protected override void Update()
    {
        if (!m_Pool.update_collider(m_Info))
        {
            Cache.Kill(this);
            return;
        }
        transform.position = m_Info.bounds.center;
        ((BoxCollider)collider).size = m_Info.bounds.size;

    } // Update()

    protected override void OnEnemyImpact(Collider collider)
    {
        Damageable damageable = collider.GetComponent<Damageable>();
        if (damageable != null)
        {
            damageable.Hit(Damage, Membership.Color);
        }

    } // OnEnemyImpact()

} // class Flame
