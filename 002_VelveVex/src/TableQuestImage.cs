using System.Collections.Generic;
using ValtaNix;

/// <summary>
/// The picture and text ("Interface" group key) shown after a tutorial quest.
/// Row layout: QuestKind (the quest's "package.group.kind" code, as the battle result names it),
/// QuestImage, QuestTextKey.
/// </summary>
public class NrQuestImage : ISetRow
{
	public string	QuestKind = string.Empty;
	public string	QuestImage = string.Empty;
	public string	QuestTextKey = string.Empty;

	public NrQuestImage()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, out QuestKind);
		row.GetColumn(idx++, out QuestImage);
		row.GetColumn(idx++, out QuestTextKey);
	}

}

/// <summary>
/// The tutorial quest pictures by quest kind.
/// </summary>
public class TableQuestImage : NrTSingleton<TableQuestImage>, ITable
{
	private Dictionary<string, NrQuestImage> m_kTable = new Dictionary<string, NrQuestImage>();

	private TableQuestImage()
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
		NrQuestImage info = isr as NrQuestImage;
		if (info != null)
			m_kTable[info.QuestKind] = info;
	}

	/// <summary>
	/// Null for a quest kind with no row.
	/// </summary>
	public NrQuestImage Get(string QuestKind)
	{
		NrQuestImage info;
		if (!m_kTable.TryGetValue(QuestKind, out info))
			return null;

		return info;
	}

}
