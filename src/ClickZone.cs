/*
 * Turns left-mouse input into click and target events, limited to a rectangle in world space. Each
 * LateUpdate converts the cursor to world space with the main camera. While the button is held
 * inside m_TargetZone, it records the target and raises OnTargetChange when the target moves.
 * OnMouseDown and OnMouseUp fire on each change of the held-inside state. When the UI used the
 * input this frame, a held click is released and the flag is cleared.
 */
using UnityEngine;

public class ClickZone : MonoBehaviour
{
    static Weak<ClickZone> s_instance;
    public Rect m_TargetZone;

    protected Vector3 m_Target = Vector3.zero;
    protected bool m_Click;

    public delegate void MouseDownDelegate(ClickZone sender);
    public delegate void MouseUpDelegate(ClickZone sender);
    public delegate void TargetChangeDelegate(ClickZone sender, Vector3 target);

    public event TargetChangeDelegate OnTargetChange;
    public event MouseDownDelegate OnMouseDown; // left mouse button pushed in the click zone
    public event MouseUpDelegate OnMouseUp; // left mouse button released or cursor moved outside the click zone

    public bool Click	{ get { return m_Click; } }
    public Vector3 Target { get { return m_Target; } }
    public static ClickZone Instance { get { return s_instance.Target; } }

    void OnDisable()
    {
        // Disabling the zone during a click, as Base does on death, sends the release so listeners
        // don't keep a held button.
        if (m_Click)
        {
            if (OnMouseUp != null)
            {
                OnMouseUp(this);
            }
            m_Click = false;
        }
    }

    void Awake()
    {
        s_instance = this;
    }
    void LateUpdate()
    {
        if (UI.f_using_input)
        {
            if (m_Click)
            {
                if (OnMouseUp != null)
                {
                    OnMouseUp(this);
                }
                m_Click = false;
            }
            // Clearing the flag here means it lasts one frame only; the UI must set it again each
            // frame it uses the mouse.
            UI.f_using_input = false;
        }
        else
        {
            bool b = Input.GetMouseButton(0);
            if (b)
            {
                Vector2 screenPosition = Input.mousePosition;
                Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);

                // check if in zone
                b = (worldPosition.x >= m_TargetZone.xMin && worldPosition.x <= m_TargetZone.xMax
                     && worldPosition.y >= m_TargetZone.yMin && worldPosition.y <= m_TargetZone.yMax);

                // target change
                if (b)
                {
                    // Only x and y come from the cursor. z is replaced by the zone's own, so
                    // targets lie in its plane and the change test ignores camera depth.
                    worldPosition.z = transform.position.z;
                    if (m_Target != worldPosition)
                    {
                        m_Target = worldPosition;
                        if (OnTargetChange != null)
                        {
                            OnTargetChange(this, m_Target);
                        }
                    }
                }
            }

            // Moving out of the zone with the button held makes b false, so it counts as a
            // release.
            if (b != m_Click)
            {
                m_Click = b;
                if (m_Click)
                {
                    if (OnMouseDown != null)
                    {
                        OnMouseDown(this);
                    }
                }
                else if (OnMouseUp != null)
                {
                    OnMouseUp(this);
                }
            }
        }

    }
}
