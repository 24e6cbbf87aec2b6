/*
 * Holds a named, serializable group of UnitEntry records with a GUID id and a wave range from
 * m_fromWave to m_toWave. The entry array is grown or shrunk by copying on each add or remove.
 * Entries hands out a copy, while GetEntry and NumEntries read the stored array directly.
 */
using System;
using UnityEngine;

namespace wave
{
	[Serializable]
	public class Squad
	{
		[SerializeField]
		private	string	m_Id;
		
		[SerializeField]
		private	string	m_Name;
		
		[SerializeField]
		private	UnitEntry[]	m_Entries;
		
		[SerializeField]
		private int	m_fromWave=0;
		
		[SerializeField]
		private	int m_toWave=int.MaxValue;
		
		public Squad()
		{
			// Each construction makes a new GUID, which Wave stores to refer to this squad.
			m_Id = Guid.NewGuid().ToString();
		}
		
		public string Id
		{
			get
			{
				return m_Id;
			}
		}
		
		public string Name
		{
			get
			{
				return m_Name;
			}
			set
			{
				m_Name = value;
			}
		}
		
		public UnitEntry[] Entries
		{
			get
			{
				if (m_Entries==null)
				{
					return new UnitEntry[0];
				}
				else
				{
					// Callers may reorder or replace items in the returned array without changing
					// the squad, but the UnitEntry objects themselves are shared.
					UnitEntry[] entries = new UnitEntry[m_Entries.Length];
					Array.Copy(m_Entries, entries, m_Entries.Length);
					return entries;
				}
			}
		}
		
		public int WaveFrom
		{
			get
			{
				return m_fromWave;
			}
			set
			{
				m_fromWave = value;
			}
		}
		
		public int WaveTo
		{
			get
			{
				return m_toWave;
			}
			set
			{
				m_toWave = value;
			}
		}
		
		public int NumEntries
		{
			get
			{
				return m_Entries.Length;
			}
		}
		
		public UnitEntry GetEntry(int index)
		{
			return m_Entries[index];
		}
		
		public UnitEntry AddEntry()
		{
			UnitEntry entry = new UnitEntry();
			
			if (m_Entries==null)
			{
				m_Entries = new UnitEntry[]{entry};
			}
			else
			{
				Array.Resize(ref m_Entries, m_Entries.Length+1);
				m_Entries[m_Entries.Length-1] = entry;
			}
			
			// New entries start with automatic spawn position turned on.
			entry.m_AutoSpawnPosition = true;
			
			return entry;
		}
		
		public void RemoveEntry(UnitEntry entry)
		{
			if (m_Entries==null)
			{
				return;
			}
			
			int index = Array.IndexOf(m_Entries, entry);
			
			if (index>=0)
			{
				UnitEntry[] entries = new UnitEntry[m_Entries.Length-1];
				
				Array.Copy(m_Entries, 0, entries, 0, index);
		        // With 4 entries and a match at index 1, the first copy moves element 0 and the
		        // second moves elements 2 and 3 into slots 1 and 2. Only the first matching
		        // reference is removed.
		        Array.Copy(m_Entries, index+1, entries, index, entries.Length-index);
				
				m_Entries = entries;
			}
		}
		
		public void SortUnits(WaveManager waveManager)
		{
			// The order comes from UnitEntryComparator, which resolves each entry's unit through
			// the given WaveManager.
			Array.Sort(m_Entries, new UnitEntryComparator(waveManager));
		}
	}
	
	public class SquadComparator : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			// Squads are ordered by Name, using string.CompareTo.
			return (x as Squad).Name.CompareTo((y as Squad).Name);
		}
	}
}
