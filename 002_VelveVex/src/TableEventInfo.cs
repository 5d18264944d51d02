using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// An event shown in the event dialog: its code, order, image, texts and the mode it belongs to
/// (Mode: 0 none, 1 siege, 2 PvP; EventDlg.eMode).
/// Row layout: EventCode, Param, Sort, IsShow, EventImage, TitleLangType, TitleLangIdx, ExplainLangType, ExplainLangIdx, Mode.
/// </summary>
public class NrEventInfo : ISetRow
{
	public string	EventCode = string.Empty;
	public int	Param;
	public int	Sort;
	public int	IsShow;
	public string	EventImage = string.Empty;
	public string	TitleLangType = string.Empty;
	public string	TitleLangIdx = string.Empty;
	public string	ExplainLangType = string.Empty;
	public string	ExplainLangIdx = string.Empty;
	public int	Mode;

	public NrEventInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out EventCode);
		row.GetColumn(idx++, out Param);
		row.GetColumn(idx++, out Sort);
		row.GetColumn(idx++, out IsShow);
		row.GetColumn(idx++, out EventImage);
		row.GetColumn(idx++, out TitleLangType);
		row.GetColumn(idx++, out TitleLangIdx);
		row.GetColumn(idx++, out ExplainLangType);
		row.GetColumn(idx++, out ExplainLangIdx);
		row.GetColumn(idx++, out Mode);
	}

	public string IMG_NAME { get { return EventImage; } }
	public string TITLE_LANG_TYPE { get { return TitleLangType; } }
	public string TITLE_LANG_IDX { get { return TitleLangIdx; } }
	public string EXPLAIN_LANG_TYPE { get { return ExplainLangType; } }
	public string EXPLAIN_LANG_IDX { get { return ExplainLangIdx; } }
}

/// <summary>
/// The events by code ("vip", "rankingevent" ...).
/// </summary>
public class TableEventInfo : NrTSingleton<TableEventInfo>, ITable
{
	private Dictionary<string, NrEventInfo> m_kTable = new Dictionary<string, NrEventInfo>();

	private TableEventInfo()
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
		NrEventInfo info = isr as NrEventInfo;
		if (info != null)
			m_kTable[info.EventCode] = info;
	}

	/// <summary>
	/// Null for a event code with no row.
	/// </summary>
	public NrEventInfo Get(string EventCode)
	{
		NrEventInfo info;
		if (!m_kTable.TryGetValue(EventCode, out info))
			return null;

		return info;
	}

}
