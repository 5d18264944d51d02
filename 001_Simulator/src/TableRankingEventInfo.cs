/*
 * Holds one description row per ranking event kind: a name, an image name, and five pairs of text
 * type and index for the title, explanation, score, default reward and ranking reward.
 * TableRankingEventInfo receives rows through its public Add, passes correctly typed ones to its
 * private overload, and serves them by kind.
 */
using System.Collections.Generic;

public class NrRankingEventInfo : ValtaNix.ISetRow
{
	public int			EVENT_KIND;
	public string		EVENT_NAME;
	public string		TITLE_LANG_TYPE;
	public int			TITLE_LANG_IDX;
	public string		EXPLAIN_LANG_TYPE;
	public int			EXPLAIN_LANG_IDX;
	public string		SCORE_LANG_TYPE;
	public int			SCORE_LANG_IDX;
	public string		DEFAULTREWARD_LANG_TYPE;
	public int			DEFAULTREWARD_LANG_IDX;
	public string		RANKINGREWARD_LANG_TYPE;
	public int			RANKINGREWARD_LANG_IDX;
	public string		IMG_NAME;

	/// <summary>
	/// Columns are read strictly in field order, so a column added in the data shifts every later
	/// field.
	/// </summary>
	public void SetData(ValtaNix.NDataReader.Row row)
	{
		int iCol = 0;
		
		row.GetColumn(iCol++, out EVENT_KIND);
		row.GetColumn(iCol++, out EVENT_NAME);
		row.GetColumn(iCol++, out TITLE_LANG_TYPE);
		row.GetColumn(iCol++, out TITLE_LANG_IDX);
		row.GetColumn(iCol++, out EXPLAIN_LANG_TYPE);
		row.GetColumn(iCol++, out EXPLAIN_LANG_IDX);
		row.GetColumn(iCol++, out SCORE_LANG_TYPE);
		row.GetColumn(iCol++, out SCORE_LANG_IDX);
		row.GetColumn(iCol++, out DEFAULTREWARD_LANG_TYPE);
		row.GetColumn(iCol++, out DEFAULTREWARD_LANG_IDX);
		row.GetColumn(iCol++, out RANKINGREWARD_LANG_TYPE);
		row.GetColumn(iCol++, out RANKINGREWARD_LANG_IDX);
		row.GetColumn(iCol++, out IMG_NAME);
	}
}

public class TableRankingEventInfo : NrTSingleton<TableRankingEventInfo>, ValtaNix.ITable
{
	public Dictionary<int, NrRankingEventInfo> m_RankingEventInfoList = new Dictionary<int, NrRankingEventInfo>();

	TableRankingEventInfo() { }

	public bool Initialize() 
	{
		return true;
	}

	public void Clear()
	{
		m_RankingEventInfoList.Clear();
	}

	public void Add(ValtaNix.ISetRow isr)
	{
		NrRankingEventInfo info = isr as NrRankingEventInfo;
		if (info != null)
		{
			Add(info);
		}
		else
		{
			MPLOG.LogError("NrRankingEventInfo cast error!");
		}
	}

	private void Add(NrRankingEventInfo info)
	{
		// The first row for a kind is kept; later rows with that kind are ignored without a log.
		if (!m_RankingEventInfoList.ContainsKey(info.EVENT_KIND))
		{
			m_RankingEventInfoList.Add(info.EVENT_KIND, info);
		}
	}

	public NrRankingEventInfo Get(int iEventKind)
	{
		if (m_RankingEventInfoList.ContainsKey(iEventKind))
		{
			return (NrRankingEventInfo)m_RankingEventInfoList[iEventKind];
		}
		else return null;
	}

	public int GetEventCnt()
	{
		// Counts distinct kinds stored, since duplicates never enter.
		return m_RankingEventInfoList.Count;
	}
}
