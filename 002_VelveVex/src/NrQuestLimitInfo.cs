using ValtaNix;

/// <summary>
/// A quest kind that has a limit. Row layout: quest kind.
/// </summary>
public class NrQuestLimitInfo : ISetRow
{
	public string quest_kind = string.Empty;

	public NrQuestLimitInfo()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref quest_kind);
	}
}
