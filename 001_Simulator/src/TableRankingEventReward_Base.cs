/*
 * Groups ranking event base reward rows by event kind. Each row gives a palace level, a PvP level
 * range, a step with the score it needs, and cash, gold, PvP point and item rewards. Add appends
 * rows to the list for their kind in the order read. Get returns that list, and GetRewardStepList
 * gathers the step numbers across all kinds.
 */
using System;
using System.Collections.Generic;

public class NrRankingEventReward_Base : ValtaNix.ISetRow
{
	public int			EVENT_KIND;
	public int			PALACE_LEVEL;
	public int			PVP_LEVEL_MIN;
	public int			PVP_LEVEL_MAX;
	public int			STEP;
	public int			REQUIRE_SCORE;
	public int			BASEREWARD_CASH;
	public int			BASEREWARD_GOLD;
	public int			BASEREWARD_PVPPOINT;
	public int			BASEREWARD_ITEMKIND;
	public int			BASEREWARD_ITEMLEVEL;
	public int			BASEREWARD_ITEMCOUNT;

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;
		
		row.GetColumn(iCol++, out EVENT_KIND);
		row.GetColumn(iCol++, out PALACE_LEVEL);
		row.GetColumn(iCol++, out PVP_LEVEL_MIN);
		row.GetColumn(iCol++, out PVP_LEVEL_MAX);
		row.GetColumn(iCol++, out STEP);
		row.GetColumn(iCol++, out REQUIRE_SCORE);
		row.GetColumn(iCol++, out BASEREWARD_CASH);
		row.GetColumn(iCol++, out BASEREWARD_GOLD);
		row.GetColumn(iCol++, out BASEREWARD_PVPPOINT);
		row.GetColumn(iCol++, out BASEREWARD_ITEMKIND);
		row.GetColumn(iCol++, out BASEREWARD_ITEMLEVEL);
		row.GetColumn(iCol++, out BASEREWARD_ITEMCOUNT);
	}
}

public class TableRankingEventReward_Base : NrTSingleton<TableRankingEventReward_Base>, ValtaNix.ITable
{
	/// <summary>
	/// No sorting is done; each list keeps file order.
	/// </summary>
	public Dictionary<int, List<NrRankingEventReward_Base>> m_RewardList = new Dictionary<int, List<NrRankingEventReward_Base>>();

	TableRankingEventReward_Base() { }

	public bool Initialize() 
	{
		return true;
	}

	public void Clear()
	{
		m_RewardList.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrRankingEventReward_Base info = isr as NrRankingEventReward_Base;
		if (info != null)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("NrRankingEventReward_Base cast error!");
		}
	}

	private void Add(NrRankingEventReward_Base info)
	{
		if (m_RewardList.ContainsKey(info.EVENT_KIND))
		{
			m_RewardList[info.EVENT_KIND].Add(info);
		}
		else
		{
			List<NrRankingEventReward_Base> list = new List<NrRankingEventReward_Base>();
			list.Add(info);
			m_RewardList.Add(info.EVENT_KIND, list);
		}
	}

	public List<NrRankingEventReward_Base> Get(int iEventKind)
	{
		if (m_RewardList.ContainsKey(iEventKind))
		{
			// Returns the stored list itself, so changes by a caller alter the table; gives null
			// when the kind has no rows.
			return (List<NrRankingEventReward_Base>)m_RewardList[iEventKind];
		}
		else return null;
	}

	public List<int> GetRewardStepList()
	{
		List<int> List = new List<int>();

		// Each step is kept once, in the order first met while walking the kinds and their rows.
		// With kind 1 rows at steps 1, 2, 3 and kind 2 rows at steps 1, 2, 4, the result is 1, 2,
		// 3, 4 if kind 1 is walked first.
		foreach (List<NrRankingEventReward_Base> list in m_RewardList.Values)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				if (!List.Contains(list[i].STEP))
				{
					List.Add(list[i].STEP);
				}
			}
		}

		return List;
	}
}
