using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// A PvP menu button shown from a PvP grade on. Row layout: Grade, Division, Sort, Type,
/// ConditionFlag.
/// </summary>
public class NrPvPUILevel : ISetRow
{
	public int Grade;
	public string Division = string.Empty;
	public int Sort;
	public string Type = string.Empty;
	public int ConditionFlag;

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref Grade);
		row.GetColumn(1, ref Division);
		row.GetColumn(2, ref Sort);
		row.GetColumn(3, ref Type);
		row.GetColumn(4, ref ConditionFlag);
	}
}

/// <summary>
/// The PvP menu buttons by grade, then division, then sort order. A repeated grade, division and
/// sort keeps the first row.
/// </summary>
public class TablePvPUILevel : NrTSingleton<TablePvPUILevel>, ITable
{
	private Dictionary<int, Dictionary<string, SortedDictionary<int, NrPvPUILevel>>> _infoList = new Dictionary<int, Dictionary<string, SortedDictionary<int, NrPvPUILevel>>>();

	private TablePvPUILevel()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		_infoList.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrPvPUILevel info = isr as NrPvPUILevel;
		if (info == null)
			return;

		Dictionary<string, SortedDictionary<int, NrPvPUILevel>> divisions;
		if (!_infoList.TryGetValue(info.Grade, out divisions))
		{
			divisions = new Dictionary<string, SortedDictionary<int, NrPvPUILevel>>();
			_infoList.Add(info.Grade, divisions);
		}

		SortedDictionary<int, NrPvPUILevel> list;
		if (!divisions.TryGetValue(info.Division, out list))
		{
			list = new SortedDictionary<int, NrPvPUILevel>();
			divisions.Add(info.Division, list);
		}

		if (!list.ContainsKey(info.Sort))
			list.Add(info.Sort, info);
	}

	/// <summary>
	/// Null when the grade or the division has no row.
	/// </summary>
	public SortedDictionary<int, NrPvPUILevel> GetList(int grade, string division)
	{
		Dictionary<string, SortedDictionary<int, NrPvPUILevel>> divisions;
		SortedDictionary<int, NrPvPUILevel> list;
		if (!_infoList.TryGetValue(grade, out divisions) || !divisions.TryGetValue(division, out list))
			return null;

		return list;
	}
}
