using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// ndt/prefabcontrol.txt: the child objects the dialogs' prefabs build, by prefab and parent,
/// each list keyed (and so walked) by the rows' Order.
/// </summary>
public class TablePrefabControl : NrTSingleton<TablePrefabControl>, ITable
{
	private Dictionary<string, Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>>> m_kTable = new Dictionary<string, Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>>>();

	private TablePrefabControl()
	{
	}

	public void Clear()
	{
		m_kTable.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrPrefabControlInfo info = isr as NrPrefabControlInfo;
		if (info == null)
			return;

		Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>> parents;
		if (!m_kTable.TryGetValue(info.PrefabName, out parents))
		{
			parents = new Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>>();
			m_kTable.Add(info.PrefabName, parents);
		}

		SortedDictionary<int, NrPrefabControlInfo> list;
		if (!parents.TryGetValue(info.ParentName, out list))
		{
			list = new SortedDictionary<int, NrPrefabControlInfo>();
			parents.Add(info.ParentName, list);
		}

		list[info.Order] = info;
	}

	/// <summary>
	/// The rows of one parent in one prefab, by Order; null when the table has none.
	/// </summary>
	public SortedDictionary<int, NrPrefabControlInfo> GetList(string prefabName, string parentName)
	{
		Dictionary<string, SortedDictionary<int, NrPrefabControlInfo>> parents;
		if (prefabName == null || !m_kTable.TryGetValue(prefabName, out parents))
			return null;

		SortedDictionary<int, NrPrefabControlInfo> list;
		if (parentName == null || !parents.TryGetValue(parentName, out list))
			return null;

		return list;
	}
}
