/*
 * Describes one wave: its name, boss and debug flags, a wave range, and an ordered list of squad
 * ids resolved through the owning WaveManager. Squads are stored by id rather than by reference,
 * so each read looks the id up again. Add, remove, up and down edit the id array in place or by
 * copying.
 */
using System;
using UnityEngine;

namespace wave
{
	[Serializable]
	public class Wave
	{
		[SerializeField]
		private WaveManager	m_WaveManager;
		
		[SerializeField]
		private	string	m_Name;
		
		[SerializeField]
		private	bool 	m_Boss;
		
		[SerializeField]
		private	string[]	m_SquadIds;
		
		[SerializeField]
		private	bool 	m_UseAsDebug;
		
		[SerializeField]
		private int m_WaveFrom=1;
		
		[SerializeField]
		private	int m_WaveTo=int.MaxValue;
		
		public Wave(WaveManager waveManager)
		{
			m_WaveManager = waveManager;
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
		
		public bool Boss
		{
			get
			{
				return m_Boss;
			}
			set
			{
				m_Boss = value;
			}
		}		
		
		public bool UseAsDebug
		{
			get
			{
				return m_UseAsDebug;
			}
			set
			{
				m_UseAsDebug = value;
			}
		}
		
		
		public int WaveFrom
		{
			get
			{
				return m_WaveFrom;
			}
			set
			{
				m_WaveFrom = value;
			}
		}
		
		public int WaveTo
		{
			get
			{
				return m_WaveTo;
			}
			set
			{
				m_WaveTo = value;
			}
		}
		
		public Squad[] Squads
		{
			get
			{
				if (m_SquadIds==null)
				{
					return new Squad[0];
				}
				else
				{
					Squad[] squads = new Squad[m_SquadIds.Length];
					for (int i=0; i<m_SquadIds.Length; i++)
					{
						// This path resolves ids with GetSquad, whereas GetSquad(int) goes through
						// GetSquadIfApplicable.
						squads[i] = m_WaveManager.GetSquad(m_SquadIds[i]);
					}
					return squads;
				}
			}
		}
		
		public int NumSquads
		{
			get
			{
				return m_SquadIds.Length;
			}
		}
		
		public Squad GetSquad(int index)
		{
			// Out-of-range indexes return null instead of throwing.
			if (index>=0 && index<m_SquadIds.Length)
			{
				return m_WaveManager.GetSquadIfApplicable(m_SquadIds[index]);
			}
			else
			{
				return null;
			}
		}
		
		public Squad AddSquad(Squad squad)
		{
			if (m_SquadIds==null)
			{
				// The same squad can be added more than once; its id is appended each time.
				m_SquadIds = new string[]{squad.Id};
			}
			else
			{
				Array.Resize(ref m_SquadIds, m_SquadIds.Length+1);
				m_SquadIds[m_SquadIds.Length-1] = squad.Id;
			}
			
			return squad;
		}
		
		public bool RemoveSquad(Squad squad)
		{
			if (m_SquadIds==null)
			{
				return false;
			}
			
			// Only the first occurrence of the id is removed; false is returned when the id is
			// absent or the list is empty.
			int index = Array.IndexOf(m_SquadIds, squad.Id);
			
			if (index>=0)
			{
				string[] squadIds = new string[m_SquadIds.Length-1];
				
				Array.Copy(m_SquadIds, 0, squadIds, 0, index);
		        Array.Copy(m_SquadIds, index+1, squadIds, index, squadIds.Length-index);
				
				m_SquadIds = squadIds;
				
				return true;
			}
			return false;
		}
		
		public void UpSquad(int index)
		{
			// Swaps with the previous slot, so with ids A, B, C, UpSquad(2) gives A, C, B; index 0
			// and out-of-range indexes do nothing.
			if (index<=0 || index>=m_SquadIds.Length)
			{
				return;
			}
			
			string tmp = m_SquadIds[index-1];
			m_SquadIds[index-1] = m_SquadIds[index];
			m_SquadIds[index] = tmp;
		}
		
		public void DownSquad(int index)
		{
			// The last index cannot move down, so valid indexes run from 0 to Length - 2.
			if (index<0 || index>=m_SquadIds.Length-1)
			{
				return;
			}
			
			string tmp = m_SquadIds[index+1];
			m_SquadIds[index+1] = m_SquadIds[index];
			m_SquadIds[index] = tmp;
		}
	}
	
	public class WaveComparator : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			// Waves are ordered by Name, using string.CompareTo.
			return (x as Wave).Name.CompareTo((y as Wave).Name);
		}
	}
}
