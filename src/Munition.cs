/*
 * Munition is a projectile component that holds an aim point, sorts trigger hits into friend,
 * enemy or ground impacts, and removes itself once it drifts past the horizontal bounds. Awake
 * looks up the TeamMember, a child Sprite and a SpriteLibrary, and clears the aim state. Setting
 * Targettable computes m_Target only once, so m_FollowTarget and m_CenterTarget must already hold
 * their final values. The Target getter then adds the target's current position when following.
 * Subclasses supply behaviour through the impact hooks and Damage.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(TeamMember))]
public class Munition : MonoBehaviour
{
    private Sprite m_Sprite = null;
    private SpriteLibrary m_Library = null;
    private TeamMember m_Membership = null;
    public bool m_FollowTarget = false;
    public bool m_CenterTarget = false;
    public int m_Damage = 0;

    protected Targettable m_Targettable = null;
    /// <summary>
    /// Holds a world position, or an offset from the target's transform when m_FollowTarget is set
    /// and a Targettable is present.
    /// </summary>
    protected Vector3 m_Target = Vector3.zero;

    public TeamMember Membership 
    {
        get 
        {
            return m_Membership;
        }

    } // Membership

    public Sprite Sprite
    {
        get
        {
            return m_Sprite;
        }

    } // Sprite

    public SpriteLibrary Library
    {
        get
        {
            return m_Library;
        }

    } // Library

    public Targettable Targettable
    {
        get 
        {
            return m_Targettable;
        }
        set 
        {
            m_Targettable = value;
            // Assigning null leaves m_Target at its previous value.
            if (m_Targettable)
            {
                // we have a target, so determine where it is
                if (m_FollowTarget)
                {
                    // use relative position
                    m_Target = m_Targettable.GetLocalTarget(!m_CenterTarget);
                }
                else
                {
                    // use absolute position
                    m_Target = m_Targettable.GetTarget(!m_CenterTarget);
                }
            }

        }

    } // Targettable

    public Vector3 Target
    {
        get 
        {
            // Example: an offset of (0,1,0) with the target at (2,0,0) yields (2,1,0), so the aim
            // point tracks a moving target.
            if ((m_FollowTarget) &&
                (m_Targettable != null))
            {
                // use relative position
                return m_Targettable.transform.position + m_Target;
            }

            // follow data position
            return m_Target;
        }

        set
        {
            // Setting a point drops the target, so the getter returns this value unchanged.
            m_Targettable = null;
            m_Target = value;
        }

    } // Target

    public virtual int Damage
    {
        get
        {
            return m_Damage;
        }

        set
        {
            m_Damage = value;
        }

    } // Damage

	protected virtual void Awake() 
    {
        if (m_Membership == null)
        {
            m_Membership = GetComponent<TeamMember>();
        }

        if (m_Sprite == null)
        {
            m_Sprite = transform.GetComponentInChildren<Sprite>();
        }

        if (m_Library == null)
        {
            m_Library = GetComponent<SpriteLibrary>();
        }

        if ((rigidbody) && (!rigidbody.isKinematic))
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
        }

        m_Targettable = null;
        m_Target = Vector3.zero;
	
	} // Awake()

    void OnTriggerEnter(Collider collider)
    {
        // handle targeted impacts
        string layername = LayerMask.LayerToName(collider.gameObject.layer);
        // Only layers named with "base " or "unit " count as targeted. If the name contains this
        // munition's team name in lower case, the hit is a friend, otherwise an enemy. The return
        // skips the ground check.
        if ((layername.Contains("base ")) ||
            (layername.Contains("unit ")))
        {
            if (layername.Contains(Membership.Team.ToString().ToLowerInvariant()))
            {
                OnFriendImpact(collider);
            }
            else
            {
                OnEnemyImpact(collider);
            }

            return;

        } //  handle targeted impacts
        
        // Colliders that are neither targeted layers nor tagged "ground" are ignored.
        if (collider.tag == "ground")
        {
            OnGroundImpact(collider);

            return;

        } // handle ground impacts

    } // OnTriggerEnter()

    /// <summary>
    /// The impact hooks are empty here and take effect only when a subclass overrides them.
    /// </summary>
    protected virtual void OnGroundImpact(Collider collider)
    {

    } // OnGroundImpact()

    protected virtual void OnEnemyImpact(Collider collider)
    {

    } // OnEnemyImpact()

    protected virtual void OnFriendImpact(Collider collider)
    {

    } // OnFriendImpact()

    protected virtual void OnDrawGizmos()
    {
        Vector3 target = Target;

        DisplayCenter.Draw(target, Color.red, 0.1f);
        Debug.DrawLine(transform.position, target, Color.red);

    } // OnDrawGizmos()

    protected virtual void Update()
    {
        // check for out of bounds

        Vector3 position = transform.position;
        // Only x is bounded. A munition leaving the range from -6.4 to 6.4 is reported to
        // MissionCounters before Cache.Kill.
        if ((position.x < -6.4) ||
            (position.x > 6.4))
        {
            MissionCounters.on_munition_away(this);

            Cache.Kill(this);
        }

    } // Update()

} // class Munition
