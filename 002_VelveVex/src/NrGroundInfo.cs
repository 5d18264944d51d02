using ValtaNix;

/// <summary>
/// A row of the ground table (ndt/groundinfo.txt): one territory map, its scene, what it takes to
/// move to it, and its four gates (cell position and angle). Columns in this order: GROUNDKIND,
/// GROUNDLEVEL, NAME, SCENE_NAME, INSIDESPACE, REQUIRE_PALACE_LV, REQUIRE_RESOURCE_TREE, then X, Y
/// and ANGLE of gates 1 to 4.
/// </summary>
public class NrGroundInfo : ISetRow
{
	public int GROUNDKIND;
	public int GROUNDLEVEL;
	public string NAME = string.Empty;
	public string SCENE_NAME = string.Empty;
	public string INSIDESPACE = string.Empty;
	public int REQUIRE_PALACE_LV;
	public int REQUIRE_RESOURCE_TREE;
	public short GATE1_X;
	public short GATE1_Y;
	public short GATE1_ANGLE;
	public short GATE2_X;
	public short GATE2_Y;
	public short GATE2_ANGLE;
	public short GATE3_X;
	public short GATE3_Y;
	public short GATE3_ANGLE;
	public short GATE4_X;
	public short GATE4_Y;
	public short GATE4_ANGLE;

	public void SetData(NDataReader.Row row)
	{
		int col = 0;
		row.GetColumn(col++, out GROUNDKIND);
		row.GetColumn(col++, out GROUNDLEVEL);
		row.GetColumn(col++, out NAME);
		row.GetColumn(col++, out SCENE_NAME);
		row.GetColumn(col++, out INSIDESPACE);
		row.GetColumn(col++, out REQUIRE_PALACE_LV);
		row.GetColumn(col++, out REQUIRE_RESOURCE_TREE);
		row.GetColumn(col++, out GATE1_X);
		row.GetColumn(col++, out GATE1_Y);
		row.GetColumn(col++, out GATE1_ANGLE);
		row.GetColumn(col++, out GATE2_X);
		row.GetColumn(col++, out GATE2_Y);
		row.GetColumn(col++, out GATE2_ANGLE);
		row.GetColumn(col++, out GATE3_X);
		row.GetColumn(col++, out GATE3_Y);
		row.GetColumn(col++, out GATE3_ANGLE);
		row.GetColumn(col++, out GATE4_X);
		row.GetColumn(col++, out GATE4_Y);
		row.GetColumn(col++, out GATE4_ANGLE);
	}
}
