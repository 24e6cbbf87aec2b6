/*
 * Relays the engine's OnBecameInvisible message for this renderer to OnInvisible subscribers,
 * passing itself as sender.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class InvisibleDispatcher : MonoBehaviour
{
	//
	// Handling

	public delegate void OnInvisibleDelegate(InvisibleDispatcher sender);
	public event OnInvisibleDelegate OnInvisible;

	//
	// Messages

	void OnBecameInvisible()
	{
		if (OnInvisible != null)
		{
			OnInvisible(this);
		}
	}
}
