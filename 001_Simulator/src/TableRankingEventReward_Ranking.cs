/*
 * Groups ranking reward rows by event kind. Each row gives a rank range from RANKINKING_MIN to
 * RANKINKING_MAX and the cash, gold and PvP points for it. Rows are appended per kind in the order
 * read, and Get returns that list as stored.
 */
using System.Collections.Generic;

public class NrRankingEventReward_Ranking : ValtaNix.ISetRow
{
	public int			EVENT_KIND;
	public int			RANKINKING_MIN;
	public int			RANKINKING_MAX;
	public int			RANKINGREWARD_CASH;
	public int			RANKINGREWARD_GOLD;
	public int			RANKINGREWARD_PVPPOINT;

	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;
		
		row.GetColumn(iCol++, out EVENT_KIND);
		row.GetColumn(iCol++, out RANKINKING_MIN);
		row.GetColumn(iCol++, out RANKINKING_MAX);
		row.GetColumn(iCol++, out RANKINGREWARD_CASH);
		row.GetColumn(iCol++, out RANKINGREWARD_GOLD);
		row.GetColumn(iCol++, out RANKINGREWARD_PVPPOINT);
	}
}

public class TableRankingEventReward_Ranking : NrTSingleton<TableRankingEventReward_Ranking>, ValtaNix.ITable
{
	public Dictionary<int, List<NrRankingEventReward_Ranking>> m_RewardList = new Dictionary<int, List<NrRankingEventReward_Ranking>>();

	TableRankingEventReward_Ranking() { }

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
		NrRankingEventReward_Ranking info = isr as NrRankingEventReward_Ranking;
		if (info != null)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("NrRankingEventReward_Ranking cast error!");
		}
	}

	private void Add(NrRankingEventReward_Ranking info)
	{
		if (m_RewardList.ContainsKey(info.EVENT_KIND))
		{
			m_RewardList[info.EVENT_KIND].Add(info);
		}
		else
		{
			List<NrRankingEventReward_Ranking> list = new List<NrRankingEventReward_Ranking>();
			list.Add(info);
			m_RewardList.Add(info.EVENT_KIND, list);
		}
	}

	/// <summary>
	/// Gives the whole list for a kind, or null if it has none. Finding the row whose range holds a
	/// given rank is left to the caller, and no order beyond file order is imposed.
	/// </summary>
	public List<NrRankingEventReward_Ranking> Get(int iEventKind)
	{
		if (m_RewardList.ContainsKey(iEventKind))
		{
			return (List<NrRankingEventReward_Ranking>)m_RewardList[iEventKind];
		}
		else return null;
	}
}
