/*
 * Gives a box in the object's local space from which random aim points are drawn, and exposes the
 * Damageable and TeamMember of whatever is targeted. The box starts at (m_X, m_Y, m_Z) and extends
 * by width, height and length along local x, y and z; GetTarget moves a local point into world
 * space by the object's rotation and position, and the editor draws the box edges in yellow.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Damageable))]
[RequireComponent(typeof(TeamMember))]
public class Targettable : MonoBehaviour {
    public float m_X;
    public float m_Y;
    public float m_Z;
    public float m_Width;
    public float m_Height;
    public float m_Length;

    protected Damageable m_Damageable;
    protected TeamMember m_Membership;

    public Damageable Damageable {
        get { return m_Damageable; }
    }

    public TeamMember Membership {
        get { return m_Membership; }
    }

    private void Awake() {
        m_Damageable = GetComponent<Damageable>();
        m_Membership = GetComponent<TeamMember>();
    }

    /// <summary>
    /// The no-argument overloads pick a random point.
    /// </summary>
    public Vector3 GetLocalTarget() { return GetLocalTarget(true); }
    public Vector3 GetLocalTarget(bool random) {
        if (!random) {
            // Without randomness the target is the object's origin, not the box centre.
            return Vector3.zero;
        }

        // m_X 1 with m_Width 2 gives x anywhere from 1 to 3.
        return new Vector3(
            UnityEngine.Random.Range(m_X, m_X + m_Width),
            UnityEngine.Random.Range(m_Y, m_Y + m_Height),
            UnityEngine.Random.Range(m_Z, m_Z + m_Length));
    }

    public Vector3 GetTarget() { return GetTarget(true); }
    public Vector3 GetTarget(bool random) {
        if (!random) {
            return transform.position;
        }

        // Scale is not applied, so the box is in unscaled local units.
        return transform.position + transform.rotation * GetLocalTarget(random);
    }

    private void OnDrawGizmos() {
        Vector3 vPosition = transform.position;
        Quaternion qRotation = transform.rotation;

        float left = m_X;
        float right = left + m_Width;
        float down = m_Y;
        float up = down + m_Height;
        float near = m_Z;
        float far = near + m_Length;
        
        // Corner names read n or f for near or far, e for the right side, and d or u for down or
        // up; the lines draw the near face, the far face, then the four joining edges.
        Vector3 nd = vPosition + qRotation * new Vector3(left, down, near);
        Vector3 ned = vPosition + qRotation * new Vector3(right, down, near);
        Vector3 neu = vPosition + qRotation * new Vector3(right, up, near);
        Vector3 nu = vPosition + qRotation * new Vector3(left, up, near);
        Vector3 fd = vPosition + qRotation * new Vector3(left, down, far);
        Vector3 fed = vPosition + qRotation * new Vector3(right, down, far);
        Vector3 feu = vPosition + qRotation * new Vector3(right, up, far);
        Vector3 fu = vPosition + qRotation * new Vector3(left, up, far);

        Color color = Color.yellow;
        Debug.DrawLine(nd, ned, color);
        Debug.DrawLine(ned, neu, color);
        Debug.DrawLine(neu, nu, color);
        Debug.DrawLine(nu, nd, color);
        Debug.DrawLine(fd, fed, color);
        Debug.DrawLine(fed, feu, color);
        Debug.DrawLine(feu, fu, color);
        Debug.DrawLine(fu, fd, color);
        Debug.DrawLine(nd, fd, color);
        Debug.DrawLine(ned, fed, color);
        Debug.DrawLine(neu, feu, color);
        Debug.DrawLine(nu, fu, color);
    }
}
