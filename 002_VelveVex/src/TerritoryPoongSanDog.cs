/// <summary>
/// The dog of the doghouse (unit kind 58): it wanders near its doghouse over open ground.
/// </summary>
public class TerritoryPoongSanDog
{
	public int level;
	public TUnitObj baseObj = null;

	public TerritoryPoongSanDog(int level)
	{
		this.level = level;
	}

	/// <summary>
	/// Whether the dog may walk to world (x, y): a cell on the map with nothing built on it and
	/// no water.
	/// </summary>
	public bool check_cell(float x, float y)
	{
		MapCell cell = NrTSingleton<TerritoryMap>.Instance.GetCell(x, y);
		if (cell == null)
			return false;

		return !cell.Block && !cell.IsATB(MapCell.eCELLATB.CELLATB_WATER);
	}
}
