/*
 * Fires one munition for each Launch call, from the launcher's own position. The instance comes
 * from Cache and is put on the layer for the launcher's team. It takes the launcher's team, colour
 * and scale and is turned as m_Orientation says. A pooled instance is sent Start again so it
 * resets, and the launcher's audio plays if it has one. Only the target-point overload passes the
 * munition category on, to Bullet and Laser munitions; subclasses override both overloads.
 */
using UnityEngine;

public class BulletLauncher : MonoBehaviour
{
    public enum Orientation
    {
        None,
        AlignWithLauncher,
        LookAtTarget
    }

    public Munition m_Munition;
    public Orientation m_Orientation;
    /// <summary>
    /// Applied as the local scale of every launched munition, replacing any scale a reused instance
    /// still had.
    /// </summary>
    public Vector3 m_MunitionScale = new Vector3(1.0f, 1.0f, 1.0f);
    protected TeamMember m_Membership;
    /// <summary>
    /// Set by Base.set_basic_weapon from the account; only the Vector3 overload passes it to the
    /// munition.
    /// </summary>
    protected MunitionCategory m_munitionCategory;
    public TeamMember Membership
    {
        get { return m_Membership; }
        set { m_Membership = value; }
    }

    public MunitionCategory Category
    {
        get { return m_munitionCategory; }
        set { m_munitionCategory = value; }
    }

    public void Launch()
    {
        // The cast selects the Targettable overload, so a launch with no argument fires without
        // assigning a target.
        Launch((Targettable)null);
    }


    public virtual void Launch(Targettable targettable)
    {
        if (m_Munition != null)
        {
            Munition munition;
            // True when the cache reused a pooled instance, which gets Start sent again below to
            // reset it.
            bool reused = Cache.Instance(m_Munition, out munition);

            // The layer name comes from the lower-cased team name; for example, team Human gives
            // "munition human".
            munition.gameObject.layer = LayerMask.NameToLayer("munition " + Membership.Team.ToString().ToLowerInvariant());
            munition.Membership.Team = Membership.Team;
            munition.Membership.Color = Membership.Color;

            Transform emittor = transform;
            Transform form = munition.transform;
            form.localScale = m_MunitionScale;
            form.position = emittor.position;

            // With no target passed, the munition keeps whatever Targettable it already had.
            if (targettable != null)
            {
                munition.Targettable = targettable;
            }

            switch (m_Orientation)
            {
                case Orientation.AlignWithLauncher:
                    form.rotation = emittor.rotation;
                    break;

                case Orientation.LookAtTarget:
                    // Uses the munition's own Target property, not a point passed in.
                    form.LookAt(munition.Target);
                    break;
            }

            // Start is sent after position, team, colour and target are set, so the reset code
            // sees the new values.
            if (reused)
            {
                munition.transform.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
            }

            if (audio)
            {
                audio.Play();
            }
        }
        else
        { }
    }

    public virtual void Launch(Vector3 target)
    {
        if (m_Munition != null)
        {
            Munition munition;
            bool reused = Cache.Instance(m_Munition, out munition);
            if (munition is Bullet)
                (munition as Bullet).Category = m_munitionCategory;
            if (munition is Laser)
                (munition as Laser).Category = m_munitionCategory;
            // The target and category are set before Start is sent again, so a reused munition
            // resets toward the new point.
            munition.Target = target;
            munition.gameObject.layer = LayerMask.NameToLayer("munition " + Membership.Team.ToString().ToLowerInvariant());
            munition.Membership.Team = Membership.Team;
            munition.Membership.Color = Membership.Color;

            Transform emittor = transform;
            Transform form = munition.transform;
            form.localScale = m_MunitionScale;
            form.position = emittor.position;

            switch (m_Orientation)
            {
                case Orientation.AlignWithLauncher:
                    form.rotation = emittor.rotation;
                    break;

                case Orientation.LookAtTarget:
                    form.LookAt(target);
                    break;
            }

            if (reused)
            {
                munition.transform.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
            }

            if (audio)
            {
                audio.Play();
            }
        }
    }
}
