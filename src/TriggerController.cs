using UnityEngine;

/// <summary>
/// Raises the trigger entries that the TriggerCollector of its child colliders pass up.
/// </summary>
public class TriggerController : MonoBehaviour
{
    public delegate void TriggerEnterCollectedDelegate(TriggerCollector collector, Collider collider);
    public event TriggerEnterCollectedDelegate OnTriggerEnterCollected;

    public void TriggerEnterCollected(TriggerCollector collector, Collider collider)
    {
        if (OnTriggerEnterCollected != null)
        {
            OnTriggerEnterCollected(collector, collider);
        }

    } // TriggerEnterCollected()

} // class TriggerController
