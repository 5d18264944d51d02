using System.Collections.Generic;

namespace Quest
{
	/// <summary>
	/// Values by kind, and the kinds in the order they first came (a group's quests, a package's
	/// groups).
	/// </summary>
	internal class KindOrder<K, V> where V : class
	{
		private List<K> m_kOrder = new List<K>();
		private Dictionary<K, V> m_kValues = new Dictionary<K, V>();

		public int Count
		{
			get { return m_kOrder.Count; }
		}

		/// <summary>
		/// A kind already held keeps its place and takes the new value.
		/// </summary>
		public void Set(K kind, V value)
		{
			if (!m_kValues.ContainsKey(kind))
				m_kOrder.Add(kind);
			m_kValues[kind] = value;
		}

		/// <summary>
		/// The index-th kind; 0 out of range.
		/// </summary>
		public K GetKindByIndex(int index)
		{
			return (index >= 0 && index < m_kOrder.Count) ? m_kOrder[index] : default(K);
		}

		/// <summary>
		/// Null for a kind not held.
		/// </summary>
		public V Get(K kind)
		{
			V value;
			m_kValues.TryGetValue(kind, out value);
			return value;
		}
	}
}
