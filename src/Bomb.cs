using UnityEngine;

/// <summary>
/// Dropped by the bombers and the raid: falls, hits the enemy it meets with its damage and
/// explodes on any impact, then goes back to the cache.
/// </summary>
public class Bomb : Munition
{
    public float m_Speed = 2.0f;

    protected override void Update()
    {
        // falls straight down
        transform.position += new Vector3(0.0f, -m_Speed * Timer.get_deltatime(Membership.Team), 0.0f);

        base.Update();

    } // Update()

    protected override void OnEnemyImpact(Collider collider)
    {
        Damageable damageable = collider.GetComponent<Damageable>();
        if (damageable != null)
        {
            damageable.Hit(Damage, Membership.Color);
        }

        Explode();

    } // OnEnemyImpact()

    protected override void OnFriendImpact(Collider collider)
    {
        Explode();

    } // OnFriendImpact()

    protected override void OnGroundImpact(Collider collider)
    {
        Explode();

    } // OnGroundImpact()

    private void Explode()
    {
        Explosion.Create(gameObject, Membership.Team);
        Cache.Kill(this);

    } // Explode()

} // class Bomb
