/*
 * Support unit row: group, unit kind, count and level, read from columns 0 to 3 in field order.
 */
using ValtaNix;

public class NrQuestSupportUnit
{
	public int						SupportUnitGroup;
	public int						UnitKind;
	public int						UnitNum;
	public short					UnitLevel;

	public NrQuestSupportUnit()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref SupportUnitGroup);
		row.GetColumn(1, ref UnitKind);
		row.GetColumn(2, ref UnitNum);
		row.GetColumn(3, ref UnitLevel);
	}
}
