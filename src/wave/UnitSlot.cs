/*
 * Pairs a Unit with a GUID id created at construction; the comparator orders slots by their unit's
 * name.
 */
using System;
using System.Collections;
using UnityEngine;

namespace wave
{
	[Serializable]
	public class UnitSlot
	{
		[SerializeField]
		internal string	m_Id;
		
		[SerializeField]
		internal Unit	m_Unit;

		public UnitSlot(Unit unit)
		{
			m_Id = Guid.NewGuid().ToString();
			m_Unit = unit;
		}

		public string Id
		{
			get
			{
				return m_Id;
			}
		}
		
		public Unit	Unit
		{
			get
			{
				return m_Unit;
			}
		}
	}
	
	public class UnitSlotComparator : System.Collections.IComparer
	{
		int System.Collections.IComparer.Compare(object x, object y)
		{
			return (x as UnitSlot).m_Unit.name.CompareTo((y as UnitSlot).m_Unit.name);
		}
	}
}
