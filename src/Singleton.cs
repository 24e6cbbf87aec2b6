/*
 * Gives a MonoBehaviour type one instance that can be reached from anywhere. Awake registers the
 * component in SingletonPtr<T>, which holds it through a WeakReference. Instance and
 * InstanceIfExists read that reference back; when it is empty or its object was destroyed, they
 * search the scene with FindObjectOfType and cache what they find. Only Instance logs an error
 * when nothing is found.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance
    {
        get { return SingletonPtr<T>.GetInstance(); }
    }
    public static T InstanceIfExists
    {
        get { return SingletonPtr<T>.GetInstanceIfExists(); }
    }

    protected virtual void Awake()
    {
        SingletonPtr<T>.Awake(this);
    }
}

public struct SingletonPtr<T> where T : MonoBehaviour
{
    /// <summary>
    /// Static, so each closed type SingletonPtr&lt;T&gt; keeps its own reference.
    /// </summary>
    static System.WeakReference m_instance = null;

    public static T GetInstance()
    {
        T instance = null;
        if (m_instance != null)
            instance = m_instance.Target as T;

        if (instance == null)
            instance = FindInstance(false);

        return instance;
    }

    public static T GetInstanceIfExists()
    {
        T instance = null;
        if (m_instance != null)
            instance = m_instance.Target as T;

        if (instance == null)
            instance = FindInstance(true);

        return instance;
    }

    public static void Awake(MonoBehaviour owner)
    {
        // The UnityEngine.Object test skips an object that was destroyed but not yet collected,
        // which compares equal to null. Only a live, different owner triggers the warning, and the
        // new owner replaces the old one either way.
        if (m_instance != null
            && m_instance.Target != null
            && !(m_instance.Target is Object && (m_instance.Target as Object) == null)
            && (MonoBehaviour)m_instance.Target != owner)
        {
            Debug.LogWarning("Singleton is created but it already exists (" + owner + ")");
        }
        m_instance = new System.WeakReference(owner);
    }

    static T FindInstance(bool isOptional)
    {
        T instance = Object.FindObjectOfType(typeof(T)) as T;
        if (instance != null)
        {
            m_instance = new System.WeakReference(instance);
        }
        else if (!isOptional)
        {
            Debug.LogError("Singleton " + typeof(T) + " is not instantiated ");
        }
        return instance;
    }
}
