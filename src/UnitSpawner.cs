/*
 * Registers each spawner under its SpawnPoint in a static map and hands out spawn positions spread
 * across a band of height m_Width centred on the spawner. Spawners add themselves in Start and
 * remove themselves in OnDestroy. GetSpawner falls back to a scene search when the map has no
 * entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSpawner : MonoBehaviour
{
	static private Vector3 m_To = new Vector3(15.0f, 0.0f, 0.0f);
	
	static private Dictionary<SpawnPoint, UnitSpawner> spawners = new Dictionary<SpawnPoint, UnitSpawner>();
	
	public SpawnPoint m_Point;
	
	public float m_Width;
	
	static public UnitSpawner GetSpawner(SpawnPoint spawnPoint)
	{		
		UnitSpawner spawner;
		spawners.TryGetValue(spawnPoint, out spawner);
		if (spawner==null)
		{
			foreach (UnitSpawner uspawner in FindObjectsOfType(typeof(UnitSpawner)))
			{
				if (uspawner.m_Point==spawnPoint)
				{
					spawner = uspawner;
					break;
				}
			}
		}

		return spawner;
	}
	
	void Start()
	{
		// Dictionary.Add throws if a second spawner registers the same SpawnPoint.
		spawners.Add(m_Point, this);
	}
	
	void OnDestroy()
	{
		spawners.Remove(m_Point);
	}
	
	public Vector3 GetPosition()
	{
		return GetPosition(Random.value);
	}
	
	public Vector3 GetPosition(float ratio)
	{
		// Ratio 0 gives offsets of -m_Width/2 in y and -0.1 in z, and ratio 1 gives +m_Width/2 and
		// +0.1; with m_Width 4 and ratio 0.25 the offsets are -1 and -0.05.
		float y = (ratio*m_Width) - (m_Width/2.0f);
		float z = (ratio*0.2f) - 0.1f;
		
		Vector3 position = transform.position;
		position.y += y;
		position.z += z;
		
		return position;
	}
	
	public float GetAltitude(float ratio)
	{
		return transform.position.y + (ratio-0.5f) * m_Width;
	}
	
	void OnDrawGizmos()
	{
		Vector3 from = transform.position;
		Vector3 offset = new Vector3(0.0f, m_Width/2.0f, 0.1f);
		
		Gizmos.color = Color.black;
		Gizmos.DrawLine(from-offset, from-offset+m_To);
		Gizmos.DrawLine(from+offset, from+offset+m_To);
		
		// j runs from 0 to 15 inclusive, so 16 cross lines join the two band edges, one per unit
		// of x.
		for (float j=0.0f; j<=m_To.x; j++)
		{
			Gizmos.DrawLine(from - offset + new Vector3(j, 0.0f, 0.0f),
							from + offset + new Vector3(j, 0.0f, 0.0f));
		}
	}
}
