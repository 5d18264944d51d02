using System.Collections.Generic;

using ValtaNix;

/// <summary>
/// One reward tier of a conquest step: the destruction range (average percent over the
/// targets) it covers, the gold and the general level it gives, and its rank sprite.
/// Row layout: STEP, GRADE (1 SS .. 5 C), MIN_PERCENT, MAX_PERCENT, GOLD_REWARD,
/// REWARD_GENERAL_LV, RANK_SPRITE_NAME.
/// </summary>
public class NrConquestInfo : ISetRow
{
	public int		STEP;
	public int		GRADE;
	public int		MIN_PERCENT;
	public int		MAX_PERCENT;
	public int		GOLD_REWARD;
	public int		REWARD_GENERAL_LV;
	public string	RANK_SPRITE_NAME = string.Empty;

	public NrConquestInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out STEP);
		row.GetColumn(idx++, out GRADE);
		row.GetColumn(idx++, out MIN_PERCENT);
		row.GetColumn(idx++, out MAX_PERCENT);
		row.GetColumn(idx++, out GOLD_REWARD);
		row.GetColumn(idx++, out REWARD_GENERAL_LV);
		row.GetColumn(idx++, out RANK_SPRITE_NAME);
	}
}

/// <summary>
/// The conquest reward tiers by step and grade.
/// </summary>
public class TableConquestInfo : NrTSingleton<TableConquestInfo>, ITable
{
	private Dictionary<int, List<NrConquestInfo>> m_kTable = new Dictionary<int, List<NrConquestInfo>>();

	private TableConquestInfo()
	{
	}

	public bool Initialize()
	{
		return true;
	}

	public void Clear()
	{
		m_kTable.Clear();
	}

	public void Add(ISetRow isr)
	{
		NrConquestInfo info = isr as NrConquestInfo;
		if (info == null)
			return;

		List<NrConquestInfo> list;
		if (!m_kTable.TryGetValue(info.STEP, out list))
		{
			list = new List<NrConquestInfo>();
			m_kTable.Add(info.STEP, list);
		}
		list.Add(info);
	}

	/// <summary>
	/// Null for a step and grade with no row.
	/// </summary>
	public NrConquestInfo Get(int step, int grade)
	{
		List<NrConquestInfo> list;
		if (!m_kTable.TryGetValue(step, out list))
			return null;

		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].GRADE == grade)
				return list[i];
		}
		return null;
	}

	/// <summary>
	/// The tier of the step whose range holds the percent; null when none does.
	/// </summary>
	public NrConquestInfo GetByPercent(int step, int percent)
	{
		List<NrConquestInfo> list;
		if (!m_kTable.TryGetValue(step, out list))
			return null;

		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].MIN_PERCENT <= percent && percent <= list[i].MAX_PERCENT)
				return list[i];
		}
		return null;
	}
}
