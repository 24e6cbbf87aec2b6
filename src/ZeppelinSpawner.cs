/*
 * Instantiates m_PrefabZeppelin at this object's position and rotation, with a new random gap of
 * m_PeriodMin to m_PeriodMax seconds before each spawn.
 */
using UnityEngine;
using System.Collections;

public class ZeppelinSpawner : MonoBehaviour 
{
	public GameObject m_PrefabZeppelin;
	
	public float m_PeriodMin=25.0f;
	
	public float m_PeriodMax=35.0f;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(RunningState());
	}
	
	void lance_zeppelin()
	{
		Instantiate(m_PrefabZeppelin, transform.position, transform.rotation);
	}
	
	IEnumerator RunningState()
	{
		float spawnTime = Time.time + Random.Range (m_PeriodMin, m_PeriodMax);
		
		while (true)
		{
			if (Time.time >= spawnTime)
			{
				// Adding to spawnTime rather than to Time.time measures each gap from the
				// scheduled time.
				spawnTime += Random.Range (m_PeriodMin, m_PeriodMax);
				
				lance_zeppelin();
			}
			
			yield return new WaitForSeconds(spawnTime-Time.time);
		}
	}	
}
