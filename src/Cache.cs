/*
 * Keeps a pool of deactivated GameObjects, one stack per runtime component type, so units can be
 * reused instead of destroyed and recreated. Kill deactivates an object and pushes it. Instance
 * pops and reactivates one of the same type, or instantiates a new copy when the stack is empty.
 * Its return value tells the caller which happened. Clear destroys every pooled object, while
 * ForgetAll only drops the references.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public static class Cache {
	
	/// <summary>
	/// Keyed by the runtime type of the component passed to Kill, not by T. The stacks are LIFO, so
	/// the most recently killed object is reused first.
	/// </summary>
	static private Dictionary<Type, Stack<GameObject>> m_dico = new Dictionary<System.Type, Stack<GameObject>>();
	
	static public void Clear() {
		foreach (KeyValuePair<Type,Stack<GameObject>> pair in m_dico) {
			foreach (GameObject go in pair.Value) {
				UnityEngine.Object.Destroy(go);
			}
		}
		m_dico.Clear();
	}
	
	static public void ForgetAll() {
		m_dico.Clear();
	}
	
	static public bool Instance<T>(T obj, out T ret) where T : MonoBehaviour {
		Type t = obj.GetType();
	
		if (m_dico.ContainsKey(t)) {
			while(m_dico[t].Count > 0) {
				GameObject go = m_dico[t].Pop();
				// Pooled objects destroyed elsewhere compare false under Unity's null check. They
				// are dropped and the next one is tried.
				if (!go)
					continue;

				go.SetActiveRecursively(true);
				go.transform.position = new Vector3(0,-5,0);
				// Unity does not rerun Awake when an object is reactivated, so it is sent by
				// message to redo setup on the reused object.
				go.SendMessage("Awake",SendMessageOptions.DontRequireReceiver);
				ret = go.GetComponent<T>();
				return true;
			}
		}
		
		GameObject created = (GameObject)MonoBehaviour.Instantiate(obj.gameObject);
		ret = created.GetComponent<T>();
		// False means a fresh instance, for which Unity calls Start itself; callers resend Start
		// only when true is returned.
		return false;
	}
	
	static public void Kill<T>(T b) where T : MonoBehaviour {
		// An already inactive object is ignored, so the same object cannot be pushed twice.
		if (!b.gameObject.active)
			return;

		// The object is not really destroyed, so OnDestroy is sent by hand to run its teardown
		// code.
		b.gameObject.SendMessage("OnDestroy",SendMessageOptions.DontRequireReceiver);	
		b.StopAllCoroutines();
		b.gameObject.SetActiveRecursively(false);

		Type t = b.GetType();
		if (!m_dico.ContainsKey(t)) {
			m_dico.Add(t, new Stack<GameObject>());
		}
		m_dico[t].Push(b.gameObject);
	}
}
