using UnityEngine;

/// <summary>
/// Dropped by a zeppelin over its own base: falls, and gives its weapon to the base it meets; lost
/// on the ground.
/// </summary>
public class Bonus : Munition
{
    public float m_Speed = 1.0f;

    /// <summary>
    /// Prefab given to the base; its lifetime brings the basic weapon back.
    /// </summary>
    public Weapon m_Weapon;

    protected override void Update()
    {
        // falls straight down
        transform.position += new Vector3(0.0f, -m_Speed * Timer.get_deltatime(Membership.Team), 0.0f);

        base.Update();

    } // Update()

    protected override void OnFriendImpact(Collider collider)
    {
        Base.Instance.Weapon = m_Weapon;
        MissionCounters.on_receive_weapon();

        Cache.Kill(this);

    } // OnFriendImpact()

    protected override void OnGroundImpact(Collider collider)
    {
        Cache.Kill(this);

    } // OnGroundImpact()

} // class Bonus
