/*
 * Batches small local translations and applies them to the Transform only once their total passes
 * MinDistance, so tiny per-frame moves land in larger steps. Setting a position, or moving the
 * object by other means, discards the pending amount.
 */
using UnityEngine;

public class Transformable : MonoBehaviour {
    protected Transform m_Transform;
    /// <summary>
    /// Square of m_MinDistance, compared with sqrMagnitude to avoid a square root.
    /// </summary>
    private float m_CacheMagnitude;

    protected Vector3 m_LocalTranslation;
    private Vector3 m_CacheLocalPosition;

    protected float m_MinDistance = 0.1f;

    public Transform Transform {
        get { return m_Transform; }
    }

    public float MinDistance {
        get { return m_MinDistance; }
        set {
            m_MinDistance = value;
            m_CacheMagnitude = value * value;

            // Lowering the threshold can apply the pending translation at once.
            UpdateTransform();
        }
    }

    public Vector3 Position {
        get {
            return Transform.position;
        }
        set {
            Transform.position = value;
            m_CacheLocalPosition = Transform.localPosition;
            Reset();
        }
    }

    public Vector3 LocalPosition {
        get {
            return Transform.localPosition + m_LocalTranslation;
        }
        set {   // preferable
            m_CacheLocalPosition.x = value.x;
            m_CacheLocalPosition.y = value.y;
            m_CacheLocalPosition.z = value.z;

            Transform.localPosition = m_CacheLocalPosition;

            Reset();
        }
    }

    /// <summary>
    /// Applies the pending translation whatever its size.
    /// </summary>
    public void Flush() {
        Transform.Translate(m_LocalTranslation);
        Reset();
    }

    private void Awake() {
        m_Transform = transform;
        m_CacheMagnitude = m_MinDistance * m_MinDistance;
    }

    public void Translate(float x, float y, float z) {
        // A changed local position means the object moved since the cache was taken, so the
        // pending total restarts from this delta. With MinDistance 0.1, three moves of 0.05 total
        // 0.15, whose square 0.0225 exceeds 0.01, so the third call applies them.
        if(!Transform.localPosition.Equals(m_CacheLocalPosition)) {
            m_CacheLocalPosition = Transform.localPosition;
            m_LocalTranslation.x = x;
            m_LocalTranslation.y = y;
            m_LocalTranslation.z = z;
        } else {
            m_LocalTranslation.x += x;
            m_LocalTranslation.y += y;
            m_LocalTranslation.z += z;
        }

        UpdateTransform();
    }

    public void Reset() {
        m_LocalTranslation.x = 0f;
        m_LocalTranslation.y = 0f;
        m_LocalTranslation.z = 0f;
    }

    private void UpdateTransform() {
        if(m_LocalTranslation.sqrMagnitude > m_CacheMagnitude) {
            // Translate works along local axes here.
            Transform.Translate(m_LocalTranslation);
            Reset();
        }
    }
}
