using UnityEngine;

/// <summary>
/// Put on a child collider: passes its trigger entries up to the TriggerController of its parents.
/// </summary>
public class TriggerCollector : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        // the nearest controller up the tree
        for (Transform t = transform; t != null; t = t.parent)
        {
            TriggerController controller = t.GetComponent<TriggerController>();
            if (controller != null)
            {
                controller.TriggerEnterCollected(this, collider);
                return;
            }
        }

    } // OnTriggerEnter()

} // class TriggerCollector
