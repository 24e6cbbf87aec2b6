using UnityEngine;

/// <summary>
/// Weak reference to an engine object, as SingletonPtr keeps its instance: a static holding it does
/// not keep a destroyed object alive. A value never assigned reads as null.
/// </summary>
public struct Weak<T> where T : Object
{
    System.WeakReference m_ref;

    public T Target
    {
        get { return m_ref != null ? m_ref.Target as T : null; }
    }

    public static implicit operator Weak<T>(T target)
    {
        Weak<T> weak;
        weak.m_ref = new System.WeakReference(target);
        return weak;
    }

    public static implicit operator T(Weak<T> weak)
    {
        return weak.Target;
    }

    /// <summary>
    /// Unity's overloaded == makes a destroyed object equal null, so the test is false once the
    /// object is gone or destroyed.
    /// </summary>
    public static implicit operator bool(Weak<T> weak)
    {
        return weak.Target != null;
    }
}
