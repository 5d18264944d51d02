namespace Simulator
{
	/// <summary>
	/// Asks whether the map cell (x, y) is taken for a purpose (blocked, wall, tree, ...).
	/// </summary>
	public delegate bool CellCheckFuncDelegate(int x, int y);
}
