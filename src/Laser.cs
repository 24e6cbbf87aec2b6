using UnityEngine;

/// <summary>
/// Laser shot of a BulletLauncher: flies toward its target, hits the first enemy it meets with
/// its damage and colour, applies its ammunition category to a unit, then goes back to the cache.
/// </summary>
public class Laser : Munition
{
    public float m_Speed = 10.0f;
    public float m_SlowTime = 1.0f;
    public float m_Repulsion = 1.0f;
    public int m_ArmorFactor = 2;

    private MunitionCategory m_Category = MunitionCategory.Basic;
    private Vector3 m_Heading = Vector3.zero;

    public MunitionCategory Category
    {
        get
        {
            return m_Category;
        }
        set
        {
            m_Category = value;
        }

    } // Category

    protected override void Update()
    {
        float step = m_Speed * Timer.get_deltatime(Membership.Team);
        Vector3 toward = Target - transform.position;

        // Within a step of its target the laser keeps its heading and flies on past it.
        if (toward.magnitude > step)
        {
            m_Heading = toward.normalized;
        }
        transform.position += m_Heading * step;

        base.Update();

    } // Update()

    protected override void OnEnemyImpact(Collider collider)
    {
        Unit unit = collider.GetComponent<Unit>();

        // armor piercing: more damage on a unit
        int damage = Damage;
        if ((unit != null) && (m_Category == MunitionCategory.Armor))
        {
            damage *= m_ArmorFactor;
        }

        Damageable damageable = collider.GetComponent<Damageable>();
        if (damageable != null)
        {
            damageable.Hit(damage, Membership.Color);
        }

        Spark.Create(transform, Membership.Color);

        if (unit != null)
        {
            switch (m_Category)
            {
                case MunitionCategory.Slowing:
                    unit.Slow(m_SlowTime);
                    break;

                case MunitionCategory.Repulsiv:
                    unit.Repulse(m_Repulsion);
                    MissionCounters.on_munition_bounce(this);
                    break;
            }
        }

        MissionCounters.on_munition_die(this);
        Cache.Kill(this);

    } // OnEnemyImpact()

    protected override void OnGroundImpact(Collider collider)
    {
        MissionCounters.on_munition_die(this);
        Cache.Kill(this);

    } // OnGroundImpact()

} // class Laser
