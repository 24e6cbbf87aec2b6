/*
 * Describes one unit to spawn in a squad: its unit id, color, delay and spawn position. The
 * comparator resolves each entry's unit through WaveManager.GetUnitSlot. It puts entries with no
 * slot, then entries with no unit, first, and orders the rest by delay, unit name, spawn position
 * and then color.
 */
using System;
using System.Collections;

namespace wave
{
	[Serializable]
	public class UnitEntry
	{
		public bool m_AutoSpawnPosition;
		
		public float	m_SpawnPosition;
		
		public float 	m_Delay;
		
		public string	m_UnitId;
		
		public UnitColor	m_Color;
	}
	
	public class UnitEntryComparator : IComparer
	{
		internal WaveManager	m_WaveManager;
		
		public UnitEntryComparator(WaveManager waveManager)
		{
			m_WaveManager = waveManager;
		}
		
		int IComparer.Compare(object x, object y)
		{
			UnitEntry leftEntry = x as UnitEntry;
			UnitEntry rightEntry = y as UnitEntry;
			
			UnitSlot leftSlot = m_WaveManager.GetUnitSlot(leftEntry.m_UnitId);
			UnitSlot rightSlot = m_WaveManager.GetUnitSlot(rightEntry.m_UnitId);
			if (leftSlot==null)
			{
				// Entries that both lack a slot are equal.
				return rightSlot==null ? 0 : -1;
			}
			if (rightSlot==null)
			{
				return 1;
			}
			
			Unit leftUnit = leftSlot.m_Unit;
			Unit rightUnit = rightSlot.m_Unit;
			if (leftUnit==null)
			{
				return rightUnit==null ? 0 : -1;
			}
			if (rightUnit==null)
			{
				return 1;
			}
			
			// For example, two entries that both have delay 1 are ordered by their units' names,
			// and only equal names fall through to spawn position.
			int comparison = leftEntry.m_Delay.CompareTo(rightEntry.m_Delay);
			if (comparison!=0)
			{
				return comparison;
			}
			comparison = leftUnit.name.CompareTo(rightUnit.name);
			if (comparison!=0)
			{
				return comparison;
			}
			
			comparison = leftEntry.m_SpawnPosition.CompareTo(rightEntry.m_SpawnPosition);
			if (comparison!=0)
			{
				return comparison;
			}
			
			return leftEntry.m_Color.CompareTo(rightEntry.m_Color);
		}
	}
}
