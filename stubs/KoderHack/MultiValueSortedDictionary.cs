// Replacement for KoderHack.Collections.MultiValueSortedDictionary, an outside library no registry
// serves: a sorted dictionary keeping duplicate keys. Values come in ascending key order, equal keys
// in insertion order.
using System.Collections.Generic;

namespace KoderHack.Collections
{
    public class MultiValueSortedDictionary<TKey, TValue>
    {
        SortedDictionary<TKey, List<TValue>> m_dico = new SortedDictionary<TKey, List<TValue>>();
        int m_count = 0;

        public void Add(TKey key, TValue value)
        {
            List<TValue> list;
            if (!m_dico.TryGetValue(key, out list))
            {
                list = new List<TValue>();
                m_dico.Add(key, list);
            }
            list.Add(value);
            m_count++;
        }

        public int Count { get { return m_count; } }

        public IEnumerable<TValue> Values
        {
            get
            {
                foreach (List<TValue> list in m_dico.Values)
                    foreach (TValue each in list)
                        yield return each;
            }
        }
    }
}
