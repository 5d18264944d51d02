/*
 * Quest trigger row read by fixed column index. Column 3 is skipped, so DirectionStep comes from
 * column 4, and each later field sits one index past its place in the field list, ending with
 * IsUserInput at column 10.
 */
using UnityEngine;
using ValtaNix;

public class NrQuestTrigger 
{
	public int						TriggerGroup;
	public int						TriggerStep;
	public string					EventType = string.Empty;
	public byte						DirectionStep;
	public byte						IsBattleStart;
	public int						SupportUnitGroup;
	public int						UseUnitGroup;
	public int						EnableUnitGroup;
	public int						DisableUnitGroup;
	public byte						IsUserInput;

	public NrQuestTrigger()
	{
	}

	public void SetData(NDataReader.Row row)
	{
		row.GetColumn(0, ref TriggerGroup);
		row.GetColumn(1, ref TriggerStep);
		row.GetColumn(2, ref EventType);
		row.GetColumn(4, ref DirectionStep);
		row.GetColumn(5, ref IsBattleStart);
		row.GetColumn(6, ref SupportUnitGroup);
		row.GetColumn(7, ref UseUnitGroup);
		row.GetColumn(8, ref EnableUnitGroup);
		row.GetColumn(9, ref DisableUnitGroup);
		row.GetColumn(10, ref IsUserInput);
	}
}
