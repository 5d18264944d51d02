using ValtaNix;

/// <summary>
/// One quest group of the quest list (ndt/newquest/questlist.txt), which QuestManager keeps.
/// Row layout: package kind, group kind, quest type ("SIEGE" or "RTS"), open limit number.
/// </summary>
public class NrQuestManager : ISetRow
{
	public byte		PackageKind		= 0;
	public byte		GroupKind		= 0;
	public string	QuestType		= string.Empty;
	public int		OpenLimitNum	= 0;

	public NrQuestManager()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		int idx = 0;
		row.GetColumn(idx++, ref PackageKind);
		row.GetColumn(idx++, ref GroupKind);
		row.GetColumn(idx++, ref QuestType);
		row.GetColumn(idx++, ref OpenLimitNum);
	}
}
