/*
 * Shows how far a sliding panel has been scrolled inside its clipper by moving a bullet, the first
 * child, across this object's UIArea. Update turns the panel's offset into a 0 to 1 ratio per
 * axis, and SliderPos places the bullet in proportion within the area's free space.
 */
using System.Security.Cryptography;
using UnityEngine;

[ExecuteInEditMode]
public class UIIndicator : MonoBehaviour
{
    private UIArea m_area;
    private UIBaseItem m_bullet;

    public UIClippedArea m_Clipper;
    public UISlidingPanel m_Slider;

    private Vector2 m_ratio = new Vector2(0, 0);

    public Vector2 SliderPos
    {
        get { return m_ratio; }
        set
        {
            if (Vector2.Distance(m_ratio, value) > float.MinValue)
            {
                m_ratio = value;
                // Example: area width 200, bullet width 20, ratio 0.5 gives x = 180 × 0.5 = 90.
                // Ratios outside 0 to 1 are clamped.
                m_bullet.m_localCoord.x = (m_area.m_w - m_bullet.LocalSize.x) * Mathf.Clamp01(m_ratio.x);
                m_bullet.m_localCoord.y = (m_area.m_h - m_bullet.LocalSize.y) * Mathf.Clamp01(m_ratio.y);
                m_bullet.DirtyCoord = true;
            }
        }
    }

    void Awake()
    {
        // Requires a UIArea on this object and a UIBaseItem on its first child.
        m_area = GetComponent<UIArea>();
        // 1st child is bullet
        m_bullet = m_area.transform.GetChild(0).GetComponent<UIBaseItem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Clipper != null)
        {
            try
            {
                // The scroll range is the part of the panel wider than the clipper. Example: a
                // 600-wide panel in a 200-wide clipper at x -100 gives 100 / 400 = 0.25, and a
                // panel that fits gives 0.
                float maxX = Mathf.Max(0.0f, m_Slider.m_w - m_Clipper.m_w);
                float maxY = Mathf.Max(0.0f, m_Slider.m_h - m_Clipper.m_h);
                float nowX = maxX > 0 ? (-m_Slider.m_localCoord.x) / maxX : 0;
                float nowY = maxY > 0 ? (-m_Slider.m_localCoord.y) / maxY : 0;
                SliderPos = new Vector2(nowX, nowY);
            }
            catch (System.Exception e) { Debug.LogError(e); }
        }
    }
}
