/*
 * Use-unit row: group, unit kind, count, drop position and UseTime, read from columns 0 to 5 in
 * field order.
 */
using UnityEngine;
using ValtaNix;

public class NrQuestUseUnit
{
	public int						UseUnitGroup;
	public int						UnitKind;
	public int						UnitNum;
	public int						DropPosX;
	public int						DropPosY;
	public float					UseTime;

	public NrQuestUseUnit()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref UseUnitGroup);
		row.GetColumn(1, ref UnitKind);
		row.GetColumn(2, ref UnitNum);
		row.GetColumn(3, ref DropPosX);
		row.GetColumn(4, ref DropPosY);
		row.GetColumn(5, ref UseTime);
	}
}
