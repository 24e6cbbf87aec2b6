using UnityEngine;

/// <summary>
/// Heals its Damageable by m_HealPerSecond per second of its team's clock; zero leaves it as it is.
/// </summary>
[RequireComponent(typeof(Damageable))]
[RequireComponent(typeof(TeamMember))]
public class Regenerable : MonoBehaviour
{
    public float m_HealPerSecond = 0.0f;

    private Damageable m_Damageable;
    private TeamMember m_Membership;
    private float m_Pending;

    void Awake()
    {
        m_Damageable = GetComponent<Damageable>();
        m_Membership = GetComponent<TeamMember>();
        m_Pending = 0.0f;

    } // Awake()

    void Update()
    {
        // Fractions are kept until they make a whole health point.
        m_Pending += m_HealPerSecond * Timer.get_deltatime(m_Membership.Team);
        int bonus = Mathf.FloorToInt(m_Pending);
        if (bonus > 0)
        {
            m_Pending -= bonus;
            m_Damageable.Heal(bonus);
        }

    } // Update()

} // class Regenerable
