using UnityEngine;

[AddComponentMenu("LandaRix/Camera/AutoRatio")]
public class AutoRatio : MonoBehaviour
{
    protected Camera m_Camera;
    [SerializeField]
    protected float m_Width = 6.405f;

    /// <summary>
    /// Get a reference to the camera
    /// </summary>
    public Camera Camera
    {
        get { return m_Camera; }
    }

    /// <summary>
    /// Get or set the width
    /// </summary>
    public float Width
    {
        get { return m_Width; }
        set
        {
            m_Width = value;
            UpdateRatio();
        }
    }
    /// <summary>
    /// Get a reference to the camera
    /// </summary>
    void Awake()
    {
        // Cached here so Start and the Width setter can use it.
        m_Camera = camera;
    }

    /// <summary>
    /// Initialize the camera
    /// </summary>
    void Start()
    {
        UpdateRatio();
    }

    /// <summary>
    /// Update the ratio
    /// </summary>
    public void UpdateRatio()
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;

        // orthographicSize is written vertical size
        Camera.orthographicSize = m_Width / screenRatio;

        // Update camera Y position
        Vector3 pos = transform.position;
        // Keeps the bottom edge of the view at world y = 0.
        pos.y = Camera.orthographicSize;
        transform.position = pos;
    }
}
